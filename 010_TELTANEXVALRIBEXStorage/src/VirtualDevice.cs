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

        /// <summary>
        /// True when the signed-in user may use this device function.
        /// </summary>
        public bool IsDoable(AccessControl.eNmPermissions permission)
        {
            Node node = Node;
            return node == null || AccessControl.CheckPoint.IsAllowedDeviceFunction(node.Address, permission);
        }

        public NodeManager(ushort classID, Node node)
            : base(classID, 0, node)
        {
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
