using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Edits the custom ticks of a meter scale (see CustomScaleEditor). The scale mode chooses
    /// between the default ticks worked out from the parameter (None), ticks at chosen values
    /// labelled with those values (RealValues) and ticks at chosen values with labels of their
    /// own (Arbitrary). Tick positions are values of DefaultSV, entered and shown in DefaultUnit
    /// and DefaultFormat, and must lie between MinValue and MaxValue. After OK, ScaleMode and
    /// WorkingValues (sorted by position) hold the result; Cancel leaves WorkingValues as it was
    /// given.
    /// </summary>
    public partial class ScaleEditorForm : Form
    {
        private const int POSITION_COLUMN = 0;
        private const int LABEL_COLUMN = 1;
        private const int MAJOR_COLUMN = 2;

        private StateVariable _defaultSV;
        private eSvUnits _defaultUnit = eSvUnits.None;
        private string _defaultFormat = "0.##";
        private double _minValue;
        private double _maxValue = 1.0;
        private TickData[] _defaultValues;
        private TickData[] _workingValues;
        private CustomScaleMode _scaleMode = CustomScaleMode.None;

        public ScaleEditorForm()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// How the scale gets its ticks.
        /// </summary>
        public CustomScaleMode ScaleMode
        {
            get { return _scaleMode; }
            set
            {
                _scaleMode = value;
                _modeComboBox.SelectedIndex = (int)value;
            }
        }

        /// <summary>
        /// The parameter the scale shows; tick positions are its values.
        /// </summary>
        public StateVariable DefaultSV
        {
            get { return _defaultSV; }
            set { _defaultSV = value; }
        }

        /// <summary>
        /// The unit positions are shown and entered in; None for the parameter's own unit.
        /// </summary>
        public eSvUnits DefaultUnit
        {
            get { return _defaultUnit; }
            set { _defaultUnit = value; }
        }

        /// <summary>
        /// The number format of positions and value labels, such as "0.##".
        /// </summary>
        public string DefaultFormat
        {
            get { return _defaultFormat; }
            set { _defaultFormat = string.IsNullOrEmpty(value) ? "0.##" : value; }
        }

        /// <summary>
        /// The value at one end of the scale.
        /// </summary>
        public double MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        /// <summary>
        /// The value at the other end of the scale.
        /// </summary>
        public double MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }

        /// <summary>
        /// The ticks worked out from the parameter, which the editor starts from when no ticks
        /// of its own were given and goes back to with the Defaults button.
        /// </summary>
        public TickData[] DefaultValues
        {
            get { return _defaultValues; }
            set { _defaultValues = value; }
        }

        /// <summary>
        /// The custom ticks: those to edit when set before the form is shown, the edited ones,
        /// sorted by position, after OK.
        /// </summary>
        public TickData[] WorkingValues
        {
            get { return _workingValues; }
            set { _workingValues = value; }
        }

        #endregion

        #region Loading

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_modeComboBox.SelectedIndex < 0)
            {
                _modeComboBox.SelectedIndex = (int)_scaleMode;
            }
            _rangeLabel.Text = "Range: " + FormatPosition(Math.Min(_minValue, _maxValue)) +
                " to " + FormatPosition(Math.Max(_minValue, _maxValue));
            FillGrid(_workingValues != null && _workingValues.Length > 0 ? _workingValues : _defaultValues);
            UpdateMode();
        }

        /// <summary>
        /// Shows the ticks in the grid, one row each, in position order.
        /// </summary>
        private void FillGrid(TickData[] ticks)
        {
            _tickGrid.Rows.Clear();
            if (ticks == null)
            {
                return;
            }
            List<TickData> sorted = new List<TickData>(ticks);
            sorted.Sort(delegate(TickData a, TickData b) { return a.position.CompareTo(b.position); });
            foreach (TickData tick in sorted)
            {
                AddRow(tick.position, tick.label, tick.major);
            }
        }

        private int AddRow(double position, string label, bool major)
        {
            int index = _tickGrid.Rows.Add(FormatPosition(position), label ?? "", major);
            _tickGrid.Rows[index].Cells[POSITION_COLUMN].Tag = position;
            return index;
        }

        /// <summary>
        /// Enables the grid for the custom modes; with value labels the labels follow the
        /// positions and cannot be typed.
        /// </summary>
        private void UpdateMode()
        {
            bool custom = _scaleMode != CustomScaleMode.None;
            _tickGrid.Enabled = custom;
            _addButton.Enabled = custom;
            _removeButton.Enabled = custom;
            _defaultsButton.Enabled = custom;
            _tickGrid.Columns[LABEL_COLUMN].ReadOnly = _scaleMode != CustomScaleMode.Arbitrary;
            if (_scaleMode == CustomScaleMode.RealValues)
            {
                foreach (DataGridViewRow row in _tickGrid.Rows)
                {
                    row.Cells[LABEL_COLUMN].Value = ValueLabel(PositionOf(row));
                }
            }
        }

        #endregion

        #region Positions

        /// <summary>
        /// A position as text in the editor's unit and format, with the unit.
        /// </summary>
        private string FormatPosition(double position)
        {
            if (_defaultSV != null)
            {
                return _defaultSV.ValueToUnitStringAttributed(position, _defaultUnit, _defaultFormat, true);
            }
            return position.ToString(_defaultFormat, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The label of a tick at a position on a scale with value labels: the value without its
        /// unit, as the default ticks are labelled.
        /// </summary>
        private string ValueLabel(double position)
        {
            if (_defaultSV != null)
            {
                return _defaultSV.ValueToUnitStringAttributed(position, _defaultUnit, _defaultFormat, false);
            }
            return position.ToString(_defaultFormat, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Reads a position typed in the editor's unit. Returns an error text, or null when the
        /// text is a value within the scale's range.
        /// </summary>
        private string ParsePosition(string text, out double position)
        {
            position = 0;
            if (_defaultSV != null)
            {
                try
                {
                    position = _defaultSV.UnitStringToNumber(text, _defaultUnit);
                }
                catch (svException ex)
                {
                    return ex.Message;
                }
            }
            else if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out position))
            {
                return "\"" + text + "\" is not a number.";
            }
            double low = Math.Min(_minValue, _maxValue);
            double high = Math.Max(_minValue, _maxValue);
            // The ends are shown rounded, so a little beyond them (half a percent of the range)
            // still counts as the end when typed back.
            double slack = (high - low) * 0.005;
            if (position < low - slack || position > high + slack)
            {
                return "The position must lie between " + FormatPosition(low) + " and " + FormatPosition(high) + ".";
            }
            position = Math.Max(low, Math.Min(high, position));
            return null;
        }

        private static double PositionOf(DataGridViewRow row)
        {
            object tag = row.Cells[POSITION_COLUMN].Tag;
            return tag is double ? (double)tag : 0.0;
        }

        #endregion

        #region Event handlers

        private void ModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_modeComboBox.SelectedIndex >= 0)
            {
                _scaleMode = (CustomScaleMode)_modeComboBox.SelectedIndex;
                if (IsHandleCreated)
                {
                    UpdateMode();
                }
            }
        }

        private void TickGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex != POSITION_COLUMN || e.RowIndex < 0)
            {
                return;
            }
            double position;
            string error = ParsePosition(Convert.ToString(e.FormattedValue), out position);
            _tickGrid.Rows[e.RowIndex].ErrorText = error ?? "";
            if (error != null)
            {
                e.Cancel = true;
            }
        }

        private void TickGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != POSITION_COLUMN || e.RowIndex < 0)
            {
                return;
            }
            DataGridViewRow row = _tickGrid.Rows[e.RowIndex];
            double position;
            if (ParsePosition(Convert.ToString(row.Cells[POSITION_COLUMN].Value), out position) == null)
            {
                // The text is shown again as the editor writes values, with the unit.
                row.Cells[POSITION_COLUMN].Tag = position;
                row.Cells[POSITION_COLUMN].Value = FormatPosition(position);
                if (_scaleMode == CustomScaleMode.RealValues)
                {
                    row.Cells[LABEL_COLUMN].Value = ValueLabel(position);
                }
            }
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            // A new tick goes halfway between the selected tick and the next one (or the end of
            // the scale), so it does not land on an existing tick.
            double low = Math.Min(_minValue, _maxValue);
            double high = Math.Max(_minValue, _maxValue);
            double position = (low + high) / 2;
            DataGridViewRow current = _tickGrid.CurrentRow;
            if (current != null)
            {
                double from = PositionOf(current);
                double to = high;
                foreach (DataGridViewRow row in _tickGrid.Rows)
                {
                    double p = PositionOf(row);
                    if (p > from && p < to)
                    {
                        to = p;
                    }
                }
                position = (from + to) / 2;
            }
            int index = AddRow(position, ValueLabel(position), true);
            _tickGrid.CurrentCell = _tickGrid.Rows[index].Cells[POSITION_COLUMN];
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            DataGridViewRow current = _tickGrid.CurrentRow;
            if (current != null)
            {
                _tickGrid.Rows.Remove(current);
            }
        }

        private void DefaultsButton_Click(object sender, EventArgs e)
        {
            FillGrid(_defaultValues);
            UpdateMode();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            if (!_tickGrid.EndEdit())
            {
                return;
            }
            List<TickData> ticks = new List<TickData>();
            if (_scaleMode != CustomScaleMode.None)
            {
                foreach (DataGridViewRow row in _tickGrid.Rows)
                {
                    TickData tick = new TickData();
                    tick.position = PositionOf(row);
                    tick.label = _scaleMode == CustomScaleMode.RealValues
                        ? ValueLabel(tick.position)
                        : Convert.ToString(row.Cells[LABEL_COLUMN].Value);
                    tick.major = Convert.ToBoolean(row.Cells[MAJOR_COLUMN].Value);
                    ticks.Add(tick);
                }
                if (ticks.Count == 0)
                {
                    MessageBox.Show(this, "Add at least one tick, or choose the default ticks.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                ticks.Sort(delegate(TickData a, TickData b) { return a.position.CompareTo(b.position); });
            }
            _workingValues = ticks.ToArray();
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion
    }
}
