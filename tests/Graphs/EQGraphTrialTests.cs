using System.Drawing;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// An EQ graph as a user meets it: three bands of one device on a shown form, edited with the
    /// mouse and followed when the device changes.
    /// </summary>
    [TestFixture]
    public class EQGraphTrialTests : GraphDeviceTests
    {
        [Test]
        public void DraggingABandAndChangingTheDeviceMoveEachOther()
        {
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            using (ControlHost.Show(graph))
            {
                graph.Refresh();
                TeltaNexParametricEQCurve band2 = (TeltaNexParametricEQCurve)graph.Channels[0].Curves[1];
                Assert.AreEqual(1000.0, band2.CenterFreq, 1e-6);

                // Band 2's handle sits at its frequency and gain (-4 dB); dragging it 60 pixels up
                // raises the band's gain.
                int x = (int)(graph.ConvertFreqToX(1000) + graph.MarginWidth);
                int y = (int)(graph.ConvertGainToY(-4) + graph.MarginHeight);
                ControlHost.Mouse(graph, "OnMouseDown", x, y);
                ControlHost.Mouse(graph, "OnMouseMove", x, y - 60);
                ControlHost.Mouse(graph, "OnMouseUp", x, y - 60);
                StateVariable gain2 = _device.Band(1, 3);
                Assert.AreEqual(graph.ConvertYToGain(graph.ConvertGainToY(-4) - 60), gain2.UnitValue, 0.2);
                Assert.Greater(gain2.UnitValue, 0.0);
                Assert.AreEqual(gain2.UnitValue, band2.GainDB, 1e-6);

                // The device moves band 1 to 2 kHz: the curve follows and its handle is found there.
                _device.Band(0, 1).SetValue(this, 2000f);
                TeltaNexParametricEQCurve band1 = (TeltaNexParametricEQCurve)graph.Channels[0].Curves[0];
                Assert.AreEqual(2000.0, band1.CenterFreq, 1e-6);
                graph.Refresh();
                Assert.IsTrue(band1.PointOnNubs((int)graph.ConvertFreqToX(2000), (int)graph.ConvertGainToY(6), false));
                Assert.IsFalse(band1.PointOnNubs((int)graph.ConvertFreqToX(250), (int)graph.ConvertGainToY(6), false));
            }
        }
    }
}
