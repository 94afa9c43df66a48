using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A user of the program: the panel the user starts on, and the devices the user is kept out
    /// of. A new user has no startup panel and may use every device.
    /// </summary>
    public class SAUser
    {
        private string _startupPanel = "";
        private bool _isStartUpPanelHome;
        private List<ushort> _deniedDevices = new List<ushort>();

        /// <summary>
        /// The id (FormId text) of the panel shown when the user logs in; "" for none.
        /// </summary>
        public string StartupPanel
        {
            get { return _startupPanel; }
            set { _startupPanel = (value != null) ? value : ""; }
        }

        /// <summary>
        /// True when "home" takes the user to the startup panel rather than to the top of the
        /// venue.
        /// </summary>
        public bool IsStartUpPanelHome
        {
            get { return _isStartUpPanelHome; }
            set { _isStartUpPanelHome = value; }
        }

        /// <summary>
        /// True when the user may use the device with this address.
        /// </summary>
        public bool HasDeviceAccess(ushort deviceAddress)
        {
            lock (_deniedDevices)
            {
                return !_deniedDevices.Contains(deviceAddress);
            }
        }

        /// <summary>
        /// Lets the user use the device with this address, or keeps the user out of it.
        /// </summary>
        public void SetDeviceAccess(ushort deviceAddress, bool allowed)
        {
            lock (_deniedDevices)
            {
                _deniedDevices.Remove(deviceAddress);
                if (!allowed)
                {
                    _deniedDevices.Add(deviceAddress);
                }
            }
        }
    }
}
