using System;
using System.Collections.Generic;
using System.IO;
using CrownControlLibrary;
using GalveVio;
using NUnit.Framework;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.AccessControl;
using Amp = PrineRio.PrineRio;

namespace TELTANEX.VALRIBEX.Tests.Plugins
{
    /// <summary>
    /// Presets of the node layer: their blobs in both layouts, recalling them offline, the check
    /// whether the settings still equal the last preset, preset files, and the units of values.
    /// </summary>
    [TestFixture]
    public class PresetTests : PluginTests
    {
        /// <summary>
        /// A product of the node layer that is no two-channel amplifier (node class 140), whose
        /// presets hold full four-byte object addresses and two-byte IDs.
        /// </summary>
        private class PlainProduct : BradeLin
        {
            public PlainProduct(ushort address, bool online, IQMessaging msg)
                : base(address, online, msg)
            {
            }

            public override VirtualDevice VirtualDeviceFactory(byte index)
            {
                classId = 140;
                xmlStream = typeof(Amp).Assembly.GetManifestResourceStream("PrineRio.oif.XTi.xml");
                return base.VirtualDeviceFactory(index);
            }

            public override ushort GetLastPresetSVID()
            {
                return 1;
            }

            public override ushort[] GetPresetNameIDs()
            {
                return new ushort[] { 5, 6 };
            }

            public override ushort[] GetPresetDataIDs()
            {
                return new ushort[] { 55, 56 };
            }
        }

        private static StateVariable Sv(Node node, uint address, ushort id)
        {
            return node.NodeManager.Objects[address].StateVariables[id];
        }

        // A two-channel amplifier's preset holds its class and the values that differ from their
        // defaults, each with a three-byte object address and a one-byte ID; read back, the values
        // return and everything else goes back to its default.
        [Test]
        public void PresetBlobsOfTheTwoChannelAmplifiersHoldShortAddresses()
        {
            Amp amp = Make<Amp>(5);
            Sv(amp, 0x056402, 1).Value = 12.5f;
            Sv(amp, 0x043C01, 5).Value = 1;

            byte[] blob = amp.SVsToPresetBlob();

            CollectionAssert.AreEqual(new byte[] { 0x00, 0x8F, 0x04, 0x3C, 0x01, 5, 1, 1 }, Slice(blob, 0, 8));
            CollectionAssert.AreEqual(new byte[] { 0x05, 0x64, 0x02, 1, 5, 0x41, 0x48, 0x00, 0x00 }, Slice(blob, 8, 9));
            List<PresetEntry> entries = amp.ParsePresetBlob(blob);
            Assert.AreEqual(2, entries.Count);
            Assert.AreEqual("Delay 2", entries[1].ObjName);
            Assert.AreEqual(12.5f, entries[1].Value);

            Sv(amp, 0x056402, 1).Value = 0f;
            Sv(amp, 0x043C01, 5).Value = 0;
            Sv(amp, 0x056401, 1).Value = 3f;
            amp.PresetBlobToSVs(blob);
            Assert.AreEqual(12.5f, Sv(amp, 0x056402, 1).Value);
            Assert.AreEqual((byte)1, Sv(amp, 0x043C01, 5).Value);
            Assert.AreEqual(0f, Sv(amp, 0x056401, 1).Value);
        }

        // Other products' presets hold four-byte object addresses and two-byte IDs.
        [Test]
        public void PresetBlobsOfOtherProductsHoldFullAddresses()
        {
            PlainProduct product = new PlainProduct(7, false, Catalogue.Messaging);
            Sv(product, 0x056402, 1).Value = 12.5f;

            byte[] blob = product.SVsToPresetBlob();

            CollectionAssert.AreEqual(new byte[] { 0x00, 0x8C, 0x00, 0x05, 0x64, 0x02, 0, 1, 5, 0x41, 0x48, 0x00, 0x00 }, blob);
            Sv(product, 0x056402, 1).Value = 0f;
            product.PresetBlobToSVs(blob);
            Assert.AreEqual(12.5f, Sv(product, 0x056402, 1).Value);
            Assert.AreEqual(0x056402, product.ParsePresetBlob(blob)[0].ObjAddress);
            product.Dispose();
        }

        private static byte[] Slice(byte[] data, int start, int length)
        {
            byte[] part = new byte[length];
            Array.Copy(data, start, part, 0, length);
            return part;
        }

