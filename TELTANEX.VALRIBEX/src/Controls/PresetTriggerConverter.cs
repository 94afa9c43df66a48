/*
 * Only conversion to and from string is handled here; every other source or target type goes to
 * the base TypeConverter, and ConditionText supplies the comparison sign for the summary.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows a preset trigger's "Event" entry (the property returns the trigger itself) as a
    /// summary of its rule, e.g. "When value >= 3: Panel Preset", or "&lt;not configured&gt;"
    /// while the rule is incomplete. Text cannot be typed in; the rule is edited with
    /// PresetTriggerEditor.
    /// </summary>
    public class PresetTriggerConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                // Returning false keeps the property grid from offering a text box for the entry.
                return false;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // A string that still reaches ConvertFrom yields null, not a trigger.
                return null;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                IPresetTriggerLogicSupport trigger = value as IPresetTriggerLogicSupport;
                LogicStatement statement = (trigger == null) ? null : trigger.Statement;
                // A value that is null or not an IPresetTriggerLogicSupport, a missing statement,
                // or one not yet Ready all give the placeholder.
                if (statement == null || !statement.Ready)
                {
                    return "<not configured>";
                }
                // The threshold uses the given culture, or the current culture when none is
                // passed; GREATER_THAN_OR_EQUAL_TO with threshold 3 gives "When value >= 3".
                string text = "When value " + ConditionText(statement.Condition) + " " +
                    statement.Threshold.ToString(culture ?? CultureInfo.CurrentCulture);
                // A named activation event takes precedence over audio; with neither, nothing
                // follows the threshold.
                if (!String.IsNullOrEmpty(statement.ActivationEvent))
                {
                    text += ": " + statement.ActivationEvent;
                }
                else if (statement.ActivationPlayAudio)
                {
                    text += ": Play Audio";
                }
                // The suffix comes after any action, e.g. "When value < 2: Play Audio (disabled)".
                if (!statement.IsEnabled)
                {
                    text += " (disabled)";
                }
                return text;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// The comparison sign for a condition, e.g. "&gt;=" for GREATER_THAN_OR_EQUAL_TO.
        /// </summary>
        internal static string ConditionText(LogicStatement.PresetCondition condition)
        {
            switch (condition)
            {
                case LogicStatement.PresetCondition.GREATER_THAN: return ">";
                case LogicStatement.PresetCondition.LESS_THAN: return "<";
                case LogicStatement.PresetCondition.EQUAL_TO: return "=";
                case LogicStatement.PresetCondition.NOT_EQUAL_TO: return "<>";
                case LogicStatement.PresetCondition.GREATER_THAN_OR_EQUAL_TO: return ">=";
                case LogicStatement.PresetCondition.LESS_THAN_OR_EQUAL_TO: return "<=";
            }
            // A condition outside the switch shows as its enum member name.
            return condition.ToString();
        }
    }
}
