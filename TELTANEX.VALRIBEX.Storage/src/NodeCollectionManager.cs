using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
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
        private List<NodeCollection> _nodeCollections = new List<NodeCollection>();
        private SyncRequest _syncRequest = new SyncRequest();

        /// <summary>
        /// Asked after each device a venue file's node list made; false stops the list.
        /// </summary>
        public delegate bool LoadVenueFileNodesCallback(object userContext);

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
        /// Adds a device read from a venue file to the venue, in the group at path (the root for
        /// a path that names no group), with its venue data. With sync, and unless SyncRequest is
        /// suspended, a device that discovery already finds on the network, of the same class, is
        /// set online at once. Anything but a Node is not kept.
        /// </summary>
        public void AddNode(IVenueDevice device, string path, VenueData venueData, bool sync, SyncReasonType reason, FileLoadReasonSubtype subtype)
        {
            Node node = device as Node;
            if (node == null)
            {
                return;
            }
            node.GroupPath = path;
            if (venueData != null)
            {
                node.VenueData = venueData;
            }
            AddNode(node);
            NodeCollection group = FindNodeCollectionByPath(path);
            if (group != null && group != _rootNodeCollection)
            {
                group.Add(node);
            }
            OnlineNode online = _discoveryManager == null ? null : _discoveryManager.GetOnlineNode(node.Address);
            if (sync && !_syncRequest.Suspended && online != null && online.ClassName == node.ClassName)
            {
                if (node.Messaging == null)
                {
                    node.Messaging = _discoveryManager.Messaging;
                }
                node.Online = true;
            }
        }

        /// <summary>
        /// Makes a device from the "Device" element the reader of a venue file is on (its address
        /// and place in the venue view are read from it), offline, not yet in the venue. See the
        /// static CreateProduct.
        /// </summary>
        public IVenueDevice CreateProduct(string name, string className, XmlTextReader reader, bool init, string path)
        {
            ushort address = Convert.ToUInt16(reader.GetAttribute("Address"), CultureInfo.InvariantCulture);
            Point location = new Point(Safe.ToInt(reader.GetAttribute("LocationX"), 0), Safe.ToInt(reader.GetAttribute("LocationY"), 0));
            IVenueDevice device = CreateProduct(name, className, address, false, reader, init, path);
            device.LocationHint = location;
            return device;
        }

        /// <summary>
        /// True when a device read from a file cannot join the venue as it is: the venue already
        /// has a device at its address.
        /// </summary>
        public bool CheckForInVenueNewDeviceConflict(IVenueDevice device, string className)
        {
            Node node = device as Node;
            return node != null && GetNodeByAddress(node.Address) != null;
        }

        /// <summary>
        /// Brings devices added from venue files in step with the network (see AddNode).
        /// </summary>
        public SyncRequest SyncRequest
        {
            get { return _syncRequest; }
        }

        /// <summary>
        /// The device group with a workgroup path (the root collection for the root path), or null.
        /// </summary>
        public NodeCollection FindNodeCollectionByPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path == TeltaNexStrings.ROOT_WORKGROUP)
            {
                return _rootNodeCollection;
            }
            return _nodeCollections.Find(delegate(NodeCollection c) { return c.Path == path; });
        }

        /// <summary>
        /// The root collection and every device group.
        /// </summary>
        public List<NodeCollection> GetNodeCollectionList()
        {
            List<NodeCollection> list = new List<NodeCollection>();
            list.Add(_rootNodeCollection);
            list.AddRange(_nodeCollections);
            return list;
        }

        public ContainerCollection FindRackById(ushort id)
        {
            return FindContainer("Rack", id);
        }

        public ContainerCollection FindArrayById(ushort id)
        {
            return FindContainer("LineArray", id);
        }

        public ContainerCollection FindGroundStackById(ushort id)
        {
            return FindContainer("GroundStack", id);
        }

        private ContainerCollection FindContainer(string type, ushort id)
        {
            foreach (NodeCollection c in _nodeCollections)
            {
                ContainerCollection container = c as ContainerCollection;
                if (container != null && container.Type == type && container.ID == id)
                {
                    return container;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a device group (see NodeCollection.FromXml).
        /// </summary>
        internal void AddNodeCollection(NodeCollection collection)
        {
            _nodeCollections.Add(collection);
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
                _nodeCollections.ForEach(delegate(NodeCollection c) { c.Remove(node); });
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
        /// Renames the device at an address: the node takes the name, the NodeNameChanged
        /// listeners are told and an online device is sent it. Returns false when there is no node
        /// at the address.
        /// </summary>
        public bool ChangeNodeName(ushort address, string name)
        {
            Node node = GetNodeByAddress(address);
            if (node == null)
            {
                return false;
            }
            string oldName = node.Name;
            node.Name = name;
            if (NodeNameChanged != null)
            {
                NodeNameChanged(address, oldName, name);
            }
            if (node.Online && _discoveryManager != null)
            {
                _discoveryManager.ChangeName(address, name);
            }
            return true;
        }

        /// <summary>
        /// Moves a node out of the device group from into the group to (either may be null; the
        /// root collection keeps every node). With setGroupPath the node's GroupPath becomes the
        /// path of to.
        /// </summary>
        public void MoveToNodeCollection(Node node, NodeCollection from, NodeCollection to, bool setGroupPath)
        {
            lock (_nodes)
            {
                if (from != null && from != _rootNodeCollection)
                {
                    from.Remove(node);
                }
                if (to != null && to != _rootNodeCollection)
                {
                    to.Add(node);
                }
            }
            if (setGroupPath && to != null)
            {
                node.GroupPath = to.Path;
            }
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
                _nodeCollections.Clear();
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
        private Point _locationHint;
        private Size _size;
        private Point _scrollPos;
        private double _scale = 1;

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

        /// <summary>
        /// Where the group is shown in the venue view.
        /// </summary>
        public Point LocationHint
        {
            get { return _locationHint; }
            set { _locationHint = value; }
        }

        /// <summary>
        /// The size of the group's view.
        /// </summary>
        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// How far the group's view is scrolled.
        /// </summary>
        public Point ScrollPos
        {
            get { return _scrollPos; }
            set { _scrollPos = value; }
        }

        /// <summary>
        /// The zoom of the group's view.
        /// </summary>
        public double Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// Writes the group for a venue file: a "NodeCollection" element with its path (Name) and
        /// view.
        /// </summary>
        public void ToXml(XmlTextWriter w)
        {
            w.WriteStartElement("NodeCollection");
            WriteAttributes(w);
            w.WriteEndElement();
        }

        protected virtual void WriteAttributes(XmlTextWriter w)
        {
            w.WriteAttributeString("Name", _path);
            w.WriteAttributeString("Scale", _scale.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("LocationX", _locationHint.X.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("LocationY", _locationHint.Y.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("SizeW", _size.Width.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("SizeH", _size.Height.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("ScrollPosX", _scrollPos.X.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("ScrollPosY", _scrollPos.Y.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Makes the group an element written by ToXml describes, at path, and adds it to the
        /// venue's groups: a container when the element has a Type. Its location is multiplied by
        /// scaleFactor; scale is its zoom.
        /// </summary>
        public static NodeCollection FromXml(XElement element, string path, int scaleFactor, double scale)
        {
            XAttribute type = element.Attribute("Type");
            NodeCollection collection = type == null
                ? new NodeCollection(path)
                : new ContainerCollection(path, type.Value, Convert.ToUInt16(element.Attribute("ID").Value, CultureInfo.InvariantCulture));
            collection.LocationHint = new Point((int)element.Attribute("LocationX") * scaleFactor, (int)element.Attribute("LocationY") * scaleFactor);
            collection.Size = new Size((int)element.Attribute("SizeW"), (int)element.Attribute("SizeH"));
            collection.ScrollPos = new Point((int)element.Attribute("ScrollPosX"), (int)element.Attribute("ScrollPosY"));
            collection.Scale = scale;
            NodeCollectionManager.Instance.AddNodeCollection(collection);
            return collection;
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
