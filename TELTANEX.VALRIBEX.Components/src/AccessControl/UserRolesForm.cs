/*
 * Lists one row per node in the root node collection, leaving out those IsPCMDevice picks, and
 * gives each row a combo box holding a permission set. The row Tag holds the Node, whose Address
 * is the key for reading and setting the user's role. Texts and roles are matched by position in
 * two parallel arrays.
 */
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
    public class UserRolesForm : UserPage
    {
        /// <summary>
        /// ROLE_TEXTS[i] names ROLES[i], so both arrays must keep the same length and order; for
        /// example "Set 2" is at index 2 and maps to ROLE_INDEX_LEVEL_2.
        /// </summary>
        private static readonly string[] ROLE_TEXTS = { "None", "Set 1", "Set 2", "Set 3", "Set 4", "Administrator" };
        private static readonly AccessControlInfo.RoleIndex[] ROLES = {
            AccessControlInfo.RoleIndex.None,
            AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1,
            AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2,
            AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3,
            AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_4,
            AccessControlInfo.RoleIndex.AdminRole };

        private DataGridView _deviceGrid;

        public UserRolesForm(ISimpleApplication iApp)
            : base("Advanced: Assign Permissions", iApp)
        {
            InitializeComponent();
            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if (!TeltaNexCommon.IsPCMDevice(node.ClassName))
                {
                    // A new row shows "None" until a user is shown.
                    int row = _deviceGrid.Rows.Add(new DeviceItem(node).ToString(), ROLE_TEXTS[0]);
                    _deviceGrid.Rows[row].Tag = node;
                }
            }
            FillUsers();
        }

        protected override void ShowUser(SAUser user)
        {
            foreach (DataGridViewRow row in _deviceGrid.Rows)
            {
                AccessControlInfo.RoleIndex role = user.GetAuthenticatedRoleIndex(((Node)row.Tag).Address);
                // A role not found in ROLES gives IndexOf -1, which Math.Max turns into 0, so the
                // row shows "None".
                row.Cells[1].Value = ROLE_TEXTS[Math.Max(0, Array.IndexOf(ROLES, role))];
            }
        }

        protected override void ApplyToUser(SAUser user)
        {
            foreach (DataGridViewRow row in _deviceGrid.Rows)
            {
                // A text not in ROLE_TEXTS, such as a null cell, gives -1 and is written as
                // RoleIndex.None.
                int choice = Array.IndexOf(ROLE_TEXTS, (string)row.Cells[1].Value);
                user.SetRoleIndex(((Node)row.Tag).Address, ROLES[Math.Max(0, choice)]);
            }
        }

        private void InitializeComponent()
        {
            this._deviceGrid = new System.Windows.Forms.DataGridView();
            DataGridViewTextBoxColumn deviceColumn = new DataGridViewTextBoxColumn();
            DataGridViewComboBoxColumn roleColumn = new DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._deviceGrid)).BeginInit();
            this.SuspendLayout();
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
            this._deviceGrid.CellValueChanged += delegate { Setting_Changed(this, EventArgs.Empty); };
            this.Controls.Add(this._deviceGrid);
            this.Name = "UserRolesForm";
            ((System.ComponentModel.ISupportInitialize)(this._deviceGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
