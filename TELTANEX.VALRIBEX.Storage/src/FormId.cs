using System;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Identifies a form (a device panel, a custom or master panel): the node it belongs to, a
    /// virtual device or kind number, and an object or panel number. Two ids are equal when all
    /// three parts are. The text form "node/vd/obj" reads back with FromString.
    /// </summary>
    public class FormId
    {
        /// <summary>
        /// The text of the empty id 0/0/0, which stands for no form.
        /// </summary>
        public static readonly string UNINITIALIZED_ID = "0/0/0";

        public ushort node;
        public byte vd;
        public uint Obj;

        public FormId(ushort node, byte vd, uint obj)
        {
            this.node = node;
            this.vd = vd;
            this.Obj = obj;
        }

        /// <summary>
        /// The same value as Obj.
        /// </summary>
        public uint obj
        {
            get { return Obj; }
        }

        /// <summary>
        /// The same value as Obj.
        /// </summary>
        public uint ID
        {
            get { return Obj; }
        }

        /// <summary>
        /// The same value as vd: the kind of panel.
        /// </summary>
        public byte Type
        {
            get { return vd; }
        }

        public bool IsEmpty
        {
            get { return node == 0 && vd == 0 && Obj == 0; }
        }

        /// <summary>
        /// Reads the text written by ToString; returns null for anything else.
        /// </summary>
        public static FormId FromString(string s)
        {
            if (s == null)
            {
                return null;
            }
            string[] parts = s.Split('/');
            ushort n;
            byte v;
            uint o;
            if (parts.Length != 3 || !ushort.TryParse(parts[0], out n) || !byte.TryParse(parts[1], out v) ||
                !uint.TryParse(parts[2], out o))
            {
                return null;
            }
            return new FormId(n, v, o);
        }

        public override string ToString()
        {
            return node + "/" + vd + "/" + Obj;
        }

        public override bool Equals(object o)
        {
            FormId rhs = o as FormId;
            return rhs != null && rhs.node == node && rhs.vd == vd && rhs.Obj == Obj;
        }

        public override int GetHashCode()
        {
            return (node << 16) ^ (vd << 24) ^ (int)Obj;
        }

        public static bool operator ==(FormId a, FormId b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(FormId a, FormId b)
        {
            return !(a == b);
        }
    }
}
