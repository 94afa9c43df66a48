/*
 * NUnit tests that drive the venue's small windows and helpers the way a user would. Each test
 * builds a form or helper and shows it where a live window is needed. It then sets private
 * controls through reflection, clicks buttons and asserts on the public result. Modal windows and
 * message boxes are answered through Dialogs, whose timer acts once the window is up, so each
 * answer is queued before the call that opens the window. The _device field and the TestDevice
 * members come from the DeviceTests base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using RenvaTra;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// The smaller windows and helpers of the venue's panels and devices: adding several devices,
    /// progress windows, the warning and print choices, the insert-device menu, logic rules, the
    /// group panel data, number parsing and the master panel's channel grid.
    /// </summary>
    [TestFixture]
    public class DialogTests : DeviceTests
    {
        /// <summary>
        /// Reads a private instance field by name so a test can reach a form's designer controls. A
        /// wrong name makes GetField return null, and GetValue then throws NullReferenceException;
        /// a wrong T throws InvalidCastException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Runs the message loop in 20 ms steps until done returns true or five seconds pass. On
        /// timeout it returns silently, leaving the caller's own assert to fail.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!done() && DateTime.Now < end)
            {
                // Without DoEvents nothing queued for the UI thread would run while the test waits
                // here.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        [Test]
        public void DevicesAreAddedFromAFreeBlockOfAddresses()
        {
            // The form is initialized by product name, so a product named Amp is registered first
            // with the test device's class ID.
            NodeCollectionManager.Instance.Products.Add(new ProductInfo("Amp", _device.Node.ClassID, "AmpClass"));
            using (AddDevicesForm form = new AddDevicesForm())
            {
                form.Initialize("Amp");
                // The suggested start is the first free address.
                Assert.AreEqual(1, form.StartingAddress);
                // Shown so the form's controls and click handlers behave as they do on screen.
                form.Show();
                Field<NumericUpDown>(form, "nu_DeviceCount").Value = 3;
                // With the test device at address A, a start of A-1 and a count of 3 asks for A-1,
                // A and A+1; A is taken, so OK raises a question offering a free start.
                Field<NumericUpDown>(form, "numStartAddress").Value = TestDevice.Address - 1;
                // The device at the next address is in the way: the user takes the offered start.
                Dialogs.Click("Yes");
                // The Yes answer is queued before the click because the question box is modal and
                // PerformClick does not return until it is answered.
                Field<Button>(form, "bu_OK").PerformClick();
                Assert.AreEqual(DialogResult.Yes, form.DialogResult);
                // Taking the offer moves the block past the occupied address to A+1 through A+3,
                // and the count stays 3.
                Assert.AreEqual(TestDevice.Address + 1, form.StartingAddress);
                Assert.AreEqual(3, form.DeviceCount);
            }
        }

        [Test]
        public void ProgressWindowsCloseWhenDoneOrTellThatTheUserCancelled()
        {
            AutoProgressBarForm auto = new AutoProgressBarForm();
            auto.Caption = "Loading";
            // Start then Finish makes the automatic window close itself, but the disposal shows
            // only after the message loop runs, hence Pump before the assert.
            auto.Start();
            auto.Finish();
            Pump(() => auto.IsDisposed);
            Assert.IsTrue(auto.IsDisposed);

            using (TeltaNexProgressBar bar = new TeltaNexProgressBar(0, 4))
            {
                // Moving the bar to 2, between the constructor's 0 and 4, must not count as the
                // user closing it.
                bar.UpdateProgress(2);
                Assert.IsFalse(bar.UserClosed);
                // Only the cancel button sets UserClosed.
                Field<Button>(bar, "cancelButton").PerformClick();
                Assert.IsTrue(bar.UserClosed);
            }
        }

        [Test]
        public void TheWarningAndPrintDialogsGiveTheUsersChoice()
        {
            using (CustomizeWarningDialog warnings = new CustomizeWarningDialog())
            {
                // The options are flags, and the error box starts ticked from WARNING_ERROR.
                // Ticking device and choosing high gives ERROR | DEVICE | PRIORITY_HIGH on OK,
                // with the low priority bit replaced rather than kept.
                warnings.UserOptions = WarningOptions.WARNING_ERROR | WarningOptions.WARNING_PRIORITY_LOW;
                warnings.Show();
                Assert.IsTrue(Field<CheckBox>(warnings, "_errorCheckBox").Checked);
                Field<CheckBox>(warnings, "_deviceCheckBox").Checked = true;
                Field<RadioButton>(warnings, "_highRadio").Checked = true;
                Field<Button>(warnings, "_okButton").PerformClick();
                Assert.AreEqual(WarningOptions.WARNING_ERROR | WarningOptions.WARNING_DEVICE | WarningOptions.WARNING_PRIORITY_HIGH,
                    warnings.UserOptions);
            }
            using (PrintOptionsForm print = new PrintOptionsForm())
            {
                print.Show();
                // PrintList starts false and follows the list radio button at once, with no OK
                // needed.
                Assert.IsFalse(print.PrintList);
                Field<RadioButton>(print, "radio_List").Checked = true;
                Assert.IsTrue(print.PrintList);
            }
        }

        [Test]
        public void TheInsertMenuHasASortedSubmenuForEachProductGroup()
        {
            ProductInfoCollection products = new ProductInfoCollection();
            // Crown's Amp B is added before Amp A, with Other between them, so the assert on the
            // first Crown entry shows items are sorted within their group.
            foreach (string[] p in new[] { new[] { "Crown", "Amp B" }, new[] { "Other", "Mixer" }, new[] { "Crown", "Amp A" } })
            {
                ProductInfo info = new ProductInfo(p[1], 1, p[1]);
                info.GroupName = p[0];
                products.Add(info);
            }
            ToolStripMenuItem insert = new ToolStripMenuItem("Insert");
            List<string> inserted = new List<string>();
            // The handler records the text of the clicked item, which proves the click handler is
            // wired to the leaf items.
            new InsertDeviceMenuCreator(products, insert, (s, e) => inserted.Add(((ToolStripItem)s).Text)).CreateMenu();

            Assert.AreEqual("Crown", insert.DropDownItems[0].Text);
            Assert.AreEqual("Other", insert.DropDownItems[1].Text);
            ToolStripMenuItem crown = (ToolStripMenuItem)insert.DropDownItems[0];
            Assert.AreEqual("Amp A", crown.DropDownItems[0].Text);
            // After sorting, index 1 of Crown is Amp B.
            crown.DropDownItems[1].PerformClick();
            CollectionAssert.AreEqual(new[] { "Amp B" }, inserted);
        }

        [Test]
        public void NewLogicRulesGetUniqueNamesAndMarkTheVenueChanged()
        {
            LogicStatement first = new LogicStatement();
            first.Name = "Rule 1";
            // IsDirty is cleared first so the final assert shows that adding the rule set it.
            TeltaNexStorage.IsDirty = false;
            using (TeltaNexRuleEditor editor = new TeltaNexRuleEditor(new List<LogicStatement> { first }))
            {
                editor.Show();
                // The user names the new rule like the first one.
                Dialogs.Answer<TeltaNexPresetTriggerForm>(delegate(TeltaNexPresetTriggerForm rule)
                {
                    // Controls.Find searches child controls recursively, and the name is set
                    // through the TypeDescriptor the same way the property grid would set it.
                    PropertyGrid grid = (PropertyGrid)rule.Controls.Find("_propertyGrid", true)[0];
                    TypeDescriptor.GetProperties(grid.SelectedObject)["Name"].SetValue(grid.SelectedObject, "Rule 1");
                    ((Button)rule.AcceptButton).PerformClick();
                });
                // The editor tells that it changed the name.
                Dialogs.Click("OK");
                // Both answers are queued before the click, since the rule form and then the
                // message box are modal. Click skips any form that is not a MessageBoxForm and
                // waits again, so its timer firing on the rule form first does no harm.
                Field<Button>(editor, "NewRuleButton").PerformClick();

                // The second statement, given a duplicate name, got a different one, is enabled,
                // and the venue is marked changed.
                Assert.AreEqual(2, editor.Statements.Count);
                Assert.AreNotEqual(editor.Statements[0].Name, editor.Statements[1].Name);
                Assert.IsTrue(editor.Statements[1].IsEnabled);
                Assert.IsTrue(TeltaNexStorage.IsDirty);
                // Unticked in the list, a rule is disabled.
                Field<CheckedListBox>(editor, "RuleListListBox").SetItemChecked(0, false);
                // Unticking index 0 leaves exactly one disabled rule.
                Assert.AreEqual(1, editor.Statements.FindAll(s => !s.IsEnabled).Count);
            }
        }

        [Test]
        public void ARenamedRuleMovesInTheListAndLeavesTheOthersTicksAlone()
        {
            List<LogicStatement> rules = new List<LogicStatement>();
            foreach (string name in new[] { "Rule A", "Rule B", "Rule C" })
            {
                LogicStatement rule = new LogicStatement();
                rule.Name = name;
                // Rule B starts disabled so the test can see that its unticked state survives the
                // rename of another rule.
                rule.IsEnabled = name != "Rule B";
                rules.Add(rule);
            }
            using (TeltaNexRuleEditor editor = new TeltaNexRuleEditor(rules))
            {
                editor.Show();
                CheckedListBox list = Field<CheckedListBox>(editor, "RuleListListBox");
                // Index 0 selects Rule A as the rule Modify edits.
                list.SelectedIndex = 0;
                // The user renames the first rule so that it sorts last.
                Dialogs.Answer<TeltaNexPresetTriggerForm>(delegate(TeltaNexPresetTriggerForm rule)
                {
                    PropertyGrid grid = (PropertyGrid)rule.Controls.Find("_propertyGrid", true)[0];
                    TypeDescriptor.GetProperties(grid.SelectedObject)["Name"].SetValue(grid.SelectedObject, "Rule D");
                    ((Button)rule.AcceptButton).PerformClick();
                });
                // Modify opens the same modal rule form that the answer above fills in.
                Field<Button>(editor, "ModifyRuleButton").PerformClick();

                // Statements[0] is still the edited object, now named Rule D, and Rule B at index
                // 1 stays disabled.
                Assert.AreEqual("Rule D", editor.Statements[0].Name);
                Assert.IsFalse(editor.Statements[1].IsEnabled);
                // Rule D is looked up in the list by text because its index changed, and it is
                // still ticked.
                Assert.IsTrue(list.GetItemChecked(list.FindStringExact("Rule D")));
            }
        }

        // The rule editor treats a rule watching another parameter as a changed rule; a rule that
        // only fired meanwhile is the same rule and hashes alike.
        [Test]
        public void ARuleWatchingAnotherParameterDiffersAndAFiredRuleIsTheSame()
        {
            LogicStatement rule = new LogicStatement();
            rule.Name = "Clip";
            rule.StateVariableItems = new List<StateVariableItem> { TestDevice.ItemFor(TestDevice.GainId) };
            // The copy starts from rule, and only its watched items differ, which alone makes
            // Equals false.
            LogicStatement other = new LogicStatement(rule);
            other.StateVariableItems = new List<StateVariableItem> { TestDevice.ItemFor(TestDevice.MuteId) };
            Assert.IsFalse(rule.Equals(other));

            LogicStatement fired = new LogicStatement(rule);
            fired.Fired = true;
            // Fired differs between rule and fired, yet Equals and GetHashCode agree, so Fired
            // takes part in neither.
            Assert.IsTrue(rule.Equals(fired));
            Assert.AreEqual(rule.GetHashCode(), fired.GetHashCode());
        }

        [Test]
        public void GroupPanelDataNumbersItsGroupsAndPagesAndCopiesThem()
        {
            GroupingWizardData data = new GroupingWizardData();
            data.AddGroup();
            data.AddGroup();
            data.AddPage();
            data[1].HasGain = true;
            data.NodeChannelTable.Add(_device.Node, new ChannelCollection());
            // Groups are named from a 1-based count, so the second AddGroup gives Group2 at index
            // 1.
            Assert.AreEqual("Group2", data[1].Name);

            // The clone keeps the groups with their flags, the page and the node-to-channels
            // table.
            GroupingWizardData copy = data.Clone();
            Assert.AreEqual(2, copy.NumGroups);
            Assert.IsTrue(copy[1].HasGain);
            Assert.AreEqual("Page1", copy.GetPage(0).name);
            Assert.IsTrue(copy.NodeChannelTable.ContainsKey(_device.Node));
            copy.AddGroup();
            // Numbering in the clone continues from its two groups, so the next group is Group3.
            Assert.AreEqual("Group3", copy[2].Name);
        }

        [Test]
        public void NumbersReadWhateverTheDecimalSeparator()
        {
            // The same value is read from the comma-decimal and point-decimal forms, and a plain
            // integer is read unchanged.
            Assert.AreEqual(1234.5, Localization.ParseUnLocalString("1.234,5"), 1e-9);
            Assert.AreEqual(1234.5, Localization.ParseUnLocalString("1,234.5"), 1e-9);
            Assert.AreEqual(12, Localization.ParseUnLocalString("12"), 1e-9);
        }

        [Test]
        public void TheChannelGridPicksTheChannelsOfAMasterPanelsDevice()
        {
            ChannelTable table = _device.Node.NodeManager.ChannelTable;
            // The device gets two outputs and one input; only the outputs are candidates because
            // the grid's ChannelType is Output.
            table.Add(new Channel("Out A", 1, eChannelType.Output));
            table.Add(new Channel("Out B", 2, eChannelType.Output));
            table.Add(new Channel("In A", 1, eChannelType.Input));
            // The panel node starts with only Out A picked for the device at TestDevice.Address.
            PanelNodeChannel node = new PanelNodeChannel("Amp", _device.Node.ClassName, _device.Node.ClassID, TestDevice.Address,
                new List<Channel> { new Channel("Out A", 1, eChannelType.Output) });
            MasterChannelPanelItem panel = new MasterChannelPanelItem("Channels", "", "Mains", new List<PanelNode> { node });

            using (Form window = new Form())
            {
                ChannelPickingGrid grid = new ChannelPickingGrid();
                grid.ChannelType = eChannelType.Output;
                window.Controls.Add(grid);
                window.Show();
                grid.SetupGrid(panel, "Mains");
                // A click on the device's name switches all its outputs on.
                DataGridView cells = Field<DataGridView>(grid, "_dataGridViewIO");
                int device = 0;
                // The column is found by header text rather than a fixed index; if none is headed
                // Device, the loop runs past the end and the Columns indexer throws.
                while (cells.Columns[device].HeaderText != "Device")
                {
                    device++;
                }
                // The private cell-click handler is invoked directly with the Device column and
                // row 0, as a click on the device's name would be.
                grid.GetType().GetMethod("_dataGridViewIO_CellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { cells, new DataGridViewCellEventArgs(device, 0) });
                // Afterwards the panel node lists Out A and Out B but not the input, which the
                // assert checks once the window is disposed.
                ChannelPickingGrid.BuildPanelChannelNodeLists(new[] { grid });
            }
            CollectionAssert.AreEqual(new[] { "Out A", "Out B" }, node.Channels.ConvertAll(c => c.Name));
        }
    }
}
