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
        private static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                Assert.IsTrue(DateTime.Now < end, "Timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // The device gets the values set offline, and the meters of the amplifier's window are
        // subscribed and move with the device.
        [Test]
        public void AnXTi2OfTheVenueGoesOnline()
        {
            StandInNetwork standIn = new StandInNetwork(new IPEndPoint(IPAddress.Loopback, 0));
            DiscoveryManager dm = new DiscoveryManager();
            TestPreferences preferences = new TestPreferences();
            preferences.VenueView_AutoPopulateOnDisco = false;
            dm.NetworkPrefs = preferences;
            NodeCollectionManager.Instance.DiscoveryManager = dm;
            try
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
            }
            finally
            {
                NodeCollectionManager.Synchronizer = null;
                dm.StopNetworking();
                NodeCollectionManager.Instance.DiscoveryManager = null;
                standIn.Dispose();
            }
        }
    }
}
