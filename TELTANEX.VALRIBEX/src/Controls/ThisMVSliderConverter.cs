/*
 * Converter for a multi-parameter slider that shows in a property grid how many parameter
 * addresses the slider holds, counted from its EleStateVariableItems. Text input is refused:
 * CanConvertFrom answers false for strings, and ConvertFrom returns null for them. The wording
 * matches EleItemsConverter, but this converter starts from the slider instead of the array. Other
 * conversions go to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Summary description for ThisMVSliderConverter.
    /// </summary>
    public class ThisMVSliderConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Answering false for strings keeps the summary read-only in the grid.
            if (sourceType == typeof(string))
                return false;

            return base.CanConvertFrom (context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) 
        {
            if (value is string)
                return null;

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
        {
            if (destinationType==typeof(string))
            {
                // Throws InvalidCastException if the value is not a TeltaNexMVSlider.
                TeltaNexMVSlider mvs = (TeltaNexMVSlider)value;
                SVEle[] svItems=mvs.EleStateVariableItems;
                // A null or empty array gives "No Addresses", one item gives "1 Address", and four
                // items give "4 Addresses".
                if (svItems==null||svItems.Length==0)
                    return "No Addresses";
                else
                    if (svItems.Length==1)
                        return "1 Address";
                    else
                        return svItems.Length.ToString()+" Addresses";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
