using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// The user's gestures on the continuous controls: the multi-parameter fader, the sub-range
    /// limits and nudges they share, the spinner, the knob, resetting knob and cap geometry, the
    /// faders and the rotary encoder.
    /// </summary>
    [TestFixture]
    public class FaderKnobTests : DeviceTests
    {
        private StateVariable _gain;
        private StateVariable _freq;

        [SetUp]
        public void SetUp()
        {
            _gain = _device[TestDevice.GainId];
            _freq = _device[TestDevice.FreqId];
        }

        /// <summary>
        /// Turns off the fader's focus rectangle: a click focuses the fader, and drawing the
        /// rectangle asks for the entry assembly, which the test runner has not.
        /// </summary>
        private static T Fader<T>(T fader) where T : TeltaNexSlider
        {
            fader.SeeFocus = false;
            return fader;
        }

        private static void Drag(Control c, Point from, Point to)
        {
            ControlHost.Mouse(c, "OnMouseDown", from.X, from.Y);
            ControlHost.Mouse(c, "OnMouseMove", to.X, to.Y);
            ControlHost.Mouse(c, "OnMouseUp", to.X, to.Y);
        }

        /// <summary>
        /// Centre of the cap of a 40x150 vertical fader: its channel runs from y 135 (bottom) up
        /// 120 pixels, in the middle of the width.
        /// </summary>
        private static Point VCap(TeltaNexSliderV fader)
        {
            return new Point(20, 135 - (int)(120 * fader.RelativePos));
        }

        private static void Key(Control c, Keys key)
        {
            ControlHost.Invoke(c, "ProcessDialogKey", key);
        }

        private static void Wheel(Control c, int notches)
        {
            ControlHost.Mouse(c, "OnMouseWheel", 5, 5, MouseButtons.None, notches * 120);
        }

        // The multi-parameter vertical fader.
        [Test]
        public void DraggingAnArrowOfTheMultiParameterFaderWritesItsOwnParameter()
        {
            TeltaNexMVSliderV fader = TestDevice.Bind(new TeltaNexMVSliderV(), TestDevice.GainId, TestDevice.FreqId);
            using (ControlHost.Show(fader))
            {
                // A 200-pixel fader: the arrows' track runs 184 pixels up from y 192, the arrows
                // point at it from x 25 to 37. -35 dB is half way, at y 100.
                _gain.SetValue(this, -35f);
                Drag(fader, new Point(31, 100), new Point(31, 146));
                Assert.AreEqual(-57.5, _gain.UnitValue, 0.01);
                Assert.AreEqual(1000.0, _freq.UnitValue, 0.01);

                int freqY = (int)Math.Round(192 - 184 * _freq.UnitPosition);
                Drag(fader, new Point(31, freqY), new Point(31, 0));
                Assert.AreEqual(20000.0, _freq.UnitValue, 0.5);
                Assert.AreEqual(-57.5, _gain.UnitValue, 0.01);
                Assert.AreSame(_gain, fader.GetPrimarySV());
            }
        }

        // The multi-parameter vertical fader.
        [Test]
        public void AnArrowsOwnRangeSpansTheWholeTrack()
        {
            TeltaNexMVSliderV fader = TestDevice.Bind(new TeltaNexMVSliderV(), TestDevice.GainId, TestDevice.FreqId);
            SVEle[] eles = fader.EleStateVariableItems;
            eles[0].Min = "-40 dB";
            eles[0].Max = "0 dB";
            fader.EleStateVariableItems = eles;
            using (ControlHost.Show(fader))
            {
                // 0 dB now sits at the top of the track; dragging down half of it gives -20 dB.
                Drag(fader, new Point(31, 8), new Point(31, 8 + 92));
                Assert.AreEqual(-20.0, _gain.UnitValue, 0.01);
                Drag(fader, new Point(31, 100), new Point(31, 199));
                Assert.AreEqual(-40.0, _gain.UnitValue, 0.01);
            }
        }

        // Sub-range limits and nudges of spinners, knobs and faders.
        [Test]
        public void NudgesStayWithinTheUserLimits()
        {
            TeltaNexSliderV fader = Fader(new TeltaNexSliderV());
            fader.SVMax = "0 dB";
            fader.SVMin = "-40 dB";
            TestDevice.Bind(fader, TestDevice.GainId);
            _gain.SetValue(this, -20f);
            using (ControlHost.Show(fader))
            {
                // Percent: 5 % of the 40 dB the user allows per notch or key.
                Wheel(fader, 3);
                Assert.AreEqual(-14.0, _gain.UnitValue, 0.01);
                Key(fader, Keys.Down);
                Assert.AreEqual(-16.0, _gain.UnitValue, 0.01);
                Wheel(fader, 10);
                Assert.AreEqual(0.0, _gain.UnitValue, 0.01);

                fader.InterfaceType = BumpInterface.Value;
                fader.Increment = 30;
                Key(fader, Keys.Left);
                Key(fader, Keys.Left);
                Assert.AreEqual(-40.0, _gain.UnitValue, 0.01);

                fader.InterfaceType = BumpInterface.Bump;
                Key(fader, Keys.Up);
                Key(fader, Keys.Right);
                Assert.AreEqual(0.0, _gain.UnitValue, 0.01);
            }
        }

        // Sub-range limits and nudges of spinners, knobs and faders.
        [Test]
        public void ALimitMustLieBeyondTheOtherAndAnEmptyOneGivesBackTheRange()
        {
            TeltaNexSliderV fader = TestDevice.Bind(Fader(new TeltaNexSliderV()), TestDevice.GainId);
            using (ControlHost.Show(fader))
            {
                fader.SVMax = "0";
                Assert.AreEqual("0 dB", fader.SVMax);
                fader.SVMin = "5 dB";
                Assert.AreEqual("-80 dB", fader.SVMin);

                fader.SVMin = "-40 dB";
                fader.SVMax = "-50 dB";
                Assert.AreEqual("0 dB", fader.SVMax);

                fader.SVMax = null;
                _gain.SetValue(this, -20f);
                Wheel(fader, 40);
                Assert.AreEqual(10.0, _gain.UnitValue, 0.01);
            }
        }

        // Sub-range limits and nudges of spinners, knobs and faders.
        [Test]
        public void UserLimitsHoldAfterTheDeviceComesBack()
        {
            TeltaNexSliderV fader = Fader(new TeltaNexSliderV());
            fader.SVMax = "0 dB";
            TestDevice.Bind(fader, TestDevice.GainId);
            using (ControlHost.Show(fader))
            {
                _device.Obj.FireObjectChanged(this, (ulong)EventType.Removed);
                _device.Dispose();
                _device = new TestDevice();
                _gain = _device[TestDevice.GainId];
                Application.DoEvents();

                Wheel(fader, 40);
                Assert.AreEqual(0.0, _gain.UnitValue, 0.01);
                Assert.AreEqual("0 dB", fader.SVMax);
            }
        }

        // Sub-range limits and nudges of spinners, knobs and faders.
        [Test]
        public void AReadOnlyControlTakesNoNudge()
        {
            TeltaNexSliderV fader = TestDevice.Bind(Fader(new TeltaNexSliderV()), TestDevice.GainId);
            using (ControlHost.Show(fader))
            {
                _gain.Flags = SVFLAGS.READONLY;
                _gain.FireChangeNotification(this, eSvChangeType.AccessLevel);
                Wheel(fader, 1);
                Key(fader, Keys.Up);
                Assert.AreEqual(0.0, _gain.UnitValue, 0.01);
            }
        }

        // Horizontal and vertical faders.
        [Test]
        public void DraggingTheCapOfAVerticalFaderWritesTheValue()
        {
            TeltaNexSliderV fader = TestDevice.Bind(Fader(new TeltaNexSliderV()), TestDevice.GainId);
            _gain.SetValue(this, -35f);
            using (ControlHost.Show(fader))
            {
                // Half way up; 30 of the channel's 120 pixels down is a quarter of the range.
                Assert.AreEqual(new Point(20, 75), VCap(fader));
                Drag(fader, new Point(20, 75), new Point(20, 105));
                Assert.AreEqual(-57.5, _gain.UnitValue, 0.01);

                ControlHost.Mouse(fader, "OnMouseMove", 20, 20);
                Assert.AreEqual(-57.5, _gain.UnitValue, 0.01);
                Drag(fader, new Point(20, 105), new Point(20, -200));
                Assert.AreEqual(10.0, _gain.UnitValue, 0.01);
            }
        }

        // Horizontal and vertical faders.
        [Test]
        public void SettingTheValueMovesTheCap()
        {
            TeltaNexSliderV fader = TestDevice.Bind(Fader(new TeltaNexSliderV()), TestDevice.GainId);
            using (ControlHost.Show(fader))
            {
                Point before = VCap(fader);
                _gain.SetValue(this, -80f);
                Application.DoEvents();
                Assert.AreEqual(0.0, fader.RelativePos, 1e-6);

                // The old place is empty; the cap now sits at the bottom of the channel.
                Drag(fader, before, new Point(before.X, before.Y + 30));
                Assert.AreEqual(-80.0, _gain.UnitValue, 0.01);
                Drag(fader, new Point(20, 135), new Point(20, 75));
                Assert.AreEqual(-35.0, _gain.UnitValue, 0.01);
            }
        }

        // Horizontal and vertical faders.
        [Test]
        public void AHorizontalFaderFollowsTheCapAndItsNudgeButtons()
        {
            TeltaNexSliderH fader = TestDevice.Bind(Fader(new TeltaNexSliderH()), TestDevice.GainId);
            fader.BumpLocH = BumpLocationH.Center;
            _gain.SetValue(this, -35f);
            using (ControlHost.Show(fader))
            {
                // With centred nudge buttons (9 pixels, at each end) the channel runs from x 17
                // for 112 pixels; the cap is half way at x 73. 28 pixels right is a quarter.
                Drag(fader, new Point(73, 20), new Point(101, 20));
                Assert.AreEqual(-12.5, _gain.UnitValue, 0.01);

                // The up button at the right end, the down button at the left: 5 % each.
                Drag(fader, new Point(144, 20), new Point(144, 20));
                Assert.AreEqual(-8.0, _gain.UnitValue, 0.01);
                Drag(fader, new Point(5, 20), new Point(5, 20));
                Drag(fader, new Point(5, 20), new Point(5, 20));
                Assert.AreEqual(-17.0, _gain.UnitValue, 0.01);
            }
        }

        /// <summary>
        /// The text the spinner's editor shows.
        /// </summary>
        private static string Shown(TeltaNexSpinner spinner)
        {
            FieldInfo f = typeof(TeltaNexSpinner).GetField("m_textBox", BindingFlags.Instance | BindingFlags.NonPublic);
            return ((TextBoxComp)f.GetValue(spinner)).Text;
        }

        private static void TypeText(Control c, string text)
        {
            foreach (char ch in text)
            {
                ControlHost.Invoke(c, "OnKeyPress", new KeyPressEventArgs(ch));
            }
        }

        // The spinner for numeric entry.
        [Test]
        public void ATypedValueIsWrittenOnEnterAndOneBeyondTheLimitsIsRefused()
        {
            TeltaNexSpinner spinner = new TeltaNexSpinner();
            spinner.SVMax = "0 dB";
            TestDevice.Bind(spinner, TestDevice.GainId);
            using (ControlHost.Show(spinner))
            {
                ControlHost.Invoke(spinner, "OnEnter", EventArgs.Empty);
                TypeText(spinner, "-12.5");
                Key(spinner, Keys.Enter);
                Assert.AreEqual(-12.5, _gain.UnitValue, 0.01);
                Assert.AreEqual("-12.5 dB", Shown(spinner));

                TypeText(spinner, "6");
                ControlHost.Invoke(spinner, "OnLeave", EventArgs.Empty);
                Assert.AreEqual(-12.5, _gain.UnitValue, 0.01);
                Assert.AreEqual("-12.5 dB", Shown(spinner));

                ControlHost.Invoke(spinner, "OnEnter", EventArgs.Empty);
                TypeText(spinner, "loud");
                Key(spinner, Keys.Enter);
                Assert.AreEqual(-12.5, _gain.UnitValue, 0.01);
                Assert.AreEqual("-12.5 dB", Shown(spinner));
            }
        }

        // The spinner for numeric entry.
        [Test]
        public void HoldingAnArrowStepsTheValueUntilReleased()
        {
            TeltaNexSpinner spinner = TestDevice.Bind(new TeltaNexSpinner(), TestDevice.GainId);
            spinner.InterfaceType = BumpInterface.Value;
            spinner.Increment = 1;
            using (ControlHost.Show(spinner))
            {
                // 120x24: the up arrow is at the right, top half; the down arrow below it.
                ControlHost.Mouse(spinner, "OnMouseDown", 105, 6);
                Assert.AreEqual(1.0, _gain.UnitValue, 0.01);
                ControlHost.Invoke(spinner, "timerTick", spinner, EventArgs.Empty);
                ControlHost.Invoke(spinner, "timerTick", spinner, EventArgs.Empty);
                ControlHost.Mouse(spinner, "OnMouseUp", 105, 6);
                ControlHost.Invoke(spinner, "timerTick", spinner, EventArgs.Empty);
                Assert.AreEqual(3.0, _gain.UnitValue, 0.01);
                Assert.AreEqual("3 dB", Shown(spinner));

                Drag(spinner, new Point(105, 17), new Point(105, 17));
                Key(spinner, Keys.Down);
                Assert.AreEqual(1.0, _gain.UnitValue, 0.01);
            }
        }

        // The rotary knob.
        [Test]
        public void TurningTheRimOrDraggingTheCentreSetsTheKnob()
        {
            TeltaNexPot knob = TestDevice.Bind(new TeltaNexPot(), TestDevice.GainId);
            _gain.SetValue(this, -80f);
            using (ControlHost.Show(knob))
            {
                // 150x150, centre (75,75), the arc spans 320 degrees clockwise. From 3 o'clock to
                // 6 o'clock is a quarter turn; on past 6 o'clock the turn keeps counting.
                ControlHost.Mouse(knob, "OnMouseDown", 125, 75);
                ControlHost.Mouse(knob, "OnMouseMove", 75, 125);
                Assert.AreEqual(-80 + 90 * 90 / 320.0, _gain.UnitValue, 0.01);
                ControlHost.Mouse(knob, "OnMouseMove", 66, 124);
                double past = -Math.Atan2(-9, 49) * 180 / Math.PI;
                Assert.AreEqual(-80 + 90 * (90 + past) / 320.0, _gain.UnitValue, 0.01);
                ControlHost.Mouse(knob, "OnMouseUp", 66, 124);

                // Inside the 25-pixel inner radius the knob slides: 1.25 turns of that circle
                // cover the range.
                _gain.SetValue(this, -35f);
                Drag(knob, new Point(75, 75), new Point(78, 55));
                Assert.AreEqual(-35 + 90 * 20 / (2 * 25 * Math.PI * 1.25), _gain.UnitValue, 0.01);
            }
        }

        // Resetting knob and fader geometry and images.
        [Test]
        public void ResettingGivesBackTheDefaultKnobAndCapGeometry()
        {
            TeltaNexPot knob = new TeltaNexPot();
            knob.BaseImage = new Bitmap(30, 30);
            knob.KnobSize = new Size(40, 20);
            knob.StartPos = -175;
            knob.EndPos = -170;
            knob.ResetKnobImage();
            knob.ResetKnobSize();
            knob.ResetKnobSE();
            ImageInfoItem defaultBase = ImageLibrarian.Instance.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryBase.png", ResType.THIS_DLL);
            Assert.AreEqual(defaultBase.Handle, knob.BaseImageInfo.Handle);
            Assert.AreEqual(defaultBase.Image.Size, knob.KnobSize);
            Assert.AreEqual(-160.0, knob.StartPos);
            Assert.AreEqual(160.0, knob.EndPos);

            TeltaNexSliderV fader = new TeltaNexSliderV();
            fader.KnobSize = new Size(30, 10);
            fader.ResetKnobSize();
            Assert.AreEqual(fader.KnobImage.Size, fader.KnobSize);
        }

        internal static TeltaNexRotaryEncoder Encoder()
        {
            RotEncParams p = new RotEncParams();
            p.iAddr = new IQNetAddress(TestDevice.Address, 0, TestDevice.ObjectAddress);
            p.Rotary_Param = TestDevice.GainId;
            p.Meter_Param = TestDevice.FreqId;
            TeltaNexRotaryEncoder encoder = new TeltaNexRotaryEncoder();
            encoder.ThisRotEncPrams = new RotEncParams[] { p };
            encoder.Attach();
            return encoder;
        }

        /// <summary>
        /// Whether the first and last of the 21 ring segments of a 75x75 encoder, which run
        /// clockwise from lower left to lower right, are lit (green) rather than off (black).
        /// </summary>
        private static bool[] RingEnds(TeltaNexRotaryEncoder encoder)
        {
            using (Bitmap bm = new Bitmap(encoder.Width, encoder.Height))
            {
                using (Graphics g = Graphics.FromImage(bm))
                {
                    encoder.Draw(g);
                }
                return new bool[] { bm.GetPixel(15, 55).G > 200, bm.GetPixel(59, 55).G > 200 };
            }
        }

        // The rotary encoder with its LED ring.
        [Test]
        public void TheKnobTurnsTheShaftParameterAndTheRingShowsTheIndicator()
        {
            TeltaNexRotaryEncoder encoder = Encoder();
            _gain.SetValue(this, -80f);
            using (ControlHost.Show(encoder))
            {
                // Centre (37,37); the ring spans 270 degrees, so 12 to 3 o'clock is a third.
                Drag(encoder, new Point(37, 7), new Point(67, 37));
                Assert.AreEqual(-50.0, _gain.UnitValue, 0.01);
                Assert.AreEqual(1000.0, _freq.UnitValue, 0.01);

                // 1 kHz is 57 % of the way up the logarithmic range: the first segment is lit,
                // the last not; counter-clockwise the other way round.
                CollectionAssert.AreEqual(new bool[] { true, false }, RingEnds(encoder));
                encoder.EncoderDisplayMode = EncoderMode.COUNTER_CLOCKWISE;
                CollectionAssert.AreEqual(new bool[] { false, true }, RingEnds(encoder));

                encoder.EncoderDisplayMode = EncoderMode.CLOCKWISE;
                _freq.SetValue(this, 20000f);
                CollectionAssert.AreEqual(new bool[] { true, true }, RingEnds(encoder));
                _freq.SetValue(this, 20f);
                CollectionAssert.AreEqual(new bool[] { false, false }, RingEnds(encoder));
            }
        }

        // The rotary encoder with its LED ring.
        [Test]
        public void ACustomEndingAngleOfTheRingSurvivesSavingAndLoading()
        {
            TeltaNexRotaryEncoder encoder = Encoder();
            TeltaNexSegDial dial = new TeltaNexSegDial();
            encoder.EndAngle = dial.EndAngle = 90;
            Hashtable encoderSaved = new Hashtable();
            Hashtable dialSaved = new Hashtable();
            encoder.WriteProperties(encoderSaved);
            dial.WriteProperties(dialSaved);

            TeltaNexRotaryEncoder encoderCopy = new TeltaNexRotaryEncoder();
            encoderCopy.ReadProperties(encoderSaved);
            TeltaNexSegDial dialCopy = new TeltaNexSegDial();
            dialCopy.ReadProperties(dialSaved);
            Assert.AreEqual(90.0, encoderCopy.EndAngle, 1e-6, "encoder");
            Assert.AreEqual(90.0, dialCopy.EndAngle, 1e-6, "dial");
        }

        // The rotary encoder with its LED ring.
        [Test]
        public void WheelAndArrowsNudgeTheShaftWithinItsLimits()
        {
            TeltaNexRotaryEncoder encoder = Encoder();
            encoder.RotaryMaxValStr = "0 dB";
            _gain.SetValue(this, -35f);
            using (ControlHost.Show(encoder))
            {
                Wheel(encoder, 2);
                Assert.AreEqual(-26.0, _gain.UnitValue, 0.01);
                Key(encoder, Keys.Left);
                Assert.AreEqual(-30.5, _gain.UnitValue, 0.01);
                Wheel(encoder, 40);
                Assert.AreEqual(0.0, _gain.UnitValue, 0.01);

                encoder.RotaryBumpType = BumpInterface.Value;
                encoder.RotaryBumpIncrement = 3;
                Key(encoder, Keys.Down);
                Wheel(encoder, -1);
                Assert.AreEqual(-6.0, _gain.UnitValue, 0.01);
                Assert.AreEqual(1000.0, _freq.UnitValue, 0.01);
            }
        }
    }
}
