using System.Net;

namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The settings of one network interface of a device. netType says which kind it is
    /// (Router.NET_TYPE_*). Written as netType followed by the settings of that kind.
    /// </summary>
    public class NetworkInfo
    {
        public byte netType;

        public NetworkInfo(byte netType)
        {
            this.netType = netType;
        }

        public virtual void Write(IQWriter w)
        {
            w.Write(netType);
        }

        /// <summary>
        /// Reads an interface's settings as the class its netType names.
        /// </summary>
        public static NetworkInfo Read(IQReader r)
        {
            byte type = r.ReadByte();
            if (type != Router.NET_TYPE_TCP && type != Router.NET_TYPE_ETHERNET_AVB)
            {
                return new NetworkInfo(type);
            }
            byte[] mac = r.ReadBlock();
            bool dhcp = r.ReadBool();
            IPAddress ip = r.ReadIPAddress();
            IPAddress mask = r.ReadIPAddress();
            IPAddress gateway = r.ReadIPAddress();
            if (type == Router.NET_TYPE_TCP)
            {
                return new TCPIPNetworkInfo(mac, dhcp, ip, mask, gateway);
            }
            return new AVBNetworkInfo(mac, dhcp, ip, mask, gateway, r.ReadUInt16());
        }
    }

    /// <summary>
    /// An Ethernet interface: MAC address, whether it takes its address from DHCP, address,
    /// subnet mask and gateway.
    /// </summary>
    public class TCPIPNetworkInfo : NetworkInfo
    {
        private byte[] _macAddr;
        private bool _useDHCP;
        private IPAddress _ipAddr;
        private IPAddress _subnetMask;
        private IPAddress _gateway;

        public TCPIPNetworkInfo(byte[] macAddr, bool useDHCP, IPAddress ipAddr, IPAddress subnetMask, IPAddress gateway)
            : this(Router.NET_TYPE_TCP, macAddr, useDHCP, ipAddr, subnetMask, gateway)
        {
        }

        protected TCPIPNetworkInfo(byte netType, byte[] macAddr, bool useDHCP, IPAddress ipAddr, IPAddress subnetMask, IPAddress gateway)
            : base(netType)
        {
            _macAddr = macAddr ?? new byte[6];
            _useDHCP = useDHCP;
            _ipAddr = ipAddr ?? IPAddress.Any;
            _subnetMask = subnetMask ?? IPAddress.Any;
            _gateway = gateway ?? IPAddress.Any;
        }

        public byte[] MacAddr
        {
            get { return _macAddr; }
        }

        public bool UseDHCP
        {
            get { return _useDHCP; }
        }

        public IPAddress IPAddr
        {
            get { return _ipAddr; }
        }

        public IPAddress SubnetMask
        {
            get { return _subnetMask; }
        }

        public IPAddress Gateway
        {
            get { return _gateway; }
        }

        public override void Write(IQWriter w)
        {
            base.Write(w);
            w.WriteBlock(_macAddr);
            w.Write(_useDHCP);
            w.Write(_ipAddr);
            w.Write(_subnetMask);
            w.Write(_gateway);
        }
    }

    /// <summary>
    /// An Ethernet AVB interface: the Ethernet settings and one more value the device keeps for
    /// it, passed on as it is.
    /// </summary>
    public class AVBNetworkInfo : TCPIPNetworkInfo
    {
        private ushort _avbValue;

        public AVBNetworkInfo(byte[] macAddr, bool useDHCP, IPAddress ipAddr, IPAddress subnetMask, IPAddress gateway, ushort avbValue)
            : base(Router.NET_TYPE_ETHERNET_AVB, macAddr, useDHCP, ipAddr, subnetMask, gateway)
        {
            _avbValue = avbValue;
        }

        public override void Write(IQWriter w)
        {
            base.Write(w);
            w.Write(_avbValue);
        }
    }

    /// <summary>
    /// One interface in a device's answer to SendGetNetworkInfoRequest.
    /// </summary>
    public class NetworkInfoInterfaceData : M_IQMESSAGE
    {
        private NetworkInfo _netInfo;

        public NetworkInfoInterfaceData(NetworkInfo netInfo)
        {
            _netInfo = netInfo;
        }

        public NetworkInfo NetInfo
        {
            get { return _netInfo; }
        }

        public override byte[] ToByteArray()
        {
            IQWriter w = new IQWriter();
            _netInfo.Write(w);
            return w.ToArray();
        }

        public override void FromByteArray(byte[] data)
        {
            _netInfo = NetworkInfo.Read(new IQReader(data));
        }
    }
}
