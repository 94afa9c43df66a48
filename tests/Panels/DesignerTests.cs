/*
 * NUnit tests that drive a real designer window the way a user would. They click its private menu
 * items, send keys to its command-key handler and set the selection through the designer host's
 * selection service, then check the panel's controls. Undo and redo go through the shared
 * Caretaker.Instance. Every test sees the same singletons: CustomPanelModel.Instance,
 * CustomPanelsPresenter.Instance and the Caretaker. So SetUp empties the model and builds a new
 * presenter around a fresh DesignerHost, and TearDown takes both down again. Some tests check what
 * the host recorded, such as panels it was asked to display.
 */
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
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// Building a custom panel in the designer window, as a user does it from the context menu and
    /// the keyboard, with undo; and the custom panel list the designer saves into.
    /// </summary>
    [TestFixture]
    public partial class DesignerTests
    {
        /// <summary>
        /// New for each test; its display list starts empty, so the tests can compare it whole.
        /// </summary>
        private DesignerHost _host;
        private CustomPanelsPresenter _presenter;
        private TestDevice _device;

        [SetUp]
        public void SetUp()
        {
            // The model is a singleton that outlives each test, so panels left by an earlier test
            // are cleared first; otherwise unique names and name lookups would see them.
            CustomPanelModel.Instance.ClearAll();
            _host = new DesignerHost();
            // The presenter is made after the host because it is given the host. It is then read
            // back through Instance, which is what the designer code also reaches.
            CustomPanelsPresenter.CreateInstance(null, CustomPanelModel.Instance, _host, null);
            _presenter = CustomPanelsPresenter.Instance;
            _device = new TestDevice();
        }

        [TearDown]
        public void TearDown()
        {
            // Designers are closed before the presenter is destroyed, so closing a designer still
            // finds the presenter and model it saves into.
            _host.CloseAll();
            CustomPanelsPresenter.DestoryInstance();
            _device.Dispose();
        }

        private static void Click(ControlPanelForm designer, string menuItem, string subItem = null)
        {
            // Menu items are private fields of the form, so they are found by their field name. A
            // wrong name gives null and the call fails at once.
            ToolStripMenuItem item = (ToolStripMenuItem)typeof(ControlPanelForm)
                .GetField(menuItem, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(designer);
            if (subItem != null)
            {
                // The sub-item is looked up by its item name in the drop-down collection, not by
                // its position.
                item = (ToolStripMenuItem)item.DropDownItems[subItem];
            }
            item.PerformClick();
            // Lets the messages posted by the click run before the test checks the result.
            Application.DoEvents();
        }

        /// <summary>
        /// Right-clicks the panel: the context menu is made for the selection.
        /// </summary>
        private static void OpenMenu(ControlPanelForm designer)
        {
            // The point is in the designer's coordinates. (5, 5) is just inside the panel's
            // top-left corner.
            designer.ShowMenu(new Point(5, 5));
            Application.DoEvents();
        }

        private static void Key(ControlPanelForm designer, Keys key)
        {
            // ProcessCmdKey takes the message by reference and the key data. An empty Message is
            // enough because the key alone is passed in keyData. The return value is ignored.
            object[] args = { new Message(), key };
            typeof(ControlPanelForm).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(designer, args);
        }

        private static void Select(ControlPanelForm designer, params Control[] controls)
        {
            // Replace drops whatever was selected before, so each call sets the whole selection.
            ISelectionService selection = (ISelectionService)designer.Host.GetService(typeof(ISelectionService));
            selection.SetSelectedComponents(controls, SelectionTypes.Replace);
        }

        private ControlPanelForm NewPanelInDesigner()
        {
            // A unique name is drawn from the model, so several panels made in one test do not
            // clash.
            CustomControlPanel panel = _presenter.PanelFactory(CustomPanelModel.Instance.GenerateUniqueName("Stage", false, true, false));
            panel.Size = new Size(400, 300);
            // The panel is put in the model before it is opened, so closing the designer has an
            // entry to store it back into.
            CustomPanelModel.Instance.AddPanel(panel.Name, panel, true);
            return _presenter.LoadInDesigner(panel, true);
        }

        private T Insert<T>(ControlPanelForm designer, params ushort[] parameters) where T : Control
        {
            designer.InsertControl(typeof(T));
            // Takes index 0 because a newly inserted control comes first in the collection, the
            // front of the z-order. AlignmentAndOrderChangesAreUndone checks the same order.
            T control = (T)designer.CustomForm.Controls[0];
            if (parameters.Length > 0)
            {
                // The cast goes through Control because a type parameter cannot be cast directly
                // to a class it is not constrained to. Binding fails at run time for a control
                // that is not a TeltaNexSVControl.
                TestDevice.Bind((TeltaNexSVControl)(Control)control, parameters);
            }
            return control;
        }

        [Test]
        public void APanelBuiltInTheDesignerIsUndoneStepByStepAndSavedBack()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            FormId id = designer.CustomForm.FormId;
            TeltaNexSliderV fader = Insert<TeltaNexSliderV>(designer);
            TeltaNexLabel label = Insert<TeltaNexLabel>(designer);
            // The label was put at the first free spot, clear of the fader.
            Assert.IsFalse(fader.Bounds.IntersectsWith(label.Bounds));

            // Two presses of the right arrow move the fader two pixels; undo takes one back.
            Select(designer, fader);
            Point start = fader.Location;
            // Each key press is its own undo step: after two presses one undo leaves the fader one
            // pixel right of start, at start.X + 1.
            Key(designer, Keys.Right);
            Key(designer, Keys.Right);
            Assert.AreEqual(start.X + 2, fader.Location.X);
            Caretaker.Instance.Undo();
            Assert.AreEqual(start.X + 1, fader.Location.X);
            Caretaker.Instance.Redo();
            Assert.AreEqual(start.X + 2, fader.Location.X);

            // Grouped, the two move as one; duplicated, copies of both land beside them, grouped
            // with each other.
            Select(designer, fader, label);
            // Both controls are selected, so the group menu item acts on the two of them.
            Click(designer, "groupToolStripMenuItem");
            Assert.AreSame(((IGroupable)fader).GroupParent, ((IGroupable)label).GroupParent);
            Click(designer, "duplicateToolStripMenuItem");
            // The two originals plus their two copies make 4.
            Assert.AreEqual(4, designer.CustomForm.Controls.Count);
            List<IGroupable> copies = new List<IGroupable>();
            foreach (Control c in designer.CustomForm.Controls)
            {
                if (c != fader && c != label)
                {
                    copies.Add((IGroupable)c);
                }
            }
            // Which copy comes first in the collection does not matter; the checks hold for
            // either.
            IGroupable copy1 = copies[0];
            Assert.AreSame(copy1.GroupParent, copies[1].GroupParent);
            Assert.AreNotSame(((IGroupable)fader).GroupParent, copy1.GroupParent);
            // The whole duplication is a single undo step, so one undo takes both copies away.
            Caretaker.Instance.Undo();
            Assert.AreEqual(2, designer.CustomForm.Controls.Count);

            // F5 runs the panel.
            Key(designer, Keys.F5);
            // Only the F5 press reached the host's display list, so it holds exactly this panel's
            // id.
            CollectionAssert.AreEqual(new[] { id }, _host.Displayed);

            // Closing the designer stores the panel in the list, where it opens for running.
            designer.Close();
            // The model's stored panel has the two controls left after the duplicate was undone,
            // not four.
            Assert.AreEqual(2, CustomPanelModel.Instance.GetCustomPanel(id).Controls.Count);
            // The form proxy gives a running form built from the stored panel, apart from the
            // designer's panel.
            CustomControlPanel running = (CustomControlPanel)CustomPanelModel.Instance.GetFormProxy(id).Form;
            Assert.AreEqual(2, running.Controls.Count);
            // No Site shows the running form is outside any designer.
            Assert.IsNull(running.Site);
        }

        [Test]
        public void CutCopyPasteAndDeleteCanBeUndone()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexLabel label = Insert<TeltaNexLabel>(designer);
            // The copy source is the label alone, so the paste adds one control.
            Select(designer, label);
            Click(designer, "copyToolStripMenuItem");
            Click(designer, "pastePanelToolStripMenuItem");
            Assert.AreEqual(2, designer.CustomForm.Controls.Count);
            // The pasted control gets its own site name rather than the copied one.
            Assert.AreNotEqual(designer.CustomForm.Controls[0].Site.Name, designer.CustomForm.Controls[1].Site.Name);

            Select(designer, label);
            Click(designer, "deleteToolStripMenuItem");
            Assert.AreEqual(1, designer.CustomForm.Controls.Count);
            // A delete marks the panel as changed.
            Assert.IsTrue(designer.CustomForm.PanelChanged);
            Caretaker.Instance.Undo();
            Assert.AreEqual(2, designer.CustomForm.Controls.Count);

            // Cuts whichever control is in front, so the check counts controls rather than
            // following one object.
            Select(designer, designer.CustomForm.Controls[0]);
            Click(designer, "cutToolStripMenuItem");
            Assert.AreEqual(1, designer.CustomForm.Controls.Count);
            Click(designer, "pastePanelToolStripMenuItem");
            Assert.AreEqual(2, designer.CustomForm.Controls.Count);
        }

        [Test]
        public void AlignmentAndOrderChangesAreUndone()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexLabel first = Insert<TeltaNexLabel>(designer);
            TeltaNexLabel second = Insert<TeltaNexLabel>(designer);
            // The second label starts 40 pixels right of the first and 30 below its bottom, so
            // aligning lefts must move it.
            second.Location = new Point(first.Left + 40, first.Bottom + 30);
            Point before = second.Location;

            Select(designer, first, second);
            // The menu is opened first so that its alignment items are made for a selection of
            // two.
            OpenMenu(designer);
            Click(designer, "alignLeftsMenuItem");
            Assert.AreEqual(first.Left, second.Left);
            Caretaker.Instance.Undo();
            // Undo puts back both coordinates, not only Left.
            Assert.AreEqual(before, second.Location);

            // The second label was inserted last, so it is in front; sent to the back it is
            // last in the panel's order.
            Select(designer, second);
            Click(designer, "sendToBackMenuItem");
            // With two controls, index 1 is the back; undo returns the label to index 0, the
            // front.
            Assert.AreEqual(1, designer.CustomForm.Controls.GetChildIndex(second));
            Caretaker.Instance.Undo();
            Assert.AreEqual(0, designer.CustomForm.Controls.GetChildIndex(second));
        }

        [Test]
        public void AButtonMorphedIntoAnOnOffButtonKeepsItsParameter()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexButton button = Insert<TeltaNexButton>(designer, TestDevice.MuteId);
            Select(designer, button);
            // The morph submenu is filled when the menu opens, so it must be opened before its
            // items are read.
            OpenMenu(designer);
            ToolStripMenuItem morph = (ToolStripMenuItem)typeof(ControlPanelForm)
                .GetField("morphToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(designer);
            ToolStripItem toOnOff = null;
            foreach (ToolStripItem item in morph.DropDownItems)
            {
                // Each morph item carries its target control type in Tag, which is how the on/off
                // item is found.
                if ((Type)item.Tag == typeof(TeltaNexOnOffButton))
                {
                    toOnOff = item;
                }
            }
            toOnOff.PerformClick();

            TeltaNexOnOffButton morphed = (TeltaNexOnOffButton)designer.CustomForm.Controls[0];
            Assert.AreEqual(1, designer.CustomForm.Controls.Count);
            // The new control replaces the old at index 0 and keeps its parameter, MuteId.
            Assert.AreEqual(TestDevice.MuteId, morphed.StateVariableItems[0].svID);
            Caretaker.Instance.Undo();
            Assert.IsInstanceOf<TeltaNexButton>(designer.CustomForm.Controls[0]);
        }

        [Test]
        public void MorphingStopsAtAControlItsParameterDoesNotSuitAndTheEarlierOneIsUndone()
        {
            // The meter parameter is made read-only for the developer, which is what stops the
            // second morph.
            _device[TestDevice.MeterId].DeveloperIsWritable = false;
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexButton mute = Insert<TeltaNexButton>(designer, TestDevice.MuteId);
            TeltaNexButton level = Insert<TeltaNexButton>(designer, TestDevice.MeterId);
            Select(designer, mute, level);
            OpenMenu(designer);
            ToolStripMenuItem morph = (ToolStripMenuItem)typeof(ControlPanelForm)
                .GetField("morphToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(designer);
            // The OK answer is set before the morph click because the dialog comes up during that
            // click.
            Dialogs.Click("OK");
            // Index 0 is simply the first morph target offered for this selection.
            morph.DropDownItems[0].PerformClick();

            Assert.AreEqual(2, designer.CustomForm.Controls.Count);
            // Level was inserted last, so it sits at index 0 and mute at index 1. Mute was
            // replaced and disposed; its new control keeps index 1 and MuteId, while level stays
            // the same object.
            Assert.IsTrue(mute.IsDisposed);
            Assert.AreSame(level, designer.CustomForm.Controls[0]);
            Assert.AreEqual(TestDevice.MuteId, ((TeltaNexSVControl)designer.CustomForm.Controls[1]).StateVariableItems[0].svID);
            Caretaker.Instance.Undo();
            Assert.AreEqual(2, designer.CustomForm.Controls.Count);
            // After undo the control at index 1 is a plain button again, not the morphed type.
            Assert.AreEqual(typeof(TeltaNexButton), designer.CustomForm.Controls[1].GetType());
        }

        [Test]
        public void ALabelNamesTheParameterAndParametersAreRemovedWithUndo()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexPot knob = Insert<TeltaNexPot>(designer, TestDevice.GainId);
            Select(designer, knob);
            Click(designer, "makeLabelToolStripMenuItem");
            // Picks whichever of the two controls is not the knob, since the order of the new
            // annotation is not assumed.
            TeltaNexAnnotation label = (TeltaNexAnnotation)designer.CustomForm.Controls[knob == designer.CustomForm.Controls[0] ? 1 : 0];
            StringAssert.Contains("Gain", label.TextLines[0]);
            // The label's top edge sits at the knob's bottom edge, directly under it.
            Assert.AreEqual(knob.Bottom, label.Top);

            Select(designer, knob);
            Click(designer, "removeParametersToolStripMenuItem");
            // Removing parameters leaves an empty item array rather than null.
            Assert.AreEqual(0, knob.StateVariableItems.Length);
            Caretaker.Instance.Undo();
            Assert.AreEqual(TestDevice.GainId, knob.StateVariableItems[0].svID);
        }

        private static void DuplicateSpecial(ControlPanelForm designer, int rows, string parameters)
        {
            // The answer is registered before the click that opens the dialog. It sets the row
            // count, picks the assignment by its shown text, then presses the form's accept
            // button.
            Dialogs.Answer<CopyRepeatForm>(delegate(CopyRepeatForm form)
            {
                BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
                ((NumericUpDown)typeof(CopyRepeatForm).GetField("rowsUpDown", own).GetValue(form)).Value = rows;
                ComboBox assignment = (ComboBox)typeof(CopyRepeatForm).GetField("assignmentCombo", own).GetValue(form);
                assignment.SelectedItem = parameters;
                ((Button)form.AcceptButton).PerformClick();
            });
            Click(designer, "duplicateSpecialToolStripMenuItem");
        }

        [Test]
        public void CopiesInARowTakeTheNextParametersOrNone()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexPot knob = Insert<TeltaNexPot>(designer, TestDevice.GainId);
            Select(designer, knob);
            // Two rows make two copies, so the panel holds the knob plus two.
            DuplicateSpecial(designer, 2, "Increment parameter");
            Assert.AreEqual(3, designer.CustomForm.Controls.Count);
            List<int> parameters = new List<int>();
            // Every control here is a pot, so the cast in the loop holds. Each copy keeps the
            // knob's Top, so the copies run in a row across the panel.
            foreach (TeltaNexPot pot in designer.CustomForm.Controls)
            {
                parameters.Add(pot.StateVariableItems[0].svID);
                Assert.AreEqual(knob.Top, pot.Top);
            }
            // Sorted because the order of the controls is not part of the check: the knob keeps
            // GainId and the copies take GainId + 1 and GainId + 2.
            parameters.Sort();
            CollectionAssert.AreEqual(new[] { TestDevice.GainId, TestDevice.GainId + 1, TestDevice.GainId + 2 }, parameters);
            // One undo removes both copies, the whole duplication.
            Caretaker.Instance.Undo();
            Assert.AreEqual(1, designer.CustomForm.Controls.Count);

            Select(designer, knob);
            DuplicateSpecial(designer, 1, "Detach parameters");
            TeltaNexPot copy = (TeltaNexPot)designer.CustomForm.Controls[knob == designer.CustomForm.Controls[0] ? 1 : 0];
            Assert.AreEqual(0, copy.StateVariableItems.Length);
        }

        [Test]
        public void ThePanelsControlsAreMovedToAnotherDevice()
        {
            // A second device at address 4002 gets a node manager of the test device's class, so
            // the test device's controls can be pointed at it.
            Node spare = new Node(4002, false, null);
            spare.Name = "Spare amp";
            spare.VirtualDevices.Add(new NodeManager(_device.Node.NodeManager.ClassID, spare));
            NodeCollectionManager.Instance.AddNode(spare);
            try
            {
                ControlPanelForm designer = NewPanelInDesigner();
                TeltaNexPot knob = Insert<TeltaNexPot>(designer, TestDevice.GainId);
                // The user picks the spare amplifier for the controls of the first one.
                Dialogs.Answer<PanelReaddressForm>(delegate(PanelReaddressForm choice)
                {
                    ((DeviceListSelector)typeof(PanelReaddressForm).GetField("deviceSelector", BindingFlags.NonPublic | BindingFlags.Instance)
                        .GetValue(choice)).SetSelectedNodes(new List<Node> { spare });
                    ((Button)choice.AcceptButton).PerformClick();
                });
                // The answer above is registered before this click, which opens the choice form.
                Click(designer, "readdressToolStripMenuItem");
                // Only the device address changes; the parameter id stays GainId.
                Assert.AreEqual(4002, knob.StateVariableItems[0].NodeAddr);
                Assert.AreEqual(TestDevice.GainId, knob.StateVariableItems[0].svID);
            }
            finally
            {
                // The spare node is removed even when an assert fails, so later tests do not find
                // it in the shared node list.
                NodeCollectionManager.Instance.RemoveNode(4002);
            }
        }

        [Test]
        public void ParametersGoToTheClipboardAndComeBackOntoAnotherControl()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexPot bound = Insert<TeltaNexPot>(designer, TestDevice.GainId);
            TeltaNexPot free = Insert<TeltaNexPot>(designer);
            Select(designer, bound);
            Click(designer, "exportToClipboardToolStripMenuItem");
            // The export is XML text under the "SAHiQnetParameter" clipboard format, naming the
            // test device by its address.
            string xml = (string)Clipboard.GetData("SAHiQnetParameter");
            StringAssert.Contains("NodeID=\"" + TestDevice.Address + "\"", xml);

            // The parameter manager hands parameters over under its own format name.
            Clipboard.SetData("LAHiQnetParameter", xml);
            Select(designer, free);
            Click(designer, "importFromClipboardControlToolStripMenuItem");
            // The import takes the bound knob's parameter onto the free one; undo leaves the free
            // knob with none again.
            Assert.AreEqual(TestDevice.GainId, free.StateVariableItems[0].svID);
            Caretaker.Instance.Undo();
            Assert.AreEqual(0, free.StateVariableItems.Length);
        }

        [Test]
        public void ARegionButtonGetsAVertexWhereTheMenuIsOpenedOnItsEdge()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexRegionButton region = Insert<TeltaNexRegionButton>(designer);
            // A 60 by 40 rectangle in the control's own coordinates.
            region.Vertices = new[] { new Point(0, 0), new Point(60, 0), new Point(60, 40), new Point(0, 40) };
            Select(designer, region);
            // The menu is opened at the middle of the top edge in panel coordinates: 30 pixels
            // along from the left corner.
            designer.ShowMenu(new Point(region.Left + 30, region.Top));
            Click(designer, "regionVertexToolStripMenuItem");
            // A fifth vertex was added on that edge; undo brings the count back to 4.
            Assert.AreEqual(5, region.Vertices.Length);
            Caretaker.Instance.Undo();
            Assert.AreEqual(4, region.Vertices.Length);
        }

        [Test]
        public void VisualPropertiesCopiedFromOneControlArePastedOntoAnother()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexLabel source = Insert<TeltaNexLabel>(designer);
            TeltaNexLabel target = Insert<TeltaNexLabel>(designer);
            source.ControlSize = new Size(150, 40);
            Select(designer, source);
            Click(designer, "copyVisualPropertoesToolStripMenuItem");
            // The user ticks the size in the list of properties that the copy offers.
            CopyPropertiesForm choice = null;
            // Takes the last CopyPropertiesForm among the open forms, which is the one the copy
            // just showed.
            foreach (Form open in Application.OpenForms)
            {
                choice = open as CopyPropertiesForm ?? choice;
            }
            foreach (DataGridViewRow row in ((DataGridView)choice.Controls.Find("dataGridView1", true)[0]).Rows)
            {
                CopyPropertiesInfo property = (CopyPropertiesInfo)row.DataBoundItem;
                // Only the ControlSize row stays ticked, so only the size is carried over in the
                // paste.
                property.IsSelected = property.Info.Name == "ControlSize";
            }
            // The form is closed with the ticks set, before the target is selected for pasting.
            choice.Close();
            Select(designer, target);
            Click(designer, "pasteVisualPropertiesStripMenuItem");
            // The pasted size shows on the target's Size.
            Assert.AreEqual(new Size(150, 40), target.Size);
        }

        [Test]
        public void PropertyGridEditsAreUndoneAndAPanelRenameReachesThePanelList()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexLabel label = Insert<TeltaNexLabel>(designer);
            Select(designer, label);
            // Edit goes through the grid as a user does, so the change is recorded for undo.
            _host.Grid.Edit("Text", "Gain");
            Assert.AreEqual("Gain", label.Text);
            Caretaker.Instance.Undo();
            Assert.AreNotEqual("Gain", label.Text);

            // The panel is renamed in the grid; undo and redo rename it in the list and the
            // window title too.
            string oldName = designer.CustomForm.PanelName;
            // Selecting the panel itself puts its own properties in the grid.
            Select(designer, designer.CustomForm);
            _host.Grid.Edit("PanelNameWithUpdate", "Balcony");
            // After the rename the model finds the same panel object under the new name.
            Assert.AreSame(designer.CustomForm, CustomPanelModel.Instance.GetCustomPanel("Balcony"));
            Assert.AreEqual("Balcony", designer.Text);
            Caretaker.Instance.Undo();
            Assert.AreEqual(oldName, designer.CustomForm.PanelName);
            Assert.AreEqual(oldName, designer.Text);
            Caretaker.Instance.Redo();
            Assert.AreEqual("Balcony", designer.CustomForm.PanelName);
            Assert.AreEqual("Balcony", designer.Text);
            Assert.AreSame(designer.CustomForm, CustomPanelModel.Instance.GetCustomPanel("Balcony"));
            // After undo and redo the designer is still found by the panel's FormId, and the label
            // by its site name.
            Assert.AreSame(designer, ControlPanelForm.LookupControlPanelForm(designer.CustomForm.FormId));
            Assert.AreSame(label, ControlPanelForm.FindControl(designer, label.Site.Name));
        }

        [Test]
        public void ALocationEditedInThePropertyGridIsUndoneAndRedone()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexLabel label = Insert<TeltaNexLabel>(designer);
            int oldX = label.Left;
            Select(designer, label);
            // A sub-property path: Edit sets X on the Location value and writes that value back to
            // the label.
            _host.Grid.Edit("ControlLocation.X", oldX + 50);
            Assert.AreEqual(oldX + 50, label.Left);
            Caretaker.Instance.Undo();
            // Undo and redo restore the whole edit, each as one step.
            Assert.AreEqual(oldX, label.Left);
            Caretaker.Instance.Redo();
            Assert.AreEqual(oldX + 50, label.Left);
        }

        [Test]
        public void APanelLinkNamedAfterACustomPanelOpensIt()
        {
            // The target panel is made and put in the model first, so the link has a panel of that
            // name to find.
            CustomControlPanel target = _presenter.PanelFactory("Stage mix");
            CustomPanelModel.Instance.AddPanel(target.Name, target, true);
            ControlPanelForm designer = NewPanelInDesigner();
            TeltaNexPanelLink link = Insert<TeltaNexPanelLink>(designer);
            Select(designer, link);
            _host.Grid.Edit("PanelLink", "Stage mix");
            FormId id = designer.CustomForm.FormId;
            // Closing the designer stores the panel, so its running form can then be fetched by
            // id.
            designer.Close();

            // The running panel's link opens the panel it names.
            Control running = CustomPanelModel.Instance.GetFormProxy(id).Form.Controls[0];
            // A click at (5, 5) inside the link on the running form goes through its mouse-click
            // handler.
            ControlHost.Mouse(running, "OnMouseClick", 5, 5);
            // The host was asked to display the named panel, by its FormId, and nothing else.
            CollectionAssert.AreEqual(new[] { target.FormId }, _host.Displayed);
        }

        [Test]
        public void ControlsOfOneKindGetDifferentNamesOnThePanel()
        {
            ControlPanelForm designer = NewPanelInDesigner();
            designer.InsertControl(typeof(TeltaNexOnOffButton));
            designer.InsertControl(typeof(TeltaNexOnOffButton));
            // The second button inserted comes first in the collection, so first holds the newer
            // button's name.
            string first = designer.CustomForm.Controls[0].Site.Name;
            string second = designer.CustomForm.Controls[1].Site.Name;
            Assert.AreNotEqual(first, second);
            // Names come from the toolbox name without its punctuation.
            StringAssert.StartsWith("ButtonOnOff", first);

            // Both are deleted one after the other and undo brings the last back under its own
            // name; a new button then gets a name that is free.
            Select(designer, designer.CustomForm.Controls[1]);
            // Deletes the older button first, then the newer one; the single undo brings back the
            // one deleted last, under the name held in first.
            Click(designer, "deleteToolStripMenuItem");
            Select(designer, designer.CustomForm.Controls[0]);
            Click(designer, "deleteToolStripMenuItem");
            Caretaker.Instance.Undo();
            Assert.AreEqual(first, designer.CustomForm.Controls[0].Site.Name);
            designer.InsertControl(typeof(TeltaNexOnOffButton));
            // The new button must not reuse the restored one's name, even though the other name is
            // now free.
            Assert.AreEqual(2, designer.CustomForm.Controls.Count);
            Assert.AreNotEqual(designer.CustomForm.Controls[0].Site.Name, designer.CustomForm.Controls[1].Site.Name);
        }

        [Test]
        public void ThePanelListKeepsItsPanelsThroughItsXml()
        {
            // The panel is built by hand, outside any designer, so only the model's save and load
            // are under test.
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
            // Only the named panels are written into the stream.
            CustomPanelModel.Instance.SavePanels(stream, new List<string> { panel.Name }, true);
            // The stream is rewound, since reading starts at its current position, which is the
            // end after saving.
            stream.Position = 0;
            List<CustomControlPanel> loaded = CustomPanelModel.Instance.GetNewPanelsFromStream(stream);

            Assert.AreEqual(1, loaded.Count);
            Assert.AreEqual("Front of house", loaded[0].PanelName);
            Assert.AreEqual(panel.FormId, loaded[0].FormId);
            Assert.AreEqual(1, loaded[0].Controls.Count);
            // The control's location survives the round trip.
            Assert.AreEqual(new Point(12, 34), loaded[0].Controls[0].Location);

            // Saving into a stream too small for the panels gives no stream back.
            Assert.IsNull(CustomPanelModel.Instance.SavePanels(new MemoryStream(new byte[16]), new List<string> { panel.Name }, true));
        }
    }
}
