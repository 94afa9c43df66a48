namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A device placed in the venue.
    /// </summary>
    public interface IVenueDevice
    {
        string Name { get; }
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
