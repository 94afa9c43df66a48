/*
 * Lets the Windows Forms designer recreate an SVEle in generated code by calling a constructor. It
 * reports that it can convert to InstanceDescriptor and builds one around the value's
 * parameterless constructor. All other conversions go to PropertiesTypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Controls;
namespace TELTANEX.VALRIBEX.Controls
{
    class SVEleConverter : PropertiesTypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                Type t = value.GetType();
                ConstructorInfo ctor = t.GetConstructor(Type.EmptyTypes);
                // The null argument list matches the parameterless constructor. The false flag
                // marks the descriptor as incomplete, so the serializer also writes the object's
                // property values after creating it. A type with no parameterless constructor
                // gives a null ctor here.
                return new InstanceDescriptor(ctor, null, false);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
