/*
 * Drives the administrator page through its click handlers while ModalScript answers the password
 * dialogs and message boxes it opens. Each test then checks the result on CheckPoint, the
 * application's dirty flag and the admin password hash on the test device's node manager.
 * TypePasswords builds the step that fills a password dialog and presses OK. Each test builds a
 * fresh EnableAccessControlForm over the fixture's _app and _device.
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
    /// The administrator page: access control on and off with the admin password, a new admin
    /// password, and devices added to the venue later put under access control.
    /// </summary>
    [TestFixture]
    public class AdministratorSetupTests : AccessControlTests
    {
        /// <summary>
        /// Entries go into _textBox1, _textBox2 and so on, in the order given, so two entries fill
        /// the first two boxes, such as a password and its confirmation.
        /// </summary>
        private static ModalScript.Step TypePasswords(params string[] entries)
        {
            return ModalScript.On<EnterPasswordDialog>(delegate(EnterPasswordDialog dialog)
            {
                EnterPasswordControl control = Get<EnterPasswordControl>(dialog, "_passwordControl");
                for (int i = 0; i < entries.Length; i++)
                {
                    Get<TextBox>(control, "_textBox" + (i + 1)).Text = entries[i];
                }
                Get<Button>(dialog, "_okButton").PerformClick();
            });
        }

        [Test]
        public void AccessControlGoesOnWithAPasswordAndOffOnlyWithIt()
        {
            EnableAccessControlForm page = new EnableAccessControlForm(_app);
            List<string> messages = new List<string>();
            // Turning access control on asks for the password twice. Any message box is answered
            // and its text is kept in messages.
            using (new ModalScript(TypePasswords(AdminPassword, AdminPassword), ModalScript.AnswerMessage(messages)))
            {
                Click(page, "EnableAccessControl_Click");
            }
            Assert.IsTrue(CheckPoint.IsAccessControlEnabled());
            Assert.IsTrue(_app.IsDirty);
            // The device holds the MD5 hash of the password, so the test compares hashes rather
            // than text.
            Assert.IsTrue(MD5HashPassword.SameHash(MD5HashPassword.hashPassword(AdminPassword), _device.Node.NodeManager.AdminPassword));
            Assert.IsTrue(CheckPoint.CheckAgainstAdminPassword(AdminPassword));

            messages.Clear();
            // The steps meet the modals in the order given: the wrong password, then the error
            // box, then the password dialog shown again, which is closed so the handler gives up.
            using (new ModalScript(TypePasswords("wrong"), ModalScript.AnswerMessage(messages),
                ModalScript.On<EnterPasswordDialog>(delegate(EnterPasswordDialog dialog) { dialog.Close(); })))
            {
                Click(page, "DisableAccessControl_Click");
            }
            // A failed password leaves access control on.
            Assert.IsTrue(CheckPoint.IsAccessControlEnabled());
            Assert.Contains("Incorrect admin password. Access denied.", messages);

            using (new ModalScript(TypePasswords(AdminPassword)))
            {
                Click(page, "DisableAccessControl_Click");
            }
            Assert.IsFalse(CheckPoint.IsAccessControlEnabled());
            // Turning access control off also clears the admin password hash stored on the device.
            Assert.IsTrue(MD5HashPassword.IsEmpty(_device.Node.NodeManager.AdminPassword));
        }

        [Test]
        public void TheAdminPasswordChangesOnEveryDevice()
        {
            // Activiate turns access control on directly, without the page, so the test starts
            // with the current password already in place.
            AccessControlManager.Activiate(MD5HashPassword.hashPassword(AdminPassword));
            EnableAccessControlForm page = new EnableAccessControlForm(_app);
            // The current password comes first, then the new one and its confirmation.
            using (new ModalScript(TypePasswords(AdminPassword, "newer", "newer")))
            {
                Click(page, "_changeAdminPasswordButton_Click");
            }
            Assert.IsTrue(CheckPoint.CheckAgainstAdminPassword("newer"));
            Assert.IsTrue(MD5HashPassword.SameHash(MD5HashPassword.hashPassword("newer"), _device.Node.NodeManager.AdminPassword));
        }

        [Test]
        public void ADeviceAddedLaterIsPutUnderAccessControlForEveryUser()
        {
            AccessControlManager.Activiate(MD5HashPassword.hashPassword(AdminPassword));
            SAUser user = new SAUser("operator", null);
            Session.AddUser(user);
            // With no admin password on it, the device counts as not under access control, so the
            // page lists it in devicesNotAC when it is built.
            _device.Node.NodeManager.AdminPassword = null;
            EnableAccessControlForm page = new EnableAccessControlForm(_app);
            ListView notControlled = Get<ListView>(page, "devicesNotAC");
            Assert.AreEqual(1, notControlled.Items.Count);
            Assert.AreEqual(TestDevice.Address.ToString(), notControlled.Items[0].Text);

            // Adding the listed devices empties the list, gives the device an admin password hash
            // again and gives the existing user the admin role on it.
            Click(page, "bAddNonACDevices_Click");
            Assert.AreEqual(0, notControlled.Items.Count);
            Assert.IsFalse(MD5HashPassword.IsEmpty(_device.Node.NodeManager.AdminPassword));
            Assert.AreEqual(AccessControlInfo.RoleIndex.AdminRole, user.GetAuthenticatedRoleIndex(TestDevice.Address));
        }
    }
}
