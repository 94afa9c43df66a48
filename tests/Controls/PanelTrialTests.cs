using System.Drawing;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// A panel as a user builds one: a fader, a knob, an on/off button, a meter and a text display
    /// bound to one device's parameters, used together on one form.
    /// </summary>
    [TestFixture]
    public class PanelTrialTests : DeviceTests
    {
        [Test]
        public void ControlsOnOneDeviceFollowTheUserAndTheDevice()
        {
            StateVariable gain = _device[TestDevice.GainId];
            StateVariable level = _device[TestDevice.MeterId];
            gain.SetValue(this, -35f);
            TeltaNexSliderV fader = new TeltaNexSliderV();
            // A click focuses the fader, and its focus rectangle asks for the entry assembly,
            // which the test runner has not.
            fader.SeeFocus = false;
            TestDevice.Bind(fader, TestDevice.GainId);
            TeltaNexPot knob = TestDevice.Bind(new TeltaNexPot(), TestDevice.GainId);
            TeltaNexOnOffButton mute = TestDevice.Bind(new TeltaNexOnOffButton(), TestDevice.MuteId);
            TeltaNexGradMeter meter = TestDevice.Bind(new TeltaNexGradMeter(), TestDevice.MeterId);
            TeltaNexLabel display = TestDevice.Bind(new TeltaNexLabel(), TestDevice.GainId);
            using (ControlHost.Show(fader, knob, mute, meter, display))
            {
                // The 40x150 fader's channel runs 120 pixels up from y 135; -35 dB is half way.
                ControlHost.Mouse(fader, "OnMouseDown", 20, 75);
                ControlHost.Mouse(fader, "OnMouseMove", 20, 15);
                ControlHost.Mouse(fader, "OnMouseUp", 20, 15);
                Assert.AreEqual(10.0, gain.UnitValue, 0.01);
                Assert.AreEqual("10 dB", display.SluggedText);
                Assert.AreEqual(1.0, knob.RelativePos, 1e-6);

                ControlHost.Mouse(mute, "OnMouseDown", 5, 5);
                Assert.AreEqual((byte)1, _device[TestDevice.MuteId].Value);

                gain.SetValue(this, -80f);
                level.SetValue(this, -12f);
                meter.Refresh();
                Assert.AreEqual(0.0, fader.RelativePos, 1e-6);
                Assert.AreEqual(0.0, knob.RelativePos, 1e-6);
                Assert.AreEqual("-80 dB", display.SluggedText);
                Assert.AreEqual(-12.0, meter.Value, 1e-6);
            }
        }
    }
}
