using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// The XTi 2 quick view: the channels' levels and the current preset only.
    /// </summary>
    public class XTi2ProductFormSimple : XTi2ProductForm
    {
        public XTi2ProductFormSimple(Node node, FormTypes formType)
            : base(node, formType, true)
        {
        }
    }
}
