using System;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Networking
{
    public delegate void NameChangedHandler(ushort nodeAddress, string name);
    public delegate void VenueDataChangedHandler(ushort nodeAddress, VenueData venueData);
    public delegate void NodeOnlineOfflineHandler(OnlineNode node);
    public delegate void DeviceStateChangedHandler(ushort nodeAddress, Node.enDeviceState deviceState);

    /// <summary>
    /// A device on the network as discovery last heard of it.
    /// </summary>
    public class OnlineNode
    {
        protected ushort _nodeAddress;
        protected string _name = "";
        protected string _className = "";
        protected string _serialNumber = "";
        protected string _softwareVersion = "";
        protected VenueData _venueData = new VenueData();
        protected NetworkInfo _netInfo = new NetworkInfo(0);

        public ushort NodeAddress
        {
            get { return _nodeAddress; }
        }

        /// <summary>
        /// The device's name: a workgroup path ending in the device's own name.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        public string ClassName
        {
            get { return _className; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        public string SoftwareVersion
        {
            get { return _softwareVersion; }
        }

        public VenueData VenueData
        {
            get { return _venueData; }
        }

        /// <summary>
        /// The interface the device was found on.
        /// </summary>
        public NetworkInfo NetInfo
        {
            get { return _netInfo; }
        }

        /// <summary>
        /// The path the device lists show for the device: its name.
        /// </summary>
        public string GetPath()
        {
            return _name;
        }
    }

    /// <summary>
    /// A device found by discovery: what its last DiscoInfo message said, and when it came.
    /// </summary>
    public class DetectedNode : OnlineNode
    {
        private GUID_BLOCK_TYPE _guid;
        private ushort _classID;
        private byte[] _adminPassword = new byte[0];
        private IQFRAME _discoFrame;
        private DateTime _lastHeard;

        public DetectedNode(IQFRAME frame, M_IQINFO_DISCO info)
        {
            _guid = info.Guid;
            Update(frame, info);
        }

        public GUID_BLOCK_TYPE Guid
        {
            get { return _guid; }
        }

        public ushort ClassID
        {
            get { return _classID; }
        }

        public byte[] AdminPassword
        {
            get { return _adminPassword; }
        }

        /// <summary>
        /// The last DiscoInfo message of the device.
        /// </summary>
        public IQFRAME DiscoFrame
        {
            get { return _discoFrame; }
        }

        public DateTime LastHeard
        {
            get { return _lastHeard; }
        }

        /// <summary>
        /// Takes what a DiscoInfo message says.
        /// </summary>
        internal void Update(IQFRAME frame, M_IQINFO_DISCO info)
        {
            _discoFrame = frame;
            _lastHeard = DateTime.Now;
            _nodeAddress = info.NodeAddress;
            _classID = info.ClassID;
            _className = info.ClassName;
            _name = info.Name;
            _serialNumber = info.SerialNumber;
            _softwareVersion = info.SoftwareVersion;
            _adminPassword = info.AdminPassword;
            _venueData = info.VenueData;
            _netInfo = info.NetInfo;
        }
    }
}
