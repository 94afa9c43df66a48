using System.Xml;

namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    /// <summary>
    /// The scheduler, saved in a venue file.
    /// </summary>
    public interface ISupportSchedulerIO
    {
        void ToXml(XmlTextWriter w);
        void FromXml(XmlTextReader r);
    }
}
