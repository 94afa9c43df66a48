/*
 * Turns an IHProParamsValuesControl into a short summary for display by counting its state
 * indication items and state variable items. A null array counts as zero. Conversion from a string
 * is refused, while other source types still fall through to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows a multi-state button's "Values Matrix" entry (the property returns the control, an
    /// IHProParamsValuesControl) as the size of the matrix, e.g. "4 States, 2 Parameters". Text
    /// cannot be typed in; the matrix is edited with ParamsValuesEditor.
    /// </summary>
    public class IHProParamsValuesControlConverter : TypeConverter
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
                IHProParamsValuesControl pvc = value as IHProParamsValuesControl;
                // A value that is null or not of this control type is shown as "No States".
                if (pvc == null)
                {
                    return "No States";
                }
                StateIndicationItem[] states = pvc.StateIndicationItems;
                StateVariableItem[] svis = pvc.StateVariableItems;
                int stateCount = (states == null) ? 0 : states.Length;
                int paramCount = (svis == null) ? 0 : svis.Length;
                // For example, 1 state and 0 parameters give "1 State" with no parameter part, and
                // 0 states and 3 parameters give "No States, 3 Parameters".
                string text = (stateCount == 0) ? "No States" : (stateCount == 1) ? "1 State" : stateCount.ToString() + " States";
                if (paramCount == 1)
                {
                    text += ", 1 Parameter";
                }
                else if (paramCount > 1)
                {
                    text += ", " + paramCount.ToString() + " Parameters";
                }
                return text;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
