using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// Finds the devices on the network and keeps the network settings. Once networking is
    /// started it asks every device to tell who it is every DISCOVERY_INTERVAL milliseconds. A
    /// device that answers for the first time is online: it is listed (OnlineNodeList), the
    /// NodeOnline listeners are told, and its node in NodeCollectionManager (made from the
    /// product with its class name when the venue has none at its address) is set online. A
    /// device that answers at another address, with another name, venue data or password is
    /// updated and the matching listeners are told. A device that says goodbye, or has not
    /// answered for OFFLINE_INTERVALS rounds, is offline. Devices are told apart by their GUID.
    /// </summary>
    public class DiscoveryManager
    {
        public const int DISCOVERY_INTERVAL = 2000;
        public const int OFFLINE_INTERVALS = 3;

        private INetworkPreferences _networkPrefs;
        private Router _network;
        private readonly IQMessaging _messaging = new IQMessaging();
        private Timer _discoveryTimer;
        private readonly List<DetectedNode> _onlineNodes = new List<DetectedNode>();
        /// <summary>
        /// The venue node of each device told to take another address, until it answers there.
        /// </summary>
        private readonly Dictionary<DetectedNode, Node> _readdressed = new Dictionary<DetectedNode, Node>();

        /// <summary>
        /// A device now answers at another address (old, new).
        /// </summary>
        public event NodeAddressChangedHandler AddressChanged;
        public event AdminPassordChangedHandler AdminPasswordChanged;
        public event NameChangedHandler NameChanged;
        public event VenueDataChangedHandler VenueDataChanged;
        public event NodeOnlineOfflineHandler NodeOnline;
        public event NodeOnlineOfflineHandler NodeOffline;

        public DiscoveryManager()
        {
            _messaging.ReceiveDiscoInfo += new IQMessaging.ReceiveDiscoInfoHandler(Messaging_ReceiveDiscoInfo);
            _messaging.ReceiveFrame += new FrameReceivedHandler(Messaging_ReceiveFrame);
        }

        /// <summary>
        /// The network settings the host program keeps.
        /// </summary>
        public INetworkPreferences NetworkPrefs
        {
            get { return _networkPrefs; }
            set { _networkPrefs = value; }
        }

        /// <summary>
        /// The program's channel to the devices, which the devices are made with; it sends nothing
        /// while networking is not started.
        /// </summary>
        public IQMessaging Messaging
        {
            get { return _messaging; }
        }

        public Router Network
        {
            get { return _network; }
        }

        public bool NetworkingStarted
        {
            get { return _network != null; }
        }

        /// <summary>
        /// Starts networking with the device network the program's settings name
        /// (Router.ConfiguredDeviceEndPoint).
        /// </summary>
        public void StartNetworking()
        {
            StartNetworking(Router.ConfiguredDeviceEndPoint);
        }

        /// <summary>
        /// Opens the network to the devices at an address and port, makes it and its messaging
        /// channel the program's (Router.GlobalNetwork, IQMessaging.GlobalMessaging) and starts
        /// discovery. This program's node address is the preferences' AppIQNetAddrInfo when set.
        /// </summary>
        public void StartNetworking(IPEndPoint deviceEndPoint)
        {
            if (_network != null)
            {
                return;
            }
            _network = new Router(deviceEndPoint);
            _messaging.Network = _network;
            if (_networkPrefs != null && _networkPrefs.AppIQNetAddrInfo != 0)
            {
                _messaging.MyNode = _networkPrefs.AppIQNetAddrInfo;
            }
            Router.GlobalNetwork = _network;
            IQMessaging.GlobalMessaging = _messaging;
            _network.Start();
            _discoveryTimer = new Timer(new TimerCallback(DiscoveryTimer_Tick), null, 0, DISCOVERY_INTERVAL);
        }

        /// <summary>
        /// Stops discovery and closes the network; every online device goes offline.
        /// </summary>
        public void StopNetworking()
        {
            if (_network == null)
            {
                return;
            }
            _discoveryTimer.Dispose();
            _discoveryTimer = null;
            foreach (DetectedNode node in OnlineNodeList)
            {
                SetOffline(node);
            }
            if (Router.GlobalNetwork == _network)
            {
                Router.GlobalNetwork = null;
            }
            if (IQMessaging.GlobalMessaging == _messaging)
            {
                IQMessaging.GlobalMessaging = null;
            }
            _messaging.Network = null;
            _network.Dispose();
            _network = null;
        }

        /// <summary>
        /// Asks every device to tell who it is now.
        /// </summary>
        public void Discover()
        {
            IQMessaging messaging = _messaging;
            if (messaging != null)
            {
                messaging.SendDiscover(new IQNetAddress(IQNetHeader.BROADCAST_NODE));
            }
        }

        /// <summary>
        /// The online devices, as a copy.
        /// </summary>
        public List<OnlineNode> OnlineNodeList
        {
            get
            {
                lock (_onlineNodes)
                {
                    return new List<OnlineNode>(_onlineNodes.ToArray());
                }
            }
        }

        /// <summary>
        /// The online device at an address, or null.
        /// </summary>
        public OnlineNode GetOnlineNode(ushort address)
        {
            lock (_onlineNodes)
            {
                foreach (DetectedNode node in _onlineNodes)
                {
                    if (node.NodeAddress == address)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True when the online device at an address was found on an Ethernet interface.
        /// </summary>
        public bool IsTcp(ushort address)
        {
            OnlineNode node = GetOnlineNode(address);
            return node != null && node.NetInfo.netType == Router.NET_TYPE_TCP;
        }

        /// <summary>
        /// Tells the online device at oldAddress to take newAddress; once it answers there, the
        /// AddressChanged listeners are told and its node moves with it (see MoveNode). When a
        /// device readdressed before it already answers at oldAddress (a rotation), the one that
        /// is still to move is told.
        /// </summary>
        public void ReaddressDevice(ushort oldAddress, ushort newAddress)
        {
            DetectedNode node = null;
            lock (_readdressed)
            {
                foreach (DetectedNode n in OnlineNodeList)
                {
                    if (n.NodeAddress == oldAddress && (node == null || _readdressed.ContainsKey(node)))
                    {
                        node = n;
                    }
                }
                if (node == null)
                {
                    return;
                }
                _readdressed[node] = NodeCollectionManager.Instance.GetNodeByAddress(oldAddress);
            }
            _messaging.SendSetAddress(node.Guid.Guid, newAddress, (NETWORK_ID)node.NetInfo.netType, node.NetInfo,
                                      new IQNetAddress(oldAddress), _messaging.MyAddress, 0);
        }

        /// <summary>
        /// Gives the online device at an address a new name (attribute eSvAttributes.DeviceName);
        /// once it answers with it, the NameChanged listeners are told.
        /// </summary>
        public void ChangeName(ushort address, string name)
        {
            if (GetOnlineNode(address) == null)
            {
                return;
            }
            ATTRIB_DATA[] attributes = new ATTRIB_DATA[1];
            attributes[0].ID = (ushort)eSvAttributes.DeviceName;
            attributes[0].Type = eSvValueTypes.SV_DT_STRING;
            attributes[0].Val = name;
            _messaging.SendSetAttributes(attributes, new IQNetAddress(address), _messaging.MyAddress, 0);
            Discover();
        }

        private void DiscoveryTimer_Tick(object state)
        {
            try
            {
                DateTime oldest = DateTime.Now.AddMilliseconds(-DISCOVERY_INTERVAL * OFFLINE_INTERVALS);
                foreach (DetectedNode node in OnlineNodeList)
                {
                    if (node.LastHeard < oldest)
                    {
                        SetOffline(node);
                    }
                }
                Discover();
            }
            catch (Exception x)
            {
                TeltaNexLog.Log(x, "Discovery");
            }
        }

        private void Messaging_ReceiveFrame(IQFRAME frame)
        {
            if (frame.Header.MessageType == eIQMessageType.Goodbye)
            {
                DetectedNode node = GetOnlineNode(frame.Header.Src.node) as DetectedNode;
                if (node != null)
                {
                    SetOffline(node);
                }
            }
        }

        private void Messaging_ReceiveDiscoInfo(IQFRAME frame, M_IQINFO_DISCO info)
        {
            DetectedNode node = null;
            DetectedNode added = null;
            lock (_onlineNodes)
            {
                foreach (DetectedNode n in _onlineNodes)
                {
                    if (n.Guid.Equals(info.Guid))
                    {
                        node = n;
                        break;
                    }
                }
                if (node == null)
                {
                    added = new DetectedNode(frame, info);
                    _onlineNodes.Add(added);
                }
            }
            if (added != null)
            {
                IQMessaging.RunOnUIThread(delegate { SetNodeOnline(added); });
                if (NodeOnline != null)
                {
                    NodeOnline(added);
                }
                return;
            }

            ushort oldAddress = node.NodeAddress;
            string oldName = node.Name;
            VenueData oldVenueData = node.VenueData;
            byte[] oldPassword = node.AdminPassword;
            node.Update(frame, info);
            if (oldAddress != info.NodeAddress)
            {
                _network.Sessions.Close(oldAddress);
                IQMessaging.RunOnUIThread(delegate { MoveNode(node, oldAddress, info.NodeAddress); });
                if (AddressChanged != null)
                {
                    AddressChanged(oldAddress, info.NodeAddress);
                }
            }
            if (oldName != info.Name && NameChanged != null)
            {
                NameChanged(info.NodeAddress, info.Name);
            }
            if ((oldVenueData.ContainerType != info.VenueData.ContainerType
                 || oldVenueData.ContainerGuid != info.VenueData.ContainerGuid) && VenueDataChanged != null)
            {
                VenueDataChanged(info.NodeAddress, info.VenueData);
            }
            if (Convert.ToBase64String(oldPassword) != Convert.ToBase64String(info.AdminPassword) && AdminPasswordChanged != null)
            {
                AdminPasswordChanged(info.NodeAddress, info.AdminPassword);
            }
        }

        /// <summary>
        /// A device answers at a new address: its venue node takes it. For a readdressed device
        /// that is the node it had when it was told; when the node of another device readdressed
        /// with it still holds the address (a swap or a rotation), the two nodes change places,
        /// and that node moves on when its own device answers.
        /// </summary>
        private void MoveNode(DetectedNode device, ushort oldAddress, ushort newAddress)
        {
            NodeCollectionManager ncm = NodeCollectionManager.Instance;
            Node node;
            bool swap;
            lock (_readdressed)
            {
                if (_readdressed.TryGetValue(device, out node))
                {
                    _readdressed.Remove(device);
                }
                Node holder = ncm.GetNodeByAddress(newAddress);
                swap = node != null && holder != null && _readdressed.ContainsValue(holder);
            }
            ushort from = node != null ? node.Address : oldAddress;
            ushort free = NodeCollection.ACTIVE_DEVICE_ADDRESS_START;
            if (swap && ncm.GetNewNodeAddrBlock(false, ref free, 1, 1))
            {
                ncm.ChangeNodeAddress(newAddress, free);
                ncm.ChangeNodeAddress(from, newAddress);
                ncm.ChangeNodeAddress(free, from);
            }
            else
            {
                ncm.ChangeNodeAddress(from, newAddress);
            }
        }

        private void SetOffline(DetectedNode node)
        {
            lock (_onlineNodes)
            {
                if (!_onlineNodes.Remove(node))
                {
                    return;
                }
            }
            if (_network != null)
            {
                _network.Sessions.Close(node.NodeAddress);
            }
            IQMessaging.RunOnUIThread(delegate
            {
                Node venueNode = NodeCollectionManager.Instance.GetNodeByAddress(node.NodeAddress);
                if (venueNode != null)
                {
                    venueNode.Online = false;
                }
            });
            if (NodeOffline != null)
            {
                NodeOffline(node);
            }
        }

        /// <summary>
        /// Sets the venue's node at a found device's address online, first adding one made from
        /// the product with the device's class name when the venue has none there and the
        /// preferences let discovery add devices. A venue node of another class is left offline.
        /// </summary>
        private void SetNodeOnline(DetectedNode device)
        {
            NodeCollectionManager ncm = NodeCollectionManager.Instance;
            Node node = ncm.GetNodeByAddress(device.NodeAddress);
            if (node == null)
            {
                if (_networkPrefs != null && !_networkPrefs.VenueView_AutoPopulateOnDisco)
                {
                    return;
                }
                node = CreateNode(device);
                ncm.AddNode(node);
            }
            else if (node.ClassName != device.ClassName)
            {
                TeltaNexLog.Log(device.NodeAddress, logType.Warning, logCategory.HardwareNetwork, logPriority.Medium, DateTime.Now,
                    "Discovery", "A " + device.ClassName + " answers at the address of the venue's " + node.ClassName + ".");
                return;
            }
            if (node.Messaging == null)
            {
                node.Messaging = _messaging;
            }
            node.Online = true;
        }

        /// <summary>
        /// A node for a found device: the product with its class name, made by the product's
        /// plug-in, or a plain node when no product has that class name. It reads the device's
        /// state when it goes online.
        /// </summary>
        private Node CreateNode(DetectedNode device)
        {
            string name = device.Name.Substring(device.Name.LastIndexOf('\\') + 1);
            ProductInfo pi = NodeCollectionManager.Instance.Products.FindProductClassName(device.ClassName);
            Node node = null;
            if (pi != null)
            {
                AbstractNodeFactory factory = AbstractNodeFactory.GetNodeFactoryForAssembly(
                    string.IsNullOrEmpty(pi.DllFileName) ? null : AssemblyLoader.GetAssembly(pi.DllFileName));
                node = factory.CreateProduct(pi, device.NodeAddress, null, _messaging) as Node;
            }
            if (node == null)
            {
                node = new Node(device.NodeAddress, false, _messaging);
                node.ClassID = device.ClassID;
                node.ClassName = device.ClassName;
            }
            node.Name = name;
            node.ReadFromDevice = true;
            return node;
        }
    }
}
