using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The address of one state variable: node address, object address and parameter ID, packed
    /// into one 64 bit number (node in the top 16 bits, the parameter ID in the low 16).
    /// </summary>
    public class SVAddress
    {
        private ulong _address;

        public SVAddress(ushort node, uint obj, ushort svId)
        {
            _address = ((ulong)node << 48) | ((ulong)obj << 16) | svId;
        }

        public SVAddress(IQNetAddress objAddr, ushort svId)
            : this(objAddr.node, objAddr.Obj, svId)
        {
        }

        public SVAddress(ulong address)
        {
            _address = address;
        }

        public ulong Address
        {
            get { return _address; }
        }

        public ushort NodeId
        {
            get { return (ushort)(_address >> 48); }
        }

        public ushort SVId
        {
            get { return (ushort)_address; }
        }

        /// <summary>
        /// The address of the object that holds the variable.
        /// </summary>
        public IQNetAddress IQAddress
        {
            get { return new IQNetAddress(NodeId, (uint)(_address >> 16)); }
        }
    }
}
