using System.IO;
using System.Text;
using System.Xml;
using CrownControlLibrary;
using GarveFen;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Plugins
{
    /// <summary>
    /// The two-channel amplifiers (XTi, CDi, DSi): their products, bridge mode, mutes, front panel
    /// lock, windows, icons, buddies and help.
    /// </summary>
    [TestFixture]
    public class GarveFenTests : PluginTests
    {
        // Each product is its own node class with twenty presets; offline it starts with the
        // factory presets, of which the first is locked.
        [Test]
        public void TheProductsStartWithTheirFactoryPresets()
        {
            Assert.AreEqual(46, Make<GarveFenXTi>(6).ClassID);
            Assert.AreEqual(47, Make<GarveFenCDi>(7).ClassID);
            GarveFenDSi dsi = Make<GarveFenDSi>(8);

            Assert.AreEqual(48, dsi.ClassID);
            Assert.AreEqual(20, dsi.GetPresetNames().Length);
            Assert.AreEqual("Subwoofer Crossover", dsi.GetPresetNames()[1]);
            Assert.AreEqual(0x30, ((byte[])dsi.PresetObj.StateVariables[dsi.PresetDataID(2)].Value)[1]);
            Assert.IsTrue(CrownUtilsPresets.NodeHasPresetLocked(1, dsi));
            Assert.IsFalse(CrownUtilsPresets.NodeHasPresetLocked(2, dsi));
        }

        // An XTi read from a venue file takes its saved values, and the output filters that were
        // hidden as developer-only are shown again.
        [Test]
        public void AnXTiReadFromAVenueShowsItsOutputFilters()
        {
            GarveFenXTi saved = Make<GarveFenXTi>(6);
            saved.objDelay[0].StateVariables[1].Value = 7.5f;
            StringWriter text = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(text);
            saved.ToXml(w);
            w.Close();

            XmlTextReader r = new XmlTextReader(new StringReader(text.ToString()));
            r.MoveToContent();
            GarveFenXTi opened = Catalogue.Open<GarveFenXTi>(9, "Amp 9", r);

            Assert.AreEqual(7.5f, opened.objDelay[0].StateVariables[1].Value);
            Assert.AreEqual(4, opened.NodeManager.ChannelTable.Count);
            CrownBaseSV band = (CrownBaseSV)opened.objOutputEQ[1].StateVariables[6];
            band.IsDeveloperOnly = true;
            r = new XmlTextReader(new StringReader(text.ToString()));
            r.MoveToContent();
            opened.FromXml(r);
            Assert.IsFalse(band.IsDeveloperOnly);
            opened.Dispose();
        }

        // Bridging the outputs flags every parameter of channel 2 (but its meters) and tells
        // their listeners; unbridging clears the flag.
        [Test]
        public void BridgingFlagsChannelTwo()
        {
            GarveFenXTi xti = Make<GarveFenXTi>(6);
            StateVariable gain2 = xti.objAmpOutput[1].StateVariables[0];
            bool told = false;
            gain2.SvChanged += delegate(object s, StateVariable sv, eSvChangeType type) { told |= type == eSvChangeType.APP_FLAGMASK_CHANGED; };

            xti.IsBridged = true;

            Assert.IsTrue(xti.IsBridged);
            Assert.AreEqual(SVFLAGS.READONLY, gain2.Flags & SVFLAGS.READONLY);
            Assert.IsTrue(told);
            Assert.AreEqual(SVFLAGS.None, xti.objAmpOutput[0].StateVariables[0].Flags & SVFLAGS.READONLY);
            Assert.AreEqual(SVFLAGS.None, xti.objAmpMonitor[1].StateVariables[2].Flags & SVFLAGS.READONLY);
            xti.IsBridged = false;
            Assert.AreEqual(SVFLAGS.None, gain2.Flags & SVFLAGS.READONLY);
        }

        // Mute, unmute and solo act on the outputs' mutes.
        [Test]
        public void MuteUnmuteAndSoloActOnTheOutputs()
        {
            GarveFenXTi xti = Make<GarveFenXTi>(6);
            StateVariable mute1 = xti.objAmpOutput[0].StateVariables[2];
            StateVariable mute2 = xti.objAmpOutput[1].StateVariables[2];

            xti.Mute();
            Assert.AreEqual(new object[] { (byte)1, (byte)1 }, new object[] { mute1.Value, mute2.Value });
            xti.Solo(2, eChannelType.Output);
            Assert.AreEqual(new object[] { (byte)1, (byte)0 }, new object[] { mute1.Value, mute2.Value });
            xti.UnMute(1, eChannelType.Input);
            Assert.AreEqual(new object[] { (byte)0, (byte)0 }, new object[] { mute1.Value, mute2.Value });
            Assert.IsTrue(xti.Execute("ListenBusEnable"));
        }

        // Settings can be pasted between the two crossovers, and between objects of one class.
        [Test]
        public void SettingsPasteBetweenTheCrossovers()
        {
            GarveFenXTi xti = Make<GarveFenXTi>(6);

            Assert.IsTrue(xti.CanPasteBetween(60, 70));
            Assert.IsTrue(xti.CanPasteBetween(70, 60));
            Assert.IsTrue(xti.CanPasteBetween(110, 110));
            Assert.IsFalse(xti.CanPasteBetween(60, 110));
        }

        // The front panel is locked with value 1 and unlocked with value 2.
        [Test]
        public void TheFrontPanelLocks()
        {
            GarveFenCDi cdi = Make<GarveFenCDi>(6);

            cdi.LockFrontPanel();
            Assert.IsTrue(cdi.FrontPanelIsLocked);
            cdi.UnlockFrontPanel();
            Assert.AreEqual((byte)2, cdi.objAmpInput.StateVariables[3].Value);
            Assert.IsFalse(cdi.FrontPanelIsLocked);
        }

        // The product window is the full one unless the simple one is asked for; object windows
        // are made once and made again after they close.
        [Test]
        public void TheProductAndObjectWindowsOpen()
        {
            GarveFenXTi xti = Make<GarveFenXTi>(6);

            Assert.IsInstanceOf<CEquelProductForm>(xti.FormFactory(new FormId(6, 0, 0), FormTypes.productForm).Form);
            Assert.IsInstanceOf<CEquelProductFormSimple>(xti.FormFactory(new FormId(6, 0, 0), FormTypes.productFormAdvanced).Form);
            Assert.IsInstanceOf<CEquelParagraphicEQForm>(Window(xti, xti.objInputEQ[1]));
            GarveFenCDi cdi = Make<GarveFenCDi>(7);
            Assert.AreEqual(typeof(CEquelEQForm), Window(cdi, cdi.objInputEQ[0]).GetType());
            Assert.IsInstanceOf<CEquelBridgeForm>(Window(xti, xti.objStereoMono));
            Assert.IsInstanceOf<CEquelVoltageForm>(Window(xti, xti.objAmpOutput[0]));
            Assert.IsInstanceOf<CEquelLimiterForm>(Window(xti, xti.objLimiter[1]));
            Assert.IsNull(Window(xti, xti.objPresets));

            System.Windows.Forms.Form xover = Window(xti, xti.objXOver[0]);
            Assert.AreSame(xover, Window(xti, xti.objXOver[0]));
            xover.Show();
            xover.Close();
            Assert.AreNotSame(xover, Window(xti, xti.objXOver[0]));
        }

        private static System.Windows.Forms.Form Window(GarveFenBase node, Object obj)
        {
            return node.FormFactory(new FormId(node.Address, 0, obj.Address), FormTypes.View).Form;
        }

        // Objects show an icon for what they do, EQ bands are grouped in blocks of five with the
        // input EQ's bypass over all, and help pages follow the panel and product.
        [Test]
        public void ObjectsHaveIconsBuddiesAndHelp()
        {
            GarveFenDSi dsi = Make<GarveFenDSi>(6);

            Assert.AreEqual(Object.eObjectIcons.XOver, dsi.objXOver[1].ExplorerIcon);
            Assert.AreEqual(Object.eObjectIcons.Limiter, dsi.objLimiter[0].ExplorerIcon);
            Assert.AreEqual(Object.eObjectIcons.Default, dsi.objPresets.ExplorerIcon);
            StateVariable gain2 = dsi.objInputEQ[0].StateVariables[8];
            Assert.AreEqual(new int[] { 5, 6, 7, 8, 9, 40 }, gain2.Buddies);
            Assert.AreEqual(BuddyType.Index3, gain2.BudType);
            Assert.AreEqual(BuddyType.SetAll, dsi.objInputEQ[0].StateVariables[40].BudType);
            Assert.AreEqual(new int[] { 0, 1, 5, 6, 10 }, dsi.objXOver[0].StateVariables[6].Buddies);
            Assert.AreEqual("CEquel/Equalizer-DSi.htm", dsi.GetHelpFileName(3));
            Assert.AreEqual("CEquel/General-DSi.htm", dsi.GetHelpFileName(9999));
            Assert.AreEqual("Help\\Crown_Modules.chm", dsi.GetHelpChmName());
        }
    }
}
