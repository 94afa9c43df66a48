namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A device read from a venue file, with the group path and venue data it is to be added to
    /// the venue with.
    /// </summary>
    public class DeviceDataForLoading
    {
        private IVenueDevice _device;
        private string _path;
        private VenueData _venueData;

        public DeviceDataForLoading(IVenueDevice device, string path, VenueData venueData)
        {
            _device = device;
            _path = path;
            _venueData = venueData;
        }

        public IVenueDevice Device
        {
            get { return _device; }
        }

        public string Path
        {
            get { return _path; }
        }

        public VenueData VenueData
        {
            get { return _venueData; }
        }
    }
}
