using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// The place the program asks whether the current user may do something. The answers come
    /// from the access-control session (AccessControlManager); while access control is off
    /// everything is allowed.
    /// </summary>
    public static class CheckPoint
    {
        public static SASession CurrentSession
        {
            get { return AccessControlManager.CurrentSession; }
        }

        public static bool IsAccessControlEnabled()
        {
            return AccessControlManager.IsEnabled;
        }

        public static bool IsCurrentUserAdmin()
        {
            return CurrentSession.CurrentUser.IsAdministrator;
        }

        /// <summary>
        /// True when the password is the administrator's.
        /// </summary>
        public static bool CheckAgainstAdminPassword(string password)
        {
            SAUser admin = AccessControlManager.AdminUser;
            return admin != null && admin.UserPassword.Matches(password);
        }

        /// <summary>
        /// True when the current user may perform the function on the device with this address
        /// (see AccessControlManager.IsAllowedDeviceFunction).
        /// </summary>
        public static bool IsAllowedDeviceFunction(ushort nodeAddress, eNmPermissions function)
        {
            return AccessControlManager.IsAllowedDeviceFunction(nodeAddress, function);
        }

        /// <summary>
        /// True when the current user may open the custom panel with this id.
        /// </summary>
        public static bool IsAllowedCustomPanelAccess(string panelId)
        {
            return !IsAccessControlEnabled() || CurrentSession.CurrentUser.GetCustomPanelAccess(panelId);
        }

        /// <summary>
        /// True when the current user may change the custom panel with this id.
        /// </summary>
        public static bool IsAllowedCustomPanelModify(string panelId)
        {
            return !IsAccessControlEnabled() || CurrentSession.CurrentUser.GetCustomPanelModify(panelId);
        }

        public static bool IsAllowedGuiFunction(GuiFunctionIndexes function)
        {
            return !IsAccessControlEnabled() || CurrentSession.CurrentUser.IsAllowedGuiFunction(function);
        }
    }
}
