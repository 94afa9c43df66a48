using System.Xml;
using System.Xml.Linq;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The venue's tree of composite groupings (groups of devices controlled as one), as the venue
    /// file keeps it. No part of this program builds groupings; a venue's tree is kept as read and
    /// written back unchanged.
    /// </summary>
    public class Composite
    {
        private static XElement _tree = new XElement("CompositeTree");

        /// <summary>
        /// Writes the "CompositeTree" element.
        /// </summary>
        public static void WriteCompositeTree(XmlTextWriter writer)
        {
            _tree.WriteTo(writer);
        }

        /// <summary>
        /// Takes the "CompositeTree" element of a venue file; null leaves an empty tree.
        /// </summary>
        public static void ReadCompositeTree(XElement tree)
        {
            _tree = tree == null ? new XElement("CompositeTree") : new XElement(tree);
        }

        public static class XmlHelper
        {
            /// <summary>
            /// Called once the tree and the band mapping are read. The tree is kept as read, so
            /// nothing is left to tie up.
            /// </summary>
            public static void PostLoadCleanup()
            {
            }
        }
    }
}
