using System.Collections.Generic;
using System.Linq;
using CrownControlLibrary;
using GalveVio;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using Amp = PrineRio.PrineRio;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Plugins
{
    /// <summary>
    /// The node layer the device plug-ins share: the model built from a product definition, its
    /// initialisation, and what it says to its device.
    /// </summary>
    [TestFixture]
    public class NodeLayerTests : PluginTests
    {
        private static List<IQFRAME> Sent(eIQMessageType type)
        {
            return Catalogue.Messaging.Sent.Where(f => f.Header.MessageType == type).ToList();
        }

        private static T Bind<T>(T control, Object obj, ushort svid) where T : TeltaNexSVControl
        {
            control.StateVariableItems = new StateVariableItem[] { new StateVariableItem(obj, svid, 0) };
            control.Attach();
            return control;
        }

        // A new device is built from its product's definition: objects at their addresses, and
        // state variables with their ranges, defaults, units and texts, meters marked as sensors.
        [Test]
        public void ANewDeviceIsBuiltFromItsProductDefinition()
        {
            Amp amp = Make<Amp>(5);

            Assert.IsInstanceOf<BradeLinManager>(amp.NodeManager);
            Assert.AreEqual(143, amp.ClassID);
            Assert.AreEqual(0x043C01u, amp.objXOver[0].Address);
            CrownSV frequency = (CrownSV)amp.objXOver[0].StateVariables[6];
            Assert.AreEqual("LP Frequency", frequency.Name);
            Assert.AreEqual(20000, frequency.Max);
            Assert.AreEqual(100f, frequency.Value);
            Assert.AreEqual(eSvUnits.HZ, frequency.UnitType);
            Assert.IsTrue(frequency.IncludeInPreset);
            Assert.AreEqual("LP Butterworth 12dB/oct", amp.objXOver[0].StateVariables[7].UnitStrings[1]);
            Assert.IsTrue(amp.objAmpMonitor[0].StateVariables[2].IsSensor);
            Assert.IsFalse(amp.objAmpOutput[0].StateVariables[2].IsSensor);
        }

        // A crossover's filter type offers its seven types in the order of their texts, and
        // each type set reads back as that type.
        [Test]
        public void ACrossoverOffersEachFilterTypeItShows()
        {
            Amp amp = Make<Amp>(5);
            CrownSV type = (CrownSV)amp.objXOver[0].StateVariables[7];

            Assert.AreEqual(7, type.UnitStrings.Length);
            Assert.AreEqual(type.UnitStrings.Length, type.UsableFilters.Length);
            Assert.AreEqual(FilterType.LowPass_6db, type.UsableFilters[0]);
            Assert.AreEqual(FilterType.LowPassButterworth_12db, type.UsableFilters[1]);
            type.Filter = FilterType.LowPassButterworth_48db;
            Assert.AreEqual(FilterType.LowPassButterworth_48db, type.Filter);
        }

        // Initialising a node gives it a venue recall per preset, the channels the grouping
        // wizard offers with their parameters, and its meters at the bottom.
        [Test]
        public void ANewDeviceIsInitialised()
        {
            Amp amp = Make<Amp>(5);

            Assert.AreEqual(50, amp.NodeManager.PossibleVenueActions.Count);
            Assert.AreEqual("Preset 3", amp.NodeManager.PossibleVenueActions[3].sLocalRecall);
            Assert.AreEqual(4, amp.NodeManager.ChannelTable.Count);
            ChannelSV mute2 = amp.NodeManager.ChannelTable.GetChannelSV(2, eChannelType.Output, eChannelSvType.MUTE);
            Assert.AreSame(amp.objAmpOutput[1].StateVariables[2], mute2.Sv);
            Assert.AreEqual(-60f, amp.objAmpMonitor[0].StateVariables[2].Value);
            Assert.AreEqual((byte)1, amp.PresetObj.StateVariables[amp.GetLastPresetSVID()].Value);
        }

        // The first window to show a meter subscribes the device to it, the last to go
        // unsubscribes, and the subscriptions are made again when the device reconnects.
        [Test]
        public void ShownMetersAreSubscribedAtTheDevice()
        {
            Amp amp = Make<Amp>(5);
            TeltaNexGradMeter first = Bind(new TeltaNexGradMeter(), amp.objAmpMonitor[0], 2);
            TeltaNexGradMeter second = Bind(new TeltaNexGradMeter(), amp.objAmpMonitor[0], 2);

            Assert.AreEqual(1, Sent(eIQMessageType.MultiSvSubscribe).Count);
            Assert.AreEqual(new IQNetAddress(5, 0, 0x012801), Sent(eIQMessageType.MultiSvSubscribe)[0].Header.Dest);
            first.Detach();
            Assert.AreEqual(0, Sent(eIQMessageType.MultiSvUnsubscribe).Count);
            second.Detach();
            Assert.AreEqual(1, Sent(eIQMessageType.MultiSvUnsubscribe).Count);

            Bind(first, amp.objAmpMonitor[0], 2);
            Catalogue.Messaging.Sent.Clear();
            amp.Online = true;
            Assert.AreEqual(1, Sent(eIQMessageType.MultiSvSubscribe).Count);
        }

        // A device that comes online gets the node's values (not the meters), its presets and
        // venue table, and a subscription to all its values.
        [Test]
        public void ADeviceComingOnlineGetsTheNodesValues()
        {
            Amp amp = Make<Amp>(5);
            amp.objDelay[1].StateVariables[1].Value = 12.5f;

            amp.Online = true;

            IQFRAME delay = Sent(eIQMessageType.MultiSvSet).Single(f => f.Header.Dest.Obj == amp.objDelay[1].Address);
            Assert.AreEqual(12.5f, IQMessaging.DecodeSvValues(delay.Payload).Single(v => v.ID == 1).Val);
            Assert.IsFalse(Sent(eIQMessageType.MultiSvSet).Any(f => f.Header.Dest.Obj == amp.objAmpMonitor[0].Address));
            IQFRAME presets = Sent(eIQMessageType.MultiSvSet).First(f => f.Header.Dest.Obj == amp.PresetObj.Address);
            Assert.IsTrue(IQMessaging.DecodeSvValues(presets.Payload).Any(v => v.ID == amp.PresetDataID(1)));
            Assert.AreEqual(1, Sent(eIQMessageType.SetVenueTable).Count);
            Assert.AreEqual(1, Sent(eIQMessageType.SvSubscribeAll).Count);
        }

        // Reading an online device subscribes to all its values, asks for its attributes and
        // venue table, and then, a batch a tick, for the attributes of each object's values.
        [Test]
        public void ReadingADeviceAsksForItsValuesAndAttributes()
        {
            Amp amp = Make<Amp>(5);
            amp.Online = true;
            Catalogue.Messaging.Sent.Clear();

            amp.RequestData();
            Assert.AreEqual(1, Sent(eIQMessageType.SvSubscribeAll).Count);
            Assert.AreEqual(1, Sent(eIQMessageType.GetVenueTable).Count);
            Assert.IsTrue(Sent(eIQMessageType.GetAttributes).Count > 0);

            InvokeTick(amp);
            Assert.AreEqual(0, Sent(eIQMessageType.GetSVAttributes).Count);
            InvokeTick(amp);
            HashSet<uint> asked = new HashSet<uint>(Sent(eIQMessageType.GetSVAttributes).Select(f => f.Header.Dest.Obj));
            Assert.AreEqual(amp.NodeManager.Objects.Count, asked.Count);
        }

        private static void InvokeTick(Amp amp)
        {
            typeof(BradeLin).GetMethod("AttributesTimer_Tick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(amp, new object[] { null, System.EventArgs.Empty });
        }

        // Renaming a preset renames its venue recall.
        [Test]
        public void VenueRecallsFollowPresetNames()
        {
            Amp amp = Make<Amp>(5);
            StateVariable name = amp.PresetObj.StateVariables[amp.PresetNameID(3)];

            name.Value = "Evening";
            name.FireChangeNotification(this, eSvChangeType.AppNotification);

            Assert.AreEqual("Evening", amp.NodeManager.PossibleVenueActions[3].sLocalRecall);
        }

        // A filter at 1 kHz, Q 4 and 12 dB, with no offset and not bypassed, is at its defaults,
        // of any method or of the one asked for.
        [Test]
        public void AFilterAtItsDefaultsIsKnown()
        {
            Amp amp = Make<Amp>(5);
            Object filter = new Object(99, 0x630001, amp.NodeManager);
            double[] values = { 0, 1000, 4, 12, 0, 3 };
            for (ushort i = 0; i < values.Length; i++)
            {
                StateVariable sv = new StateVariable(0, filter);
                sv.ID = i;
                sv.Value = values[i];
                filter.StateVariables.Add(sv);
            }

            Assert.IsTrue(amp.FilterIsDefault(filter, 0, 0));
            Assert.IsTrue(amp.FilterIsDefault(filter, 0, 3));
            Assert.IsFalse(amp.FilterIsDefault(filter, 0, 2));
            filter.StateVariables[1].Value = 1200f;
            Assert.IsFalse(amp.FilterIsDefault(filter, 0, 0));
        }
    }
}
