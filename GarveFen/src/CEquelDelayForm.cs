using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// The delay window: each channel's delay as a time and as the distance sound travels in it.
    /// </summary>
    public class CEquelDelayForm : CEquelForm
    {
        public CEquelDelayForm(Node node)
            : base(node, "Delay Settings", 0, (uint)CQPanels.Delay)
        {
            for (int ch = 0; ch < 2; ch++)
            {
                layout.Heading("Channel " + (ch + 1));
                layout.Add("Delay " + (ch + 1), new TeltaNexSpinner(), cNode.objDelay[ch], 1);
                layout.Add("Feet " + (ch + 1), new TeltaNexSpinner(), cNode.objDelay[ch], 1).ValueUnit = eSvUnits.FEET;
                layout.Add("Meters " + (ch + 1), new TeltaNexSpinner(), cNode.objDelay[ch], 1).ValueUnit = eSvUnits.METERS;
                layout.NextColumn();
            }
            FinishLayout();
        }
    }
}
