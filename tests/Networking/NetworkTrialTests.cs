/*
 * Runs the program's UDP networking end to end against a separate DeviceStandIn.exe process on a
 * free loopback port. The process is given two devices, and the network wizard is pumped until
 * both appear. A gain and a sensor state variable are then built by hand under device 1 and bound
 * to a vertical slider and a meter on a hosted panel. The test checks that a fader drag comes back
 * from the process as the fader's position, and that the meter receives repeated level updates.
 * The finally block resets the shared NodeCollectionManager singleton and ends the child process,
 * so later tests start empty.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Networking
{
    /// <summary>
    /// The stand-in as a user starts it from README, in its own process, and the program's
    /// device list and a panel's fader and meter used on one of its devices.
    /// </summary>
    [TestFixture]
    public class NetworkTrialTests
    {
        /// <summary>
        /// Binding to port 0 makes the OS pick an unused loopback port; the port is read from the
        /// bound endpoint and the socket is released on dispose so the child process can bind it.
        /// </summary>
        private static int FreeUdpPort()
        {
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
        }

        /// <summary>
        /// Builds a float dB state variable with the given range, starts it at its minimum and
        /// registers it on the object so lookups by ID find it. For example, AddSv(output, 1, -80,
        /// 10) gives a gain at -80. The ID goes to the constructor and is also set through the
        /// property.
        /// </summary>
        private static StateVariable AddSv(Object obj, ushort id, double min, double max)
        {
            StateVariable sv = new StateVariable(id, obj);
            sv.ID = id;
            sv.DataType = eSvValueTypes.SV_DT_FLOAT;
            sv.Min = min;
            sv.Max = max;
            sv.UnitType = eSvUnits.DB;
            sv.Value = (float)min;
            obj.StateVariables.Add(sv);
            return sv;
        }

        [Test]
        public void AFaderMovesTheStandInsValueAndAMeterShowsItsLevels()
        {
            int port = FreeUdpPort();
            // The executable path is quoted and run through mono. Each --device argument is one
            // quoted entry of four comma-separated fields, and the doubled backslash is C#
            // escaping, so the process receives a single backslash.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "DeviceStandIn.exe")
                + "\" --port " + port + " --device \"1,143,Crown XTi 2.0,Stage\\Left\" --device \"2,143,Crown XTi 2.0,Stage\\Right\"");
            start.UseShellExecute = false;
            // Standard input is kept open because the finally block writes an empty line to it
            // before waiting for the process to exit.
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            Process standIn = Process.Start(start);
            // Its report of each message is read and dropped, so the pipe never fills.
            standIn.OutputDataReceived += delegate { };
            standIn.BeginOutputReadLine();
            // The discovery manager is installed on the singleton before networking starts, so the
            // nodes it finds land in NodeCollectionManager; the finally block detaches and clears
            // both.
            DiscoveryManager dm = new DiscoveryManager();
            dm.NetworkPrefs = new TestPreferences();
            NodeCollectionManager.Instance.DiscoveryManager = dm;
            try
            {
                dm.StartNetworking(new IPEndPoint(IPAddress.Loopback, port));
                using (NetworkWizardForm wizard = new NetworkWizardForm(dm))
                {
                    wizard.Show();
                    // Waits for both the wizard list to show two entries and node 1 to be
                    // registered, since the model built below hangs off node 1.
                    NetworkFormsTests.Pump(() => wizard.lvDevices.Items.Count == 2 && NodeCollectionManager.Instance.GetNodeByAddress(1) != null);

                    // The device's model: an output with a gain and a level meter.
                    Node node = NodeCollectionManager.Instance.GetNodeByAddress(1);
                    NodeManager nm = new NodeManager(1, node);
                    node.VirtualDevices.Add(nm);
                    Object output = new Object(10, 0x010203, nm);
                    nm.Objects.Add(output);
                    StateVariable gain = AddSv(output, 1, -80, 10);
                    StateVariable level = AddSv(output, 2, -60, 0);
                    // Only the level is marked as a sensor; the meter below subscribes to it
                    // explicitly.
                    level.IsSensor = true;

                    TeltaNexSliderV fader = new TeltaNexSliderV();
                    fader.SeeFocus = false;
                    // Binds the fader to SV 1 (the gain) on the output's address; the meter below
                    // uses SV 2 the same way.
                    fader.StateVariableItems = new StateVariableItem[] { new StateVariableItem(output.IQAddress, 1, 0) };
                    fader.Attach();
                    TeltaNexGradMeter meter = new TeltaNexGradMeter();
                    meter.StateVariableItems = new StateVariableItem[] { new StateVariableItem(output.IQAddress, 2, 0) };
                    meter.Attach();
                    using (System.Windows.Forms.Form panel = ControlHost.Show(fader, meter))
                    {
                        // The panel form becomes NodeCollectionManager's Synchronizer while the
                        // controls are live; it is set back to null first in the finally block.
                        NodeCollectionManager.Synchronizer = panel;

                        // Dragging the fader from the bottom (-80 dB) to the top sets 10 dB on the
                        // device; the value read back from the device puts the fader there again.
                        ControlHost.Mouse(fader, "OnMouseDown", 20, 135);
                        ControlHost.Mouse(fader, "OnMouseMove", 20, 15);
                        ControlHost.Mouse(fader, "OnMouseUp", 20, 15);
                        // Resetting the local gain to -80 and firing a PersistentRead puts the
                        // fader back at the bottom (0). The later 1.0 can therefore only come from
                        // the device's reply, not from the drag itself.
                        gain.Value = -80f;
                        gain.FireChangeNotification(this, eSvChangeType.PersistentRead);
                        Assert.AreEqual(0.0, fader.RelativePos, 1e-6);
                        // A subscribe-all to node 1 makes the device report its values; the fader
                        // reaching 1.0 (top) shows the device stored the 10 dB set by the drag.
                        dm.Messaging.SendSvSubscribeAll(dm.Messaging.MyAddress, 1, 0, false, node.IQAddress, dm.Messaging.MyAddress, 0);
                        NetworkFormsTests.Pump(() => fader.RelativePos == 1.0);

                        // The meter subscribes as a device model does when it attaches a sensor.
                        SUBSCRIBE_DATA s = new SUBSCRIBE_DATA();
                        s.SubscriberAddr = dm.Messaging.MyAddress;
                        s.SubscriberID = 2;
                        s.SubscribeeID = 2;
                        s.Rate = 50;
                        dm.Messaging.SendMultiSvSubscribe(new SUBSCRIBE_DATA[] { s }, output.IQAddress);
                        // The first wait needs a reading above the meter's -60 minimum. The second
                        // needs any later different reading, which shows updates keep arriving
                        // after the first reply.
                        NetworkFormsTests.Pump(() => meter.Value > -60);
                        double first = meter.Value;
                        NetworkFormsTests.Pump(() => meter.Value != first);
                    }
                }
            }
            finally
            {
                // Teardown order: the synchronizer is cleared, networking stops, and the singleton
                // is detached and emptied so no nodes leak into other tests. An empty line then
                // goes to the child, which gets 5000 ms to exit before it is killed.
                NodeCollectionManager.Synchronizer = null;
                dm.StopNetworking();
                NodeCollectionManager.Instance.DiscoveryManager = null;
                NodeCollectionManager.Instance.Clear();
                standIn.StandardInput.WriteLine();
                if (!standIn.WaitForExit(5000))
                {
                    standIn.Kill();
                }
            }
        }
    }
}
