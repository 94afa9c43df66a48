using System.Collections.Generic;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Networking;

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
        private SortedList<ushort, ATTRIB_DATA> _attributes = new SortedList<ushort, ATTRIB_DATA>();
        private bool _venueActionsAsString;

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
        /// Raised with the eNetNotification bits of a change the program made to the device's
        /// place in the venue.
        /// </summary>
        public event NetNotificationHandler NetNotification;

        public void FireNetNotification(object sender, ulong notification)
        {
            if (NetNotification != null)
            {
                NetNotification(sender, notification);
            }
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
            IQMessaging messaging = OnlineMessaging;
            if (messaging != null)
            {
                messaging.SendRecall(action, recallNum, vdIndex, node.IQAddress);
            }
            node.PresetNumber = recallNum;
            return true;
        }

        /// <summary>
        /// The node's channel to its device while the device is online, else null.
        /// </summary>
        private IQMessaging OnlineMessaging
        {
            get
            {
                Node node = Node;
                return node != null && node.Online ? node.Messaging : null;
            }
        }

        /// <summary>
        /// The node attributes (eSvAttributes and the device model's own) as last set here or
        /// reported by the device, by ID.
        /// </summary>
        public IList<ATTRIB_DATA> Attributes
        {
            get { return _attributes.Values; }
        }

        /// <summary>
        /// The value of a node attribute, or null when it is not known.
        /// </summary>
        public object GetAttribute(ushort id)
        {
            ATTRIB_DATA a;
            return _attributes.TryGetValue(id, out a) ? a.Val : null;
        }

        public void SetAttribute(ushort id, eSvValueTypes type, object val)
        {
            ATTRIB_DATA a = new ATTRIB_DATA();
            a.ID = id;
            a.Type = type;
            a.Val = val;
            _attributes[id] = a;
        }

        /// <summary>
        /// Takes attribute values the device reported: fault attributes go to the node
        /// (Node.SetFaultAttributeValue), every value is kept.
        /// </summary>
        public void ReceiveAttributes(ATTRIB_DATA[] attributes)
        {
            Node node = Node;
            foreach (ATTRIB_DATA a in attributes)
            {
                _attributes[a.ID] = a;
                if (node != null && a.Val is bool)
                {
                    node.SetFaultAttributeValue(a.ID, (bool)a.Val);
                }
            }
        }

        /// <summary>
        /// Sends the known values of some node attributes to the online device.
        /// </summary>
        public void SendSetAttributes(ushort[] ids)
        {
            IQMessaging messaging = OnlineMessaging;
            if (messaging == null)
            {
                return;
            }
            List<ATTRIB_DATA> attributes = new List<ATTRIB_DATA>();
            foreach (ushort id in ids)
            {
                ATTRIB_DATA a;
                if (_attributes.TryGetValue(id, out a))
                {
                    attributes.Add(a);
                }
            }
            if (attributes.Count > 0)
            {
                messaging.SendSetAttributes(attributes.ToArray(), Node.IQAddress, messaging.MyAddress, 0);
            }
        }

        /// <summary>
        /// Asks the online device for all its attributes; they arrive through ReceiveAttributes.
        /// </summary>
        public void SendGetAllAttributes()
        {
            IQMessaging messaging = OnlineMessaging;
            if (messaging != null)
            {
                messaging.SendGetAllAttributes(Node.IQAddress);
            }
        }

        /// <summary>
        /// Asks the online device for its software version (attribute eSvAttributes.SoftwareVersion).
        /// </summary>
        public void SendGetSoftwareVersion()
        {
            IQMessaging messaging = OnlineMessaging;
            if (messaging != null)
            {
                messaging.SendGetSoftwareVersion(Node.IQAddress);
            }
        }

        /// <summary>
        /// Asks the online device for its venue table; it replaces VenueTable when it arrives.
        /// </summary>
        public void SendGetVenuTable()
        {
            IQMessaging messaging = OnlineMessaging;
            if (messaging != null)
            {
                messaging.SendGetVenuTable(Node.IQAddress);
            }
        }

        /// <summary>
        /// Gives the online device VenueTable.
        /// </summary>
        public void SendSetVenueTable()
        {
            IQMessaging messaging = OnlineMessaging;
            if (messaging != null)
            {
                messaging.SendSetVenueTable(_venueTable, Node.IQAddress);
            }
        }

        /// <summary>
        /// Whether the device names the actions of its venue table by text.
        /// </summary>
        public bool VenueActionsAsString
        {
            get { return _venueActionsAsString; }
            set { _venueActionsAsString = value; }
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
