/*
 * Lets a type write its state to XML and read it back.
 */
using System.Xml;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    public interface IXmlSupport
    {

        void ToXml( XmlTextWriter w );

        void FromXml( XmlTextReader r, XmlArgs args );
    }
}
