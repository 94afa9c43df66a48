using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The products the plug-ins define (NodeCollectionManager.Products).
    /// </summary>
    public class ProductInfoCollection
    {
        private List<ProductInfo> _products = new List<ProductInfo>();

        /// <summary>
        /// The products in the order they were added.
        /// </summary>
        public List<ProductInfo> Collection
        {
            get { return _products; }
        }

        public void Add(ProductInfo product)
        {
            _products.Add(product);
        }

        /// <summary>
        /// The product whose node manager has a class name, or null.
        /// </summary>
        public ProductInfo FindProductClassName(string className)
        {
            foreach (ProductInfo product in _products)
            {
                if (product.NodeClassName == className)
                {
                    return product;
                }
            }
            return null;
        }

        /// <summary>
        /// The class name of the product whose node manager has a class ID, or null.
        /// </summary>
        public string GetClassNameFromClassID(ushort classID)
        {
            foreach (ProductInfo product in _products)
            {
                if (product.NodeClassID == classID)
                {
                    return product.NodeClassName;
                }
            }
            return null;
        }
    }
}
