/*
 * Implements the designers' IUIService over a single owner window: every message box and dialog is
 * parented to it. Error boxes carry the application name as caption and an error icon. Component
 * editors and tool windows are reported as unsupported by returning false, and SetUIDirty does
 * nothing. The Styles dictionary holds only the dialog font.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components.Services
{
    /// <summary>
    /// The user interface the designers use to talk to the user: messages and dialogs, shown over
    /// the designer window.
    /// </summary>
    public class UIService : IUIService
    {
        private IWin32Window _owner;
        private Hashtable _styles = new Hashtable();

        public UIService(IWin32Window owner)
        {
            _owner = owner;
            // "DialogFont" is the style key designers read for their dialogs' font; here it is the
            // default control font.
            _styles["DialogFont"] = Control.DefaultFont;
        }

        public IDictionary Styles
        {
            get { return _styles; }
        }

        /// <summary>
        /// Tells the user that no more windows could be made (the system ran out of window
        /// handles) while opening the named item, and logs the exception.
        /// </summary>
        public void NotifyWindowsLimitHit(Exception ex, string itemName)
        {
            // Logged before the box is shown, since MessageBox.Show blocks until the user closes
            // it.
            TeltaNexLog.Log(ex);
            MessageBox.Show(_owner, "Reached windows limit of window handles while opening " + itemName + "." +
                " You must close some forms to open others." + Environment.NewLine +
                "See the Event Log for Exception details.", TeltaNexStrings.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public bool CanShowComponentEditor(object component)
        {
            // False tells designers not to offer a component editor; ShowComponentEditor agrees by
            // also returning false.
            return false;
        }

        public IWin32Window GetDialogOwnerWindow()
        {
            return _owner;
        }

        public void SetUIDirty()
        {
        }

        public bool ShowComponentEditor(object component, IWin32Window parent)
        {
            return false;
        }

        public DialogResult ShowDialog(Form form)
        {
            // Shown modally with the owner as parent, so the dialog stays over the designer
            // window.
            return form.ShowDialog(_owner);
        }

        public void ShowError(string message)
        {
            MessageBox.Show(_owner, message, TeltaNexStrings.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void ShowError(Exception ex)
        {
            ShowError(ex.Message);
        }

        public void ShowError(Exception ex, string message)
        {
            // The caller's message goes on the first line and the exception's message on the next.
            ShowError(message + Environment.NewLine + ex.Message);
        }

        public void ShowMessage(string message)
        {
            // Captioned with the application name; the next overload takes the caller's caption,
            // and only the three-argument form returns the button pressed.
            MessageBox.Show(_owner, message, TeltaNexStrings.APP_NAME);
        }

        public void ShowMessage(string message, string caption)
        {
            MessageBox.Show(_owner, message, caption);
        }

        public DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(_owner, message, caption, buttons);
        }

        public bool ShowToolWindow(Guid toolWindow)
        {
            return false;
        }
    }
}
