/*
 * Tests the plug-in catalogue from end to end. The setup points the application's static
 * cache-file and preparse-tool paths at the test directory and deletes any old cache, so every
 * test starts with no cache; the teardown restores the default relative names. One test runs the
 * tool as a separate process and reads the XML it writes. Two tests load the catalogue through
 * DllLoader.LoadProducts, which has to create the cache first, then build devices by reflection
 * and look up their master panels. One test round-trips single records through ToXml and FromXml,
 * and one checks the tool's daily log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using AssemblyPreparseUtility;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Tests.Catalogue
{
    /// <summary>
    /// The catalogue of the plug-ins: the cache tool, run beside the test library, writes the
    /// cache, and DllLoader reads it into the program.
    /// </summary>
    [TestFixture]
    public class CatalogueTests
    {
        /// <summary>
        /// The test directory is where the built tool and the test libraries sit side by side, so
        /// both the cache path and the tool path are taken from it.
        /// </summary>
        private static string Folder
        {
            get { return TestContext.CurrentContext.TestDirectory; }
        }

        private static string CachePath
        {
            get { return Path.Combine(Folder, "assembly.cache"); }
        }

        [SetUp]
        public void PointAtTheToolBesideTheTests()
        {
            // These statics are global to the application. Setting them here makes the tool and
            // DllLoader read and write the test folder rather than the working directory, so this
            // must run before any tool or loader call.
            TeltaNexApplication.CachedAssemblyFileName = CachePath;
            TeltaNexApplication.AssemblyPreparserName = Path.Combine(Folder, "AssemblyPreparseUtility.exe");
            // File.Delete does nothing when the file is absent, so a run with no cache does not
            // fail. Removing an existing cache forces the loading tests to build it again.
            File.Delete(CachePath);
        }

        [TearDown]
        public void RemoveTheCache()
        {
            File.Delete(CachePath);
            // Restores the relative default names so that no later fixture is left pointing at the
            // test folder.
            TeltaNexApplication.CachedAssemblyFileName = "assembly.cache";
            TeltaNexApplication.AssemblyPreparserName = "AssemblyPreparseUtility.exe";
        }

        // The cache tool, run from its folder, lists the products, toolbox controls, master panel
        // types and shared parameters of the libraries there.
        [Test]
        public void TheCacheToolListsWhatTheLibrariesBesideItDefine()
        {
            // The tool is started with no arguments. Waiting for it to exit ensures the cache file
            // is complete before it is loaded below.
            using (Process tool = Process.Start(TeltaNexApplication.AssemblyPreparserName))
            {
                tool.WaitForExit();
            }

            // Each record is a direct child of the root element. Single fails if the test
            // library's product is listed twice or not at all.
            XElement cache = XElement.Load(CachePath);
            XElement product = cache.Elements("ProductInfo").Single(e => (string)e.Attribute("ProductName") == "Test Amp");
            // The product must name the concrete class the program will instantiate, so the
            // attribute has to hold that type's full name.
            Assert.AreEqual(typeof(CatalogueAmp).FullName, (string)product.Attribute("AssemblyClassName"));
            Assert.IsNotNull(product.Element("ToolBoxImage"));
            Assert.IsTrue(cache.Elements("ControlAttributeInfo").Any(e => (string)e.Attribute("ToolboxName") == "Test - Knob"));
            XElement monitor = cache.Elements("MasterControlPanelType").Single(e => (string)e.Attribute("Name") == "Test Monitor");
            Assert.AreEqual("MONITOR", (string)monitor.Attribute("PanelGenus"));
            XElement shared = cache.Elements("CollaborationInfoEx").Single(e => (string)e.Attribute("Type") == "PEQ");
            // The shared parameters are child elements, and AreEqual compares their order as well
            // as their content.
            CollectionAssert.AreEqual(new[] { "Gain", "Mute" }, shared.Elements("Parameter").Select(e => e.Value));
        }

        // At start-up the program loads the catalogue, the tool making the missing cache first;
        // a device of a loaded product is made by reflection and finds its master panel type.
        [Test]
        public void LoadingTheCatalogueMakesAMissingCacheAndHandsTheProductsToTheProgram()
        {
            CatalogueHost host = new CatalogueHost();
            MasterControlPanelManager panels = new MasterControlPanelManager();

            // No cache exists at this point because the setup deleted it, so this call has to run
            // the tool before it can read anything.
            DllLoader.LoadProducts(host, panels);

            Assert.IsTrue(host.Completed);
            Assert.IsTrue(File.Exists(CachePath));
            Assert.AreEqual("Test - Knob", host.Controls.Single(c => c.ClassName == typeof(CatalogueKnob).FullName).ToolboxName);
            // The PEQ shared-parameter group must list node class ID 9001 among its members once
            // the catalogue is loaded.
            Assert.IsTrue(DllLoader.CollaborationInfoListEx.Any(c => c.Type == BuddyProcessingGroups.PEQ && c.NodeClassIDList.Contains(9001)));
            // The device is made by reflection from the product registered under the class name
            // "TestAmp" and is cast to Node. Its name comes from the first argument.
            Node amp = (Node)NodeCollectionManager.CreateProduct("Stage", "TestAmp", 60, false, null, true, "\\");
            Assert.IsInstanceOf<CatalogueAmp>(amp);
            Assert.AreEqual("Stage", amp.Name);
            // With a one-node list and MATCH_ALL, this asks for the monitor panels that suit this
            // device; exactly one is expected.
            List<MasterControlPanelType> monitors = panels.FindCompatiblePanels(new List<Node> { amp }, SupportedNodes.PanelGenus.MONITOR, CompatablePanelMatch.MATCH_ALL);
            Assert.AreEqual("Test Monitor", monitors.Single().Name);
        }

        // The device plug-ins beside the program come into the catalogue the same way: an XTi 2
        // made from it is the plug-in's product and has the plug-in's master panel.
        [Test]
        public void TheDevicePlugInsComeIntoTheCatalogue()
        {
            CatalogueHost host = new CatalogueHost();
            MasterControlPanelManager panels = new MasterControlPanelManager();

            DllLoader.LoadProducts(host, panels);

            // IsSubsetOf lets other products appear beside the listed ones, so further plug-ins in
            // the folder do not break the test.
            CollectionAssert.IsSubsetOf(new[] { "Crown XTi 2.0", "Crown XTi-6002", "Crown XTi", "Crown CDi", "Crown DSi-6000" }, host.Products.Select(p => p.ProductName));
            Node xti2 = (Node)NodeCollectionManager.CreateProduct("Stage", "XTi 2 Series", 61, false, null, true, "\\");
            // The device is disposed in finally so that a failed assertion does not leave it alive
            // for later tests.
            try
            {
                Assert.AreEqual("PrineRio.PrineRio", xti2.GetType().FullName);
                List<MasterControlPanelType> masters = panels.FindCompatiblePanels(new List<Node> { xti2 }, SupportedNodes.PanelGenus.CONTROL, CompatablePanelMatch.MATCH_ALL);
                Assert.AreEqual("XTi 2 Master Panel", masters.Single().Name);
            }
            finally
            {
                xti2.Dispose();
            }
        }

        // The records of the cache read back as they were written.
        [Test]
        public void TheCacheRecordsReadBackAsWritten()
        {
            // Every field is set to a value that differs from its default, so the read-back can
            // tell a dropped field from an untouched one.
            ProductInfo product = new ProductInfo("Test Amp", 9001, "TestAmp");
            product.AssemblyClassName = "Test.Amp";
            product.VersionString = "1.2";
            product.DllFileName = "/plug-ins/Test.dll";
            product.ProductDefinitionIndex = 1;
            product.SecondaryClassIDs = new ushort[] { 9002 };
            product.SecondaryClassNames = new[] { "Test Amp 2" };
            product.TreeViewImages = new[] { "a.png", "b.png" };
            product.ToolBoxImage = new Bitmap(3, 2);
            CollaborationInfoEx shared = new CollaborationInfoEx();
            shared.Type = BuddyProcessingGroups.BANDPASS;
            shared.NubIdx.Add(7);
            shared.Parameter.Add("Gain");
            shared.NodeClassIDList.Add(9001);
            ControlAttributeInfo control = new ControlAttributeInfo("Test - Knob", new Bitmap(4, 4), 5, typeof(CatalogueKnob), typeof(TeltaNexControlAttribute));

            // The three records are written under one root element, as they are in the cache, so
            // each can be found again by its element name.
            StringWriter text = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(text);
            writer.WriteStartElement("AssemblyData");
            product.ToXml(writer);
            shared.ToXml(writer);
            control.ToXml(writer);
            writer.WriteEndElement();
            XElement cache = XElement.Parse(text.ToString());

            ProductInfo productRead = new ProductInfo();
            productRead.FromXml(cache.Element("ProductInfo"));
            // LoadDeviceInfo runs after FromXml. The expected tree-view image is "b.png", the
            // second of the two written entries.
            productRead.LoadDeviceInfo();
            // AreEqual on two object arrays compares them element by element, so one call checks
            // every scalar field. The bitmap is checked by its size only.
            Assert.AreEqual(new object[] { "Test Amp", 9001, "TestAmp", "Test.Amp", "1.2", "/plug-ins/Test.dll", 1u, "b.png", new Size(3, 2) },
                new object[] { productRead.ProductName, productRead.NodeClassID, productRead.NodeClassName, productRead.AssemblyClassName,
                    productRead.VersionString, productRead.DllFileName, productRead.ProductDefinitionIndex, productRead.TreeViewImage, productRead.ToolBoxImage.Size });
            CollectionAssert.AreEqual(new ushort[] { 9002 }, productRead.SecondaryClassIDs);
            CollaborationInfoEx sharedRead = new CollaborationInfoEx();
            sharedRead.FromXml(cache.Element("CollaborationInfoEx"));
            Assert.AreEqual(BuddyProcessingGroups.BANDPASS, sharedRead.Type);
            CollectionAssert.AreEqual(new uint[] { 7 }, sharedRead.NubIdx);
            CollectionAssert.AreEqual(new[] { "Gain" }, sharedRead.Parameter);
            CollectionAssert.AreEqual(new ushort[] { 9001 }, sharedRead.NodeClassIDList);
            ControlAttributeInfo controlRead = new ControlAttributeInfo();
            controlRead.FromXml(cache.Element("ControlAttributeInfo"));
            // The attribute type is expected back as its short name, while the control class keeps
            // its full name.
            Assert.AreEqual(new object[] { "Test - Knob", 5, typeof(CatalogueKnob).FullName, "TeltaNexControlAttribute", new Size(4, 4) },
                new object[] { controlRead.ToolboxName, controlRead.ToolboxOrder, controlRead.ClassName, controlRead.AttributeName, controlRead.ToolboxImage.Size });
        }

        // The cache tool keeps a log of each day.
        [Test]
        public void TheToolLogsToTheFileOfTheDay()
        {
            // A fresh GUID makes the line unique, so finding it in the file proves this call wrote
            // it and not an earlier run on the same day.
            string line = "Caching assembly data for " + Guid.NewGuid();

            // Substring(26) removes the 26-character prefix "Caching assembly data for ", so the
            // format string rebuilds exactly the same line.
            Logger.WriteLine("Caching assembly data for {0}", line.Substring(26));

            // The expected text has " | " in front of the message, which is the separator the log
            // places before each message.
            StringAssert.Contains(" | " + line, File.ReadAllText(Logger.filePath));
        }
    }
}
