/*
 * Builds the master sub-harmonic synthesizer window: an on/off row and three spinner rows from
 * ChannelItems on panel 3 and object class 90, for either panel nodes with a channel or panel node
 * channels.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The master sub-harmonic synthesizer window of every amplifier.
    /// </summary>
    public class XTi2MasterSubSynthForm : XTi2MasterForm
    {
        public XTi2MasterSubSynthForm(List<PanelNode> nodes, byte channel)
            : base(nodes, "Subharmonic Synth", channel)
        {
            AddRows();
        }

        public XTi2MasterSubSynthForm(List<PanelNodeChannel> nodes)
            : base(nodes, "Subharmonic Synth")
        {
            AddRows();
        }

        private void AddRows()
        {
            // Parameters 0 to 3 follow the same order that XTi2SubSynthForm uses on a single
            // channel's object.
            layout.Add("On", new TeltaNexOnOffButton(), ChannelItems(3, 90, 0));
            layout.Add("Level", new TeltaNexSpinner(), ChannelItems(3, 90, 1));
            layout.Add("Low Frequency", new TeltaNexSpinner(), ChannelItems(3, 90, 2));
            layout.Add("High Frequency", new TeltaNexSpinner(), ChannelItems(3, 90, 3));
            FinishLayout();
        }
    }
}
