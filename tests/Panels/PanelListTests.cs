using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// The list of custom panels as the main window's panel list works it: adding, renaming,
    /// duplicating, removing and opening panels with undo, tablet panels, converting a device
    /// form, and moving panels between venues in .panel files.
    /// </summary>
    [TestFixture]
    public class PanelListTests
    {
        private DesignerHost _host;
        private CustomPanelsPresenter _presenter;
        private CustomPanelModel _model;

        [SetUp]
        public void SetUp()
        {
            _model = CustomPanelModel.Instance;
            _model.ClearAll();
            _host = new DesignerHost();
            CustomPanelsPresenter.CreateInstance(null, _model, _host, _host);
            _presenter = CustomPanelsPresenter.Instance;
        }

        [TearDown]
        public void TearDown()
        {
            _host.CloseAll();
            CustomPanelsPresenter.DestoryInstance();
        }

        private CustomControlPanel NewPanel(string name)
        {
            CustomControlPanel panel = _presenter.PanelFactory(name);
            TeltaNexLabel label = new TeltaNexLabel();
            label.Name = "Title";
            panel.Controls.Add(label);
            _presenter.AddCustomControlPanel(panel, true, false);
            return panel;
        }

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
            _presenter.RenamePanel(stage.FormId, "Stage", "Main stage");
            _presenter.DuplicatePanels(new List<string> { "Main stage" });
            Assert.AreEqual(2, Names().Count);
            CustomControlPanel copy = _model.GetCustomPanel(Names()[0] == "Main stage" ? Names()[1] : Names()[0]);
            Assert.AreNotEqual(stage.FormId, copy.FormId);
            Assert.AreEqual(1, copy.Controls.Count);

            _presenter.RemovePanels(new List<string> { "Main stage" });
            Assert.AreEqual(1, Names().Count);
            Caretaker.Instance.Undo();
            Assert.AreEqual(2, Names().Count);
            Assert.AreEqual(1, _model.GetCustomPanel("Main stage").Controls.Count);
            Caretaker.Instance.Undo();
            CollectionAssert.AreEqual(new[] { "Main stage" }, Names());
            Caretaker.Instance.Undo();
            CollectionAssert.AreEqual(new[] { "Stage" }, Names());
            Caretaker.Instance.Undo();
            Assert.AreEqual(0, Names().Count);
            Caretaker.Instance.Redo();
            CollectionAssert.AreEqual(new[] { "Stage" }, Names());

            // Opening a panel runs it in the main window.
            _presenter.ActivatePanel(_model.GetCustomPanelFormId("Stage"));
            CollectionAssert.AreEqual(new[] { _model.GetCustomPanelFormId("Stage") }, _host.Displayed);
        }

        [Test]
        public void ATabletPanelHoldsThePresetSetupControl()
        {
            _presenter.AddTabletPanel();
            CustomControlPanel tablet = _host.Open[0].CustomForm;
            Assert.AreEqual(997, tablet.Width, 2);
            Assert.AreEqual(624, tablet.Height, 2);
            Assert.IsInstanceOf<TeltaNexPresetSetupControl>(tablet.Controls[0]);
            Assert.AreSame(tablet, _model.GetCustomPanel(tablet.FormId));
        }

        [Test]
        public void ADeviceFormConvertedToCustomBecomesANewPanelInTheDesigner()
        {
            TeltaNexFormBase deviceForm = new TeltaNexFormBase();
            deviceForm.Text = "Amp";
            TeltaNexLabel label = new TeltaNexLabel();
            deviceForm.Controls.Add(label);
            _presenter.PerformConvertToCustom(deviceForm);

            CustomControlPanel panel = _model.GetCustomPanel("Amp");
            Assert.IsNotNull(panel.FormId);
            Assert.AreEqual(1, _host.Open.Count);
            Assert.AreEqual(1, _host.Open[0].CustomForm.Controls.Count);
            Caretaker.Instance.Undo();
            Assert.IsNull(_model.GetCustomPanel("Amp"));
        }

        [Test]
        public void PanelsExportedToAFileAreImportedIntoAnotherVenue()
        {
            NewPanel("Stage");
            NewPanel("Bar");
            string file = Path.Combine(Path.GetTempPath(), "panel-list-test.panel");
            Assert.IsTrue(_presenter.ExportPanels(file, new List<string> { "Bar" }));

            _model.ClearAll();
            _presenter.ImportPanel(file);
            CollectionAssert.AreEqual(new[] { "Bar" }, Names());
            Assert.AreEqual(1, _model.GetCustomPanel("Bar").Controls.Count);
            // The imported panel is opened in the designer.
            Assert.AreEqual("Bar", _host.Open[0].CustomForm.PanelName);
            Caretaker.Instance.Undo();
            Assert.AreEqual(0, Names().Count);

            using (FileStream stream = File.OpenRead(file))
            {
                _presenter.ImportPanels(stream);
            }
            CollectionAssert.AreEqual(new[] { "Bar" }, Names());
            File.Delete(file);
        }
    }
}
