namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// The functions of a device (node manager permissions) that a permission set allows or
    /// refuses. Each is one bit of a permission set's function mask (DeviceRole).
    /// </summary>
    public enum eNmPermissions : uint
    {
        /// <summary>
        /// Read the device's status.
        /// </summary>
        NmPermissionStatusRead = 0x0001,
        /// <summary>
        /// Read the device's parameters.
        /// </summary>
        NmPermissionSyncRead = 0x0002,
        /// <summary>
        /// Change the device's parameters.
        /// </summary>
        NmPermissionAnalogWrite = 0x0004,
        NmPermissionSyncWrite = 0x0008,
        NmPermissionAuthentication = 0x0010,
        NmPermissionFlashProg = 0x0020,
        NmPermissionCalibration = 0x0040,

        PERM_DISABLE_ALL_LAN_ACCESS = 0x0100,
        PERM_SAVE_DEVICE_FILE = 0x0200,
        PERM_OPEN_DEVICE_FILE = 0x0400,
        PERM_EDIT_DEVICE_NAME = 0x0800,
        PERM_EDIT_DEVICE_ADDRESSES = 0x1000,
        PERM_STORE_PRESETS = 0x2000,
        PERM_RECALL_PRESETS = 0x4000,
        PERM_EDIT_CONFIG = 0x8000
    }
}
