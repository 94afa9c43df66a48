/*
 * Walks the basic set-up wizard page by page with only the test device selected, filling each page
 * and checking that Next unlocks only once the page is complete. Nothing takes effect while the
 * pages are filled: access control is still off on the summary page. The last Next switches it on,
 * and after that the admin password, set names and passwords, set 2's denied function and the
 * parameter rights are all on the device, and the named users exist with their passwords.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using NUnit.Framework;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Components.AccessControl;
using TELTANEX.VALRIBEX.Gui.Wizard;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.AccessControl
{
    /// <summary>
    /// The guided set-up: what the wizard's pages were given is in force once it finishes.
    /// </summary>
    [TestFixture]
    public class WizardTests : AccessControlTests
    {
        [Test]
        public void TheBasicSetUpTakesEffectWhenTheWizardFinishes()
        {
            SimpleACWizard form = new SimpleACWizard();
            form.SelectedDevices = new List<Node> { _device.Node };
            Wizard wizard = Get<Wizard>(form, "_simpleWizard");
            form.Show();
            Application.DoEvents();

            ACModePasswordControl mode = Get<ACModePasswordControl>(form, "acModePasswordControl1");
            mode.AccessControlMode = acConfigMode.BASICPROTECT;
            EnterPasswordControl admin = Get<EnterPasswordControl>(mode, "_passwordControl");
            Get<TextBox>(admin, "_textBox1").Text = AdminPassword;
            // Next stays off until the admin password has been given twice.
            Assert.IsFalse(wizard.NextEnabled);
            Get<TextBox>(admin, "_textBox2").Text = AdminPassword;
            Assert.IsTrue(wizard.NextEnabled);
            wizard.Next();

            NamePasswordEntryControl users = Get<NamePasswordEntryControl>(form, "_namePasswordEntryControl1");
            // Next stays off until all four sets have a name and a password.
            Assert.IsFalse(wizard.NextEnabled);
            string[] names = { "Ann", "Bob", "Cid", "Dee" };
            // Each set's name becomes a user with that set's password, as the checks on Bob show.
            users.Role1Name = names[0]; users.Role1Password = "a1";
            users.Role2Name = names[1]; users.Role2Password = "b2";
            users.Role3Name = names[2]; users.Role3Password = "c3";
            users.Role4Name = names[3]; users.Role4Password = "d4";
            Assert.IsTrue(wizard.NextEnabled);
            wizard.Next();

            SimpleRoleGrid functions = Get<SimpleRoleGrid>(Get<ManageDeviceFunctionsControl>(form, "_deviceFunctionsControl"), "_devFunctionGrid");
            // Row 2 is Analog Write; clearing set 2's box here is what later keeps Bob from
            // writing.
            functions.DeviceFunctions[2].Role2Enabled = false;
            wizard.Next();

            ManageDeviceAdvancedControl parameters = Get<ManageDeviceAdvancedControl>(form, "manageDeviceAdvancedControl1");
            UltraTree tree = Get<UltraTree>(Get<AccessControlSystemExplorer>(parameters, "_embeddedSystemExplorer"), "_deviceTree");
            // Selects the parameter whose rights cb4 then edits; the final check finds the change
            // on the gain parameter.
            tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0].Nodes[0];
            CheckBox set2Write = Get<CheckBox>(parameters, "cb4");
            set2Write.Checked = false;
            // Setting Checked in code does not raise Click, so the handler is invoked by hand to
            // record the change.
            ControlHost.Invoke(parameters, "AccessRightsCheckBoxClick", set2Write, System.EventArgs.Empty);
            wizard.Next();

            // The summary page lists the users to create, and access control is still off at this
            // point.
            CollectionAssert.IsSubsetOf(names, Get<ListBox>(form, "_usersToCreate").Items);
            Assert.IsFalse(CheckPoint.IsAccessControlEnabled());
            wizard.Next();

            Assert.IsTrue(CheckPoint.IsAccessControlEnabled());
            Assert.AreEqual(acConfigMode.BASICPROTECT, Session.CurrentMode);
            Assert.IsTrue(CheckPoint.CheckAgainstAdminPassword(AdminPassword));
            Assert.IsTrue(MD5HashPassword.SameHash(MD5HashPassword.hashPassword(AdminPassword), _device.Node.NodeManager.AdminPassword));
            Assert.AreEqual("Bob", _device.Node.NodeManager.UserNameB);
            SAUser bob = Session.FindUser("Bob");
            Assert.IsTrue(bob.UserPassword.Matches("b2"));
            // 0x20 is set 2's write bit, as in the bit test, because cb4 was the only box cleared.
            Assert.AreEqual(0x20, _device[TestDevice.GainId].AccessRights);

            // Bob holds set 2 and is refused analog write; Ann, on set 1, is allowed it.
            Session.CurrentUser = bob;
            Assert.IsFalse(_device.Node.NodeManager.IsDoable(eNmPermissions.NmPermissionAnalogWrite));
            Session.CurrentUser = Session.FindUser("Ann");
            Assert.IsTrue(_device.Node.NodeManager.IsDoable(eNmPermissions.NmPermissionAnalogWrite));
        }
    }
}
