/*
 * Acts as the master panels view itself, recording every added, removed, changed and renamed call
 * in _seen so that tests can check the order of notifications. SetUp builds a fresh link table,
 * test device, DesignerHost and manager, registers a Levels panel type for the test device's
 * class, and points the singleton presenter at this view, the manager and the host. Tests drive
 * the presenter or the manager, read back the manager's panels and the host's running forms, and
 * undo through the Caretaker singleton. Tests that move the device restore its address in a
 * finally block so that later tests find it at TestDevice.Address.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Tests.Controls;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// Master panels: a panel type that a plug-in offers, panels made of it for chosen devices,
    /// kept in the panel list with undo, saved in the venue and following their devices.
    /// </summary>
    [TestFixture]
    public class MasterPanelTests : IMasterPanelsView
    {
        private DesignerHost _host;
        private MasterControlPanelManager _manager;
        private MasterPanelPresenter _presenter;
        private TestDevice _device;
        /// <summary>
        /// Holds notifications in the order they arrive and is cleared at the start of every test.
        /// </summary>
        private readonly List<string> _seen = new List<string>();

        public MasterPanelPresenter MCPPresenter { get; set; }

        public void PanelAdded(string panelName) { _seen.Add("added " + panelName); }
        public void PanelRemoved(string panelName) { _seen.Add("removed " + panelName); }
        public void PanelChanged(string panelName) { _seen.Add("changed " + panelName); }
        /// <summary>
        /// Only the new name is recorded, and oldName is ignored.
        /// </summary>
        public void PanelRenamed(string oldName, string newName) { _seen.Add("renamed " + newName); }

        [SetUp]
        public void SetUp()
        {
            _seen.Clear();
            // The program makes the link table of controls and devices when it starts.
            ControlLinkManager.CreateInstance();
            _device = new TestDevice();
            _host = new DesignerHost();
            _manager = new MasterControlPanelManager();
            _manager.Initialize();
            // The plug-in's panel type: the controls library's own master panel, for devices of
            // the test device's class.
            _manager.AddMasterControlPanel(new MasterControlPanelType("Levels", typeof(MasterControlPanel).FullName,
                typeof(MasterControlPanel).Assembly.Location, new List<ushort> { _device.Node.NodeManager.ClassID }));
            // The presenter is a singleton, so Initialize re-points it at this test's view,
            // manager and host every time.
            _presenter = MasterPanelPresenter.Instance;
            _presenter.Initialize(this, _manager, _host);
        }

        [TearDown]
        public void TearDown()
        {
            // Closes every form the host opened so that no running panel outlives the test.
            _host.CloseAll();
            _device.Dispose();
        }

        /// <summary>
        /// Builds an item of the registered panel type that holds one PanelNode for the test device
        /// at its current address.
        /// </summary>
        private MasterControlPanelItem NewItem(string name)
        {
            return new MasterControlPanelItem(typeof(MasterControlPanel).FullName, "", name,
                new List<PanelNode> { new PanelNode(_device.Node.Name, _device.Node.ClassName, _device.Node.ClassID, TestDevice.Address) });
        }

        [Test]
        public void AMasterPanelMadeForADeviceRunsAndIsRenamedAndRemovedWithUndo()
        {
            _presenter.AddPanel(NewItem("Levels 1"));
            Assert.IsTrue(_presenter.ActivatePanel("Levels 1"));
            // The host keys running forms by the string form of the panel's FormId.
            FormId id = _manager.GetFormId("Levels 1");
            MasterControlPanel running = (MasterControlPanel)_host.Running[id.ToString()];
            Assert.AreEqual("Levels 1", running.PanelName);

            _presenter.RenamePanel("Levels 1", "Front");
            Assert.IsTrue(_presenter.Contains("Front"));
            _presenter.RemovePanel("Front");
            // Removing the panel also closes its running form and empties the manager.
            Assert.IsFalse(_host.IsPanelActive(id));
            Assert.AreEqual(0, _manager.PanelCount);
            // Each Undo reverses one step, newest first: first the removal, then the rename, then
            // the add.
            Caretaker.Instance.Undo();
            Assert.IsTrue(_presenter.Contains("Front"));
            Caretaker.Instance.Undo();
            Assert.IsTrue(_presenter.Contains("Levels 1"));
            Caretaker.Instance.Undo();
            Assert.AreEqual(0, _manager.PanelCount);
            // Undo notifies the view just as the forward steps do, so the log pairs each action
            // with its reverse.
            CollectionAssert.AreEqual(new[] { "added Levels 1", "renamed Front", "removed Front", "added Front",
                "renamed Levels 1", "removed Levels 1" }, _seen);
        }

        [Test]
        public void MasterPanelsAndPanelTypesAreKeptInTheVenueXml()
        {
            // Writes both kinds of item under one MasterControlPanels element, which FromXml reads
            // after MoveToContent. The second item is a channel panel that carries its own channel
            // list.
            StringWriter text = new StringWriter();
            using (XmlWriter w = XmlWriter.Create(text))
            {
                w.WriteStartElement("MasterControlPanels");
                NewItem("Levels 1").ToXml(w, null, null);
                List<Channel> channels = new List<Channel> { new Channel("Out A", 1, eChannelType.Output) };
                new MasterChannelPanelItem("Channels", "plug.dll", "Mains", new List<PanelNode>
                    { new PanelNodeChannel("Amp", "AmpClass", 1, TestDevice.Address, channels) }).ToXml(w, null, null);
                w.WriteEndElement();
            }
            using (XmlReader r = XmlReader.Create(new StringReader(text.ToString())))
            {
                r.MoveToContent();
                _manager.FromXml(r, false);
            }
            // Panels are listed by name, so the two read items appear as Levels 1 and Mains.
            CollectionAssert.AreEquivalent(new[] { "Levels 1", "Mains" }, _manager.PanelIds);
            Assert.AreEqual(TestDevice.Address, _manager.GetPanel("Levels 1").Nodes[0].Address);
            PanelNodeChannel mains = (PanelNodeChannel)_manager.GetPanel("Mains").Nodes[0];
            Assert.AreEqual("Out A", mains.Channels[0].Name);

            // Panel types have their own XElement round trip, which keeps the class name, the
            // supported class IDs in order and the genus.
            MasterControlPanelType type = new MasterControlPanelType("Meters", "Plug.Meters", "plug.dll", new List<ushort> { 3, 9 });
            type.PanelGenus = SupportedNodes.PanelGenus.MONITOR;
            MasterControlPanelType read = new MasterControlPanelType();
            read.FromXml(XElement.Parse(type.ToXml().ToString()));
            Assert.AreEqual("Plug.Meters", read.AssemblyClassName);
            CollectionAssert.AreEqual(new ushort[] { 3, 9 }, read.SupportedNodes);
            Assert.AreEqual(SupportedNodes.PanelGenus.MONITOR, read.PanelGenus);
        }

        [Test]
        public void AMasterPanelFollowsItsDeviceToANewAddress()
        {
            _presenter.AddPanel(NewItem("Lab levels"));
            _presenter.ActivatePanel("Lab levels");
            // After moving the device to 4011, the stored node must follow it, while the running
            // form stays under the same name.
            NodeCollectionManager.Instance.ChangeNodeAddress(TestDevice.Address, 4011);
            try
            {
                Assert.AreEqual(4011, _manager.GetPanel("Lab levels").Nodes[0].Address);
                MasterControlPanel running = (MasterControlPanel)_host.Running[_manager.GetFormId("Lab levels").ToString()];
                Assert.AreEqual("Lab levels", running.PanelName);
            }
            finally
            {
                // Moves the device back even when an assertion fails, since the node collection
                // outlives the test.
                NodeCollectionManager.Instance.ChangeNodeAddress(4011, TestDevice.Address);
            }
        }

        [Test]
        public void AChannelPanelsDeviceKeepsItsOwnChannelsAtANewAddress()
        {
            // Two devices of the same class sit in one channel panel, each with a different
            // channel, and only mine changes address.
            PanelNodeChannel other = new PanelNodeChannel("Amp 2", _device.Node.ClassName, _device.Node.ClassID, 4002,
                new List<Channel> { new Channel("Out A", 1, eChannelType.Output) });
            PanelNodeChannel mine = new PanelNodeChannel(_device.Node.Name, _device.Node.ClassName, _device.Node.ClassID, TestDevice.Address,
                new List<Channel> { new Channel("Out B", 2, eChannelType.Output) });
            _manager.AddPanel(new MasterChannelPanelItem("Channels", "", "Mains", new List<PanelNode> { other, mine }));
            NodeCollectionManager.Instance.ChangeNodeAddress(TestDevice.Address, 4011);
            try
            {
                List<PanelNode> nodes = _manager.GetPanel("Mains").Nodes;
                // Each node is looked up by address, which shows that channels stay with their own
                // device across the move.
                Assert.AreEqual("Out A", ((PanelNodeChannel)nodes.Find(n => n.Address == 4002)).Channels[0].Name);
                Assert.AreEqual("Out B", ((PanelNodeChannel)nodes.Find(n => n.Address == 4011)).Channels[0].Name);
            }
            finally
            {
                NodeCollectionManager.Instance.ChangeNodeAddress(4011, TestDevice.Address);
            }
        }

        [Test]
        public void TheDeviceChooserGivesThePanelTheChosenDevices()
        {
            // Adds a second node of the test device's class at 4002 so that the chooser can offer
            // it.
            Node second = new Node(4002, false, null);
            second.Name = "Amp 2";
            second.VirtualDevices.Add(new NodeManager(_device.Node.NodeManager.ClassID, second));
            NodeCollectionManager.Instance.AddNode(second);
            try
            {
                _presenter.AddPanel(NewItem("Levels 1"));
                using (MasterControlPanelDevices chooser = new MasterControlPanelDevices("Levels 1", _presenter))
                {
                    DeviceListSelector list = (DeviceListSelector)typeof(MasterControlPanelDevices)
                        .GetField("deviceListSelector", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chooser);
                    // The chooser starts with the panel's current device selected.
                    CollectionAssert.AreEqual(new[] { _device.Node }, list.GetSelectedNodes());
                    list.SetSelectedNodes(new List<Node> { second });
                    chooser.Show();
                    ((Button)chooser.AcceptButton).PerformClick();
                }
                // Accepting replaces the panel's node list rather than adding to it, and the view
                // is told that the panel changed.
                List<PanelNode> nodes = _manager.GetPanel("Levels 1").Nodes;
                Assert.AreEqual(1, nodes.Count);
                Assert.AreEqual(4002, nodes[0].Address);
                Assert.Contains("changed Levels 1", _seen);
            }
            finally
            {
                // Removes the extra node so that later tests see only the test device.
                NodeCollectionManager.Instance.RemoveNode(4002);
            }
        }
    }
}
