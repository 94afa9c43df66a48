/*
 * Lists the current session's users by name and lets the selected user's password be changed or
 * the user removed. Both actions work straight on the session's SAUser objects and then call
 * SetDirty; the Apply button is hidden. The controls are built in the constructor instead of an
 * InitializeComponent. The buttons are enabled only after a user is selected, and the rules for
 * which users may be changed are applied in the selection handler.
 */
using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Edit Users": the users of the venue; a user's password can be changed (typed twice,
    /// not empty, no spaces) and a user removed. The administrator's password is changed on the
    /// administrator page, and the administrator and the current user stay.
    /// </summary>
    public class UserManagementForm : AccessControlPage
    {
        private ListBox _users;
        private TextBox _password;
        private TextBox _verifyPassword;
        private Button _changePasswordButton;
        private Button _removeButton;
        private Label _message;

        public UserManagementForm(ISimpleApplication iApp)
            : base("Users: Edit Users", iApp)
        {
            _users = new ListBox();
            _users.Location = new System.Drawing.Point(36, 44);
            _users.Size = new System.Drawing.Size(200, 250);
            _users.SelectedIndexChanged += new EventHandler(_users_SelectedIndexChanged);
            _password = new TextBox();
            _verifyPassword = new TextBox();
            TextBox[] boxes = { _password, _verifyPassword };
            string[] captions = { "New Password:", "Verify Password:" };
            // Each pass places one label and its box; rows are 46 pixels apart, so pass 0 is at y
            // 47 and 63 and pass 1 is at y 93 and 109.
            for (int i = 0; i < 2; i++)
            {
                Label caption = new Label();
                caption.Location = new System.Drawing.Point(250, 47 + i * 46);
                caption.Size = new System.Drawing.Size(110, 13);
                caption.Text = captions[i];
                boxes[i].Location = new System.Drawing.Point(250, 63 + i * 46);
                boxes[i].Size = new System.Drawing.Size(180, 20);
                boxes[i].UseSystemPasswordChar = true;
                Controls.Add(caption);
                Controls.Add(boxes[i]);
            }
            _message = new Label();
            _message.Location = new System.Drawing.Point(36, 310);
            _message.Size = new System.Drawing.Size(400, 30);
            Controls.Add(_users);
            Controls.Add(_message);
            _changePasswordButton = NewButton("Change Password", 250, 140);
            _changePasswordButton.Click += new EventHandler(_changePasswordButton_Click);
            _removeButton = NewButton("Remove User", 250, 180);
            _removeButton.Click += new EventHandler(_removeButton_Click);
            _applyButton.Visible = false;
            // FillUsers disables both buttons, so it has to run after they have been created;
            // called earlier it would hit null fields.
            FillUsers();
        }

        private void FillUsers()
        {
            // Clearing the list also clears the selection, so both buttons stay off until a user
            // is picked again.
            _users.Items.Clear();
            foreach (SAUser user in CheckPoint.CurrentSession.UserList)
            {
                _users.Items.Add(user.UserName);
            }
            _changePasswordButton.Enabled = false;
            _removeButton.Enabled = false;
        }

        private SAUser SelectedUser
        {
            // Looks the user up by the selected name on every access instead of keeping the
            // object.
            get { return CheckPoint.CurrentSession.FindUser((string)_users.SelectedItem); }
        }

        private void _users_SelectedIndexChanged(object sender, EventArgs e)
        {
            SAUser user = SelectedUser;
            // The administrator is never editable here, and the logged-in user (compared by
            // reference) can have the password changed but cannot be removed.
            bool editable = user != null && !user.IsAdministrator;
            _changePasswordButton.Enabled = editable;
            _removeButton.Enabled = editable && user != CheckPoint.CurrentSession.CurrentUser;
            _message.Text = string.Empty;
        }

        private void _changePasswordButton_Click(object sender, EventArgs e)
        {
            // CheckPassword returns an empty string for an accepted password and a message
            // otherwise, and that message is shown.
            _message.Text = AddUserForm.CheckPassword(_password.Text, _verifyPassword.Text);
            if (_message.Text.Length == 0)
            {
                // The new password object replaces the user's old one on the session's user
                // object.
                SelectedUser.UserPassword = new MD5HashPassword(_password.Text);
                _message.Text = string.Format("Password of {0} changed.", SelectedUser.UserName);
                SetDirty();
            }
            // Both fields are cleared whether or not the password was accepted.
            _password.Clear();
            _verifyPassword.Clear();
        }

        private void _removeButton_Click(object sender, EventArgs e)
        {
            // The name is read first, because after the removal FillUsers clears the list and
            // SelectedUser no longer finds the user.
            string name = SelectedUser.UserName;
            // When RemoveUser returns false, the list, the message and the dirty state are left
            // unchanged.
            if (CheckPoint.CurrentSession.RemoveUser(SelectedUser))
            {
                FillUsers();
                _message.Text = string.Format("User {0} removed.", name);
                SetDirty();
            }
        }
    }
}
