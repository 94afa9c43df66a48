/*
 * Turns a ProductInfo into a device object for the venue: CreateProduct asks FindProductType for
 * the plug-in class, then picks a constructor whose shape depends on whether an XML reader was
 * given. A null type falls back to a plain Node, while a named class that cannot be found, or that
 * lacks the matching constructor, ends in an exception rather than a fallback. The conversion
 * members report no targets, and the two that would convert throw NotSupportedException.
 */
using System;
using System.Reflection;
using System.Xml;
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The node factory for plug-ins that bring none of their own. It makes a product from its
    /// plug-in class, found by the ProductInfo's class name in the plug-in library (or in the
    /// libraries already loaded), through its constructor (address, online, messaging[, reader]).
    /// A product with no plug-in class becomes a plain Node named after the product. It converts
    /// nothing.
    /// </summary>
    public class BasicNodeFactory : AbstractNodeFactory
    {
        public override IVenueDevice CreateProduct(ProductInfo pi, ushort addr, XmlTextReader r, IQMessaging messaging)
        {
            // Null here means only that the ProductInfo names no class; a named class that was not
            // found has already thrown.
            Type type = FindProductType(pi);
            if (type == null)
            {
                // Every product is created with online set to false, here and in both argument
                // lists below.
                Node node = new Node(addr, false, messaging);
                node.Name = pi.ProductName;
                node.ClassID = pi.NodeClassID;
                node.ClassName = pi.NodeClassName;
                return node;
            }
            // args and argTypes must stay in step: with a reader the four-parameter constructor is
            // required, and the three-parameter one is never tried.
            object[] args = r == null
                ? new object[] { addr, false, messaging }
                : new object[] { addr, false, messaging, r };
            Type[] argTypes = r == null
                ? new Type[] { typeof(ushort), typeof(bool), typeof(IQMessaging) }
                : new Type[] { typeof(ushort), typeof(bool), typeof(IQMessaging), typeof(XmlTextReader) };
            ConstructorInfo ctor = type.GetConstructor(argTypes);
            if (ctor == null)
            {
                throw new MissingMethodException(type.FullName, ".ctor");
            }
            return (IVenueDevice)ctor.Invoke(args);
        }

        private static Type FindProductType(ProductInfo pi)
        {
            if (string.IsNullOrEmpty(pi.AssemblyClassName))
            {
                return null;
            }
            // The plug-in library is searched first; a class missing there still falls through to
            // the libraries already loaded.
            if (!string.IsNullOrEmpty(pi.DllFileName))
            {
                Type type = Assembly.LoadFrom(pi.DllFileName).GetType(pi.AssemblyClassName);
                if (type != null)
                {
                    return type;
                }
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = a.GetType(pi.AssemblyClassName);
                if (type != null)
                {
                    return type;
                }
            }
            throw new TypeLoadException("The product class " + pi.AssemblyClassName + " was not found.");
        }

        /// <summary>
        /// Returning empty arrays lets callers see that nothing converts without catching the
        /// exceptions Convert and ConvertXml throw.
        /// </summary>
        public override Type[] GetConvertibleTypes(Type t)
        {
            return new Type[0];
        }

        public override string[] GetConvertibleFileExtensionDescriptions(Type t)
        {
            return new string[0];
        }

        public override bool CanConvert(Type from, Type to)
        {
            return false;
        }

        public override IVenueDevice Convert(IVenueDevice fromNode, Type toType)
        {
            throw new NotSupportedException("Devices of type " + fromNode.GetType().Name + " cannot be converted.");
        }

        public override void ConvertXml(string fromXml, IVenueDevice toNode)
        {
            throw new NotSupportedException("Devices of type " + toNode.GetType().Name + " cannot be converted.");
        }
    }
}
