using System.Collections;
using System.Collections.Generic;
using System.Xml;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// One venue preset: a number and a name, and for each device the number of the entry of its
    /// venue action table (for example a local preset recall) to run when the venue preset is
    /// recalled.
    /// </summary>
    public class MasterVenueRecall
    {
        private ushort _number;
        private string _name;
        private SortedList<ushort, ushort> _nodeRecalls = new SortedList<ushort, ushort>();

        public MasterVenueRecall(ushort number, string name)
        {
            _number = number;
            _name = name;
        }

        public ushort Number
        {
            get { return _number; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Node address to venue action number, in address order.
        /// </summary>
        public SortedList<ushort, ushort> NodeRecalls
        {
            get { return _nodeRecalls; }
        }

        /// <summary>
        /// "Number : Name", the form the venue preset pickers list and parse.
        /// </summary>
        public override string ToString()
        {
            return _number + " : " + _name;
        }
    }

    /// <summary>
    /// The venue presets of the venue, kept in number order and saved in the venue file as a
    /// "VenueRecalls" element.
    /// </summary>
    public class MasterVenueRecallCollection : IEnumerable<MasterVenueRecall>
    {
        private const string ROOT_TAG = "VenueRecalls";
        private const string RECALL_TAG = "VenueRecall";
        private const string NODE_RECALL_TAG = "NodeRecall";
        private const string NUMBER_TAG = "Number";
        private const string NAME_TAG = "Name";
        private const string ADDRESS_TAG = "Address";
        private const string ACTION_TAG = "Action";

        private SortedList<ushort, MasterVenueRecall> _recalls = new SortedList<ushort, MasterVenueRecall>();

        public int Count
        {
            get { return _recalls.Count; }
        }

        /// <summary>
        /// Adds a venue preset, replacing one with the same number.
        /// </summary>
        public void Add(MasterVenueRecall recall)
        {
            _recalls[recall.Number] = recall;
        }

        public void Clear()
        {
            _recalls.Clear();
        }

        public void ToXml(XmlTextWriter w)
        {
            w.WriteStartElement(ROOT_TAG);
            foreach (MasterVenueRecall recall in _recalls.Values)
            {
                w.WriteStartElement(RECALL_TAG);
                w.WriteAttributeString(NUMBER_TAG, recall.Number.ToString());
                w.WriteAttributeString(NAME_TAG, recall.Name ?? "");
                foreach (KeyValuePair<ushort, ushort> nodeRecall in recall.NodeRecalls)
                {
                    w.WriteStartElement(NODE_RECALL_TAG);
                    w.WriteAttributeString(ADDRESS_TAG, nodeRecall.Key.ToString());
                    w.WriteAttributeString(ACTION_TAG, nodeRecall.Value.ToString());
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Reads the "VenueRecalls" element the reader is on (as ToXml wrote it) and adds its
        /// presets. Entries without a valid number are skipped.
        /// </summary>
        public void FromXml(XmlTextReader r)
        {
            if (r.Name != ROOT_TAG || r.IsEmptyElement)
            {
                return;
            }

            MasterVenueRecall current = null;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    if (r.Name == RECALL_TAG)
                    {
                        current = null;
                        ushort number = Safe.ToUShort(r.GetAttribute(NUMBER_TAG), 0);
                        if (number > 0)
                        {
                            current = new MasterVenueRecall(number, Safe.ToString(r.GetAttribute(NAME_TAG)));
                            Add(current);
                        }
                    }
                    else if (r.Name == NODE_RECALL_TAG && current != null)
                    {
                        ushort address = Safe.ToUShort(r.GetAttribute(ADDRESS_TAG), 0);
                        ushort action = Safe.ToUShort(r.GetAttribute(ACTION_TAG), 0);
                        if (address > 0)
                        {
                            current.NodeRecalls[address] = action;
                        }
                    }
                }
                else if (r.NodeType == XmlNodeType.EndElement && r.Name == ROOT_TAG)
                {
                    break;
                }
            }
        }

        public IEnumerator<MasterVenueRecall> GetEnumerator()
        {
            return _recalls.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
