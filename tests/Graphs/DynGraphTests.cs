/*
 * Drives the dynamics graph against the shared device's compressor and AGC blocks: attaching,
 * editing threshold, ratio and gain with synthetic mouse events, following device changes, saving
 * and loading through EQGraphUpkeepTests' helpers, readdressing and clearing. The AGC tests build
 * a data model over six variables and a parameter set from one buddy, and check the transfer
 * curve, change events and XML output.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// The dynamics graph: a device's compressor dropped on it, edited with the mouse, followed,
    /// saved and moved.
    /// </summary>
    [TestFixture]
    public class DynGraphTests : GraphDeviceTests
    {
        /// <summary>
        /// Looks up a compressor variable by id, using GraphDevice's id constants.
        /// </summary>
        private StateVariable Comp(ushort id)
        {
            return _device.Comp.StateVariables[id];
        }

        private TeltaNexDynProcessorGraph CompressorGraph()
        {
            // A fixed 300 by 300 size gives the coordinate conversions a definite scale before the
            // graph is shown.
            TeltaNexDynProcessorGraph graph = new TeltaNexDynProcessorGraph();
            graph.Size = new Size(300, 300);
            graph.AttachObject(_device.Comp);
            return graph;
        }

        [Test]
        public void DraggingTheThresholdAndRatioHandlesAndTheWheelWriteTheCompressor()
        {
            TeltaNexDynProcessorGraph graph = CompressorGraph();
            Assert.AreEqual(DynGraphType.COMPRESSOR, graph.DynGraphType);
            TeltaNexCompressorCurve curve = (TeltaNexCompressorCurve)graph.Channels[0].Curves[0];
            Assert.AreEqual(-20.0, curve.Threshold, 1e-6);
            Assert.AreEqual(4.0, curve.Ratio, 1e-6);
            using (ControlHost.Show(graph))
            {
                graph.Refresh();
                // Conversions work in plot coordinates, so the margin offsets are added to aim the
                // mouse and subtracted when converting a drop point back.
                int ox = graph.MarginWidthOffset, oy = graph.MarginHeightOffset;
                // The threshold handle sits at (threshold, threshold + gain).
                int x = (int)graph.ConvertInputToX(-20) + ox, y = (int)graph.ConvertOutputToY(-20) + oy;
                ControlHost.Mouse(graph, "OnMouseDown", x, y);
                ControlHost.Mouse(graph, "OnMouseMove", x + 20, y);
                ControlHost.Mouse(graph, "OnMouseUp", x + 20, y);
                // The expected threshold comes from the drop point through the graph's own inverse
                // conversion, so pixel rounding cannot fail the check.
                double threshold = graph.ConvertXToInput(x + 20 - ox);
                Assert.AreEqual(threshold, Comp(GraphDevice.CompThreshold).UnitValue, 0.01);

                // The ratio handle sits at the top of the input range: output threshold + (20 -
                // threshold) / 4. Pulling it down to 5 dB above the threshold makes the ratio
                // (20 - threshold) / 5.
                graph.Refresh();
                x = (int)graph.ConvertInputToX(20) + ox;
                y = (int)graph.ConvertOutputToY(threshold + (20 - threshold) / 4) + oy;
                int toY = (int)graph.ConvertOutputToY(threshold + 5) + oy;
                ControlHost.Mouse(graph, "OnMouseDown", x, y);
                ControlHost.Mouse(graph, "OnMouseMove", x, toY);
                ControlHost.Mouse(graph, "OnMouseUp", x, toY);
                // Example: with a threshold of -10 the handle starts at -10 + 30 / 4 = -2.5 dB,
                // and dropping it at -5 dB gives a ratio of 30 / 5 = 6.
                Assert.AreEqual((20 - threshold) / (graph.ConvertYToOutput(toY - oy) - threshold), Comp(GraphDevice.CompRatio).UnitValue, 0.01);

                // A wheel notch raises the gain by 2 dB.
                ControlHost.Mouse(graph, "OnMouseWheel", x, y, MouseButtons.None, 120);
                // The wheel delta of 120 is one notch, so the gain goes from 0 to 2.
                Assert.AreEqual(2.0, Comp(GraphDevice.CompGain).UnitValue, 1e-6);
            }
        }

        [Test]
        public void TheCurveFollowsTheDeviceAndALimiterStaysInfinite()
        {
            TeltaNexDynProcessorGraph graph = CompressorGraph();
            TeltaNexCompressorCurve curve = (TeltaNexCompressorCurve)graph.Channels[0].Curves[0];
            // Values set on the device reach the curve without any call on the graph.
            Comp(GraphDevice.CompThreshold).SetValue(this, -35f);
            Comp(GraphDevice.CompRatio).SetValue(this, 10f);
            Assert.AreEqual(-35.0, curve.Threshold, 1e-6);
            Assert.AreEqual(10.0, curve.Ratio, 1e-6);
            Assert.AreEqual(ControlAttachMode.Attached, graph.ControlAttachMode);
            // A limiter curve's ratio is positive infinity even when freshly made and unattached.
            Assert.IsTrue(double.IsPositiveInfinity(new TeltaNexDynLimiterCurve().Ratio));
        }

        [Test]
        public void ASavedGraphLoadsWithItsChannelsAndParameters()
        {
            TeltaNexDynProcessorGraph graph = CompressorGraph();
            string xml = EQGraphUpkeepTests.Save(graph);
            TeltaNexDynProcessorGraph loaded = EQGraphUpkeepTests.Load<TeltaNexDynProcessorGraph>(xml);
            Assert.AreEqual(DynGraphType.COMPRESSOR, loaded.DynGraphType);
            Assert.AreEqual(1, loaded.Channels.Count);
            TeltaNexCompressorCurve curve = (TeltaNexCompressorCurve)loaded.Channels[0].Curves[0];
            Assert.AreEqual(GraphDevice.CompThreshold, curve.ParameterList[0].ThresholdSVI.svID);
            // Saving the loaded graph gives identical XML, so every saved setting is read back.
            Assert.AreEqual(xml, EQGraphUpkeepTests.Save(loaded));
            Comp(GraphDevice.CompThreshold).SetValue(this, -10f);
            // The loaded graph is bound to the live device again, so later device changes reach
            // its curve.
            Assert.AreEqual(-10.0, curve.Threshold, 1e-6);
        }

        [Test]
        public void ReaddressingMovesTheCurvesAndClearingEmptiesTheGraph()
        {
            TeltaNexDynProcessorGraph graph = CompressorGraph();
            graph.Readdress(new Dictionary<ushort, ushort> { { GraphDevice.Address, 4300 } });
            foreach (StateVariableItem svi in graph.GetSVIList())
                Assert.AreEqual(4300, svi.NodeAddr);
            // After readdressing, every variable points at 4300 instead of the shared device, and
            // the graph reports itself detached.
            Assert.AreEqual(ControlAttachMode.Detached, graph.ControlAttachMode);
            ((IGraph)graph).ClearAllParameters();
            Assert.AreEqual(0, graph.Channels.Count);
            Assert.AreEqual(0, graph.GetSVIList().Count);
        }
        private StateVariable Agc(ushort id)
        {
            return _device.Agc.StateVariables[id];
        }

        [Test]
        public void AnAgcModelIsShownAndTellsOfItsChanges()
        {
            // The constructor takes the active, target, gain, window, low and limit variables in
            // that order, and the model is attached at once.
            TeltaNexAGCDataModel model = new TeltaNexAGCDataModel(Agc(GraphDevice.AgcActive), Agc(GraphDevice.AgcTarget),
                Agc(GraphDevice.AgcGain), Agc(GraphDevice.AgcWindow), Agc(GraphDevice.AgcLow), Agc(GraphDevice.AgcLimit));
            Assert.IsTrue(model.isAttached);
            Assert.AreEqual(-20.0, model.Target, 1e-6);
            double target = 0;
            model.TargetChanged += delegate(object sender, double value) { target = value; };
            TeltaNexDynProcessorGraph graph = new TeltaNexDynProcessorGraph();
            graph.AttachDataModel(model);
            Assert.AreEqual(DynGraphType.AGC, graph.DynGraphType);
            TeltaNexAGCCurve curve = (TeltaNexAGCCurve)graph.Channels[0].Curves[0];
            Assert.AreSame(model, curve.Model);
            // -40 dB in is raised by the maximum gain, 12 dB, toward the target window's floor of
            // -23 dB; -10 dB in is brought down to the window's top, -17 dB.
            Assert.AreEqual(-28.0, curve.Transfer(-40), 1e-6);
            Assert.AreEqual(-17.0, curve.Transfer(-10), 1e-6);

            // Setting Value alone is followed by an explicit DataChange notification, which the
            // model reacts to; a target of -30 moves the window top to -27, so -10 dB in comes out
            // at -27.
            Agc(GraphDevice.AgcTarget).Value = -30f;
            Agc(GraphDevice.AgcTarget).FireChangeNotification(this, eSvChangeType.DataChange);
            Assert.AreEqual(-30.0, target, 1e-6);
            Assert.AreEqual(-27.0, curve.Transfer(-10), 1e-6);

            model.Window = 10;
            // Setting the model's Window writes through to the device's window variable.
            Assert.AreEqual(10.0, Agc(GraphDevice.AgcWindow).UnitValue, 1e-6);
        }

        [Test]
        public void AnAgcParameterSetIsWrittenAsAParameterList()
        {
            DynProcessorGraphParams parameters = new DynProcessorGraphParams();
            // Attaching through the target variable finds its buddies on the AGC object, and the
            // threshold comes from the low variable.
            parameters.AttachBuddies(Agc(GraphDevice.AgcTarget), _device.Agc);
            Assert.AreEqual(GraphDevice.AgcLow, parameters.ThresholdSVI.svID);
            TeltaNexAGCParametersModel model = new TeltaNexAGCParametersModel(parameters);
            Assert.IsTrue(model.hasLimiter);
            Assert.AreEqual(-5.0, model.LimiterThreshold, 1e-6);
            System.IO.StringWriter text = new System.IO.StringWriter();
            System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(text);
            model.ToXml(w);
            w.Flush();
            StringAssert.StartsWith("<ParameterList><Parameter Active=\"0\"", text.ToString());
            StringAssert.Contains("Target=\"1\"", text.ToString());
        }
    }
}
