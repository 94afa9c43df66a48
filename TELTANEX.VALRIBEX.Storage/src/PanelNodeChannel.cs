using System.Collections.Generic;
using System.Xml;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A device of a channel master panel together with the channels of it the panel shows. Saved
    /// as a "Node" element holding one "Channel" element per channel.
    /// </summary>
    public class PanelNodeChannel : PanelNode
    {
        private const string CHANNEL_TAG = "Channel";
        private const string NAME_TAG = "Name";
        private const string NUMBER_TAG = "Number";
        private const string TYPE_TAG = "Type";

        private List<Channel> _channels;

        public PanelNodeChannel(string name, string className, ushort classID, ushort address, List<Channel> channels)
            : base(name, className, classID, address)
        {
            _channels = (channels != null) ? channels : new List<Channel>();
        }

        /// <summary>
        /// Reads the "Node" element the reader is on and its "Channel" children. The reader is
        /// left on the node's end tag (or on the element itself when it is empty).
        /// </summary>
        public PanelNodeChannel(XmlReader r)
            : base(r)
        {
            _channels = new List<Channel>();
            if (r.IsEmptyElement)
            {
                return;
            }

            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element && r.Name == CHANNEL_TAG)
                {
                    string name = Safe.ToString(r.GetAttribute(NAME_TAG));
                    int number = Safe.ToInt(r.GetAttribute(NUMBER_TAG), 0);
                    eChannelType type = (eChannelType)Safe.ToEnum(typeof(eChannelType), r.GetAttribute(TYPE_TAG), eChannelType.Output);
                    _channels.Add(new Channel(name, number, type));
                }
                else if (r.NodeType == XmlNodeType.EndElement && r.Name == NODE_TAG)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The channels the panel shows for this device; never null.
        /// </summary>
        public List<Channel> Channels
        {
            get { return _channels; }
            set { _channels = (value != null) ? value : new List<Channel>(); }
        }

        protected override void WriteChildElements(XmlWriter w)
        {
            foreach (Channel channel in _channels)
            {
                w.WriteStartElement(CHANNEL_TAG);
                w.WriteAttributeString(NAME_TAG, channel.Name ?? "");
                w.WriteAttributeString(NUMBER_TAG, channel.Number.ToString());
                w.WriteAttributeString(TYPE_TAG, channel.Type.ToString());
                w.WriteEndElement();
            }
        }
    }
}
