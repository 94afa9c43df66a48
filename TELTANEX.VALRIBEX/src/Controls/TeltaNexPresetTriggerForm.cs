using System.Collections.Generic;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Edits one logic rule of the venue: its name, the comparison of its parameters against a
    /// threshold, and what happens when the rule becomes true (activation) and false again
    /// (deactivation). The rule keeps the parameters it has. After OK, Statement is a new rule
    /// with the edited settings; otherwise it is the rule that was given.
    /// </summary>
    public class TeltaNexPresetTriggerForm : ItemListEditForm
    {
        private readonly List<LogicStatement> _statements;
        private PresetTriggerEditor.RuleSettings _settings;
        private LogicStatement _statement;

        /// <param name="readOnly">Shows the rule without letting it be changed.</param>
        /// <param name="statements">The other rules of the venue.</param>
        public TeltaNexPresetTriggerForm(bool readOnly, List<LogicStatement> statements)
        {
            _statements = statements;
            Text = "Logic Rule";
            Hint = "When the parameter value meets the condition the activation actions run; when it no longer does, the deactivation actions run (unless Single Shot).";
            Statement = new LogicStatement();
            ((Control)AcceptButton).Enabled = !readOnly;
        }

        public LogicStatement Statement
        {
            get { return _statement; }
            set
            {
                _statement = value;
                _settings = new PresetTriggerEditor.RuleSettings(value);
                if (string.IsNullOrEmpty(_settings.Name))
                {
                    _settings.Name = "Rule " + (_statements.Count + 1);
                }
                SetSingleItem(_settings);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (DialogResult == DialogResult.OK)
            {
                List<StateVariableItem> items = _statement.StateVariableItems ?? new List<StateVariableItem>();
                _statement = _settings.CreateStatement(_statement, items.ToArray());
            }
        }
    }
}
