/*
 * Builds the master limiter window: three spinner rows (threshold, release and hold), each from
 * ChannelItems on panel 6 and object class 110, for either panel nodes with a channel or panel
 * node channels.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The master limiter window: threshold, release and hold time of every amplifier.
    /// </summary>
    public class XTi2MasterLimiterForm : XTi2MasterForm
    {
        public XTi2MasterLimiterForm(List<PanelNode> nodes, byte channel)
            : base(nodes, "Limiter", channel)
        {
            AddRows();
        }

        public XTi2MasterLimiterForm(List<PanelNodeChannel> nodes)
            : base(nodes, "Limiter")
        {
            AddRows();
        }

        private void AddRows()
        {
            // Only the last argument changes, running 0 to 2 in row order.
            layout.Add("Threshold", new TeltaNexSpinner(), ChannelItems(6, 110, 0));
            layout.Add("Release", new TeltaNexSpinner(), ChannelItems(6, 110, 1));
            layout.Add("Hold", new TeltaNexSpinner(), ChannelItems(6, 110, 2));
            FinishLayout();
        }
    }
}
