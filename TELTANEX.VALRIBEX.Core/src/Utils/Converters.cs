/*
 * Supplies type converters that property sheets use to turn values into display text and back.
 * EnumDescConverter maps enum members to and from the text of TeltaNexCommon.GetEnumDescription
 * and falls back to EnumConverter for anything else. PercentDblConverter shows a double fraction
 * as a percentage and divides typed percentages by 100.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Shows an enum member by the text of its Description attribute, and reads that text back.
    /// Members without a description show their name.
    /// </summary>
    public class EnumDescConverter : EnumConverter
    {
        private Type _enumType;

        public EnumDescConverter(Type type)
            : base(type)
        {
            _enumType = type;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a value of exactly the enum type given at construction is translated. Other
            // values and target types go to EnumConverter.
            if (destinationType == typeof(string) && value != null && value.GetType() == _enumType)
            {
                return Description(_enumType, value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s != null)
            {
                // Members are tried in Enum.GetValues order and compared case-sensitively, and the
                // first member whose text matches is returned. Text that matches no description
                // falls through to EnumConverter, which reads member names.
                foreach (object member in Enum.GetValues(_enumType))
                {
                    if (Description(_enumType, member) == s)
                    {
                        return member;
                    }
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        private static string Description(Type type, object value)
        {
            return TeltaNexCommon.GetEnumDescription((Enum)value);
        }
    }

    /// <summary>
    /// Font converter of the property sheet.
    /// </summary>
    public class TeltaNexFontContverter : FontConverter
    {
    }

    /// <summary>
    /// Shows a fraction as a percentage ("20 %" for 0.2) and reads a percentage back.
    /// </summary>
    public class PercentDblConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s != null)
            {
                s = s.Replace("%", "").Trim();
                // Every % sign is removed, so "20 %" and "20" both give 0.2. Text that is not a
                // number makes double.Parse throw.
                return double.Parse(s, culture ?? CultureInfo.CurrentCulture) / 100.0;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double)
            {
                // One decimal place is kept, so 0.12345 shows as "12.3 %" and reads back as 0.123.
                return ((double)value * 100.0).ToString("0.#", culture ?? CultureInfo.CurrentCulture) + " %";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
