using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// The place the program asks whether the current user may do something. The answers come
    /// from the access-control session (AccessControlManager); while nobody is logged in
    /// everything is allowed.
    /// </summary>
    public static class CheckPoint
    {
        /// <summary>
        /// True when the current user may perform the function on the device with this address.
        /// The session keeps rights per device, not per function, so every function is allowed
        /// on a device the user has access to and none on a device the user is kept out of.
        /// </summary>
        public static bool IsAllowedDeviceFunction(ushort nodeAddress, eNmPermissions function)
        {
            return AccessControlManager.HasAccess(nodeAddress);
        }

        /// <summary>
        /// True when the current user may open the custom panel with this id.
        /// </summary>
        public static bool IsAllowedCustomPanelAccess(string panelId)
        {
            SAUser user = AccessControlManager.CurrentSession.CurrentUser;
            return user == null || user.GetCustomPanelAccess(panelId);
        }

        /// <summary>
        /// True when the current user may change the custom panel with this id.
        /// </summary>
        public static bool IsAllowedCustomPanelModify(string panelId)
        {
            SAUser user = AccessControlManager.CurrentSession.CurrentUser;
            return user == null || user.GetCustomPanelModify(panelId);
        }

        /// <summary>
        /// True when the current user may use the program function (a menu or a command).
        /// </summary>
        public static bool IsAllowedGuiFunction(GuiFunctionIndexes function)
        {
            SAUser user = AccessControlManager.CurrentSession.CurrentUser;
            return user == null || user.GetGuiFunctionAccess((int)function);
        }
    }

    /// <summary>
    /// The program functions whose use access control can grant or refuse.
    /// </summary>
    public enum GuiFunctionIndexes
    {
        VenueMgtAdd,
        InsertMenu
    }
}
