using System.Collections.Generic;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A virtual device of a node: the top object of one part of the device, numbered by its
    /// index. Index 0 is the node manager.
    /// </summary>
    public class VirtualDevice : Object
    {
        private byte _index;

        public VirtualDevice(ushort classID, byte index, Node node)
            : base(classID, 0, node)
        {
            _index = index;
        }

        public byte Index
        {
            get { return _index; }
        }
    }

    /// <summary>
    /// Virtual device 0 of every node, which holds the node-wide objects and settings.
    /// </summary>
    public class NodeManager : VirtualDevice
    {
        private ChannelTable _channelTable = new ChannelTable();
        private VenueActionTable _possibleVenueActions = new VenueActionTable();
        private VenueActionTable _venueTable = new VenueActionTable();
        private byte[] _adminPassword = new byte[0];
        private List<DeviceRole> _deviceRoles = NewDeviceRoles();

        /// <summary>
        /// True when the signed-in user may use this device function.
        /// </summary>
        public bool IsDoable(eNmPermissions permission)
        {
            Node node = Node;
            return node == null || CheckPoint.IsAllowedDeviceFunction(node.Address, permission);
        }

        public NodeManager(ushort classID, Node node)
            : base(classID, 0, node)
        {
        }

        /// <summary>
        /// The device's administrator password (hash); empty while the device is not under access
        /// control.
        /// </summary>
        public byte[] AdminPassword
        {
            get { return _adminPassword; }
            set { _adminPassword = (value != null) ? value : new byte[0]; }
        }

        /// <summary>
        /// Copies of the device's four permission sets, set 1 first.
        /// </summary>
        public List<DeviceRole> DeviceRoles
        {
            get
            {
                lock (_deviceRoles)
                {
                    return _deviceRoles.ConvertAll(delegate(DeviceRole role) { return new DeviceRole(role); });
                }
            }
        }

        /// <summary>
        /// The device's own permission set, or null (for AdminRole and None).
        /// </summary>
        public DeviceRole GetDeviceRole(AccessControlInfo.RoleIndex index)
        {
            lock (_deviceRoles)
            {
                return _deviceRoles.Find(delegate(DeviceRole role) { return role.Index == index; });
            }
        }

        /// <summary>
        /// Takes copies of these permission sets in place of the device's sets with the same index.
        /// </summary>
        public void SetDeviceRoles(IEnumerable<DeviceRole> deviceRoles)
        {
            lock (_deviceRoles)
            {
                foreach (DeviceRole role in deviceRoles)
                {
                    int i = _deviceRoles.FindIndex(delegate(DeviceRole r) { return r.Index == role.Index; });
                    if (i >= 0)
                    {
                        _deviceRoles[i] = new DeviceRole(role);
                    }
                }
            }
        }

        /// <summary>
        /// Four blank permission sets (no name or password, every function allowed).
        /// </summary>
        public static List<DeviceRole> NewDeviceRoles()
        {
            return new List<DeviceRole> {
                new DeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1),
                new DeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2),
                new DeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3),
                new DeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_4) };
        }

        /// <summary>
        /// The names of permission sets 1 to 4 (A to D).
        /// </summary>
        public string UserNameA
        {
            get { return GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1).RoleName; }
        }

        public string UserNameB
        {
            get { return GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2).RoleName; }
        }

        public string UserNameC
        {
            get { return GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3).RoleName; }
        }

        public string UserNameD
        {
            get { return GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_4).RoleName; }
        }

        /// <summary>
        /// Runs a recall (a device preset) on the device: records it as the node's current
        /// preset. Device models override it to apply the preset's values.
        /// </summary>
        public virtual bool SendRecall(byte action, ushort recallNum, byte vdIndex)
        {
            Node node = Node;
            if (node == null)
            {
                return false;
            }
            node.PresetNumber = recallNum;
            return true;
        }

        /// <summary>
        /// The device's audio channels; device models fill it when they build their model.
        /// </summary>
        public ChannelTable ChannelTable
        {
            get { return _channelTable; }
        }

        /// <summary>
        /// The local actions the device offers for venue recalls, by recall number (for example
        /// one local preset recall per preset). Starts empty; device models fill it.
        /// </summary>
        public VenueActionTable PossibleVenueActions
        {
            get { return _possibleVenueActions; }
        }

        /// <summary>
        /// The device's venue table: the action it performs for each venue recall number.
        /// Starts empty.
        /// </summary>
        public VenueActionTable VenueTable
        {
            get { return _venueTable; }
        }
    }
}
