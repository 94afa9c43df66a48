using System.Collections.Generic;
using System.ComponentModel;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    ///  A class that holds a device function and what roles have access to it.
    /// </summary>
    public class DeviceFunction : INotifyPropertyChanged
    {

        private static Dictionary<eNmPermissions, string> _permissionStrings; //the name of each permission. 
        private eNmPermissions _whichPerm = 0;  //which permission is this class keeeping track of

        private string _functionName = string.Empty;  //the nmae of the function

        private List<DeviceRole> _deviceRoles;  //all the device roles

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;



        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="whichPerm"> which permission are we keeping track of.</param>
        /// <param name="dRoles">a list of the device roles. (this is not a copy, we want to keep track of any changes 
        /// the user makes)</param>
        public DeviceFunction(eNmPermissions whichPerm, List<DeviceRole> dRoles)
        {
            InitDictionary();
            _whichPerm = whichPerm;
            // When the permission has no entry in the name table, TryGetValue leaves _functionName
            // null rather than the empty string it started with.
            _permissionStrings.TryGetValue(_whichPerm, out _functionName);
            // The setters write through to these shared DeviceRole objects. Every DeviceFunction
            // built on the same list sees the change at once.
            _deviceRoles = dRoles;
        }

        /// <summary>
        /// Gets or sets the name of the function
        /// </summary>
        /// <value>The name of the function.</value>
        public string FunctionName
        {
            get { return _functionName; }
            set
            {
                _functionName = value;
                NotifyPropertyChanged("FunctionName");
            }
        }

        /// <summary>
        ///  Sets the permission for everyone in the role.
        /// </summary>
        /// <param name="index">the index of the role</param>
        /// <param name="value">if it is true or false</param>
        public void SetRole(int index, bool value)
        {
            // An index outside the list is ignored, with no change and no notification.
            if (index >= 0 && index < _deviceRoles.Count)
            {
                // The index is checked above, but the role is still matched by its level. A list
                // without the matching level returns null here.
                DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(index));
                curRole.SetFunction(_whichPerm, value);
                // This raises "Roles" rather than the RoleNEnabled name for the changed column.
                NotifyPropertyChanged("Roles");
            }
        }

        /// <summary>
        /// Determines whether this role has the permission to do a particular task.
        /// </summary>
        /// <param name="index">the role index</param>
        /// <returns>
        ///   <c>true</c> if this role has permissions; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRoleEnabled(int index)
        {
            // A role that cannot be found reads as not allowed rather than throwing.
            DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(index));
            if (curRole != null)
                return curRole.IsAllowed(_whichPerm);

            return false;
        }


        /// <summary>
        /// Gets or sets a value indicating whether [role1 enabled].
        /// </summary>
        /// <value><c>true</c> if [role1 enabled]; otherwise, <c>false</c>.</value>
        public bool Role1Enabled
        {
            get
            {
                // This requires a role with level 1 in the list. Unlike IsRoleEnabled, a missing
                // role is not checked here and throws.
                DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(0));
                return curRole.IsAllowed(_whichPerm);
            }
            set
            {
                DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(0));
                curRole.SetFunction(_whichPerm, value);
                NotifyPropertyChanged("Role1Enabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [role2 enabled].
        /// </summary>
        /// <value><c>true</c> if [role2 enabled]; otherwise, <c>false</c>.</value>
        public bool Role2Enabled
        {
            get
            {
                DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(1));
                return curRole.IsAllowed(_whichPerm);
            }
            set
            {
                DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(1));
                curRole.SetFunction(_whichPerm, value);
                NotifyPropertyChanged("Role2Enabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [role3 enabled].
        /// </summary>
        /// <value><c>true</c> if [role3 enabled]; otherwise, <c>false</c>.</value>
        public bool Role3Enabled
        {
            get
            {
                DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(2));
                return curRole.IsAllowed(_whichPerm);
            }
            set
            {
                DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(2));
                curRole.SetFunction(_whichPerm, value);
                NotifyPropertyChanged("Role3Enabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [role4 enabled].
        /// </summary>
        /// <value><c>true</c> if [role4 enabled]; otherwise, <c>false</c>.</value>
        public bool Role4Enabled
        {
            get
            {
                DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(3));
                return curRole.IsAllowed(_whichPerm);
            }
            set
            {
                DeviceRole curRole = DeviceRoleByIndex(TranslateIndex(3));
                curRole.SetFunction(_whichPerm, value);
                NotifyPropertyChanged("Role4Enabled");
            }
        }

        /// <summary>
        /// Returns the role index of the specified index.
        /// </summary>
        /// <param name="index">the index of the role</param>
        /// <returns>The Role with the corresponding index, 0 if there is no match</returns>
        private AccessControlInfo.RoleIndex TranslateIndex(int index)
        {
            // Indexes outside the list yield RoleIndex 0. DeviceRoleByIndex then looks for a role
            // whose Index is 0, which may match a real role or return null.
            AccessControlInfo.RoleIndex retVal = 0;
            // The bound is the list's count, not four. With six roles, index 4 passes this check
            // but falls through the switch and still returns 0.
            if (index >= 0 && index < _deviceRoles.Count)
            {
                switch (index)
                {
                    case 0: retVal = AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1; break;
                    case 1: retVal = AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2; break;
                    case 2: retVal = AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3; break;
                    case 3: retVal = AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_4; break;
                }

            }
            return retVal;
        }

        /// <summary>
        /// Returns the corresponding role by index.
        /// </summary>
        /// <param name="index">the index of the role</param>
        /// <returns>The Role with the corresponding index, null if there is no match</returns>
        private DeviceRole DeviceRoleByIndex(AccessControlInfo.RoleIndex index)
        {
            DeviceRole ret = null;
            foreach (DeviceRole dr in _deviceRoles)
            {
                // On duplicate Index values, the first role in list order wins.
                if (dr.Index == index)
                {
                    ret = dr;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Property changed notifier.
        /// </summary>
        /// <param name="name">the name of the property that was changed.</param>
        private void NotifyPropertyChanged(string name)
        {
            // This is null while nothing is subscribed, such as before a grid binds.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Initializes the dictionary that contains the permission names.
        /// </summary>
        private void InitDictionary()
        {
            // The table is static, so it is filled once by the first instance and shared by all
            // later ones. Add would throw on a second fill.
            if (_permissionStrings != null)
                return;

            _permissionStrings = new Dictionary<eNmPermissions, string>();

            // Permissions not listed here get no readable name.
            _permissionStrings.Add(eNmPermissions.NmPermissionStatusRead, "Status Read");
            _permissionStrings.Add(eNmPermissions.NmPermissionSyncRead, "Sync Read");
            _permissionStrings.Add(eNmPermissions.NmPermissionAnalogWrite, "Analog Write");
            _permissionStrings.Add(eNmPermissions.NmPermissionSyncWrite, "Sync Write");
            _permissionStrings.Add(eNmPermissions.NmPermissionAuthentication, "Authentication");
            _permissionStrings.Add(eNmPermissions.NmPermissionFlashProg, "Flash Programming");
            _permissionStrings.Add(eNmPermissions.NmPermissionCalibration, "Calibration");
            _permissionStrings.Add(eNmPermissions.PERM_DISABLE_ALL_LAN_ACCESS, "Disable All Access");
            _permissionStrings.Add(eNmPermissions.PERM_SAVE_DEVICE_FILE, "Save Device File");
            _permissionStrings.Add(eNmPermissions.PERM_OPEN_DEVICE_FILE, "Open Device File");
            _permissionStrings.Add(eNmPermissions.PERM_EDIT_DEVICE_NAME, "Edit Device Name");
            _permissionStrings.Add(eNmPermissions.PERM_EDIT_DEVICE_ADDRESSES, "Edit Device Addresses");
            _permissionStrings.Add(eNmPermissions.PERM_STORE_PRESETS, "Store Presets");
            _permissionStrings.Add(eNmPermissions.PERM_RECALL_PRESETS, "Recall Presets");
            _permissionStrings.Add(eNmPermissions.PERM_EDIT_CONFIG, "Edit Configuration");
        }
    }
}
