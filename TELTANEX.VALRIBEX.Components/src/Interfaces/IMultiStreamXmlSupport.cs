using System.Xml;

namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    /// <summary>
    /// Something saved in a venue file as several sections, one XML stream each.
    /// </summary>
    public interface IMultiStreamXmlSupport
    {
        int XmlStreamCount();

        /// <summary>
        /// Writes the stream with an index.
        /// </summary>
        void ToXml(int index, XmlTextWriter w);

        /// <summary>
        /// Reads one of the streams ToXml wrote.
        /// </summary>
        void FromXml(XmlTextReader r);
    }
}
