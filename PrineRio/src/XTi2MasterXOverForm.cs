/*
 * Builds the master crossover window in two columns, one per channel. Each column has a heading
 * and six rows for high-pass and low-pass enable, frequency and filter type. Items come from
 * ItemsOf over _NodeList with panel 4, the channel's object class and a ParamVariable index.
 * Unlike CEquelXOverForm, this window adds no bypass row.
 */
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The master crossover window: each channel's high-pass and low-pass filters of every
    /// amplifier.
    /// </summary>
    public class XTi2MasterXOverForm : XTi2MasterForm
    {
        /// <summary>
        /// Passes channel 0 to the base, while AddChannels names channels 1 and 2 itself.
        /// </summary>
        public XTi2MasterXOverForm(List<PanelNode> nodes)
            : base(nodes, "Crossover", 0)
        {
            AddChannels();
        }

        public XTi2MasterXOverForm(List<PanelNodeChannel> nodes)
            : base(nodes, "Crossover")
        {
            AddChannels();
        }

        /// <summary>
        /// Channel 1's crossover is object class 60, channel 2's class 70.
        /// </summary>
        private void AddChannels()
        {
            for (byte ch = 1; ch <= 2; ch++)
            {
                // Any channel other than 1 would take 70, but the loop only yields 1 and 2.
                byte objectClass = (byte)(ch == 1 ? 60 : 70);
                layout.Heading("Channel " + ch);
                layout.Add("High Pass " + ch, new TeltaNexOnOffButton(), ItemsOf(_NodeList, 4, objectClass, ch, (ushort)ParamVariable.ENABLE_HP));
                layout.Add("HP Frequency " + ch, new TeltaNexSpinner(), ItemsOf(_NodeList, 4, objectClass, ch, (ushort)ParamVariable.FREQUENCY_HP));
                layout.Add("HP Type " + ch, new TeltaNexComboBox(), ItemsOf(_NodeList, 4, objectClass, ch, (ushort)ParamVariable.FILTER_TYPE_HP));
                layout.Add("Low Pass " + ch, new TeltaNexOnOffButton(), ItemsOf(_NodeList, 4, objectClass, ch, (ushort)ParamVariable.ENABLE_LP));
                layout.Add("LP Frequency " + ch, new TeltaNexSpinner(), ItemsOf(_NodeList, 4, objectClass, ch, (ushort)ParamVariable.FREQUENCY_LP));
                layout.Add("LP Type " + ch, new TeltaNexComboBox(), ItemsOf(_NodeList, 4, objectClass, ch, (ushort)ParamVariable.FILTER_TYPE_LP));
                layout.NextColumn();
            }
            FinishLayout();
        }
    }
}
