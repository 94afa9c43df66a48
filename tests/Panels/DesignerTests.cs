using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// Building a custom panel in the designer window, as a user does it from the context menu and
    /// the keyboard, with undo; and the custom panel list the designer saves into.
    /// </summary>
    [TestFixture]
    public class DesignerTests
    {
        private DesignerHost _host;
        private CustomPanelsPresenter _presenter;

        [SetUp]
        public void SetUp()
        {
            CustomPanelModel.Instance.ClearAll();
            _host = new DesignerHost();
            CustomPanelsPresenter.CreateInstance(null, CustomPanelModel.Instance, _host, null);
            _presenter = CustomPanelsPresenter.Instance;
            while (Caretaker.Instance.CanUndo)
            {
                Caretaker.Instance.Undo();
            }
        }

        [TearDown]
        public void TearDown()
        {
            _host.CloseAll();
            CustomPanelsPresenter.DestoryInstance();
        }

        private ControlPanelForm NewPanelInDesigner()
        {
            CustomControlPanel panel = new CustomControlPanel();
            panel.PanelName = CustomPanelModel.Instance.GenerateUniqueName("Stage", false, true, false);
            panel.FormId = CustomPanelModel.Instance.CreateNewCustomPanelFormId();
            panel.Size = new Size(400, 300);
            CustomPanelModel.Instance.AddPanel(panel.Name, panel, true);
            return _presenter.LoadInDesigner(panel, true);
        }

        [Test]
        public void ControlsOfOneKindGetDifferentNamesOnThePanel()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            designer.InsertControl(typeof(TeltaNexOnOffButton));
            designer.InsertControl(typeof(TeltaNexOnOffButton));
            string first = designer.CustomForm.Controls[0].Site.Name;
            string second = designer.CustomForm.Controls[1].Site.Name;
            Assert.AreNotEqual(first, second);
            // Names come from the toolbox name without its punctuation.
            StringAssert.StartsWith("ButtonOnOff", first);
        }

        [Test]
        public void ThePanelListKeepsItsPanelsThroughItsXml()
        {
            CustomControlPanel panel = new CustomControlPanel();
            panel.PanelName = "Front of house";
            panel.FormId = CustomPanelModel.Instance.CreateNewCustomPanelFormId();
            panel.Size = new Size(320, 240);
            TeltaNexLabel label = new TeltaNexLabel();
            label.Name = "Title";
            label.Location = new Point(12, 34);
            panel.Controls.Add(label);
            CustomPanelModel.Instance.AddPanel(panel.Name, panel, true);

            MemoryStream stream = new MemoryStream();
            CustomPanelModel.Instance.SavePanels(stream, new List<string> { panel.Name }, true);
            stream.Position = 0;
            List<CustomControlPanel> loaded = CustomPanelModel.Instance.GetNewPanelsFromStream(stream);

            Assert.AreEqual(1, loaded.Count);
            Assert.AreEqual("Front of house", loaded[0].PanelName);
            Assert.AreEqual(panel.FormId, loaded[0].FormId);
            Assert.AreEqual(1, loaded[0].Controls.Count);
            Assert.AreEqual(new Point(12, 34), loaded[0].Controls[0].Location);
        }
    }
}
