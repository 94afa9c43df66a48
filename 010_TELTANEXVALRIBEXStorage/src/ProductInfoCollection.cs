using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The products the plug-ins offer, as the host loaded them.
    /// </summary>
    public class ProductInfoCollection
    {
        private List<ProductInfo> _products = new List<ProductInfo>();

        public List<ProductInfo> Collection
        {
            get { return _products; }
        }

        /// <summary>
        /// The node class name of the product whose node class id is classId, or null.
        /// </summary>
        public string GetClassNameFromClassID(ushort classId)
        {
            foreach (ProductInfo product in _products)
            {
                if (product.NodeClassID == classId)
                {
                    return product.NodeClassName;
                }
            }
            return null;
        }
    }
}
