using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Where a property is shown within its category in the property sheet; lower comes first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        private int _order;

        public PropertyOrderAttribute(int order)
        {
            _order = order;
        }

        public int Order
        {
            get { return _order; }
        }
    }

    /// <summary>
    /// Shows an object's properties expandable in the property sheet, in PropertyOrder order;
    /// properties without an order follow in name order.
    /// </summary>
    public class PropertiesTypeConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            List<PropertyDescriptor> ordered = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in properties)
            {
                ordered.Add(pd);
            }
            ordered.Sort(delegate(PropertyDescriptor a, PropertyDescriptor b)
            {
                int result = Order(a).CompareTo(Order(b));
                return result != 0 ? result : string.Compare(a.Name, b.Name, StringComparison.Ordinal);
            });
            string[] names = ordered.ConvertAll(delegate(PropertyDescriptor pd) { return pd.Name; }).ToArray();
            return properties.Sort(names);
        }

        private static int Order(PropertyDescriptor pd)
        {
            PropertyOrderAttribute attr = (PropertyOrderAttribute)pd.Attributes[typeof(PropertyOrderAttribute)];
            return attr == null ? int.MaxValue : attr.Order;
        }
    }
}
