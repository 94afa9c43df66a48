/*
 * Shows device functions in a grid bound to the function objects, with a read-only name column and
 * four check box columns bound to Role1Enabled to Role4Enabled. Setting DeviceFunctions moves the
 * PropertyChanged handlers from the old list to the new one and rebinds the grid, and every change
 * reported by a function is passed on as DeviceRoleInfoChanged with that function as sender.
 * Column 0 is the name, so the role numbers 1 to 4 taken by SetRoleDescription and ColumnEnabled
 * are the column indexes of the sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// The device functions (rows) each of the four permission sets (columns) may use; a ticked
    /// box writes straight into the set (DeviceFunction) and raises DeviceRoleInfoChanged.
    /// </summary>
    public class SimpleRoleGrid : UserControl
    {
        private DataGridView _grid;
        /// <summary>
        /// Starts empty rather than null, so the setter's first unsubscribe loop has a list to
        /// walk.
        /// </summary>
        private List<DeviceFunction> _deviceFunctions = new List<DeviceFunction>();

        public event PropertyChangedEventHandler DeviceRoleInfoChanged;

        public SimpleRoleGrid()
        {
            InitializeComponent();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DeviceFunction> DeviceFunctions
        {
            get { return _deviceFunctions; }
            set
            {
                // Unsubscribing first keeps a function that was dropped from the list from still
                // raising DeviceRoleInfoChanged.
                foreach (DeviceFunction function in _deviceFunctions)
                {
                    function.PropertyChanged -= DeviceFunction_PropertyChanged;
                }
                // A null value becomes an empty list, so the getter never returns null.
                _deviceFunctions = (value != null) ? value : new List<DeviceFunction>();
                foreach (DeviceFunction function in _deviceFunctions)
                {
                    function.PropertyChanged += DeviceFunction_PropertyChanged;
                }
                // Clearing the source first drops the old rows before the new list is bound.
                _grid.DataSource = null;
                // The BindingList wraps the same list, so a ticked box edits the DeviceFunction
                // objects held in _deviceFunctions.
                _grid.DataSource = new BindingList<DeviceFunction>(_deviceFunctions);
            }
        }

        /// <summary>
        /// The heading of the column of permission set 1 to 4.
        /// </summary>
        public void SetRoleDescription(int role, string description)
        {
            // The role is used directly as a column index: 1 to 4 reach the sets, 0 renames the
            // Function column, and other values throw.
            _grid.Columns[role].HeaderText = description;
        }

        /// <summary>
        /// Lets the boxes of permission set 1 to 4 be changed, or greys them out.
        /// </summary>
        public void ColumnEnabled(int role, bool enabled)
        {
            DataGridViewColumn column = _grid.Columns[role];
            column.ReadOnly = !enabled;
            // A disabled column is painted with SystemColors.Control, and an enabled one gets back
            // the grid's default background.
            column.DefaultCellStyle.BackColor = enabled ? _grid.DefaultCellStyle.BackColor : SystemColors.Control;
        }

        private void DeviceFunction_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DeviceRoleInfoChanged != null)
            {
                DeviceRoleInfoChanged(sender, e);
            }
        }

        /// <summary>
        /// A ticked box goes into the set at once, not when the cell is left (Mono's check box
        /// cell does not report itself dirty, so the click commits it).
        /// </summary>
        private void _grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row -1 is the header row, and only the check box columns have an edit to commit.
            if (e.RowIndex >= 0 && _grid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
            {
                _grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// With AutoGenerateColumns off, only the five columns added here appear, and the loop
        /// gives the sets the column indexes 1 to 4 in order.
        /// </summary>
        private void InitializeComponent()
        {
            this._grid = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.AllowUserToAddRows = false;
            this._grid.AllowUserToDeleteRows = false;
            this._grid.AutoGenerateColumns = false;
            this._grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Name = "_grid";
            this._grid.RowHeadersVisible = false;
            DataGridViewTextBoxColumn functionColumn = new DataGridViewTextBoxColumn();
            functionColumn.DataPropertyName = "FunctionName";
            functionColumn.HeaderText = "Function";
            functionColumn.ReadOnly = true;
            functionColumn.FillWeight = 200;
            this._grid.Columns.Add(functionColumn);
            for (int role = 1; role <= 4; role++)
            {
                DataGridViewCheckBoxColumn roleColumn = new DataGridViewCheckBoxColumn();
                roleColumn.DataPropertyName = string.Format("Role{0}Enabled", role);
                roleColumn.HeaderText = string.Format("Set {0}", role);
                this._grid.Columns.Add(roleColumn);
            }
            this._grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this._grid_CellContentClick);
            // 
            // SimpleRoleGrid
            // 
            this.Controls.Add(this._grid);
            this.Name = "SimpleRoleGrid";
            this.Size = new System.Drawing.Size(497, 284);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
