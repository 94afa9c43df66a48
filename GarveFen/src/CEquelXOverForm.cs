/*
 * Builds one node's crossover window in two columns, one per channel, each with seven controls
 * bound to that channel's crossover object and a parameter index, and calls FinishLayout once
 * after both channels.
 */
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// The crossover window: each channel's high-pass and low-pass filter (on, frequency, type)
    /// and band bypass.
    /// </summary>
    public class CEquelXOverForm : CEquelForm
    {
        public CEquelXOverForm(Node node)
            : base(node, "Crossover Settings", 0, (uint)CQPanels.XOver)
        {
            for (int ch = 0; ch < 2; ch++)
            {
                // objXOver is indexed from zero while the captions add one, so index 0 shows as
                // "Channel 1".
                Object xover = cNode.objXOver[ch];
                layout.Heading("Channel " + (ch + 1));
                layout.Add("High Pass " + (ch + 1), new TeltaNexOnOffButton(), xover, 0);
                layout.Add("HP Frequency " + (ch + 1), new TeltaNexSpinner(), xover, 1);
                layout.Add("HP Type " + (ch + 1), new TeltaNexComboBox(), xover, 2);
                layout.Add("Low Pass " + (ch + 1), new TeltaNexOnOffButton(), xover, 5);
                layout.Add("LP Frequency " + (ch + 1), new TeltaNexSpinner(), xover, 6);
                layout.Add("LP Type " + (ch + 1), new TeltaNexComboBox(), xover, 7);
                // Parameter indices 3, 4, 8 and 9 get no control in this window.
                layout.Add("Bypass " + (ch + 1), new TeltaNexOnOffButton(), xover, 10);
                layout.NextColumn();
            }
            FinishLayout();
        }
    }
}
