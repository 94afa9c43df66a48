/*
 * Output equalizer window: XTi2MasterEQForm given panel 9 and object class 200, for panel nodes
 * with a channel or for panel node channels.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The master output equalizer window.
    /// </summary>
    public class XTi2MasterOutputEQForm : XTi2MasterEQForm
    {
        public XTi2MasterOutputEQForm(List<PanelNode> nodes, byte channel)
            : base(nodes, "Output Equalizer", channel, 9, 200)
        {
        }

        public XTi2MasterOutputEQForm(List<PanelNodeChannel> nodes)
            : base(nodes, "Output Equalizer", 9, 200)
        {
        }
    }
}
