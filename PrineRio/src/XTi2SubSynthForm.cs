/*
 * Builds one channel's sub-harmonic synthesizer window: four controls bound to parameters 0 to 3
 * of that channel's objSubSynth entry.
 */
using GarveFen;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The sub-harmonic synthesizer window of one channel: on, level and frequency range.
    /// </summary>
    public class XTi2SubSynthForm : CEquelForm
    {
        public XTi2SubSynthForm(Node node, byte channel)
            : base(node, "Subharmonic Synth", channel, (uint)CQPanels.SUBHARMONIC_SYNTH)
        {
            // The channel is one-based, and the same value goes to the base constructor; channel 0
            // would index -1 and throw IndexOutOfRangeException.
            TELTANEX.VALRIBEX.Storage.Object synth = cNode.objSubSynth[channel - 1];
            layout.Add("On", new TeltaNexOnOffButton(), synth, 0);
            layout.Add("Level", new TeltaNexSpinner(), synth, 1);
            layout.Add("Low Frequency", new TeltaNexSpinner(), synth, 2);
            layout.Add("High Frequency", new TeltaNexSpinner(), synth, 3);
            FinishLayout();
        }
    }
}
