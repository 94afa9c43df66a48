using System;
using System.IO;
using System.Windows.Forms;
using CrownControlLibrary;
using GalveVio;
using NUnit.Framework;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.AccessControl;
using TELTANEX.VALRIBEX.Tests.Controls;
using Amp = PrineRio.PrineRio;

namespace TELTANEX.VALRIBEX.Tests.Plugins
{
    /// <summary>
    /// The device windows' base and the preset manager window.
    /// </summary>
    [TestFixture]
    public class PresetManagerTests : PluginTests
    {
        private static T Field<T>(object owner, string name)
        {
            return AccessControlTests.Field<T>(owner, name);
        }

        private static PresetManager Open(Amp amp)
        {
            PresetManager manager = new PresetManager(amp);
            manager.Show();
            Application.DoEvents();
            return manager;
        }

        private static TeltaNexLabel Slot(PresetManager manager, int preset)
        {
            return Field<TeltaNexLabel>(manager, "lblPreset" + preset);
        }

        private static string Name(Amp amp, ushort preset)
        {
            return (string)amp.PresetObj.StateVariables[amp.PresetNameID(preset)].Value;
        }

        // A device window is titled with the device, registers with it only while open, takes the
        // device's icon, says whenever the device is offline (from the start too), and follows a
        // new device name (offline too).
        [Test]
        public void ADeviceWindowFollowsItsDevice()
        {
            Amp amp = Make<Amp>(5);
            Form delay = amp.FormFactory(new FormId(5, 0, 0x056401), FormTypes.View).Form;
            delay.Show();
            Application.DoEvents();

            Assert.AreEqual("5 - Amp 5 - Delay Settings [OFFLINE]", delay.Text);
            Assert.Contains(delay, amp.ChildWindowList);
            Assert.IsNotNull(delay.Icon);
            amp.Online = true;
            Assert.AreEqual("5 - Amp 5 - Delay Settings", delay.Text);
            amp.Online = false;
            Assert.AreEqual("5 - Amp 5 - Delay Settings [OFFLINE]", delay.Text);
            amp.Name = "Stage Left";
            Assert.AreEqual("5 - Stage Left - Delay Settings [OFFLINE]", delay.Text);
            amp.Online = true;
            Assert.AreEqual("5 - Stage Left - Delay Settings", delay.Text);
            delay.Close();
            Assert.AreEqual(0, amp.ChildWindowList.Count);
            amp.Online = false;
            Assert.AreEqual("5 - Stage Left - Delay Settings", delay.Text);
        }

        // The preset manager shows the fifty presets by name on their colour, the last recalled
        // one in bold.
        [Test]
        public void ThePresetManagerShowsThePresets()
        {
            Amp amp = Make<Amp>(5);
            amp.RecallPreset(2);
            PresetManager manager = Open(amp);

            Assert.AreEqual("Factory Default", Slot(manager, 1).Text);
            Assert.AreEqual("Preset 50", Slot(manager, 50).Text);
            Assert.IsTrue(Slot(manager, 2).Font.Bold);
            Assert.IsFalse(Slot(manager, 1).Font.Bold);
            Assert.IsNotNull(Slot(manager, 7).BackgroundImage);
            Assert.AreEqual("2  Subwoofer Crossover", Field<TeltaNexLabel>(manager, "lblPresetSelect").Text);
        }

        // The quick store asks for the preset and its name and stores the settings there; the
        // quick recall brings them back; the store button shows when the settings have changed.
        [Test]
        public void TheQuickButtonsStoreAndRecallAPreset()
        {
            Amp amp = Make<Amp>(5);
            PresetManager manager = Open(amp);
            StateVariable delay = amp.objDelay[0].StateVariables[1];
            delay.SetValue(this, 4f);

            using (new ModalScript(ModalScript.On<PresetDialog>(delegate(PresetDialog d) { d.PresetNumber = 3; d.PresetName = "Evening"; d.DialogResult = DialogResult.OK; })))
            {
                manager.btnPresetStore_Click(manager, EventArgs.Empty);
            }
            Assert.AreEqual("Evening", Name(amp, 3));
            Assert.AreEqual("3  Evening", Field<TeltaNexLabel>(manager, "lblPresetSelect").Text);

            delay.SetValue(this, 9f);
            amp.CompareToPresetCompareSvs();
            Assert.AreEqual(System.Drawing.Color.Orange, Field<TeltaNexOnOffButton>(manager, "btnPresetStore").OffColor);
            using (new ModalScript(ModalScript.On<PresetDialog>(delegate(PresetDialog d) { d.DialogResult = DialogResult.OK; })))
            {
                manager.btnPresetRecall_Click(manager, EventArgs.Empty);
            }
            Assert.AreEqual(4f, delay.Value);
        }

