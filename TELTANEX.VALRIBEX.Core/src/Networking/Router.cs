using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Networking
{
    public delegate void FrameReceivedHandler(IQFRAME frame);

    /// <summary>
    /// Carries messages between this program and the devices over UDP: every message goes as
    /// one datagram to the device network's address and port, and every datagram that comes
    /// back is handed on as a frame to the FrameReceived listeners, on the receiving thread.
    /// The address and port are the program's settings DeviceNetworkAddress and
    /// DeviceNetworkPort (see ConfiguredDeviceEndPoint).
    /// </summary>
    public class Router : IDisposable
    {
        /// <summary>
        /// netType of an Ethernet interface.
        /// </summary>
        public const byte NET_TYPE_TCP = 1;
        /// <summary>
        /// netType of an Ethernet AVB interface.
        /// </summary>
        public const byte NET_TYPE_ETHERNET_AVB = 7;

        public const string DEFAULT_DEVICE_ADDRESS = "127.0.0.1";
        public const int DEFAULT_DEVICE_PORT = 51000;

        private static Router _globalNetwork;

        private readonly IPEndPoint _deviceEndPoint;
        private readonly UdpClient _client;
        private readonly RouterSessions _sessions = new RouterSessions();
        private Thread _receiveThread;
        private volatile bool _running;

        public event FrameReceivedHandler FrameReceived;

        /// <param name="deviceEndPoint">Where the devices are reached</param>
        public Router(IPEndPoint deviceEndPoint)
        {
            _deviceEndPoint = deviceEndPoint;
            _client = new UdpClient(new IPEndPoint(deviceEndPoint.Address.AddressFamily == AddressFamily.InterNetworkV6
                ? IPAddress.IPv6Any : IPAddress.Any, 0));
        }

        /// <summary>
        /// The program's network, or null while it runs without one.
        /// </summary>
        public static Router GlobalNetwork
        {
            get { return _globalNetwork; }
            set { _globalNetwork = value; }
        }

        /// <summary>
        /// The address and port of the device network from the program's configuration file
        /// (appSettings DeviceNetworkAddress and DeviceNetworkPort); this machine, 127.0.0.1, and
        /// port 51000 where they are not set.
        /// </summary>
        public static IPEndPoint ConfiguredDeviceEndPoint
        {
            get
            {
                string address = ConfigurationManager.AppSettings["DeviceNetworkAddress"];
                string port = ConfigurationManager.AppSettings["DeviceNetworkPort"];
                return new IPEndPoint(IPAddress.Parse(string.IsNullOrEmpty(address) ? DEFAULT_DEVICE_ADDRESS : address),
                    string.IsNullOrEmpty(port) ? DEFAULT_DEVICE_PORT : int.Parse(port, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// True when no other copy of the program runs: the first copy creates and holds the
        /// named mutex, which the others then find.
        /// </summary>
        public static bool FirstSARunning(string mutexName, out Mutex mutex)
        {
            bool createdNew;
            mutex = new Mutex(true, mutexName, out createdNew);
            return createdNew;
        }

        public IPEndPoint DeviceEndPoint
        {
            get { return _deviceEndPoint; }
        }

        /// <summary>
        /// The address and port this program sends from and receives on.
        /// </summary>
        public IPEndPoint LocalEndPoint
        {
            get { return (IPEndPoint)_client.Client.LocalEndPoint; }
        }

        /// <summary>
        /// The devices heard from, each with a session number.
        /// </summary>
        public RouterSessions Sessions
        {
            get { return _sessions; }
        }

        /// <summary>
        /// Starts receiving, on a background thread.
        /// </summary>
        public void Start()
        {
            if (_running)
            {
                return;
            }
            _running = true;
            _receiveThread = new Thread(ReceiveLoop);
            _receiveThread.IsBackground = true;
            _receiveThread.Name = "Router receive";
            _receiveThread.Start();
        }

        public void Send(IQFRAME frame)
        {
            byte[] data = frame.ToByteArray();
            try
            {
                _client.Send(data, data.Length, _deviceEndPoint);
            }
            catch (SocketException x)
            {
                TeltaNexLog.Log(0, logType.Error, logCategory.HardwareNetwork, logPriority.Medium, DateTime.Now, "Router.Send", x.Message);
            }
        }

        private void ReceiveLoop()
        {
            while (_running)
            {
                IQFRAME frame;
                try
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    frame = ReceiveFrame(_client, ref from);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                if (frame == null)
                {
                    continue;
                }
                if (frame.Header.Src.node != IQNetHeader.BROADCAST_NODE)
                {
                    _sessions.GetLocalSessionNo(frame.Header.Src.node, true);
                }
                try
                {
                    FrameReceivedHandler handler = FrameReceived;
                    if (handler != null)
                    {
                        handler(frame);
                    }
                }
                catch (Exception x)
                {
                    TeltaNexLog.Log(x, "Router: handling " + frame.Header.MessageType);
                }
            }
        }

        /// <summary>
        /// Waits for the next datagram on a socket and reads it as a frame: null when it is no
        /// frame, or when the other side is gone (an ICMP error; the socket stays usable). Throws
        /// ObjectDisposedException once the socket is closed.
        /// </summary>
        public static IQFRAME ReceiveFrame(UdpClient client, ref IPEndPoint from)
        {
            try
            {
                return IQFRAME.FromByteArray(client.Receive(ref from));
            }
            catch (SocketException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public void Dispose()
        {
            _running = false;
            _client.Close();
        }
    }

    /// <summary>
    /// The devices this program talks to, each with a session number from 1 up, given when the
    /// device is first heard from and dropped when it goes away.
    /// </summary>
    public class RouterSessions
    {
        private readonly Dictionary<ushort, int> _sessions = new Dictionary<ushort, int>();
        private int _lastSessionNo;

        /// <summary>
        /// The session number of a device; 0 when there is none and open is false, else a new one.
        /// </summary>
        public int GetLocalSessionNo(ushort node, bool open)
        {
            lock (_sessions)
            {
                int sessionNo;
                if (!_sessions.TryGetValue(node, out sessionNo) && open)
                {
                    sessionNo = ++_lastSessionNo;
                    _sessions.Add(node, sessionNo);
                }
                return sessionNo;
            }
        }

        public void Close(ushort node)
        {
            lock (_sessions)
            {
                _sessions.Remove(node);
            }
        }
    }
}
