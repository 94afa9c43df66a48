using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Networking;
using Amp = PrineRio.PrineRio;

namespace TELTANEX.VALRIBEX.Tests.Plugins
{
    /// <summary>
    /// An amplifier of the venue whose device (played by the device stand-in) is found on the
    /// network.
    /// </summary>
    [TestFixture]
    public class PluginOnlineTests : PluginTests
    {
        internal static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.IsTrue(DateTime.Now < end, "Timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs a test against the device stand-in (started by the test) with the program's
        /// discovery on the venue, which adds found devices to it or not.
        /// </summary>
        internal static void WithStandIn(bool autoPopulate, Action<StandInNetwork, DiscoveryManager> test)
        {
            StandInNetwork standIn = new StandInNetwork(new IPEndPoint(IPAddress.Loopback, 0));
            DiscoveryManager dm = new DiscoveryManager();
            TestPreferences preferences = new TestPreferences();
            preferences.VenueView_AutoPopulateOnDisco = autoPopulate;
            dm.NetworkPrefs = preferences;
            NodeCollectionManager.Instance.DiscoveryManager = dm;
            try
            {
                test(standIn, dm);
            }
            finally
            {
                NodeCollectionManager.Synchronizer = null;
                dm.StopNetworking();
                NodeCollectionManager.Instance.DiscoveryManager = null;
                standIn.Dispose();
            }
        }

        // The device gets the values set offline, and the meters of the amplifier's window are
        // subscribed and move with the device.
        [Test]
        public void AnXTi2OfTheVenueGoesOnline()
        {
            WithStandIn(false, delegate(StandInNetwork standIn, DiscoveryManager dm)
            {
                dm.StartNetworking(new IPEndPoint(IPAddress.Loopback, standIn.Port));
                Amp amp = Make<Amp>(21);
                amp.objDelay[1].StateVariables[1].Value = 12.5f;
                Form product = amp.FormFactory(new FormId(21, 0, 0), FormTypes.CrownProductDefault).Form;
                product.Show();
                NodeCollectionManager.Synchronizer = product;
                StandInDevice device = standIn.AddDevice(21, 143, amp.ClassName, "Stage\\Left", "1.0.0");
                standIn.Start();

                WaitFor(() => amp.Online);
                WaitFor(() => 12.5f.Equals(device.GetValue(amp.objDelay[1].IQAddress, 1)));
                WaitFor(() => !(-60f).Equals(amp.objAmpMonitor[0].StateVariables[2].Value));
            });
        }

        // A device of the venue made before networking starts (a venue opened first, or -demo)
        // opens its window; once networking starts, the window's meter subscriptions reach the
        // device.
        [Test]
        public void AWindowOpensOnADeviceMadeBeforeNetworkingStarts()
        {
            WithStandIn(false, delegate(StandInNetwork standIn, DiscoveryManager dm)
            {
                Amp amp = Make<Amp>(22);
                Form product = amp.FormFactory(new FormId(22, 0, 0), FormTypes.CrownProductDefault).Form;
                product.Show();
                NodeCollectionManager.Synchronizer = product;
                standIn.AddDevice(22, 143, amp.ClassName, "Stage\\Left", "1.0.0");
                standIn.Start();
                dm.StartNetworking(new IPEndPoint(IPAddress.Loopback, standIn.Port));

                WaitFor(() => amp.Online);
                WaitFor(() => !(-60f).Equals(amp.objAmpMonitor[0].StateVariables[2].Value));
            });
        }

        // A device found on the network that the venue did not hold keeps the values it has:
        // the venue's device made for it reads them instead of sending its own.
        [Test]
        public void AFoundXTi2KeepsItsValues()
        {
            WithStandIn(true, delegate(StandInNetwork standIn, DiscoveryManager dm)
            {
                Amp model = Make<Amp>(24);
                StandInDevice device = standIn.AddDevice(23, 143, model.ClassName, "Stage\\Left", "1.0.0");
                SV_DATA_VAL[] delay = { new SV_DATA_VAL(1, eSvValueTypes.SV_DT_FLOAT, 7.5f) };
                device.Handle(new IQFRAME(new IQNetHeader(eIQMessageType.MultiSvSet, model.objDelay[1].IQAddress, new IQNetAddress(1), 0),
                    IQMessaging.EncodeSvValues(delay)), new IPEndPoint(IPAddress.Loopback, 1));
                Form synchronizer = new Form();
                synchronizer.Show();
                NodeCollectionManager.Synchronizer = synchronizer;
                standIn.Start();
                dm.StartNetworking(new IPEndPoint(IPAddress.Loopback, standIn.Port));

                WaitFor(() => NodeCollectionManager.Instance.GetNodeByAddress(23) != null);
                Amp found = (Amp)NodeCollectionManager.Instance.GetNodeByAddress(23);
                try
                {
                    WaitFor(() => 7.5f.Equals(found.objDelay[1].StateVariables[1].Value));
                    Assert.AreEqual(7.5f, device.GetValue(found.objDelay[1].IQAddress, 1));
                }
                finally
                {
                    NodeCollectionManager.Instance.RemoveNode(23);
                    found.Dispose();
                }
            });
        }
    }
}
