/*
 * Checks that a NodeDataObject gathers nodes under the "Node" format, the one given to its
 * constructor first and then those passed to SetData, and that the factory lookup returns an
 * assembly's own BasicNodeFactory subclass, here PlugInFactory, falling back to BasicNodeFactory
 * for any other assembly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Core
{
    /// <summary>
    /// A plug-in's own device factory, as a plug-in library would bring it.
    /// </summary>
    public class PlugInFactory : BasicNodeFactory
    {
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
            // SetData accepts only nodes; anything else throws a plain Exception.
            Assert.Throws<Exception>(() => data.SetData("not a node"));
        }

        // Finding a plug-in's device factory and creating devices.
        [Test]
        public void AnAssemblysOwnFactoryIsFoundAndTheBasicFactoryOtherwise()
        {
            Assert.IsInstanceOf<PlugInFactory>(AbstractNodeFactory.GetNodeFactoryForAssembly(Assembly.GetExecutingAssembly()));
            Assert.AreEqual(typeof(BasicNodeFactory), AbstractNodeFactory.GetNodeFactoryForAssembly(typeof(XmlReader).Assembly).GetType());
            // A null assembly also yields the basic factory rather than throwing.
            Assert.AreEqual(typeof(BasicNodeFactory), AbstractNodeFactory.GetNodeFactoryForAssembly(null).GetType());
        }
    }
}
