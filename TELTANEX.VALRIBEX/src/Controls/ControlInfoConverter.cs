/*
 * Lets the designer show a control info value as text while refusing to turn typed text back into
 * a value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;

using TELTANEX.VALRIBEX.Storage;


namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Converts control info values to their display text.
    /// </summary>
    public class ControlInfoConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Returning false for string tells callers such as the property grid that typed text
            // cannot be converted; other source types fall back to the base converter.
            if (sourceType == typeof(string))
            {
                return false;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
                                System.Globalization.CultureInfo culture,
                                object value)
        {
            // Any string that still arrives converts to null instead of throwing.
            if (value is string) return null;

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture,
            object value,
            Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // The value must implement IControlInfo, or the cast throws InvalidCastException.
                // Example: HappyClassName Fader and CtrlName Main display as Fader : "Main".
                IControlInfo ctrlInfo = (IControlInfo)value;
                return string.Format("{0} : \"{1}\"", ctrlInfo.HappyClassName, ctrlInfo.CtrlName);
            }
                
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
