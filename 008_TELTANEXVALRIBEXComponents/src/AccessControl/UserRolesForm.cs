using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Assign Permissions": the permission set a user has on each device (none, set 1 to 4
    /// or the administrator's rights); Apply gives them to the user.
    /// </summary>
    public class UserRolesForm : UserControl
    {
        private static readonly string[] ROLE_TEXTS = { "None", "Set 1", "Set 2", "Set 3", "Set 4", "Administrator" };
        private static readonly AccessControlInfo.RoleIndex[] ROLES = {
            AccessControlInfo.RoleIndex.None,
            AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1,
            AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2,
            AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3,
            AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_4,
            AccessControlInfo.RoleIndex.AdminRole };

        private ISimpleApplication _iSimpleApp;
        private Label label9;
        private ComboBox _userList;
        private DataGridView _deviceGrid;
        private Button _applyButton;

        public UserRolesForm(ISimpleApplication iApp)
        {
            InitializeComponent();
            _iSimpleApp = iApp;
            foreach (SAUser user in CheckPoint.CurrentSession.UserList)
            {
                if (!user.IsAdministrator)
                {
                    _userList.Items.Add(user.UserName);
                }
            }
            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if (!TeltaNexCommon.IsPCMDevice(node.ClassName))
                {
                    int row = _deviceGrid.Rows.Add(new DeviceItem(node).ToString(), ROLE_TEXTS[0]);
                    _deviceGrid.Rows[row].Tag = node;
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
            SAUser user = SelectedUser;
            foreach (DataGridViewRow row in _deviceGrid.Rows)
            {
                AccessControlInfo.RoleIndex role = user.GetAuthenticatedRoleIndex(((Node)row.Tag).Address);
                row.Cells[1].Value = ROLE_TEXTS[Math.Max(0, Array.IndexOf(ROLES, role))];
            }
            _applyButton.Enabled = false;
        }

        private void _deviceGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            _applyButton.Enabled = _userList.SelectedItem != null;
        }

        private void _applyButton_Click(object sender, EventArgs e)
        {
            SAUser user = SelectedUser;
            foreach (DataGridViewRow row in _deviceGrid.Rows)
            {
                int choice = Array.IndexOf(ROLE_TEXTS, (string)row.Cells[1].Value);
                user.SetRoleIndex(((Node)row.Tag).Address, ROLES[Math.Max(0, choice)]);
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
            this._deviceGrid = new System.Windows.Forms.DataGridView();
            this._applyButton = new System.Windows.Forms.Button();
            DataGridViewTextBoxColumn deviceColumn = new DataGridViewTextBoxColumn();
            DataGridViewComboBoxColumn roleColumn = new DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._deviceGrid)).BeginInit();
            this.SuspendLayout();
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Text = "Advanced: Assign Permissions";
            this._userList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._userList.Location = new System.Drawing.Point(36, 44);
            this._userList.Name = "_userList";
            this._userList.Size = new System.Drawing.Size(248, 21);
            this._userList.SelectedIndexChanged += new System.EventHandler(this._userList_SelectedIndexChanged);
            deviceColumn.HeaderText = "Device";
            deviceColumn.ReadOnly = true;
            deviceColumn.Width = 250;
            roleColumn.HeaderText = "Permission Set";
            roleColumn.Items.AddRange(ROLE_TEXTS);
            roleColumn.Width = 180;
            this._deviceGrid.AllowUserToAddRows = false;
            this._deviceGrid.AllowUserToDeleteRows = false;
            this._deviceGrid.Columns.AddRange(new DataGridViewColumn[] { deviceColumn, roleColumn });
            this._deviceGrid.Location = new System.Drawing.Point(36, 76);
            this._deviceGrid.Name = "_deviceGrid";
            this._deviceGrid.RowHeadersVisible = false;
            this._deviceGrid.Size = new System.Drawing.Size(460, 320);
            this._deviceGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this._deviceGrid_CellValueChanged);
            this._applyButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._applyButton.Enabled = false;
            this._applyButton.Location = new System.Drawing.Point(215, 410);
            this._applyButton.Name = "_applyButton";
            this._applyButton.Size = new System.Drawing.Size(88, 23);
            this._applyButton.Text = "Apply";
            this._applyButton.UseVisualStyleBackColor = false;
            this._applyButton.Click += new System.EventHandler(this._applyButton_Click);
            this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.Controls.Add(this.label9);
            this.Controls.Add(this._userList);
            this.Controls.Add(this._deviceGrid);
            this.Controls.Add(this._applyButton);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "UserRolesForm";
            this.Size = new System.Drawing.Size(534, 484);
            ((System.ComponentModel.ISupportInitialize)(this._deviceGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
