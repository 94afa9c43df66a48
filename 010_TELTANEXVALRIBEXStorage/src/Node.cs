using System;
using System.Collections;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A device on the network or in the venue, found by its node address. It holds its virtual
    /// devices (index 0 is the node manager), which hold the objects and their state variables.
    /// </summary>
    public class Node : IVenueDevice
    {
        public delegate void NodeOnlineStatusChangedHandler(Node node);
        public delegate void NodeNameChangedHandler(Node node, string oldName, string newName);

        private ushort _address;
        private bool _online;
        private IQMessaging _messaging;
        private string _name = "";
        private ushort _classID;
        private string _className = "";
        private string _groupPath = "";
        private bool _isLocateOn;
        private bool _isDisposed;
        private VirtualDeviceCollection _virtualDevices = new VirtualDeviceCollection();

        public event NodeOnlineStatusChangedHandler NodeOnlineStatusChanged;
        public event NodeNameChangedHandler NodeNameChanged;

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

        public IQMessaging Messaging
        {
            get { return _messaging; }
        }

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
            set { _isLocateOn = value; }
        }

        /// <summary>
        /// Turns the device's locate indication (its display flashing) on or off.
        /// </summary>
        public virtual void Locate(bool on)
        {
            _isLocateOn = on;
        }

        /// <summary>
        /// Makes the window for a form of this device; a plain node has none.
        /// </summary>
        public virtual FormProxy FormFactory(FormId formId, FormTypes formType)
        {
            return null;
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
