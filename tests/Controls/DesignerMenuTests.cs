using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Networking;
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
        /// A design surface holding a custom panel, with the designer's toolbox.
        /// </summary>
        private static DesignSurface Designer()
        {
            DesignSurface surface = new DesignSurface();
            ((IServiceContainer)surface.GetService(typeof(IServiceContainer))).AddService(typeof(IToolboxService), new ControlsToolbox());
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
            using (DesignSurface surface = Designer())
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

        // The menu for a dropped custom panel offers a panel link, a region and a system button,
        // and the link is inserted captioned with the panel's name.
        [Test]
        public void ThePanelMenuInsertsALinkNamedAfterThePanel()
        {
            using (DesignSurface surface = Designer())
            {
                IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
                ContextMenuStrip menu = new ContextMenuStrip();
                new ControlContextMenu(host).CreateControlContextMenu(menu, new List<string> { "Stage" }, new Point(10, 10),
                    SystemFunctionType.LaunchCustomPanel);
                Assert.AreEqual(3, menu.Items.Count);
                Item(menu.Items, "Panel - Link").PerformClick();

                TeltaNexPanelLink link = (TeltaNexPanelLink)((Control)host.RootComponent).Controls[0];
                Assert.AreEqual("Stage", link.Text);
            }
        }

        // The copy dialog lists only the parameters it can name; ticking a row copies the message
        // that sets that row's parameter to its value.
        [Test]
        public void TheCopyDialogCopiesTheCommandOfTheTickedRow()
        {
            TeltaNexLabel label = new TeltaNexLabel();
            StateVariableItem unknown = new StateVariableItem(new IQNetAddress(999, 0, 1), 1, 0);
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
                byte[] copied = Array.ConvertAll(Clipboard.GetText().Trim().Split(','), b => Convert.ToByte(b, 16));
                IQFRAME message = IQFRAME.FromByteArray(copied);
                Assert.AreEqual(eIQMessageType.MultiSvSet, message.Header.MessageType);
                Assert.AreEqual(freq.iAddr, message.Header.Dest);
                SV_DATA_VAL[] values = IQMessaging.DecodeSvValues(message.Payload);
                Assert.AreEqual(1, values.Length);
                Assert.AreEqual(TestDevice.FreqId, values[0].ID);
                Assert.AreEqual(_device[TestDevice.FreqId].Value, values[0].Val);
            }
        }
    }
}
