/*
 * Shared base for the master equalizer windows. Each band becomes one row of five controls (on,
 * frequency, Q, gain and type) whose items come from ChannelItems for the panel and object class a
 * subclass passes. BandCount, given the same pair, sets how many rows there are.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// Base of the master equalizer windows: a row per band (on, frequency, Q, gain, type).
    /// </summary>
    public class XTi2MasterEQForm : XTi2MasterForm
    {
        /// <summary>
        /// Adds no bands and never calls FinishLayout.
        /// </summary>
        public XTi2MasterEQForm()
        {
        }

        protected XTi2MasterEQForm(List<PanelNode> nodes, string title, byte channel, byte panel, byte objectClass)
            : base(nodes, title, channel)
        {
            AddBands(panel, objectClass);
        }

        protected XTi2MasterEQForm(List<PanelNodeChannel> nodes, string title, byte panel, byte objectClass)
            : base(nodes, title)
        {
            AddBands(panel, objectClass);
        }

        private void AddBands(byte panel, byte objectClass)
        {
            layout.Columns("On", "Frequency", "Q", "Gain", "Type");
            int bands = BandCount(panel, objectClass);
            for (int band = 0; band < bands; band++)
            {
                StateVariableItem[][] items = new StateVariableItem[5][];
                for (int i = 0; i < 5; i++)
                {
                    // Each band owns five consecutive parameter indices, one per column, so band
                    // index 2 (shown as "Band 3") uses 10 to 14.
                    items[i] = ChannelItems(panel, objectClass, (ushort)(band * 5 + i));
                }
                layout.AddRow("Band " + (band + 1), items, new TeltaNexOnOffButton(), new TeltaNexSpinner(),
                    new TeltaNexSpinner(), new TeltaNexSpinner(), new TeltaNexComboBox());
            }
            FinishLayout();
        }
    }
}
