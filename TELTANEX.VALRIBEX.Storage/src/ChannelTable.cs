using System;
using System.Collections;
using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The audio channels of a device (NodeManager.ChannelTable), in the order they were added.
    /// A channel is found by its number and type.
    /// </summary>
    public class ChannelTable
    {
        private ArrayList _channels = new ArrayList();
        private Dictionary<Tuple<int, eChannelType, eChannelSvType>, ChannelSV> _channelSVs = new Dictionary<Tuple<int, eChannelType, eChannelSvType>, ChannelSV>();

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
        /// Gives the channel with a number and type the state variable that serves one purpose
        /// (its meter, gain, delay or mute), in place of any it had.
        /// </summary>
        public void SetChannelSV(byte number, eChannelType type, eChannelSvType svType, ChannelSV channelSV)
        {
            _channelSVs[Tuple.Create((int)number, type, svType)] = channelSV;
        }

        /// <summary>
        /// The state variable that serves one purpose of the channel with a number and type, or
        /// null.
        /// </summary>
        public ChannelSV GetChannelSV(int number, eChannelType type, eChannelSvType svType)
        {
            ChannelSV channelSV;
            return _channelSVs.TryGetValue(Tuple.Create(number, type, svType), out channelSV) ? channelSV : null;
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
