/*
 * Each test starts from a shown form holding a GraphDevice EQ graph and a selector panel, linked
 * to each other by name. RedoGraph then builds one button per band, and _device, from
 * GraphDeviceTests, holds the bands the graph follows. Clicks and menu items are driven through
 * ControlHost and PerformClick, and the results are checked in both directions: a button picks the
 * graph's curve and the graph's pick lights its button; a button mirrors and writes its band's
 * active state. Its menu deactivates and resets the band, a widget panel rebinds to the picked
 * band, and saving keeps the buttons' looks.
 */
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// A graph's companions on a panel: the selector panel whose buttons pick its bands, and the
    /// widget panel whose controls work on the band picked.
    /// </summary>
    [TestFixture]
    public class SelectorPanelTests : GraphDeviceTests
    {
        /// <summary>
        /// Rebuilt before every test by CreatePanel and closed after it by ClosePanel, so no state
        /// passes between tests.
        /// </summary>
        private TeltaNexFormBase _form;
        private TeltaNexEQGraph _graph;
        private TeltaNexSelectorPanel _selector;

        [SetUp]
        public void CreatePanel()
        {
            _graph = GraphDevice.EQGraph();
            _graph.Name = "graph";
            _selector = new TeltaNexSelectorPanel();
            _selector.Name = "bands";
            _selector.Bounds = new Rectangle(0, 310, 300, 60);
            _form = new TeltaNexFormBase();
            _form.ClientSize = new Size(520, 460);
            _form.Controls.Add(_graph);
            _form.Controls.Add(_selector);
            // The name links are set only after both controls are on the shown form. RedoGraph
            // then builds the buttons from the linked graph, and DoEvents lets queued layout and
            // paint messages run before the test starts.
            _form.Show();
            // The panel editor links the two by name ("Collaborate").
            _selector.GraphName = "graph";
            _graph.SelectorPanelName = "bands";
            _selector.RedoGraph();
            Application.DoEvents();
        }

        [TearDown]
        public void ClosePanel()
        {
            _form.Close();
        }

        [Test]
        public void AButtonPicksItsBandAndTheGraphsPickLightsItsButton()
        {
            // The GraphDevice graph has three bands on one channel, hence three buttons, with
            // 1-based texts: index 2 shows "3".
            Assert.AreEqual(3, _selector.Buttons.Count);
            TeltaNexSelectorButton third = _selector.Buttons[2];
            Assert.AreEqual("3", third.ButtonText);
            // OnMouseClick is protected, so ControlHost invokes it by name with a left click at
            // (5, 5).
            ControlHost.Invoke(third, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.AreSame(_graph.Channels[0].Curves[2], _graph.SelectedCurve);
            Assert.IsTrue(third.IsSelected);

            // The first argument is the curve and the second the channel. Picking curve 0 lights
            // the first button and clears the third, so only one button is lit at a time.
            _graph.SetSelectedCurve(0, 0);
            Assert.IsTrue(_selector.Buttons[0].IsSelected);
            Assert.IsFalse(third.IsSelected);
        }

        [Test]
        public void AButtonShowsAndSetsItsBandsActiveState()
        {
            TeltaNexSelectorButton second = _selector.Buttons[1];
            Assert.IsTrue(second.IsActive);
            // Band(1, 0) is the band's active value: writing 0 clears IsActive, and setting
            // IsActive writes 1.0 back to it.
            _device.Band(1, 0).SetValue(this, 0f);
            Assert.IsFalse(second.IsActive);
            second.IsActive = true;
            Assert.AreEqual(1.0, _device.Band(1, 0).UnitValue);
        }

        [Test]
        public void AWidgetWorksOnTheBandPickedInTheGraph()
        {
            // This panel is added after SetUp, so RedoGraph never saw it; its links are set by
            // hand below.
            TeltaNexWidgetPanel widgets = new TeltaNexWidgetPanel();
            widgets.Name = "widgets";
            widgets.Bounds = new Rectangle(300, 310, 200, 150);
            TeltaNexLabel gain = new TeltaNexLabel();
            // The item names no object, only the GAIN nub; the panel rebinds it to the gain of
            // whichever band the graph picks.
            gain.StateVariableItems = new StateVariableItem[] { new StateVariableItem((TELTANEX.VALRIBEX.Storage.Object)null, 0xffff, StateVariableItem.NubIndex.GAIN) };
            widgets.Controls.Add(gain);
            widgets.WidgetAssignments = new WidgetAssignment[] { new WidgetAssignment(gain) };
            _form.Controls.Add(widgets);
            widgets.GraphName = "graph";
            _graph.WidgetPanelName = "widgets";

            _graph.SetSelectedCurve(2, 0);
            // After picking curve 2 the label's primary variable is Band(2, 3), and its text shows
            // that band's gain; picking curve 1 rebinds it to Band(1, 3).
            Assert.AreSame(_device.Band(2, 3), gain.GetPrimarySV());
            Assert.AreEqual("3 dB", gain.SluggedText);
            _graph.SetSelectedCurve(1, 0);
            Assert.AreSame(_device.Band(1, 3), gain.GetPrimarySV());
        }
        [Test]
        public void AButtonsMenuSetsItsBandInactiveAndResetsIt()
        {
            TeltaNexSelectorButton second = _selector.Buttons[1];
            // The gain is moved to 9 first so that the reset has something to undo.
            _device.Band(1, 3).SetValue(this, 9f);
            // A right mouse down builds the context menu: item 0 sets the band inactive by writing
            // 0 to Band(1, 0), and item 1 resets the curve, bringing the gain back to -4.
            ControlHost.Mouse(second, "OnMouseDown", 5, 5, MouseButtons.Right);
            Assert.AreEqual("Set Inactive", second.ContextMenuStrip.Items[0].Text);
            second.ContextMenuStrip.Items[0].PerformClick();
            Assert.AreEqual(0.0, _device.Band(1, 0).UnitValue);
            Assert.AreEqual("Reset Curve", second.ContextMenuStrip.Items[1].Text);
            second.ContextMenuStrip.Items[1].PerformClick();
            Assert.AreEqual(-4.0, _device.Band(1, 3).UnitValue, 1e-6);
        }

        [Test]
        public void APanelIsSavedAndLoadedWithItsButtonsLook()
        {
            _selector.Buttons[0].SelectedColor = Color.Red;
            _selector.Buttons[0].ButtonText = "Low";
            // The loaded panel keeps the graph link, the default PageType, all three buttons and
            // their changed look, and each button's ParentPanel points at the loaded panel rather
            // than the original.
            TeltaNexSelectorPanel loaded = EQGraphUpkeepTests.Load<TeltaNexSelectorPanel>(EQGraphUpkeepTests.Save(_selector));
            Assert.AreEqual("graph", loaded.GraphName);
            Assert.AreEqual(SelectorType.PageType, loaded.SelectorType);
            Assert.AreEqual(3, loaded.Buttons.Count);
            Assert.AreEqual("Low", loaded.Buttons[0].ButtonText);
            Assert.AreEqual(Color.Red.ToArgb(), loaded.Buttons[0].SelectedColor.ToArgb());
            Assert.AreSame(loaded, loaded.Buttons[0].ParentPanel);
        }

        [Test]
        public void TheDesignerLetsOnlySelectorButtonsIntoTheSelectorPanel()
        {
            TeltaNexSelectorPanelDesigner designer = new TeltaNexSelectorPanelDesigner();
            // CanParent accepts a selector button and refuses any other control, such as a label.
            Assert.IsTrue(designer.CanParent(new TeltaNexSelectorButton()));
            Assert.IsFalse(designer.CanParent(new TeltaNexLabel()));
        }
    }
}
