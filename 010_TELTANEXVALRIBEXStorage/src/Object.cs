using System;
using System.Collections;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Networking;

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

        public IEnumerator GetEnumerator()
        {
            return _stateVariables.Values.GetEnumerator();
        }
    }
}
