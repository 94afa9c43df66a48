/*
 * Type converter that shows an array of SVEle items in a property grid as a count of addresses and
 * refuses text input. Converting from a string is reported as unsupported, and a string passed in
 * anyway yields null. Every other source or destination type is passed to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Summary description for EleItemsConverter.
    /// </summary>
    public class EleItemsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Reporting false for strings means the summary text cannot be typed back in to
            // replace the array.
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

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // A value that is not an SVEle[] throws InvalidCastException here, while null
                // passes the cast and becomes "No Addresses". For example, three items give "3
                // Addresses".
                SVEle[] svItems = (SVEle[])value;
                if (svItems == null || svItems.Length == 0)
                    return "No Addresses";
                else
                    if (svItems.Length == 1)
                        return "1 Address";
                    else
                        return svItems.Length.ToString() + " Addresses";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
