using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// The simple product window: the channels and the current preset only.
    /// </summary>
    public class CEquelProductFormSimple : CEquelProductForm
    {
        public CEquelProductFormSimple(Node node, FormTypes formType)
            : base(node, formType, true)
        {
        }
    }
}
