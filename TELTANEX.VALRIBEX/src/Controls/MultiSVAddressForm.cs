using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Edits the parameter addresses of a control with several control points (nubs), such as a
    /// rotary encoder's shaft and indicator. Each row is one set: a device address, virtual
    /// device and object address shared by the set, and a parameter ID per control point (one
    /// column per NubDescriptor). Params reads and writes the sets as state variable items, in
    /// row order and, within a row, in the order of the descriptors; items of control points no
    /// descriptor names are kept as they are, after the sets. On OK every row must hold a valid
    /// address and a parameter for each required control point.
    /// </summary>
    public partial class MultiSVAddressForm : Form
    {
        private const int DEVICE_COLUMN = 0;
        private const int VD_COLUMN = 1;
        private const int OBJECT_COLUMN = 2;
        private const int FIRST_NUB_COLUMN = 3;

        private NubDescriptor[] _nubDescriptors = new NubDescriptor[0];
        private readonly List<StateVariableItem> _otherItems = new List<StateVariableItem>();
        private DataGridViewTextBoxColumn _namesColumn;

        public MultiSVAddressForm()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// The control points, one parameter column each. Set them before Params.
        /// </summary>
        public NubDescriptor[] NubDescriptors
        {
            get { return _nubDescriptors; }
            set
            {
                _nubDescriptors = value ?? new NubDescriptor[0];
                BuildNubColumns();
            }
        }

        /// <summary>
        /// The parameters as state variable items: per row, one item per control point that has
        /// a parameter ID, then the items of unknown control points.
        /// </summary>
        public StateVariableItem[] Params
        {
            get
            {
                List<StateVariableItem> items = new List<StateVariableItem>();
                foreach (DataGridViewRow row in _paramGrid.Rows)
                {
                    IQNetAddress address;
                    if (ParseAddress(row, out address) != null)
                    {
                        continue;
                    }
                    for (int n = 0; n < _nubDescriptors.Length; n++)
                    {
                        ushort svid;
                        if (ushort.TryParse(CellText(row, FIRST_NUB_COLUMN + n), NumberStyles.Integer, CultureInfo.CurrentCulture, out svid))
                        {
                            items.Add(new StateVariableItem(address, svid, _nubDescriptors[n].NubIndex));
                        }
                    }
                }
                items.AddRange(_otherItems);
                return items.ToArray();
            }
            set
            {
                _paramGrid.Rows.Clear();
                _otherItems.Clear();
                if (value == null)
                {
                    return;
                }
                // Items fill the current row while they share its address and name a control point
                // it does not have yet; any other item starts a new row.
                int row = -1;
                IQNetAddress rowAddress = null;
                foreach (StateVariableItem svi in value)
                {
                    if (svi == null)
                    {
                        continue;
                    }
                    int nub = NubOf(svi.nubIdx);
                    if (nub < 0)
                    {
                        _otherItems.Add(svi);
                        continue;
                    }
                    IQNetAddress address = svi.iAddr ?? new IQNetAddress();
                    if (row < 0 || address != rowAddress || CellText(_paramGrid.Rows[row], FIRST_NUB_COLUMN + nub).Length > 0)
                    {
                        row = AddRow(address);
                        rowAddress = address;
                    }
                    _paramGrid.Rows[row].Cells[FIRST_NUB_COLUMN + nub].Value = svi.svID.ToString(CultureInfo.CurrentCulture);
                }
                foreach (DataGridViewRow r in _paramGrid.Rows)
                {
                    ShowNames(r);
                }
            }
        }

        #endregion

        #region Grid

        /// <summary>
        /// Puts one parameter ID column per control point after the address columns, and a
        /// column with the parameters' names last.
        /// </summary>
        private void BuildNubColumns()
        {
            while (_paramGrid.Columns.Count > FIRST_NUB_COLUMN)
            {
                _paramGrid.Columns.RemoveAt(FIRST_NUB_COLUMN);
            }
            foreach (NubDescriptor nub in _nubDescriptors)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = nub.Name + " Parameter ID" + (nub.Required ? "" : " (optional)");
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.Width = 90;
                _paramGrid.Columns.Add(column);
            }
            _namesColumn = new DataGridViewTextBoxColumn();
            _namesColumn.HeaderText = "Parameters";
            _namesColumn.ReadOnly = true;
            _namesColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            _namesColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _paramGrid.Columns.Add(_namesColumn);
        }

        private int AddRow(IQNetAddress address)
        {
            int index = _paramGrid.Rows.Add();
            DataGridViewRow row = _paramGrid.Rows[index];
            row.Cells[DEVICE_COLUMN].Value = address.node.ToString(CultureInfo.CurrentCulture);
            row.Cells[VD_COLUMN].Value = address.vd.ToString(CultureInfo.CurrentCulture);
            row.Cells[OBJECT_COLUMN].Value = FormatObject(address.Obj);
            return index;
        }

        private int NubOf(ushort nubIndex)
        {
            for (int n = 0; n < _nubDescriptors.Length; n++)
            {
                if (_nubDescriptors[n].NubIndex == nubIndex)
                {
                    return n;
                }
            }
            return -1;
        }

        private static string CellText(DataGridViewRow row, int column)
        {
            object value = row.Cells[column].Value;
            return value == null ? "" : value.ToString().Trim();
        }

        /// <summary>
        /// An object address as its three bytes, most significant first, such as "1.2.3".
        /// </summary>
        private static string FormatObject(uint obj)
        {
            FourByte fb = new FourByte(obj);
            return fb.b2 + "." + fb.b1 + "." + fb.b0;
        }

        /// <summary>
        /// Reads a row's address. Returns an error text, or null when the address is valid.
        /// </summary>
        private static string ParseAddress(DataGridViewRow row, out IQNetAddress address)
        {
            address = null;
            ushort node;
            byte vd;
            if (!ushort.TryParse(CellText(row, DEVICE_COLUMN), NumberStyles.Integer, CultureInfo.CurrentCulture, out node))
            {
                return "The device address must be a number from 0 to 65535.";
            }
            if (!byte.TryParse(CellText(row, VD_COLUMN), NumberStyles.Integer, CultureInfo.CurrentCulture, out vd))
            {
                return "The virtual device index must be a number from 0 to 255.";
            }
            string[] parts = CellText(row, OBJECT_COLUMN).Split('.');
            byte b2, b1, b0;
            if (parts.Length != 3 ||
                !byte.TryParse(parts[0], NumberStyles.Integer, CultureInfo.CurrentCulture, out b2) ||
                !byte.TryParse(parts[1], NumberStyles.Integer, CultureInfo.CurrentCulture, out b1) ||
                !byte.TryParse(parts[2], NumberStyles.Integer, CultureInfo.CurrentCulture, out b0))
            {
                return "The object address must be three numbers from 0 to 255, such as 1.2.3.";
            }
            FourByte fb = new FourByte(0);
            fb.b2 = b2;
            fb.b1 = b1;
            fb.b0 = b0;
            address = new IQNetAddress(node, vd, fb.uval);
            return null;
        }

        /// <summary>
        /// Checks a row: its address and a parameter ID for every required control point.
        /// Returns an error text, or null when the row is fine.
        /// </summary>
        private string CheckRow(DataGridViewRow row)
        {
            IQNetAddress address;
            string error = ParseAddress(row, out address);
            if (error != null)
            {
                return error;
            }
            for (int n = 0; n < _nubDescriptors.Length; n++)
            {
                string text = CellText(row, FIRST_NUB_COLUMN + n);
                ushort svid;
                if (text.Length == 0)
                {
                    if (_nubDescriptors[n].Required)
                    {
                        return "Each row needs a " + _nubDescriptors[n].Name + " parameter.";
                    }
                }
                else if (!ushort.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out svid))
                {
                    return "The " + _nubDescriptors[n].Name + " parameter ID must be a number from 0 to 65535.";
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the names of a row's parameters, as far as their device is in the venue.
        /// </summary>
        private void ShowNames(DataGridViewRow row)
        {
            if (_namesColumn == null)
            {
                return;
            }
            IQNetAddress address;
            string names = "";
            if (ParseAddress(row, out address) == null)
            {
                Node node = NodeCollectionManager.Instance.GetNodeByAddress(address.node);
                TELTANEX.VALRIBEX.Storage.Object obj = node == null ? null : node.FindObjectByAddress(address);
                for (int n = 0; n < _nubDescriptors.Length; n++)
                {
                    ushort svid;
                    if (!ushort.TryParse(CellText(row, FIRST_NUB_COLUMN + n), NumberStyles.Integer, CultureInfo.CurrentCulture, out svid))
                    {
                        continue;
                    }
                    StateVariable sv = obj == null ? null : obj.StateVariables[svid];
                    names += (names.Length > 0 ? ", " : "") + _nubDescriptors[n].Name + ": " + (sv == null ? "?" : sv.Name);
                }
            }
            row.Cells[_namesColumn.Index].Value = names;
        }

        #endregion

        #region Event handlers

        private void ParamGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                DataGridViewRow row = _paramGrid.Rows[e.RowIndex];
                row.ErrorText = "";
                ShowNames(row);
            }
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            // A new set starts at the address of the selected one, whose object often holds
            // several sets.
            IQNetAddress address = null;
            if (_paramGrid.CurrentRow != null)
            {
                ParseAddress(_paramGrid.CurrentRow, out address);
            }
            int index = AddRow(address ?? new IQNetAddress());
            _paramGrid.CurrentCell = _paramGrid.Rows[index].Cells[DEVICE_COLUMN];
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            if (_paramGrid.CurrentRow != null)
            {
                _paramGrid.Rows.Remove(_paramGrid.CurrentRow);
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            if (!_paramGrid.EndEdit())
            {
                return;
            }
            foreach (DataGridViewRow row in _paramGrid.Rows)
            {
                string error = CheckRow(row);
                if (error != null)
                {
                    row.ErrorText = error;
                    _paramGrid.CurrentCell = row.Cells[DEVICE_COLUMN];
                    MessageBox.Show(this, "Row " + (row.Index + 1) + ": " + error, Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion
    }
}
