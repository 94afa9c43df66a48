using System;
using System.ComponentModel;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows a DeviceStateLogic as its own summary sentence, e.g. "On if 1 of 3 devices are
    /// online", or "&lt;disconnected&gt;" when there is none. Text cannot be typed in; the logic
    /// is edited with DeviceStateLogicEditor.
    /// </summary>
    public class DeviceStateLogicConverter : TypeConverter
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
                DeviceStateLogic logic = value as DeviceStateLogic;
                return (logic == null) ? "<disconnected>" : logic.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
