/*
 * Resolves names and objects against the designer host's container: a component's name is its site
 * name, and a name is looked up in the container's Components collection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace TELTANEX.VALRIBEX.Components.Services
{
    /// <summary>
    /// Names and finds the components of one design surface (the designer names a control by its
    /// site).
    /// </summary>
    public class ReferenceService : IReferenceService
    {
        private IDesignerHost _host;

        public ReferenceService(IDesignerHost host)
        {
            _host = host;
        }

        public IComponent GetComponent(object reference)
        {
            // Any object that is not an IComponent gives null.
            return reference as IComponent;
        }

        public string GetName(object reference)
        {
            IComponent component = reference as IComponent;
            // Null both for non-components and for components not yet sited.
            return component != null && component.Site != null ? component.Site.Name : null;
        }

        public object GetReference(string name)
        {
            return _host.Container.Components[name];
        }

        public object[] GetReferences()
        {
            return GetReferences(typeof(object));
        }

        /// <summary>
        /// Only components of the host's container are returned; the parameterless overload passes
        /// typeof(object), which matches all of them.
        /// </summary>
        public object[] GetReferences(Type baseType)
        {
            ArrayList references = new ArrayList();
            foreach (IComponent component in _host.Container.Components)
            {
                if (baseType.IsInstanceOfType(component))
                {
                    references.Add(component);
                }
            }
            return references.ToArray();
        }
    }
}
