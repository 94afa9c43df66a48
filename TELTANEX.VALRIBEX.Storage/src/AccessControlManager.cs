using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Access control of the program: whether it is on, the session (users, the current user and
    /// the devices' permission sets), and what the current user may do with a device. Turning it
    /// on gives every device of the venue the administrator's password; from then on a user other
    /// than the administrator may use a device only through the permission set the user has
    /// there. While it is off, everybody may do everything.
    /// </summary>
    public static class AccessControlManager
    {
        private static SASession _currentSession = new SASession();
        private static bool _enabled;
        private static bool _autoLogoutEnabled;
        private static int _autoLogoutMinutes = 10;

        /// <summary>
        /// Raised when access control is turned on or off, or the admin password changed.
        /// </summary>
        public static event SessionChangedEvent ACSessionChanged;

        /// <summary>
        /// The session of the program; never null.
        /// </summary>
        public static SASession CurrentSession
        {
            get { return _currentSession; }
        }

        public static bool IsEnabled
        {
            get { return _enabled; }
        }

        /// <summary>
        /// True when the current user is logged out after AutoLogoutMinutes without input.
        /// </summary>
        public static bool AutoLogoutEnabled
        {
            get { return _autoLogoutEnabled; }
            set { _autoLogoutEnabled = value; }
        }

        public static int AutoLogoutMinutes
        {
            get { return _autoLogoutMinutes; }
            set { _autoLogoutMinutes = value; }
        }

        /// <summary>
        /// The administrator of the session.
        /// </summary>
        public static SAUser AdminUser
        {
            get
            {
                foreach (SAUser user in _currentSession.UserList)
                {
                    if (user.IsAdministrator)
                    {
                        return user;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// True when the current user may use the device with this address: always while access
        /// control is off or the device has no admin password; otherwise the user needs the
        /// administrator's rights or an enabled permission set there.
        /// </summary>
        public static bool HasAccess(ushort deviceAddress)
        {
            AccessControlInfo.RoleIndex role;
            NodeManager nm = ControlledDevice(deviceAddress, out role);
            if (nm == null || role == AccessControlInfo.RoleIndex.AdminRole)
            {
                return true;
            }
            DeviceRole deviceRole = nm.GetDeviceRole(role);
            return deviceRole != null && deviceRole.Enabled;
        }

        /// <summary>
        /// True when the current user may use the function on the device: as HasAccess, and the
        /// user's permission set must allow the function.
        /// </summary>
        public static bool IsAllowedDeviceFunction(ushort deviceAddress, eNmPermissions function)
        {
            AccessControlInfo.RoleIndex role;
            NodeManager nm = ControlledDevice(deviceAddress, out role);
            if (nm == null || role == AccessControlInfo.RoleIndex.AdminRole)
            {
                return true;
            }
            DeviceRole deviceRole = nm.GetDeviceRole(role);
            return deviceRole != null && deviceRole.Enabled && deviceRole.IsAllowed(function);
        }

        /// <summary>
        /// True when the current user may read the parameter, or change it when write is true:
        /// always while access control is off or the parameter's device is not under it, and for
        /// the administrator; otherwise the user's permission set there must be enabled (as for
        /// HasAccess) and the parameter's access rights must allow it for that set (a user with no
        /// set there has no right).
        /// </summary>
        public static bool HasParameterRight(StateVariable sv, bool write)
        {
            Node node = sv.Node;
            if (node == null)
            {
                return true;
            }
            AccessControlInfo.RoleIndex role;
            NodeManager nm = ControlledDevice(node.Address, out role);
            if (nm == null || role == AccessControlInfo.RoleIndex.AdminRole)
            {
                return true;
            }
            DeviceRole deviceRole = nm.GetDeviceRole(role);
            return deviceRole != null && deviceRole.Enabled
                && (write ? AccessControlInfo.CanWrite(sv.AccessRights, (int)role) : AccessControlInfo.CanRead(sv.AccessRights, (int)role));
        }

        /// <summary>
        /// The node manager of a device under access control, with the current user's permission
        /// set there; null when access control is off or the device is not under it.
        /// </summary>
        private static NodeManager ControlledDevice(ushort deviceAddress, out AccessControlInfo.RoleIndex role)
        {
            role = AccessControlInfo.RoleIndex.AdminRole;
            if (!_enabled)
            {
                return null;
            }
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(deviceAddress);
            NodeManager nm = (node != null) ? node.NodeManager : null;
            if (nm == null || MD5HashPassword.IsEmpty(nm.AdminPassword))
            {
                return null;
            }
            role = _currentSession.CurrentUser.GetAuthenticatedRoleIndex(deviceAddress);
            return nm;
        }

        /// <summary>
        /// Turns access control on with this admin password (hash): the administrator gets it,
        /// every device of the venue but PCM devices is put under access control with it, and the
        /// administrator becomes the current user.
        /// </summary>
        public static void Activiate(byte[] adminPassword)
        {
            SAUser admin = AdminUser;
            admin.UserPassword = new MD5HashPassword(adminPassword);
            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if (!TeltaNexCommon.IsPCMDevice(node.ClassName))
                {
                    EnableAccessControlForDevice(node.Address, adminPassword);
                }
            }
            _currentSession.CurrentUser = admin;
            _enabled = true;
            FireSessionChanged();
        }

        /// <summary>
        /// Turns access control off and clears every device's admin password.
        /// </summary>
        public static void Deactivate()
        {
            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if (node.NodeManager != null)
                {
                    node.NodeManager.AdminPassword = new byte[0];
                }
            }
            _currentSession.CurrentUser = AdminUser;
            _enabled = false;
            FireSessionChanged();
        }

        /// <summary>
        /// Gives the administrator and every device under access control a new admin password.
        /// </summary>
        public static void ChangeAdminPassword(byte[] adminPassword)
        {
            AdminUser.UserPassword = new MD5HashPassword(adminPassword);
            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if (node.NodeManager != null && !MD5HashPassword.IsEmpty(node.NodeManager.AdminPassword))
                {
                    node.NodeManager.AdminPassword = adminPassword;
                }
            }
            FireSessionChanged();
        }

        /// <summary>
        /// Puts one device under access control with this admin password.
        /// </summary>
        public static void EnableAccessControlForDevice(ushort deviceAddress, byte[] adminPassword)
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(deviceAddress);
            if (node != null && node.NodeManager != null)
            {
                node.NodeManager.AdminPassword = adminPassword;
            }
        }

        /// <summary>
        /// Copies the device's permission sets into the session.
        /// </summary>
        public static void CollectDeviceRolesForSession(SASession session, Node node)
        {
            if (node.NodeManager != null)
            {
                session.SetDeviceRoles(node.Address, node.NodeManager.DeviceRoles);
            }
        }

        /// <summary>
        /// Gives the session new, blank permission sets for the device (no names or passwords,
        /// every function allowed).
        /// </summary>
        public static void CollectAndClearDeviceRolesForSession(SASession session, Node node)
        {
            session.SetDeviceRoles(node.Address, NodeManager.NewDeviceRoles());
        }

        /// <summary>
        /// Applies the session's user template to the device: each of its users names a permission
        /// set and gives it the user's password, and the user (added to the session when new) gets
        /// that set on the device.
        /// </summary>
        public static void ConfigureSessionUserRolesFromTemplate(Node node, SASession session)
        {
            if (session.userRoleTemplate == null)
            {
                return;
            }
            Dictionary<AccessControlInfo.RoleIndex, DeviceRole> roles = session.GetDictionaryOfDeviceRoles(node.Address);
            if (roles.Count == 0)
            {
                session.SetDeviceRoles(node.Address, NodeManager.NewDeviceRoles());
            }
            foreach (UserRoleTuple tuple in session.userRoleTemplate)
            {
                DeviceRole role = session.GetDeviceRoleByDeviceAndRole(node.Address, tuple.Role);
                role.RoleName = tuple.Name;
                role.RolePassword = new MD5HashPassword(tuple.Password);
                if (string.IsNullOrEmpty(tuple.Name))
                {
                    continue;
                }
                SAUser user = session.FindUser(tuple.Name);
                if (user == null)
                {
                    user = new SAUser(tuple.Name, null);
                    session.AddUser(user);
                }
                user.UserPassword = new MD5HashPassword(tuple.Password);
                user.SetRoleIndex(node.Address, tuple.Role);
            }
        }

        /// <summary>
        /// The passwords in force: the administrator's.
        /// </summary>
        public static ImportExport.ReplacePassword GetUserPasswords()
        {
            ImportExport.ReplacePassword passwords = new ImportExport.ReplacePassword();
            passwords.admin = AdminUser.UserPassword.PasswordHash;
            return passwords;
        }

        /// <summary>
        /// Puts a set-up made in a copy of the session into force: mode NONE turns access control
        /// off; any other mode turns it on with the admin password and takes the copy's users and
        /// permission sets (sent to the devices) and the parameter rights (by SVAddress).
        /// </summary>
        public static void ApplySession(SASession session, byte[] adminPassword, Dictionary<ulong, uint> parameterRights)
        {
            _currentSession.CurrentMode = session.CurrentMode;
            if (session.CurrentMode == acConfigMode.NONE)
            {
                Deactivate();
                return;
            }
            foreach (SAUser user in session.UserList)
            {
                SAUser existing = _currentSession.FindUser(user.UserName);
                if (existing == null)
                {
                    _currentSession.AddUser(new SAUser(user));
                }
                else if (!existing.IsAdministrator)
                {
                    _currentSession.UserList[_currentSession.UserList.IndexOf(existing)] = new SAUser(user);
                }
            }
            _currentSession.SetDeviceRoleFromSession(session);
            foreach (ushort address in session.DeviceAddresses)
            {
                NodeCollectionManager.Instance.ChangeNodeRoleInformation(address, session.GetDeviceRolesForDevice(address));
            }
            if (parameterRights != null)
            {
                foreach (KeyValuePair<ulong, uint> rights in parameterRights)
                {
                    SetAccessRights(new SVAddress(rights.Key), (byte)rights.Value);
                }
            }
            Activiate(adminPassword);
        }

        /// <summary>
        /// Gives a device parameter new access rights and tells its listeners.
        /// </summary>
        private static void SetAccessRights(SVAddress address, byte accessRights)
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(address.NodeId);
            Object obj = (node != null) ? node.FindObjectByAddress(address.IQAddress) : null;
            if (obj != null && obj.StateVariables.Contains(address.SVId))
            {
                StateVariable sv = obj.StateVariables[address.SVId];
                sv.AccessRights = accessRights;
                sv.FireChangeNotification(null, eSvChangeType.enAccessRights);
            }
        }

        /// <summary>
        /// Writes the access-control settings for a venue file: an "AccessControl" element with
        /// whether it is on, the set-up mode and the automatic logout, holding the users (see
        /// SAUser.ToXml).
        /// </summary>
        public static void ToXml(XmlTextWriter w)
        {
            XElement e = new XElement("AccessControl",
                new XAttribute("Enabled", _enabled),
                new XAttribute("Mode", _currentSession.CurrentMode),
                new XAttribute("AutoLogout", _autoLogoutEnabled),
                new XAttribute("AutoLogoutMinutes", _autoLogoutMinutes));
            foreach (SAUser user in _currentSession.UserList)
            {
                e.Add(user.ToXml());
            }
            e.WriteTo(w);
        }

        /// <summary>
        /// Takes the settings ToXml wrote from the element the reader is on: the session gets the
        /// file's users, the administrator is the current user, and access control is on or off
        /// as saved (the devices keep their own state).
        /// </summary>
        public static void FromXml(XmlTextReader r)
        {
            XElement e = (XElement)XNode.ReadFrom(r);
            _currentSession.UserList.Clear();
            foreach (XElement user in e.Elements("User"))
            {
                _currentSession.AddUser(SAUser.FromXml(user));
            }
            _currentSession.CurrentUser = AdminUser;
            _currentSession.CurrentMode = (acConfigMode)Enum.Parse(typeof(acConfigMode), e.Attribute("Mode").Value);
            _autoLogoutEnabled = (bool)e.Attribute("AutoLogout");
            _autoLogoutMinutes = (int)e.Attribute("AutoLogoutMinutes");
            _enabled = (bool)e.Attribute("Enabled");
            FireSessionChanged();
        }

        private static void FireSessionChanged()
        {
            SessionChangedEvent handler = ACSessionChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
