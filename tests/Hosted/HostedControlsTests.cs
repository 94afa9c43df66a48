using System.Drawing;
using System.Net;
using System.Windows.Forms;
using BandManagerHostedControls;
using DeviceStandIn;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.AccessControl;
using TELTANEX.VALRIBEX.Tests.Controls;
using TELTANEX.VALRIBEX.Tests.Plugins;
using Amp = PrineRio.PrineRio;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Hosted
{
    /// <summary>
    /// The hosted controls on XTi 2 amplifiers made offline through the product catalogue:
    /// one EQ graph over the input EQs of two devices, and the monitor strip of a device.
    /// </summary>
    [TestFixture]
    public class HostedControlsTests : PluginTests
    {
        [Test]
        public void OneCurveOfTheGraphMovesTheEqualizersOfTwoDevices()
        {
            Amp left = Make<Amp>(31), right = Make<Amp>(32);
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.Size = new Size(500, 300);
            new ChannelControlManager().AttachToNodes(new Node[] { left, right }, graph);
            // Attaching sets the ranges to 20 to 20000 Hz and -25 to 25 dB, and makes eight curves
            // labelled 1 to 6, LF and HF; the first curve has four parameters.
            Assert.AreEqual(new double[] { 20, 20000, -25, 25 }, new double[] { graph.MinFreq, graph.MaxFreq, graph.MinGain, graph.MaxGain });
            string[] labels = System.Array.ConvertAll(graph.Channels[0].Curves, delegate(TeltaNexEQCurve c) { return c.CurveLabel; });
            Assert.AreEqual(new string[] { "1", "2", "3", "4", "5", "6", "LF", "HF" }, labels);
            Assert.AreEqual(4, graph.Channels[0].Curves[0].Parameters.Length);

            // Curve "1" is band 3 (state variables 10 to 14) of each channel's input EQ: it is
            // switched on and its handle dragged up and right from 125 Hz and 0 dB.
            using (ControlHost.Show(graph))
            {
                TeltaNexParametricEQCurve curve = (TeltaNexParametricEQCurve)graph.Channels[0].Curves[0];
                // The curve is switched on before the drag; it starts at 125 Hz, 0 dB and Q 1.
                curve.Active = true;
                Assert.AreEqual(new double[] { 125, 0, 1 }, new double[] { curve.CenterFreq, curve.GainDB, curve.Q });
                graph.Refresh();
                // The conversions work in plot-area pixels, so the margins are added to reach
                // control pixels here and subtracted again when converting back below.
                int x = (int)graph.ConvertFreqToX(125) + graph.MarginWidth;
                int y = (int)graph.ConvertGainToY(0) + graph.MarginHeight;
                ControlHost.Mouse(graph, "OnMouseDown", x, y);
                // Moving 60 pixels right and 40 up raises the frequency and the gain; screen y
                // grows downward, so a smaller y means more gain, hence the assertion that the
                // gain is above 3 dB.
                ControlHost.Mouse(graph, "OnMouseMove", x + 60, y - 40);
                ControlHost.Mouse(graph, "OnMouseUp", x + 60, y - 40);
                double frequency = graph.ConvertXToFreq(x + 60 - graph.MarginWidth);
                double gain = graph.ConvertYToGain(y - 40 - graph.MarginHeight);
                Assert.Greater(gain, 3.0);
                foreach (Amp amp in new Amp[] { left, right })
                {
                    foreach (Object eq in amp.objInputEQ)
                    {
                        // Every input EQ of both amplifiers must hold the dragged frequency within
                        // 2 Hz and the gain within 0.5 dB, which allows for the pixel rounding.
                        Assert.AreEqual(frequency, eq.StateVariables[11].UnitValue, 2.0);
                        Assert.AreEqual(gain, eq.StateVariables[13].UnitValue, 0.5);
                    }
                }
            }
        }

        [Test]
        public void ASelectorButtonSwitchesItsBandOffOnBothDevices()
        {
            Amp left = Make<Amp>(34), right = Make<Amp>(35);
            TeltaNexFormBase form = new TeltaNexFormBase();
            form.ClientSize = new Size(520, 400);
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.Name = "graph";
            graph.Size = new Size(500, 300);
            TeltaNexSelectorPanel selector = new TeltaNexSelectorPanel();
            selector.Name = "bands";
            selector.Bounds = new Rectangle(0, 310, 500, 60);
            form.Controls.Add(graph);
            form.Controls.Add(selector);
            form.Show();
            // The graph is attached only after the form is shown, and before the selector is
            // linked, so RedoGraph builds the buttons from the attached curves.
            new ChannelControlManager().AttachToNodes(new Node[] { left, right }, graph);
            selector.GraphName = "graph";
            graph.SelectorPanelName = "bands";
            selector.RedoGraph();

            // Button "1" is band 3 (state variables 10 to 14) of each channel's input EQ, which
            // the graph switches on.
            ((TeltaNexParametricEQCurve)graph.Channels[0].Curves[0]).Active = true;
            TeltaNexSelectorButton first = selector.Buttons[0];
            ControlHost.Mouse(first, "OnMouseDown", 5, 5, MouseButtons.Right);
            Assert.AreEqual("Set Inactive", first.ContextMenuStrip.Items[0].Text);
            // Set Inactive writes 0 to state variable 10 of every input EQ on both devices.
            first.ContextMenuStrip.Items[0].PerformClick();
            foreach (Amp amp in new Amp[] { left, right })
            {
                foreach (Object eq in amp.objInputEQ)
                {
                    Assert.AreEqual(0.0, eq.StateVariables[10].UnitValue);
                }
            }
            // The last menu item must be the mixed state editor.
            Assert.AreEqual("Mixed State Editor", first.ContextMenuStrip.Items[first.ContextMenuStrip.Items.Count - 1].Text);
        }

        [Test]
        public void TheMonitorFollowsADeviceAndIsResetTo124()
        {
            Amp amp = Make<Amp>(33);
            DeviceMonitorForm monitor = new DeviceMonitorForm(33);
            monitor.Show();
            Application.DoEvents();
            // The meters are stopped before the label is checked against the value written below.
            TeltaNexMeterBase.StopMeters();
            TeltaNexLabel level = AccessControlTests.Field<TeltaNexLabel>(monitor, "_levelDisplay1");
            amp.objAmpOutput[0].StateVariables[0].SetValue(this, -20f);
            // Writing -20 to the first output's variable 0 shows "-20 dB" in the level label.
            Assert.AreEqual("-20 dB", level.SluggedText);

            monitor.Reset();
            // After Reset the label's first item addresses node 124, and no control of the monitor
            // is visible.
            Assert.AreEqual(124, level.StateVariableItems[0].iAddr.node);
            foreach (Control c in monitor.Controls)
            {
                Assert.IsFalse(c.Visible, c.Name);
            }
        }

        // The monitor's clip and temperature indicators follow the device, played by the stand-in.
        [Test]
        public void TheMonitorShowsClipAndTemperature()
        {
            PluginOnlineTests.WithStandIn(false, delegate(StandInNetwork standIn, DiscoveryManager dm)
            {
                Amp amp = Make<Amp>(34);
                DeviceMonitorForm monitor = new DeviceMonitorForm(34);
                monitor.Show();
                // The node collection's Synchronizer is set to the monitor form before networking
                // starts.
                NodeCollectionManager.Synchronizer = monitor;
                standIn.AddDevice(34, 143, amp.ClassName, "Stage\\Left", "1.0.0");
                standIn.Start();
                dm.StartNetworking(new IPEndPoint(IPAddress.Loopback, standIn.Port));

                foreach (string name in new string[] { "_inputClip1", "_outputClip2", "_tempIndicator1", "_tempIndicator2" })
                {
                    StateVariable sv = AccessControlTests.Field<TeltaNexImgList>(monitor, name).StateVariableItems[0].SV;
                    object first = sv.Value;
                    PluginOnlineTests.WaitFor(() => !first.Equals(sv.Value));
                }
            });
        }
    }
}
