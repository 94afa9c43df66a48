namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// What the program knows about a product a plug-in defines: its name, the class of its node
    /// manager, and the plug-in class and library that model it.
    /// </summary>
    public class ProductInfo
    {
        private string _productName;
        private ushort _nodeClassID;
        private string _nodeClassName;
        private string _assemblyClassName;
        private string _dllFileName;
        private string _treeViewImage;
        private string _groupName;

        public ProductInfo()
        {
        }

        /// <param name="product">Product name</param>
        /// <param name="classID">Class ID of the product's node manager</param>
        /// <param name="className">Class name of the product's node manager</param>
        public ProductInfo(string product, ushort classID, string className)
        {
            _productName = product;
            _nodeClassID = classID;
            _nodeClassName = className;
        }

        public string ProductName
        {
            get { return _productName; }
        }

        public ushort NodeClassID
        {
            get { return _nodeClassID; }
        }

        public string NodeClassName
        {
            get { return _nodeClassName; }
        }

        /// <summary>
        /// Full name of the plug-in class that models the product.
        /// </summary>
        public string AssemblyClassName
        {
            get { return _assemblyClassName; }
            set { _assemblyClassName = value; }
        }

        /// <summary>
        /// The product family (brand) the product is listed under in menus.
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        /// <summary>
        /// Path of the plug-in library that holds AssemblyClassName.
        /// </summary>
        public string DllFileName
        {
            get { return _dllFileName; }
            set { _dllFileName = value; }
        }

        /// <summary>
        /// Resource name, in the plug-in library, of the picture the device lists show for the
        /// product; null for the common picture.
        /// </summary>
        public string TreeViewImage
        {
            get { return _treeViewImage; }
            set { _treeViewImage = value; }
        }
    }
}
