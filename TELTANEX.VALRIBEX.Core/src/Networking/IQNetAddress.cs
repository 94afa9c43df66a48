/*
 * Holds a three-part network address (a ushort node, a byte vd and a uint object value) with value
 * equality. Equals, GetHashCode and the == and != operators all compare the same three fields, so
 * two instances with the same parts match in comparisons and as dictionary keys. The fields stay
 * writable through the properties, so an address should not be changed while it is a key in a
 * hash-based collection.
 */
using System;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The address of an object on the network: device (node) address, virtual device index and
    /// object address. Two addresses are equal when all three parts are equal.
    /// </summary>
    public class IQNetAddress
    {
        private ushort _node;
        private byte _vd;
        private uint _obj;

        public IQNetAddress()
        {
        }

        public IQNetAddress(IQNetAddress rhs)
        {
            // A null source leaves all three parts zero, the same as the empty constructor.
            if (rhs != null)
            {
                _node = rhs._node;
                _vd = rhs._vd;
                _obj = rhs._obj;
            }
        }

        public IQNetAddress(ushort node)
        {
            _node = node;
        }

        public IQNetAddress(ushort node, uint obj)
        {
            _node = node;
            _obj = obj;
        }

        public IQNetAddress(ushort node, byte vd, uint obj)
        {
            _node = node;
            _vd = vd;
            _obj = obj;
        }

        public ushort node
        {
            get { return _node; }
            set { _node = value; }
        }

        public byte vd
        {
            get { return _vd; }
            set { _vd = value; }
        }

        public uint Obj
        {
            get { return _obj; }
            set { _obj = value; }
        }

        /// <summary>
        /// The same value as Obj.
        /// </summary>
        public uint obj
        {
            get { return _obj; }
            set { _obj = value; }
        }

        public override bool Equals(object o)
        {
            IQNetAddress rhs = o as IQNetAddress;
            return rhs != null && rhs._node == _node && rhs._vd == _vd && rhs._obj == _obj;
        }

        public override int GetHashCode()
        {
            // Equal addresses always give equal hashes, and different ones may collide. Example:
            // node 1, vd 0, obj 5 gives 65536 ^ 5 = 65541.
            return (_node << 16) ^ (_vd << 24) ^ (int)_obj;
        }

        public static bool operator ==(IQNetAddress a, IQNetAddress b)
        {
            // Nulls are tested with ReferenceEquals so the operator never calls itself. Two nulls
            // are equal, and one null is not.
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(IQNetAddress a, IQNetAddress b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            FourByte fb = new FourByte(_obj);
            return _node + ":" + _vd + ":" + fb.b2 + "." + fb.b1 + "." + fb.b0;
        }
    }
}
