namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// One permission set of a device: its name and password, whether it is in use, and which
    /// device functions (eNmPermissions) it allows. A new set allows every function.
    /// </summary>
    public class DeviceRole
    {
        private AccessControlInfo.RoleIndex _index;
        private string _roleName = string.Empty;
        private MD5HashPassword _rolePassword = new MD5HashPassword(new byte[0]);
        private bool _enabled = true;
        private uint _functions = uint.MaxValue;

        public DeviceRole(AccessControlInfo.RoleIndex index)
        {
            _index = index;
        }

        public DeviceRole(DeviceRole role)
        {
            _index = role._index;
            _roleName = role._roleName;
            _rolePassword = role._rolePassword;
            _enabled = role._enabled;
            _functions = role._functions;
        }

        public AccessControlInfo.RoleIndex Index
        {
            get { return _index; }
        }

        public string RoleName
        {
            get { return _roleName; }
            set { _roleName = (value != null) ? value : string.Empty; }
        }

        public MD5HashPassword RolePassword
        {
            get { return _rolePassword; }
            set { _rolePassword = (value != null) ? value : new MD5HashPassword(new byte[0]); }
        }

        /// <summary>
        /// False for a disabled set, which allows nothing whatever its functions say.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// True when the set's function mask has the function (Enabled is not looked at).
        /// </summary>
        public bool IsAllowed(eNmPermissions function)
        {
            return (_functions & (uint)function) == (uint)function;
        }

        public void SetFunction(eNmPermissions function, bool allowed)
        {
            if (allowed)
            {
                _functions |= (uint)function;
            }
            else
            {
                _functions &= ~(uint)function;
            }
        }
    }
}
