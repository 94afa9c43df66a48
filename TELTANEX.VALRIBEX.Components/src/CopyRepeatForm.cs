/*
 * Collects the settings for duplicating controls in the designer and hands them back through
 * properties after the dialog closes. The constructor builds the editors, selects the Row layout
 * and offers the two basic parameter options. The host may then set grid sizes, steps and one of
 * the Enable…AssignmentOptions flags before showing it. Picking a layout turns the row and column
 * counts on or off, and picking a parameter option turns the increment spinner on or off.
 * NumberCopies is only worked out when OK is clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// The Duplicate Special dialog of the panel designer: how many copies of the selected
    /// controls to make, laid out in a row, a column or a table at a step in X and Y, and whether
    /// the copies keep the originals' parameters, lose them, or get them at bumped addresses.
    /// </summary>
    public class CopyRepeatForm : Form
    {
        /// <summary>
        /// How the copies are laid out: along X (Row), along Y (Column), or as a table filled
        /// row by row or column by column.
        /// </summary>
        public enum DuplicateLayout
        {
            Row,
            Column,
            TableRowFirst,
            TableColumnFirst
        }

        /// <summary>
        /// These texts are both what the combo shows and what the CopyParameter to
        /// IncrementParameter getters compare against, so changing a text changes both.
        /// </summary>
        private const string COPY_PARAMETERS = "Copy parameters";
        private const string DETACH_PARAMETERS = "Detach parameters";
        private const string INCREMENT_NODE = "Increment device address";
        private const string INCREMENT_OBJECT = "Increment object address";
        private const string INCREMENT_PARAMETER = "Increment parameter";

        private ComboBox layoutCombo;
        private NumericUpDown rowsUpDown;
        private NumericUpDown columnsUpDown;
        private NumericUpDown xUpDown;
        private NumericUpDown yUpDown;
        private ComboBox assignmentCombo;
        private NumericUpDown incrementUpDown;
        private Button okButton;
        private Button cancelButton;

        /// <summary>
        /// Stays 1 until OK is clicked or the host sets NumberCopies.
        /// </summary>
        private int _numberCopies = 1;
        private int _xGridSize = 8;
        private int _yGridSize = 8;

        public CopyRepeatForm()
        {
            InitializeComponent();
            // Must come after InitializeComponent because it fires
            // layoutCombo_SelectedIndexChanged, which touches the spinners; index 0 is Row, so the
            // Columns spinner starts disabled.
            layoutCombo.SelectedIndex = 0;
            SetAssignmentOptions(new string[] { COPY_PARAMETERS, DETACH_PARAMETERS });
        }

        /// <summary>
        /// The spinner ranges set here bound what the public setters accept: counts 1 to 100, steps
        /// -5000 to 5000, increments -1000 to 1000 starting at 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutCombo = new ComboBox();
            this.rowsUpDown = new NumericUpDown();
            this.columnsUpDown = new NumericUpDown();
            this.xUpDown = new NumericUpDown();
            this.yUpDown = new NumericUpDown();
            this.assignmentCombo = new ComboBox();
            this.incrementUpDown = new NumericUpDown();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.layoutCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.layoutCombo.Items.AddRange(new object[] { "Row", "Column", "Table, row first", "Table, column first" });
            this.layoutCombo.SelectedIndexChanged += new EventHandler(this.layoutCombo_SelectedIndexChanged);
            this.rowsUpDown.Minimum = 1;
            this.rowsUpDown.Maximum = 100;
            this.columnsUpDown.Minimum = 1;
            this.columnsUpDown.Maximum = 100;
            this.xUpDown.Minimum = -5000;
            this.xUpDown.Maximum = 5000;
            this.yUpDown.Minimum = -5000;
            this.yUpDown.Maximum = 5000;
            this.assignmentCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.assignmentCombo.SelectedIndexChanged += new EventHandler(this.assignmentCombo_SelectedIndexChanged);
            this.incrementUpDown.Minimum = -1000;
            this.incrementUpDown.Maximum = 1000;
            this.incrementUpDown.Value = 1;

            AddRow("Layout:", this.layoutCombo, 0);
            AddRow("Rows:", this.rowsUpDown, 1);
            AddRow("Columns:", this.columnsUpDown, 2);
            AddRow("Step X:", this.xUpDown, 3);
            AddRow("Step Y:", this.yUpDown, 4);
            AddRow("Parameters:", this.assignmentCombo, 5);
            AddRow("Increment by:", this.incrementUpDown, 6);

            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(126, 238);
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(210, 238);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);

            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(300, 274);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Duplicate Special";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Rows are 32 pixels apart and the label sits 3 pixels lower than its editor so the text
        /// lines up; row 6, the last, puts its editor at y 204, above the buttons at 238.
        /// </summary>
        private void AddRow(string text, Control editor, int row)
        {
            Label label = new Label();
            label.Text = text;
            label.Location = new Point(12, 15 + row * 32);
            label.Size = new Size(100, 20);
            editor.Location = new Point(116, 12 + row * 32);
            editor.Size = new Size(170, 21);
            this.Controls.Add(label);
            this.Controls.Add(editor);
        }

        #region Layout

        public int XGridSize
        {
            get { return _xGridSize; }
            set
            {
                _xGridSize = value;
                // The arrows step by one grid cell, so a grid of 8 moves Step X through 0, 8, 16;
                // Math.Max keeps the step at least 1 for a grid size of 0 or less.
                xUpDown.Increment = Math.Max(1, value);
            }
        }

        public int YGridSize
        {
            get { return _yGridSize; }
            set
            {
                _yGridSize = value;
                yUpDown.Increment = Math.Max(1, value);
            }
        }

        public int XDirection
        {
            get { return (int)xUpDown.Value; }
            // Clamped to the spinner range, so 6000 becomes 5000 and -7000 becomes -5000 rather
            // than throwing.
            set { xUpDown.Value = Math.Max(xUpDown.Minimum, Math.Min(xUpDown.Maximum, value)); }
        }

        public int YDirection
        {
            get { return (int)yUpDown.Value; }
            set { yUpDown.Value = Math.Max(yUpDown.Minimum, Math.Min(yUpDown.Maximum, value)); }
        }

        public int Rows
        {
            get { return (int)rowsUpDown.Value; }
            // Not clamped: NumericUpDown throws ArgumentOutOfRangeException for a value outside 1
            // to 100.
            set { rowsUpDown.Value = value; }
        }

        public int Columns
        {
            get { return (int)columnsUpDown.Value; }
            set { columnsUpDown.Value = value; }
        }

        public DuplicateLayout LayoutType
        {
            // The enum order matches the combo items' order, so the index converts straight to the
            // layout.
            get { return (DuplicateLayout)layoutCombo.SelectedIndex; }
            set { layoutCombo.SelectedIndex = (int)value; }
        }

        /// <summary>
        /// How many copies are made: one for each place of the layout (rows for a row, columns
        /// for a column, rows times columns for a table), worked out when the dialog is accepted.
        /// </summary>
        public int NumberCopies
        {
            get { return _numberCopies; }
            set { _numberCopies = value; }
        }

        private void layoutCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Row layout uses only the Rows count and Column layout only Columns; the table
            // layouts use both.
            rowsUpDown.Enabled = LayoutType != DuplicateLayout.Column;
            columnsUpDown.Enabled = LayoutType != DuplicateLayout.Row;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Runs before the form closes with DialogResult.OK, also when Enter presses the
            // AcceptButton. A table with 3 rows and 4 columns gives 12 copies; a Row layout with
            // Rows 5 gives 5, whatever Columns holds.
            switch (LayoutType)
            {
                case DuplicateLayout.Row:
                    _numberCopies = Rows;
                    break;
                case DuplicateLayout.Column:
                    _numberCopies = Columns;
                    break;
                default:
                    _numberCopies = Rows * Columns;
                    break;
            }
        }

        #endregion

        #region Parameter assignment

        private string Assignment
        {
            // Null when nothing is selected, which makes every option getter below false.
            get { return assignmentCombo.SelectedItem as string; }
        }

        public bool CopyParameter
        {
            get { return Assignment == COPY_PARAMETERS; }
        }

        public bool DetatchForReassignment
        {
            get { return Assignment == DETACH_PARAMETERS; }
        }

        public bool IncrementNode
        {
            get { return Assignment == INCREMENT_NODE; }
        }

        public bool IncrementObject
        {
            get { return Assignment == INCREMENT_OBJECT; }
        }

        public bool IncrementParameter
        {
            get { return Assignment == INCREMENT_PARAMETER; }
        }

        /// <summary>
        /// The three increment values share one spinner; only the one matching the selected option
        /// has meaning.
        /// </summary>
        public int IncrementNodeValue
        {
            get { return (int)incrementUpDown.Value; }
        }

        public int IncrementObjectValue
        {
            get { return (int)incrementUpDown.Value; }
        }

        public int IncrementParameterValue
        {
            get { return (int)incrementUpDown.Value; }
        }

        /// <summary>
        /// Offers bumping the device address (controls whose system functions or device states
        /// name a device).
        /// </summary>
        public bool EnableNodeAssignmentOptions
        {
            set
            {
                // False changes nothing; each true replaces the whole list and reselects Copy
                // parameters, so when several of these setters run the last one wins.
                if (value)
                {
                    SetAssignmentOptions(new string[] { COPY_PARAMETERS, DETACH_PARAMETERS, INCREMENT_NODE });
                }
            }
        }

        /// <summary>
        /// Offers bumping the device and the object address (graphs bound to channels).
        /// </summary>
        public bool EnableNodeAndObjectAssignmentOptions
        {
            set
            {
                if (value)
                {
                    SetAssignmentOptions(new string[] { COPY_PARAMETERS, DETACH_PARAMETERS, INCREMENT_NODE, INCREMENT_OBJECT });
                }
            }
        }

        /// <summary>
        /// Offers every kind of address bump (controls bound to parameters).
        /// </summary>
        public bool EnableAllAssignmentOptions
        {
            set
            {
                if (value)
                {
                    SetAssignmentOptions(new string[] { COPY_PARAMETERS, DETACH_PARAMETERS, INCREMENT_NODE, INCREMENT_OBJECT, INCREMENT_PARAMETER });
                }
            }
        }

        /// <summary>
        /// Offers only copying or dropping the system functions.
        /// </summary>
        public bool EnableSystemFuncAssignmentOptions
        {
            set
            {
                if (value)
                {
                    SetAssignmentOptions(new string[] { COPY_PARAMETERS, DETACH_PARAMETERS });
                }
            }
        }

        public void EnableAssignmentSelectionCombo(bool enable)
        {
            assignmentCombo.Enabled = enable;
            // Same rule as assignmentCombo_SelectedIndexChanged: the spinner is usable only while
            // the combo is enabled and an increment option is chosen.
            incrementUpDown.Enabled = enable && (IncrementNode || IncrementObject || IncrementParameter);
        }

        private void SetAssignmentOptions(string[] options)
        {
            assignmentCombo.Items.Clear();
            assignmentCombo.Items.AddRange(options);
            // Selecting the first item, Copy parameters, fires
            // assignmentCombo_SelectedIndexChanged, which disables the increment spinner.
            assignmentCombo.SelectedIndex = 0;
        }

        private void assignmentCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reading assignmentCombo.Enabled means that after
            // EnableAssignmentSelectionCombo(false), a later selection change cannot switch the
            // spinner back on.
            incrementUpDown.Enabled = assignmentCombo.Enabled && (IncrementNode || IncrementObject || IncrementParameter);
        }

        #endregion
    }
}
