/*
 * NUnit tests for the custom panel list, driven through the CustomPanelsPresenter singleton over
 * the shared CustomPanelModel instance. A DesignerHost records which panels are opened and
 * displayed. Each test checks the model's panel names, the host's open and displayed panels and
 * the Caretaker undo history. SetUp clears the model and creates a fresh presenter, and TearDown
 * closes what the host opened and destroys the presenter, so each test starts from an empty list.
 * Modal save dialogs are answered through Dialogs before the call that opens them, and temp files
 * are deleted at the end of each test.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GlacialComponents.Controls;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Gui.Wizard;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// The list of custom panels as the main window's panel list works it: adding, renaming,
    /// duplicating, removing and opening panels with undo, tablet panels, monitor panels made by
    /// the wizard, converting a device form, and moving panels between venues in .panel files.
    /// </summary>
    [TestFixture]
    public class PanelListTests
    {
        /// <summary>
        /// Passed as both host arguments of the presenter and queried for the panels it opened and
        /// displayed.
        /// </summary>
        private DesignerHost _host;
        private CustomPanelsPresenter _presenter;
        private CustomPanelModel _model;

        [SetUp]
        public void SetUp()
        {
            // The model is a shared instance that outlives each test, so it is emptied before the
            // presenter is built over it.
            _model = CustomPanelModel.Instance;
            _model.ClearAll();
            _host = new DesignerHost();
            // CreateInstance builds the singleton that Instance returns on the next line.
            CustomPanelsPresenter.CreateInstance(null, _model, _host, _host);
            _presenter = CustomPanelsPresenter.Instance;
        }

        [TearDown]
        public void TearDown()
        {
            _host.CloseAll();
            // Destroying the presenter lets the next SetUp create a new one over the cleared
            // model.
            CustomPanelsPresenter.DestoryInstance();
        }

        /// <summary>
        /// Each panel made here holds exactly one control, which later asserts count after
        /// duplicating, undoing and importing.
        /// </summary>
        private CustomControlPanel NewPanel(string name)
        {
            CustomControlPanel panel = _presenter.PanelFactory(name);
            TeltaNexLabel label = new TeltaNexLabel();
            label.Name = "Title";
            panel.Controls.Add(label);
            _presenter.AddCustomControlPanel(panel, true, false);
            return panel;
        }

        /// <summary>
        /// Sorted so tests compare names regardless of the order the model returns them.
        /// </summary>
        private List<string> Names()
        {
            List<string> names = new List<string>(_model.GetCustomPanelNames());
            names.Sort();
            return names;
        }

        [Test]
        public void PanelsAreAddedRenamedDuplicatedAndRemovedStepByStepWithUndo()
        {
            CustomControlPanel stage = NewPanel("Stage");
            List<string> renamed = new List<string>();
            // Records name-change events; the rename must raise exactly one, carrying the new
            // name.
            _model.PanelNameChanged += (id, name) => renamed.Add(name);
            _presenter.RenamePanel(stage.FormId, "Stage", "Main stage");
            CollectionAssert.AreEqual(new[] { "Main stage" }, renamed);
            // A preset with number 1 is added so the duplicate can be checked for which panel owns
            // it.
            stage.PanelPresets.Add(new PanelPreset(stage.FormId, "Main stage", 1, "Show"));
            _presenter.DuplicatePanels(new List<string> { "Main stage" });
            Assert.AreEqual(2, Names().Count);
            // The copy is whichever of the two names is not Main stage.
            CustomControlPanel copy = _model.GetCustomPanel(Names()[0] == "Main stage" ? Names()[1] : Names()[0]);
            Assert.AreNotEqual(stage.FormId, copy.FormId);
            Assert.AreEqual(1, copy.Controls.Count);
            // The copy's presets belong to the copy.
            Assert.AreEqual(copy.FormId, copy.PanelPresets.PanelId);
            Assert.AreEqual(copy.FormId, copy.PanelPresets.GetPreset(1).PanelId);

            _presenter.RemovePanels(new List<string> { "Main stage" });
            Assert.AreEqual(1, Names().Count);
            // Undo steps back one action at a time: first the removal, bringing back Main stage
            // with its one control, then the duplicate, then the rename, then the first add.
            Caretaker.Instance.Undo();
            Assert.AreEqual(2, Names().Count);
            Assert.AreEqual(1, _model.GetCustomPanel("Main stage").Controls.Count);
            Caretaker.Instance.Undo();
            CollectionAssert.AreEqual(new[] { "Main stage" }, Names());
            Caretaker.Instance.Undo();
            CollectionAssert.AreEqual(new[] { "Stage" }, Names());
            Caretaker.Instance.Undo();
            Assert.AreEqual(0, Names().Count);
            // Redo repeats only the add, giving back the panel under its first name, Stage.
            Caretaker.Instance.Redo();
            CollectionAssert.AreEqual(new[] { "Stage" }, Names());

            // Opening a panel runs it in the main window.
            _presenter.ActivatePanel(_model.GetCustomPanelFormId("Stage"));
            // Displayed holds the FormId of each panel run in the main window.
            CollectionAssert.AreEqual(new[] { _model.GetCustomPanelFormId("Stage") }, _host.Displayed);
        }

        [Test]
        public void ATabletPanelHoldsThePresetSetupControl()
        {
            _presenter.AddTabletPanel();
            CustomControlPanel tablet = _host.Open[0].CustomForm;
            // The tablet panel is opened in the host, sized within 2 pixels of 997 by 624, and
            // registered in the model under its FormId.
            Assert.AreEqual(997, tablet.Width, 2);
            Assert.AreEqual(624, tablet.Height, 2);
            Assert.IsInstanceOf<TeltaNexPresetSetupControl>(tablet.Controls[0]);
            Assert.AreSame(tablet, _model.GetCustomPanel(tablet.FormId));
        }

        [Test]
        public void TheMonitorWizardBuildsAPanelWatchingTheChosenDevice()
        {
            ControlLinkManager.CreateInstance();
            using (TestDevice device = new TestDevice())
            {
                ChannelTable table = device.Node.NodeManager.ChannelTable;
                table.Add(new Channel("In", 1, eChannelType.Input));
                table.Add(new Channel("Out", 1, eChannelType.Output));
                // Channel 1's input and output get level views on the meter parameter and the
                // output a mute, giving the wizard something to monitor.
                table.SetChannelSV(1, eChannelType.Input, eChannelSvType.VIEW, new ChannelSV("Level", device[TestDevice.MeterId], eLinkMode.LinkNotFake));
                table.SetChannelSV(1, eChannelType.Output, eChannelSvType.VIEW, new ChannelSV("Level", device[TestDevice.MeterId], eLinkMode.LinkNotFake));
                table.SetChannelSV(1, eChannelType.Output, eChannelSvType.MUTE, new ChannelSV("Mute", device[TestDevice.MuteId], eLinkMode.LinkNotFake));

                CustomMonitorWizard monitor = new CustomMonitorWizard(new List<Node> { device.Node }, _host, _presenter, false);
                BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
                // The private wizard field is read so its pages can be advanced with Next instead
                // of clicks.
                Wizard pages = (Wizard)typeof(CustomMonitorWizard).GetField("wizard", own).GetValue(monitor);
                monitor.Show();
                // Page 1: the device; page 2: all its functions; page 3: the panel's name.
                ((GlacialList)typeof(CustomMonitorWizard).GetField("deviceSelectListView", own).GetValue(monitor)).Items[0].SubItems[0].Checked = true;
                pages.Next();
                GLItem functions = ((GlacialList)typeof(CustomMonitorWizard).GetField("generalFuncDeviceList", own).GetValue(monitor)).Items[0];
                // Ticks sub-items 4 through 8, five functions, on the device's row.
                for (int i = 4; i <= 8; i++)
                {
                    functions.SubItems[i].Checked = true;
                }
                pages.Next();
                ((TextBox)typeof(CustomMonitorWizard).GetField("nameTextBox", own).GetValue(monitor)).Text = "Racks";
                // The last Next builds the panel named Racks, registers it and opens it in the
                // host.
                pages.Next();

                CustomControlPanel panel = _model.GetCustomPanel("Racks");
                Assert.AreSame(_host.Open[0].CustomForm, panel);
                List<string> made = new List<string>();
                foreach (Control c in panel.Controls)
                {
                    // An LED's label text is appended so the two LEDs can be told apart, and each
                    // label's text must start with the device address and a colon.
                    made.Add(c.GetType().Name + (c is TeltaNexSystemLed ? " " + ((TeltaNexSystemLed)c).LabelText : ""));
                    if (c is TeltaNexLabel)
                    {
                        StringAssert.StartsWith(TestDevice.Address + ":", c.Text);
                    }
                }
                // Sorting makes the comparison independent of the order in which the wizard adds
                // controls.
                made.Sort();
                CollectionAssert.AreEqual(new[] { "TeltaNexLabel", "TeltaNexOnOffButton", "TeltaNexOnOffSystemButton",
                    "TeltaNexSegMeter", "TeltaNexSegMeter", "TeltaNexSystemLed Clipping", "TeltaNexSystemLed Online" }, made);
            }
        }

        [Test]
        public void ADeviceFormConvertedToCustomBecomesANewPanelInTheDesigner()
        {
            TeltaNexFormBase deviceForm = new TeltaNexFormBase();
            deviceForm.Text = "Amp";
            TeltaNexLabel label = new TeltaNexLabel();
            deviceForm.Controls.Add(label);
            // The new panel takes the device form's Text, Amp, as its name.
            _presenter.PerformConvertToCustom(deviceForm);

            CustomControlPanel panel = _model.GetCustomPanel("Amp");
            Assert.IsNotNull(panel.FormId);
            Assert.AreEqual(1, _host.Open.Count);
            // The designer holds the converted panel with the label carried over, and one undo
            // removes the panel again.
            Assert.AreEqual(1, _host.Open[0].CustomForm.Controls.Count);
            Caretaker.Instance.Undo();
            Assert.IsNull(_model.GetCustomPanel("Amp"));
        }

        [Test]
        public void ADesktopShortcutStartsTheProgramWithTheVenueAndThePanel()
        {
            NewPanel("Stage");
            string link = Path.Combine(Path.GetTempPath(), "Stage shortcut.lnk");
            // A shortcut left by an earlier run is deleted first, so the file read below comes
            // from this run.
            File.Delete(link);
            // The user saves the shortcut under this name.
            Dialogs.Answer<Form>(delegate(Form save)
            {
                foreach (Control c in save.Controls)
                {
                    if (c is ComboBox && c.Text == "Stage")
                    {
                        c.Text = link;
                    }
                }
                ((Button)save.AcceptButton).PerformClick();
            });
            _presenter.CreatePanelShortCut(new List<string> { "Stage" }, "/shows/main.venue");
            // The shortcut is read as UTF-16 text to find the venue path and the panel name, each
            // in quotes.
            string text = System.Text.Encoding.Unicode.GetString(File.ReadAllBytes(link));
            StringAssert.Contains("\"/shows/main.venue\" \"Stage\"", text);
            File.Delete(link);
        }

        [Test]
        public void PanelsExportedToAFileAreImportedIntoAnotherVenue()
        {
            NewPanel("Stage");
            NewPanel("Bar");
            string file = Path.Combine(Path.GetTempPath(), "panel-list-test.panel");
            // Only Bar is exported, and the call reports success with true.
            Assert.IsTrue(_presenter.ExportPanels(file, new List<string> { "Bar" }));

            // Clearing the model leaves an empty venue, into which only Bar comes back with its
            // one control.
            _model.ClearAll();
            _presenter.ImportPanel(file);
            CollectionAssert.AreEqual(new[] { "Bar" }, Names());
            Assert.AreEqual(1, _model.GetCustomPanel("Bar").Controls.Count);
            // The imported panel is opened in the designer.
            Assert.AreEqual("Bar", _host.Open[0].CustomForm.PanelName);
            // Undo removes the import, and the same file is then read again through the stream
            // overload.
            Caretaker.Instance.Undo();
            Assert.AreEqual(0, Names().Count);

            using (FileStream stream = File.OpenRead(file))
            {
                _presenter.ImportPanels(stream);
            }
            CollectionAssert.AreEqual(new[] { "Bar" }, Names());
            File.Delete(file);
        }

        [Test]
        public void APanelKeepsItsNameThroughTheDesignerExportAndImport()
        {
            CustomControlPanel panel = NewPanel("Stage mix");
            // The name must survive the designer, export, clearing and import, and it is checked
            // again on the panel the import opens in the host.
            ControlPanelForm designer = _presenter.LoadInDesigner(panel, true);
            Assert.AreEqual("Stage mix", designer.Text);
            _host.CloseDesigner(panel.FormId);
            string file = Path.Combine(Path.GetTempPath(), "panel-name-test.panel");
            _presenter.ExportPanels(file, new List<string> { "Stage mix" });

            _model.ClearAll();
            _presenter.ImportPanel(file);
            File.Delete(file);
            CollectionAssert.AreEqual(new[] { "Stage mix" }, Names());
            Assert.AreEqual("Stage mix", _host.Open[0].CustomForm.PanelName);
        }
    }
}
