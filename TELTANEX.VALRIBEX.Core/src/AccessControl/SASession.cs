using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// The access-control session: the users and who of them is working with the program, the
    /// set-up mode, and the permission sets of each device. A new session has one user, the
    /// administrator, who is the current user.
    /// </summary>
    public class SASession
    {
        /// <summary>
        /// The name of the administrator of a new session.
        /// </summary>
        public const string ADMIN_USER_NAME = "admin";

        private List<SAUser> _users = new List<SAUser>();
        private SAUser _currentUser;
        private acConfigMode _currentMode = acConfigMode.NONE;
        private Dictionary<ushort, Dictionary<AccessControlInfo.RoleIndex, DeviceRole>> _deviceRoles =
            new Dictionary<ushort, Dictionary<AccessControlInfo.RoleIndex, DeviceRole>>();

        /// <summary>
        /// The users a set-up template makes, one per permission set (see
        /// AccessControlManager.ConfigureSessionUserRolesFromTemplate).
        /// </summary>
        public UserRoleTuple[] userRoleTemplate;

        public SASession()
        {
            SAUser admin = new SAUser(ADMIN_USER_NAME, null);
            admin.IsAdministrator = true;
            _users.Add(admin);
            _currentUser = admin;
        }

        /// <summary>
        /// A copy to edit: its own users and permission sets; its current user is the copy of the
        /// session's one.
        /// </summary>
        public SASession(SASession session)
        {
            foreach (SAUser user in session._users)
            {
                SAUser copy = new SAUser(user);
                _users.Add(copy);
                if (user == session._currentUser)
                {
                    _currentUser = copy;
                }
            }
            if (_currentUser == null)
            {
                _currentUser = new SAUser(session._currentUser);
            }
            _currentMode = session._currentMode;
            SetDeviceRoleFromSession(session);
            userRoleTemplate = session.userRoleTemplate;
        }

        /// <summary>
        /// Raised when a user is made the current one (logs in or out).
        /// </summary>
        public event TELTANEX.VALRIBEX.Storage.SessionChangedEvent CurrentUserChanged;

        /// <summary>
        /// The logged-in user; never null.
        /// </summary>
        public SAUser CurrentUser
        {
            get { return _currentUser; }
            set
            {
                _currentUser = value;
                if (CurrentUserChanged != null)
                {
                    CurrentUserChanged();
                }
            }
        }

        public acConfigMode CurrentMode
        {
            get { return _currentMode; }
            set { _currentMode = value; }
        }

        public int UserCount
        {
            get { return _users.Count; }
        }

        /// <summary>
        /// The users, the administrator first.
        /// </summary>
        public List<SAUser> UserList
        {
            get { return _users; }
        }

        /// <summary>
        /// The user with this name (not case sensitive), or null.
        /// </summary>
        public SAUser FindUser(string userName)
        {
            foreach (SAUser user in _users)
            {
                if (string.Compare(user.UserName, userName, true) == 0)
                {
                    return user;
                }
            }
            return null;
        }

        public void AddUser(SAUser user)
        {
            _users.Add(user);
        }

        /// <summary>
        /// Takes a user out; the administrator and the current user stay.
        /// </summary>
        public bool RemoveUser(SAUser user)
        {
            if (user.IsAdministrator || user == _currentUser)
            {
                return false;
            }
            return _users.Remove(user);
        }

        /// <summary>
        /// The permission sets of the device, the session's own objects (edits change the
        /// session); an empty list for a device whose sets were not collected.
        /// </summary>
        public List<DeviceRole> GetDeviceRolesForDevice(ushort deviceAddress)
        {
            return new List<DeviceRole>(GetDictionaryOfDeviceRoles(deviceAddress).Values);
        }

        /// <summary>
        /// The permission sets of the device by set, the session's own table (empty for a device
        /// whose sets were not collected).
        /// </summary>
        public Dictionary<AccessControlInfo.RoleIndex, DeviceRole> GetDictionaryOfDeviceRoles(ushort deviceAddress)
        {
            Dictionary<AccessControlInfo.RoleIndex, DeviceRole> roles;
            if (!_deviceRoles.TryGetValue(deviceAddress, out roles))
            {
                roles = new Dictionary<AccessControlInfo.RoleIndex, DeviceRole>();
            }
            return roles;
        }

        /// <summary>
        /// One permission set of the device, or null.
        /// </summary>
        public DeviceRole GetDeviceRoleByDeviceAndRole(ushort deviceAddress, AccessControlInfo.RoleIndex role)
        {
            DeviceRole deviceRole;
            return GetDictionaryOfDeviceRoles(deviceAddress).TryGetValue(role, out deviceRole) ? deviceRole : null;
        }

        /// <summary>
        /// Makes the session hold copies of these permission sets for the device (in place of
        /// those it held).
        /// </summary>
        public void SetDeviceRoles(ushort deviceAddress, IEnumerable<DeviceRole> deviceRoles)
        {
            Dictionary<AccessControlInfo.RoleIndex, DeviceRole> roles = new Dictionary<AccessControlInfo.RoleIndex, DeviceRole>();
            foreach (DeviceRole role in deviceRoles)
            {
                roles[role.Index] = new DeviceRole(role);
            }
            _deviceRoles[deviceAddress] = roles;
        }

        /// <summary>
        /// Takes copies of the permission sets of every device the other session holds.
        /// </summary>
        public void SetDeviceRoleFromSession(SASession session)
        {
            foreach (KeyValuePair<ushort, Dictionary<AccessControlInfo.RoleIndex, DeviceRole>> device in session._deviceRoles)
            {
                SetDeviceRoles(device.Key, device.Value.Values);
            }
        }

        /// <summary>
        /// The addresses of the devices whose permission sets the session holds.
        /// </summary>
        public List<ushort> DeviceAddresses
        {
            get { return new List<ushort>(_deviceRoles.Keys); }
        }

        public void ClearDeviceRoles(ushort deviceAddress)
        {
            _deviceRoles.Remove(deviceAddress);
        }
    }
}
