using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// One entry of a discrete (list, combo, radio) control: the text shown to the user and the
    /// parameter value, as a unit string, that selecting it sends.
    /// </summary>
    [TypeConverter(typeof(DiscreteItemConverter))]
    public class DiscreteItem
    {
        private string _label;
        private string _value;

        /// <summary>
        /// Creates an entry with an empty label and value.
        /// </summary>
        public DiscreteItem()
        {
            _label = "";
            _value = "";
        }

        /// <summary>
        /// Creates an entry showing label and sending value.
        /// </summary>
        public DiscreteItem(string label, string value)
        {
            _label = label;
            _value = value;
        }

        /// <summary>
        /// The text shown for this entry.
        /// </summary>
        [Description("The text shown for this entry.")]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        /// <summary>
        /// The parameter value, as a unit string, this entry stands for.
        /// </summary>
        [Description("The parameter value, in the parameter's units, this entry sends.")]
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    /// <summary>
    /// Lets the forms designer write a DiscreteItem as new DiscreteItem(label, value), so a
    /// ValueArray set in the designer survives code generation.
    /// </summary>
    public class DiscreteItemConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            DiscreteItem item = value as DiscreteItem;
            if (destinationType == typeof(InstanceDescriptor) && item != null)
            {
                ConstructorInfo ci = typeof(DiscreteItem).GetConstructor(new Type[] { typeof(string), typeof(string) });
                return new InstanceDescriptor(ci, new object[] { item.Label, item.Value }, true);
            }
            if (destinationType == typeof(string) && item != null)
            {
                // "Label = Value", or just the label when both are the same.
                if (item.Label == item.Value)
                {
                    return item.Label ?? "";
                }
                return (item.Label ?? "") + " = " + (item.Value ?? "");
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
