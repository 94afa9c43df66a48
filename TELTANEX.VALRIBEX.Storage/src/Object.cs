using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Storage
{
    public delegate void ObjectChangeHandler(object sender, Object obj, ulong type);

    /// <summary>
    /// A processing object of a device (an input, an EQ, a meter block, ...), addressed within its
    /// virtual device by a 32 bit object address. It holds its state variables by parameter ID
    /// and may hold child objects.
    /// </summary>
    public class Object : ISVParent
    {
        /// <summary>
        /// The pictures an object is shown with in the device explorer, by what it does.
        /// </summary>
        public enum eObjectIcons
        {
            Default = 0,
            Delay,
            Synth,
            Input,
            Equalizer,
            Limiter,
            Gain,
            Feedback,
            XOver,
        }

        private const string OBJECT_TAG = "Object";
        private const string SV_TAG = "StateVariable";
        private const string CLASS_ID_TAG = "ClassID";
        private const string ADDRESS_TAG = "Address";
        private const string NAME_TAG = "Name";
        private const string ID_TAG = "ID";

        private ushort _classID;
        private uint _address;
        private object _parent;
        private string _name = "";
        private ObjectCollection _objects = new ObjectCollection();
        private StateVariableCollection _stateVariables = new StateVariableCollection();

        public event ObjectChangeHandler ObjectChanged;

        /// <param name="classID">The object's class</param>
        /// <param name="address">Object address within the virtual device</param>
        /// <param name="parent">The virtual device or object that holds this one</param>
        public Object(ushort classID, uint address, object parent)
        {
            _classID = classID;
            _address = address;
            _parent = parent;
        }

        public ushort ClassID
        {
            get { return _classID; }
        }

        public uint Address
        {
            get { return _address; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The virtual device, object or node this object belongs to.
        /// </summary>
        public object Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// The virtual device this object is in (itself for a virtual device), or null.
        /// </summary>
        public VirtualDevice VirtualDevice
        {
            get
            {
                object o = this;
                while (o is Object && !(o is VirtualDevice))
                {
                    o = ((Object)o).Parent;
                }
                return o as VirtualDevice;
            }
        }

        /// <summary>
        /// The device this object is in, or null.
        /// </summary>
        public Node Node
        {
            get
            {
                object o = this;
                while (o is Object)
                {
                    o = ((Object)o).Parent;
                }
                return o as Node;
            }
        }

        /// <summary>
        /// Network address of the object: device address, virtual device index and object
        /// address.
        /// </summary>
        public IQNetAddress IQAddress
        {
            get
            {
                Node node = Node;
                VirtualDevice vd = VirtualDevice;
                return new IQNetAddress(node == null ? (ushort)0 : node.Address,
                    vd == null ? (byte)0 : vd.Index, _address);
            }
        }

        /// <summary>
        /// The object's address within its device as text, "b2.b1.b0".
        /// </summary>
        public string ObjectAddress
        {
            get
            {
                FourByte fb = new FourByte(_address);
                return fb.b2 + "." + fb.b1 + "." + fb.b0;
            }
        }

        /// <summary>
        /// The picture the object is shown with in the device explorer; device models override it.
        /// </summary>
        public virtual eObjectIcons ExplorerIcon
        {
            get { return eObjectIcons.Default; }
        }

        /// <summary>
        /// Makes the window that edits the object; a plain object has none (null).
        /// </summary>
        public virtual FormProxy Edit(FormTypes formType)
        {
            return null;
        }

        public ObjectCollection Objects
        {
            get { return _objects; }
        }

        public StateVariableCollection StateVariables
        {
            get { return _stateVariables; }
        }

        /// <summary>
        /// Finds this object or one below it by object address.
        /// </summary>
        public Object FindObject(uint address)
        {
            if (_address == address && !(this is VirtualDevice))
            {
                return this;
            }
            foreach (Object o in _objects.Collection)
            {
                Object found = o.FindObject(address);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends the current values of some of the object's parameters to its device, when the
        /// device is online. IDs the object does not hold are left out.
        /// </summary>
        public void SendMultiSvSet(ushort[] svIDs)
        {
            Node node = Node;
            if (node == null || !node.Online || node.Messaging == null)
            {
                return;
            }
            List<SV_DATA_VAL> svs = new List<SV_DATA_VAL>();
            foreach (ushort id in svIDs)
            {
                StateVariable sv = _stateVariables[id];
                if (sv != null)
                {
                    svs.Add(new SV_DATA_VAL(id, sv.DataType, sv.Value));
                }
            }
            if (svs.Count > 0)
            {
                node.Messaging.SendMultiSvSet(svs.ToArray(), IQAddress);
            }
        }

        /// <summary>
        /// Takes parameter values the device sent: each value of a parameter the object holds is
        /// queued in the node's messaging channel, which puts it into the state variable on the
        /// UI thread (IQMessaging.ProcessSVsIntoStorage). Called on the receiving thread.
        /// </summary>
        public virtual void ReceiveMultiSvSet(SV_DATA_VAL[] SVs)
        {
            Node node = Node;
            foreach (SV_DATA_VAL s in SVs)
            {
                StateVariable sv = _stateVariables[s.ID];
                if (sv != null && node != null && node.Messaging != null)
                {
                    node.Messaging.QueueReceivedValue(sv, s.Val);
                }
            }
        }

        /// <summary>
        /// Takes the attributes of one of the object's parameters that the device sent (the
        /// answer to IQMessaging.SendGetSVAttributes), on the UI thread. Device models that ask
        /// for parameter attributes use them; the base keeps none.
        /// </summary>
        public virtual void ReceiveSVAttributes(ushort svID, ATTRIB_DATA[] attributes)
        {
        }

        /// <summary>
        /// Writes the object's parameter values as an "Object" element (class ID, object address
        /// and name as attributes) holding one "StateVariable" element per variable (see
        /// StateVariable.ToXml) and an "Object" element per child object, the way FromXml reads
        /// them back.
        /// </summary>
        public virtual void ToXml(XmlTextWriter w)
        {
            w.WriteStartElement(OBJECT_TAG);
            w.WriteAttributeString(CLASS_ID_TAG, _classID.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString(ADDRESS_TAG, _address.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString(NAME_TAG, _name ?? "");
            foreach (StateVariable sv in _stateVariables)
            {
                sv.ToXml(w);
            }
            foreach (Object child in _objects)
            {
                child.ToXml(w);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Reads parameter values written by ToXml from the "Object" element the reader is on,
        /// which may come from another object of the same class: each "StateVariable" element
        /// sets the variable with its ID, each child "Object" element the child object at its
        /// address. Variables and child objects this object lacks are passed over. An element of
        /// another class is not applied (the mismatch is logged). The reader is left on the
        /// element's end tag (or on the element itself when it is empty).
        /// </summary>
        public virtual void FromXml(XmlTextReader r)
        {
            ushort classID = Safe.ToUShort(r.GetAttribute(CLASS_ID_TAG), _classID);
            bool apply = classID == _classID;
            if (!apply)
            {
                TeltaNexLog.Log(0, logType.Warning, logCategory.FileAccess, logPriority.Low, DateTime.Now, "Object file",
                    "The saved values of object class " + classID + " were not loaded into " + _name +
                    " (class " + _classID + ").");
            }
            if (r.IsEmptyElement)
            {
                return;
            }
            int depth = r.Depth;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.EndElement && r.Depth == depth)
                {
                    break;
                }
                // Only the element's own children are read; anything nested deeper belongs to an
                // element that was passed over.
                if (!apply || r.NodeType != XmlNodeType.Element || r.Depth != depth + 1)
                {
                    continue;
                }
                if (r.Name == SV_TAG)
                {
                    ushort id;
                    if (ushort.TryParse(r.GetAttribute(ID_TAG), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    {
                        StateVariable sv = _stateVariables[id];
                        if (sv != null)
                        {
                            sv.FromXml(r);
                        }
                    }
                }
                else if (r.Name == OBJECT_TAG)
                {
                    uint address;
                    if (uint.TryParse(r.GetAttribute(ADDRESS_TAG), NumberStyles.Integer, CultureInfo.InvariantCulture, out address))
                    {
                        Object child = _objects[address];
                        if (child != null)
                        {
                            child.FromXml(r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells the listeners of ObjectChanged that this object changed.
        /// </summary>
        public void FireObjectChanged(object sender, ulong type)
        {
            ObjectChangeHandler handler = ObjectChanged;
            if (handler != null)
            {
                handler(sender, this, type);
            }
        }
    }

    /// <summary>
    /// The child objects of an object, by object address.
    /// </summary>
    public class ObjectCollection : IEnumerable
    {
        private SortedList<uint, Object> _objects = new SortedList<uint, Object>();

        /// <summary>
        /// The object at an address, or null.
        /// </summary>
        public Object this[uint address]
        {
            get
            {
                Object o;
                return _objects.TryGetValue(address, out o) ? o : null;
            }
        }

        public int Count
        {
            get { return _objects.Count; }
        }

        /// <summary>
        /// Adds an object, replacing any object at the same address.
        /// </summary>
        public void Add(Object obj)
        {
            _objects[obj.Address] = obj;
        }

        public bool Remove(uint address)
        {
            return _objects.Remove(address);
        }

        /// <summary>
        /// A copy of the objects in address order.
        /// </summary>
        public ArrayList Collection
        {
            get { return new ArrayList((ICollection)_objects.Values); }
        }

        /// <summary>
        /// The objects in address order.
        /// </summary>
        public IEnumerable AddressOrderedCollection
        {
            get { return Collection; }
        }

        /// <summary>
        /// The objects in name order.
        /// </summary>
        public IEnumerable NameOrderedCollection
        {
            get
            {
                List<Object> byName = new List<Object>(_objects.Values);
                byName.Sort(delegate(Object a, Object b) { return string.Compare(a.Name, b.Name, StringComparison.CurrentCulture); });
                return byName;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.Values.GetEnumerator();
        }
    }

    /// <summary>
    /// The state variables of an object, by parameter ID.
    /// </summary>
    public class StateVariableCollection : IEnumerable
    {
        private SortedList<ushort, StateVariable> _stateVariables = new SortedList<ushort, StateVariable>();

        /// <summary>
        /// The variable with a parameter ID, or null.
        /// </summary>
        public StateVariable this[ushort id]
        {
            get
            {
                StateVariable sv;
                return _stateVariables.TryGetValue(id, out sv) ? sv : null;
            }
        }

        public int Count
        {
            get { return _stateVariables.Count; }
        }

        public bool Contains(ushort id)
        {
            return _stateVariables.ContainsKey(id);
        }

        /// <summary>
        /// Adds a variable under its ID, replacing any variable with the same ID.
        /// </summary>
        public void Add(StateVariable sv)
        {
            _stateVariables[sv.ID] = sv;
        }

        /// <summary>
        /// A copy of the variables in ID order.
        /// </summary>
        public ArrayList Collection
        {
            get { return new ArrayList((ICollection)_stateVariables.Values); }
        }

        /// <summary>
        /// The variables in ID order.
        /// </summary>
        public IEnumerable IDOrderedCollection
        {
            get { return Collection; }
        }

        public IEnumerator GetEnumerator()
        {
            return _stateVariables.Values.GetEnumerator();
        }
    }
}
