using System.Globalization;
using System.Xml;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A device group that is a physical container with an ID that is unique among containers of
    /// its kind: a "Rack", a "LineArray" or a "GroundStack".
    /// </summary>
    public class ContainerCollection : NodeCollection
    {
        private string _type;
        private ushort _id;

        public ContainerCollection(string path, string type, ushort id)
            : base(path)
        {
            _type = type;
            _id = id;
        }

        public string Type
        {
            get { return _type; }
        }

        public ushort ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Sets up which device channels drive the container's cabinets. No part of the program
        /// models such circuits, so there is nothing to set up.
        /// </summary>
        public void SetupCircuits()
        {
        }

        /// <summary>
        /// Sets up the links between the container's circuits, once every container has its
        /// circuits. As there are no circuits, there is nothing to link.
        /// </summary>
        public void SetupAssociations()
        {
        }

        protected override void WriteAttributes(XmlTextWriter w)
        {
            base.WriteAttributes(w);
            w.WriteAttributeString("Type", _type);
            w.WriteAttributeString("ID", _id.ToString(CultureInfo.InvariantCulture));
        }
    }
}
