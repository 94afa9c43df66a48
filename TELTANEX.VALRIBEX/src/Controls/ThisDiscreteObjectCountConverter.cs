using System;
using System.ComponentModel;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows a discrete control's "Values List" entry (the property returns the control itself)
    /// as the number of entries in its list, e.g. "3 Elements". Text cannot be typed in; the list
    /// is edited with DiscreteEditor.
    /// </summary>
    public class ThisDiscreteObjectCountConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return false;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                return null;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                TeltaNexDiscreteControl ctrl = value as TeltaNexDiscreteControl;
                return ValueArrayCountConverter.CountText((ctrl == null) ? null : ctrl.ValueArray);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
