/*
 * Page that adds one user to the current session. The Add button takes the trimmed name and both
 * password entries and runs CheckPassword. A missing or taken name then replaces any password
 * error. On success it adds an SAUser holding an MD5HashPassword of the password and calls
 * SetDirty. Apply is hidden, so Add is the page's only action.
 */
using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Add Users": a new user with a name no other user has and a password typed twice (not
    /// empty, no spaces). The user has no permission set on any device until one is assigned.
    /// </summary>
    public class AddUserForm : AccessControlPage
    {
        private TextBox _userName;
        private TextBox _password;
        private TextBox _verifyPassword;
        private Label _message;

        public AddUserForm(ISimpleApplication iApp)
            : base("Users: Add Users", iApp)
        {
            _userName = AddEntry("User Name:", 48, false);
            _password = AddEntry("Password:", 78, true);
            _verifyPassword = AddEntry("Verify Password:", 108, true);
            _message = new Label();
            _message.Location = new System.Drawing.Point(36, 176);
            _message.Size = new System.Drawing.Size(400, 30);
            Controls.Add(_message);
            NewButton("Add", 150, 140).Click += new EventHandler(_addButton_Click);
            _applyButton.Visible = false;
        }

        /// <summary>
        /// Places a caption and a text box on row y. The label sits 3 pixels lower so its text
        /// lines up with the box, and hidden masks the typed characters.
        /// </summary>
        private TextBox AddEntry(string caption, int y, bool hidden)
        {
            Label label = new Label();
            label.Location = new System.Drawing.Point(36, y + 3);
            label.Size = new System.Drawing.Size(110, 13);
            label.Text = caption;
            TextBox box = new TextBox();
            box.Location = new System.Drawing.Point(150, y);
            box.Size = new System.Drawing.Size(180, 20);
            box.UseSystemPasswordChar = hidden;
            Controls.Add(label);
            Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Why a password typed twice cannot be taken, or "".
        /// </summary>
        internal static string CheckPassword(string password, string verifyPassword)
        {
            // Checks run in order and the first failure wins, so "a b" typed twice reports the
            // space rather than a match.
            if (password.Length == 0)
                return "Password can not be empty.";
            if (password.Contains(" "))
                return "Password can not contain a space.";
            if (password != verifyPassword)
                return "The password and the verify password do not match.";
            return string.Empty;
        }

        private void _addButton_Click(object sender, EventArgs e)
        {
            // Trimming means " ann " is checked and stored as "ann", and a name of only spaces
            // counts as empty.
            string name = _userName.Text.Trim();
            string password = _password.Text;
            string error = CheckPassword(password, _verifyPassword.Text);
            if (name.Length == 0)
                error = "Enter a user name.";
            else if (CheckPoint.CurrentSession.FindUser(name) != null)
                error = "A user with this name already exists.";
            // Both password boxes are cleared whatever the outcome, so a refused entry must be
            // typed again in full while the name stays for correction.
            _password.Clear();
            _verifyPassword.Clear();
            if (error.Length > 0)
            {
                _message.Text = error;
                return;
            }
            CheckPoint.CurrentSession.AddUser(new SAUser(name, new MD5HashPassword(password)));
            SetDirty();
            // The name is cleared only after a successful add.
            _userName.Clear();
            _message.Text = string.Format("User {0} added.", name);
        }
    }
}
