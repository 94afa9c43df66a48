using GarveFen;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The output equalizer window of one channel.
    /// </summary>
    public class XTi2OutputEQForm : CEquelEQForm
    {
        public XTi2OutputEQForm(Node node, byte channel)
            : base(node, channel, "Output Equalizer", CQPanels.OUTPUT_EQUALIZE, CQObjects.OutputFilters)
        {
        }
    }
}
