/*
 * Holds a venue device together with a path string and its venue data as one value; the
 * constructor just stores the three arguments.
 */
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    public struct DeviceConflictData
    {
        public IVenueDevice device;
        public string Path;
        public VenueData VenueData;

        public DeviceConflictData(IVenueDevice d, string p, VenueData vData)
        {
            this.device = d;
            this.Path = p;
            this.VenueData = vData;
        }
    }
}
