/*
 * Builds a master delay window with one spinner row per channel. It works for either a list of
 * panel nodes, passing channel 0 to the base, or a list of panel node channels, and both
 * constructors end in AddChannels.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The master delay window: each channel's delay of every amplifier.
    /// </summary>
    public class XTi2MasterDelayForm : XTi2MasterForm
    {
        public XTi2MasterDelayForm(List<PanelNode> nodes)
            : base(nodes, "Delay", 0)
        {
            AddChannels();
        }

        public XTi2MasterDelayForm(List<PanelNodeChannel> nodes)
            : base(nodes, "Delay")
        {
            AddChannels();
        }

        private void AddChannels()
        {
            for (byte ch = 1; ch <= 2; ch++)
            {
                // The channel goes to ItemsOf one-based, as 1 and 2.
                layout.Add("Delay " + ch, new TeltaNexSpinner(), ItemsOf(_NodeList, 5, 100, ch, 1));
            }
            FinishLayout();
        }
    }
}
