/*
 * Holds the result of a DHCP exchange as three values fixed in the constructor: the assigned IP
 * address, its subnet and the lease length, each exposed read-only.
 */
using System;
using System.Net;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// Bread and butter of a DHCP response
    /// </summary>
    public class DHCPInfo
    {
        IPAddress _address;
        IPAddress _subnet;
        TimeSpan _lease;

        public IPAddress Address { get { return _address; } }
        public IPAddress Subnet { get { return _subnet; } }
        public TimeSpan Lease { get { return _lease; } }

        public DHCPInfo(IPAddress address, IPAddress subnet, TimeSpan lease)
        {
            _address = address;
            _subnet = subnet;
            _lease = lease;
        }
    }
}
