using System.Collections.Generic;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// An online device dragged from a device list into the venue: its address, class, name
    /// (a workgroup path) and where it stands in the venue.
    /// </summary>
    public class OnlineDeviceData
    {
        private ushort _address;
        private string _className;
        private string _name;
        private VenueData _venueData;

        public OnlineDeviceData(ushort address, string className, string name, VenueData venueData)
        {
            _address = address;
            _className = className;
            _name = name;
            _venueData = venueData;
        }

        public ushort Address
        {
            get { return _address; }
        }

        public string ClassName
        {
            get { return _className; }
        }

        public string Name
        {
            get { return _name; }
        }

        public VenueData VenueData
        {
            get { return _venueData; }
        }
    }

    /// <summary>
    /// The drag data of online devices dragged into the venue: the list of their
    /// OnlineDeviceData under the format FORMAT.
    /// </summary>
    public class VenueNodeDataObject : DataObject
    {
        public const string FORMAT = "OnlineDevices";

        private List<OnlineDeviceData> _devices = new List<OnlineDeviceData>();

        public VenueNodeDataObject()
        {
            SetData(FORMAT, _devices);
        }

        public void AddDevice(OnlineDeviceData device)
        {
            _devices.Add(device);
        }

        public List<OnlineDeviceData> Devices
        {
            get { return _devices; }
        }
    }
}
