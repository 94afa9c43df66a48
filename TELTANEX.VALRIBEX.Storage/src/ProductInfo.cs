using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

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
        private string _versionString;
        private string _venueViewImage;
        private uint _productDefinitionIndex;
        private ushort[] _secondaryClassIDs = new ushort[0];
        private string[] _secondaryClassNames = new string[0];
        private string[] _treeViewImages = new string[0];
        private Image _toolBoxImage;
        private DeviceContainerType _containerType;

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

        /// <summary>
        /// Version of the plug-in library.
        /// </summary>
        public string VersionString
        {
            get { return _versionString; }
            set { _versionString = value; }
        }

        /// <summary>
        /// Resource name of the product's picture in the venue view.
        /// </summary>
        public string VenueViewImage
        {
            get { return _venueViewImage; }
            set { _venueViewImage = value; }
        }

        /// <summary>
        /// The product's place in the per-product arrays of its plug-in's ProductDefinitionNode.
        /// </summary>
        public uint ProductDefinitionIndex
        {
            get { return _productDefinitionIndex; }
            set { _productDefinitionIndex = value; }
        }

        public ushort[] SecondaryClassIDs
        {
            get { return _secondaryClassIDs; }
            set { _secondaryClassIDs = value; }
        }

        public string[] SecondaryClassNames
        {
            get { return _secondaryClassNames; }
            set { _secondaryClassNames = value; }
        }

        /// <summary>
        /// The tree view picture of each product of the plug-in class (see ProductDefinitionIndex).
        /// </summary>
        public string[] TreeViewImages
        {
            get { return _treeViewImages; }
            set { _treeViewImages = value; }
        }

        /// <summary>
        /// The product's picture in the toolbox.
        /// </summary>
        public Image ToolBoxImage
        {
            get { return _toolBoxImage; }
            set { _toolBoxImage = value; }
        }

        /// <summary>
        /// The kind of container the product's devices stand in.
        /// </summary>
        public DeviceContainerType ContainerType
        {
            get { return _containerType; }
        }

        /// <summary>
        /// Takes the product's own entries from the per-product data read from the cache: its tree
        /// view picture.
        /// </summary>
        public void LoadDeviceInfo()
        {
            if (_productDefinitionIndex < _treeViewImages.Length && !string.IsNullOrEmpty(_treeViewImages[_productDefinitionIndex]))
            {
                _treeViewImage = _treeViewImages[_productDefinitionIndex];
            }
        }

        /// <summary>
        /// Writes the product as a "ProductInfo" element of the plug-in cache, the toolbox picture
        /// as PNG in base 64.
        /// </summary>
        public void ToXml(XmlTextWriter w)
        {
            XElement e = new XElement("ProductInfo",
                new XAttribute("ProductName", _productName ?? ""),
                new XAttribute("NodeClassID", _nodeClassID),
                new XAttribute("NodeClassName", _nodeClassName ?? ""),
                new XAttribute("AssemblyClassName", _assemblyClassName ?? ""),
                new XAttribute("Version", _versionString ?? ""),
                new XAttribute("VenueViewImage", _venueViewImage ?? ""),
                new XAttribute("DllFileName", _dllFileName ?? ""),
                new XAttribute("ProductDefinitionIndex", _productDefinitionIndex),
                new XAttribute("GroupName", _groupName ?? ""),
                new XElement("SecondaryClassIDs", _secondaryClassIDs.Select(id => new XElement("ID", id))),
                new XElement("SecondaryClassNames", _secondaryClassNames.Select(n => new XElement("Name", n))),
                new XElement("TreeViewImages", _treeViewImages.Select(n => new XElement("Image", n))));
            if (_toolBoxImage != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    _toolBoxImage.Save(ms, ImageFormat.Png);
                    e.Add(new XElement("ToolBoxImage", Convert.ToBase64String(ms.ToArray())));
                }
            }
            e.WriteTo(w);
        }

        /// <summary>
        /// Reads a "ProductInfo" element as ToXml writes it.
        /// </summary>
        public void FromXml(XElement e)
        {
            _productName = (string)e.Attribute("ProductName");
            _nodeClassID = (ushort)(int)e.Attribute("NodeClassID");
            _nodeClassName = (string)e.Attribute("NodeClassName");
            _assemblyClassName = (string)e.Attribute("AssemblyClassName");
            _versionString = (string)e.Attribute("Version");
            _venueViewImage = (string)e.Attribute("VenueViewImage");
            _dllFileName = (string)e.Attribute("DllFileName");
            _productDefinitionIndex = (uint)e.Attribute("ProductDefinitionIndex");
            _groupName = (string)e.Attribute("GroupName");
            _secondaryClassIDs = e.Element("SecondaryClassIDs").Elements().Select(x => (ushort)(int)x).ToArray();
            _secondaryClassNames = e.Element("SecondaryClassNames").Elements().Select(x => x.Value).ToArray();
            _treeViewImages = e.Element("TreeViewImages").Elements().Select(x => x.Value).ToArray();
            XElement image = e.Element("ToolBoxImage");
            if (image != null)
            {
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(image.Value)))
                using (Image loaded = Image.FromStream(ms))
                {
                    _toolBoxImage = new Bitmap(loaded);
                }
            }
        }
    }
}
