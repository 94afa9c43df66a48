using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A device on the network or in the venue, found by its node address. It holds its virtual
    /// devices (index 0 is the node manager), which hold the objects and their state variables.
    /// </summary>
    public class Node : IVenueDevice, IHaveVenueData, IDeviceInfo, IXmlSupport
    {
        public delegate void NodeOnlineStatusChangedHandler(Node node);
        public delegate void NodeNameChangedHandler(Node node, string oldName, string newName);
        public delegate void NodeBusyStatusChangedHandler(Node node);
        public delegate void NodeAddressChangedHandler(Node node);
        public delegate void AttribChangeHandler(object sender);

        /// <summary>
        /// States a device reports about itself as a whole.
        /// </summary>
        public enum enDeviceState
        {
        }

        private ushort _address;
        private bool _online;
        private IQMessaging _messaging;
        private string _name = "";
        private ushort _classID;
        private string _className = "";
        private string _groupPath = "";
        private bool _isLocateOn;
        private bool _isDisposed;
        private bool _busy;
        private bool _isRemoved;
        private VirtualDeviceCollection _virtualDevices = new VirtualDeviceCollection();
        private DeviceStates _currentDeviceState;
        private bool _firmwareDeviceEventsEnabled;
        private NodeFaultAttribute[] _faults;
        private List<NodeFaultAttributeItem> _faultAttributeItems = new List<NodeFaultAttributeItem>();
        private ushort _presetNumber;
        private Point _locationHint;
        private VenueData _venueData = new VenueData();
        private string _loadSimGroupPath;

        public event NodeOnlineStatusChangedHandler NodeOnlineStatusChanged;
        public event NodeNameChangedHandler NodeNameChanged;

        /// <summary>
        /// Raised when the device starts or stops being busy (loading or sending its data).
        /// </summary>
        public event NodeBusyStatusChangedHandler NodeBusyStatusChanged;

        /// <summary>
        /// Raised after the device was moved to another node address; Address is the new one.
        /// </summary>
        public event NodeAddressChangedHandler NodeAddressChanged;

        /// <summary>
        /// Raised when the value of one of the device's fault attributes changed (see
        /// FaultAttributeItems). The sender is the node.
        /// </summary>
        public event AttribChangeHandler FaultAttributeChange;

        /// <param name="address">Node address</param>
        /// <param name="online">Whether the device is on the network</param>
        /// <param name="messaging">Channel to the device</param>
        public Node(ushort address, bool online, IQMessaging messaging)
        {
            _address = address;
            _online = online;
            _messaging = messaging;
        }

        public ushort Address
        {
            get { return _address; }
        }

        /// <summary>
        /// Gives the node a new address and tells the NodeAddressChanged listeners. Only the
        /// registry calls this (NodeCollectionManager.ChangeNodeAddress), so that its index by
        /// address stays right.
        /// </summary>
        internal void ChangeAddress(ushort newAddress)
        {
            if (_address == newAddress)
            {
                return;
            }
            _address = newAddress;
            NodeAddressChangedHandler handler = NodeAddressChanged;
            if (handler != null)
            {
                handler(this);
            }
        }

        /// <summary>
        /// Address of the node itself (virtual device 0, object 0).
        /// </summary>
        public IQNetAddress IQAddress
        {
            get { return new IQNetAddress(_address); }
        }

        /// <summary>
        /// The device's name; setting it tells the NodeNameChanged listeners.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                string oldName = _name;
                _name = value;
                if (oldName != value && NodeNameChanged != null)
                {
                    NodeNameChanged(this, oldName, value);
                }
            }
        }

        /// <summary>
        /// The product the device is, which is its class name.
        /// </summary>
        public string ProductName
        {
            get { return _className; }
        }

        public string DeviceName
        {
            get { return _name; }
        }

        public ushort ClassID
        {
            get { return _classID; }
            set { _classID = value; }
        }

        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }

        /// <summary>
        /// True when the device can take the place of a device of the named class (it is of that
        /// class).
        /// </summary>
        public bool IsClassCompatible(string className)
        {
            return _className == className;
        }

        /// <summary>
        /// The workgroup path of the node collection the device is in.
        /// </summary>
        public string GroupPath
        {
            get { return _groupPath; }
            set { _groupPath = value; }
        }

        /// <summary>
        /// Whether the device is on the network; setting it tells the NodeOnlineStatusChanged
        /// listeners.
        /// </summary>
        public bool Online
        {
            get { return _online; }
            set
            {
                if (_online != value)
                {
                    _online = value;
                    if (NodeOnlineStatusChanged != null)
                    {
                        NodeOnlineStatusChanged(this);
                    }
                }
            }
        }

        /// <summary>
        /// True while the device's data is being loaded or sent; controls leave it alone until
        /// it is idle again.
        /// </summary>
        public bool Busy
        {
            get { return _busy; }
            set
            {
                if (_busy != value)
                {
                    _busy = value;
                    if (NodeBusyStatusChanged != null)
                    {
                        NodeBusyStatusChanged(this);
                    }
                }
            }
        }

        /// <summary>
        /// True after the node was taken out of the venue.
        /// </summary>
        public bool IsRemoved
        {
            get { return _isRemoved; }
            set { _isRemoved = value; }
        }

        /// <summary>
        /// The channel to the device; discovery sets it on a venue device that comes online.
        /// </summary>
        public IQMessaging Messaging
        {
            get { return _messaging; }
            set { _messaging = value; }
        }

        /// <summary>
        /// True for a device found on the network that the venue did not hold: when it comes
        /// online its own state is read, rather than the venue's values sent to it.
        /// </summary>
        public bool ReadFromDevice { get; set; }

        public VirtualDeviceCollection VirtualDevices
        {
            get { return _virtualDevices; }
        }

        /// <summary>
        /// Virtual device 0, or null while the model is not built.
        /// </summary>
        public NodeManager NodeManager
        {
            get { return _virtualDevices.Count > 0 ? _virtualDevices[0] as NodeManager : null; }
        }

        /// <summary>
        /// The device's picture in the explorers; null for the default device picture.
        /// </summary>
        public System.Drawing.Image TreeViewImage { get; set; }

        /// <summary>
        /// Finds the object at an address in this device, or null.
        /// </summary>
        public Object FindObjectByAddress(IQNetAddress addr)
        {
            VirtualDevice vd = _virtualDevices[addr.vd];
            return vd == null ? null : vd.FindObject(addr.Obj);
        }

        /// <summary>
        /// Whether the device's locate indication is on.
        /// </summary>
        public bool IsLocateOn
        {
            get { return _isLocateOn; }
            set { SetLocateOn(value); }
        }

        /// <summary>
        /// Turns the device's locate indication (its display flashing) on or off; an online device is
        /// told to.
        /// </summary>
        public virtual void Locate(bool on)
        {
            if (_online && _messaging != null)
            {
                _messaging.SendLocate(on, IQAddress);
            }
            SetLocateOn(on);
        }

        /// <summary>
        /// Stores the locate state; a change is device-state activity, reported like a change of
        /// CurrentDeviceState.
        /// </summary>
        private void SetLocateOn(bool on)
        {
            if (_isLocateOn != on)
            {
                _isLocateOn = on;
                FireDeviceStateActivity();
            }
        }

        /// <summary>
        /// The device's current state flags (clipping, fault, warning, clock locks), as last
        /// reported by the device. None while nothing was reported.
        /// </summary>
        public DeviceStates CurrentDeviceState
        {
            get { return _currentDeviceState; }
        }

        /// <summary>
        /// Stores the state flags the device reported. When they differ from the current ones the
        /// node manager's ObjectChanged listeners are told, with type
        /// PFUSTATE.PFU_ACTIVITY_DEVSTATE.
        /// </summary>
        public void UpdateDeviceState(DeviceStates state)
        {
            if (_currentDeviceState != state)
            {
                _currentDeviceState = state;
                FireDeviceStateActivity();
            }
        }

        /// <summary>
        /// Tells the listeners of the node manager's ObjectChanged that the device state
        /// (CurrentDeviceState or IsLocateOn) changed.
        /// </summary>
        private void FireDeviceStateActivity()
        {
            NodeManager nm = NodeManager;
            if (nm != null)
            {
                nm.FireObjectChanged(this, (ulong)PFUSTATE.PFU_ACTIVITY_DEVSTATE);
            }
        }

        /// <summary>
        /// True when the device's firmware reports its fault attributes by itself (device events);
        /// otherwise the program fills FaultAttributeItems from Faults and asks the device for the
        /// values (SendDeviceEventInitialState).
        /// </summary>
        public bool FirmwareDeviceEventsEnabled
        {
            get { return _firmwareDeviceEventsEnabled; }
            protected set { _firmwareDeviceEventsEnabled = value; }
        }

        /// <summary>
        /// The fault attributes this kind of device has, or null when it has none. Device models
        /// set them.
        /// </summary>
        public NodeFaultAttribute[] Faults
        {
            get { return _faults; }
            protected set { _faults = value; }
        }

        /// <summary>
        /// The fault attributes being watched, with their last known values.
        /// </summary>
        public List<NodeFaultAttributeItem> FaultAttributeItems
        {
            get { return _faultAttributeItems; }
        }

        /// <summary>
        /// Stores a fault attribute value the device reported. An attribute of Faults that is not
        /// watched yet gets an item. The FaultAttributeChange listeners are told when a value
        /// changed. Returns false when the attribute is not one of Faults.
        /// </summary>
        public bool SetFaultAttributeValue(ushort attribID, bool value)
        {
            NodeFaultAttribute fault = null;
            if (_faults != null)
            {
                foreach (NodeFaultAttribute f in _faults)
                {
                    if (f.AttribID == attribID)
                    {
                        fault = f;
                        break;
                    }
                }
            }
            if (fault == null)
            {
                return false;
            }

            bool changed = false;
            bool found = false;
            foreach (NodeFaultAttributeItem item in _faultAttributeItems)
            {
                if (item.NodeFaultAttribute.AttribID == attribID)
                {
                    found = true;
                    if (item.Value != value)
                    {
                        item.Value = value;
                        changed = true;
                    }
                }
            }
            if (!found)
            {
                NodeFaultAttributeItem item = new NodeFaultAttributeItem(fault);
                item.Value = value;
                _faultAttributeItems.Add(item);
                changed = value;
            }

            if (changed)
            {
                AttribChangeHandler handler = FaultAttributeChange;
                if (handler != null)
                {
                    handler(this);
                }
            }
            return true;
        }

        /// <summary>
        /// Asks the device for the current values of all its fault attributes; the answers come
        /// back through SetFaultAttributeValue. Does nothing when the device has no fault
        /// attributes or there is no messaging channel.
        /// </summary>
        public virtual void SendDeviceEventInitialState()
        {
            if (_messaging == null || _faults == null || _faults.Length == 0)
            {
                return;
            }
            ATTRIB_DATA[] attribList = new ATTRIB_DATA[_faults.Length];
            for (int i = 0; i < _faults.Length; i++)
            {
                attribList[i] = new ATTRIB_DATA();
                attribList[i].ID = _faults[i].AttribID;
                attribList[i].Type = eSvValueTypes.VT_BOOL;
                attribList[i].Val = 0;
            }
            _messaging.SendGetAttributesInfo(attribList, new IQNetAddress(IQAddress));
        }

        /// <summary>
        /// The number of the device preset last recalled, 0 when none was.
        /// </summary>
        public ushort PresetNumber
        {
            get { return _presetNumber; }
            protected internal set { _presetNumber = value; }
        }

        /// <summary>
        /// Mutes the whole device. A plain node has no mute; device models override this.
        /// </summary>
        public virtual void Mute()
        {
        }

        /// <summary>
        /// Unmutes the whole device. A plain node has no mute; device models override this.
        /// </summary>
        public virtual void UnMute()
        {
        }

        /// <summary>
        /// Solo without a channel. A plain node has no mute; device models override this.
        /// </summary>
        public virtual void Solo()
        {
        }

        /// <summary>
        /// Mutes one channel. Returns false when the device cannot (a plain node has no mute).
        /// </summary>
        public virtual bool Mute(int number, eChannelType type)
        {
            return false;
        }

        /// <summary>
        /// Unmutes one channel. Returns false when the device cannot (a plain node has no mute).
        /// </summary>
        public virtual bool UnMute(int number, eChannelType type)
        {
            return false;
        }

        /// <summary>
        /// Unmutes one channel and mutes the others of its type. Returns false when the device
        /// cannot (a plain node has no mute).
        /// </summary>
        public virtual bool Solo(int number, eChannelType type)
        {
            return false;
        }

        /// <summary>
        /// Makes the window for a form of this device; a plain node has none.
        /// </summary>
        public virtual FormProxy FormFactory(FormId formId, FormTypes formType)
        {
            return null;
        }

        /// <summary>
        /// Where the device is shown in the venue view.
        /// </summary>
        public Point LocationHint
        {
            get { return _locationHint; }
            set { _locationHint = value; }
        }

        /// <summary>
        /// Where the device stands in the venue (container, room).
        /// </summary>
        public VenueData VenueData
        {
            get { return _venueData; }
            set { _venueData = value; }
        }

        /// <summary>
        /// The kind of container the device stands in (kept in its VenueData).
        /// </summary>
        public DeviceContainerType ContainerType
        {
            get { return _venueData.ContainerType; }
            set { _venueData.ContainerType = value; }
        }

        /// <summary>
        /// The group path the device was saved with, as a venue file's node list reads it.
        /// </summary>
        public string LoadSimGroupPath
        {
            get { return _loadSimGroupPath; }
            set { _loadSimGroupPath = value; }
        }

        /// <summary>
        /// Writes the device for a venue file: a "Device" element with its class name, name,
        /// address, group path and place in the venue view, holding the saved values of the node
        /// manager's objects (see Object.ToXml).
        /// </summary>
        public virtual void ToXml(XmlTextWriter w)
        {
            w.WriteStartElement("Device");
            w.WriteAttributeString("ClassName", ClassName);
            w.WriteAttributeString("Name", Name);
            w.WriteAttributeString("Address", Address.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("GroupPath", GroupPath);
            w.WriteAttributeString("LocationX", _locationHint.X.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("LocationY", _locationHint.Y.ToString(CultureInfo.InvariantCulture));
            if (NodeManager != null)
            {
                foreach (Object obj in NodeManager.Objects)
                {
                    obj.ToXml(w);
                }
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Reads the saved values written by ToXml from the element the reader is on into the
        /// objects at the same addresses; the reader is left on the element's end.
        /// </summary>
        public virtual void FromXml(XmlTextReader r)
        {
            if (r.ReadState == ReadState.Initial)
            {
                r.MoveToContent();
            }
            if (r.IsEmptyElement)
            {
                return;
            }
            int depth = r.Depth;
            while (r.Read() && !(r.NodeType == XmlNodeType.EndElement && r.Depth == depth))
            {
                uint address;
                if (r.NodeType == XmlNodeType.Element && r.Depth == depth + 1 && r.Name == "Object" && NodeManager != null
                    && uint.TryParse(r.GetAttribute("Address"), NumberStyles.Integer, CultureInfo.InvariantCulture, out address)
                    && NodeManager.Objects[address] != null)
                {
                    NodeManager.Objects[address].FromXml(r);
                }
            }
        }

        /// <summary>
        /// Reads the saved values of the device, as a venue model item.
        /// </summary>
        public void FromXml(XmlTextReader r, XmlArgs args)
        {
            FromXml(r);
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public virtual void Dispose()
        {
            _isDisposed = true;
        }
    }

    /// <summary>
    /// The virtual devices of a node, by index.
    /// </summary>
    public class VirtualDeviceCollection : IEnumerable
    {
        private SortedList<byte, VirtualDevice> _virtualDevices = new SortedList<byte, VirtualDevice>();

        /// <summary>
        /// The virtual device with an index, or null.
        /// </summary>
        public VirtualDevice this[int index]
        {
            get
            {
                VirtualDevice vd;
                if (index < byte.MinValue || index > byte.MaxValue)
                {
                    return null;
                }
                return _virtualDevices.TryGetValue((byte)index, out vd) ? vd : null;
            }
        }

        public int Count
        {
            get { return _virtualDevices.Count; }
        }

        /// <summary>
        /// Adds a virtual device under its index, replacing any with the same index.
        /// </summary>
        public void Add(VirtualDevice vd)
        {
            _virtualDevices[vd.Index] = vd;
        }

        public IEnumerator GetEnumerator()
        {
            return _virtualDevices.Values.GetEnumerator();
        }
    }
}
