using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// The designer window's layout commands, its Paste As and editor items, and the panel's grid.
    /// </summary>
    public partial class DesignerTests
    {
        private static ToolStripMenuItem Item(ControlPanelForm designer, string menuItem)
        {
            return (ToolStripMenuItem)typeof(ControlPanelForm)
                .GetField(menuItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(designer);
        }

        private static ToolStripItem Find(ToolStripItemCollection items, string text)
        {
            return items.Cast<ToolStripItem>().First(item => item.Text == text);
        }

        private Control[] TwoLabels(ControlPanelForm designer)
        {
            TeltaNexLabel first = Insert<TeltaNexLabel>(designer);
            TeltaNexLabel second = Insert<TeltaNexLabel>(designer);
            first.Bounds = new Rectangle(13, 21, 50, 20);
            second.Bounds = new Rectangle(101, 61, 70, 35);
            return new Control[] { first, second };
        }

        // Paste As: a copied control's parameters come back as a new control of a kind the user picks.
        [Test]
        public void ACopiedControlsParameterIsPastedAsAnotherKindOfControl()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexPot knob = Insert<TeltaNexPot>(designer, TestDevice.GainId);
            Select(designer, knob);
            Click(designer, "copyToolStripMenuItem");

            // The panel's Paste As offers the kinds of control that can show the copied parameter.
            Select(designer, designer.CustomForm);
            OpenMenu(designer);
            ToolStripMenuItem pasteAs = Item(designer, "pasteAsPanelToolStripMenuItem");
            Assert.IsTrue(pasteAs.Enabled);
            Find(pasteAs.DropDownItems, "Fader - Vertical").PerformClick();
            TeltaNexSliderV fader = designer.CustomForm.Controls.OfType<TeltaNexSliderV>().Single();
            Assert.AreEqual(TestDevice.GainId, fader.StateVariableItems[0].svID);
        }

        // Align to the grid, space evenly and centre the selection, groups as one, each undone in one step.
        [Test]
        public void TheSelectionIsPutOnTheGridSpacedAndCentredEachAsOneUndoStep()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            Control[] labels = TwoLabels(designer);
            Select(designer, labels);
            OpenMenu(designer);
            // Each control goes to the nearest grid point (8 pixels).
            Click(designer, "alignToGridMenuItem");
            Assert.AreEqual(new Point(16, 24), labels[0].Location);
            Assert.AreEqual(new Point(104, 64), labels[1].Location);
            Caretaker.Instance.Undo();
            Assert.AreEqual(new Point(13, 21), labels[0].Location);

            // Spaced evenly, the middle one of three moves to leave equal gaps.
            TeltaNexLabel third = Insert<TeltaNexLabel>(designer);
            third.Bounds = new Rectangle(240, 10, 40, 20);
            Select(designer, labels[0], labels[1], third);
            Click(designer, "makeHorizontalSpaceEqualMenuItem");
            Assert.AreEqual(third.Left - labels[1].Right, labels[1].Left - labels[0].Right, 1);
            Caretaker.Instance.Undo();
            Assert.AreEqual(101, labels[1].Left);

            // Grouped, the two are centred as one: their shape is kept.
            Select(designer, labels);
            Click(designer, "groupToolStripMenuItem");
            designer.CenterHorizontallyCommand();
            Assert.AreEqual(designer.CustomForm.ClientSize.Width - labels[1].Right, labels[0].Left, 1);
            Assert.AreEqual(88, labels[1].Left - labels[0].Left);
            Caretaker.Instance.Undo();
            Assert.AreEqual(13, labels[0].Left);
        }

        // Size the selection to the grid or to the primary control, each undone in one step.
        [Test]
        public void TheSelectionIsSizedToTheGridAndToThePrimaryControlEachAsOneUndoStep()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            Control[] labels = TwoLabels(designer);
            Select(designer, labels);
            OpenMenu(designer);
            Click(designer, "sizeToGridMenuItem");
            Assert.AreEqual(new Size(48, 24), labels[0].Size);
            Assert.AreEqual(new Size(72, 32), labels[1].Size);
            Caretaker.Instance.Undo();
            Assert.AreEqual(new Size(50, 20), labels[0].Size);

            ISelectionService selection = (ISelectionService)designer.Host.GetService(typeof(ISelectionService));
            Control primary = (Control)selection.PrimarySelection;
            Control other = primary == labels[0] ? labels[1] : labels[0];
            Size before = other.Size;
            Click(designer, "makeSameWidthMenuItem");
            Assert.AreEqual(new Size(primary.Width, before.Height), other.Size);
            Caretaker.Instance.Undo();
            Click(designer, "makeSameSizeMenuItem");
            Assert.AreEqual(primary.Size, other.Size);
            Caretaker.Instance.Undo();
            Assert.AreEqual(before, other.Size);
        }

        // The panel's grid setting, set in the property grid, is the grid controls go to; it is undone.
        [Test]
        public void AGridSizeSetOnThePanelIsWhatControlsArePutOnAndIsUndone()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexLabel label = Insert<TeltaNexLabel>(designer);
            label.Location = new Point(13, 21);
            Select(designer, designer.CustomForm);
            _host.Grid.Edit("GridSize", new Size(20, 20));
            Select(designer, label);
            designer.AlignToGridCommand();
            Assert.AreEqual(new Point(20, 20), label.Location);

            // Undone, the move and then the grid are as they were.
            Caretaker.Instance.Undo();
            Caretaker.Instance.Undo();
            designer.AlignToGridCommand();
            Assert.AreEqual(new Point(16, 24), label.Location);
        }

        // Edit Parameters opens the parameter editor on the control; its change is undone in one step.
        [Test]
        public void TheParameterEditorChangesAControlsParametersWithUndo()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexPot knob = Insert<TeltaNexPot>(designer, TestDevice.GainId);
            Select(designer, knob);
            // The user removes the knob's parameter in the editor and accepts.
            Dialogs.Answer<APSEditor>(delegate(APSEditor editor)
            {
                ((ListView)editor.Controls.Find("_currentAssignments", true)[0]).Items[0].Selected = true;
                ((Button)editor.Controls.Find("_removeButton", true)[0]).PerformClick();
                ((Button)editor.Controls.Find("_okButton", true)[0]).PerformClick();
            });
            Click(designer, "editParametersToolStripMenuItem");
            Assert.AreEqual(0, knob.StateVariableItems.Length);
            Caretaker.Instance.Undo();
            Assert.AreEqual(TestDevice.GainId, knob.StateVariableItems[0].svID);
        }

        /// <summary>
        /// Inserts a container onto the panel from the Insert menu of the panel's context menu.
        /// </summary>
        private static T InsertContainer<T>(ControlPanelForm designer, string name) where T : Control
        {
            Select(designer, designer.CustomForm);
            OpenMenu(designer);
            ToolStripMenuItem containers = (ToolStripMenuItem)Find(Item(designer, "insertToolStripMenuItem").DropDownItems, "Containers");
            Find(containers.DropDownItems, name).PerformClick();
            return (T)designer.CustomForm.Controls[0];
        }

        // Link to Graph names the graph and its widget, page-selector and channel-selector panels
        // to each other; the widget and page-selector panels come from the Insert menu.
        [Test]
        public void LinkToGraphJoinsAnEQGraphToItsWidgetAndSelectorPanels()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexEQGraph graph = Insert<TeltaNexEQGraph>(designer);
            TeltaNexWidgetPanel widgets = InsertContainer<TeltaNexWidgetPanel>(designer, "Widget Panel");
            TeltaNexSelectorPanel pages = InsertContainer<TeltaNexSelectorPanel>(designer, "Selector Panel");
            TeltaNexSelectorPanel channels = Insert<TeltaNexSelectorPanel>(designer);
            channels.SelectorType = SelectorType.ChannelType;
            Select(designer, graph, widgets, pages, channels);
            OpenMenu(designer);
            Click(designer, "collaborateToolStripMenuItem");
            Assert.AreEqual(graph.CtrlName, widgets.GraphName);
            Assert.AreEqual(widgets.CtrlName, graph.WidgetPanelName);
            Assert.AreEqual(graph.CtrlName, pages.GraphName);
            Assert.AreEqual(pages.CtrlName, graph.SelectorPanelName);
            Assert.AreEqual(graph.CtrlName, channels.GraphName);
            Assert.AreEqual(channels.CtrlName, graph.ChannelSelectorName);
        }

        // The custom scale and alert items open their windows; a control's designer verbs and help are on its menu.
        [Test]
        public void TheMenuOpensTheScaleAndAlertEditorsAndTheControlsVerbs()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            // A custom scale of the meter's own ticks, one fewer, is undone in one step.
            TeltaNexGradMeter meter = Insert<TeltaNexGradMeter>(designer, TestDevice.MeterId);
            meter.DisplayScale = true;
            int ticks = meter.DefaultTickData.Length;
            Select(designer, meter);
            Dialogs.Answer<ScaleEditorForm>(delegate(ScaleEditorForm editor)
            {
                ((ComboBox)editor.Controls.Find("_modeComboBox", true)[0]).SelectedIndex = (int)CustomScaleMode.Arbitrary;
                ((Button)editor.Controls.Find("_removeButton", true)[0]).PerformClick();
                ((Button)editor.Controls.Find("_okButton", true)[0]).PerformClick();
            });
            Click(designer, "customScaleToolStripMenuItem");
            Assert.AreEqual(CustomScaleMode.Arbitrary, meter.ScaleMode);
            Assert.AreEqual(ticks - 1, meter.TickData.Length);
            Caretaker.Instance.Undo();
            Assert.AreEqual(ticks, meter.TickData.Length);

            // A control whose device is missing shows why in the alert window.
            TeltaNexPot lost = Insert<TeltaNexPot>(designer);
            lost.StateVariableItems = new[] { new StateVariableItem(new IQNetAddress(999, 0, 1), 1, 0) };
            lost.Attach();
            Select(designer, lost);
            OpenMenu(designer);
            string alert = null;
            Dialogs.Answer<AttachAlertForm>(delegate(AttachAlertForm window)
            {
                alert = window.Controls.Find("textBox", true)[0].Text;
                window.Close();
            });
            Click(designer, "attachAlertInfoToolStripMenuItem");
            StringAssert.Contains("999", alert);

            // A note's own verbs are on its menu, its Help in place of the window's.
            TeltaNexAnnotation note = Insert<TeltaNexAnnotation>(designer);
            note.TextLines = new[] { "One", "A much longer line" };
            Size size = note.Size;
            Select(designer, note);
            OpenMenu(designer);
            ContextMenuStrip menu = (ContextMenuStrip)typeof(ControlPanelForm)
                .GetField("controlsContextMenuStrip", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(designer);
            Assert.IsFalse(Item(designer, "helpControlsToolStripMenuItem").Visible);
            Assert.IsNotNull(Find(menu.Items, "Help"));
            Find(menu.Items, "Fit to Text").PerformClick();
            Assert.AreNotEqual(size, note.Size);
            Caretaker.Instance.Undo();
            Assert.AreEqual(size, note.Size);
        }
    }
}
