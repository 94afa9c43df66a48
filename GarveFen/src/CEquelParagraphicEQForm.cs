using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// The input equalizer window of the XTi models, which call it paragraphic.
    /// </summary>
    public class CEquelParagraphicEQForm : CEquelEQForm
    {
        public CEquelParagraphicEQForm(Node node, byte channel)
            : base(node, channel, "Paragraphic Equalizer", CQPanels.InEQ, CQObjects.InputFilters)
        {
        }
    }
}
