using GarveFen;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The XTi 2 product window: the two-channel product window, whose objects the XTi 2 shows
    /// in its own windows (the output levels with the inputs), with the sub-harmonic
    /// synthesizers and the advanced monitor besides.
    /// </summary>
    public class XTi2ProductForm : CEquelProductForm
    {
        public XTi2ProductForm(Node node, FormTypes formType)
            : base(node, formType)
        {
        }

        protected XTi2ProductForm(Node node, FormTypes formType, bool simple)
            : base(node, formType, simple)
        {
        }

        protected override void AddPanelButtons()
        {
            AddPanelButton("Output Mode", cNode.objStereoMono);
            AddPanelButton("Input", cNode.objAmpInput);
            AddPanelButton("Input EQ 1", cNode.objInputEQ[0]);
            AddPanelButton("Input EQ 2", cNode.objInputEQ[1]);
            AddPanelButton("Sub Synth 1", cNode.objSubSynth[0]);
            AddPanelButton("Sub Synth 2", cNode.objSubSynth[1]);
            AddPanelButton("Crossover", cNode.objXOver[0]);
            AddPanelButton("Output EQ 1", cNode.objOutputEQ[0]);
            AddPanelButton("Output EQ 2", cNode.objOutputEQ[1]);
            AddPanelButton("Delay", cNode.objDelay[0]);
            AddPanelButton("Limiter 1", cNode.objLimiter[0]);
            AddPanelButton("Limiter 2", cNode.objLimiter[1]);
            AddPanelButton("Monitor", cNode.objAmpGlobal);
        }
    }
}
