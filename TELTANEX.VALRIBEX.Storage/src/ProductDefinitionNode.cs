using System;
using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Marks a device plug-in class with the products it models, for the cache of plug-ins. The
    /// image arrays may be shorter than the product list (one image for all products); they are
    /// read per product, the last image standing for the products after it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ProductDefinitionNode : Attribute
    {
        private ushort[] _productIDs;
        private string[] _productNames;
        private string _manufacturerText;
        private string[] _prodModelNames;
        private string[] _toolboxIconPath;
        private string[] _onlineIconPath;
        private string[] _embedManufacturerImagePath;

        /// <param name="productIDs">Node class of each product</param>
        /// <param name="productNames">Name of each product</param>
        /// <param name="manufacturerText">The group the products are listed under</param>
        /// <param name="prodModelNames">Name of the model family; the first is the node's class name</param>
        /// <param name="toolboxIconPath">Toolbox image resources, relative to the class's namespace</param>
        /// <param name="onlineIconPath">Venue view image resources</param>
        /// <param name="productImagePath">Product picture resources</param>
        /// <param name="embedManufacturerImagePath">Tree view image resources (full names)</param>
        public ProductDefinitionNode(ushort[] productIDs, string[] productNames, string manufacturerText,
            string[] prodModelNames, string[] toolboxIconPath, string[] onlineIconPath,
            string[] productImagePath, string[] embedManufacturerImagePath)
        {
            _productIDs = productIDs;
            _productNames = productNames;
            _manufacturerText = manufacturerText;
            _prodModelNames = prodModelNames;
            _toolboxIconPath = toolboxIconPath;
            _onlineIconPath = onlineIconPath;
            _embedManufacturerImagePath = embedManufacturerImagePath;
        }

        public string[] Products
        {
            get { return _productNames; }
        }

        public ushort NodeManagerClassID
        {
            get { return _productIDs[0]; }
        }

        public string NodeManagerClassName
        {
            get { return _prodModelNames[0]; }
        }

        /// <summary>
        /// The other node classes the products have, each once.
        /// </summary>
        public ushort[] SecondaryClassIDs
        {
            get
            {
                List<ushort> ids = new List<ushort>();
                foreach (ushort id in _productIDs)
                {
                    if (id != NodeManagerClassID && !ids.Contains(id))
                    {
                        ids.Add(id);
                    }
                }
                return ids.ToArray();
            }
        }

        /// <summary>
        /// The name of the first product of each of SecondaryClassIDs.
        /// </summary>
        public string[] SecondaryClassNames
        {
            get
            {
                ushort[] ids = SecondaryClassIDs;
                string[] names = new string[ids.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    names[i] = _productNames[Array.IndexOf(_productIDs, ids[i])];
                }
                return names;
            }
        }

        public string Group
        {
            get { return _manufacturerText; }
        }

        public string[] ToolBoxImages
        {
            get { return PerProduct(_toolboxIconPath); }
        }

        public string[] SystemViewImages
        {
            get { return PerProduct(_onlineIconPath); }
        }

        public string[] TreeViewImages
        {
            get { return PerProduct(_embedManufacturerImagePath); }
        }

        private string[] PerProduct(string[] images)
        {
            string[] perProduct = new string[_productNames.Length];
            for (int i = 0; i < perProduct.Length; i++)
            {
                perProduct[i] = images.Length == 0 ? "" : images[Math.Min(i, images.Length - 1)];
            }
            return perProduct;
        }
    }
}
