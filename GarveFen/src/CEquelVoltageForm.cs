/*
 * An output window that gives each channel its own column with gain, polarity and mute. These come
 * from state variables 0, 1 and 2 of that channel's output object. The output meter is monitor
 * state variable 3, the same one the product window shows.
 */
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// The output window: each channel's gain, polarity, mute and output meter.
    /// </summary>
    public class CEquelVoltageForm : CEquelForm
    {
        public CEquelVoltageForm(Node node)
            : base(node, "Output Settings", 0, (uint)CQPanels.Main)
        {
            for (int ch = 0; ch < 2; ch++)
            {
                layout.Heading("Channel " + (ch + 1));
                layout.Add("Gain " + (ch + 1), new TeltaNexSpinner(), cNode.objAmpOutput[ch], 0);
                // Polarity uses a combo box, while gain on variable 0 uses a spinner.
                layout.Add("Polarity " + (ch + 1), new TeltaNexComboBox(), cNode.objAmpOutput[ch], 1);
                layout.Add("Mute " + (ch + 1), new TeltaNexOnOffButton(), cNode.objAmpOutput[ch], 2);
                layout.Add("Output " + (ch + 1), new TeltaNexGradMeter(), cNode.objAmpMonitor[ch], 3);
                layout.NextColumn();
            }
            FinishLayout();
        }
    }
}
