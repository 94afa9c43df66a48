using System;
using System.ComponentModel;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows a rotary encoder's "Addresses" entry (the property returns the encoder itself) as the
    /// number of connected parameters: "No Addresses", "1 Address", "2 Addresses". Items whose
    /// SV id is 65534 or 65535 are placeholders and are not counted. Text cannot be typed in; the
    /// addresses are edited with RotaryEncoderEditor.
    /// </summary>
    public class ThisRotaryEncoderConverter : TypeConverter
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
                TeltaNexRotaryEncoder encoder = value as TeltaNexRotaryEncoder;
                int count = 0;
                if (encoder != null && encoder.StateVariableItems != null)
                {
                    foreach (StateVariableItem svi in encoder.StateVariableItems)
                    {
                        if (svi != null && svi.svID < 65534)
                        {
                            count++;
                        }
                    }
                }
                if (count == 0)
                {
                    return "No Addresses";
                }
                if (count == 1)
                {
                    return "1 Address";
                }
                return count.ToString() + " Addresses";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
