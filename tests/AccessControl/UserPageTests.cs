/*
 * Builds each user page and device page of the access-control window on its own, fills its
 * controls by name and runs its button handlers. Each test then checks the session's users or the
 * device's sets. AddUser goes through the add-user page and returns whatever user the session then
 * holds under that name, so a refused entry comes back null. Device pages write into the test
 * device's node manager, and the tests read their results from there.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Components.AccessControl;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.AccessControl
{
    /// <summary>
    /// The user pages and the device pages of the access-control window.
    /// </summary>
    [TestFixture]
    public class UserPageTests : AccessControlTests
    {
        private const eNmPermissions Write = eNmPermissions.NmPermissionAnalogWrite;

        private SAUser AddUser(string name, string password, string verify)
        {
            AddUserForm page = new AddUserForm(_app);
            Get<TextBox>(page, "_userName").Text = name;
            Get<TextBox>(page, "_password").Text = password;
            Get<TextBox>(page, "_verifyPassword").Text = verify;
            // The button's click handler is called directly, so the page never has to be shown.
            Click(page, "_addButton_Click");
            return Session.FindUser(name);
        }

        [Test]
        public void AUserAddedWithASetIsRefusedWhatTheSetDenies()
        {
            AccessControlManager.Activiate(MD5HashPassword.hashPassword(AdminPassword));
            // Mismatched entries add no user.
            Assert.IsNull(AddUser("operator", "op", "po"));
            SAUser user = AddUser("operator", "op", "op");
            Assert.IsTrue(user.UserPassword.Matches("op"));
            // The count stays at 2 after this third add, so a name differing from an existing one
            // only in case is not added.
            AddUser("Operator", "x", "x");
            Assert.AreEqual(2, Session.UserCount);
            // Set 2 is denied analog write before the user is tied to it.
            _device.Node.NodeManager.GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2).SetFunction(Write, false);

            UserRolesForm roles = new UserRolesForm(_app);
            DataGridView grid = Get<DataGridView>(roles, "_deviceGrid");
            // Row 0 is the test device; choosing "Set 2" in column 1 and applying ties the user to
            // that set for the device.
            grid.Rows[0].Cells[1].Value = "Set 2";
            Click(roles, "_applyButton_Click");
            Assert.AreEqual(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2, user.GetAuthenticatedRoleIndex(TestDevice.Address));

            Session.CurrentUser = user;
            // The user now gets set 2's rights: the denied write is refused, the status read
            // allowed, and the administrator is unaffected.
            Assert.IsFalse(_device.Node.NodeManager.IsDoable(Write));
            Assert.IsTrue(_device.Node.NodeManager.IsDoable(eNmPermissions.NmPermissionStatusRead));
            Session.CurrentUser = AccessControlManager.AdminUser;
            Assert.IsTrue(_device.Node.NodeManager.IsDoable(Write));
        }

        [Test]
        public void AUserCanBeGivenANewPasswordAndRemoved()
        {
            SAUser user = AddUser("operator", "op", "op");
            UserManagementForm page = new UserManagementForm(_app);
            ListBox users = Get<ListBox>(page, "_users");
            users.SelectedItem = "operator";
            Get<TextBox>(page, "_password").Text = "new";
            Get<TextBox>(page, "_verifyPassword").Text = "new";
            // The new password replaces the old one on the same user object.
            Click(page, "_changePasswordButton_Click");
            Assert.IsTrue(user.UserPassword.Matches("new"));

            // Remove acts on the user still selected, and the list drops that entry.
            Click(page, "_removeButton_Click");
            Assert.IsNull(Session.FindUser("operator"));
            Assert.AreEqual(1, users.Items.Count);
        }

        [Test]
        public void ASetsFunctionsAndDisablingGoToTheDevice()
        {
            ManageDeviceFunctionsControl page = new ManageDeviceFunctionsControl();
            page.ISimpleApp = _app;
            SimpleRoleGrid grid = Get<SimpleRoleGrid>(page, "_devFunctionGrid");
            // Row 2 is Analog Write, so the clicked cell toggles that function. The checks after
            // applying show that column 2 belongs to set 2.
            Assert.AreEqual("Analog Write", grid.DeviceFunctions[2].FunctionName);
            // The page is hosted in a shown form so the grid click is handled as it would be on
            // screen.
            Form form = ControlHost.Show(page);
            ClickCell(Get<DataGridView>(grid, "_grid").Rows[2].Cells[2]);
            // The click enables Apply, so the page tracks changes not yet applied.
            Assert.IsTrue(Get<Button>(page, "applyButton").Enabled);
            Get<CheckBox>(page, "cbDisableRole3").Checked = true;
            // Applying writes both the grid change and the disable box for set 3 into the device's
            // sets.
            Click(page, "clickApply");
            form.Close();

            NodeManager nm = _device.Node.NodeManager;
            Assert.IsFalse(nm.GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2).IsAllowed(Write));
            Assert.IsTrue(nm.GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1).IsAllowed(Write));
            Assert.IsFalse(nm.GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3).Enabled);
            Assert.IsTrue(_app.IsDirty);
        }

        [Test]
        public void ASetsNameAndPasswordGoToTheDevice()
        {
            ManageDevicePasswordsForm page = new ManageDevicePasswordsForm(_app);
            // One name box and one password box per set, in set order, so index 1 is set 2.
            TextBox[] names = Get<TextBox[]>(page, "_names");
            TextBox[] passwords = Get<TextBox[]>(page, "_passwords");
            names[1].Text = "Engineers";
            passwords[1].Text = "eng";
            Click(page, "_applyButton_Click");

            DeviceRole set2 = _device.Node.NodeManager.GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2);
            Assert.AreEqual("Engineers", set2.RoleName);
            Assert.IsTrue(set2.RolePassword.Matches("eng"));
            // The node manager also reports set 2's name as UserNameB.
            Assert.AreEqual("Engineers", _device.Node.NodeManager.UserNameB);
        }
    }
}
