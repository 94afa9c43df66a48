using System.Collections;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The audio channels of a device (NodeManager.ChannelTable), in the order they were added.
    /// A channel is found by its number and type.
    /// </summary>
    public class ChannelTable
    {
        private ArrayList _channels = new ArrayList();

        /// <summary>
        /// The channel with a number (Channel.Number) and type, or null.
        /// </summary>
        public Channel this[int number, eChannelType type]
        {
            get
            {
                foreach (Channel c in _channels)
                {
                    if (c.Number == number && c.Type == type)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public int Count
        {
            get { return _channels.Count; }
        }

        /// <summary>
        /// Adds a channel; one with the same number and type is replaced in its place.
        /// </summary>
        public void Add(Channel channel)
        {
            for (int i = 0; i < _channels.Count; i++)
            {
                Channel c = (Channel)_channels[i];
                if (c.Number == channel.Number && c.Type == channel.Type)
                {
                    _channels[i] = channel;
                    return;
                }
            }
            _channels.Add(channel);
        }

        /// <summary>
        /// Gives the channel with a number and type its state variable of a role; a channel that
        /// is not in the table gets none.
        /// </summary>
        public void SetChannelSV(int number, eChannelType type, eChannelSvType svType, ChannelSV sv)
        {
            Channel c = this[number, type];
            if (c != null)
            {
                c[svType] = sv;
            }
        }

        /// <summary>
        /// A copy of the channels, in the order they were added.
        /// </summary>
        public ArrayList Collection
        {
            get { return new ArrayList(_channels); }
        }
    }
}
