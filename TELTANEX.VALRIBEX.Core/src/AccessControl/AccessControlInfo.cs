using System.Text;

namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// The permission sets of a device and the meaning of a parameter's access-rights byte: bits 0
    /// to 3 deny permission sets 1 to 4 reading the parameter, bits 4 to 7 deny them writing it (a
    /// set bit denies).
    /// </summary>
    public class AccessControlInfo
    {
        /// <summary>
        /// A user's permission set on a device: one of the device's four sets, the administrator
        /// (every right) or none (no access to the device).
        /// </summary>
        public enum RoleIndex : byte
        {
            None = 0,
            ROLE_INDEX_LEVEL_1 = 1,
            ROLE_INDEX_LEVEL_2 = 2,
            ROLE_INDEX_LEVEL_3 = 3,
            ROLE_INDEX_LEVEL_4 = 4,
            AdminRole = 255
        }

        /// <summary>
        /// True when the rights let a permission set (1 to 4) read the parameter.
        /// </summary>
        public static bool CanRead(byte accessRights, int permissionSet)
        {
            return (accessRights & (1 << (permissionSet - 1))) == 0;
        }

        /// <summary>
        /// True when the rights let a permission set (1 to 4) change the parameter.
        /// </summary>
        public static bool CanWrite(byte accessRights, int permissionSet)
        {
            return (accessRights & (0x10 << (permissionSet - 1))) == 0;
        }

        /// <summary>
        /// The rights as the explorer shows them: "R" and "W" for each set that may read and
        /// write, "-" where it may not; 0x20 (set 2 may not write) gives "1:RW 2:R- 3:RW 4:RW".
        /// </summary>
        public static string AccessRightsToString(byte accessRights)
        {
            StringBuilder text = new StringBuilder();
            for (int set = 1; set <= 4; set++)
            {
                if (set > 1)
                {
                    text.Append(' ');
                }
                text.Append(set).Append(':');
                text.Append(CanRead(accessRights, set) ? 'R' : '-');
                text.Append(CanWrite(accessRights, set) ? 'W' : '-');
            }
            return text.ToString();
        }
    }
}
