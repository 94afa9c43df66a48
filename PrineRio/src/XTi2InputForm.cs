/*
 * Builds one node's input window: the sensitivity selector, then each channel's input and output
 * meters, all added before FinishLayout.
 */
using GarveFen;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The input window: the input sensitivity and each channel's input and output meters.
    /// </summary>
    public class XTi2InputForm : CEquelForm
    {
        public XTi2InputForm(Node node)
            : base(node, "Input Settings", 0, (uint)CQPanels.INPUT_METERS)
        {
            XTi2Utils.InitializeXTi2Controls(Controls);
            layout.Add("Sensitivity", new TeltaNexComboBox(), cNode.objAmpInput, 0);
            for (int ch = 0; ch < 2; ch++)
            {
                // Rows come out Input 1, Output 1, Input 2, Output 2, and both meters read
                // parameters 2 and 3 of the same zero-based objAmpMonitor entry.
                layout.Add("Input " + (ch + 1), new TeltaNexGradMeter(), cNode.objAmpMonitor[ch], 2);
                layout.Add("Output " + (ch + 1), new TeltaNexGradMeter(), cNode.objAmpMonitor[ch], 3);
            }
            FinishLayout();
        }
    }
}
