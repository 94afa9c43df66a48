using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shows a StateIndicationItem in the property grid as a one-line summary (state name and
    /// label) and lets the forms designer write it as new StateIndicationItem() followed by its
    /// property assignments. Text cannot be typed in; the item is edited with StateIndicationEditor.
    /// </summary>
    public class IHProStateIndicationConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return false;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string) || destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// A string reads like 'On - "ON"' (the label is left out when empty, and "(image)" is
        /// added when the state has a backing image); a null item reads "(none)".
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            StateIndicationItem item = value as StateIndicationItem;
            if (destinationType == typeof(string))
            {
                if (item == null)
                {
                    return "(none)";
                }
                string text = item.ToString();
                if (!String.IsNullOrEmpty(item.LabelText) && item.LabelText != text)
                {
                    text += " - \"" + item.LabelText + "\"";
                }
                if (item.BackingImage != null)
                {
                    text += " (image)";
                }
                return text;
            }
            if (destinationType == typeof(InstanceDescriptor) && item != null)
            {
                // Not complete: the designer creates the item with the default constructor and
                // then writes each serializable property.
                ConstructorInfo ci = typeof(StateIndicationItem).GetConstructor(Type.EmptyTypes);
                return new InstanceDescriptor(ci, null, false);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
