/*
 * Lets a property grid show a DiscreteItem[] value as a count instead of its contents, and refuses
 * typed text. CanConvertFrom answers false for strings, ConvertFrom returns null for one, and
 * ConvertTo a string goes through CountText; every other type goes to TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows a DiscreteItem[] as its element count: "No Elements", "1 Element", "3 Elements".
    /// Text cannot be typed in.
    /// </summary>
    public class ValueArrayCountConverter : TypeConverter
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
                // The "as" cast gives null for any value that is not a DiscreteItem[], and
                // CountText shows null as "No Elements".
                return CountText(value as DiscreteItem[]);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// The count text for items; null counts as empty.
        /// </summary>
        internal static string CountText(DiscreteItem[] items)
        {
            if (items == null || items.Length == 0)
            {
                return "No Elements";
            }
            if (items.Length == 1)
            {
                return "1 Element";
            }
            // Two or more items reach this line: 3 items give "3 Elements".
            return items.Length.ToString() + " Elements";
        }
    }
}
