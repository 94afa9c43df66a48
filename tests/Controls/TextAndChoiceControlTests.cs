/*
 * Tests the text and choice controls against the simulated device's parameters. Each test binds a
 * control to one or more parameter ids through TestDevice and shows it with ControlHost. It then
 * drives the control by calling its protected mouse or key handlers by name. Each check looks both
 * ways: the value the control writes to the parameter, and how the control follows when the test
 * writes a value itself with SetValue. The helpers reach what the public surface hides: per-state
 * value strings on bound items, the combo box's private text box, and its pop-up form.
 */
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// The text display, check box, list and combo boxes, multi-state button, radio buttons and
    /// the combo box's borderless pop-up host.
    /// </summary>
    [TestFixture]
    public class TextAndChoiceControlTests : DeviceTests
    {
        /// <summary>
        /// Binds a control to items carrying one value string per state, as a saved button has.
        /// </summary>
        private static T BindWithStates<T>(T control, ushort[] ids, string[][] states) where T : TeltaNexSVControl
        {
            // One item per id, filled in parallel with states, so states needs at least as many
            // entries as ids or the loop throws IndexOutOfRangeException.
            StateVariableItem[] items = new StateVariableItem[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                items[i] = TestDevice.ItemFor(ids[i]);
                // Tag carries this item's value string for each button state, in state order. In
                // the multi-state test, state 1 writes "Low" to mode and "-20 dB" to gain.
                items[i].Tag = states[i];
            }
            // Items are assigned before Attach, so Attach sees the complete list; the control is
            // returned so a call can be chained.
            control.StateVariableItems = items;
            control.Attach();
            return control;
        }

        /// <summary>
        /// The text the combo box shows in its text area.
        /// </summary>
        private static TextBoxComp ComboText(TeltaNexComboBox combo)
        {
            // The private field is read by name. If the field is renamed, GetField returns null
            // and GetValue throws NullReferenceException.
            return (TextBoxComp)typeof(TeltaNexComboBox).GetField("_textbox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(combo);
        }

        /// <summary>
        /// Returns the first undisposed SingleControlForm among the application's open forms, or
        /// null when none is open; the pop-up test asserts on that null.
        /// </summary>
        private static SingleControlForm OpenPopup()
        {
            foreach (Form f in Application.OpenForms)
            {
                if (f is SingleControlForm && !f.IsDisposed)
                {
                    return (SingleControlForm)f;
                }
            }
            return null;
        }

        // Showing a parameter as text.
        [Test]
        public void ALabelWithMacrosShowsTheNamesOfItsParameterInsteadOfTheValue()
        {
            TeltaNexLabel label = new TeltaNexLabel();
            // The macros expand to names, and the check after SetValue shows the text does not
            // follow the parameter's value.
            label.Text = "$DEVICE $ADDRESS : $OBJECT $PARAMETER";
            TestDevice.Bind(label, TestDevice.GainId);
            using (ControlHost.Show(label))
            {
                Assert.AreEqual("Amp 4001 : Output Gain", label.SluggedText);
                _device[TestDevice.GainId].SetValue(this, -20);
                Assert.AreEqual("Amp 4001 : Output Gain", label.SluggedText);
            }
        }

        // Showing a parameter as text.
        [Test]
        public void ALabelShowsTheUnitTextAgainWhenItsDisplaySettingsChange()
        {
            // Frequency starts at a value shown as "1 kHz".
            TeltaNexLabel label = TestDevice.Bind(new TeltaNexLabel(), TestDevice.FreqId);
            using (ControlHost.Show(label))
            {
                Assert.AreEqual("1 kHz", label.SluggedText);
                // Changing DisplayUnits or Format alone redraws the text with no new value: "1
                // kHz", then "1", then "1.00".
                label.DisplayUnits = false;
                Assert.AreEqual("1", label.SluggedText);
                label.Format = "0.00";
                Assert.AreEqual("1.00", label.SluggedText);
            }
        }

        // Showing a parameter as text.
        [Test]
        public void ALabelOnParametersWithDifferentValuesIsMixedAndShowsTheFirst()
        {
            StateVariable meter = _device[TestDevice.MeterId];
            TeltaNexLabel label = TestDevice.Bind(new TeltaNexLabel(), TestDevice.GainId, TestDevice.MeterId);
            using (ControlHost.Show(label))
            {
                // Gain and meter start with different values, so the label is mixed and shows the
                // first bound item, the gain. Setting the meter to 0 makes them equal and clears
                // the mix; -3 makes it mixed again.
                Assert.IsTrue(label.MixedState);
                Assert.AreEqual("0 dB", label.SluggedText);
                meter.SetValue(this, 0);
                Assert.IsFalse(label.MixedState);
                meter.SetValue(this, -3);
                Assert.IsTrue(label.MixedState);
                Assert.AreEqual("0 dB", label.SluggedText);
            }
        }

        // Toggling a parameter with a check box.
        [Test]
        public void ClickingTheCheckBoxWritesTheCheckedThenTheUncheckedString()
        {
            StateVariable mode = _device[TestDevice.ModeId];
            TeltaNexCheckBox box = TestDevice.Bind(new TeltaNexCheckBox(), TestDevice.ModeId);
            // The setter matches the text against the parameter's labels regardless of case and
            // keeps the parameter's spelling, so "high" reads back as "High".
            box.OnString = "high";
            box.OffString = "Low";
            using (ControlHost.Show(box))
            {
                Assert.AreEqual("High", box.OnString);
                // The first click writes the on string (High, value 2) and checks the box; the
                // second click writes Low (value 1) and returns the box to Normal.
                ControlHost.Mouse(box, "OnMouseClick", 5, 5);
                Assert.AreEqual((byte)2, mode.Value);
                Assert.AreEqual(ButtonState.Checked, box.m_State);
                ControlHost.Mouse(box, "OnMouseClick", 5, 5);
                Assert.AreEqual((byte)1, mode.Value);
                Assert.AreEqual(ButtonState.Normal, box.m_State);
            }
        }

        // Toggling a parameter with a check box.
        [Test]
        public void ACheckBoxWithoutStringsUsesTheRangeAndIgnoresABadString()
        {
            StateVariable mute = _device[TestDevice.MuteId];
            TeltaNexCheckBox box = TestDevice.Bind(new TeltaNexCheckBox(), TestDevice.MuteId);
            using (ControlHost.Show(box))
            {
                // With no strings set, the box falls back to the ends of the parameter's range,
                // "1" and "0". The label "loud" matches nothing, so it is ignored and OnString
                // stays "1".
                Assert.AreEqual("1", box.OnString);
                Assert.AreEqual("0", box.OffString);
                box.OnString = "loud";
                Assert.AreEqual("1", box.OnString);
                ControlHost.Mouse(box, "OnMouseClick", 5, 5);
                Assert.AreEqual((byte)1, mute.Value);
                // A value written from outside unchecks the box without any click.
                mute.SetValue(this, 0);
                Assert.AreEqual(ButtonState.Normal, box.m_State);
            }
        }

        // Choosing a listed value.
        [Test]
        public void TheListBoxOffersTheParameterListAndWritesTheRowClicked()
        {
            StateVariable mode = _device[TestDevice.ModeId];
            TeltaNexListBox list = TestDevice.Bind(new TeltaNexListBox(), TestDevice.ModeId);
            using (ControlHost.Show(list))
            {
                // The rows come from the parameter's own list of three labels, with index 2
                // labelled "High".
                Assert.AreEqual(3, list.CtrlItemCount);
                Assert.AreEqual("High", list.ValueArray[2].Label);
                // The point assumes rows of Font.Height starting 2 pixels down, plus 2 to land
                // inside a row. With Font.Height 13 this gives y 32, inside row index 2 (28 to
                // 41), which writes value 2.
                ControlHost.Mouse(list, "OnMouseDown", 10, 2 + 2 * list.Font.Height + 2);
                Assert.AreEqual((byte)2, mode.Value);
                Assert.AreEqual(2, list.SelectedIndex);
                // A write from outside moves the selection to the matching row.
                mode.SetValue(this, 1);
                Assert.AreEqual(1, list.SelectedIndex);
            }
        }

        // Choosing a listed value.
        [Test]
        public void TheComboBoxWritesTheValueOfTheUserListEntryChosen()
        {
            StateVariable mode = _device[TestDevice.ModeId];
            TeltaNexComboBox combo = new TeltaNexComboBox();
            // The user list replaces the parameter's list. Each entry pairs a display label with a
            // parameter label: Quiet with Low, Loud with High. That is why CtrlItemCount is 2, not
            // 3.
            combo.ValueArray = new DiscreteItem[] { new DiscreteItem("Quiet", "Low"), new DiscreteItem("Loud", "High") };
            TestDevice.Bind(combo, TestDevice.ModeId);
            using (ControlHost.Show(combo))
            {
                Assert.AreEqual(2, combo.CtrlItemCount);
                // Each Down key steps to the next entry and writes it at once. The first press
                // gives Quiet (value 1), the second Loud (value 2).
                ControlHost.Invoke(combo, "ProcessDialogKey", Keys.Down);
                Assert.AreEqual((byte)1, mode.Value);
                Assert.AreEqual("Quiet", ComboText(combo).Text);
                ControlHost.Invoke(combo, "ProcessDialogKey", Keys.Down);
                Assert.AreEqual((byte)2, mode.Value);
                // Value 1 maps back through the label Low to user entry 0, and the text area shows
                // its display label.
                mode.SetValue(this, 1);
                Assert.AreEqual(0, combo.SelectedIndex);
                Assert.AreEqual("Quiet", ComboText(combo).Text);
            }
        }

        // Choosing a listed value.
        [Test]
        public void TextTypedInTheComboMustMatchALabel()
        {
            StateVariable mode = _device[TestDevice.ModeId];
            TeltaNexComboBox combo = TestDevice.Bind(new TeltaNexComboBox(), TestDevice.ModeId);
            using (ControlHost.Show(combo))
            {
                // Typed text is trimmed and matched regardless of case, so " high " writes 2.
                ComboText(combo).Text = " high ";
                combo.UpdateStateVariable();
                Assert.AreEqual((byte)2, mode.Value);
                // Text that matches no label writes nothing, and the text area is reset to the
                // current value's label.
                ComboText(combo).Text = "Medium";
                combo.UpdateStateVariable();
                Assert.AreEqual((byte)2, mode.Value);
                Assert.AreEqual("High", ComboText(combo).Text);
            }
        }

        // The borderless host of a popped-up control.
        [Test]
        public void TheComboButtonPopsUpItsListInABorderlessFormSizedToTheList()
        {
            StateVariable mode = _device[TestDevice.ModeId];
            TeltaNexComboBox combo = TestDevice.Bind(new TeltaNexComboBox(), TestDevice.ModeId);
            using (ControlHost.Show(combo))
            {
                // A press 4 pixels from the right edge lands on the drop button and opens the list
                // in its own form.
                ControlHost.Mouse(combo, "OnMouseDown", combo.Width - 4, 5);
                SingleControlForm popup = OpenPopup();
                Assert.IsNotNull(popup);
                TeltaNexListBox list = (TeltaNexListBox)popup.Controls[0];
                Assert.AreEqual(FormBorderStyle.None, popup.FormBorderStyle);
                Assert.IsFalse(popup.ShowInTaskbar);
                // The pop-up is as wide as the combo and as tall as the list's IdealHeight. It
                // sits just below the combo, in screen coordinates.
                Assert.AreEqual(new System.Drawing.Size(combo.Width, list.IdealHeight), popup.Size);
                Assert.AreEqual(combo.PointToScreen(new System.Drawing.Point(0, combo.Height)), popup.Location);

                // Same row arithmetic as the list box test, one row down, so index 1 (Low, value
                // 1) is written. Choosing a row closes or hides the pop-up.
                ControlHost.Mouse(list, "OnMouseDown", 10, 2 + list.Font.Height + 2);
                Assert.AreEqual((byte)1, mode.Value);
                Assert.AreEqual(1, combo.SelectedIndex);
                Assert.IsTrue(popup.IsDisposed || !popup.Visible);
                // Completes the press begun on the drop button at the start of the test.
                ControlHost.Mouse(combo, "OnMouseUp", combo.Width - 4, 5);
            }
        }

        // The multi-state button.
        [Test]
        public void EachClickWritesTheNextStatesValuesToEveryParameter()
        {
            StateVariable mode = _device[TestDevice.ModeId];
            StateVariable gain = _device[TestDevice.GainId];
            // Gain is set to -80 so both parameters match state 0's strings, which the first
            // assertion expects.
            gain.SetValue(this, -80);
            TeltaNexBtnList button = new TeltaNexBtnList();
            StateIndicationItem[] states = new StateIndicationItem[3];
            string[] names = { "Quiet", "Normal", "Loud" };
            for (int i = 0; i < 3; i++)
            {
                states[i] = new StateIndicationItem();
                states[i].StateName = names[i];
                states[i].LabelText = names[i];
            }
            button.StateIndicationItems = states;
            // With OnUp the write happens on release. It advances from state 0 to 1, writing Low
            // and -20 dB to the two parameters.
            button.Action = ClickAction.OnUp;
            BindWithStates(button, new ushort[] { TestDevice.ModeId, TestDevice.GainId },
                new string[][] { new string[] { "Off", "Low", "High" }, new string[] { "-80 dB", "-20 dB", "0 dB" } });
            using (ControlHost.Show(button))
            {
                Assert.AreEqual(0, button.SelectedIndex);
                ControlHost.Mouse(button, "OnMouseDown", 5, 5);
                ControlHost.Mouse(button, "OnMouseUp", 5, 5);
                Assert.AreEqual((byte)1, mode.Value);
                Assert.AreEqual(-20.0, gain.UnitValue, 1e-6);
                Assert.AreEqual(1, button.SelectedIndex);

                // Outside writes that match state 2's strings select state 2. The next release
                // wraps around to state 0, writing Off (0) and -80 dB.
                mode.SetValue(this, 2);
                gain.SetValue(this, 0);
                Assert.AreEqual(2, button.SelectedIndex);
                // A release alone, with no press before it, is enough to advance under OnUp.
                ControlHost.Mouse(button, "OnMouseUp", 5, 5);
                Assert.AreEqual((byte)0, mode.Value);
                Assert.AreEqual(-80.0, gain.UnitValue, 1e-6);
                Assert.AreEqual(0, button.SelectedIndex);
            }
        }

        // The multi-state button.
        [Test]
        public void TheDefaultButtonTogglesThroughItsPressedStates()
        {
            StateVariable mute = _device[TestDevice.MuteId];
            // Bound with no states set up, the button supplies its own Off and On states, each
            // with a pressed form.
            TeltaNexBtnList button = TestDevice.Bind(new TeltaNexBtnList(), TestDevice.MuteId);
            using (ControlHost.Show(button))
            {
                Assert.AreEqual("Off", button.StateIndicationItems[button.SelectedIndex].StateName);
                // Pressing only shows the pressed form of the current state and writes nothing.
                // Releasing writes the toggled value and shows the new state; a second press and
                // release returns to Off and 0.
                ControlHost.Mouse(button, "OnMouseDown", 5, 5);
                Assert.AreEqual("Off Pressed", button.StateIndicationItems[button.SelectedIndex].StateName);
                Assert.AreEqual((byte)0, mute.Value);
                ControlHost.Mouse(button, "OnMouseUp", 5, 5);
                Assert.AreEqual((byte)1, mute.Value);
                Assert.AreEqual("On", button.StateIndicationItems[button.SelectedIndex].StateName);
                ControlHost.Mouse(button, "OnMouseDown", 5, 5);
                ControlHost.Mouse(button, "OnMouseUp", 5, 5);
                Assert.AreEqual((byte)0, mute.Value);
                Assert.AreEqual("Off", button.StateIndicationItems[button.SelectedIndex].StateName);
            }
        }

        // The radio-button group.
        [Test]
        public void ClickingARadioButtonWritesItsValueAndTheValueChecksIt()
        {
            StateVariable mode = _device[TestDevice.ModeId];
            TeltaNexRadBtns radio = TestDevice.Bind(new TeltaNexRadBtns(), TestDevice.ModeId);
            using (ControlHost.Show(radio))
            {
                Assert.AreEqual(3, radio.CtrlItemCount);
                Assert.AreEqual(0, radio.SelectedIndex);
                // 60 high, 3 rows of 18 from y 3: the second row spans 21 to 39.
                ControlHost.Mouse(radio, "OnMouseClick", 10, 30);
                // Clicking inside the second row writes value 1, and the outside write of 2 then
                // checks the third button.
                Assert.AreEqual((byte)1, mode.Value);
                Assert.AreEqual(1, radio.SelectedIndex);
                mode.SetValue(this, 2);
                Assert.AreEqual(2, radio.SelectedIndex);
            }
        }
    }
}
