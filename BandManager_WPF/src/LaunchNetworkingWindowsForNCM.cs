/*
 * Implements the networking-window interface. Firmware update runs a delegate looked up by name in
 * a shared desktop collection. The troubleshooting state comes from a static flag on the wizard
 * form. Launching the networking wizard throws NotSupportedException.
 */
using System;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Components;

namespace BandManager_WPF
{
    public class LaunchNetworkingWindowsForNCM : ILaunchNetworkingWindows
    {
        private VoidFunctionDelegate _closeNodeForms;
        private IWin32Window _parent;
        private ShowOptionsWindowHandler _showOptions;

        public LaunchNetworkingWindowsForNCM(VoidFunctionDelegate closeNodeForms, IWin32Window parent, ShowOptionsWindowHandler showOptions)
        {
            _closeNodeForms = closeNodeForms;
            _parent = parent;
            _showOptions = showOptions;
        }

        #region ILaunchNetworkingWindows Members

        /// <summary>
        /// The entry stored under "LaunchFirmwareUpdate" must be a VoidFunctionDelegate, or the
        /// cast throws.
        /// </summary>
        public void LaunchFirmwareUpdate()
        {
            ((VoidFunctionDelegate)DeskTopCollection.Instance["LaunchFirmwareUpdate"])();
        }

        public bool IsNetworkTroubleshootingWizardShowing
        {
            get { return NetworkWizardForm.Showing; }
        }

        public void LaunchNetworkingWizard(bool suspendSync, bool sortConflict) { throw new NotSupportedException(); }
        #endregion
    }
}
