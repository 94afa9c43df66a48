using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Controls
{
    /// <summary>
    /// The panel designer's menus that insert controls for parameters or for panels, and the
    /// dialog that copies a control's parameter commands.
    /// </summary>
    [TestFixture]
    public class DesignerMenuTests : DeviceTests
    {
        /// <summary>
        /// The designer's toolbox: the given controls under the names they declare.
        /// </summary>
        private class Toolbox : IToolboxService
        {
            private readonly ToolboxItemCollection _items;

            public Toolbox(params Type[] types)
            {
                _items = new ToolboxItemCollection(Array.ConvertAll(types, delegate(Type t)
                {
                    ToolboxItem item = new ToolboxItem(t);
                    item.DisplayName = ((ToolboxNameAttribute)Attribute.GetCustomAttribute(t, typeof(ToolboxNameAttribute))).GetName();
                    return item;
                }));
            }

            public ToolboxItemCollection GetToolboxItems() { return _items; }
            public ToolboxItemCollection GetToolboxItems(IDesignerHost host) { return _items; }
            public ToolboxItemCollection GetToolboxItems(string category) { return _items; }
            public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host) { return _items; }
            public CategoryNameCollection CategoryNames { get { return new CategoryNameCollection(new[] { "Controls" }); } }
            public string SelectedCategory { get; set; }
            public void AddCreator(ToolboxItemCreatorCallback creator, string format) { throw new NotSupportedException(); }
            public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host) { throw new NotSupportedException(); }
            public void AddLinkedToolboxItem(ToolboxItem item, IDesignerHost host) { throw new NotSupportedException(); }
            public void AddLinkedToolboxItem(ToolboxItem item, string category, IDesignerHost host) { throw new NotSupportedException(); }
            public void AddToolboxItem(ToolboxItem item) { throw new NotSupportedException(); }
            public void AddToolboxItem(ToolboxItem item, string category) { throw new NotSupportedException(); }
            public ToolboxItem DeserializeToolboxItem(object data) { throw new NotSupportedException(); }
            public ToolboxItem DeserializeToolboxItem(object data, IDesignerHost host) { throw new NotSupportedException(); }
            public ToolboxItem GetSelectedToolboxItem() { return null; }
            public ToolboxItem GetSelectedToolboxItem(IDesignerHost host) { return null; }
            public bool IsSupported(object data, IDesignerHost host) { return false; }
            public bool IsSupported(object data, ICollection filterAttributes) { return false; }
            public bool IsToolboxItem(object data) { return false; }
            public bool IsToolboxItem(object data, IDesignerHost host) { return false; }
            public void Refresh() { }
            public void RemoveCreator(string format) { }
            public void RemoveCreator(string format, IDesignerHost host) { }
            public void RemoveToolboxItem(ToolboxItem item) { }
            public void RemoveToolboxItem(ToolboxItem item, string category) { }
            public void SelectedToolboxItemUsed() { }
            public object SerializeToolboxItem(ToolboxItem item) { throw new NotSupportedException(); }
            public bool SetCursor() { return false; }
            public void SetSelectedToolboxItem(ToolboxItem item) { }
        }

        /// <summary>
        /// A design surface holding a custom panel, with a toolbox of the given controls.
        /// </summary>
        private static DesignSurface Designer(params Type[] toolbox)
        {
            DesignSurface surface = new DesignSurface();
            ((IServiceContainer)surface.GetService(typeof(IServiceContainer))).AddService(typeof(IToolboxService), new Toolbox(toolbox));
            surface.BeginLoad(typeof(CustomControlPanel));
            return surface;
        }

        private static ToolStripItem Item(ToolStripItemCollection items, string text)
        {
            foreach (ToolStripItem item in items)
            {
                if (item.Text == text)
                {
                    return item;
                }
            }
            return null;
        }

        // The menu for two level parameters offers the fader and the knob for them, and its
        // multiple-controls entry puts one fader on the panel for each parameter.
        [Test]
        public void TheParameterMenuOffersTheirControlsAndInsertsOneFaderEach()
        {
            using (DesignSurface surface = Designer(typeof(TeltaNexSliderV), typeof(TeltaNexPot), typeof(TeltaNexOnOffButton)))
            {
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                ContextMenuStrip menu = new ContextMenuStrip();
                List<StateVariable> levels = new List<StateVariable> { _device[TestDevice.GainId], _device[TestDevice.FreqId] };
                new StateVariableControlContextMenu(host).CreateControlContextMenu(menu, levels, new Point(10, 10), null);

                ToolStripMenuItem each = (ToolStripMenuItem)Item(menu.Items, "Create Multiple Controls");
                Assert.IsNotNull(Item(each.DropDownItems, "Rotary - Knob"));
                Item(each.DropDownItems, "Fader - Vertical").PerformClick();

                Control.ControlCollection added = ((Control)host.RootComponent).Controls;
                Assert.AreEqual(2, added.Count);
                CollectionAssert.AreEquivalent(levels, new[] {
                    ((TeltaNexSliderV)added[0]).StateVariableItems[0].SV, ((TeltaNexSliderV)added[1]).StateVariableItems[0].SV });
            }
        }

        // The menu for a dropped custom panel offers a panel link and a region, and the link is
        // inserted captioned with the panel's name.
        [Test]
        public void ThePanelMenuInsertsALinkNamedAfterThePanel()
        {
            using (DesignSurface surface = Designer(typeof(TeltaNexSliderV), typeof(TeltaNexPanelLink), typeof(TeltaNexRegionButton)))
            {
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                ContextMenuStrip menu = new ContextMenuStrip();
                new ControlContextMenu(host).CreateControlContextMenu(menu, new List<string> { "Stage" }, new Point(10, 10),
                    SystemFunctionType.LaunchCustomPanel);
                Assert.AreEqual(2, menu.Items.Count);
                Item(menu.Items, "Panel - Link").PerformClick();

                TeltaNexPanelLink link = (TeltaNexPanelLink)((Control)host.RootComponent).Controls[0];
                Assert.AreEqual("Stage", link.Text);
            }
        }

        // The copy dialog lists only the parameters it can name; ticking a row copies that row's
        // parameter command.
        [Test]
        public void TheCopyDialogCopiesTheCommandOfTheTickedRow()
        {
            TeltaNexLabel label = new TeltaNexLabel();
            StateVariableItem unknown = new StateVariableItem(new TELTANEX.VALRIBEX.Networking.IQNetAddress(999, 0, 1), 1, 0);
            StateVariableItem gain = TestDevice.ItemFor(TestDevice.GainId);
            StateVariableItem freq = TestDevice.ItemFor(TestDevice.FreqId);
            label.StateVariableItems = new[] { unknown, gain, freq };
            label.Attach();
            using (CopyHiQnetParameterString dialog = new CopyHiQnetParameterString(new List<StateVariableItem> { unknown, gain, freq }))
            {
                CheckedListBox rows = (CheckedListBox)typeof(CopyHiQnetParameterString)
                    .GetField("stateVariableItemBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                Assert.AreEqual(2, rows.Items.Count);
                rows.SetItemChecked(0, false);
                ControlHost.Invoke(dialog, "copyBtn_Click", dialog, EventArgs.Empty);
                Assert.AreEqual(new HiQnetString(new List<StateVariableItem> { freq }, false).ToString(), Clipboard.GetText().TrimEnd());
            }
        }
    }
}
