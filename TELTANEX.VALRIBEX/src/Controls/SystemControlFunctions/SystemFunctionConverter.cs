using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Shows a control's list of system functions in the property grid as a count. The text cannot
    /// be typed back; the list is edited with the SystemFunctionEditor.
    /// </summary>
    public class SystemFunctionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return false;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                return null;

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// A null or empty list reads "No Functions", one function "1 Function", otherwise "N
        /// Functions".
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                List<SystemFunction> functions = value as List<SystemFunction>;
                if (functions == null || functions.Count == 0)
                    return "No Functions";
                else if (functions.Count == 1)
                    return "1 Function";
                else
                    return functions.Count.ToString() + " Functions";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
