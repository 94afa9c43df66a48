using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Core
{
    /// <summary>
    /// A plug-in's own device factory, as a plug-in library would bring it.
    /// </summary>
    public class PlugInFactory : BasicNodeFactory
    {
    }

    /// <summary>
    /// A product class, as a plug-in library defines it.
    /// </summary>
    public class PlugInAmp : Node
    {
        public PlugInAmp(ushort address, bool online, IQMessaging messaging)
            : base(address, online, messaging)
        {
            Name = "Plug-in amp";
        }
    }

    [TestFixture]
    public class StorageJobTests
    {
        // Carrying devices in a data object.
        [Test]
        public void NodesPutIntoANodeDataObjectComeBackUnderTheNodeFormat()
        {
            Node first = new Node(1, false, null);
            Node second = new Node(2, false, null);
            NodeDataObject data = new NodeDataObject(first);
            data.SetData(new Node[] { second });

            Assert.IsTrue(data.GetDataPresent("Node"));
            List<Node> nodes = (List<Node>)data.GetData("Node");
            CollectionAssert.AreEqual(new Node[] { first, second }, nodes);
            Assert.AreEqual(2, data.DataCount);
            Assert.Throws<Exception>(() => data.SetData("not a node"));
        }

        // Finding a plug-in's device factory and creating devices.
        [Test]
        public void AnAssemblysOwnFactoryIsFoundAndTheBasicFactoryOtherwise()
        {
            Assert.IsInstanceOf<PlugInFactory>(AbstractNodeFactory.GetNodeFactoryForAssembly(Assembly.GetExecutingAssembly()));
            Assert.AreEqual(typeof(BasicNodeFactory), AbstractNodeFactory.GetNodeFactoryForAssembly(typeof(XmlReader).Assembly).GetType());
            Assert.AreEqual(typeof(BasicNodeFactory), AbstractNodeFactory.GetNodeFactoryForAssembly(null).GetType());
        }

        // Finding a plug-in's device factory and creating devices.
        [Test]
        public void TheBasicFactoryCreatesADeviceFromProductInfo()
        {
            AbstractNodeFactory factory = new BasicNodeFactory();

            Node plain = (Node)factory.CreateProduct(new ProductInfo("Amp 3000", 143, "Amp3000"), 12, null, null);
            Assert.AreEqual(12, plain.Address);
            Assert.AreEqual("Amp 3000", plain.Name);
            Assert.AreEqual(143, plain.ClassID);
            Assert.AreEqual("Amp3000", plain.ClassName);

            ProductInfo pi = new ProductInfo("Plug-in amp", 147, "PlugInAmp");
            pi.AssemblyClassName = typeof(PlugInAmp).FullName;
            IVenueDevice device = factory.CreateProduct(pi, 13, null, null);
            Assert.IsInstanceOf<PlugInAmp>(device);
            Assert.AreEqual(13, ((Node)device).Address);

            pi.AssemblyClassName = "No.Such.Product";
            Assert.Throws<TypeLoadException>(() => factory.CreateProduct(pi, 14, null, null));
        }
    }
}
