using GarveFen;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The advanced monitor window: the amplifier's model, output voltage and current.
    /// </summary>
    public class XTi2AdvMonitor : CEquelForm
    {
        public XTi2AdvMonitor(Node node)
            : base(node, "Advanced Monitor", 0, (uint)CQPanels.ADVANCED)
        {
            layout.Add("Model", new TeltaNexLabel(), cNode.objAmpGlobal, 1);
            layout.Add("Voltage", new TeltaNexGradMeter(), cNode.objAmpGlobal, 3);
            layout.Add("Current", new TeltaNexGradMeter(), cNode.objAmpGlobal, 4);
            FinishLayout();
        }
    }
}