        // A user who may not store presets cannot press store.
        [Test]
        public void StoringNeedsThePermission()
        {
            Amp amp = Make<Amp>(5);
            AccessControlManager.Activiate(MD5HashPassword.hashPassword("secret"));
            SAUser user = new SAUser("operator", new MD5HashPassword("op"));
            AccessControlManager.CurrentSession.AddUser(user);
            AccessControlManager.CurrentSession.CurrentUser = user;
            try
            {
                PresetManager manager = Open(amp);
                Assert.IsFalse(Field<TeltaNexOnOffButton>(manager, "btnPresetStore").Enabled);
            }
            finally
            {
                AccessControlManager.Deactivate();
                AccessControlManager.CurrentSession.CurrentUser = AccessControlManager.AdminUser;
            }
        }

        // Clicking a colour swatch gives the selected preset that colour.
        [Test]
        public void ASwatchColoursTheSelectedPreset()
        {
            Amp amp = Make<Amp>(5);
            PresetManager manager = Open(amp);
            ControlHost.Invoke(manager, "SelectAPreset", (ushort)4);

            ControlHost.Invoke(manager, "ColorChange_Click", Field<Label>(manager, "lblRed"), EventArgs.Empty);

            Assert.AreEqual((byte)PresetColors.Red, CrownUtilsPresets.GetPresetColors(amp)[3]);
            Assert.AreEqual(BorderStyle.Fixed3D, Field<Label>(manager, "lblRed").BorderStyle);
        }

        // The arrange buttons move the selected preset one slot down or a column across, moving
        // the presets between back by one, and the current preset follows its preset; a move
        // onto the locked first preset moves nothing, and the current preset stays.
        [Test]
        public void TheArrangeButtonsMoveAPreset()
        {
            Amp amp = Make<Amp>(5);
            amp.RecallPreset(2);
            PresetManager manager = Open(amp);
            ControlHost.Invoke(manager, "SelectAPreset", (ushort)2);

            TeltaNexMomentaryButton up = Field<TeltaNexMomentaryButton>(manager, "btnUp");
            ControlHost.Invoke(manager, "ArrangeButtons_MouseDown", up, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.AreEqual("Factory Default", Name(amp, 1));
            Assert.AreEqual("Subwoofer Crossover", Name(amp, 2));
            Assert.AreEqual(2.0, amp.PresetObj.StateVariables[amp.GetLastPresetSVID()].UnitValue);

            TeltaNexMomentaryButton down = Field<TeltaNexMomentaryButton>(manager, "btnDown");
            ControlHost.Invoke(manager, "ArrangeButtons_MouseDown", down, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

            Assert.AreEqual("Preset 3", Name(amp, 2));
            Assert.AreEqual("Subwoofer Crossover", Name(amp, 3));
            Assert.AreEqual("Subwoofer Crossover", Slot(manager, 3).Text);
            Assert.AreEqual(3.0, amp.PresetObj.StateVariables[amp.GetLastPresetSVID()].UnitValue);
            ControlHost.Invoke(manager, "SelectAPreset", (ushort)13);
            TeltaNexMomentaryButton left = Field<TeltaNexMomentaryButton>(manager, "btnLeft");
            ControlHost.Invoke(manager, "ArrangeButtons_MouseDown", left, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.AreEqual("Preset 13", Name(amp, 3));
        }

        // A preset saved to a file opens into another slot, recalled when asked, which marks
        // the venue changed.
        [Test]
        public void APresetIsSavedToAFileAndOpened()
        {
            Amp amp = Make<Amp>(5);
            PresetManager manager = Open(amp);
            string file = Path.Combine(Path.GetTempPath(), "preset-manager-test.xml");

            using (new ModalScript(ModalScript.On<OpenSavePreset>(delegate(OpenSavePreset d) { d.tbFileName.Text = file; d.ReturnPresetValue = 2; d.DialogResult = DialogResult.OK; })))
            {
                ControlHost.Invoke(manager, "SavePreset_Click", manager, EventArgs.Empty);
            }
            Assert.IsTrue(File.Exists(file));
            TeltaNexStorage.IsDirty = false;
            using (new ModalScript(ModalScript.On<OpenSavePreset>(delegate(OpenSavePreset d) { d.tbFileName.Text = file; d.ReturnPresetValue = 9; d.RecallPresetAfterLoading = true; d.DialogResult = DialogResult.OK; })))
            {
                ControlHost.Invoke(manager, "OpenPreset_Click", manager, EventArgs.Empty);
            }
            Assert.AreEqual("Subwoofer Crossover", Name(amp, 9));
            Assert.AreEqual(9, amp.CurrentPresetNumber);
            Assert.AreEqual((byte)1, amp.objXOver[0].StateVariables[5].Value);
            Assert.IsTrue(TeltaNexStorage.IsDirty);
            File.Delete(file);
        }
    }
}
