/*
 * Lets a designer edit the rule of a preset trigger in a modal dialog and attaches drop-down lists
 * to the rule's fields. EditValue copies the trigger's current LogicStatement into a RuleSettings
 * object and shows it in an ItemListEditForm. On OK, RuleSettings.CreateStatement builds a fresh
 * statement over the control's parameters, and EditValue installs it and records it for undo. The
 * nested converters fill the drop-downs for the event, log type and log priority fields from enum
 * names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Edits the rule of a preset trigger (the "Event" entry, whose property returns the trigger
    /// itself): the comparison of the attached parameters against a threshold, and what happens
    /// when the rule becomes true (activation) and false again (deactivation). The rule's fields
    /// are shown in a dialog; on OK a new LogicStatement over the trigger's parameters replaces
    /// the old one as one undoable change.
    /// </summary>
    public class PresetTriggerEditor : UITypeEditor
    {
        /// <summary>
        /// Returning Modal makes the property grid show its ellipsis button, which opens EditValue;
        /// a null context falls through to Modal.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // A multi-selection arrives as an array; the rule is edited for one trigger at a time.
            if (context != null && context.Instance is Array)
            {
                // None removes the button, so EditValue is never reached for several selected
                // triggers at once.
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Always returns the same object it was given; the edit takes effect by replacing
        /// trigger.Statement on that object, not through the return value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TeltaNexSVControl ctrl = value as TeltaNexSVControl;
            IPresetTriggerLogicSupport trigger = value as IPresetTriggerLogicSupport;
            // The value must be both a TeltaNexSVControl and an IPresetTriggerLogicSupport;
            // anything else comes back untouched, with no dialog.
            if (ctrl == null || trigger == null)
            {
                return value;
            }
            // With no parameters there is nothing to compare, and CreateStatement would mark the
            // statement not Ready, so the dialog is refused up front.
            if (ctrl.StateVariableItems.Length == 0)
            {
                MessageBox.Show("Must set parameter first.", "Preset Trigger");
                return value;
            }
            // Without a provider or editor service the form is shown as a plain modal dialog
            // instead of through the designer.
            IWindowsFormsEditorService edSrv = null;
            if (provider != null)
            {
                edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            }

            // A trigger with no statement yet is edited from a default one, and that default is
            // also what an undo restores.
            LogicStatement oldStatement = trigger.Statement ?? new LogicStatement();
            RuleSettings settings = new RuleSettings(oldStatement);
            // The form is disposed when this block ends, but settings stays usable because the
            // dialog's grid edits that object in place.
            using (ItemListEditForm form = new ItemListEditForm())
            {
                form.Text = "Preset Trigger Event";
                form.Hint = "When the parameter value meets the condition the activation actions run; when it no longer does, the deactivation actions run (unless Single Shot).";
                form.SetSingleItem(settings);
                DialogResult result = (edSrv != null) ? edSrv.ShowDialog(form) : form.ShowDialog();
                // Cancel or closing the dialog leaves the trigger as it was and records no undo
                // entry.
                if (result != DialogResult.OK)
                {
                    return value;
                }
            }

            // The statement is built only after OK, so the old statement stays intact while the
            // dialog is open and remains available for undo.
            LogicStatement newStatement = settings.CreateStatement(oldStatement, ctrl.StateVariableItems);
            trigger.Statement = newStatement;
            ctrl.InvalidateEx();
            // The old and new statements are recorded as one property change named Statement, so
            // one undo swaps back the whole rule.
            EditorUndoHelper.RecordPropertyChange(ctrl, "Statement", oldStatement, newStatement);
            return value;
        }

        /// <summary>
        /// The editable fields of a LogicStatement, as shown in the dialog's property grid.
        /// </summary>
        internal sealed class RuleSettings
        {
            /// <summary>
            /// Copies every field the dialog shows, so unchanged fields go back into the new
            /// statement with the same values.
            /// </summary>
            public RuleSettings(LogicStatement statement)
            {
                Name = statement.Name;
                Condition = statement.Condition;
                Threshold = statement.Threshold;
                SingleShot = statement.IsSingleShot;
                Enabled = statement.IsEnabled;
                MomentaryPreset = statement.MomentaryPresetEnabled;
                ActivationEvent = statement.ActivationEvent;
                ActivationQualifier = statement.ActivationQualifier;
                ActivationAction = statement.ActivationAction;
                ActivationPlayAudio = statement.ActivationPlayAudio;
                ActivationAudioFile = statement.ActivationAudioFile;
                ActivationLogType = statement.ActivationLogType;
                ActivationLogPriority = statement.ActivationLogPriority;
                ActivationLogMessage = statement.ActivationLogMessage;
                DeactivationEvent = statement.DeactivationEvent;
                DeactivationQualifier = statement.DeactivationQualifier;
                DeactivationAction = statement.DeactivationAction;
                DeactivationPlayAudio = statement.DeactivationPlayAudio;
                DeactivationLogType = statement.DeactivationLogType;
                DeactivationLogPriority = statement.DeactivationLogPriority;
                DeactivationLogMessage = statement.DeactivationLogMessage;
            }

            /// <summary>
            /// The digit prefixes on the categories set their order, because the property grid
            /// sorts categories by name: Rule, then Activation, then Deactivation.
            /// </summary>
            [Category("1 Rule"), DisplayName("Name"), Description("A name for this rule.")]
            public string Name { get; set; }

            [Category("1 Rule"), DisplayName("Condition"), Description("How the parameter value is compared with the threshold.")]
            public LogicStatement.PresetCondition Condition { get; set; }

            [Category("1 Rule"), DisplayName("Threshold"), Description("The value, in the parameter's units, the parameter is compared with.")]
            public double Threshold { get; set; }

            [Category("1 Rule"), DisplayName("Single Shot"), Description("Run the activation once, and never the deactivation.")]
            public bool SingleShot { get; set; }

            [Category("1 Rule"), DisplayName("Enabled"), Description("Whether the rule is evaluated.")]
            public bool Enabled { get; set; }

            [Category("1 Rule"), DisplayName("Momentary Preset"), Description("Store the devices' state on activation and restore it on deactivation.")]
            public bool MomentaryPreset { get; set; }

            /// <summary>
            /// The converter limits this field to a blank entry or one of the spaced event names.
            /// </summary>
            [Category("2 Activation"), DisplayName("Event"), Description("What to recall when the condition becomes true.")]
            [TypeConverter(typeof(ActionEventConverter))]
            public string ActivationEvent { get; set; }

            [Category("2 Activation"), DisplayName("Qualifier"), Description("Panel Preset: the panel name. Device Preset: the device address.")]
            public string ActivationQualifier { get; set; }

            [Category("2 Activation"), DisplayName("Action"), Description("The preset number (or venue index) to recall.")]
            public string ActivationAction { get; set; }

            [Category("2 Activation"), DisplayName("Play Audio"), Description("Play the audio file on activation.")]
            public bool ActivationPlayAudio { get; set; }

            [Category("2 Activation"), DisplayName("Audio File"), Description("The sound played on activation.")]
            [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
            public string ActivationAudioFile { get; set; }

            [Category("2 Activation"), DisplayName("Log Type"), Description("Type of the log entry written on activation (none when empty).")]
            [TypeConverter(typeof(LogTypeConverter))]
            public string ActivationLogType { get; set; }

            [Category("2 Activation"), DisplayName("Log Priority"), Description("Priority of the log entry written on activation.")]
            [TypeConverter(typeof(LogPriorityConverter))]
            public string ActivationLogPriority { get; set; }

            [Category("2 Activation"), DisplayName("Log Message"), Description("Text of the log entry written on activation.")]
            public string ActivationLogMessage { get; set; }

            [Category("3 Deactivation"), DisplayName("Event"), Description("What to recall when the condition becomes false again; empty repeats the activation event.")]
            [TypeConverter(typeof(ActionEventConverter))]
            public string DeactivationEvent { get; set; }

            [Category("3 Deactivation"), DisplayName("Qualifier"), Description("Panel Preset: the panel name. Device Preset: the device address.")]
            public string DeactivationQualifier { get; set; }

            [Category("3 Deactivation"), DisplayName("Action"), Description("The preset number (or venue index) to recall.")]
            public string DeactivationAction { get; set; }

            [Category("3 Deactivation"), DisplayName("Stop Audio"), Description("Stop the activation sound on deactivation.")]
            public bool DeactivationPlayAudio { get; set; }

            [Category("3 Deactivation"), DisplayName("Log Type"), Description("Type of the log entry written on deactivation (none when empty).")]
            [TypeConverter(typeof(LogTypeConverter))]
            public string DeactivationLogType { get; set; }

            [Category("3 Deactivation"), DisplayName("Log Priority"), Description("Priority of the log entry written on deactivation.")]
            [TypeConverter(typeof(LogPriorityConverter))]
            public string DeactivationLogPriority { get; set; }

            [Category("3 Deactivation"), DisplayName("Log Message"), Description("Text of the log entry written on deactivation.")]
            public string DeactivationLogMessage { get; set; }

            /// <summary>
            /// A copy of old with these settings, bound to the trigger's parameters. It is Ready
            /// when it has something to do, and starts un-fired.
            /// </summary>
            public LogicStatement CreateStatement(LogicStatement old, StateVariableItem[] svis)
            {
                // Starts from a copy of old so that any statement state not edited here carries
                // over to the new statement.
                LogicStatement st = new LogicStatement(old);
                // A new list over the control's current parameters; the statement is rebound to
                // them on every edit.
                st.StateVariableItems = new List<StateVariableItem>(svis);
                // Null fields from the grid become empty strings, so later code can test Length
                // without null checks.
                st.Name = Name ?? "";
                st.Condition = Condition;
                st.Threshold = Threshold;
                st.IsSingleShot = SingleShot;
                st.MomentaryPresetEnabled = MomentaryPreset;
                st.ActivationEvent = ActivationEvent ?? "";
                st.ActivationQualifier = ActivationQualifier ?? "";
                st.ActivationAction = ActivationAction ?? "";
                st.ActivationPlayAudio = ActivationPlayAudio;
                st.ActivationLogType = ActivationLogType ?? "";
                st.ActivationLogPriority = ActivationLogPriority ?? "";
                st.ActivationLogMessage = ActivationLogMessage ?? "";
                st.DeactivationEvent = DeactivationEvent ?? "";
                st.DeactivationQualifier = DeactivationQualifier ?? "";
                st.DeactivationAction = DeactivationAction ?? "";
                st.DeactivationPlayAudio = DeactivationPlayAudio;
                st.DeactivationLogType = DeactivationLogType ?? "";
                st.DeactivationLogPriority = DeactivationLogPriority ?? "";
                st.DeactivationLogMessage = DeactivationLogMessage ?? "";

                string audioFile = ActivationAudioFile ?? "";
                // The sound is looked up again only when the file name changed or the copy has no
                // sound item; otherwise the existing item is kept.
                if (audioFile != (old.ActivationAudioFile ?? "") || st.SoundItem == null)
                {
                    // An empty file name clears the sound instead of looking one up.
                    st.SoundItem = (audioFile.Length > 0) ? SoundLibrarian.Instance.LookupResource(audioFile, ResType.FILE) : null;
                }
                st.ActivationAudioFile = audioFile;

                // A log entry counts only when type, priority and message are all filled; for
                // example, a type and message with no priority make logs false.
                bool logs = st.ActivationLogType.Length > 0 && st.ActivationLogPriority.Length > 0 && st.ActivationLogMessage.Length > 0;
                // For example, with two parameters, no event, Play Audio on and an audio file set,
                // Ready is true; with Play Audio on but no file, and nothing else set, it is
                // false.
                st.Ready = st.StateVariableItems.Count > 0 &&
                    (st.ActivationEvent.Length > 0 || (st.ActivationPlayAudio && audioFile.Length > 0) || logs);
                st.Fired = false;
                st.Active = true;
                // Last, because setting IsEnabled rebuilds the statement's watcher control from the
                // parameter list.
                st.IsEnabled = Enabled;
                return st;
            }
        }

        /// <summary>
        /// Offers an empty entry and the names of an enum, as the rule engine reads them.
        /// </summary>
        internal abstract class EnumNamesConverter : StringConverter
        {
            /// <summary>
            /// Read on every GetStandardValues call, so the list always reflects the enum as it
            /// currently is.
            /// </summary>
            private readonly Type _enumType;

            protected EnumNamesConverter(Type enumType)
            {
                _enumType = enumType;
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Exclusive makes the grid offer a drop-down list only, so no free text can be typed
            /// in.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                List<string> values = new List<string>();
                // The blank first entry lets a field be cleared, which the Log Type descriptions
                // treat as no log entry.
                values.Add("");
                // Names come in the order Enum.GetNames returns, which is by underlying value.
                foreach (string name in Enum.GetNames(_enumType))
                {
                    values.Add(Show(name));
                }
                return new StandardValuesCollection(values);
            }

            /// <summary>
            /// The entry shown for an enum name; the name itself unless a converter says otherwise.
            /// </summary>
            protected virtual string Show(string name)
            {
                return name;
            }
        }

        /// <summary>
        /// Offers the action events ("Panel Preset", "Device Preset", ...). The rule engine
        /// ignores the spaces when it reads them.
        /// </summary>
        internal sealed class ActionEventConverter : EnumNamesConverter
        {
            public ActionEventConverter()
                : base(typeof(ActionEvents))
            {
            }

            protected override string Show(string name)
            {
                // The extra capacity is only a starting size; the builder grows if a name needs
                // more spaces.
                StringBuilder sb = new StringBuilder(name.Length + 4);
                for (int i = 0; i < name.Length; i++)
                {
                    // A space goes before every capital except the first character; for example, a
                    // name "DevicePreset" gives "Device Preset", and consecutive capitals such as
                    // "AB" give "A B".
                    if (i > 0 && Char.IsUpper(name[i]))
                    {
                        sb.Append(' ');
                    }
                    sb.Append(name[i]);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Offers the log types by their exact names, which the rule engine parses.
        /// </summary>
        internal sealed class LogTypeConverter : EnumNamesConverter
        {
            /// <summary>
            /// Show is not overridden, so entries are the enum names exactly as declared.
            /// </summary>
            public LogTypeConverter()
                : base(typeof(logType))
            {
            }
        }

        /// <summary>
        /// Offers the log priorities by their exact names, which the rule engine parses.
        /// </summary>
        internal sealed class LogPriorityConverter : EnumNamesConverter
        {
            /// <summary>
            /// As with log types, the entries are the bare enum names, with only the blank entry
            /// added.
            /// </summary>
            public LogPriorityConverter()
                : base(typeof(logPriority))
            {
            }
        }
    }
}
