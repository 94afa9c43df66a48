using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace TELTANEX.VALRIBEX.Components.Services
{
    /// <summary>
    /// Lets each component's designer filter the attributes, events and properties the property
    /// grid shows (the controls' designers hide the properties a panel author must not change).
    /// </summary>
    public class TypeDescriptorFilterService : ITypeDescriptorFilterService
    {
        private IDesignerHost _host;

        public TypeDescriptorFilterService(IDesignerHost host)
        {
            _host = host;
        }

        private IDesignerFilter GetFilter(IComponent component)
        {
            return _host.GetDesigner(component) as IDesignerFilter;
        }

        public bool FilterAttributes(IComponent component, IDictionary attributes)
        {
            IDesignerFilter filter = GetFilter(component);
            if (filter != null)
            {
                filter.PreFilterAttributes(attributes);
                filter.PostFilterAttributes(attributes);
            }
            return filter != null;
        }

        public bool FilterEvents(IComponent component, IDictionary events)
        {
            IDesignerFilter filter = GetFilter(component);
            if (filter != null)
            {
                filter.PreFilterEvents(events);
                filter.PostFilterEvents(events);
            }
            return filter != null;
        }

        public bool FilterProperties(IComponent component, IDictionary properties)
        {
            IDesignerFilter filter = GetFilter(component);
            if (filter != null)
            {
                filter.PreFilterProperties(properties);
                Hashtable all = new Hashtable(properties);
                filter.PostFilterProperties(properties);
                // The framework's designers still read some of the properties a control hides
                // (Locked, Dock, the grid settings): those stay, out of the property grid's sight.
                foreach (DictionaryEntry entry in all)
                {
                    PropertyDescriptor hidden = entry.Value as PropertyDescriptor;
                    if (hidden != null && !properties.Contains(entry.Key))
                    {
                        properties[entry.Key] = TypeDescriptor.CreateProperty(hidden.ComponentType, hidden, BrowsableAttribute.No);
                    }
                }
            }
            return filter != null;
        }
    }
}
