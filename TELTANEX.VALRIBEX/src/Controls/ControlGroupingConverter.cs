using System;
using System.ComponentModel;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows a control's Grouping text ("Grouped" / "Un-grouped") read-only: grouping is changed
    /// with the group commands, never by typing, so text is not accepted.
    /// </summary>
    public class ControlGroupingConverter : StringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return false;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                string text = value as string;
                return String.IsNullOrEmpty(text) ? "Un-grouped" : text;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
