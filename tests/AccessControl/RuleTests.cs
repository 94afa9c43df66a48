/*
 * Checks the rules access control enforces: the checks of the password entry control, per-device
 * permission checks for the logged-in user, and the text form of a parameter's access-rights bits.
 * Password tests fill the control's numbered text boxes and read its verdict. Permission tests log
 * a user in with one of the device's sets through the base class, then ask the device's node
 * manager whether a function is doable. The bit test needs no venue, so it does not derive from
 * the base fixture.
 */
using System.Windows.Forms;
using NUnit.Framework;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Components.AccessControl;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.AccessControl
{
    [TestFixture]
    public class PasswordRuleTests : AccessControlTests
    {
        /// <summary>
        /// Fills _textBox1, _textBox2 and so on in order. By default the entries are new and
        /// verify; in change mode they are original, new and verify.
        /// </summary>
        private static bool Enter(EnterPasswordControl control, params string[] entries)
        {
            for (int i = 0; i < entries.Length; i++)
            {
                Get<TextBox>(control, "_textBox" + (i + 1)).Text = entries[i];
            }
            // Validation runs once every box is filled, and its verdict is read back straight
            // after.
            control.ValidatePasswords();
            return control.PasswordValidated;
        }

        [Test]
        public void ANewAdminPasswordMustBeGivenTwiceWithoutSpaces()
        {
            EnterPasswordControl control = new EnterPasswordControl();
            Label error = Get<Label>(control, "_errLabel");

            // Each failure leaves its message in the error label; two empty entries report the
            // verify box.
            Assert.IsFalse(Enter(control, "", ""));
            Assert.AreEqual("Verify password can not be empty.", error.Text);
            Assert.IsFalse(Enter(control, "my pass", "my pass"));
            Assert.AreEqual("Password can not contain a space.", error.Text);
            Assert.IsFalse(Enter(control, "secret", "secrets"));
            StringAssert.Contains("do not match", error.Text);

            Assert.IsTrue(Enter(control, "secret", "secret"));
            Assert.AreEqual("secret", control.NewAdminPassword);
            // A valid pair also clears the message left by the earlier failure.
            Assert.AreEqual("", error.Text);
        }

        [Test]
        public void TheOriginalPasswordIsCheckedOnlyWhileAccessControlIsOn()
        {
            EnterPasswordControl control = new EnterPasswordControl();
            control.Init(EnterPasswordControl.PasswordMode.ChangePassword);
            // While access control is off, the original password is not compared, so any text
            // passes.
            Assert.IsTrue(Enter(control, "anything", "new", "new"));

            AccessControlManager.Activiate(MD5HashPassword.hashPassword(AdminPassword));
            Assert.IsFalse(Enter(control, "wrong", "new", "new"));
            // Once access control is on, an empty original fails just like a wrong one.
            Assert.IsFalse(Enter(control, "", "new", "new"));
            Assert.IsTrue(Enter(control, AdminPassword, "new", "new"));
        }
    }

    [TestFixture]
    public class PermissionCheckTests : AccessControlTests
    {
        /// <summary>
        /// One function a set is made to deny, and one it keeps.
        /// </summary>
        private const eNmPermissions Write = eNmPermissions.NmPermissionAnalogWrite;
        private const eNmPermissions Read = eNmPermissions.NmPermissionSyncRead;

        private static bool May(eNmPermissions function)
        {
            // Looks the node up again by the test device's address on every check.
            return _deviceNode().NodeManager.IsDoable(function);
        }

        private static Node _deviceNode()
        {
            return NodeCollectionManager.Instance.GetNodeByAddress(TestDevice.Address);
        }

        [Test]
        public void EverythingIsAllowedWhileAccessControlIsOffOrTheDeviceIsNotUnderIt()
        {
            // A user with no password and no set may still write while access control is off.
            SAUser user = new SAUser("operator", null);
            Session.AddUser(user);
            Session.CurrentUser = user;
            Assert.IsTrue(May(Write));
            Assert.IsTrue(AccessControlManager.HasAccess(TestDevice.Address));

            // Logged in without a set, the user would be kept off the device, as the next test
            // shows. Clearing the device's admin password takes the device out of access control,
            // so writing is allowed again.
            LogInUserWithSet(AccessControlInfo.RoleIndex.None);
            _device.Node.NodeManager.AdminPassword = null;
            Assert.IsTrue(May(Write));
        }

        [Test]
        public void AUserWithoutASetIsKeptOffTheDeviceAndTheAdministratorIsNot()
        {
            LogInUserWithSet(AccessControlInfo.RoleIndex.None);
            Assert.IsFalse(AccessControlManager.HasAccess(TestDevice.Address));
            // The device counts as locked for this user, and even reading is refused.
            Assert.IsTrue(NodeCollectionManager.Instance.IsDeviceLocked(TestDevice.Address));
            Assert.IsFalse(May(Read));

            Session.CurrentUser = AccessControlManager.AdminUser;
            Assert.IsFalse(NodeCollectionManager.Instance.IsDeviceLocked(TestDevice.Address));
            Assert.IsTrue(May(Write));
        }

        [Test]
        public void ASetAllowsItsFunctionsAndNothingOnceDisabled()
        {
            DeviceRole set2 = _device.Node.NodeManager.GetDeviceRole(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2);
            // Only analog write is denied to set 2; its other functions stay allowed.
            set2.SetFunction(Write, false);
            LogInUserWithSet(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2);
            Assert.IsTrue(May(Read));
            Assert.IsFalse(May(Write));

            // A disabled set grants nothing, not even the read it allowed, and the user loses
            // access to the device.
            set2.Enabled = false;
            Assert.IsFalse(May(Read));
            Assert.IsFalse(AccessControlManager.HasAccess(TestDevice.Address));
        }

        [Test]
        public void PanelsAndProgramFunctionsFollowTheUser()
        {
            SAUser user = LogInUserWithSet(AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1);
            // Denying access on panel-1 and modify on panel-2 leaves panel-2 reachable but not
            // editable, and functions never denied, such as VenueMgtAdd, stay allowed.
            user.SetCustomPanelAccess("panel-1", false);
            user.SetCustomPanelModify("panel-2", false);
            user.SetGuiFunction(GuiFunctionIndexes.InsertMenu, false);
            Assert.IsFalse(CheckPoint.IsAllowedCustomPanelAccess("panel-1"));
            Assert.IsTrue(CheckPoint.IsAllowedCustomPanelAccess("panel-2"));
            Assert.IsFalse(CheckPoint.IsAllowedCustomPanelModify("panel-2"));
            Assert.IsFalse(CheckPoint.IsAllowedGuiFunction(GuiFunctionIndexes.InsertMenu));
            Assert.IsTrue(CheckPoint.IsAllowedGuiFunction(GuiFunctionIndexes.VenueMgtAdd));

            // Turning access control off lifts the same user's denials.
            AccessControlManager.Deactivate();
            Assert.IsTrue(CheckPoint.IsAllowedCustomPanelAccess("panel-1"));
            Assert.IsTrue(CheckPoint.IsAllowedGuiFunction(GuiFunctionIndexes.InsertMenu));
        }
    }

    [TestFixture]
    public class AccessRightsBitsTests
    {
        [Test]
        public void LowBitsDenyReadingAndHighBitsDenyWritingPerSet()
        {
            // A new state variable's rights format as read and write for all four sets.
            Assert.AreEqual("1:RW 2:RW 3:RW 4:RW", AccessControlInfo.AccessRightsToString(new StateVariable(1).AccessRights));
            // 0x20 is bit 5 alone. The high four bits deny writing to sets 1 to 4, so bit 5 takes
            // write from set 2.
            Assert.AreEqual("1:RW 2:R- 3:RW 4:RW", AccessControlInfo.AccessRightsToString(0x20));
            // 0x19 sets bits 0, 3 and 4. Bits 0 and 3 deny reading to sets 1 and 4, and bit 4
            // denies writing to set 1, which gives 1:-- and 4:-W.
            Assert.AreEqual("1:-- 2:RW 3:RW 4:-W", AccessControlInfo.AccessRightsToString(0x19));
            // CanWrite numbers sets from 1, matching the numbers in the string.
            Assert.IsFalse(AccessControlInfo.CanWrite(0x20, 2));
            Assert.IsTrue(AccessControlInfo.CanWrite(0x20, 1));
        }
    }
}
