/*
 * Implements the designer UI service interface to hold one dirty flag: the flag starts clean,
 * SetUIDirty marks it dirty, SetUIClean marks it clean again, and UIDirty reports its state.
 * Nothing else in the class reads or changes the flag, so its value depends only on the order in
 * which callers make those two calls.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BandManager_WPF
{
    // this is used by the SVItem to know if the parent is dirty 
    public class MockUIService : IUIService
    {

        #region IUIService Members
        // default to saying the form is clean
        bool isUIDirty = false;

        public bool CanShowComponentEditor(object component)
        {
            throw new NotImplementedException();
        }

        public IWin32Window GetDialogOwnerWindow()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Read-only property; the flag changes only through SetUIDirty and SetUIClean.
        /// </summary>
        public bool UIDirty
        {
            get 
            {
                return isUIDirty; 
            }
        }

        /// <summary>
        /// Repeated calls change nothing more, and the flag stays true until SetUIClean is called.
        /// </summary>
        public void SetUIDirty()
        {
            isUIDirty = true;
        }

        public bool ShowComponentEditor(object component, IWin32Window parent)
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowDialog(Form form)
        {
            throw new NotImplementedException();
        }

        public void ShowError(Exception ex, string message)
        {
            throw new NotImplementedException();
        }

        public void ShowError(Exception ex)
        {
            throw new NotImplementedException();
        }

        public void ShowError(string message)
        {
            throw new NotImplementedException();
        }

        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
        {
            throw new NotImplementedException();
        }

        public void ShowMessage(string message, string caption)
        {
            throw new NotImplementedException();
        }

        public void ShowMessage(string message)
        {
            throw new NotImplementedException();
        }

        public bool ShowToolWindow(Guid toolWindow)
        {
            throw new NotImplementedException();
        }

        public IDictionary Styles
        {
            get { throw new NotImplementedException(); }
        }

        public void SetUIClean()
        {
            isUIDirty = false;
        }

        #endregion
    }
}
