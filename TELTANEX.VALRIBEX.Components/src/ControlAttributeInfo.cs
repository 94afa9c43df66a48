using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// A record of the plug-in cache: a control the toolbox offers, with its name, picture and
    /// place, its class and library, and the attribute that put it in the toolbox (which names
    /// its category).
    /// </summary>
    public class ControlAttributeInfo
    {
        private string _toolboxName;
        private Image _toolboxImage;
        private int _toolboxOrder;
        private string _className;
        private string _dllFileName;
        private string _attributeName;

        public ControlAttributeInfo()
        {
        }

        public ControlAttributeInfo(string toolboxName, Image toolboxImage, int toolboxOrder, Type controlType, Type attributeType)
        {
            _toolboxName = toolboxName;
            _toolboxImage = toolboxImage;
            _toolboxOrder = toolboxOrder;
            _className = controlType.FullName;
            _dllFileName = controlType.Assembly.Location;
            _attributeName = attributeType.Name;
        }

        public string ToolboxName
        {
            get { return _toolboxName; }
        }

        public Image ToolboxImage
        {
            get { return _toolboxImage; }
        }

        public int ToolboxOrder
        {
            get { return _toolboxOrder; }
        }

        /// <summary>
        /// Full name of the control's class.
        /// </summary>
        public string ClassName
        {
            get { return _className; }
        }

        /// <summary>
        /// Path of the library that holds the control.
        /// </summary>
        public string DllFileName
        {
            get { return _dllFileName; }
        }

        /// <summary>
        /// Class name of the toolbox attribute, such as TeltaNexControlAttribute.
        /// </summary>
        public string AttributeName
        {
            get { return _attributeName; }
        }

        /// <summary>
        /// Writes a "ControlAttributeInfo" element, the picture as PNG in base 64.
        /// </summary>
        public void ToXml(XmlTextWriter w)
        {
            XElement e = new XElement("ControlAttributeInfo",
                new XAttribute("ToolboxName", _toolboxName),
                new XAttribute("ToolboxOrder", _toolboxOrder),
                new XAttribute("ClassName", _className),
                new XAttribute("DllFileName", _dllFileName),
                new XAttribute("Attribute", _attributeName));
            using (MemoryStream ms = new MemoryStream())
            {
                _toolboxImage.Save(ms, ImageFormat.Png);
                e.Add(Convert.ToBase64String(ms.ToArray()));
            }
            e.WriteTo(w);
        }

        public void FromXml(XElement element)
        {
            _toolboxName = element.Attribute("ToolboxName").Value;
            _toolboxOrder = (int)element.Attribute("ToolboxOrder");
            _className = element.Attribute("ClassName").Value;
            _dllFileName = element.Attribute("DllFileName").Value;
            _attributeName = element.Attribute("Attribute").Value;
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(element.Value)))
            using (Image image = Image.FromStream(ms))
            {
                _toolboxImage = new Bitmap(image);
            }
        }
    }
}
