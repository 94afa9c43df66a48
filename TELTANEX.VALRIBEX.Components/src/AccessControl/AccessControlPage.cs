using System;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Base of the pages the access-control window shows: its colours and size, a heading, and an
    /// Apply button that is enabled by a change and takes it (Apply), marking the venue changed.
    /// </summary>
    public class AccessControlPage : UserControl
    {
        protected ISimpleApplication _iSimpleApp;
        protected Label _heading;
        protected Button _applyButton;

        protected AccessControlPage(string heading, ISimpleApplication iApp)
        {
            _iSimpleApp = iApp;
            _heading = new Label();
            _heading.AutoSize = true;
            _heading.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            _heading.Location = new Point(12, 10);
            _heading.Text = heading;
            _applyButton = NewButton("Apply", 36, 410);
            _applyButton.Name = "_applyButton";
            _applyButton.Enabled = false;
            _applyButton.Click += new EventHandler(_applyButton_Click);
            BackColor = Color.FromArgb(83, 83, 83);
            ForeColor = Color.WhiteSmoke;
            Size = new Size(534, 484);
            Controls.Add(_heading);
            Controls.Add(_applyButton);
        }

        /// <summary>
        /// A button in the pages' style.
        /// </summary>
        protected Button NewButton(string text, int x, int y)
        {
            Button button = new Button();
            button.BackColor = Color.FromArgb(112, 112, 112);
            button.Location = new Point(x, y);
            button.Size = new Size(120, 23);
            button.Text = text;
            button.UseVisualStyleBackColor = false;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Enables Apply after a change.
        /// </summary>
        protected virtual void Setting_Changed(object sender, EventArgs e)
        {
            _applyButton.Enabled = true;
        }

        protected void _applyButton_Click(object sender, EventArgs e)
        {
            Apply();
            SetDirty();
            _applyButton.Enabled = false;
        }

        /// <summary>
        /// Takes the page's changes.
        /// </summary>
        protected virtual void Apply()
        {
        }

        protected void SetDirty()
        {
            if (_iSimpleApp != null)
            {
                _iSimpleApp.IsDirty = true;
            }
        }
    }

    /// <summary>
    /// A page that edits one user at a time, chosen from a list (ListsUser says who is in it).
    /// </summary>
    public abstract class UserPage : AccessControlPage
    {
        protected ComboBox _userList;

        protected UserPage(string heading, ISimpleApplication iApp)
            : base(heading, iApp)
        {
            _userList = new ComboBox();
            _userList.DropDownStyle = ComboBoxStyle.DropDownList;
            _userList.Location = new Point(36, 44);
            _userList.Name = "_userList";
            _userList.Size = new Size(248, 21);
            _userList.SelectedIndexChanged += delegate
            {
                ShowUser(SelectedUser);
                _applyButton.Enabled = false;
            };
            Controls.Add(_userList);
        }

        /// <summary>
        /// Lists the users and shows the first; the page calls it once its controls are built.
        /// </summary>
        protected void FillUsers()
        {
            foreach (SAUser user in CheckPoint.CurrentSession.UserList)
            {
                if (ListsUser(user))
                {
                    _userList.Items.Add(user.UserName);
                }
            }
            if (_userList.Items.Count > 0)
            {
                _userList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Whether the user is in the list; every user but the administrator here.
        /// </summary>
        protected virtual bool ListsUser(SAUser user)
        {
            return !user.IsAdministrator;
        }

        protected SAUser SelectedUser
        {
            get { return CheckPoint.CurrentSession.FindUser((string)_userList.SelectedItem); }
        }

        protected override void Setting_Changed(object sender, EventArgs e)
        {
            _applyButton.Enabled = _userList.SelectedItem != null;
        }

        protected override void Apply()
        {
            ApplyToUser(SelectedUser);
        }

        protected abstract void ShowUser(SAUser user);

        protected abstract void ApplyToUser(SAUser user);
    }
}
