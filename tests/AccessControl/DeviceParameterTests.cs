/*
 * Exercises access rights at three levels: the AccessControlSystemExplorer tree, the advanced
 * device page and bound controls. The tree lists a device's objects and parameters with the rights
 * of each set. The advanced device page edits those rights and stores them only on Apply. The
 * bound controls, a check box and a rotary encoder, must refuse writes or show values according to
 * the logged-in user's set. Each test changes a parameter's AccessRights or a device role on the
 * fixture's _device. It then logs in a user with LogInUserWithSet or switches to
 * AccessControlManager.AdminUser, and drives the control through ControlHost.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using NUnit.Framework;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Components.AccessControl;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.AccessControl
{
    /// <summary>
    /// The device explorer of the parameter page and the read and write rights it edits.
    /// </summary>
    [TestFixture]
    public class DeviceParameterTests : AccessControlTests
    {
        /// <summary>
        /// The tree node of the device, its object "Output" and the object's gain.
        /// </summary>
        private static TeltaNexTreeNode[] DeviceObjectAndGain(TreeView tree)
        {
            // The first tree level holds the device. The object sits under the device's first
            // child, and the object's first child is the gain.
            TeltaNexTreeNode device = (TeltaNexTreeNode)tree.Nodes[0];
            TeltaNexTreeNode output = (TeltaNexTreeNode)device.Nodes[0].Nodes[0];
            TeltaNexTreeNode gain = (TeltaNexTreeNode)output.Nodes[0];
            return new TeltaNexTreeNode[] { device, output, gain };
        }

        [Test]
        public void TheExplorerShowsOneDeviceWithTheRightsOfItsParametersAndTellsTheSelection()
        {
            AccessControlSystemExplorer explorer = new AccessControlSystemExplorer();
            explorer.SharedStateVariableData = new Dictionary<ulong, TreeNodeSV>();
            List<object> selected = new List<object>();
            // Each handler records its event's argument, so selected keeps the order of the three
            // selections made below.
            explorer.DeviceSelection += delegate(ushort address) { selected.Add(address); };
            explorer.ObjectSelection += delegate(IQNetAddress address) { selected.Add(address); };
            explorer.StateVariableSelection += delegate(SVAddress address) { selected.Add(address); };
            // With rights 0x20 the test expects the gain's text to end in 1:RW 2:R- 3:RW 4:RW, so
            // set 2 may read the gain but not write it.
            _device[TestDevice.GainId].AccessRights = 0x20;
            explorer.AddNode(_device.Node);
            // The device is added twice, and the tree is expected to keep a single device node.
            explorer.AddNode(_device.Node);
            UltraTree tree = Get<UltraTree>(explorer, "_deviceTree");
            using (ControlHost.Show(explorer))
            {
                Assert.AreEqual(1, tree.Nodes.Count);
                TeltaNexTreeNode[] nodes = DeviceObjectAndGain(tree);
                Assert.AreEqual("Amp [4001]", nodes[0].Text);
                Assert.AreSame(_device.Node, nodes[0].StorageRef);
                Assert.AreEqual("Output", nodes[1].Text);
                // The object node has six child nodes.
                Assert.AreEqual(6, nodes[1].Nodes.Count);
                StringAssert.StartsWith("Gain [1] ", nodes[2].Text);
                StringAssert.EndsWith("1:RW 2:R- 3:RW 4:RW", nodes[2].Text);

                // Selecting the device, the object and the gain in turn raises DeviceSelection,
                // ObjectSelection and StateVariableSelection, one each, in that order.
                tree.SelectedNode = nodes[0];
                tree.SelectedNode = nodes[1];
                tree.SelectedNode = nodes[2];
                Assert.AreEqual(TestDevice.Address, selected[0]);
                Assert.AreEqual(TestDevice.ObjectAddress, ((IQNetAddress)selected[1]).Obj);
                Assert.AreEqual(TestDevice.GainId, ((SVAddress)selected[2]).SVId);
            }
            // Disposing the explorer clears its tree.
            explorer.Dispose();
            Assert.AreEqual(0, tree.Nodes.Count);
        }

        [Test]
        public void RightsDenyingSet2AWriteReachTheParameterOnApply()
        {
            ManageDeviceAdvancedForm page = new ManageDeviceAdvancedForm(null, Session);
            page.ISimpleApp = _app;
            ManageDeviceAdvancedControl control = Get<ManageDeviceAdvancedControl>(page, "manageDeviceAdvancedControl1");
            UltraTree tree = Get<UltraTree>(Get<AccessControlSystemExplorer>(control, "_embeddedSystemExplorer"), "_deviceTree");
            using (ControlHost.Show(page))
            {
                TeltaNexTreeNode gain = DeviceObjectAndGain(tree)[2];
                tree.SelectedNode = gain;
                // cb4 is the check box for set 2's write right on the selected gain. It is enabled
                // and checked while the gain's stored rights are 0.
                CheckBox set2Write = Get<CheckBox>(control, "cb4");
                Assert.IsTrue(set2Write.Enabled);
                Assert.IsTrue(set2Write.Checked);
                set2Write.Checked = false;
                // The click handler is invoked by hand after Checked is set. It updates the tree
                // text at once, but the stored rights stay 0 until Apply.
                ControlHost.Invoke(control, "AccessRightsCheckBoxClick", set2Write, System.EventArgs.Empty);
                StringAssert.EndsWith("1:RW 2:R- 3:RW 4:RW", gain.Text);
                Assert.AreEqual(0, _device[TestDevice.GainId].AccessRights);

                // Apply stores 0x20, the same value the explorer test starts from, and marks the
                // application dirty.
                Click(control, "_applyButton_Click");
            }
            byte rights = _device[TestDevice.GainId].AccessRights;
            Assert.AreEqual(0x20, rights);
            Assert.IsFalse(AccessControlInfo.CanWrite(rights, 2));
            Assert.IsTrue(AccessControlInfo.CanWrite(rights, 1));
            Assert.IsTrue(AccessControlInfo.CanRead(rights, 2));
            Assert.IsTrue(_app.IsDirty);
        }

        [Test]
        public void AUserOfSet2CannotChangeAMuteWhoseSet2WriteIsClearedAndTheAdministratorCan()
        {
            StateVariable mute = _device[TestDevice.MuteId];
            // 0x20 clears set 2's write right on the mute, as in the explorer test.
            mute.AccessRights = 0x20;
            TeltaNexCheckBox box = TestDevice.Bind(new TeltaNexCheckBox(), TestDevice.MuteId);
            using (ControlHost.Show(box))
            {
                LogInUserWithSet(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2);
                Assert.IsFalse(box.IsWriteable);
                // A click inside the box is ignored for the set-2 user, so the mute stays 0.
                ControlHost.Mouse(box, "OnMouseClick", 5, 5);
                Assert.AreEqual((byte)0, mute.Value);

                // Switching the current user takes effect on the box at once. The administrator
                // may write, so the same click turns the mute to 1.
                Session.CurrentUser = AccessControlManager.AdminUser;
                Assert.IsTrue(box.IsWriteable);
                ControlHost.Mouse(box, "OnMouseClick", 5, 5);
                Assert.AreEqual((byte)1, mute.Value);
            }
        }

        [Test]
        public void AUserOfADisabledSetCannotChangeTheMute()
        {
            // Disabling the set-2 role on the device denies that set's user writes, even though
            // the mute's rights are left unchanged.
            _device.Node.NodeManager.GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2).Enabled = false;
            TeltaNexCheckBox box = TestDevice.Bind(new TeltaNexCheckBox(), TestDevice.MuteId);
            using (ControlHost.Show(box))
            {
                LogInUserWithSet(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2);
                Assert.IsFalse(box.IsWriteable);
                ControlHost.Mouse(box, "OnMouseClick", 5, 5);
                Assert.AreEqual((byte)0, _device[TestDevice.MuteId].Value);
            }
        }

        // A control on a tab page that is hidden at a log-in takes the user's rights when the
        // page is shown.
        [Test]
        public void AnEncoderOnAPageShownAfterALogInCannotTurnAGainTheUserMayNotWrite()
        {
            StateVariable gain = _device[TestDevice.GainId];
            // The gain's set-2 write right is cleared and its value set to -20 before the encoder
            // is created.
            gain.AccessRights = 0x20;
            gain.SetValue(this, -20f);
            TeltaNexRotaryEncoder encoder = FaderKnobTests.Encoder();
            TeltaNexTabControl2 tabs = new TeltaNexTabControl2();
            tabs.Size = new System.Drawing.Size(200, 150);
            TeltaNexTabPage2 first = new TeltaNexTabPage2();
            TeltaNexTabPage2 second = new TeltaNexTabPage2();
            // The encoder sits on the second page, which is hidden when the user logs in.
            second.Controls.Add(encoder);
            tabs.Controls.Add(first);
            tabs.Controls.Add(second);
            using (ControlHost.Show(tabs))
            {
                LogInUserWithSet(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2);
                tabs.SelectedTab = second;
                // A wheel delta of 240 is two notches. If the encoder still held the rights it had
                // before the log-in, the gain would move off -20.
                ControlHost.Mouse(encoder, "OnMouseWheel", 5, 5, MouseButtons.None, 240);
                Assert.AreEqual(-20.0, gain.UnitValue, 0.01);
            }
        }

        // A user who may read the mute again sees its value, which changed while the box could
        // not show it.
        [Test]
        public void AUserWhoRegainsReadRightsSeesTheMutesValue()
        {
            StateVariable mute = _device[TestDevice.MuteId];
            // The test expects 0x02 to deny set 2 reading the mute, as IsReadable confirms below.
            // The mute starts at 1.
            mute.AccessRights = 0x02;
            mute.Value = 1;
            TeltaNexCheckBox box = TestDevice.Bind(new TeltaNexCheckBox(), TestDevice.MuteId);
            using (ControlHost.Show(box))
            {
                LogInUserWithSet(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2);
                Assert.IsFalse(box.IsReadable);
                // The value changes to 0 while the box cannot read it.
                mute.SetValue(this, 0f);
                Session.CurrentUser = AccessControlManager.AdminUser;
                // DoEvents lets the box handle the change of user and pick up the current value.
                Application.DoEvents();
                Assert.AreEqual(ButtonState.Normal, box.m_State);
                // The click toggles from the state the box shows. A box still holding the old 1
                // would write 0, so reading 1 proves the box had taken up the 0.
                ControlHost.Mouse(box, "OnMouseClick", 5, 5);
                Assert.AreEqual((byte)1, mute.Value);
            }
        }
    }
}
