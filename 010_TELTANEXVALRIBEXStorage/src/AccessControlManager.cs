namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Access control of the program: the session of the user working with it, and whether that
    /// user may use a device. Until access control sets a user, the session's user is one with no
    /// startup panel and access to every device.
    /// </summary>
    public static class AccessControlManager
    {
        private static SASession _currentSession = new SASession();

        /// <summary>
        /// The session of the program; never null.
        /// </summary>
        public static SASession CurrentSession
        {
            get { return _currentSession; }
        }

        /// <summary>
        /// True when the current user may use the device with this address (always, while no user
        /// is logged in).
        /// </summary>
        public static bool HasAccess(ushort deviceAddress)
        {
            SAUser user = _currentSession.CurrentUser;
            return user == null || user.HasDeviceAccess(deviceAddress);
        }
    }
}
