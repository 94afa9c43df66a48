using System;
using System.Globalization;
using System.Xml;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// What kind of container a device stands in within the venue.
    /// </summary>
    public enum DeviceContainerType : byte
    {
        None = 0,
        GroundStack,
        Array,
        Multizone,
    }

    /// <summary>
    /// Where a device stands in the venue: the kind of container and the container's GUID, which
    /// the devices of one container share.
    /// </summary>
    public class VenueData
    {
        private DeviceContainerType _containerType;
        private Guid _containerGuid = Guid.Empty;
        private ushort _containerId;
        private string _room = string.Empty;

        public DeviceContainerType ContainerType
        {
            get { return _containerType; }
            set { _containerType = value; }
        }

        public Guid ContainerGuid
        {
            get { return _containerGuid; }
            set { _containerGuid = value; }
        }

        /// <summary>
        /// The ID of the rack, array or ground stack the device stands in.
        /// </summary>
        public ushort ContainerId
        {
            get { return _containerId; }
            set { _containerId = value; }
        }

        /// <summary>
        /// The room the device is in; empty for none.
        /// </summary>
        public string Room
        {
            get { return _room; }
            set { _room = value; }
        }

        /// <summary>
        /// Writes a "VenueData" element.
        /// </summary>
        public void ToXml(XmlTextWriter w)
        {
            w.WriteStartElement("VenueData");
            w.WriteAttributeString("ContainerType", _containerType.ToString());
            w.WriteAttributeString("ContainerGuid", _containerGuid.ToString());
            w.WriteAttributeString("ContainerId", _containerId.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("Room", _room);
            w.WriteEndElement();
        }

        /// <summary>
        /// Reads the "VenueData" element the reader is on and moves the reader past it.
        /// </summary>
        public void FromXml(XmlTextReader r)
        {
            _containerType = (DeviceContainerType)Enum.Parse(typeof(DeviceContainerType), r.GetAttribute("ContainerType"));
            _containerGuid = new Guid(r.GetAttribute("ContainerGuid"));
            _containerId = ushort.Parse(r.GetAttribute("ContainerId"), CultureInfo.InvariantCulture);
            _room = r.GetAttribute("Room") ?? string.Empty;
            r.Skip();
        }
    }
}
