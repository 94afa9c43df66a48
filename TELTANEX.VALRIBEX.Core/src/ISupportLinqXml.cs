using System.Xml;
using System.Xml.Linq;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// Something saved in the venue file as one XML element, written either to a writer or as an
    /// element, and read back from an element.
    /// </summary>
    public interface ISupportLinqXml
    {
        void ToXml(XmlTextWriter writer);
        XElement ToXml();
        void FromXml(XElement element);
    }
}
