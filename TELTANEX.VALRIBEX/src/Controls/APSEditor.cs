using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The parameter address editor of a parameter control: the advanced parameter search on
    /// top, the parameters assigned to the control below. The user finds parameters, adds them
    /// (Add, or by dragging them onto the list) and removes assigned ones; OK returns the
    /// assignments in StateVariableItems, Cancel leaves them as they were given. Only
    /// parameters whose kind the control can show (ControlType) are accepted.
    /// </summary>
    public partial class APSEditor : Form
    {
        private bool _isLaunchedFromRuleWizard;
        private TeltaNexSVControl _svControlToEdit;

        /// <param name="isLaunchedFromRuleWizard">True when the rule wizard opens the editor, so
        /// the search leaves out the devices rules cannot use (PCM devices)</param>
        public APSEditor(bool isLaunchedFromRuleWizard)
        {
            _isLaunchedFromRuleWizard = isLaunchedFromRuleWizard;
            InitializeComponent();
        }

        /// <summary>
        /// The assigned parameters. Set them before showing the editor; after OK they are the
        /// edited assignments.
        /// </summary>
        public StateVariableItem[] StateVariableItems
        {
            get { return _currentAssignments.StateVariableItems; }
            set { _currentAssignments.StateVariableItems = value; }
        }

        /// <summary>
        /// The kinds of parameter the edited control can show.
        /// </summary>
        public eControlCompatibility ControlType
        {
            get { return _currentAssignments.ControlType; }
            set { _currentAssignments.ControlType = value; }
        }

        /// <summary>
        /// The control whose parameters are edited; its name is shown in the title.
        /// </summary>
        public TeltaNexSVControl SVControlToEdit
        {
            get { return _svControlToEdit; }
            set
            {
                _svControlToEdit = value;
                string name = (value != null) ? value.CtrlName : null;
                Text = String.IsNullOrEmpty(name) ? "Parameter Address Editor" : "Parameter Address Editor - " + name;
            }
        }

        /// <summary>
        /// Starts the search once the editor is shown, and marks the parameters already assigned.
        /// </summary>
        private void APSEditor_Load(object sender, EventArgs e)
        {
            _apsControl.Initialize(_isLaunchedFromRuleWizard);
            _apsControl.AssignmentChanged(_currentAssignments, EventArgs.Empty);
        }

        private void _currentAssignments_SVAssignmentsChanged(object sender, EventArgs e)
        {
            _okButton.Enabled = true;
            EnableButton(_addButton, false);
            EnableButton(_removeButton, _currentAssignments.SelectedItemCount > 0);
            _apsControl.AssignmentChanged(sender, e);
        }

        private void _currentAssignments_SelectedItemsChanged(object sender, int numOfItems)
        {
            EnableButton(_removeButton, numOfItems > 0);
        }

        private void _apsControl_ParameterSelectionChanged(object sender, EventArgs e)
        {
            List<StateVariable> selectedParams = _apsControl.SelectedParameters;
            EnableButton(_addButton, selectedParams.Count > 0 && _currentAssignments.ValidateList(selectedParams));
        }

        private void _addButton_Click(object sender, EventArgs e)
        {
            _currentAssignments.AddParameters(_apsControl.SelectedParameters);
            EnableButton(_addButton, false);
        }

        private void _removeButton_Click(object sender, EventArgs e)
        {
            _currentAssignments.RemoveParameters();
            EnableButton(_removeButton, false);
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void _helpButton_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void APSEditor_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
            hlpevent.Handled = true;
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/Parameter_Address_Editor.htm");
        }

        /// <summary>
        /// Enables or disables a button; an enabled one is drawn bold.
        /// </summary>
        private static void EnableButton(Button button, bool enable)
        {
            button.Enabled = enable;
            FontStyle style = enable ? FontStyle.Bold : FontStyle.Regular;
            if (button.Font.Style != style)
            {
                button.Font = new Font(button.Font, style);
            }
        }
    }
}
