using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using DeviceStandIn;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Networking
{
    /// <summary>
    /// Preferences as the host program keeps them, with their defaults.
    /// </summary>
    public class TestPreferences : INetworkPreferences, IApplicationPreferences
    {
        public List<string> ComPortInfo { get; set; }
        public bool GoOnlineCheckedInfo { get; set; }
        public ushort AppIQNetAddrInfo { get; set; }
        public bool NoOffline { get; set; }
        public List<string> EthernetInfo { get; set; }
        public List<string> ProxyInfo { get; set; }
        public int ConnectionTimeout { get; set; }
        public List<string> USB20VendorID { get; set; }
        public List<string> USB20ProductID { get; set; }
        public List<string> USB20VersionNumber { get; set; }
        public List<string> USB20AllowedVendorID { get; set; }
        public List<string> USB20AlwaysSuggestVPV { get; set; }
        public bool UseHiQnetListener { get; set; }
        public bool ShowListenerButton { get; set; }
        public bool Tracing { get; set; }
        public int MeterSubscriptionRate { get; set; } = 50;
        public bool AutoRunNetworkTroubleshooter { get; set; }
        public bool VenueView_AutoPopulateOnDisco { get; set; } = true;
        public void AddVendorProductVersion(string strVendorID, string strProductID, string strVersionNumber) { }
        public void RemoveVendorProductVersion(string strVendorID, string strProductID, string strVersionNumber) { }
        public bool ShowWarnings { get; set; }
        public bool DeleteFirmwareUpdatesDirectory { get; set; }
        public List<string> StreamDaStartValue { get; set; }
        public bool EnableReaddressingButton { get; set; }
        public bool RecycleControlPanel { get { return false; } }
        public bool RecycleDevicePanel { get { return false; } }
        public FormTypes DevicePanel_DefaultMode { get { return FormTypes.TypeUnknown; } }
        public bool EnableControlTransparency { get { return false; } }
        public string DefaultStartDirectory { get; set; }
        public bool EnableHiQExportParameterClipboards { get { return false; } }
    }

    /// <summary>
    /// The device stand-in, in this process on a loopback port of the system's choosing, with two
    /// devices, and discovery started against it.
    /// </summary>
    public class StandInFixture
    {
        protected StandInNetwork _standIn;
        protected StandInDevice _first;
        protected StandInDevice _second;
        protected DiscoveryManager _dm;

        [SetUp]
        public void StartStandInAndDiscovery()
        {
            _standIn = new StandInNetwork(new IPEndPoint(IPAddress.Loopback, 0));
            _first = _standIn.AddDevice(11, 143, "Crown XTi 2.0", "Stage\\Left", "1.0.0");
            _second = _standIn.AddDevice(12, 143, "Crown XTi 2.0", "Stage\\Right", "1.0.0");
            _standIn.Start();
            _dm = new DiscoveryManager();
            _dm.NetworkPrefs = new TestPreferences();
            NodeCollectionManager.Instance.DiscoveryManager = _dm;
            _dm.StartNetworking(new IPEndPoint(IPAddress.Loopback, _standIn.Port));
            WaitFor(() => NodeOnline(11) && NodeOnline(12));
        }

        [TearDown]
        public void StopStandInAndDiscovery()
        {
            _dm.StopNetworking();
            NodeCollectionManager.Instance.DiscoveryManager = null;
            _standIn.Dispose();
            NodeCollectionManager.Instance.Clear();
        }

        protected static bool NodeOnline(ushort address)
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(address);
            return node != null && node.Online;
        }

        /// <summary>
        /// Waits up to some seconds for a condition; fails the test when it stays false.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    Assert.Fail("Timed out");
                }
                Thread.Sleep(10);
            }
        }
    }

    [TestFixture]
    public class DiscoveryTests : StandInFixture
    {
        // Discovery finds the stand-in's devices and they appear online in the venue, as plain
        // nodes of their class with the device's own name, able to talk to their device.
        [Test]
        public void DiscoveredDevicesAreOnlineInTheVenue()
        {
            Assert.AreEqual(2, _dm.OnlineNodeList.Count);
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(11);
            Assert.AreEqual("Crown XTi 2.0", node.ClassName);
            Assert.AreEqual("Left", node.Name);
            Assert.AreSame(_dm.Messaging, node.Messaging);
            Assert.AreEqual("Stage\\Left", _dm.GetOnlineNode(11).GetPath());
            Assert.IsTrue(_dm.IsTcp(11));
            Assert.AreEqual(_first.Guid, NodeCollectionManager.Instance.GetGuidForNode(11));
        }

        // A readdressed device answers at its new address; the listeners are told and its node
        // moves with it.
        [Test]
        public void AReaddressedDeviceAnswersAtItsNewAddress()
        {
            ushort oldSeen = 0, newSeen = 0;
            _dm.AddressChanged += delegate(ushort o, ushort n) { oldSeen = o; newSeen = n; };

            _dm.ReaddressDevice(11, 21);

            WaitFor(() => NodeOnline(21));
            Assert.AreEqual(21, _first.Address);
            Assert.AreEqual(11, oldSeen);
            Assert.AreEqual(21, newSeen);
            Assert.IsNull(_dm.GetOnlineNode(11));
            Assert.IsNull(NodeCollectionManager.Instance.GetNodeByAddress(11));
        }

        // The re-order window's Finish swaps two devices on the program's UI thread, even when the
        // device told first already answers at the other's address before the other is told:
        // each venue node follows its own device to the other's address.
        [Test]
        public void SwappedDevicesTakeTheirNodesAlong()
        {
            using (System.Windows.Forms.Control ui = new System.Windows.Forms.Control())
            {
                ui.CreateControl();
                NodeCollectionManager.Synchronizer = ui;
                try
                {
                    OnlineNode a = _dm.OnlineNodeList[0], b = _dm.OnlineNodeList[1];
                    ushort aAt = a.NodeAddress, bAt = b.NodeAddress;
                    _dm.ReaddressDevice(aAt, bAt);
                    WaitFor(() => a.NodeAddress == bAt);
                    _dm.ReaddressDevice(bAt, aAt);

                    NetworkFormsTests.Pump(() => _first.Guid.Equals(NodeCollectionManager.Instance.GetGuidForNode(12)) && _second.Guid.Equals(NodeCollectionManager.Instance.GetGuidForNode(11))
                        && NodeCollectionManager.Instance.GetNodeByAddress(12)?.Name == "Left" && NodeCollectionManager.Instance.GetNodeByAddress(11)?.Name == "Right");
                }
                finally
                {
                    NodeCollectionManager.Synchronizer = null;
                }
            }
        }

        // A renamed device reports its new name, and a device told to locate itself does.
        [Test]
        public void RenameAndLocateReachTheDevice()
        {
            string named = null;
            _dm.NameChanged += delegate(ushort address, string name) { named = address + " " + name; };

            _dm.ChangeName(12, "Stage\\Centre");
            NodeCollectionManager.Instance.GetNodeByAddress(12).Locate(true);

            WaitFor(() => named != null && _second.LocateOn);
            Assert.AreEqual("12 Stage\\Centre", named);
            Assert.AreEqual("Stage\\Centre", _dm.GetOnlineNode(12).Name);
        }

        // A value set on an online device's parameter is kept by the device and read back from
        // it; a meter the program subscribes to gets varying levels from the device.
        [Test]
        public void AValueSetIsReadBackAndMetersMove()
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(11);
            NodeManager nm = new NodeManager(1, node);
            node.VirtualDevices.Add(nm);
            Object obj = new Object(10, 0x0102, nm);
            nm.Objects.Add(obj);
            StateVariable gain = new StateVariable(1, obj);
            gain.ID = 1;
            gain.DataType = eSvValueTypes.SV_DT_FLOAT;
            gain.Min = -80;
            gain.Max = 10;
            obj.StateVariables.Add(gain);
            StateVariable meter = new StateVariable(2, obj);
            meter.ID = 2;
            meter.DataType = eSvValueTypes.SV_DT_FLOAT;
            meter.Min = -60;
            meter.Max = 0;
            meter.Value = 0f;
            obj.StateVariables.Add(meter);

            gain.SetValue(this, -6f);
            WaitFor(() => (-6f).Equals(_first.GetValue(obj.IQAddress, 1)));

            gain.Value = 3f;
            _dm.Messaging.SendSvSubscribeAll(_dm.Messaging.MyAddress, 1, 0, false, node.IQAddress, _dm.Messaging.MyAddress, 0);
            WaitFor(() => (-6f).Equals(gain.Value));

            SUBSCRIBE_DATA s = new SUBSCRIBE_DATA();
            s.SubscriberAddr = _dm.Messaging.MyAddress;
            s.SubscriberID = 2;
            s.SubscribeeID = 2;
            s.Rate = 50;
            _dm.Messaging.SendMultiSvSubscribe(new SUBSCRIBE_DATA[] { s }, obj.IQAddress);
            WaitFor(() => !0f.Equals(meter.Value));
            float first = (float)meter.Value;
            WaitFor(() => !first.Equals(meter.Value));

            _dm.Messaging.SendMultiSvUnSubscribe(_dm.Messaging.MyAddress, new ushort[] { 2, 2 }, obj.IQAddress);
            Thread.Sleep(200);
            float last = (float)meter.Value;
            Thread.Sleep(200);
            Assert.AreEqual(last, meter.Value);
        }

        // A device that restarts says goodbye and goes offline, then is found again.
        [Test]
        public void AResetDeviceGoesOfflineAndComesBack()
        {
            bool wentOffline = false;
            _dm.NodeOffline += delegate(OnlineNode n) { wentOffline |= n.NodeAddress == 12; };

            _dm.Messaging.SendReset(new IQNetAddress(12), _dm.Messaging.MyAddress, _second.Guid);

            WaitFor(() => wentOffline && NodeOnline(12));
        }

        // The venue table and node attributes pushed to a device come back when the program
        // pulls the device's state.
        [Test]
        public void PushedVenueTableAndAttributesArePulledBack()
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(12);
            NodeManager nm = new NodeManager(1, node);
            node.VirtualDevices.Add(nm);
            nm.VenueTable.Add(new TELTANEX.VALRIBEX.Storage.Action("Preset 3", 4, 0, eAction.LocalRecall));
            nm.SetAttribute(40, eSvValueTypes.SV_DT_UINT16, (ushort)1234);

            nm.SendSetVenueTable();
            nm.SendSetAttributes(new ushort[] { 40 });
            nm.VenueTable.Clear();
            nm.SetAttribute(40, eSvValueTypes.SV_DT_UINT16, (ushort)0);
            nm.SendGetVenuTable();
            nm.SendGetAllAttributes();

            WaitFor(() => nm.VenueTable.Count == 1 && ((ushort)1234).Equals(nm.GetAttribute(40)));
            Assert.AreEqual("Preset 3", nm.VenueTable[4].sLocalRecall);
            Assert.AreEqual(eAction.LocalRecall, nm.VenueTable[4].LocalAction);
            Assert.AreEqual("1.0.0", nm.GetAttribute((ushort)eSvAttributes.SoftwareVersion));
        }
    }
}
