/*
 * Tests the binding rules shared by parameter controls. Each test binds controls to the fixture's
 * _device through TestDevice.Bind and shows them with ControlHost.Show before checking anything.
 * Values travel both ways: setting a StateVariable updates each bound control's SluggedText, and
 * setting a control's SVString writes the parameter and raises SvChanged. Range and access changes
 * reach a control only through FireChangeNotification. The attach state moves between Unattached,
 * Attached and Detached as controls attach, detach, or lose and regain their device.
 */
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// The rules every parameter control rests on (TeltaNexSVControl with StateVariableItem and
    /// ControlLinkManager): attach, value in, value out, range change, detach.
    /// </summary>
    [TestFixture]
    public class BindingTests : DeviceTests
    {
        private static string Db(double value)
        {
            // "0.##" drops trailing zeros, so -12 becomes "-12 dB" and -6.5 becomes "-6.5 dB".
            return value.ToString("0.##") + " dB";
        }

        [Test]
        public void AttachingFindsTheParameterByAddressAndShowsItsValue()
        {
            // The value is set before binding, so the label must read it when it attaches rather
            // than learn it from a change event.
            _device[TestDevice.GainId].Value = -12;
            TeltaNexLabel label = TestDevice.Bind(new TeltaNexLabel(), TestDevice.GainId);
            using (ControlHost.Show(label))
            {
                Assert.AreSame(_device[TestDevice.GainId], label.GetPrimarySV());
                Assert.AreEqual(ControlAttachMode.Attached, label.ControlAttachMode);
                Assert.AreEqual(Db(-12), label.SluggedText);
            }
        }

        [Test]
        public void AnAddressWithNoDeviceLeavesTheControlDetachedWithAnAlert()
        {
            TeltaNexLabel label = new TeltaNexLabel();
            // The address names device 999, which the test expects to be absent, so attaching
            // leaves the label Detached and the alert must mention it.
            label.StateVariableItems = new StateVariableItem[] { new StateVariableItem(new TELTANEX.VALRIBEX.Networking.IQNetAddress(999, 0, 1), 1, 0) };
            label.Attach();
            Assert.AreEqual(ControlAttachMode.Detached, label.ControlAttachMode);
            StringAssert.Contains("999", label.AlertString);
            // A control that was never given parameters stays Unattached, a state distinct from
            // Detached.
            Assert.AreEqual(ControlAttachMode.Unattached, new TeltaNexLabel().ControlAttachMode);
        }

        [Test]
        public void ValueChangesReachTheControlAndUserChangesReachTheParameter()
        {
            StateVariable gain = _device[TestDevice.GainId];
            TeltaNexLabel label = TestDevice.Bind(new TeltaNexLabel(), TestDevice.GainId);
            TeltaNexSliderV fader = TestDevice.Bind(new TeltaNexSliderV(), TestDevice.GainId);
            using (ControlHost.Show(label, fader))
            {
                gain.SetValue(this, -30);
                Assert.AreEqual(Db(-30), label.SluggedText);

                int changes = 0;
                // The counter is subscribed after the first change, so only the fader's write is
                // counted.
                gain.SvChanged += delegate { changes++; };
                // The fader parses the text with its unit. Exactly one change event must follow,
                // and the label updates, so the write reaches other controls through the
                // parameter.
                fader.SVString = "-6 dB";
                Assert.AreEqual(-6.0, gain.UnitValue, 1e-6);
                Assert.AreEqual(1, changes);
                Assert.AreEqual(Db(-6), label.SluggedText);
            }
        }

        [Test]
        public void OneControlWritesEveryParameterItIsBoundTo()
        {
            // Binding the same address twice still counts as multiple parameters, and the write
            // reaches it.
            TeltaNexCheckBox box = TestDevice.Bind(new TeltaNexCheckBox(), TestDevice.MuteId, TestDevice.MuteId);
            using (ControlHost.Show(box))
            {
                Assert.IsTrue(box.HasMultipleParameters);
                box.SVString = "1";
                Assert.AreEqual((byte)1, _device[TestDevice.MuteId].Value);
            }
        }

        [Test]
        public void ARangeChangeRescalesAndAccessChangesStopWriting()
        {
            StateVariable gain = _device[TestDevice.GainId];
            TeltaNexSliderV fader = TestDevice.Bind(new TeltaNexSliderV(), TestDevice.GainId);
            using (ControlHost.Show(fader))
            {
                gain.SetValue(this, 0);
                // The position is recorded at 0 dB before the maximum is raised.
                double before = fader.RelativePos;
                gain.Max = 40;
                // Changing Max alone sends no notice. The IMax and Value notifications make the
                // fader rescale, so 0 dB sits lower in the wider range.
                gain.FireChangeNotification(this, eSvChangeType.IMax);
                gain.FireChangeNotification(this, eSvChangeType.Value);
                Assert.Less(fader.RelativePos, before);

                gain.Flags = SVFLAGS.READONLY;
                gain.FireChangeNotification(this, eSvChangeType.AccessLevel);
                // Read-only access makes the control non-writeable, so the text written next must
                // leave the value at 0.
                Assert.IsFalse(fader.IsWriteable);
                fader.SVString = "5 dB";
                Assert.AreEqual(0.0, gain.UnitValue, 1e-6);
            }
        }

        [Test]
        public void DetachedControlsNoLongerFollowTheParameter()
        {
            StateVariable gain = _device[TestDevice.GainId];
            TeltaNexLabel label = TestDevice.Bind(new TeltaNexLabel(), TestDevice.GainId);
            using (ControlHost.Show(label))
            {
                // After Detach, a change at the device must not reach the label.
                label.Detach();
                gain.SetValue(this, -40);
                Assert.AreNotEqual(Db(-40), label.SluggedText);
                Assert.AreEqual(ControlAttachMode.Detached, label.ControlAttachMode);

                // Reattaching reads the current value, -40, with no new change event.
                label.Attach();
                Assert.AreEqual(Db(-40), label.SluggedText);
            }
        }

        [Test]
        public void ControlsReattachWhenTheirDeviceComesBack()
        {
            TeltaNexLabel label = TestDevice.Bind(new TeltaNexLabel(), TestDevice.GainId);
            using (ControlHost.Show(label))
            {
                // Firing Removed on the device object is enough to detach the bound controls.
                _device.Obj.FireObjectChanged(this, (ulong)EventType.Removed);
                Assert.AreEqual(ControlAttachMode.Detached, label.ControlAttachMode);
                _device.Dispose();
                // A new TestDevice replaces the old one. Pumping messages lets the control
                // reattach, and GetPrimarySV must return the new instance's parameter.
                _device = new TestDevice();
                Application.DoEvents();
                Assert.AreEqual(ControlAttachMode.Attached, label.ControlAttachMode);
                Assert.AreSame(_device[TestDevice.GainId], label.GetPrimarySV());
            }
        }
    }
}
