using System.Net.NetworkInformation;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// This is simply a wrapper for the NetworkInterface and UnicastIpAddressInformation classes that
    /// .NET provides. But by putting them into a single object we can hold them as a pair.
    /// </summary>
    public class NicProperties
    {
        /// <summary>
        /// Adapter and address are kept as given; either may be null.
        /// </summary>
        NetworkInterface _adapter;
        UnicastIPAddressInformation _uniCast;

        public NetworkInterface Adapter { get { return _adapter; } }
        public UnicastIPAddressInformation UniCast { get { return _uniCast; } }

        /// <summary>
        /// Constructor for NicProperties
        /// </summary>
        /// <param name="adapter">NetworkInterface to hold</param>
        /// <param name="uniCast">UnicastIPAddressinformation to hold</param>
        public NicProperties(NetworkInterface adapter, UnicastIPAddressInformation uniCast)
        {
            _adapter = adapter;
            _uniCast = uniCast;
        }
    }
}
