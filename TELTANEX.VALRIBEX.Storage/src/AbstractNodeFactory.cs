using System;
using TELTANEX.VALRIBEX.TeltaNexApp;
using System.Xml;
using TELTANEX.VALRIBEX.Networking;
using System.Reflection;

namespace TELTANEX.VALRIBEX.Storage
{
	/// <summary>
	/// To use the storage library in different contexts, the must provide an instance of this class to the 
	/// converter.
	/// </summary>
    public abstract class AbstractNodeFactory
    {
        /// <summary>
        /// Creates an instance of IVenueDevice given the info 
        /// </summary>
        /// <param name="pi">ProductInfo</param>
        /// <param name="addr">Address</param>
        /// <param name="r">XmlTextReader</param>
        /// <param name="messaging">IQMessaging</param>
        /// <returns></returns>
        public abstract IVenueDevice CreateProduct(ProductInfo pi, ushort addr, XmlTextReader r, IQMessaging messaging);

        /// <summary>
        /// Lists the types a device of type t can be turned into.
        /// </summary>
        public abstract Type[] GetConvertibleTypes(Type t);
        public abstract string[] GetConvertibleFileExtensionDescriptions(Type t);

        /// <summary>
        /// Check this before calling Convert with the same pair of types.
        /// </summary>
        public abstract bool CanConvert(Type from, Type to);
        public abstract IVenueDevice Convert(IVenueDevice fromNode, Type toType);

        /// <summary>
        /// Converts a node xml that has been saved from a different DRC into this one.
        /// </summary>
        /// <param name="fromXml"></param>
        /// <param name="toNode"></param>
        public abstract void ConvertXml(string fromXml, IVenueDevice toNode);

        /// <summary>
        /// Returns the first node factory found in the given assembly, or a basic factory if there is none.
        /// </summary>
        /// <param name="assembly"></param>
        /// <returns></returns>
        public static AbstractNodeFactory GetNodeFactoryForAssembly(Assembly assembly)
        {
            // A null assembly is not an error; it falls through to the basic factory.
            if (assembly != null)
            {
                // GetTypes throws if any type in the library cannot be loaded, so one bad type
                // stops the whole search.
                foreach (Type t in assembly.GetTypes())
                {
                    if (t.IsSubclassOf(typeof(AbstractNodeFactory)))
                    {
                        // Only the first subclass in GetTypes order is used, and that order is not
                        // guaranteed. Abstract subclasses also match, and CreateInstance needs a
                        // public parameterless constructor.
                        return (AbstractNodeFactory) assembly.CreateInstance(t.FullName);
                    }
                }
            }

            return new BasicNodeFactory();
        }
    }
}
