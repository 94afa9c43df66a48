using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// Finds the devices on the network and keeps the network settings.
    /// </summary>
    public class DiscoveryManager
    {
        private INetworkPreferences _networkPrefs;

        /// <summary>
        /// The network settings the host program keeps.
        /// </summary>
        public INetworkPreferences NetworkPrefs
        {
            get { return _networkPrefs; }
            set { _networkPrefs = value; }
        }
    }
}
