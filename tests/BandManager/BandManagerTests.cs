/*
 * Exercises band-manager logic that runs without a WPF window: Mute All over test devices' mute
 * parameters, renaming a device through the shared node registry, moving a device between groups,
 * and the network preferences' meter rate and USB list. Each test makes devices at its own
 * addresses and disposes them at the end of its using block. The rename test removes its listener
 * in finally because the registry is shared.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using BandManager_WPF;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.BandManager
{
    /// <summary>
    /// The parts of the WPF program that need no WPF: Mute All, the network preferences and
    /// moving a device between the master and the ungrouped group.
    /// </summary>
    [TestFixture]
    public class BandManagerTests
    {
        [Test]
        public void MuteAllMutesEveryAssignedParameterAndRestoresThemOnRelease()
        {
            using (TestDevice left = new TestDevice(4101))
            using (TestDevice right = new TestDevice(4102))
            using (MasterMute mute = new MasterMute())
            {
                // Right starts muted, so the release shows that each parameter gets back its own
                // earlier value rather than a fixed one.
                right[TestDevice.MuteId].SetValue(null, 1);
                mute.AssignSVToMasterMute(left[TestDevice.MuteId]);
                mute.AssignSVToMasterMute(right[TestDevice.MuteId]);

                // Pressing sets every assigned mute to 1.
                mute.MasterMutePressed(true);
                Assert.AreEqual(1, System.Convert.ToInt32(left[TestDevice.MuteId].Value));
                Assert.AreEqual(1, System.Convert.ToInt32(right[TestDevice.MuteId].Value));

                // Releasing restores the values from before the press: 0 for left and 1 for right.
                mute.MasterMutePressed(false);
                Assert.AreEqual(0, System.Convert.ToInt32(left[TestDevice.MuteId].Value));
                Assert.AreEqual(1, System.Convert.ToInt32(right[TestDevice.MuteId].Value));
            }
        }

        [Test]
        public void AChangeFromOutsideWhileMutedAbortsMuteAllAndTheReleaseRestoresNothing()
        {
            using (TestDevice device = new TestDevice(4103))
            using (MasterMute mute = new MasterMute())
            {
                bool aborted = false;
                // The handler only records that the abort event fired.
                mute.MuteAbortedEvent += delegate { aborted = true; };
                mute.AssignSVToMasterMute(device[TestDevice.MuteId]);
                mute.MasterMutePressed(true);

                // Changing a muted parameter from outside while Mute All is on raises the abort.
                device[TestDevice.MuteId].SetValue(null, 0);
                Assert.IsTrue(aborted);

                // The value set after the abort survives the release, so an aborted Mute All
                // restores nothing.
                device[TestDevice.MuteId].SetValue(null, 1);
                mute.MasterMutePressed(false);
                Assert.AreEqual(1, System.Convert.ToInt32(device[TestDevice.MuteId].Value));
            }
        }

        [Test]
        public void RenamingADeviceRenamesItsNodeAndTellsTheListeners()
        {
            using (TestDevice device = new TestDevice(4104))
            {
                string told = null;
                NodeNameChangedDelegate listener = delegate(ushort address, string oldName, string newName)
                {
                    // Joins the address, old name and new name into one string; the assert shows
                    // the device's earlier name is Amp.
                    told = address + " " + oldName + " " + newName;
                };
                NodeCollectionManager.Instance.NodeNameChanged += listener;
                try
                {
                    Assert.IsTrue(NodeCollectionManager.Instance.ChangeNodeName(4104, "Stage left"));
                    Assert.AreEqual("Stage left", device.Node.Name);
                    Assert.AreEqual("4104 Amp Stage left", told);
                    // An address with no device returns false, and nothing is renamed.
                    Assert.IsFalse(NodeCollectionManager.Instance.ChangeNodeName(4199, "None"));
                }
                finally
                {
                    // Removed in finally so the shared registry keeps no listener from this test,
                    // even when an assert fails.
                    NodeCollectionManager.Instance.NodeNameChanged -= listener;
                }
            }
        }

        // A device of the master group moved to the ungrouped devices is in that group only.
        [Test]
        public void ADeviceMovedOutOfTheMasterGroupLeavesIt()
        {
            // Both groups are parsed from the same element with zero layout values; only the path
            // passed to FromXml tells them apart.
            XElement element = XElement.Parse("<Group LocationX='0' LocationY='0' SizeW='0' SizeH='0' ScrollPosX='0' ScrollPosY='0'/>");
            NodeCollection master = NodeCollection.FromXml(element, @"\Band Manager Master Group\", 1, 1);
            NodeCollection ungrouped = NodeCollection.FromXml(element, @"\Band Manager Ungrouped\", 1, 1);
            using (TestDevice device = new TestDevice(4105))
            {
                // Puts the device into the master group first, coming from no group.
                NodeCollectionManager.Instance.MoveToNodeCollection(device.Node, null, master, true);

                // Moving by group path must take the device out of the master group as well as put
                // it into the ungrouped one.
                NodeCollectionManager.Instance.ChangeNodeGroupPath(4105, ungrouped.Path);

                CollectionAssert.DoesNotContain(master, device.Node);
                CollectionAssert.Contains(ungrouped, device.Node);
                Assert.AreEqual(ungrouped.Path, device.Node.GroupPath);
            }
        }

        [Test]
        public void TheMeterRateKeepsOnlyValuesFrom50To500()
        {
            BandManagerPreferences preferences = new BandManagerPreferences();
            // The rate starts at 50.
            Assert.AreEqual(50, preferences.MeterSubscriptionRate);
            preferences.MeterSubscriptionRate = 500;
            // 501 is out of range and ignored, so the rate stays 500.
            preferences.MeterSubscriptionRate = 501;
            Assert.AreEqual(500, preferences.MeterSubscriptionRate);
            // 49 is ignored too: the rate stays 500 instead of being clamped to 50.
            preferences.MeterSubscriptionRate = 49;
            Assert.AreEqual(500, preferences.MeterSubscriptionRate);
        }

        [Test]
        public void UsbDevicesAreKeptOnceAndRemovedWithTheirProductAndVersion()
        {
            BandManagerPreferences preferences = new BandManagerPreferences();
            // All three lists are set empty before any adds.
            preferences.USB20VendorID = new List<string>();
            preferences.USB20ProductID = new List<string>();
            preferences.USB20VersionNumber = new List<string>();
            preferences.AddVendorProductVersion("0A", "01", "1.0");
            preferences.AddVendorProductVersion("0B", "02", "2.0");
            // Adding the same triple again keeps a single entry.
            preferences.AddVendorProductVersion("0A", "01", "1.0");
            // The triple is also appended to the lists directly, which gives a second copy that
            // bypasses the duplicate check, so removal has to clear every copy.
            preferences.USB20VendorID.Add("0A");
            preferences.USB20ProductID.Add("01");
            preferences.USB20VersionNumber.Add("1.0");

            // Removal takes the matching entries out of all three lists together, so the vendor,
            // product and version at each index still belong together.
            preferences.RemoveVendorProductVersion("0A", "01", "1.0");
            CollectionAssert.AreEqual(new[] { "0B" }, preferences.USB20VendorID);
            CollectionAssert.AreEqual(new[] { "02" }, preferences.USB20ProductID);
            CollectionAssert.AreEqual(new[] { "2.0" }, preferences.USB20VersionNumber);
        }
    }
}
