namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The front of every message: its kind, flags, and the addresses it goes to and comes from.
    /// Written as kind (2 bytes), flags (2), destination and source (7 each: node, virtual device,
    /// object).
    /// </summary>
    public class IQNetHeader
    {
        /// <summary>
        /// Node address that every device answers to.
        /// </summary>
        public const ushort BROADCAST_NODE = 0xFFFF;

        private eIQMessageType _messageType;
        private ushort _flags;
        private IQNetAddress _dest;
        private IQNetAddress _src;

        public IQNetHeader(eIQMessageType messageType, IQNetAddress dest, IQNetAddress src, ushort flags)
        {
            _messageType = messageType;
            _dest = new IQNetAddress(dest);
            _src = new IQNetAddress(src);
            _flags = flags;
        }

        public eIQMessageType MessageType
        {
            get { return _messageType; }
        }

        public ushort Flags
        {
            get { return _flags; }
        }

        public IQNetAddress Dest
        {
            get { return _dest; }
        }

        public IQNetAddress Src
        {
            get { return _src; }
        }

        public void Write(IQWriter w)
        {
            w.Write((ushort)_messageType);
            w.Write(_flags);
            w.Write(_dest);
            w.Write(_src);
        }

        public static IQNetHeader Read(IQReader r)
        {
            eIQMessageType type = (eIQMessageType)r.ReadUInt16();
            ushort flags = r.ReadUInt16();
            IQNetAddress dest = r.ReadAddress();
            return new IQNetHeader(type, dest, r.ReadAddress(), flags);
        }
    }
}
