/*
 * Checks that the shared node manager files a node under its address, refuses a second node with
 * that address, and raises its added and removing events around each change. It also checks that
 * FormId and IQNetAddress compare by value, survive copying and reading back from text, and
 * compare against null without throwing.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Core
{
    [TestFixture]
    public class RegistryTests
    {
        [Test]
        public void NodesAreAddedFoundAndRemovedByAddress()
        {
            // The manager is one shared instance, so the finally block unhooks both handlers and
            // removes address 901 again, leaving it as found even when an assertion fails.
            NodeCollectionManager ncm = NodeCollectionManager.Instance;
            List<string> events = new List<string>();
            NodeEventDelegate added = delegate(Node n) { events.Add("added " + n.Address); };
            // The removing handler records whether the node can still be found, so the expected
            // "removing 901True" shows the event fires before the node leaves the collection.
            NodeEventDelegate removing = delegate(Node n) { events.Add("removing " + n.Address + (ncm.GetNodeByAddress(n.Address) != null)); };
            ncm.NodeAdded += added;
            ncm.NodeRemoving += removing;
            try
            {
                Node node = new Node(901, false, null);
                ncm.AddNode(node);
                Assert.AreSame(node, ncm.GetNodeByAddress(901));
                Assert.Contains((ushort)901, ncm.AddressList);
                Assert.Throws<ArgumentException>(() => ncm.AddNode(new Node(901, false, null)));

                Assert.IsTrue(ncm.RemoveNode(901));
                Assert.IsNull(ncm.GetNodeByAddress(901));
                // A second removal of the same address returns false instead of throwing, which
                // lets the finally block remove it unconditionally.
                Assert.IsFalse(ncm.RemoveNode(901));
                CollectionAssert.DoesNotContain(ncm.RootNodeCollection, node);
                Assert.AreEqual(new[] { "added 901", "removing 901True" }, events.ToArray());
            }
            finally
            {
                ncm.NodeAdded -= added;
                ncm.NodeRemoving -= removing;
                ncm.RemoveNode(901);
            }
        }

        [Test]
        public void FormIdsAreEqualByValueAndReadBackFromText()
        {
            FormId a = new FormId(5, 1, 0x7800);
            FormId b = FormId.FromString(a.ToString());
            Assert.IsTrue(a == b);
            Assert.IsTrue(a.Equals(b));
            Assert.AreEqual(a.GetHashCode(), b.GetHashCode());
            Assert.IsTrue(a != new FormId(5, 0, 0x7800));
            Assert.IsFalse(a == null);
            Assert.IsTrue(FormId.FromString(FormId.UNINITIALIZED_ID).IsEmpty);
            // A string with too few parts, or null, gives null rather than an exception.
            Assert.IsNull(FormId.FromString("5-1"));
            Assert.IsNull(FormId.FromString(null));
        }

        [Test]
        public void NetworkAddressesAreEqualByValue()
        {
            IQNetAddress a = new IQNetAddress(5, 0, 0x1E0001);
            IQNetAddress copy = new IQNetAddress(a);
            Assert.IsTrue(a == copy);
            Assert.IsTrue(new List<IQNetAddress> { copy }.Contains(a));
            copy.node += 1;
            Assert.IsTrue(a != copy);
            Assert.IsFalse(a == null);
            Assert.IsTrue((IQNetAddress)null == null);
        }
    }
}
