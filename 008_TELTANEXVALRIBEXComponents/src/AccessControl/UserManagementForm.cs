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
    public class UserManagementForm : UserControl
    {
        private ISimpleApplication _iSimpleApp;
        private Label label9;
        private ListBox _users;
        private TextBox _password;
        private TextBox _verifyPassword;
        private Button _changePasswordButton;
        private Button _removeButton;
        private Label _message;

        public UserManagementForm(ISimpleApplication iApp)
        {
            InitializeComponent();
            _iSimpleApp = iApp;
            FillUsers();
        }

        private void FillUsers()
        {
            _users.Items.Clear();
            foreach (SAUser user in CheckPoint.CurrentSession.UserList)
            {
                _users.Items.Add(user.UserName);
            }
        }

        private SAUser SelectedUser
        {
            get { return (_users.SelectedItem != null) ? CheckPoint.CurrentSession.FindUser((string)_users.SelectedItem) : null; }
        }

        private void _users_SelectedIndexChanged(object sender, EventArgs e)
        {
            SAUser user = SelectedUser;
            bool editable = user != null && !user.IsAdministrator;
            _changePasswordButton.Enabled = editable;
            _removeButton.Enabled = editable && user != CheckPoint.CurrentSession.CurrentUser;
            _message.Text = string.Empty;
        }

        private void _changePasswordButton_Click(object sender, EventArgs e)
        {
            if (_password.Text.Length == 0)
                _message.Text = "Password can not be empty.";
            else if (_password.Text.Contains(" "))
                _message.Text = "Password can not contain a space.";
            else if (_password.Text != _verifyPassword.Text)
                _message.Text = "The password and the verify password do not match.";
            else
            {
                SelectedUser.UserPassword = new MD5HashPassword(_password.Text);
                _message.Text = string.Format("Password of {0} changed.", SelectedUser.UserName);
                SetDirty();
            }
            _password.Clear();
            _verifyPassword.Clear();
        }

        private void _removeButton_Click(object sender, EventArgs e)
        {
            string name = SelectedUser.UserName;
            if (CheckPoint.CurrentSession.RemoveUser(SelectedUser))
            {
                FillUsers();
                _message.Text = string.Format("User {0} removed.", name);
                SetDirty();
            }
        }

        private void SetDirty()
        {
            if (_iSimpleApp != null)
            {
                _iSimpleApp.IsDirty = true;
            }
        }

        private void InitializeComponent()
        {
            this.label9 = new System.Windows.Forms.Label();
            this._users = new System.Windows.Forms.ListBox();
            this._password = new System.Windows.Forms.TextBox();
            this._verifyPassword = new System.Windows.Forms.TextBox();
            this._changePasswordButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._message = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Text = "Users: Edit Users";
            this._users.Location = new System.Drawing.Point(36, 44);
            this._users.Name = "_users";
            this._users.Size = new System.Drawing.Size(200, 250);
            this._users.SelectedIndexChanged += new System.EventHandler(this._users_SelectedIndexChanged);
            string[] captions = { "New Password:", "Verify Password:" };
            TextBox[] boxes = { this._password, this._verifyPassword };
            for (int i = 0; i < 2; i++)
            {
                Label caption = new System.Windows.Forms.Label();
                caption.Location = new System.Drawing.Point(250, 47 + i * 46);
                caption.Size = new System.Drawing.Size(110, 13);
                caption.Text = captions[i];
                boxes[i].Location = new System.Drawing.Point(250, 63 + i * 46);
                boxes[i].Size = new System.Drawing.Size(180, 20);
                boxes[i].UseSystemPasswordChar = true;
                this.Controls.Add(caption);
                this.Controls.Add(boxes[i]);
            }
            this._changePasswordButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._changePasswordButton.Enabled = false;
            this._changePasswordButton.Location = new System.Drawing.Point(250, 140);
            this._changePasswordButton.Name = "_changePasswordButton";
            this._changePasswordButton.Size = new System.Drawing.Size(120, 23);
            this._changePasswordButton.Text = "Change Password";
            this._changePasswordButton.UseVisualStyleBackColor = false;
            this._changePasswordButton.Click += new System.EventHandler(this._changePasswordButton_Click);
            this._removeButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._removeButton.Enabled = false;
            this._removeButton.Location = new System.Drawing.Point(250, 180);
            this._removeButton.Name = "_removeButton";
            this._removeButton.Size = new System.Drawing.Size(120, 23);
            this._removeButton.Text = "Remove User";
            this._removeButton.UseVisualStyleBackColor = false;
            this._removeButton.Click += new System.EventHandler(this._removeButton_Click);
            this._message.Location = new System.Drawing.Point(36, 310);
            this._message.Name = "_message";
            this._message.Size = new System.Drawing.Size(400, 30);
            this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.Controls.Add(this.label9);
            this.Controls.Add(this._users);
            this.Controls.Add(this._changePasswordButton);
            this.Controls.Add(this._removeButton);
            this.Controls.Add(this._message);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "UserManagementForm";
            this.Size = new System.Drawing.Size(534, 484);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