        // Recalling a preset offline puts its values in the model and makes it the current preset;
        // a user who may not recall presets changes nothing.
        [Test]
        public void APresetIsRecalledOffline()
        {
            Amp amp = Make<Amp>(5);

            amp.RecallPreset(2);

            Assert.AreEqual((byte)1, amp.objXOver[0].StateVariables[5].Value);
            Assert.AreEqual(2, amp.CurrentPresetNumber);
            Assert.AreEqual((byte)2, amp.PresetObj.StateVariables[amp.GetLastPresetSVID()].Value);

            amp.objXOver[0].StateVariables[5].Value = 0;
            LogIn(amp, AccessControlInfo.RoleIndex.None);
            try
            {
                amp.RecallPreset(2);
                Assert.AreEqual((byte)0, amp.objXOver[0].StateVariables[5].Value);
            }
            finally
            {
                AccessControlManager.Deactivate();
                AccessControlManager.CurrentSession.CurrentUser = AccessControlManager.AdminUser;
            }
        }

        private static void LogIn(Node node, AccessControlInfo.RoleIndex set)
        {
            AccessControlManager.Activiate(MD5HashPassword.hashPassword("secret"));
            SAUser user = new SAUser("operator", new MD5HashPassword("op"));
            user.SetRoleIndex(node.Address, set);
            AccessControlManager.CurrentSession.AddUser(user);
            AccessControlManager.CurrentSession.CurrentUser = user;
        }

        // Offline, the preset-valid value says whether the settings still equal the last
        // recalled preset, and its listeners are told when that changes.
        [Test]
        public void PresetValidFollowsTheSettings()
        {
            Amp amp = Make<Amp>(5);
            amp.RecallPreset(2);
            StateVariable valid = amp.PresetObj.StateVariables[amp.GetPresetValidSVID()];
            int told = 0;
            valid.SvChanged += delegate { told++; };

            amp.CompareToPresetCompareSvs();
            Assert.AreEqual((byte)1, valid.Value);
            amp.objXOver[0].StateVariables[6].Value = 250f;
            amp.CompareToPresetCompareSvs();
            Assert.AreEqual((byte)0, valid.Value);
            amp.CompareToPresetCompareSvs();
            Assert.AreEqual(2, told);
            amp.objXOver[0].StateVariables[6].Value = 100f;
            amp.CompareToPresetCompareSvs();
            Assert.AreEqual((byte)1, valid.Value);
        }

        // A preset saved to a file reads back into another slot; a file of something else is
        // refused with a message.
        [Test]
        public void APresetFileReadsBackIntoAnotherSlot()
        {
            Amp amp = Make<Amp>(5);
            string file = Path.Combine(Path.GetTempPath(), "preset-test.xml");
            amp.PresetToFile(file, 2);

            amp.PresetFromFile(file, 7);
            Assert.AreEqual("Subwoofer Crossover", amp.PresetObj.StateVariables[amp.PresetNameID(7)].Value);
            CollectionAssert.AreEqual((byte[])amp.PresetObj.StateVariables[amp.PresetDataID(2)].Value,
                (byte[])amp.PresetObj.StateVariables[amp.PresetDataID(7)].Value);

            File.WriteAllText(file, "<Venue />");
            List<string> messages = new List<string>();
            using (new ModalScript(ModalScript.AnswerMessage(messages)))
            {
                amp.PresetFromFile(file, 8);
            }
            Assert.AreEqual(1, messages.Count);
            Assert.AreEqual("Preset 8", amp.PresetObj.StateVariables[amp.PresetNameID(8)].Value);
            File.Delete(file);
        }

        // An XTi 2 shows volts and dB against the full scale of its amplifier model (59 V for an
        // XTi 2002, 47 V for an XTi 1002); other products' volts are dB below the value's maximum,
        // at most 0 dB.
        [Test]
        public void VoltsAndDecibelsFollowTheAmplifier()
        {
            Amp amp = Make<Amp>(5);
            StateVariable threshold = amp.objLimiter[0].StateVariables[0];

            Assert.AreEqual(59.0, threshold.UnitConvert(0, eSvUnits.DB, eSvUnits.VOLTAGE), 1e-9);
            Assert.AreEqual(-6.0206, threshold.UnitConvert(29.5, eSvUnits.VOLTAGE, eSvUnits.DB), 1e-4);
            amp.objAmpGlobal.StateVariables[6].Value = 0;
            Assert.AreEqual(4.7, threshold.UnitConvert(-20, eSvUnits.DB, eSvUnits.VOLTAGE), 1e-9);

            PlainProduct product = new PlainProduct(7, false, Catalogue.Messaging);
            StateVariable voltage = Sv(product, 0x008C00, 3);
            Assert.AreEqual(-6.0206, voltage.UnitConvert(50, eSvUnits.VOLTAGE, eSvUnits.DB), 1e-4);
            Assert.AreEqual(0.0, voltage.UnitConvert(150, eSvUnits.VOLTAGE, eSvUnits.DB), 1e-9);
            Assert.AreEqual(200.0, voltage.UnitConvert(6.0206, eSvUnits.DB, eSvUnits.VOLTAGE), 1e-2);
            product.Dispose();
        }
    }
}
