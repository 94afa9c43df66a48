using System.Drawing;
using System.Xml;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A device placed in the venue.
    /// </summary>
    public interface IVenueDevice
    {
        string Name { get; }

        /// <summary>
        /// Where the device is shown in the venue view.
        /// </summary>
        Point LocationHint { get; set; }

        /// <summary>
        /// Writes the device for a venue file.
        /// </summary>
        void ToXml(XmlTextWriter w);
    }

    /// <summary>
    /// A venue device that knows where it stands in the venue.
    /// </summary>
    public interface IHaveVenueData
    {
        VenueData VenueData { get; }
    }

    /// <summary>
    /// A venue device that knows the kind of container it stands in.
    /// </summary>
    public interface IDeviceInfo
    {
        DeviceContainerType ContainerType { get; set; }
    }

    /// <summary>
    /// Something shown in the venue view.
    /// </summary>
    public interface IVenueItem
    {
    }

    /// <summary>
    /// Identifies where a venue item is placed.
    /// </summary>
    public interface IVenueElementKey
    {
    }
}
