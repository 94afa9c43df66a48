using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Tests.Networking;

namespace TELTANEX.VALRIBEX.Tests.Plugins
{
    /// <summary>
    /// The preferences a host hands the plug-ins.
    /// </summary>
    public class PluginPreferences : IApplicationPreferences
    {
        public bool RecycleControlPanel { get; set; }
        public bool RecycleDevicePanel { get; set; }
        public FormTypes DevicePanel_DefaultMode { get; set; }
        public bool EnableControlTransparency { get; set; }
        public string DefaultStartDirectory { get; set; }
        public bool EnableHiQExportParameterClipboards { get; set; }
    }

    /// <summary>
    /// Makes devices the way the program does: through the product catalogue, which knows the
    /// plug-ins' products as the plug-in cache lists them (from their ProductDefinitionNode).
    /// </summary>
    public static class Catalogue
    {
        /// <summary>
        /// The channel the devices are made with, which keeps what they send.
        /// </summary>
        public static readonly CapturingMessaging Messaging = new Networking.CapturingMessaging();

        public static T Create<T>(ushort address, string name) where T : Node
        {
            return (T)NodeCollectionManager.CreateProduct(name, ClassNameOf(typeof(T)), address, false, null, true, "");
        }

        /// <summary>
        /// Makes a device from the element of a saved venue the reader is on.
        /// </summary>
        public static T Open<T>(ushort address, string name, XmlTextReader reader) where T : Node
        {
            return (T)NodeCollectionManager.CreateProduct(name, ClassNameOf(typeof(T)), address, false, reader, true, "");
        }

        private static string ClassNameOf(Type type)
        {
            TELTANEX.VALRIBEX.Networking.IQMessaging.GlobalMessaging = Messaging;
            ProductDefinitionNode def = (ProductDefinitionNode)Attribute.GetCustomAttribute(type, typeof(ProductDefinitionNode));
            if (NodeCollectionManager.Instance.Products.FindProductClassName(def.NodeManagerClassName) == null)
            {
                ProductInfo pi = new ProductInfo(def.Products[0], def.NodeManagerClassID, def.NodeManagerClassName);
                pi.AssemblyClassName = type.FullName;
                pi.DllFileName = type.Assembly.Location;
                NodeCollectionManager.Instance.Products.Add(pi);
            }
            return def.NodeManagerClassName;
        }
    }

    /// <summary>
    /// Base of the plug-in fixtures: the host's preferences, devices made through the catalogue
    /// and added to the venue, and everything they opened closed and removed after each test.
    /// </summary>
    public abstract class PluginTests
    {
        private List<Node> _made = new List<Node>();

        [SetUp]
        public void SetUpHost()
        {
            TeltaNexApplication.Preferences = new PluginPreferences();
            Catalogue.Messaging.Sent.Clear();
        }

        [TearDown]
        public void RemoveDevices()
        {
            foreach (Form f in new List<Form>(
                Application.OpenForms.OfType<Form>()))
            {
                f.Close();
            }
            foreach (Node n in _made)
            {
                NodeCollectionManager.Instance.RemoveNode(n.Address);
                n.Dispose();
            }
            _made.Clear();
        }

        /// <summary>
        /// A device of a product, offline, in the venue.
        /// </summary>
        protected T Make<T>(ushort address) where T : Node
        {
            T node = Catalogue.Create<T>(address, "Amp " + address);
            NodeCollectionManager.Instance.AddNode(node);
            _made.Add(node);
            return node;
        }
    }
}
