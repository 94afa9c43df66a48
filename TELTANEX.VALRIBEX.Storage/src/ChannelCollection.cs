using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A list of a device's channels, such as the ones a panel shows for it.
    /// </summary>
    public class ChannelCollection : List<Channel>
    {
        public ChannelCollection()
        {
        }

        /// <summary>
        /// The channels of a device's channel table, in the table's order.
        /// </summary>
        public ChannelCollection(ChannelTable table)
        {
            foreach (Channel channel in table.Collection)
            {
                Add(channel);
            }
        }
    }
}
