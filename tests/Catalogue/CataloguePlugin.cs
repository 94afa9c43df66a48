using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Tests.Catalogue
{
    /// <summary>
    /// A plain device product, defined the way a plug-in library defines its products, so that
    /// the cache tool finds it in the test library: one object with a gain and a mute.
    /// </summary>
    [ProductDefinitionNode(new ushort[] { 9001 }, new string[] { "Test Amp" }, "Test", new string[] { "TestAmp" },
        new string[] { "TestAmp.png" }, new string[] { "TestAmp.png" }, new string[] { "" },
        new string[] { "TELTANEX.VALRIBEX.Tests.Catalogue.TestAmp.png" })]
    public class CatalogueAmp : Node
    {
        public const uint ObjectAddress = 0x000100;
        public const ushort GainId = 1, MuteId = 2;

        public CatalogueAmp(ushort address, bool online, IQMessaging messaging)
            : base(address, online, messaging)
        {
            ClassID = 9001;
            ClassName = "TestAmp";
            NodeManager nm = new NodeManager(9001, this);
            VirtualDevices.Add(nm);
            Object obj = new Object(10, ObjectAddress, nm);
            nm.Objects.Add(obj);
            Add(obj, GainId, "Gain", eSvValueTypes.SV_DT_FLOAT, -80, 10, 0f);
            Add(obj, MuteId, "Mute", eSvValueTypes.SV_DT_UINT8, 0, 1, (byte)0);
        }

        /// <summary>
        /// A device read from a venue file.
        /// </summary>
        public CatalogueAmp(ushort address, bool online, IQMessaging messaging, XmlTextReader r)
            : this(address, online, messaging)
        {
            FromXml(r);
        }

        private static void Add(Object obj, ushort id, string name, eSvValueTypes type, double min, double max, object value)
        {
            StateVariable sv = new StateVariable(id, obj);
            sv.ID = id;
            sv.Name = name;
            sv.DataType = type;
            sv.Min = min;
            sv.Max = max;
            sv.DefaultValue = value;
            sv.Value = value;
            obj.StateVariables.Add(sv);
        }

        public StateVariable this[ushort id]
        {
            get { return NodeManager.Objects[ObjectAddress].StateVariables[id]; }
        }

        /// <summary>
        /// Makes the product known to the venue, as the catalogue does at start-up.
        /// </summary>
        public static void Register()
        {
            if (NodeCollectionManager.Instance.Products.FindProductClassName("TestAmp") == null)
            {
                ProductInfo pi = new ProductInfo("Test Amp", 9001, "TestAmp");
                pi.AssemblyClassName = typeof(CatalogueAmp).FullName;
                pi.DllFileName = typeof(CatalogueAmp).Assembly.Location;
                NodeCollectionManager.Instance.Products.Add(pi);
            }
        }
    }

    /// <summary>
    /// A toolbox control of the test library.
    /// </summary>
    [TeltaNexControl]
    [ToolboxName("Test - Knob")]
    [ToolboxOrder(5)]
    [ToolboxBitmap(typeof(CatalogueKnob), "TestAmp.png")]
    public class CatalogueKnob : Control
    {
    }

    /// <summary>
    /// A master monitor panel type of the test library, for the test product.
    /// </summary>
    [SupportedNodes(new ushort[] { 9001 }, "Test Monitor", SupportedNodes.PanelGenus.MONITOR)]
    public class CatalogueMonitor : Form
    {
    }

    /// <summary>
    /// The test product's parameters that other devices' panels may use.
    /// </summary>
    [WidgetFriendly(BuddyProcessingGroups.PEQ)]
    public enum CatalogueParameters
    {
        [Description("Gain")]
        Gain = 1,
        [Description("Mute")]
        Mute = 2,
    }

    /// <summary>
    /// Plays the program that takes the catalogue: products go to the venue's product list.
    /// </summary>
    public class CatalogueHost : IProductHost
    {
        public readonly System.Collections.Generic.List<ProductInfo> Products = new System.Collections.Generic.List<ProductInfo>();
        public readonly System.Collections.Generic.List<ControlAttributeInfo> Controls = new System.Collections.Generic.List<ControlAttributeInfo>();
        public bool Completed;

        public void AddProduct(ProductInfo product)
        {
            Products.Add(product);
            if (NodeCollectionManager.Instance.Products.FindProductClassName(product.NodeClassName) == null)
            {
                NodeCollectionManager.Instance.Products.Add(product);
            }
        }

        public void AddControl(ControlAttributeInfo control)
        {
            Controls.Add(control);
        }

        public void LoadingProductsCompleted()
        {
            Completed = true;
        }
    }
}
