namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A fault a kind of device can report, as one of its node attributes: the attribute ID the
    /// value is read with and the fault's name (the name triggers use as their event).
    /// </summary>
    public class NodeFaultAttribute
    {
        private ushort _attribID;
        private string _name;

        public NodeFaultAttribute(ushort attribID, string name)
        {
            _attribID = attribID;
            _name = name;
        }

        /// <summary>
        /// ID of the node attribute that holds the fault (true while the fault is present).
        /// </summary>
        public ushort AttribID
        {
            get { return _attribID; }
        }

        public string Name
        {
            get { return _name; }
        }
    }
}
