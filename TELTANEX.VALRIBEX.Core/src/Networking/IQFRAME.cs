namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// One message as it goes over the network: the header, then the payload bytes up to the
    /// end of the datagram.
    /// </summary>
    public class IQFRAME
    {
        private IQNetHeader _header;
        private byte[] _payload;

        public IQFRAME(IQNetHeader header, byte[] payload)
        {
            _header = header;
            _payload = payload ?? new byte[0];
        }

        public IQNetHeader Header
        {
            get { return _header; }
        }

        public byte[] Payload
        {
            get { return _payload; }
        }

        public byte[] ToByteArray()
        {
            IQWriter w = new IQWriter();
            _header.Write(w);
            w.WriteBytes(_payload);
            return w.ToArray();
        }

        /// <summary>
        /// Reads a datagram; throws ArgumentException when it is shorter than a header.
        /// </summary>
        public static IQFRAME FromByteArray(byte[] data)
        {
            IQReader r = new IQReader(data);
            IQNetHeader header = IQNetHeader.Read(r);
            return new IQFRAME(header, r.ReadBytes(r.Remaining));
        }
    }
}
