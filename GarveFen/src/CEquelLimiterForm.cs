/*
 * A limiter window that shows threshold, release and hold for both channels. Each is a spinner
 * bound to state variables 0, 1 and 2 of that channel's limiter object, and each channel gets its
 * own column.
 */
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// The limiter window: each channel's threshold, release and hold time.
    /// </summary>
    public class CEquelLimiterForm : CEquelForm
    {
        public CEquelLimiterForm(Node node)
            : base(node, "Limiter Settings", 0, (uint)CQPanels.Limit)
        {
            for (int ch = 0; ch < 2; ch++)
            {
                layout.Heading("Channel " + (ch + 1));
                layout.Add("Threshold " + (ch + 1), new TeltaNexSpinner(), cNode.objLimiter[ch], 0);
                layout.Add("Release " + (ch + 1), new TeltaNexSpinner(), cNode.objLimiter[ch], 1);
                layout.Add("Hold " + (ch + 1), new TeltaNexSpinner(), cNode.objLimiter[ch], 2);
                // Channel 2 starts a new column instead of continuing under channel 1.
                layout.NextColumn();
            }
            FinishLayout();
        }
    }
}
