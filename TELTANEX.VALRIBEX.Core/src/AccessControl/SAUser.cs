using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// A user of the program: name and password, the permission set the user has on each device,
    /// the custom panels the user may open and change, the program functions the user is kept
    /// from, and the panel the user starts on. The administrator has every right on every device.
    /// </summary>
    public class SAUser
    {
        private string _userName = string.Empty;
        private MD5HashPassword _userPassword = new MD5HashPassword(new byte[0]);
        private bool _isAdministrator;
        private string _startupPanel = "";
        private bool _isStartUpPanelHome;
        private Dictionary<ushort, AccessControlInfo.RoleIndex> _roles = new Dictionary<ushort, AccessControlInfo.RoleIndex>();
        private Dictionary<string, bool> _panelAccess = new Dictionary<string, bool>();
        private Dictionary<string, bool> _panelModify = new Dictionary<string, bool>();
        private List<GuiFunctionIndexes> _deniedGuiFunctions = new List<GuiFunctionIndexes>();

        public SAUser()
        {
        }

        public SAUser(string userName, MD5HashPassword userPassword)
        {
            UserName = userName;
            UserPassword = userPassword;
        }

        /// <summary>
        /// A copy with its own tables.
        /// </summary>
        public SAUser(SAUser user)
        {
            _userName = user._userName;
            _userPassword = user._userPassword;
            _isAdministrator = user._isAdministrator;
            _startupPanel = user._startupPanel;
            _isStartUpPanelHome = user._isStartUpPanelHome;
            _roles = new Dictionary<ushort, AccessControlInfo.RoleIndex>(user._roles);
            _panelAccess = new Dictionary<string, bool>(user._panelAccess);
            _panelModify = new Dictionary<string, bool>(user._panelModify);
            _deniedGuiFunctions = new List<GuiFunctionIndexes>(user._deniedGuiFunctions);
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = (value != null) ? value : string.Empty; }
        }

        public MD5HashPassword UserPassword
        {
            get { return _userPassword; }
            set { _userPassword = (value != null) ? value : new MD5HashPassword(new byte[0]); }
        }

        /// <summary>
        /// True for the administrator, whose password is the devices' admin password.
        /// </summary>
        public bool IsAdministrator
        {
            get { return _isAdministrator; }
            set { _isAdministrator = value; }
        }

        /// <summary>
        /// The id (FormId text) of the panel shown when the user logs in; "" for none.
        /// </summary>
        public string StartupPanel
        {
            get { return _startupPanel; }
            set { _startupPanel = (value != null) ? value : ""; }
        }

        /// <summary>
        /// True when "home" takes the user to the startup panel rather than to the top of the
        /// venue.
        /// </summary>
        public bool IsStartUpPanelHome
        {
            get { return _isStartUpPanelHome; }
            set { _isStartUpPanelHome = value; }
        }

        /// <summary>
        /// The user's permission set on the device: AdminRole for the administrator, None where
        /// the user was given none.
        /// </summary>
        public AccessControlInfo.RoleIndex GetAuthenticatedRoleIndex(ushort deviceAddress)
        {
            if (_isAdministrator)
            {
                return AccessControlInfo.RoleIndex.AdminRole;
            }
            lock (_roles)
            {
                AccessControlInfo.RoleIndex role;
                return _roles.TryGetValue(deviceAddress, out role) ? role : AccessControlInfo.RoleIndex.None;
            }
        }

        public void SetRoleIndex(ushort deviceAddress, AccessControlInfo.RoleIndex role)
        {
            lock (_roles)
            {
                _roles[deviceAddress] = role;
            }
        }

        /// <summary>
        /// True when the user may open the custom panel with this id (by default every panel).
        /// </summary>
        public bool GetCustomPanelAccess(string panelId)
        {
            bool allowed;
            return _isAdministrator || !_panelAccess.TryGetValue(panelId, out allowed) || allowed;
        }

        public void SetCustomPanelAccess(string panelId, bool allowed)
        {
            _panelAccess[panelId] = allowed;
        }

        /// <summary>
        /// True when the user may change the custom panel with this id (by default every panel).
        /// </summary>
        public bool GetCustomPanelModify(string panelId)
        {
            bool allowed;
            return _isAdministrator || !_panelModify.TryGetValue(panelId, out allowed) || allowed;
        }

        public void SetCustomPanelModify(string panelId, bool allowed)
        {
            _panelModify[panelId] = allowed;
        }

        public bool IsAllowedGuiFunction(GuiFunctionIndexes function)
        {
            return _isAdministrator || !_deniedGuiFunctions.Contains(function);
        }

        public void SetGuiFunction(GuiFunctionIndexes function, bool allowed)
        {
            _deniedGuiFunctions.Remove(function);
            if (!allowed)
            {
                _deniedGuiFunctions.Add(function);
            }
        }

        /// <summary>
        /// The user as a "User" element of the venue file's access-control settings.
        /// </summary>
        public XElement ToXml()
        {
            return new XElement("User",
                new XAttribute("Name", _userName),
                new XAttribute("Password", Convert.ToBase64String(_userPassword.PasswordHash)),
                new XAttribute("Administrator", _isAdministrator),
                new XAttribute("StartupPanel", _startupPanel),
                new XAttribute("StartupPanelHome", _isStartUpPanelHome),
                _roles.Select(r => new XElement("Role", new XAttribute("Device", r.Key), new XAttribute("Index", r.Value))),
                _panelAccess.Select(p => new XElement("PanelAccess", new XAttribute("Id", p.Key), new XAttribute("Allowed", p.Value))),
                _panelModify.Select(p => new XElement("PanelModify", new XAttribute("Id", p.Key), new XAttribute("Allowed", p.Value))),
                _deniedGuiFunctions.Select(f => new XElement("DeniedFunction", f)));
        }

        /// <summary>
        /// The user a "User" element written by ToXml describes.
        /// </summary>
        public static SAUser FromXml(XElement e)
        {
            SAUser user = new SAUser(e.Attribute("Name").Value, new MD5HashPassword(Convert.FromBase64String(e.Attribute("Password").Value)));
            user._isAdministrator = (bool)e.Attribute("Administrator");
            user._startupPanel = e.Attribute("StartupPanel").Value;
            user._isStartUpPanelHome = (bool)e.Attribute("StartupPanelHome");
            foreach (XElement r in e.Elements("Role"))
            {
                user._roles[(ushort)(int)r.Attribute("Device")] = (AccessControlInfo.RoleIndex)Enum.Parse(typeof(AccessControlInfo.RoleIndex), r.Attribute("Index").Value);
            }
            foreach (XElement p in e.Elements("PanelAccess"))
            {
                user._panelAccess[p.Attribute("Id").Value] = (bool)p.Attribute("Allowed");
            }
            foreach (XElement p in e.Elements("PanelModify"))
            {
                user._panelModify[p.Attribute("Id").Value] = (bool)p.Attribute("Allowed");
            }
            foreach (XElement f in e.Elements("DeniedFunction"))
            {
                user._deniedGuiFunctions.Add((GuiFunctionIndexes)Enum.Parse(typeof(GuiFunctionIndexes), f.Value));
            }
            return user;
        }
    }
}
