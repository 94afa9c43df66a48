using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Custom Panel Access": for a user, which custom and master panels the user may open
    /// (Access) and change (Modify); Apply gives them to the user.
    /// </summary>
    public class UserControlPanelsForm : UserControl
    {
        private ISimpleApplication _iSimpleApp;
        private Label label9;
        private ComboBox _userList;
        private DataGridView _panelGrid;
        private Button _applyButton;

        public UserControlPanelsForm(ISimpleApplication iApp)
        {
            InitializeComponent();
            _iSimpleApp = iApp;
            foreach (FormId panelId in CustomPanelModel.Instance.PanelIds)
            {
                AddPanelRow(panelId, CustomPanelModel.Instance.GetCustomPanelName(panelId));
            }
            foreach (FormId panelId in MasterControlPanelManager.Instance.FormIds)
            {
                AddPanelRow(panelId, MasterControlPanelManager.Instance.GetPanelName(panelId));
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

        private void AddPanelRow(FormId panelId, string name)
        {
            int row = _panelGrid.Rows.Add(name, true, true);
            _panelGrid.Rows[row].Tag = panelId.ToString();
        }

        private SAUser SelectedUser
        {
            get { return CheckPoint.CurrentSession.FindUser((string)_userList.SelectedItem); }
        }

        private void _userList_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in _panelGrid.Rows)
            {
                row.Cells[1].Value = SelectedUser.GetCustomPanelAccess((string)row.Tag);
                row.Cells[2].Value = SelectedUser.GetCustomPanelModify((string)row.Tag);
            }
            _applyButton.Enabled = false;
        }

        private void _panelGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (_panelGrid.IsCurrentCellDirty)
            {
                _panelGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                _applyButton.Enabled = _userList.SelectedItem != null;
            }
        }

        private void _applyButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in _panelGrid.Rows)
            {
                SelectedUser.SetCustomPanelAccess((string)row.Tag, (bool)row.Cells[1].Value);
                SelectedUser.SetCustomPanelModify((string)row.Tag, (bool)row.Cells[2].Value);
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
            this._panelGrid = new System.Windows.Forms.DataGridView();
            this._applyButton = new System.Windows.Forms.Button();
            DataGridViewTextBoxColumn panelColumn = new DataGridViewTextBoxColumn();
            DataGridViewCheckBoxColumn accessColumn = new DataGridViewCheckBoxColumn();
            DataGridViewCheckBoxColumn modifyColumn = new DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._panelGrid)).BeginInit();
            this.SuspendLayout();
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Text = "Users: Custom Panel Access";
            this._userList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._userList.Location = new System.Drawing.Point(36, 44);
            this._userList.Name = "_userList";
            this._userList.Size = new System.Drawing.Size(248, 21);
            this._userList.SelectedIndexChanged += new System.EventHandler(this._userList_SelectedIndexChanged);
            panelColumn.HeaderText = "Custom Panel";
            panelColumn.ReadOnly = true;
            panelColumn.Width = 250;
            accessColumn.HeaderText = "Access";
            modifyColumn.HeaderText = "Modify";
            this._panelGrid.AllowUserToAddRows = false;
            this._panelGrid.AllowUserToDeleteRows = false;
            this._panelGrid.Columns.AddRange(new DataGridViewColumn[] { panelColumn, accessColumn, modifyColumn });
            this._panelGrid.Location = new System.Drawing.Point(36, 76);
            this._panelGrid.Name = "_panelGrid";
            this._panelGrid.RowHeadersVisible = false;
            this._panelGrid.Size = new System.Drawing.Size(460, 320);
            this._panelGrid.CurrentCellDirtyStateChanged += new System.EventHandler(this._panelGrid_CurrentCellDirtyStateChanged);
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
            this.Controls.Add(this._panelGrid);
            this.Controls.Add(this._applyButton);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "UserControlPanelsForm";
            this.Size = new System.Drawing.Size(534, 484);
            ((System.ComponentModel.ISupportInitialize)(this._panelGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
