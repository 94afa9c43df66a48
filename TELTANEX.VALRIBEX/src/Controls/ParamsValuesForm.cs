using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The "Values Matrix" dialog of a multi-state button: one row per state, with the value each
    /// attached parameter is set to in that state, and the selected state's look (name, label,
    /// colours, image) in a property grid. States can be added, removed and reordered; with
    /// "Same value for all parameters" every parameter gets the value typed for any of them.
    /// </summary>
    public partial class ParamsValuesForm : Form
    {
        private const int FirstValueColumn = 1;

        private readonly List<StateIndicationItem> _states = new List<StateIndicationItem>();
        private int _paramCount;
        private bool _updating;

        public ParamsValuesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the matrix: states (edited in place, so pass copies), one column per parameter
        /// named by paramNames, and values[p][s], the value of parameter p in state s (missing
        /// arrays or entries show empty). canMirror enables the shared-value option, mirrored
        /// sets it.
        /// </summary>
        public void SetMatrix(StateIndicationItem[] states, string[] paramNames, string[][] values, bool canMirror, bool mirrored)
        {
            _updating = true;
            _states.Clear();
            if (states != null)
            {
                _states.AddRange(states);
            }
            _paramCount = (paramNames == null) ? 0 : paramNames.Length;

            _grid.Rows.Clear();
            _grid.Columns.Clear();
            DataGridViewTextBoxColumn stateColumn = new DataGridViewTextBoxColumn();
            stateColumn.HeaderText = "State";
            stateColumn.ReadOnly = true;
            stateColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            stateColumn.DefaultCellStyle.BackColor = SystemColors.Control;
            _grid.Columns.Add(stateColumn);
            for (int p = 0; p < _paramCount; p++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = paramNames[p];
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                _grid.Columns.Add(column);
            }

            for (int s = 0; s < _states.Count; s++)
            {
                object[] cells = new object[1 + _paramCount];
                cells[0] = _states[s].ToString();
                for (int p = 0; p < _paramCount; p++)
                {
                    string[] paramValues = (values != null && p < values.Length) ? values[p] : null;
                    cells[FirstValueColumn + p] = (paramValues != null && s < paramValues.Length && paramValues[s] != null) ? paramValues[s] : "";
                }
                _grid.Rows.Add(cells);
            }

            _mirrorCheck.Enabled = canMirror && _paramCount > 1;
            _mirrorCheck.Checked = mirrored && _mirrorCheck.Enabled;
            _updating = false;
            SelectRow(_states.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// The edited states, in row order.
        /// </summary>
        public StateIndicationItem[] States
        {
            get { return _states.ToArray(); }
        }

        /// <summary>
        /// The edited values: one array per parameter with one entry per state, in row order.
        /// </summary>
        public string[][] Values
        {
            get
            {
                _grid.EndEdit();
                string[][] values = new string[_paramCount][];
                for (int p = 0; p < _paramCount; p++)
                {
                    values[p] = new string[_grid.Rows.Count];
                    for (int s = 0; s < _grid.Rows.Count; s++)
                    {
                        object cell = _grid.Rows[s].Cells[FirstValueColumn + p].Value;
                        values[p][s] = (cell == null) ? "" : cell.ToString().Trim();
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Whether the shared-value option is on.
        /// </summary>
        public bool Mirrored
        {
            get { return _mirrorCheck.Enabled && _mirrorCheck.Checked; }
        }

        private int CurrentRow
        {
            get { return (_grid.CurrentCell != null) ? _grid.CurrentCell.RowIndex : -1; }
        }

        private void SelectRow(int row)
        {
            if (row >= 0 && row < _grid.Rows.Count)
            {
                int column = (_grid.CurrentCell != null) ? _grid.CurrentCell.ColumnIndex : 0;
                _grid.CurrentCell = _grid.Rows[row].Cells[column];
            }
            ShowState();
        }

        private void ShowState()
        {
            int row = CurrentRow;
            _propertyGrid.SelectedObject = (row >= 0 && row < _states.Count) ? _states[row] : null;
            _removeButton.Enabled = _states.Count > 1 && row >= 0;
            _upButton.Enabled = row > 0;
            _downButton.Enabled = row >= 0 && row < _states.Count - 1;
        }

        private void Grid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (!_updating)
            {
                ShowState();
            }
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_updating || !Mirrored || e.RowIndex < 0 || e.ColumnIndex < FirstValueColumn)
            {
                return;
            }
            // With shared values on, a value typed for one parameter goes to all of them.
            _updating = true;
            object value = _grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            for (int p = 0; p < _paramCount; p++)
            {
                _grid.Rows[e.RowIndex].Cells[FirstValueColumn + p].Value = value;
            }
            _updating = false;
        }

        private void MirrorCheck_CheckedChanged(object sender, EventArgs e)
        {
            if (_updating || !Mirrored)
            {
                return;
            }
            // Turning shared values on copies the first parameter's values to the others.
            _grid.EndEdit();
            _updating = true;
            foreach (DataGridViewRow row in _grid.Rows)
            {
                object value = row.Cells[FirstValueColumn].Value;
                for (int p = 1; p < _paramCount; p++)
                {
                    row.Cells[FirstValueColumn + p].Value = value;
                }
            }
            _updating = false;
        }

        private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            int row = CurrentRow;
            if (row >= 0 && row < _states.Count)
            {
                _grid.Rows[row].Cells[0].Value = _states[row].ToString();
            }
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            _grid.EndEdit();
            int row = CurrentRow;
            int index = (row >= 0) ? row + 1 : _states.Count;

            // The new state starts with the look of the selected one and no parameter values.
            StateIndicationItem state = (row >= 0) ? new StateIndicationItem(_states[row]) : new StateIndicationItem();
            state.StateName = "State " + (_states.Count + 1).ToString();
            state.LabelText = state.StateName;
            _states.Insert(index, state);

            object[] cells = new object[1 + _paramCount];
            cells[0] = state.ToString();
            for (int p = 0; p < _paramCount; p++)
            {
                cells[FirstValueColumn + p] = "";
            }
            _updating = true;
            _grid.Rows.Insert(index, cells);
            _updating = false;
            SelectRow(index);
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            int row = CurrentRow;
            // A multi-state button always keeps at least one state.
            if (row < 0 || _states.Count <= 1)
            {
                return;
            }
            _grid.EndEdit();
            _states[row].Dispose();
            _states.RemoveAt(row);
            _updating = true;
            _grid.Rows.RemoveAt(row);
            _updating = false;
            SelectRow(Math.Min(row, _states.Count - 1));
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            MoveRow(-1);
        }

        private void DownButton_Click(object sender, EventArgs e)
        {
            MoveRow(1);
        }

        private void MoveRow(int step)
        {
            int row = CurrentRow;
            int target = row + step;
            if (row < 0 || target < 0 || target >= _states.Count)
            {
                return;
            }
            _grid.EndEdit();
            StateIndicationItem state = _states[row];
            _states.RemoveAt(row);
            _states.Insert(target, state);

            _updating = true;
            DataGridViewRow gridRow = _grid.Rows[row];
            _grid.Rows.RemoveAt(row);
            _grid.Rows.Insert(target, gridRow);
            _updating = false;
            SelectRow(target);
        }
    }
}
