/*
 * Drives the access-control management window through its explorer bar, checking which page each
 * item shows and what applying a page changes. Every test starts from the venue the set-up builds:
 * a custom panel, a master panel holding the test device's node, and a second user. Open shows the
 * window, and private controls are found by name through Get. ClickItem raises a link's click
 * handler, and Page reads the control held in the form panel, so page checks follow an Open or a
 * ClickItem. Tear-down closes the window, clears both panel registries and turns auto logout off
 * so the next test starts empty.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Components.AccessControl;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.AccessControl
{
    /// <summary>
    /// The access-control window and the pages its explorer bar opens, in a venue with a custom
    /// panel, a master panel and a second user.
    /// </summary>
    [TestFixture]
    public class ManagementWindowTests : AccessControlTests
    {
        /// <summary>
        /// Set by Open and closed in tear-down; null until a test opens the window.
        /// </summary>
        private AccessControlManagementForm _window;
        private SAUser _operator;
        /// <summary>
        /// Ids read back from the registries after adding the panels, so rights are checked against
        /// the ids the program assigned.
        /// </summary>
        private FormId _stage;
        private FormId _levels;

        [SetUp]
        public void AddPanelsAndUser()
        {
            // The panel is registered under its Name, so the id lookup by "Stage" below finds it.
            CustomControlPanel panel = new CustomControlPanel();
            panel.Name = "Stage";
            CustomPanelModel.Instance.AddPanel(panel.Name, panel, true);
            _stage = CustomPanelModel.Instance.GetCustomPanelFormId("Stage");
            // The master panel holds one node built from the test device's node, which ties its
            // rights to the device at TestDevice.Address.
            MasterControlPanelManager.Instance.AddPanel(new MasterControlPanelItem(typeof(MasterControlPanel).FullName, "", "Levels",
                new List<PanelNode> { new PanelNode(_device.Node.Name, _device.Node.ClassName, _device.Node.ClassID, TestDevice.Address) }));
            _levels = MasterControlPanelManager.Instance.GetFormId("Levels");
            // The non-admin user the startup-page and rights tests log in as.
            _operator = new SAUser("operator", new MD5HashPassword("op"));
            Session.AddUser(_operator);
        }

        [TearDown]
        public void CloseWindowAndPanels()
        {
            // A test may already have closed the window, so a disposed one is not closed again.
            if (_window != null && !_window.IsDisposed)
            {
                _window.Close();
            }
            // Both registries are singletons, so panels left here would appear in the next test's
            // grid and explorer bar.
            CustomPanelModel.Instance.ClearAll();
            MasterControlPanelManager.Instance.ClearAll();
            // Auto logout is a static setting that one test turns on, and resetting it keeps it
            // out of the other tests.
            AccessControlManager.AutoLogoutEnabled = false;
        }

        private void Open()
        {
            _window = new AccessControlManagementForm(_app);
            _window.Show();
            // Lets the shown window process pending messages, so its pages and labels are in place
            // before a test reads them.
            Application.DoEvents();
        }

        /// <summary>
        /// The texts of the group headers and items the explorer bar shows.
        /// </summary>
        private List<string> BarEntries()
        {
            List<string> entries = new List<string>();
            // Each child of the bar is a header or an item in display order, so the list can be
            // compared with an expected order.
            foreach (Control entry in Get<Control>(_window, "ultraExplorerBar1").Controls)
            {
                entries.Add(entry.Text);
            }
            return entries;
        }

        private void ClickItem(string text)
        {
            foreach (Control entry in Get<Control>(_window, "ultraExplorerBar1").Controls)
            {
                LinkLabel link = entry as LinkLabel;
                if (link != null && link.Text == text)
                {
                    // Raising OnLinkClicked with the link's first link runs the same handler as a
                    // mouse click.
                    ControlHost.Invoke(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
                    return;
                }
            }
            // Reached only when no link label carries the text, so a missing item fails here with
            // its name.
            Assert.Fail("no item " + text);
        }

        private T Page<T>() where T : Control
        {
            // The chosen page is the panel's first child. The Visible check catches a page swapped
            // in but hidden, and the cast throws if the page has another type.
            Control page = Get<Panel>(_window, "_formPanel").Controls[0];
            Assert.IsTrue(page.Visible);
            return (T)page;
        }

        private string Info
        {
            get { return Get<Label>(_window, "lInfo").Text; }
        }

        [Test]
        public void TheChosenPageIsShownWithTheStateInfoAndHelpAndANonAdminGetsOnlyTheStartupPage()
        {
            Open();
            Page<EnableAccessControlForm>();
            Assert.AreEqual("Access Control Disabled", Get<Label>(_window, "lACState").Text);
            // Switching access control on while the window is open updates the state label without
            // reopening the window.
            AccessControlManager.Activiate(MD5HashPassword.hashPassword(AdminPassword));
            Assert.AreEqual("Access Control Enabled", Get<Label>(_window, "lACState").Text);

            ClickItem("Edit Users");
            Page<UserManagementForm>();
            StringAssert.StartsWith("Update user passwords", Info);
            // The help page follows the page currently chosen.
            Assert.AreEqual("Show_&_Remove_Users.htm", Get<string>(_window, "HelpPageIndex"));
            _window.Close();

            // As the non-admin user, the reopened window offers only the Users header and its
            // startup item, and the user list holds only that user.
            Session.CurrentUser = _operator;
            Open();
            CollectionAssert.AreEqual(new[] { "Users", "Startup Custom Panel" }, BarEntries());
            ComboBox users = Get<ComboBox>(Page<UserStartupControlPanelsForm>(), "_userList");
            CollectionAssert.AreEqual(new[] { "operator" }, users.Items);
            StringAssert.Contains("Set Startup Custom Panel", Info);
        }

        [Test]
        public void AutoLogoutIsOfferedOnceAccessControlIsOnAndIsSetThere()
        {
            Open();
            ClickItem("Auto Logout");
            StringAssert.StartsWith("Access Control is currently disabled", Info);
            // While access control is off, the auto-logout page is present but hidden, and the
            // info label says why.
            Assert.IsFalse(Get<Panel>(_window, "_formPanel").Controls[0].Visible);

            AccessControlManager.Activiate(MD5HashPassword.hashPassword(AdminPassword));
            ClickItem("Auto Logout");
            AccessControlAutoLogoutForm page = Page<AccessControlAutoLogoutForm>();
            Get<CheckBox>(page, "_enableAutoLogout").Checked = true;
            Get<NumericUpDown>(page, "_minutes").Value = 15;
            Get<Button>(page, "_applyButton").PerformClick();
            Assert.IsTrue(AccessControlManager.AutoLogoutEnabled);
            Assert.AreEqual(15, AccessControlManager.AutoLogoutMinutes);
            // Applying also marks _app dirty.
            Assert.IsTrue(_app.IsDirty);
        }

        [Test]
        public void AUserIsGivenAccessAndModifyRightsOnCustomAndMasterPanels()
        {
            AccessControlManager.Activiate(MD5HashPassword.hashPassword(AdminPassword));
            Open();
            ClickItem("Custom Panel Access");
            DataGridView grid = Get<DataGridView>(Page<UserControlPanelsForm>(), "_panelGrid");
            // Custom panels come before master panels, one row each, with the name in column 0.
            Assert.AreEqual("Stage", grid.Rows[0].Cells[0].Value);
            Assert.AreEqual("Levels", grid.Rows[1].Cells[0].Value);
            // The checks below show what these two clicks do: the operator loses the right to
            // modify Stage and to activate Levels, and keeps access to Stage.
            ClickCell(grid.Rows[0].Cells[2]);
            ClickCell(grid.Rows[1].Cells[1]);
            Get<Button>(Page<UserControlPanelsForm>(), "_applyButton").PerformClick();
            Assert.IsTrue(_app.IsDirty);

            Session.CurrentUser = _operator;
            Assert.IsTrue(CheckPoint.IsAllowedCustomPanelAccess(_stage.ToString()));
            // RenamePanel returns false for a user without modify rights on the panel.
            Assert.IsFalse(CustomPanelModel.Instance.RenamePanel("Stage", "Main stage"));
            Assert.IsFalse(MasterControlPanelManager.Instance.IsAllowedToActivate(_levels));
            // The administrator can still activate the same panel, so the denial applies only to
            // the operator.
            Session.CurrentUser = AccessControlManager.AdminUser;
            Assert.IsTrue(MasterControlPanelManager.Instance.IsAllowedToActivate(_levels));
        }

        [Test]
        public void TheAdministratorSetsAUsersStartupPanelAndHome()
        {
            AccessControlManager.Activiate(MD5HashPassword.hashPassword(AdminPassword));
            Open();
            ClickItem("Startup Custom Panel");
            UserStartupControlPanelsForm page = Page<UserStartupControlPanelsForm>();
            Get<ComboBox>(page, "_userList").SelectedItem = "operator";
            Get<ComboBox>(page, "_panelList").SelectedItem = "Stage";
            Get<CheckBox>(page, "_homeIsStartupPanel").Checked = true;
            Get<Button>(page, "_applyButton").PerformClick();
            // The startup panel is stored as the string form of a FormId, so it is parsed back
            // before the comparison.
            Assert.AreEqual(_stage, FormId.FromString(_operator.StartupPanel));
            Assert.IsTrue(_operator.IsStartUpPanelHome);
        }
    }
}
