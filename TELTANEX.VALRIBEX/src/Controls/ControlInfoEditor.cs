using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The editor for the ControlInfo property
    /// </summary>
    public class ControlInfoEditor : UITypeEditor
    {
        /// <summary>
        ///  The edit service object for displaying the dialog.
        /// </summary>
        private IWindowsFormsEditorService edSrv;

        #region UITypeEditor Overriden Methods

        /// <summary>
        /// context.Instance is an array when several components are selected in the property grid.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // No editing when several controls are selected; otherwise pop a dialog

            if (context.Instance is Array)
                return UITypeEditorEditStyle.None;

            return UITypeEditorEditStyle.Modal;
        }

        // This method pops up the control info dialog
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // If context, provider or value is missing, the value is returned unchanged and no
            // dialog is shown.
            if (context != null && provider != null && value != null)
            {
                edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                // Without an editor service, for example outside a property grid, nothing is
                // shown.
                if (edSrv == null)
                    return value;

                ControlInfoForm ctrlInfoForm = new ControlInfoForm();
                // The value must be a Control. The dialog works on this same instance, and that
                // reference is returned.
                ctrlInfoForm.TheControl = (Control)value;

                // Show the dialog if we got the editor srv
                edSrv.ShowDialog(ctrlInfoForm);
            }
            return value;
        }

        #endregion
    }
}
