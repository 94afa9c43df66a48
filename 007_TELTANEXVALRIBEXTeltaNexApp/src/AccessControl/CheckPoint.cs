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
    }
}
