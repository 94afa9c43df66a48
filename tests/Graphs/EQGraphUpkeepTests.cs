/*
 * Covers a panel's upkeep of an EQ graph: XML save and load, readdressing and bumping node
 * addresses, clearing, copying values between graphs, ConnectGolem wiring, and the property grid
 * and designer views. Save and Load wrap a control's own ToXml and FromXml in a Control element
 * and are reused by the dynamics graph tests; a loaded graph binds to the device again and saves
 * identically.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using NUnit.Framework;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Tests.Graphs
{
    /// <summary>
    /// What a panel does with an EQ graph besides using it: saving and loading it, moving it to
    /// other devices, emptying it, copying values, and showing it in the property grid.
    /// </summary>
    [TestFixture]
    public class EQGraphUpkeepTests : GraphDeviceTests
    {
        /// <summary>Writes a control as a panel saves it.</summary>
        public static string Save(IXMLSerializableControl control)
        {
            // The control writes its attributes and content inside the Control element opened
            // here, and Load reads Type and Assembly from that element.
            StringWriter text = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(text);
            w.WriteStartElement("Control");
            control.ToXml(w);
            w.WriteEndElement();
            w.Flush();
            return text.ToString();
        }

        /// <summary>Reads a control the way a panel loads one.</summary>
        public static T Load<T>(string xml) where T : IXMLSerializableControl
        {
            // The first Read moves onto the Control element so its Type and Assembly attributes
            // can name the class to create; FromXml then reads on from that position.
            XmlTextReader r = new XmlTextReader(new StringReader(xml));
            r.Read();
            // The factory's result is cast through object because it cannot be converted to the
            // generic T directly.
            T control = (T)(object)SerializationControlFactory.CreateControl(r.GetAttribute("Type"), r.GetAttribute("Assembly"));
            control.FromXml(r);
            return control;
        }

        [Test]
        public void ASavedGraphLoadsWithItsChannelsBandsAndParameters()
        {
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            // A non-default colour shows that display settings survive the round trip, not only
            // parameters.
            graph.SumCurveColor = System.Drawing.Color.Yellow;
            string xml = Save(graph);
            TeltaNexEQGraph loaded = Load<TeltaNexEQGraph>(xml);

            Assert.AreEqual(1, loaded.Channels.Length);
            Assert.AreEqual(3, loaded.Channels[0].Curves.Length);
            Assert.AreEqual(System.Drawing.Color.Yellow.ToArgb(), loaded.SumCurveColor.ToArgb());
            TeltaNexParametricEQCurve band2 = (TeltaNexParametricEQCurve)loaded.Channels[0].Curves[1];
            Assert.AreSame(loaded, band2.ParentGraph);
            Assert.AreEqual(-4.0, band2.GainDB, 1e-6);
            PEQ_Params p = (PEQ_Params)band2.Parameters[0];
            Assert.AreEqual(8, p._GainSVI.svID);
            Assert.AreEqual(GraphDevice.Address, p._GainSVI.NodeAddr);
            Assert.AreEqual(xml, Save(loaded));
            // The loaded graph is bound to the device again.
            _device.Band(1, 3).SetValue(this, 2f);
            Assert.AreEqual(2.0, band2.GainDB, 1e-6);
        }

        [Test]
        public void ReaddressingAndBumpingMoveEveryBandToTheOtherDevice()
        {
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            // All of the graph's variables belong to one device, so its address is the only
            // readdressable one.
            CollectionAssert.AreEquivalent(new ushort[] { GraphDevice.Address }, graph.GetReaddressableDeviceAddrs());
            graph.Readdress(new Dictionary<ushort, ushort> { { GraphDevice.Address, 4200 } });
            foreach (StateVariableItem svi in graph.GetSVIList())
                Assert.AreEqual(4200, svi.NodeAddr);
            Assert.AreEqual(ControlAttachMode.Detached, graph.ControlAttachMode);

            // BumpAddress shifts every node address by the given difference, here from 4200 back
            // to the original; AssessControlAttachMode must then be called to re-evaluate the
            // attach state.
            graph.BumpAddress(GraphDevice.Address - 4200, BumpType.Node);
            foreach (StateVariableItem svi in graph.GetSVIList())
                Assert.AreEqual(GraphDevice.Address, svi.NodeAddr);
            graph.AssessControlAttachMode();
            Assert.AreEqual(ControlAttachMode.Attached, graph.ControlAttachMode);
        }

        [Test]
        public void RemovingAllParametersEmptiesTheGraph()
        {
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            ((IGraph)graph).ClearAllParameters();
            // ClearAllParameters resets the channel and curve counts too, leaving nothing to save
            // or readdress.
            Assert.AreEqual(0, graph.Channels.Length);
            Assert.AreEqual(0, graph.ChannelCount);
            Assert.AreEqual(0, graph.NumParametricCurvesPerChannel);
            Assert.AreEqual(0, graph.GetSVIList().Count);
        }

        [Test]
        public void TheTestWiringPutsEveryCurveAtItsFixedParameters()
        {
            TeltaNexEQGraph graph = new TeltaNexEQGraph();
            graph.SetChannelCount(1);
            graph.SetNumParametricCurvesPerChannel(2);
            graph.SetNumCrossoverCurvesPerChannel(1);
            graph.SetNumDeEsserCurvesPerChannel(1);
            graph.SpawnGraphCurveHierarchy();
            // ConnectGolem binds each curve to fixed ids at the given address; with these counts
            // the second parametric gain is 112, the third curve's first item 51 and the channel's
            // first item 50.
            graph.ConnectGolem(new IQNetAddress(GraphDevice.Address, 0, 0x0203));
            Assert.AreEqual(112, ((PEQ_Params)graph.Channels[0].Curves[1].Parameters[0])._GainSVI.svID);
            Assert.AreEqual(51, graph.Channels[0].Curves[2].StateVariableItems[0].svID);
            Assert.AreEqual(50, graph.Channels[0].StateVariableItems[0].svID);
        }

        [Test]
        public void ValuesAreCopiedFromAnotherGraphBandByBand()
        {
            TeltaNexEQGraph source = GraphDevice.EQGraph();
            TeltaNexEQGraph target = GraphDevice.EQGraph();
            PEQ_Params other = GraphDevice.BandParams(0);
            other._GainSVI.svID = 13;
            // The target's second band is rebound to id 13, the third device band's gain, so
            // copying band by band writes the source's second-band gain, -4, onto that band.
            target.Channels[0].Curves[1].Parameters = new GraphParamBase[] { other };
            target.Channels[0].Curves[1].Attach();
            target.CopySVValues(source);
            Assert.AreEqual(-4.0, _device.Band(2, 3).UnitValue, 1e-6);
        }

        [Test]
        public void ThePropertyGridSummarisesTheGraphAndListsTheDevicesFilterTypes()
        {
            TeltaNexEQGraph graph = GraphDevice.EQGraph();
            // The summary counts channels, curves and parameters: three bands of five parameters
            // make 15, and a graph with no channels shows "<disconnected>".
            Assert.AreEqual("[1 chans, 3 curves 15 params]", new ThisEQGraphConverter().ConvertToString(graph));
            Assert.AreEqual("<disconnected>", new ThisEQGraphConverter().ConvertToString(new TeltaNexEQGraph()));

            // Attaching a crossover to a graph that already holds the EQ adds it as a second
            // channel.
            graph.AttachObject(_device.Xover);
            TeltaNexCrossoverCurve xover = (TeltaNexCrossoverCurve)graph.Channels[1].Curves[0];
            // The filter type is no buddy: bound as a crossover window binds it.
            xover.StateVariableItems = new StateVariableItem[] { new StateVariableItem(_device.Xover, GraphDevice.HpType, (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE) };
            xover.Attach();
            // The converters read the curve and property from the context they are given, and the
            // slope list holds only the device's highpass types.
            System.Collections.ICollection types = new SlopeTypeConverter().GetStandardValues(new Context(xover, "HighpassSlopeType"));
            CollectionAssert.AreEqual(new string[] { "HighPassButterworth_24db", "HighPassLinkwitzRiley_24db" }, types);
            types = new FilterTypeConverter().GetStandardValues(new Context(graph.Channels[0].Curves[0], "Filter"));
            CollectionAssert.AreEqual(new FilterType[] { FilterType.Parametric, FilterType.LowPassShelf, FilterType.HighPassShelf }, types);
        }

        [Test]
        public void TheDesignerShowsOnlyTheGraphsOwnPropertiesAndWritesNoFactoryOnes()
        {
            using (System.ComponentModel.Design.DesignSurface surface = new System.ComponentModel.Design.DesignSurface(typeof(System.Windows.Forms.Form)))
            {
                System.ComponentModel.Design.IDesignerHost host = (System.ComponentModel.Design.IDesignerHost)surface.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
                // Creating the graph through the design host attaches its designer, which hides
                // properties such as StateVariableItems from the grid.
                TeltaNexEQGraph graph = (TeltaNexEQGraph)host.CreateComponent(typeof(TeltaNexEQGraph));
                Assert.IsInstanceOf<TeltaNexEQGraphDesigner>(host.GetDesigner(graph));
                System.ComponentModel.PropertyDescriptorCollection shown = System.ComponentModel.TypeDescriptor.GetProperties(graph);
                Assert.IsNull(shown["StateVariableItems"]);
                Assert.IsNotNull(shown["MaxFreqString"]);
                bool wasInCodeDom = TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.InCodeDom;
                // With InCodeDom set, refreshed descriptors leave out MaxFreqString and
                // ThisEQGraph, so designer-generated code does not write them; the flag is shared
                // application state, so finally restores it.
                TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.InCodeDom = true;
                try
                {
                    System.ComponentModel.TypeDescriptor.Refresh(graph);
                    System.ComponentModel.PropertyDescriptorCollection written = System.ComponentModel.TypeDescriptor.GetProperties(graph);
                    Assert.IsNull(written["MaxFreqString"]);
                    Assert.IsNull(written["ThisEQGraph"]);
                }
                finally
                {
                    TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.InCodeDom = wasInCodeDom;
                }
            }
        }

        /// <summary>The property grid's context of one property of one control.</summary>
        private class Context : System.ComponentModel.ITypeDescriptorContext
        {
            /// <summary>
            /// Only the instance and the named property are supplied; container and services are
            /// null and change notifications do nothing.
            /// </summary>
            private readonly object _instance;
            private readonly System.ComponentModel.PropertyDescriptor _property;

            public Context(object instance, string property)
            {
                _instance = instance;
                // The descriptor is null if the instance has no property of that name.
                _property = System.ComponentModel.TypeDescriptor.GetProperties(instance)[property];
            }

            public System.ComponentModel.IContainer Container { get { return null; } }
            public object Instance { get { return _instance; } }
            public System.ComponentModel.PropertyDescriptor PropertyDescriptor { get { return _property; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(System.Type serviceType) { return null; }
        }
    }
}
