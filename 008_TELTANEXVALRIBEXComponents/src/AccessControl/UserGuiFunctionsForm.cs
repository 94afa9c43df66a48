using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Application Functions": which functions of the program a user may use; Apply gives
    /// the ticked ones to the user.
    /// </summary>
    public class UserGuiFunctionsForm : UserControl
    {
        private ISimpleApplication _iSimpleApp;
        private Label label9;
        private ComboBox _userList;
        private CheckedListBox _functions;
        private Button _applyButton;

        public UserGuiFunctionsForm(ISimpleApplication iApp)
        {
            InitializeComponent();
            _iSimpleApp = iApp;
            foreach (GuiFunctionIndexes function in Enum.GetValues(typeof(GuiFunctionIndexes)))
            {
                _functions.Items.Add(function);
            }
            foreach (SAUser user in CheckPoint.CurrentSession.UserList)
            {
                if (!user.IsAdministrator)
                {
                    _userList.Items.Add(user.UserName);
                }
            }
            if (_userList.Items.Count > 0)
            {
                _userList.SelectedIndex = 0;
            }
        }

        private SAUser SelectedUser
        {
            get { return CheckPoint.CurrentSession.FindUser((string)_userList.SelectedItem); }
        }

        private void _userList_SelectedIndexChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < _functions.Items.Count; i++)
            {
                _functions.SetItemChecked(i, SelectedUser.IsAllowedGuiFunction((GuiFunctionIndexes)_functions.Items[i]));
            }
            _applyButton.Enabled = false;
        }

        private void _functions_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            _applyButton.Enabled = _userList.SelectedItem != null;
        }

        private void _applyButton_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < _functions.Items.Count; i++)
            {
                SelectedUser.SetGuiFunction((GuiFunctionIndexes)_functions.Items[i], _functions.GetItemChecked(i));
            }
            if (_iSimpleApp != null)
            {
                _iSimpleApp.IsDirty = true;
            }
            _applyButton.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.label9 = new System.Windows.Forms.Label();
            this._userList = new System.Windows.Forms.ComboBox();
            this._functions = new System.Windows.Forms.CheckedListBox();
            this._applyButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Text = "Users: Application Functions";
            this._userList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._userList.Location = new System.Drawing.Point(36, 44);
            this._userList.Name = "_userList";
            this._userList.Size = new System.Drawing.Size(248, 21);
            this._userList.SelectedIndexChanged += new System.EventHandler(this._userList_SelectedIndexChanged);
            this._functions.CheckOnClick = true;
            this._functions.Location = new System.Drawing.Point(36, 76);
            this._functions.Name = "_functions";
            this._functions.Size = new System.Drawing.Size(300, 200);
            this._functions.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._functions_ItemCheck);
            this._applyButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._applyButton.Enabled = false;
            this._applyButton.Location = new System.Drawing.Point(36, 290);
            this._applyButton.Name = "_applyButton";
            this._applyButton.Size = new System.Drawing.Size(88, 23);
            this._applyButton.Text = "Apply";
            this._applyButton.UseVisualStyleBackColor = false;
            this._applyButton.Click += new System.EventHandler(this._applyButton_Click);
            this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.Controls.Add(this.label9);
            this.Controls.Add(this._userList);
            this.Controls.Add(this._functions);
            this.Controls.Add(this._applyButton);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "UserGuiFunctionsForm";
            this.Size = new System.Drawing.Size(534, 484);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
