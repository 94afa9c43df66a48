using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using GarveFen;
using NUnit.Framework;
using PrineRio;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Tests.AccessControl;
using TELTANEX.VALRIBEX.Tests.Controls;
using TELTANEX.VALRIBEX.Tests.Panels;
using Amp = PrineRio.PrineRio;

namespace TELTANEX.VALRIBEX.Tests.Plugins
{
    /// <summary>
    /// The XTi 2 amplifier: its product, windows and master panel.
    /// </summary>
    [TestFixture]
    public class PrineRioTests : PluginTests
    {
        private static T Field<T>(object owner, string name)
        {
            return AccessControlTests.Field<T>(owner, name);
        }

        private static Form Window(Amp amp, uint address)
        {
            Form form = amp.FormFactory(new FormId(amp.Address, 0, address), FormTypes.View).Form;
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static string Shown(TeltaNexSpinner spinner)
        {
            return Field<TextBoxComp>(spinner, "m_textBox").Text;
        }

        private static void Type(TeltaNexSpinner spinner, string text)
        {
            ControlHost.Invoke(spinner, "OnEnter", EventArgs.Empty);
            foreach (char ch in text)
            {
                ControlHost.Invoke(spinner, "OnKeyPress", new KeyPressEventArgs(ch));
            }
            ControlHost.Invoke(spinner, "ProcessDialogKey", Keys.Enter);
        }

        // The XTi 2 keeps fifty presets; a model name sets the model ID, which the user cannot
        // change away from the model offline; help pages are the XTi 2's.
        [Test]
        public void TheModelIdFollowsTheModelName()
        {
            Amp amp = Make<Amp>(5);
            StateVariable name = amp.objAmpGlobal.StateVariables[1];
            StateVariable id = amp.objAmpGlobal.StateVariables[6];

            Assert.AreEqual(50, amp.GetPresetNames().Length);
            name.SetValue(null, "Crown XTi 4002");
            Assert.AreEqual((byte)2, id.Value);
            id.SetValue(this, 0);
            Assert.AreEqual((byte)2, id.Value);
            Assert.AreEqual("Crown XTi 4002", amp.ModelName);
            Assert.AreEqual("XTi2", amp.GetFileProductName());
            Assert.AreEqual("XTI_2_Series/Crossover_Settings_Overview.htm", amp.GetHelpFileName(4));
            Assert.AreEqual("XTI_2_Series/Overview.htm", amp.GetHelpFileName(9999));
        }

        // The product window is the full one unless the quick view is the preference or is asked
        // for.
        [Test]
        public void TheProductWindowFollowsThePreference()
        {
            Amp amp = Make<Amp>(5);

            Assert.AreEqual(typeof(XTi2ProductForm), amp.FormFactory(new FormId(5, 0, 0), FormTypes.CrownProductDefault).Form.GetType());
            Assert.IsInstanceOf<XTi2ProductFormSimple>(amp.FormFactory(new FormId(5, 0, 0), FormTypes.CrownLevelsAndClipsQuickView).Form);
            ((PluginPreferences)TeltaNexApplication.Preferences).DevicePanel_DefaultMode = FormTypes.CrownLevelsAndClipsQuickView;
            Assert.IsInstanceOf<XTi2ProductFormSimple>(amp.FormFactory(new FormId(5, 0, 0), FormTypes.CrownProductDefault).Form);
        }

        // Each object opens its XTi 2 window.
        [Test]
        public void EachObjectOpensItsWindow()
        {
            Amp amp = Make<Amp>(5);
            Dictionary<uint, Type> windows = new Dictionary<uint, Type>
            {
                { 0x007800, typeof(XTi2BridgeForm) }, { 0x008C00, typeof(XTi2AdvMonitor) },
                { 0x011E02, typeof(XTi2InputForm) }, { 0x033202, typeof(XTi2InputEQForm) },
                { 0x035A01, typeof(XTi2SubSynthForm) }, { 0x044602, typeof(XTi2XOverForm) },
                { 0x09C801, typeof(XTi2OutputEQForm) }, { 0x056401, typeof(XTi2DelayForm) },
                { 0x066E02, typeof(XTi2LimiterForm) },
            };
            foreach (KeyValuePair<uint, Type> window in windows)
            {
                Assert.IsInstanceOf(window.Value, Window(amp, window.Key), window.Key.ToString("X6"));
            }
            Assert.AreEqual("5 - Amp 5 - Limiter Settings - Channel 2 [OFFLINE]", Window(amp, 0x066E02).Text);
        }

        // The output mode window bridges the amplifier, which flags channel 2 and closes the
        // device's windows (outside the program's own host, which keeps them).
        [Test]
        public void TheOutputModeWindowBridgesTheAmplifier()
        {
            Amp amp = Make<Amp>(5);
            Form bridge = Window(amp, 0x007800);
            Form delay = Window(amp, 0x056401);
            Assert.IsTrue(Field<RadioButton>(bridge, "rbDual").Checked);

            Field<RadioButton>(bridge, "rbBridgeMono").Checked = true;
            Assert.IsTrue(Field<Button>(bridge, "btnApply").Enabled);
            ControlHost.Invoke(bridge, "btnApply_Click", bridge, EventArgs.Empty);

            Assert.IsTrue(amp.IsBridged);
            Assert.AreEqual(SVFLAGS.READONLY, amp.objDelay[1].StateVariables[1].Flags & SVFLAGS.READONLY);
            Assert.IsTrue(bridge.IsDisposed && delay.IsDisposed);
            Assert.AreEqual(0, amp.ChildWindowList.Count);
        }

        // The delay window shows each channel's delay in milliseconds, feet and meters; a delay
        // typed in feet is stored in milliseconds.
        [Test]
        public void TheDelayWindowShowsTimeAndDistance()
        {
            Amp amp = Make<Amp>(5);
            amp.objDelay[0].StateVariables[1].SetValue(this, 10f);
            Form delay = Window(amp, 0x056401);

            Assert.AreEqual("10.00 ms", Shown(Field<TeltaNexSpinner>(delay, "spDelayMs1")));
            Assert.AreEqual("11.3 ft", Shown(Field<TeltaNexSpinner>(delay, "spDelayFeet1")));
            Assert.AreEqual("3.43 m", Shown(Field<TeltaNexSpinner>(delay, "spDelayMeters1")));
            Type(Field<TeltaNexSpinner>(delay, "spDelayMeters2"), "6.86");
            Assert.AreEqual(20.0, amp.objDelay[1].StateVariables[1].UnitValue, 0.01);
        }

        // The limiter window shows the threshold in dBFS or in volts of the amplifier model, and
        // offline offers the model to choose.
        [Test]
        public void TheLimiterWindowShowsTheThresholdInDecibelsOrVolts()
        {
            Amp amp = Make<Amp>(5);
            amp.objLimiter[1].StateVariables[0].SetValue(this, -6.0206f);
            Form limiter = Window(amp, 0x066E02);
            TeltaNexLabel threshold = Field<TeltaNexLabel>(limiter, "lblSVThreshold");

            ControlHost.Invoke(limiter, "btnVolts_Click", limiter, EventArgs.Empty);
            Assert.AreEqual("29.5 V", threshold.SluggedText);
            amp.objAmpGlobal.StateVariables[6].SetValue(this, 0);
            threshold.Attached();
            Assert.AreEqual("23.5 V", threshold.SluggedText);
            ControlHost.Invoke(limiter, "btndBFS_Click", limiter, EventArgs.Empty);
            Assert.AreEqual("-6.02 dB", threshold.SluggedText);
            Assert.IsTrue(Field<TeltaNexComboBox>(limiter, "cbAmpModel").Visible);
        }

        // The crossover window's linked frequency sets channel 1's low pass and channel 2's high
        // pass, and its enable turns on both channels' filters; its graph holds a crossover curve
        // per channel that takes the shape of that channel's filters, and bridged only channel 1's.
        [Test]
        public void TheCrossoverWindowLinksTheChannels()
        {
            Amp amp = Make<Amp>(5);
            Form xover = Window(amp, 0x043C01);

            Type(Field<TeltaNexSpinner>(xover, "spXOverFreq"), "250");
            Assert.AreEqual(250.0, amp.objXOver[0].StateVariables[(ushort)ParamVariable.FREQUENCY_LP].UnitValue, 0.01);
            Assert.AreEqual(250.0, amp.objXOver[1].StateVariables[(ushort)ParamVariable.FREQUENCY_HP].UnitValue, 0.01);
            TeltaNexEQGraph graph = Field<TeltaNexEQGraph>(xover, "theGraph");
            Assert.IsInstanceOf<TeltaNexCrossoverCurve>(graph.Channels[0].Curves[1]);
            Assert.IsTrue(graph.Channels[0].Curves[1].IsVisible);
            Assert.AreEqual(0.0, graph.Channels[0].Curves[1].ComputeGainDB(25), 0.1);
            TeltaNexOnOffButton enable = Field<TeltaNexOnOffButton>(xover, "btnXOverEnable");
            ControlHost.Mouse(enable, "OnMouseDown", 5, 5);
            ControlHost.Mouse(enable, "OnMouseUp", 5, 5);
            Assert.Less(graph.Channels[0].Curves[0].ComputeGainDB(2500), -40.0);
            Assert.Less(graph.Channels[0].Curves[1].ComputeGainDB(25), -40.0);
            Assert.Greater(graph.Channels[0].Curves[1].ComputeGainDB(2500), -1.0);

            xover.Close();
            amp.IsBridged = true;
            xover = Window(amp, 0x043C01);
            Assert.IsFalse(Field<TeltaNexEQGraph>(xover, "theGraph").Channels[0].Curves[1].IsVisible);
            Assert.IsTrue(Field<TeltaNexPanel>(xover, "pnlIndependent").Visible);
        }

        // An output EQ dropped on an EQ graph becomes a channel of its four bands; the bands of a
        // new device are off at 0 dB, and a drag from the 0 dB line switches band 1 on and moves
        // it.
        [Test]
        public void ADroppedOutputEqShowsItsBandsAndADragMovesThem()
        {
            Amp amp = Make<Amp>(5);
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.Size = new System.Drawing.Size(500, 300);
            graph.AttachObject(amp.objOutputEQ[0]);
            double[] centres = Array.ConvertAll(graph.Channels[0].Curves, c => ((TeltaNexParametricEQCurve)c).CenterFreq);
            Assert.AreEqual(new double[] { 100, 1000, 4000, 10000 }, centres);
            using (ControlHost.Show(graph))
            {
                graph.Refresh();
                int x = (int)graph.ConvertFreqToX(100) + graph.MarginWidth;
                int y = (int)graph.ConvertGainToY(0) + graph.MarginHeight;
                Graphs.EQGraphTests.Drag(graph, x, y, x + 60, y - 40);
                StateVariableCollection band1 = amp.objOutputEQ[0].StateVariables;
                Assert.AreEqual(1.0, band1[0].UnitValue);
                Assert.AreEqual(graph.ConvertXToFreq(x + 60 - graph.MarginWidth), band1[1].UnitValue, 2.0);
                Assert.AreEqual(graph.ConvertYToGain(y - 40 - graph.MarginHeight), band1[3].UnitValue, 0.5);
            }
        }

        // A dropped crossover becomes a crossover curve bound as the crossover window binds it:
        // it shows the device's enabled highpass and its lowpass, and a drag moves the highpass.
        [Test]
        public void ADroppedCrossoverShowsTheDevicesFrequenciesAndADragMovesThem()
        {
            Amp amp = Make<Amp>(5);
            StateVariableCollection xover = amp.objXOver[0].StateVariables;
            xover[(ushort)ParamVariable.ENABLE_HP].Value = 1;
            xover[(ushort)ParamVariable.FREQUENCY_HP].SetValue(this, 339.6f);
            xover[(ushort)ParamVariable.FREQUENCY_LP].SetValue(this, 8000f);
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.Size = new System.Drawing.Size(500, 300);
            graph.AttachObject(amp.objXOver[0]);
            TeltaNexCrossoverCurve curve = (TeltaNexCrossoverCurve)graph.Channels[0].Curves[0];
            Assert.IsTrue(curve.HighpassActive);
            Assert.AreEqual(339.6, curve.HighpassFrequency, 0.5);
            Assert.AreEqual(8000.0, curve.LowpassFrequency, 1.0);
            using (ControlHost.Show(graph))
            {
                graph.Refresh();
                int x = (int)graph.ConvertFreqToX(339.6) + graph.MarginWidth;
                int y = (int)graph.ConvertGainToY(curve.ComputeGainDB(339.6)) + graph.MarginHeight;
                Graphs.EQGraphTests.Drag(graph, x, y, x + 40, y);
                Assert.AreEqual(graph.ConvertXToFreq(x + 40 - graph.MarginWidth), xover[(ushort)ParamVariable.FREQUENCY_HP].UnitValue, 2.0);
            }
        }

        // The master panel of two amplifiers drives both, and makes the master windows its
        // buttons ask for.
        [Test]
        public void TheMasterPanelDrivesBothAmplifiers()
        {
            Amp first = Make<Amp>(5);
            Amp second = Make<Amp>(6);
            List<PanelNode> nodes = new List<PanelNode> { new PanelNode("Amp 5", first.ClassName, 143, 5), new PanelNode("Amp 6", second.ClassName, 143, 6) };
            XTi2MasterProductForm master = new XTi2MasterProductForm(nodes);
            master.Show();

            Type((TeltaNexSpinner)master.Controls.Find("Gain 2", true)[0], "-12");
            Assert.AreEqual(-12.0, first.objAmpOutput[1].StateVariables[0].UnitValue, 0.01);
            Assert.AreEqual(-12.0, second.objAmpOutput[1].StateVariables[0].UnitValue, 0.01);
            Assert.AreEqual("XTI 2 MASTER PANEL", ((TeltaNexLabel)master.Controls.Find("lblModelName", true)[0]).Text);

            MasterControlPanel limiter = master.FormFactory(new FormId(0, 0, 0x0206));
            Assert.IsInstanceOf<XTi2MasterLimiterForm>(limiter);
            Type((TeltaNexSpinner)limiter.Controls.Find("Threshold", true)[0], "-10");
            Assert.AreEqual(-10.0, second.objLimiter[1].StateVariables[0].UnitValue, 0.01);
            Assert.AreEqual(0.0, second.objLimiter[0].StateVariables[0].UnitValue, 0.01);
            Assert.IsNull(master.FormFactory(new FormId(0, 0, (uint)CQPanels.INTERNAL)));
            Assert.IsInstanceOf<XTi2MasterXOverForm>(XTi2MasterChannelFormManager.GetMasterFormProxy(new FormId(0, 0, 4),
                new List<PanelNodeChannel> { new PanelNodeChannel("Amp 5", first.ClassName, 143, 5, new List<Channel> { new Channel("Output 1", 1, eChannelType.Output) }) }));
        }

        // The master panel, run from the panel list, opens its windows in the host, each with an
        // id of its own.
        [Test]
        public void TheMasterPanelsWindowsOpenWithTheirOwnIds()
        {
            Amp first = Make<Amp>(5);
            DesignerHost host = new DesignerHost();
            MasterControlPanelManager manager = new MasterControlPanelManager();
            manager.Initialize();
            manager.AddMasterControlPanel(new MasterControlPanelType("XTi 2 Master Panel", typeof(XTi2MasterProductForm).FullName,
                typeof(XTi2MasterProductForm).Assembly.Location, new List<ushort> { 143 }));
            MasterPanelPresenter.Instance.Initialize(null, manager, host);
            // A second master panel takes the next slot, which its windows' ids carry.
            MasterPanelPresenter.Instance.AddPanel(new MasterControlPanelItem(typeof(XTi2MasterProductForm).FullName, "", "Others",
                new List<PanelNode> { new PanelNode("Amp 5", first.ClassName, 143, 5) }));
            MasterPanelPresenter.Instance.AddPanel(new MasterControlPanelItem(typeof(XTi2MasterProductForm).FullName, "", "Amps",
                new List<PanelNode> { new PanelNode("Amp 5", first.ClassName, 143, 5) }));
            MasterPanelPresenter.Instance.ActivatePanel("Amps");
            Form master = host.Running[manager.GetFormId("Amps").ToString()];
            master.Show();

            ((Button)master.Controls.Find("Limiter 2", true)[0]).PerformClick();
            ((Button)master.Controls.Find("Delay", true)[0]).PerformClick();
            host.CloseAll();
            Assert.AreEqual(2, host.Displayed.Count);
            Assert.AreEqual(2, host.Displayed[0].Type);
            Assert.AreNotEqual(host.Displayed[0], host.Displayed[1]);
            Assert.AreEqual(manager.GetFormId("Amps").ID & 0xFF, (host.Displayed[0].ID >> 16) & 0xFF);
        }
    }
}
