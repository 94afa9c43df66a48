/*
 * Exercises the EQ graph against a fresh GraphDevice that the GraphDeviceTests base builds before
 * each test and removes after it. Graphs are made in three ways: from a device object through
 * AttachObject, through GraphDevice.EQGraph, or by setting curve counts and then calling
 * SpawnGraphCurveHierarchy. Mouse input reaches the graph's handlers by reflection through
 * ControlHost. Pixel positions come from the graph's conversion methods plus MarginWidth and
 * MarginHeight, because the conversions give plot coordinates while mouse events carry control
 * coordinates. Results are checked through the inverse conversion, with tolerances for pixel
 * rounding.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// The jobs of the EQ graph beyond the trial: building it from a device's blocks, its other
    /// curve kinds and control blocks, its menu and its upkeep.
    /// </summary>
    [TestFixture]
    public class EQGraphTests : GraphDeviceTests
    {
        /// <summary>
        /// Plays a press, a single move and a release, so the handlers see one jump from start to
        /// end rather than a path.
        /// </summary>
        internal static void Drag(Control c, int x, int y, int toX, int toY)
        {
            ControlHost.Mouse(c, "OnMouseDown", x, y);
            ControlHost.Mouse(c, "OnMouseMove", toX, toY);
            ControlHost.Mouse(c, "OnMouseUp", toX, toY);
        }

        [Test]
        public void ADroppedEqObjectBecomesAChannelOfBandsBoundToTheDevice()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            // The Eq object's three bands of five parameters become one channel of three
            // parametric curves.
            graph.AttachObject(_device.Eq);
            Assert.AreEqual(1, graph.Channels.Length);
            Assert.AreEqual(3, graph.NumParametricCurvesPerChannel);
            TeltaNexParametricEQCurve band3 = (TeltaNexParametricEQCurve)graph.Channels[0].Curves[2];
            // The third band's default frequency is 250 * 4^2 = 4000 Hz.
            Assert.AreEqual(4000.0, band3.CenterFreq, 1e-6);
            Assert.AreEqual(ControlAttachMode.Attached, graph.ControlAttachMode);
            // Band(2, 3) is ID 13, the third band's gain; the device write must reach the curve
            // without any graph call.
            _device.Band(2, 3).SetValue(this, -9f);
            Assert.AreEqual(-9.0, band3.GainDB, 1e-6);
        }

        [Test]
        public void DraggingACrossoverWritesItsGainAndFrequencies()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            // The size is set before attaching, so the conversions below work on a 500 by 300
            // control.
            graph.Size = new System.Drawing.Size(500, 300);
            graph.AttachObject(_device.Xover);
            TeltaNexCrossoverCurve xover = (TeltaNexCrossoverCurve)graph.Channels[0].Curves[0];
            using (ControlHost.Show(graph))
            {
                // Repaints before positions are computed, as a shown panel would be drawn before
                // any click.
                graph.Refresh();
                int mw = graph.MarginWidth, mh = graph.MarginHeight;
                // The gain handle sits between the two frequencies, at the band's gain (0 dB).
                float gainX = (graph.ConvertFreqToX(100) + graph.ConvertFreqToX(8000)) / 2;
                // The 0 dB row in plot coordinates; the margins are added only when building mouse
                // positions.
                int y0 = (int)graph.ConvertGainToY(0);
                Drag(graph, (int)gainX + mw, y0 + mh, (int)gainX + mw, y0 + mh + 40);
                // The dropped row, converted back to gain, must appear both in the device's
                // crossover gain and in the channel's BandpassGain.
                Assert.AreEqual(graph.ConvertYToGain(y0 + 40), _device.Xover.StateVariables[GraphDevice.XoverGain].UnitValue, 0.01);
                Assert.AreEqual(graph.ConvertYToGain(y0 + 40), graph.Channels[0].BandpassGain, 0.01);

                // The gain changed, so the graph is repainted before the highpass handle is
                // located.
                graph.Refresh();
                int hpX = (int)graph.ConvertFreqToX(100);
                // The highpass handle lies on the curve at 100 Hz, at the crossover's computed
                // gain there.
                int hpY = (int)graph.ConvertGainToY(xover.ComputeGainDB(100));
                Drag(graph, hpX + mw, hpY + mh, hpX + mw + 50, hpY + mh);
                // A 50 pixel move at this width is many hertz, so a 1 Hz tolerance only absorbs
                // rounding.
                Assert.AreEqual(graph.ConvertXToFreq(hpX + 50), _device.Xover.StateVariables[GraphDevice.HpFreq].UnitValue, 1.0);
            }
        }

        [Test]
        public void DraggingADeEsserMovesItsFrequency()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.Size = new System.Drawing.Size(500, 300);
            // Without a device, the counts are set first and the curves are then created by
            // SpawnGraphCurveHierarchy.
            graph.SetChannelCount(1);
            graph.SetNumDeEsserCurvesPerChannel(1);
            graph.SpawnGraphCurveHierarchy();
            TeltaNexDeEsserCurve deEsser = (TeltaNexDeEsserCurve)graph.Channels[0].Curves[0];
            using (ControlHost.Show(graph))
            {
                // The de-esser curve is selected before it is dragged.
                graph.SetSelectedCurve(0, 0);
                graph.Refresh();
                int x = (int)graph.ConvertFreqToX(deEsser.Frequency);
                int y = (int)graph.ConvertGainToY(0);
                Drag(graph, x + graph.MarginWidth, y + graph.MarginHeight, x + graph.MarginWidth + 40, y + graph.MarginHeight);
                // Nothing is attached here, so the new frequency is read from the curve itself.
                Assert.AreEqual(graph.ConvertXToFreq(x + 40), deEsser.Frequency, 1.0);
            }
        }

        [Test]
        public void DraggingABandsControlBlockMovesItsFrequency()
        {
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            graph.ShowBlocks = true;
            using (ControlHost.Show(graph))
            {
                graph.Refresh();
                // The blocks sit in a row under the plot, each centred on its band's frequency.
                int x = (int)graph.ConvertFreqToX(4000) + graph.MarginWidth;
                // Halfway down the block row, which starts at GraphAndMarginHeight below the top
                // of the control.
                int y = graph.GraphAndMarginHeight + graph.BlockHeight / 2;
                Drag(graph, x, y, x + 30, y);
                // Band(2, 1) is ID 11, the third band's frequency.
                double moved = _device.Band(2, 1).UnitValue;
                Assert.AreEqual(graph.ConvertXToFreq(graph.ConvertFreqToX(4000) + 30), moved, 100.0);
                // With a 100 Hz tolerance, this also shows the band really moved up from 4000 Hz.
                Assert.Greater(moved, 4500.0);
                // Dragging a block also selects its curve.
                Assert.AreSame(graph.Channels[0].Curves[2], graph.SelectedCurve);
            }
        }

        // Lowering the band count in the graph setup removes the last band: the crossover behind
        // it moves up, and selecting it by its band number, as selector panels do, still finds it.
        [Test]
        public void ACrossoverMovedUpByARemovedBandIsSelectedByItsBandNumber()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.SetChannelCount(1);
            graph.SetNumParametricCurvesPerChannel(2);
            graph.SetNumCrossoverCurvesPerChannel(1);
            graph.SpawnGraphCurveHierarchy();
            // Parametric curves come first in a channel, so with two bands the crossover is at
            // index 2.
            TeltaNexCrossoverCurve xover = (TeltaNexCrossoverCurve)graph.Channels[0].Curves[2];
            graph.RemoveCurves(-1, 0, 0, 0, graph.Channels[0]);
            // BandNumber is read after the removal.
            graph.SetSelectedCurve(xover.BandNumber, 0);
            Assert.AreSame(xover, graph.SelectedCurve);
        }

        [Test]
        public void TheMenuSetsTheSelectedBandInactiveAndResetsIt()
        {
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            using (ControlHost.Show(graph))
            {
                graph.SetSelectedCurve(1, 0);
                // A right press at (5, 5) opens the graph's menu for the selected band 1.
                ControlHost.Mouse(graph, "OnMouseDown", 5, 5, MouseButtons.Right);
                ToolStripItem toggle = graph.ContextMenuStrip.Items[0];
                Assert.AreEqual("Set Selected Inactive", toggle.Text);
                toggle.PerformClick();
                // Band(1, 0) is ID 5, the second band's active flag; 0 means inactive.
                Assert.AreEqual(0.0, _device.Band(1, 0).UnitValue);

                // The gain is moved away from its default so the reset can be seen.
                _device.Band(1, 3).SetValue(this, 12f);
                ControlHost.Mouse(graph, "OnMouseDown", 5, 5, MouseButtons.Right);
                graph.ContextMenuStrip.Items[1].PerformClick();
                // -4 is BandGains[1], the default the reset writes back to the device.
                Assert.AreEqual(-4.0, _device.Band(1, 3).UnitValue, 1e-6);
                Assert.AreEqual(-4.0, ((TeltaNexParametricEQCurve)graph.Channels[0].Curves[1]).GainDB, 1e-6);
            }
        }

        [Test]
        public void ABandWhoseDeviceIsGoneMakesTheGraphDetachedWithAnAlert()
        {
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            // Passes AlertString as the message so an unexpected mode shows its reason.
            Assert.AreEqual(ControlAttachMode.Attached, graph.ControlAttachMode, graph.AlertString);
            PEQ_Params lost = GraphDevice.BandParams(1);
            // The Eq object holds only IDs 0 to 14, so gain ID 99 resolves to no parameter.
            lost._GainSVI.svID = 99;
            graph.Channels[0].Curves[1].Parameters = new GraphParamBase[] { lost };
            graph.Channels[0].Curves[1].Attach();
            // The mode is reassessed explicitly after the curve is rebound.
            graph.AssessControlAttachMode();
            Assert.AreEqual(ControlAttachMode.Detached, graph.ControlAttachMode);
            StringAssert.Contains("gain", graph.AlertString);
            // A graph with no curves bound reports Unattached instead of Detached.
            Assert.AreEqual(ControlAttachMode.Unattached, new TeltaNexEQGraph().ControlAttachMode);
        }
    }
}
