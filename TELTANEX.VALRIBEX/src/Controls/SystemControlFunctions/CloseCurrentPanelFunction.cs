using System;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Closes the panel the control carrying the function is on. The control is kept so the
    /// function (and its copies) can find that panel when executed.
    /// </summary>
    public class CloseCurrentPanelFunction : SystemFunction
    {
        private TeltaNexControl _parentControl;

        public CloseCurrentPanelFunction(TeltaNexControl parentControl)
        {
            _type = SystemFunctionType.CloseCurrentPanel;
            _parentControl = parentControl;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new CloseCurrentPanelFunction(_parentControl);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        /// <summary>
        /// Asks the host to close the panel the control is on. The panel is closed even when it
        /// is the current or a docked panel, since closing it is the point of the function.
        /// </summary>
        public override void Execute()
        {
            if (_iAdvancedHostForm == null)
            {
                return;
            }

            TeltaNexFormBase panel = FindPanel(_parentControl);
            if (panel == null || panel.FormId == null || panel.FormId.IsEmpty)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.Application, logPriority.Medium, DateTime.Now,
                    "Close Panel Error", "The panel of the control could not be found.");
                return;
            }

            try
            {
                _iAdvancedHostForm.CloseForm(panel.FormId, false, true);
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Close Panel Error");
            }
        }

        /// <summary>
        /// The nearest panel form the control is placed on, or null.
        /// </summary>
        private static TeltaNexFormBase FindPanel(Control control)
        {
            while (control != null)
            {
                TeltaNexFormBase panel = control as TeltaNexFormBase;
                if (panel != null)
                {
                    return panel;
                }
                control = control.Parent;
            }
            return null;
        }
    }
}
