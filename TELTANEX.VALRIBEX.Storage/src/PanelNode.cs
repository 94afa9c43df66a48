using System.Xml;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// One device a master panel is attached to, remembered by name, class and node address so the
    /// panel can find it again (GetNode) and save it as a "Node" element.
    /// </summary>
    public class PanelNode
    {
        protected const string NODE_TAG = "Node";
        private const string NAME_TAG = "Name";
        private const string CLASS_NAME_TAG = "ClassName";
        private const string CLASS_ID_TAG = "ClassID";
        private const string ADDRESS_TAG = "Address";

        private string _name;
        private string _className;
        private ushort _classID;
        private ushort _address;

        public PanelNode(string name, string className, ushort classID, ushort address)
        {
            _name = name;
            _className = className;
            _classID = classID;
            _address = address;
        }

        /// <summary>
        /// Reads the attributes of the "Node" element the reader is on. The reader is not moved,
        /// so a caller looping over Read() carries on with the next node.
        /// </summary>
        public PanelNode(XmlReader r)
        {
            _name = Safe.ToString(r.GetAttribute(NAME_TAG));
            _className = Safe.ToString(r.GetAttribute(CLASS_NAME_TAG));
            _classID = Safe.ToUShort(r.GetAttribute(CLASS_ID_TAG), 0);
            _address = Safe.ToUShort(r.GetAttribute(ADDRESS_TAG), 0);
        }

        public string Name
        {
            get { return _name; }
        }

        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }

        public ushort ClassID
        {
            get { return _classID; }
        }

        public ushort Address
        {
            get { return _address; }
            set { _address = value; }
        }

        /// <summary>
        /// True when this entry stands for the device at the node address.
        /// </summary>
        public bool IsNodeEqual(ushort address)
        {
            return _address == address;
        }

        /// <summary>
        /// The device now at this entry's address, or null when there is none or it is of another
        /// class (an entry without a class name accepts any class).
        /// </summary>
        public Node GetNode()
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(_address);
            if (node != null && !string.IsNullOrEmpty(_className) && node.ClassName != _className)
            {
                return null;
            }
            return node;
        }

        /// <summary>
        /// Writes the entry as a "Node" element that the XmlReader constructor reads back.
        /// </summary>
        public void ToXml(XmlWriter w)
        {
            w.WriteStartElement(NODE_TAG);
            w.WriteAttributeString(NAME_TAG, _name ?? "");
            w.WriteAttributeString(CLASS_NAME_TAG, _className ?? "");
            w.WriteAttributeString(CLASS_ID_TAG, _classID.ToString());
            w.WriteAttributeString(ADDRESS_TAG, _address.ToString());
            WriteChildElements(w);
            w.WriteEndElement();
        }

        /// <summary>
        /// Lets subclasses add elements inside the "Node" element. A plain entry has none.
        /// </summary>
        protected virtual void WriteChildElements(XmlWriter w)
        {
        }
    }
}
