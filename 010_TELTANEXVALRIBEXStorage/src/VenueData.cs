using System;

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
    }
}
