using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// The output equalizer window of one channel.
    /// </summary>
    public class CEquelOutputEQForm : CEquelEQForm
    {
        public CEquelOutputEQForm(Node node, byte channel)
            : base(node, channel, "Output Equalizer", CQPanels.OutEQ, CQObjects.OutputFilters)
        {
        }
    }
}
