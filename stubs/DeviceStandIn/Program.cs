// Stand-in: the device stand-in program. It plays devices on loopback for the program to find and
// use; see README.md for how to start it.
using System;
using System.Globalization;
using System.Net;
using System.Threading;
using TELTANEX.VALRIBEX.Networking;

namespace DeviceStandIn
{
    /// <summary>
    /// DeviceStandIn [--address A] [--port P] [--version V] [--device ADDRESS,CLASSID,CLASSNAME[,NAME]]...
    /// Listens on A:P (127.0.0.1 and 51000 unless given, the program's default device network)
    /// and plays the devices given, each with software version V (1.0.0 unless given); without
    /// --device it plays two devices of class 143 "XTi 2 Series" at addresses 1 and 2. Runs
    /// until Enter is pressed or stdin ends.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string address = Router.DEFAULT_DEVICE_ADDRESS;
            int port = Router.DEFAULT_DEVICE_PORT;
            string version = "1.0.0";
            System.Collections.Generic.List<string> devices = new System.Collections.Generic.List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--address": address = args[i + 1]; break;
                    case "--port": port = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                    case "--version": version = args[i + 1]; break;
                    case "--device": devices.Add(args[i + 1]); break;
                    default:
                        Console.Error.WriteLine("Unknown option " + args[i]);
                        return 2;
                }
            }
            if (devices.Count == 0)
            {
                devices.Add("1,143,XTi 2 Series");
                devices.Add("2,143,XTi 2 Series");
            }

            using (StandInNetwork network = new StandInNetwork(new IPEndPoint(IPAddress.Parse(address), port)))
            {
                foreach (string d in devices)
                {
                    string[] parts = d.Split(',');
                    string name = parts.Length > 3 ? parts[3] : parts[2] + " " + parts[0];
                    network.AddDevice(ushort.Parse(parts[0], CultureInfo.InvariantCulture),
                        ushort.Parse(parts[1], CultureInfo.InvariantCulture), parts[2], name, version);
                    Console.WriteLine("Device {0}: {1} \"{2}\"", parts[0], parts[2], name);
                }
                network.Start();
                Console.WriteLine("Listening on {0}:{1}; Enter stops.", network.LocalAddress, network.Port);
                if (Console.ReadLine() == null)
                {
                    // No console input (started in the background): run until killed.
                    Thread.Sleep(Timeout.Infinite);
                }
            }
            return 0;
        }
    }
}
