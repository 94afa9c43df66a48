/*
 * Tests buttons, LEDs and meters bound to the fixture device. Paint calls a control's DrawFast
 * into a bitmap of its size, as a panel's drawing pass would, and colours sampled at fixed points
 * are compared with alpha ignored. Meters share a static timer, so each meter test calls
 * StopMeters first; only explicit steps then move a meter. MeterTick invokes the private timer
 * callback by reflection, and PrepareControlForInvalidateEx is passed an elapsed time in seconds.
 * Button tests drive the mouse handlers through ControlHost and read the raw value the bound
 * parameter stores.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// Buttons, LEDs and meters: on/off, latching and momentary buttons, the system function
    /// button, colour, image and region LEDs, fast and gradient meters with their shared timer,
    /// the segmented dial, bar and advanced meters, the force button, scales and colour borders,
    /// and meter value equations.
    /// </summary>
    [TestFixture]
    public class ButtonLedMeterTests : DeviceTests
    {
        [TearDown]
        public void TearDown()
        {
            // The meter timer is static and shared. Stopping it after every test keeps it from
            // ticking into the next one.
            TeltaNexMeterBase.StopMeters();
        }

        private StateVariable Level
        {
            get { return _device[TestDevice.MeterId]; }
        }

        /// <summary>
        /// What DrawFast paints, as a panel's drawing pass does, into a bitmap the control's size.
        /// </summary>
        private static Bitmap Paint(Control control)
        {
            // A new Bitmap is fully transparent, so any pixel DrawFast does not touch keeps an
            // alpha of 0.
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                ((IDrawFastControl)control).DrawFast(g);
            }
            return bitmap;
        }

        private static Color PixelAt(Control control, int x, int y)
        {
            // Each call paints a fresh bitmap and disposes it after reading one pixel, so the
            // colour reflects the control's state at that moment.
            using (Bitmap bitmap = Paint(control))
            {
                return bitmap.GetPixel(x, y);
            }
        }

        private static void AssertColor(Color expected, Color actual)
        {
            // Both colours are rebuilt with full alpha, so only red, green and blue are compared.
            Assert.AreEqual(Color.FromArgb(expected.R, expected.G, expected.B), Color.FromArgb(actual.R, actual.G, actual.B));
        }

        /// <summary>
        /// One tick of the timer all meters share, as its thread would run it.
        /// </summary>
        private static void MeterTick()
        {
            // The non-public static callback is found by name, and null is passed as its single
            // state argument. If the method cannot be found, GetMethod returns null and the call
            // throws.
            typeof(TeltaNexMeterBase).GetMethod("MeterTimerCallback", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { null });
        }

        // On/off, latching and momentary buttons.
        [Test]
        public void OnOffButtonWritesItsOnAndOffValuesInTurn()
        {
            StateVariable mode = _device[TestDevice.ModeId];
            TeltaNexOnOffButton button = TestDevice.Bind(new TeltaNexOnOffButton(), TestDevice.ModeId);
            // The assertions show these texts are stored as bytes: "High" as 2 and "Low" as 1.
            button.OnValue = "High";
            button.OffValue = "Low";
            using (ControlHost.Show(button))
            {
                // Each press toggles the button: the first writes OnValue and the second writes
                // OffValue.
                ControlHost.Mouse(button, "OnMouseDown", 5, 5);
                Assert.AreEqual((byte)2, mode.Value);
                ControlHost.Mouse(button, "OnMouseDown", 5, 5);
                Assert.AreEqual((byte)1, mode.Value);

                // A value written elsewhere that matches OnValue must show the button as on.
                mode.SetValue(this, 2);
                Assert.IsTrue(button.State);
            }
        }

        // On/off, latching and momentary buttons.
        [Test]
        public void TimedReleaseWritesTheOffValueWhenItsTimeRunsOut()
        {
            StateVariable mute = _device[TestDevice.MuteId];
            TeltaNexOnOffButton button = TestDevice.Bind(new TeltaNexOnOffButton(), TestDevice.MuteId);
            // A 60-second interval keeps the real timer from firing during the test, which calls
            // TimeTimerEvent directly to act out the expiry.
            button.TimerInterval = 60000;
            using (ControlHost.Show(button))
            {
                ControlHost.Mouse(button, "OnMouseDown", 5, 5);
                Assert.AreEqual((byte)1, mute.Value);
                button.TimeTimerEvent(null, null);
                Assert.AreEqual((byte)0, mute.Value);
                Assert.IsFalse(button.State);
            }
        }

        // On/off, latching and momentary buttons.
        [Test]
        public void TwoTimedButtonsPressedInTurnBothLetGoWhenTheirTimeRunsOut()
        {
            TeltaNexOnOffButton first = TestDevice.Bind(new TeltaNexOnOffButton(), TestDevice.MuteId);
            TeltaNexOnOffButton second = TestDevice.Bind(new TeltaNexOnOffButton(), TestDevice.ModeId);
            second.OnValue = "High";
            second.OffValue = "Low";
            // Both buttons get real 50 ms timers. The loop pumps messages up to 40 times, about 2
            // seconds, until both have let go.
            first.TimerInterval = second.TimerInterval = 50;
            using (ControlHost.Show(first, second))
            {
                ControlHost.Mouse(first, "OnMouseDown", 5, 5);
                ControlHost.Mouse(second, "OnMouseDown", 5, 5);
                for (int i = 0; i < 40 && (first.State || second.State); i++)
                {
                    Thread.Sleep(50);
                    Application.DoEvents();
                }
                Assert.AreEqual((byte)0, _device[TestDevice.MuteId].Value);
                // The mode parameter returns to 1, the stored value of "Low", while mute returns
                // to 0.
                Assert.AreEqual((byte)1, _device[TestDevice.ModeId].Value);
            }
        }

        // On/off, latching and momentary buttons.
        [Test]
        public void AButtonSavedWithCentringOffKeepsItsTextOffsetWhenLoaded()
        {
            TeltaNexOnOffButton button = new TeltaNexOnOffButton();
            button.EnableTextCentering = false;
            button.TextOffset = new Point(3, 4);
            Hashtable saved = new Hashtable();
            // The properties are written to a Hashtable and read into a fresh button. The resize
            // after loading checks that the offset is not recalculated as if centring were on.
            button.WriteProperties(saved);

            TeltaNexOnOffButton copy = new TeltaNexOnOffButton();
            copy.ReadProperties(saved);
            copy.Size = new Size(120, 50);
            Assert.IsFalse(copy.EnableTextCentering);
            Assert.AreEqual(new Point(3, 4), copy.TextOffset);
        }

        // On/off, latching and momentary buttons.
        [Test]
        public void LatchingStaysOnAndMomentaryStaysOnWhileHeld()
        {
            StateVariable mute = _device[TestDevice.MuteId];
            StateVariable mode = _device[TestDevice.ModeId];
            TeltaNexLatchingButton latching = TestDevice.Bind(new TeltaNexLatchingButton(), TestDevice.MuteId);
            TeltaNexMomentaryButton momentary = TestDevice.Bind(new TeltaNexMomentaryButton(), TestDevice.ModeId);
            using (ControlHost.Show(latching, momentary))
            {
                ControlHost.Mouse(latching, "OnMouseDown", 5, 5);
                // The latching button stays on after release, while the momentary button is held
                // down across a 200 ms wait with messages pumped.
                ControlHost.Mouse(latching, "OnMouseUp", 5, 5);
                ControlHost.Mouse(momentary, "OnMouseDown", 5, 5);
                Thread.Sleep(200);
                Application.DoEvents();
                Assert.AreEqual((byte)1, mute.Value, "latched");
                Assert.AreEqual((byte)2, mode.Value, "held");

                ControlHost.Mouse(momentary, "OnMouseUp", 5, 5);
                Assert.AreEqual((byte)0, mode.Value);
                // A second press of the latching button turns it off.
                ControlHost.Mouse(latching, "OnMouseDown", 5, 5);
                Assert.AreEqual((byte)0, mute.Value);
            }
        }

        // On/off, latching and momentary buttons.
        [Test]
        public void MomentaryButtonLetsGoOnFocusLossAndOnTimeout()
        {
            StateVariable mute = _device[TestDevice.MuteId];
            TeltaNexMomentaryButton momentary = TestDevice.Bind(new TeltaNexMomentaryButton(), TestDevice.MuteId);
            using (ControlHost.Show(momentary))
            {
                ControlHost.Mouse(momentary, "OnMouseDown", 5, 5);
                Assert.AreEqual((byte)1, mute.Value);
                // Losing focus while held releases the momentary button and writes 0.
                ControlHost.Invoke(momentary, "OnLostFocus", EventArgs.Empty);
                Assert.AreEqual((byte)0, mute.Value);

                ControlHost.Mouse(momentary, "OnMouseDown", 5, 5);
                Assert.AreEqual((byte)1, mute.Value);
                // Acting out the timeout releases it too.
                momentary.TimeTimerEvent(null, null);
                Assert.AreEqual((byte)0, mute.Value);
            }
        }

        // A button that runs system functions.
        [Test]
        public void SystemButtonRunsTheOnListThenTheOffList()
        {
            TeltaNexOnOffSystemButton button = new TeltaNexOnOffSystemButton();
            // The default locate functions target the device at TestDevice.Address. Clicks
            // alternate between running the on list and running the off list.
            button.CreateDefaultLocateFunctions(TestDevice.Address);
            using (ControlHost.Show(button))
            {
                ControlHost.Mouse(button, "OnMouseClick", 5, 5);
                Assert.IsTrue(_device.Node.IsLocateOn);
                // StateMixed reads 1 after the on list and 0 after the off list.
                Assert.AreEqual(1f, button.StateMixed);

                ControlHost.Mouse(button, "OnMouseClick", 5, 5);
                Assert.IsFalse(_device.Node.IsLocateOn);
                Assert.AreEqual(0f, button.StateMixed);
            }
        }

        // LEDs showing a value as colour, image or region.
        [Test]
        public void LedsShowTheColourOrImageOfTheRangeHoldingTheValue()
        {
            StateVariable gain = _device[TestDevice.GainId];
            TeltaNexLEDColor led = new TeltaNexLEDColor();
            TeltaNexLEDRegion region = new TeltaNexLEDRegion();
            // A transparency of 0 makes the region draw its colour fully opaque, so it can be
            // compared with the plain LED.
            region.Transparency = 0;
            // The region control is handled as a TeltaNexLEDColor, so one loop can configure both.
            foreach (TeltaNexLEDColor c in new TeltaNexLEDColor[] { led, region })
            {
                // -50 falls in the blue range from -80 to -20, and -6 falls in the red range from
                // -20 to 10.
                c.MinMaxArray = new MinMaxColor[] { Range(-80, -20, Color.Blue), Range(-20, 10, Color.Red) };
                c.Size = new Size(30, 30);
                TestDevice.Bind(c, TestDevice.GainId);
            }
            TeltaNexImgList image = new TeltaNexImgList();
            // Mute values 0 and 1 each map to one solid image; the point (8, 8) lies inside the 16
            // by 16 image.
            image.MinMaxArray = new MinMaxImg[] { Range(0, 0, Solid(Color.Gray)), Range(1, 1, Solid(Color.Orange)) };
            TestDevice.Bind(image, TestDevice.MuteId);
            using (ControlHost.Show(led, region, image))
            {
                gain.SetValue(this, -50);
                AssertColor(Color.Blue, PixelAt(led, 15, 15));
                AssertColor(Color.Blue, PixelAt(region, 15, 15));
                AssertColor(Color.Gray, PixelAt(image, 8, 8));
                gain.SetValue(this, -6);
                _device[TestDevice.MuteId].SetValue(this, 1);
                AssertColor(Color.Red, PixelAt(led, 15, 15));
                AssertColor(Color.Red, PixelAt(region, 15, 15));
                AssertColor(Color.Orange, PixelAt(image, 8, 8));
            }
        }

        private static MinMaxColor Range(double min, double max, Color color)
        {
            MinMaxColor item = new MinMaxColor();
            // The bounds are stored as text, and ToString formats them with the current culture.
            item.MinString = min.ToString();
            item.MaxString = max.ToString();
            item.Color = color;
            return item;
        }

        private static MinMaxImg Range(double min, double max, Image image)
        {
            MinMaxImg item = new MinMaxImg();
            item.MinString = min.ToString();
            item.MaxString = max.ToString();
            item.Image = image;
            return item;
        }

        private static Image Solid(Color color)
        {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(color);
            }
            return bitmap;
        }

        // Fast and gradient meters.
        [Test]
        public void FastMeterBarFollowsTheLevelAndHoldsAPeakBetweenDraws()
        {
            TeltaNexFastMeter meter = TestDevice.Bind(new TeltaNexFastMeter(), TestDevice.MeterId);
            using (ControlHost.Show(meter))
            {
                // The timer is stopped after showing the meter so it cannot move the level between
                // a set and the next draw.
                TeltaNexMeterBase.StopMeters();
                Level.SetValue(this, -30);
                AssertColor(Color.Yellow, PixelAt(meter, 10, meter.Height - 5));
                AssertColor(Color.Black, PixelAt(meter, 10, 5));

                Level.SetValue(this, -3);
                Level.SetValue(this, -40);
                // The bar takes the colour of the highest level since the previous draw. -3 was
                // never drawn, so the draw after -40 shows its colour; that draw clears it, so -41
                // shows lime.
                AssertColor(Color.OrangeRed, PixelAt(meter, 10, meter.Height - 5));
                Level.SetValue(this, -41);
                AssertColor(Color.Lime, PixelAt(meter, 10, meter.Height - 5));
            }
        }

        // Fast and gradient meters.
        [Test]
        public void GradientMeterPeakIsHeldAndTheSharedTimerLetsItFall()
        {
            TeltaNexGradMeter meter = TestDevice.Bind(new TeltaNexGradMeter(), TestDevice.MeterId);
            using (ControlHost.Show(meter))
            {
                TeltaNexMeterBase.StopMeters();
                Level.SetValue(this, -6);
                // Each draw matters. The first takes in -6 as the peak, and the second leaves the
                // peak held while Value follows -54.
                Paint(meter).Dispose();
                Level.SetValue(this, -54);
                Paint(meter).Dispose();
                Assert.AreEqual(-54, meter.Value, 1e-6);
                Assert.AreEqual(-6, meter.PeakValue, 1e-6);

                // One tick lets the peak fall, but never below the current level.
                MeterTick();
                Assert.Less(meter.PeakValue, -6);
                Assert.GreaterOrEqual(meter.PeakValue, -54);
            }
        }

        // Fast and gradient meters.
        [Test]
        public void GainReductionMeterFillsFromTheOtherEnd()
        {
            TeltaNexGradMeter meter = TestDevice.Bind(new TeltaNexGradMeter(), TestDevice.MeterId);
            meter.Optimized = true;
            // With both background colours black, an unlit pixel reads black.
            meter.BackColor1 = meter.BackColor2 = Color.Black;
            using (ControlHost.Show(meter))
            {
                TeltaNexMeterBase.StopMeters();
                Level.SetValue(this, -54);
                // Row at 30 % of the height up from the bottom; for a height of 100 this is row
                // 70. The normal bar at -54 leaves it dark, but filling from the other end reaches
                // it.
                int lowZone = meter.Height - meter.Height * 3 / 10;
                AssertColor(Color.Black, PixelAt(meter, 12, lowZone));
                meter.GainReduction = true;
                AssertColor(Color.Lime, PixelAt(meter, 12, lowZone));
            }
        }

        // Compiling a meter value equation.
        [Test]
        public void ValueEquationCombinesTheMeterParameters()
        {
            TeltaNexGradMeter meter = TestDevice.Bind(new TeltaNexGradMeter(), TestDevice.MeterId, TestDevice.GainId);
            // Maximum combines the two bound parameters, so the meter shows -12, the larger of -54
            // and -12.
            meter.VEQSelection = VEQSelect.Maximum;
            using (ControlHost.Show(meter))
            {
                TeltaNexMeterBase.StopMeters();
                Level.SetValue(this, -54);
                _device[TestDevice.GainId].SetValue(this, -12);
                Paint(meter).Dispose();
                Assert.AreEqual(-12, meter.Value, 1e-6);
            }
        }

        // Compiling a meter value equation.
        [Test]
        public void EquationsCompileOnceAndABadOneGivesNone()
        {
            // On {1, 7, 4} the equation gives 7 - 1 + 4 = 10.
            ValueEquationAssem spread = ValueEquationCache.Instance.LookupValueEquation("Max(P) - Min(P) + Avg(P)");
            Assert.AreEqual(10.0, (double)spread._method.Invoke(spread._inst, new object[] { new double[] { 1, 7, 4 } }));
            // The same text must return the same compiled object from the cache.
            Assert.AreSame(spread, ValueEquationCache.Instance.LookupValueEquation("Max(P) - Min(P) + Avg(P)"));

            bool inCodeDom = TeltaNexApplication.InCodeDom;
            // InCodeDom is static, so it is set only around the bad compile and restored in
            // finally; with it set, the malformed text must yield null.
            TeltaNexApplication.InCodeDom = true;
            try
            {
                Assert.IsNull(ValueEquationCache.Instance.LookupValueEquation("P[0] +* 1"));
            }
            finally
            {
                TeltaNexApplication.InCodeDom = inCodeDom;
            }
        }

        // The segmented dial meter.
        [Test]
        public void SegmentedDialColoursItsSectionsByTheThresholdValues()
        {
            TeltaNexSegDial dial = TestDevice.Bind(new TeltaNexSegDial(), TestDevice.MeterId);
            // 0.2 and 0.55 of the range: segment 4 (from 0.33) and segment 7 (from 0.58) would be
            // low and mid with the default thresholds of 0.5 and 0.75.
            dial.Sec2ThValue = "-48 dB";
            dial.Sec3ThValue = "-27 dB";
            using (ControlHost.Show(dial))
            {
                TeltaNexMeterBase.StopMeters();
                // Level 0 is the top of the range, so every segment is lit in the colour of its
                // zone.
                Level.SetValue(this, 0);
                using (Bitmap bitmap = Paint(dial))
                {
                    AssertColor(Color.Lime, DialSegment(bitmap, dial, 0));
                    AssertColor(Color.Yellow, DialSegment(bitmap, dial, 4));
                    AssertColor(Color.OrangeRed, DialSegment(bitmap, dial, 7));
                }
            }
        }

        /// <summary>
        /// The middle of segment i of the default 12-segment dial (-135 to 135 degrees, 2 degree
        /// gaps, rings at 0.6 and 1.0 of the radius).
        /// </summary>
        private static Color DialSegment(Bitmap bitmap, Control dial, int i)
        {
            // Twelve segments share 270 degrees less 11 gaps of 2 degrees: (270 - 22) / 12, about
            // 20.67 degrees each.
            double segment = (270.0 - 11 * 2) / 12;
            // Segment i starts at -135 plus i segment-and-gap widths; adding half a segment gives
            // its middle. Segment 0 is at about -124.67 degrees.
            double angle = (-135 + i * (segment + 2) + segment / 2) * Math.PI / 180;
            // 0.8 of the half-size lies midway between the rings at 0.6 and 1.0.
            double radius = Math.Min(dial.Width, dial.Height) / 2.0 * 0.8;
            // Angle 0 points straight up, so x uses the sine and y subtracts the cosine, because
            // screen y grows downward.
            return bitmap.GetPixel((int)(dial.Width / 2 + radius * Math.Sin(angle)), (int)(dial.Height / 2 - radius * Math.Cos(angle)));
        }

        // The segmented bar meter.
        [Test]
        public void SegmentedBarLightsFromTheStartOfEachOrientation()
        {
            TeltaNexSegMeter meter = TestDevice.Bind(new TeltaNexSegMeter(), TestDevice.MeterId);
            using (ControlHost.Show(meter))
            {
                TeltaNexMeterBase.StopMeters();
                // At -30, segment 2 must be lit and segment 5 dark in every orientation, each
                // counted from where the bar starts.
                Level.SetValue(this, -30);
                foreach (MeterOrientation orientation in new MeterOrientation[] { MeterOrientation.Bottom_to_Top,
                    MeterOrientation.Top_to_Bottom, MeterOrientation.Left_to_Right, MeterOrientation.Right_to_Left })
                {
                    meter.Orientation = orientation;
                    using (Bitmap bitmap = Paint(meter))
                    {
                        AssertColor(Color.Lime, BarSegment(bitmap, meter, 2));
                        AssertColor(Color.Black, BarSegment(bitmap, meter, 5));
                    }
                }
            }
        }

        // The segmented bar meter.
        [Test]
        public void AGainReductionBarKeepsItsThresholdZonesWhenSavedAndLoaded()
        {
            TeltaNexSegMeter meter = TestDevice.Bind(new TeltaNexSegMeter(), TestDevice.MeterId);
            meter.GainReduction = true;
            meter.Sec2ThValue = "45 dB";
            meter.Sec3ThValue = "15 dB";
            Hashtable saved = new Hashtable();
            meter.WriteProperties(saved);
            TeltaNexSegMeter copy = new TeltaNexSegMeter();
            copy.ReadProperties(saved);
            // The copy is bound afresh after loading, since only the properties were saved.
            TestDevice.Bind(copy, TestDevice.MeterId);
            using (ControlHost.Show(meter, copy))
            {
                TeltaNexMeterBase.StopMeters();
                Level.SetValue(this, -60);
                using (Bitmap before = Paint(meter))
                using (Bitmap after = Paint(copy))
                {
                    // All 8 segments must have the same colour in the original and the copy.
                    for (int i = 0; i < 8; i++)
                    {
                        AssertColor(BarSegment(before, meter, i), BarSegment(after, copy, i));
                    }
                }
            }
        }

        /// <summary>
        /// The middle of segment i, counted from where the bar starts, of the default 8-segment
        /// bar (160 long, segments 17 long, 2 apart, 5 in from the ends).
        /// </summary>
        private static Color BarSegment(Bitmap bitmap, TeltaNexSegMeter meter, int i)
        {
            // 5 pixels in from the end, plus 19 per segment (17 long plus a 2-pixel gap), plus
            // about half a segment (9). Segment 0's middle is at 14 and segment 2's at 52.
            int along = 14 + 19 * i;
            switch (meter.Orientation)
            {
                // For bottom-to-top, distances are measured up from the last row, Height - 1.
                case MeterOrientation.Bottom_to_Top: return bitmap.GetPixel(meter.Width / 2, meter.Height - 1 - along);
                case MeterOrientation.Top_to_Bottom: return bitmap.GetPixel(meter.Width / 2, along);
                case MeterOrientation.Left_to_Right: return bitmap.GetPixel(along, meter.Height / 2);
                default: return bitmap.GetPixel(meter.Width - 1 - along, meter.Height / 2);
            }
        }

        /// <summary>
        /// The colour of LED line i of an advanced segmented meter of the default 24x148 size,
        /// counted up from the bottom.
        /// </summary>
        private static Color LedLine(Bitmap bitmap, int i)
        {
            return bitmap.GetPixel(12, 145 - 2 * i);
        }

        /// <summary>
        /// The LED line (counted up from the bottom) the peak colour is drawn on, or -1.
        /// </summary>
        private static int PeakLine(Control meter)
        {
            using (Bitmap bitmap = Paint(meter))
            {
                // 72 lines cover rows 145 up to 3 (145 - 2 * 71).
                for (int i = 0; i < 72; i++)
                {
                    // The peak is drawn in white; the lowest white line found is returned.
                    if (LedLine(bitmap, i).ToArgb() == Color.White.ToArgb())
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        // The advanced segmented meter.
        [Test]
        public void AdvancedSegmentedBarRisesAtOnceAndFallsAtItsDecayRate()
        {
            TeltaNexSegMeter2 meter = TestDevice.Bind(new TeltaNexSegMeter2(), TestDevice.MeterId);
            // Peak drawing is turned off so that only the bar colours are seen.
            meter.DrawPeak = false;
            using (ControlHost.Show(meter))
            {
                TeltaNexMeterBase.StopMeters();
                Level.SetValue(this, -3);
                using (Bitmap bitmap = Paint(meter))
                {
                    AssertColor(Color.Lime, LedLine(bitmap, 20));
                    AssertColor(Color.Yellow, LedLine(bitmap, 50));
                    AssertColor(Color.OrangeRed, LedLine(bitmap, 66));
                    AssertColor(Color.Black, LedLine(bitmap, 70));
                }
                Level.SetValue(this, -54);
                using (Bitmap bitmap = Paint(meter))
                {
                    AssertColor(Color.Yellow, LedLine(bitmap, 50));
                }

                ControlHost.Invoke(meter, "PrepareControlForInvalidateEx", 0.2);
                using (Bitmap bitmap = Paint(meter))
                {
                    AssertColor(Color.Lime, LedLine(bitmap, 20));
                    AssertColor(Color.Black, LedLine(bitmap, 50));
                }
            }
        }

        // The advanced segmented meter.
        [Test]
        public void AdvancedSegmentedPeakIsHeldThenDecays()
        {
            TeltaNexSegMeter2 meter = TestDevice.Bind(new TeltaNexSegMeter2(), TestDevice.MeterId);
            meter.PeakHoldTime = 1;
            using (ControlHost.Show(meter))
            {
                TeltaNexMeterBase.StopMeters();
                Level.SetValue(this, -6);
                Assert.AreEqual(65, PeakLine(meter));
                Level.SetValue(this, -54);
                Assert.AreEqual(65, PeakLine(meter));
                ControlHost.Invoke(meter, "PrepareControlForInvalidateEx", 0.5);
                Assert.AreEqual(65, PeakLine(meter), "held");
                // The hold ends 0.5 s into this step; the other 0.1 s at 10 %/s takes it to 0.89.
                ControlHost.Invoke(meter, "PrepareControlForInvalidateEx", 0.6);
                Assert.AreEqual(64, PeakLine(meter), "decayed");
            }
        }

        // Pushing the primary value to the other parameters.
        [Test]
        public void ForceButtonCopiesThePrimaryValueToTheOtherParameters()
        {
            // ForceButton is not public, so it is found by its full name and created with
            // non-public constructors allowed.
            Type forceType = typeof(TeltaNexSVControl).Assembly.GetType("TELTANEX.VALRIBEX.Controls.ForceButton");
            TeltaNexSVControl force = TestDevice.Bind((TeltaNexSVControl)Activator.CreateInstance(forceType, true),
                TestDevice.GainId, TestDevice.MeterId);
            int changes = 0;
            Level.SvChanged += delegate { changes++; };
            using (ControlHost.Show(force))
            {
                _device[TestDevice.GainId].SetValue(this, -12);
                ControlHost.Mouse(force, "OnMouseDown", 5, 5);
                Assert.AreEqual(-12.0, Level.UnitValue, 1e-6);
                // The push must raise at least one change on the meter parameter, while gain keeps
                // its own value.
                Assert.Greater(changes, 0);
                Assert.AreEqual(-12.0, _device[TestDevice.GainId].UnitValue, 1e-6);
            }
        }

        // Drawing a meter scale or a 3-D colour border.
        [Test]
        public void ScaleLabelsAreDrawnAtTheirTickPositions()
        {
            TeltaNexGradMeter meter = new TeltaNexGradMeter();
            TickData top = new TickData();
            top.position = 1;
            top.label = "0";
            TickData middle = new TickData();
            middle.position = 0.5;
            middle.label = "-30";
            using (Bitmap bitmap = new Bitmap(meter.Width, meter.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // On a bottom-to-top scale, position 1 is the top and 0.5 the middle.
                    ScaleHelper.DrawScale(g, meter, new TickData[] { top, middle }, 20, 1, 0,
                        MeterOrientation.Bottom_to_Top, ScaleLoc.RIGHT_OR_BOTTOM, Color.Red);
                }
                int font = meter.Font.Height;
                // A label centred on the middle of the height starts at row (Height - font height)
                // / 2.
                int middleRow = (meter.Height - font) / 2;
                Assert.IsTrue(HasInk(bitmap, 0, font), "top label");
                // The bands between and below the labels are checked in 2-pixel margins to allow
                // for rounding.
                Assert.IsFalse(HasInk(bitmap, font + 2, middleRow - 2), "nothing between");
                Assert.IsTrue(HasInk(bitmap, middleRow, middleRow + font), "middle label");
                Assert.IsFalse(HasInk(bitmap, middleRow + font + 2, meter.Height), "nothing below");
            }
        }

        private static bool HasInk(Bitmap bitmap, int fromRow, int toRow)
        {
            for (int y = fromRow; y < toRow; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    // Any pixel with non-zero alpha counts as ink, because the bitmap starts fully
                    // transparent.
                    if (bitmap.GetPixel(x, y).A > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        // Drawing a meter scale or a 3-D colour border.
        [Test]
        public void ColourBorderLightsTheTopLeftWhenRaisedAndTheBottomRightWhenSunken()
        {
            Color grey = Color.FromArgb(128, 128, 128);
            Color light = Color.FromArgb(172, 172, 172);
            Rectangle area = new Rectangle(0, 0, 20, 10);
            using (Bitmap raised = new Bitmap(20, 10))
            using (Bitmap sunken = new Bitmap(20, 10))
            using (Bitmap none = new Bitmap(20, 10))
            {
                using (Graphics g = Graphics.FromImage(raised))
                    ColorBorder.DrawColorBorder(g, grey, Border3DStyle.Raised, area);
                using (Graphics g = Graphics.FromImage(sunken))
                    ColorBorder.DrawColorBorder(g, grey, Border3DStyle.Sunken, area);
                using (Graphics g = Graphics.FromImage(none))
                    ColorBorder.DrawColorBorder(g, Color.Transparent, Border3DStyle.Raised, area);

                // Raised lights the top edge and leaves the bottom in the base grey; sunken is the
                // reverse, with its light line on row 8.
                AssertColor(light, raised.GetPixel(5, 0));
                AssertColor(grey, raised.GetPixel(5, 9));
                AssertColor(grey, sunken.GetPixel(5, 0));
                AssertColor(light, sunken.GetPixel(5, 8));
                // The middle stays transparent, because only the border is drawn.
                Assert.AreEqual(0, raised.GetPixel(10, 5).A);
                // A transparent base colour draws nothing at all.
                Assert.IsFalse(HasInk(none, 0, 10));
            }
        }
    }
}
