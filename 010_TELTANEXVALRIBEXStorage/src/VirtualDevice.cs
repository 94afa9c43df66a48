namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A virtual device of a node: the top object of one part of the device, numbered by its
    /// index. Index 0 is the node manager.
    /// </summary>
    public class VirtualDevice : Object
    {
        private byte _index;

        public VirtualDevice(ushort classID, byte index, Node node)
            : base(classID, 0, node)
        {
            _index = index;
        }

        public byte Index
        {
            get { return _index; }
        }
    }

    /// <summary>
    /// Virtual device 0 of every node, which holds the node-wide objects and settings.
    /// </summary>
    public class NodeManager : VirtualDevice
    {
        public NodeManager(ushort classID, Node node)
            : base(classID, 0, node)
        {
        }
    }
}
