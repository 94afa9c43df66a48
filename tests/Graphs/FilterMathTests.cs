using System;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Graphs;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// The responses the EQ curves draw, against values worked out by hand: a curve's gain at a
    /// frequency comes from the filter math (FilterMath) for its type, frequency, gain and Q.
    /// </summary>
    [TestFixture]
    public class FilterMathTests
    {
        private static TeltaNexParametricEQCurve Band(FilterType type, double frequency, double gainDB, double q)
        {
            TeltaNexParametricEQCurve curve = new TeltaNexParametricEQCurve();
            curve.Filter = type;
            curve.CenterFreq = frequency;
            curve.GainDB = gainDB;
            curve.Q = q;
            return curve;
        }

        [Test]
        public void ABellHasItsGainAtItsCentreAndNoneFarAway()
        {
            TeltaNexParametricEQCurve bell = Band(FilterType.Parametric, 1000, 6, 2);
            Assert.AreEqual(6.0, bell.ComputeGainDB(1000), 1e-9);
            Assert.AreEqual(0.0, bell.ComputeGainDB(20), 0.01);
            // The response is symmetric on a log scale: an octave either side is the same.
            Assert.AreEqual(bell.ComputeGainDB(500), bell.ComputeGainDB(2000), 1e-9);
            // A cut is the boost's mirror image.
            Assert.AreEqual(-bell.ComputeGainDB(700), Band(FilterType.Parametric, 1000, -6, 2).ComputeGainDB(700), 1e-9);
        }

        [Test]
        public void ButterworthAndLinkwitzRileyPassFiltersMeetTheirCornerValues()
        {
            // A second-order Butterworth highpass is 3 dB down at its corner and 10 log10(17) =
            // 12.3 dB down an octave below it (|H|² = x⁴ / (1 + x⁴), x = 1/2).
            TeltaNexParametricEQCurve hp = Band(FilterType.HighPassButterworth_12db, 1000, 0, 1);
            Assert.AreEqual(-10 * Math.Log10(2), hp.ComputeGainDB(1000), 1e-6);
            Assert.AreEqual(-10 * Math.Log10(17), hp.ComputeGainDB(500), 1e-6);
            // A fourth-order Butterworth lowpass is 3 dB down at its corner too, and 24.1 dB an
            // octave above (x = 2: 1 + 2⁸ = 257).
            TeltaNexParametricEQCurve lp = Band(FilterType.LowPassButterworth_24db, 1000, 0, 1);
            Assert.AreEqual(-10 * Math.Log10(2), lp.ComputeGainDB(1000), 1e-6);
            Assert.AreEqual(-10 * Math.Log10(257), lp.ComputeGainDB(2000), 1e-6);
            // A Linkwitz-Riley filter is 6 dB down at its corner.
            Assert.AreEqual(-20 * Math.Log10(2), Band(FilterType.HighPassLinkwitzRiley_24db, 1000, 0, 1).ComputeGainDB(1000), 1e-6);
            Assert.AreEqual(-20 * Math.Log10(2), Band(FilterType.LowPassLinkwitzRiley_48db, 1000, 0, 1).ComputeGainDB(1000), 1e-6);
            // A first-order highpass: |H|² = 1 / (1 + 1/x²), 7 dB down an octave below.
            Assert.AreEqual(-10 * Math.Log10(5), Band(FilterType.HighPass_6db, 1000, 0, 1).ComputeGainDB(500), 1e-6);
        }

        [Test]
        public void ABesselFilterIsThreeDecibelsDownAtItsCorner()
        {
            foreach (FilterType type in new FilterType[] { FilterType.LowPassBessel_12db, FilterType.HighPassBessel_18db, FilterType.LowPassBessel_48db })
            {
                Assert.AreEqual(-10 * Math.Log10(2), Band(type, 1000, 0, 1).ComputeGainDB(1000), 1e-6, type.ToString());
            }
            // A second-order Bessel lowpass, 3 / (s² + 3s + 3), at five times its -3 dB corner
            // (1.3617 rad/s): 20 log10(3 / |3 - 46.36 + 20.43j|) = -23.9 dB.
            double w = 5 * 1.36165412871613;
            double expected = 20 * Math.Log10(3 / Math.Sqrt((3 - w * w) * (3 - w * w) + 9 * w * w));
            Assert.AreEqual(expected, Band(FilterType.LowPassBessel_12db, 1000, 0, 1).ComputeGainDB(5000), 1e-3);
        }

        [Test]
        public void ShelvesReachTheirGainAndHaveHalfOfItAtTheCorner()
        {
            TeltaNexParametricEQCurve low = Band(FilterType.LowPassShelf, 200, 8, 1);
            low.Slope = 1;
            Assert.AreEqual(8.0, low.ComputeGainDB(20 * 0.01), 1e-3);
            Assert.AreEqual(4.0, low.ComputeGainDB(200), 1e-9);
            Assert.AreEqual(0.0, low.ComputeGainDB(20000), 1e-3);
            TeltaNexParametricEQCurve high = Band(FilterType.HighPassShelf_6db, 2000, -6, 1);
            Assert.AreEqual(-3.0, high.ComputeGainDB(2000), 1e-9);
            Assert.AreEqual(-6.0, high.ComputeGainDB(2e6), 1e-3);
            Assert.AreEqual(0.0, high.ComputeGainDB(2), 1e-3);
        }

        [Test]
        public void AllPassFiltersLeaveTheLevelAlone()
        {
            foreach (FilterType type in new FilterType[] { FilterType.AllPass1, FilterType.AllPass2, FilterType.APF })
            {
                TeltaNexParametricEQCurve ap = Band(type, 1000, 0, 3);
                foreach (double f in new double[] { 50, 1000, 7000 })
                {
                    Assert.AreEqual(0.0, ap.ComputeGainDB(f), 1e-9, type.ToString());
                }
            }
        }
    }
}
