namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// The functions of a device (node manager permissions) that access control can allow or
    /// refuse the current user.
    /// </summary>
    public enum eNmPermissions
    {
        /// <summary>
        /// Change the device's parameters.
        /// </summary>
        Edit
    }
}
