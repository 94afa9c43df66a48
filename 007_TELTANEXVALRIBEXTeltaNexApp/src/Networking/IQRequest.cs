namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// Kinds of request IQMessaging queues for the network layer to send.
    /// </summary>
    public enum eIQRequestType
    {
        /// <summary>Asks a device for the values of some of its attributes.</summary>
        GetAttributes = 0,
    }

    /// <summary>
    /// A request waiting in IQMessaging for the network layer: its kind, the address it goes to
    /// and, for attribute requests, the attributes. It holds its own copies, so the sender's
    /// arrays and addresses can be reused.
    /// </summary>
    public class IQRequest
    {
        private eIQRequestType _type;
        private IQNetAddress _destination;
        private ATTRIB_DATA[] _attributes;

        public IQRequest(eIQRequestType type, IQNetAddress destination, ATTRIB_DATA[] attributes)
        {
            _type = type;
            _destination = new IQNetAddress(destination);
            _attributes = attributes == null ? new ATTRIB_DATA[0] : (ATTRIB_DATA[])attributes.Clone();
        }

        public eIQRequestType Type
        {
            get { return _type; }
        }

        public IQNetAddress Destination
        {
            get { return _destination; }
        }

        public ATTRIB_DATA[] Attributes
        {
            get { return _attributes; }
        }
    }
}
