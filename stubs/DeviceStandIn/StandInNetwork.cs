// Stand-in: the network side of the device stand-in program, one UDP port for all its devices.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TELTANEX.VALRIBEX.Networking;

namespace DeviceStandIn
{
    /// <summary>
    /// Receives the program's messages on one UDP port and hands each to the device it is
    /// addressed to (to every device for node 0xFFFF); answers go back to the sender. Meter
    /// subscribers are served every METER_TICK milliseconds.
    /// </summary>
    public class StandInNetwork : IDisposable
    {
        public const int METER_TICK = 25;

        private readonly UdpClient _client;
        private readonly List<StandInDevice> _devices = new List<StandInDevice>();
        private readonly Random _random = new Random();
        private Thread _receiveThread;
        private Timer _meterTimer;

        public StandInNetwork(IPEndPoint endPoint)
        {
            _client = new UdpClient(endPoint);
            // A device coming online gets its attribute requests in one burst (278 for an XTi 2),
            // more than the system's default receive buffer holds.
            _client.Client.ReceiveBufferSize = 1 << 20;
        }

        public IPAddress LocalAddress
        {
            get { return ((IPEndPoint)_client.Client.LocalEndPoint).Address; }
        }

        public int Port
        {
            get { return ((IPEndPoint)_client.Client.LocalEndPoint).Port; }
        }

        public List<StandInDevice> Devices
        {
            get { return _devices; }
        }

        public StandInDevice AddDevice(ushort address, ushort classID, string className, string name, string softwareVersion)
        {
            StandInDevice device = new StandInDevice(this, address, classID, className, name, softwareVersion);
            lock (_devices)
            {
                _devices.Add(device);
            }
            return device;
        }

        public void Start()
        {
            _receiveThread = new Thread(ReceiveLoop);
            _receiveThread.IsBackground = true;
            _receiveThread.Start();
            _meterTimer = new Timer(delegate { foreach (StandInDevice d in DeviceList()) d.SendMeters(DateTime.Now); }, null, METER_TICK, METER_TICK);
        }

        private StandInDevice[] DeviceList()
        {
            lock (_devices)
            {
                return _devices.ToArray();
            }
        }

        public void Send(IPEndPoint to, IQFRAME frame)
        {
            byte[] data = frame.ToByteArray();
            try
            {
                _client.Send(data, data.Length, to);
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// A node address for a device that no other device here has: at random, or the lowest.
        /// </summary>
        public ushort FreeAddress(StandInDevice device, eSvAddressingMode mode)
        {
            List<ushort> used = new List<ushort>();
            foreach (StandInDevice d in DeviceList())
            {
                if (d != device)
                {
                    used.Add(d.Address);
                }
            }
            ushort address = 1;
            while (used.Contains(address))
            {
                address++;
            }
            if (mode == eSvAddressingMode.SA_ADDR_RANDOM)
            {
                do
                {
                    address = (ushort)_random.Next(1, IQNetHeader.BROADCAST_NODE);
                }
                while (used.Contains(address));
            }
            return address;
        }

        private void ReceiveLoop()
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                IQFRAME frame;
                try
                {
                    frame = Router.ReceiveFrame(_client, ref from);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                if (frame == null)
                {
                    continue;
                }
                foreach (StandInDevice d in DeviceList())
                {
                    if (frame.Header.Dest.node == IQNetHeader.BROADCAST_NODE || frame.Header.Dest.node == d.Address)
                    {
                        try
                        {
                            d.Handle(frame, from);
                        }
                        catch (ArgumentException x)
                        {
                            Console.WriteLine("{0}: bad {1}: {2}", d.Address, frame.Header.MessageType, x.Message);
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            if (_meterTimer != null)
            {
                _meterTimer.Dispose();
            }
            _client.Close();
        }
    }
}
