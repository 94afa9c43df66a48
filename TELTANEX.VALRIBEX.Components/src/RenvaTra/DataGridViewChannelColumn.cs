/*
 * A grid column whose new cells come from the channel-cell template.
 */
using System.Windows.Forms;

namespace RenvaTra
{
    public class DataGridViewChannelColumn : DataGridViewColumn
    {
        public DataGridViewChannelColumn()
        {
            CellTemplate = new DataGridViewChannelCell();
        }
    }
}
