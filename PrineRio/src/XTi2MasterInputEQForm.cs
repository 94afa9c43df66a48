/*
 * Input equalizer window: XTi2MasterEQForm given panel 3 and object class 50, for panel nodes with
 * a channel or for panel node channels.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The master input equalizer window.
    /// </summary>
    public class XTi2MasterInputEQForm : XTi2MasterEQForm
    {
        public XTi2MasterInputEQForm(List<PanelNode> nodes, byte channel)
            : base(nodes, "Input Equalizer", channel, 3, 50)
        {
        }

        public XTi2MasterInputEQForm(List<PanelNodeChannel> nodes)
            : base(nodes, "Input Equalizer", 3, 50)
        {
        }
    }
}
