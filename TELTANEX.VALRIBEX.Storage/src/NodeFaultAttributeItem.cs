namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A watched fault attribute of one device with its last known value (see
    /// Node.FaultAttributeItems).
    /// </summary>
    public class NodeFaultAttributeItem
    {
        private NodeFaultAttribute _nodeFaultAttribute;
        private bool _value;

        public NodeFaultAttributeItem(NodeFaultAttribute nodeFaultAttribute)
        {
            _nodeFaultAttribute = nodeFaultAttribute;
        }

        public NodeFaultAttribute NodeFaultAttribute
        {
            get { return _nodeFaultAttribute; }
        }

        /// <summary>
        /// True while the device reports the fault; false until a value was received.
        /// </summary>
        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
