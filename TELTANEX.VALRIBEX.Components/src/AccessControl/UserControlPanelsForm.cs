/*
 * Lists one row per custom panel and then one per master control panel, each with Access and
 * Modify check boxes. The row Tag holds the panel id as a string, and that string is the key both
 * when ShowUser reads a user's rights into the boxes and when ApplyToUser writes them back. A
 * click on a box commits it at once and reports the change through Setting_Changed.
 */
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
    public class UserControlPanelsForm : UserPage
    {
        private DataGridView _panelGrid;

        public UserControlPanelsForm(ISimpleApplication iApp)
            : base("Users: Custom Panel Access", iApp)
        {
            InitializeComponent();
            foreach (FormId panelId in CustomPanelModel.Instance.PanelIds)
            {
                // Custom panels come first and master panels after them, all in the same grid.
                AddPanelRow(panelId, CustomPanelModel.Instance.GetCustomPanelName(panelId));
            }
            foreach (FormId panelId in MasterControlPanelManager.Instance.FormIds)
            {
                AddPanelRow(panelId, MasterControlPanelManager.Instance.GetPanelName(panelId));
            }
            // The rows are added before FillUsers, so the grid is complete when users are listed.
            FillUsers();
        }

        private void AddPanelRow(FormId panelId, string name)
        {
            // The cells are name, Access and Modify, in that order; a new row starts with both
            // rights ticked until a user is shown.
            int row = _panelGrid.Rows.Add(name, true, true);
            // ShowUser and ApplyToUser cast this Tag back to string to use it as the panel key.
            _panelGrid.Rows[row].Tag = panelId.ToString();
        }

        protected override void ShowUser(SAUser user)
        {
            foreach (DataGridViewRow row in _panelGrid.Rows)
            {
                row.Cells[1].Value = user.GetCustomPanelAccess((string)row.Tag);
                row.Cells[2].Value = user.GetCustomPanelModify((string)row.Tag);
            }
        }

        protected override void ApplyToUser(SAUser user)
        {
            foreach (DataGridViewRow row in _panelGrid.Rows)
            {
                // The cells hold bools, set when the row is added and again in ShowUser, so the
                // casts find bool values.
                user.SetCustomPanelAccess((string)row.Tag, (bool)row.Cells[1].Value);
                user.SetCustomPanelModify((string)row.Tag, (bool)row.Cells[2].Value);
            }
        }

        /// <summary>
        /// A ticked box counts at once, not when the cell is left (Mono's check box cell does not
        /// report itself dirty, so the click commits it).
        /// </summary>
        private void _panelGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the read-only name and row -1 is the header, so only the check box cells
            // commit and report a change.
            if (e.ColumnIndex > 0 && e.RowIndex >= 0)
            {
                _panelGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                Setting_Changed(sender, e);
            }
        }

        private void InitializeComponent()
        {
            this._panelGrid = new System.Windows.Forms.DataGridView();
            DataGridViewTextBoxColumn panelColumn = new DataGridViewTextBoxColumn();
            DataGridViewCheckBoxColumn accessColumn = new DataGridViewCheckBoxColumn();
            DataGridViewCheckBoxColumn modifyColumn = new DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._panelGrid)).BeginInit();
            this.SuspendLayout();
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
            this._panelGrid.CellContentClick += new DataGridViewCellEventHandler(this._panelGrid_CellContentClick);
            this.Controls.Add(this._panelGrid);
            this.Name = "UserControlPanelsForm";
            ((System.ComponentModel.ISupportInitialize)(this._panelGrid)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
