using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Storage
{
    public delegate void NodeEventDelegate(Node node);
    public delegate void NodesClearedEventDelegate();
    public delegate void NodeAddressChangedHandler(ushort oldAddress, ushort newAddress);
    public delegate void NodeAddressChangingHandler(ushort oldAddress, ushort newAddress);
    public delegate void NodeCollectionNameChangedDelegate(string oldPathName, string newPathName);
    /// <summary>
    /// Whether the device at a node address is closed to the signed-in user.
    /// </summary>
    public delegate bool IsNodeLocked(ushort address);

    /// <summary>
    /// The registry of every device of the venue, by node address. There is one instance.
    /// </summary>
    public class NodeCollectionManager
    {
        private static NodeCollectionManager _instance = new NodeCollectionManager();
        private static ISynchronizeInvoke _synchronizer;

        private SortedList<ushort, Node> _nodes = new SortedList<ushort, Node>();
        private NodeCollection _rootNodeCollection = new NodeCollection("");
        private DiscoveryManager _discoveryManager;
        private ProductInfoCollection _products = new ProductInfoCollection();

        /// <summary>
        /// Raised after a node is added.
        /// </summary>
        public event NodeEventDelegate NodeAdded;

        /// <summary>
        /// Raised before a node is taken out, while it can still be found.
        /// </summary>
        public event NodeEventDelegate NodeRemoving;

        public event NodesClearedEventDelegate NodesCleared;

        /// <summary>
        /// Raised when a device was moved to another node address.
        /// </summary>
        public event NodeAddressChangedHandler NodeAddressChanged;
        /// <summary>
        /// Raised before a device moves to another node address, while it still has the old one.
        /// </summary>
        public event NodeAddressChangingHandler NodeAddressChanging;
        /// <summary>
        /// Raised when a device group (node collection) was renamed, with its old and new paths.
        /// </summary>
        public event NodeCollectionNameChangedDelegate NodeCollectionNameChanged;
        /// <summary>
        /// Raised when a device's administrator password changed.
        /// </summary>
        public event AdminPassordChangedHandler NodeAdminPasswordChanged;
        /// <summary>
        /// Raised when the access to a device changed.
        /// </summary>
        public event NodeEventDelegate NodeAccessChanged;
        /// <summary>
        /// Raised when a device was renamed.
        /// </summary>
        public event NodeNameChangedDelegate NodeNameChanged;

        /// <summary>
        /// True when the signed-in user has no access to the device at this address.
        /// </summary>
        public bool IsDeviceLocked(ushort address)
        {
            return !AccessControlManager.HasAccess(address);
        }

        /// <summary>
        /// Gives the device at this address these permission sets (names, passwords, functions,
        /// enabled). Returns false when there is no such device.
        /// </summary>
        public bool ChangeNodeRoleInformation(ushort address, List<DeviceRole> deviceRoles)
        {
            Node node = GetNodeByAddress(address);
            if (node == null || node.NodeManager == null)
            {
                return false;
            }
            node.NodeManager.SetDeviceRoles(deviceRoles);
            return true;
        }

        private NodeCollectionManager()
        {
        }

        public static NodeCollectionManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The UI thread, on which device data is handed to controls; null when there is none.
        /// </summary>
        public static ISynchronizeInvoke Synchronizer
        {
            get { return _synchronizer; }
            set { _synchronizer = value; }
        }

        /// <summary>
        /// Finds the devices on the network and keeps the network settings; null while the
        /// program runs without a network.
        /// </summary>
        public DiscoveryManager DiscoveryManager
        {
            get { return _discoveryManager; }
            set { _discoveryManager = value; }
        }

        /// <summary>
        /// The products the plug-ins define; discovery makes a found device of the product with
        /// its class name.
        /// </summary>
        public ProductInfoCollection Products
        {
            get { return _products; }
        }

        /// <summary>
        /// Makes a device of the product with a class name (see Products) through its plug-in's
        /// node factory, at an address and, when a venue file is read, from the reader on the
        /// device's element. The device gets its name and workgroup path and is set online when
        /// asked; it is not added to the venue. Products make themselves ready when they are made,
        /// so init asks for nothing more. Throws ArgumentException for an unknown product.
        /// </summary>
        public static IVenueDevice CreateProduct(string name, string className, ushort address, bool online,
            XmlTextReader reader, bool init, string path)
        {
            ProductInfo pi = _instance._products.FindProductClassName(className);
            if (pi == null)
            {
                throw new ArgumentException("There is no product " + className + ".");
            }
            AbstractNodeFactory factory = AbstractNodeFactory.GetNodeFactoryForAssembly(
                string.IsNullOrEmpty(pi.DllFileName) ? null : AssemblyLoader.GetAssembly(pi.DllFileName));
            DiscoveryManager discovery = _instance._discoveryManager;
            IQMessaging messaging = discovery != null ? discovery.Messaging : IQMessaging.GlobalMessaging;
            IVenueDevice device = factory.CreateProduct(pi, address, reader, messaging);
            Node node = device as Node;
            if (node != null)
            {
                node.Name = name;
                node.GroupPath = path;
                node.Online = online;
            }
            return device;
        }

        /// <summary>
        /// The GUID of the online device at an address, or null when discovery does not know it.
        /// </summary>
        public GUID_BLOCK_TYPE GetGuidForNode(ushort address)
        {
            DetectedNode node = _discoveryManager == null ? null : _discoveryManager.GetOnlineNode(address) as DetectedNode;
            return node == null ? null : node.Guid;
        }

        /// <summary>
        /// The nodes of the venue whose class id is classId.
        /// </summary>
        public List<Node> GetCompatibleNodesByClassID(ushort classId)
        {
            List<Node> nodes = new List<Node>();
            foreach (Node node in _rootNodeCollection)
            {
                if (node.ClassID == classId)
                {
                    nodes.Add(node);
                }
            }
            return nodes;
        }

        /// <summary>
        /// The top node collection; enumerating it gives every node.
        /// </summary>
        public NodeCollection RootNodeCollection
        {
            get { return _rootNodeCollection; }
        }

        /// <summary>
        /// Adds a node to the root collection. Throws ArgumentException when another node already
        /// has its address.
        /// </summary>
        public void AddNode(Node node)
        {
            node.IsRemoved = false;
            lock (_nodes)
            {
                if (_nodes.ContainsKey(node.Address))
                {
                    throw new ArgumentException("A device with address " + node.Address + " is already in the venue.");
                }
                _nodes.Add(node.Address, node);
                _rootNodeCollection.Add(node);
            }
            if (NodeAdded != null)
            {
                NodeAdded(node);
            }
        }

        /// <summary>
        /// The node with an address, or null.
        /// </summary>
        public Node GetNodeByAddress(ushort address)
        {
            lock (_nodes)
            {
                Node node;
                return _nodes.TryGetValue(address, out node) ? node : null;
            }
        }

        /// <summary>
        /// Takes the node with an address out of the venue. Returns false when there is none.
        /// </summary>
        public bool RemoveNode(ushort address)
        {
            Node node = GetNodeByAddress(address);
            if (node == null)
            {
                return false;
            }
            if (NodeRemoving != null)
            {
                NodeRemoving(node);
            }
            node.IsRemoved = true;
            lock (_nodes)
            {
                _nodes.Remove(address);
                _rootNodeCollection.Remove(node);
            }
            return true;
        }

        /// <summary>
        /// Moves the node at oldAddress to newAddress (after the device was readdressed): this
        /// registry's NodeAddressChanging listeners are told first, then the node's
        /// NodeAddressChanged listeners, then this registry's NodeAddressChanged listeners. Returns false when there is no node at oldAddress or another node already
        /// has newAddress.
        /// </summary>
        public bool ChangeNodeAddress(ushort oldAddress, ushort newAddress)
        {
            Node node;
            lock (_nodes)
            {
                if (!_nodes.TryGetValue(oldAddress, out node))
                {
                    return false;
                }
                if (oldAddress == newAddress)
                {
                    return true;
                }
                if (_nodes.ContainsKey(newAddress))
                {
                    return false;
                }
            }
            if (NodeAddressChanging != null)
            {
                NodeAddressChanging(oldAddress, newAddress);
            }
            lock (_nodes)
            {
                _nodes.Remove(oldAddress);
                _nodes.Add(newAddress, node);
            }
            node.ChangeAddress(newAddress);
            if (NodeAddressChanged != null)
            {
                NodeAddressChanged(oldAddress, newAddress);
            }
            return true;
        }

        /// <summary>
        /// True when the product is a device of the plug-ins, which has a node address on the
        /// network.
        /// </summary>
        public bool IsActiveDevice(string productName)
        {
            foreach (ProductInfo product in _products.Collection)
            {
                if (product.ProductName == productName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether count node addresses, from startAddress on and increment apart, are all free and
        /// within 1 to 65535. With checkOnly false startAddress first moves up to the first address
        /// where such a block is free; false is returned when there is none.
        /// </summary>
        public bool GetNewNodeAddrBlock(bool checkOnly, ref ushort startAddress, int count, int increment)
        {
            lock (_nodes)
            {
                for (int start = Math.Max((int)startAddress, NodeCollection.ACTIVE_DEVICE_ADDRESS_START); start + (count - 1) * increment <= ushort.MaxValue; start++)
                {
                    bool free = true;
                    for (int i = 0; i < count && free; i++)
                    {
                        free = !_nodes.ContainsKey((ushort)(start + i * increment));
                    }
                    if (free && (!checkOnly || start == startAddress))
                    {
                        startAddress = (ushort)start;
                        return true;
                    }
                    if (checkOnly)
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The name of a device group: the last part of its path.
        /// </summary>
        public static string GetName(string path)
        {
            if (path == null)
            {
                return null;
            }
            return path.Substring(path.LastIndexOf(NodeCollection.PathSeparator) + 1);
        }

        /// <summary>
        /// Takes every node out of the venue.
        /// </summary>
        public void Clear()
        {
            lock (_nodes)
            {
                _nodes.Clear();
                _rootNodeCollection = new NodeCollection("");
            }
            if (NodesCleared != null)
            {
                NodesCleared();
            }
        }

        /// <summary>
        /// The addresses of all nodes, in ascending order.
        /// </summary>
        public List<ushort> AddressList
        {
            get
            {
                lock (_nodes)
                {
                    return new List<ushort>(_nodes.Keys);
                }
            }
        }
    }

    /// <summary>
    /// A group of nodes in the venue, named by its workgroup path.
    /// </summary>
    public class NodeCollection : IEnumerable<Node>
    {
        /// <summary>
        /// The lowest node address a networked device takes.
        /// </summary>
        public const ushort ACTIVE_DEVICE_ADDRESS_START = 1;
        /// <summary>
        /// Separates the group names of a nested group's path.
        /// </summary>
        public const char PathSeparator = '\\';

        private string _path;
        private List<Node> _nodes = new List<Node>();

        public NodeCollection(string path)
        {
            _path = path;
        }

        public string Path
        {
            get { return _path; }
        }

        public int Count
        {
            get { return _nodes.Count; }
        }

        public void Add(Node node)
        {
            _nodes.Add(node);
        }

        public bool Remove(Node node)
        {
            return _nodes.Remove(node);
        }

        /// <summary>
        /// Every node of the collection, as a list.
        /// </summary>
        public List<Node> AllNodesList
        {
            get { return new List<Node>(_nodes); }
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return new List<Node>(_nodes).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
