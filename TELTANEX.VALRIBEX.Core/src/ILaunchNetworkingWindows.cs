using System;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// Opens the networking windows of the host program for the node collection manager: the
    /// firmware update and the networking wizard, and tells whether the network troubleshooting
    /// wizard is showing.
    /// </summary>
    public interface ILaunchNetworkingWindows
    {
        void LaunchFirmwareUpdate();
        bool IsNetworkTroubleshootingWizardShowing { get; }
        void LaunchNetworkingWizard(bool suspendSync, bool sortConflict);
    }
}
