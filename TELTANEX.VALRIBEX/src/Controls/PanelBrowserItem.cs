using System;

using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// PanelBrowserItem
    /// 
    /// Navigates to a panel (device, custom or master panel), named by its form id.
    /// </summary>
    public class PanelBrowserItem : IBrowserItem
    {
        private PanelFormState _formState;

        public PanelBrowserItem(FormId formId, FormTypes formType)
        {
            _formState = new PanelFormState(formId, formType);
        }

        /// <summary>
        /// Which panel, and in which kind of form, the item goes back to.
        /// </summary>
        public PanelFormState FormState
        {
            get { return _formState; }
        }

        /// <summary>
        /// The kind of form the panel was last shown in.
        /// </summary>
        public FormTypes FormType
        {
            get { return _formState.FormType; }
            set { _formState.FormType = value; }
        }

        #region IBrowserItem Members

        public IBrowserItem Copy()
        {
            return new PanelBrowserItem(_formState.FormId, _formState.FormType);
        }

        /// <summary>
        /// Equal when the other item is a panel item for the same form id.
        /// </summary>
        public bool Equals(IBrowserItem browserItem)
        {
            PanelBrowserItem item = browserItem as PanelBrowserItem;

            if (item != null && item._formState.FormId == _formState.FormId)
            {
                return true;
            }

            return false;
        }

        public bool Navigate(IBrowserNavigator iNav)
        {
            if (iNav == null || _formState.FormId == null)
            {
                return false;
            }
            return iNav.NavigateToPanel(_formState.FormId);
        }

        /// <summary>
        /// A panel of the readdressed device follows it to the new address.
        /// </summary>
        public void UpdateAddress(UInt16 oldAddress, UInt16 newAddress)
        {
            FormId formId = _formState.FormId;
            if (formId != null && formId.node == oldAddress)
            {
                _formState.FormId = new FormId(newAddress, formId.vd, formId.Obj);
            }
        }

        #endregion
    }

    /// <summary>
    /// The panel a browser item stands for: its form id and the kind of form it was shown in.
    /// </summary>
    public class PanelFormState
    {
        private FormId _formId;
        private FormTypes _formType;

        public PanelFormState(FormId formId, FormTypes formType)
        {
            _formId = formId;
            _formType = formType;
        }

        public FormId FormId
        {
            get { return _formId; }
            set { _formId = value; }
        }

        public FormTypes FormType
        {
            get { return _formType; }
            set { _formType = value; }
        }
    }
}
