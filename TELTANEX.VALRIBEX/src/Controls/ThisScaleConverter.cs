using System;
using System.ComponentModel;
using System.Globalization;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows a meter's "Custom Ticks" entry (the property returns the meter itself, an
    /// ICustomScale) as its scale mode and tick count, e.g. "Arbitrary (5 Ticks)" or "None".
    /// Text cannot be typed in; the ticks are edited with CustomScaleEditor.
    /// </summary>
    public class ThisScaleConverter : TypeConverter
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
                ICustomScale scale = value as ICustomScale;
                if (scale == null)
                {
                    return "None";
                }
                string mode;
                switch (scale.ScaleMode)
                {
                    case CustomScaleMode.RealValues:
                        mode = "Real Values";
                        break;
                    case CustomScaleMode.Arbitrary:
                        mode = "Arbitrary";
                        break;
                    default:
                        // Without custom ticks the meter draws its default scale.
                        return "None";
                }
                TickData[] ticks = scale.TickData;
                int count = (ticks == null) ? 0 : ticks.Length;
                return mode + " (" + count.ToString() + ((count == 1) ? " Tick)" : " Ticks)");
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
