using System;
using System.ComponentModel;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows an LED's "Color Values" / "Image Values" entry (the property returns the LED itself)
    /// as the number of value ranges it has, e.g. "2 Colors" or "3 Images". Text cannot be typed
    /// in; the ranges are edited with MinMaxEditor.
    /// </summary>
    public class ThisLEDObjectConverter : TypeConverter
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
                TeltaNexLEDBase led = value as TeltaNexLEDBase;
                int count = (led == null) ? 0 : led.GetMinMaxCount();
                string noun = (led is TeltaNexImgList) ? "Image" : "Color";
                if (count == 0)
                {
                    return "No " + noun + "s";
                }
                if (count == 1)
                {
                    return "1 " + noun;
                }
                return count.ToString() + " " + noun + "s";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
