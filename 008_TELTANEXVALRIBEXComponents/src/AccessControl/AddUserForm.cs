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
    public class AddUserForm : UserControl
    {
        private ISimpleApplication _iSimpleApp;
        private Label label9;
        private TextBox _userName;
        private TextBox _password;
        private TextBox _verifyPassword;
        private Button _addButton;
        private Label _message;

        public AddUserForm(ISimpleApplication iApp)
        {
            InitializeComponent();
            _iSimpleApp = iApp;
        }

        /// <summary>
        /// Why the entries cannot make a user, or "" when they can.
        /// </summary>
        private string CheckEntries()
        {
            if (_userName.Text.Trim().Length == 0)
                return "Enter a user name.";
            if (CheckPoint.CurrentSession.FindUser(_userName.Text.Trim()) != null)
                return "A user with this name already exists.";
            if (_password.Text.Length == 0)
                return "Password can not be empty.";
            if (_password.Text.Contains(" "))
                return "Password can not contain a space.";
            if (_password.Text != _verifyPassword.Text)
                return "The password and the verify password do not match.";
            return string.Empty;
        }

        private void _addButton_Click(object sender, EventArgs e)
        {
            string error = CheckEntries();
            if (error.Length > 0)
            {
                _message.Text = error;
                return;
            }
            string name = _userName.Text.Trim();
            CheckPoint.CurrentSession.AddUser(new SAUser(name, new MD5HashPassword(_password.Text)));
            if (_iSimpleApp != null)
            {
                _iSimpleApp.IsDirty = true;
            }
            _userName.Clear();
            _password.Clear();
            _verifyPassword.Clear();
            _message.Text = string.Format("User {0} added.", name);
        }

        private void InitializeComponent()
        {
            this.label9 = new System.Windows.Forms.Label();
            this._userName = new System.Windows.Forms.TextBox();
            this._password = new System.Windows.Forms.TextBox();
            this._verifyPassword = new System.Windows.Forms.TextBox();
            this._addButton = new System.Windows.Forms.Button();
            this._message = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Text = "Users: Add Users";
            string[] captions = { "User Name:", "Password:", "Verify Password:" };
            TextBox[] boxes = { this._userName, this._password, this._verifyPassword };
            for (int i = 0; i < 3; i++)
            {
                Label caption = new System.Windows.Forms.Label();
                caption.Location = new System.Drawing.Point(36, 51 + i * 30);
                caption.Size = new System.Drawing.Size(110, 13);
                caption.Text = captions[i];
                boxes[i].Location = new System.Drawing.Point(150, 48 + i * 30);
                boxes[i].Size = new System.Drawing.Size(180, 20);
                boxes[i].TabIndex = i;
                boxes[i].UseSystemPasswordChar = i > 0;
                this.Controls.Add(caption);
                this.Controls.Add(boxes[i]);
            }
            this._userName.Name = "_userName";
            this._password.Name = "_password";
            this._verifyPassword.Name = "_verifyPassword";
            this._addButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._addButton.Location = new System.Drawing.Point(150, 140);
            this._addButton.Name = "_addButton";
            this._addButton.Size = new System.Drawing.Size(88, 23);
            this._addButton.TabIndex = 3;
            this._addButton.Text = "Add";
            this._addButton.UseVisualStyleBackColor = false;
            this._addButton.Click += new System.EventHandler(this._addButton_Click);
            this._message.Location = new System.Drawing.Point(36, 176);
            this._message.Name = "_message";
            this._message.Size = new System.Drawing.Size(400, 30);
            this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.Controls.Add(this.label9);
            this.Controls.Add(this._addButton);
            this.Controls.Add(this._message);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "AddUserForm";
            this.Size = new System.Drawing.Size(534, 484);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
