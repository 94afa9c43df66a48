using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// One attribute in an attribute message to or from a device: the attribute's ID, the type
    /// of its value and the value (boxed, of the type Type names). In a get request Val is a
    /// placeholder the device's answer replaces.
    /// </summary>
    public struct ATTRIB_DATA
    {
        private ushort _id;
        private eSvValueTypes _type;
        private object _val;

        public ushort ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public eSvValueTypes Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public object Val
        {
            get { return _val; }
            set { _val = value; }
        }
    }
}
