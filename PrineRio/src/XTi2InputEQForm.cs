using GarveFen;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The input equalizer window of one channel.
    /// </summary>
    public class XTi2InputEQForm : CEquelEQForm
    {
        public XTi2InputEQForm(Node node, byte channel)
            : base(node, channel, "Input Equalizer", CQPanels.INPUT_EQUALIZE, CQObjects.InputFilters)
        {
        }
    }
}
