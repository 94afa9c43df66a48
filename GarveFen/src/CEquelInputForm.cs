using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// The input window: the input sensitivity, the front panel lock and the input meters.
    /// </summary>
    public class CEquelInputForm : CEquelForm
    {
        public CEquelInputForm(Node node)
            : base(node, "Input Settings", 0, (uint)CQPanels.Input)
        {
            layout.Add("Sensitivity", new TeltaNexComboBox(), cNode.objAmpInput, 0);
            layout.Add("Front Panel", new TeltaNexComboBox(), cNode.objAmpInput, 3);
            layout.Add("Input 1", new TeltaNexGradMeter(), cNode.objAmpMonitor[0], 2);
            layout.Add("Input 2", new TeltaNexGradMeter(), cNode.objAmpMonitor[1], 2);
            FinishLayout();
        }
    }
}
