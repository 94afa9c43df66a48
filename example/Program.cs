using System;
using System.Drawing;
using System.Windows.Forms;
using BandManagerHostedControls;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace Example
{
    /// <summary>
    /// Hosts the WinForms libraries and the device plug-ins as the program does: loads the product
    /// catalogue, starts networking and lists the devices found (HiQnet Explorer); the first device
    /// that comes into the venue gets its monitor and its product window. With "offline" an XTi 2
    /// is made from the catalogue at address 1 as well, as when a device is added by hand.
    /// </summary>
    public class Program : IProductHost, IApplicationPreferences
    {
        private static Form _main;
        private static DeviceMonitorForm _monitor;

        [STAThread]
        public static void Main(string[] args)
        {
            Program host = new Program();
            TeltaNexApplication.Preferences = host;
            DllLoader.LoadProducts(host, new MasterControlPanelManager());
            _main = new Form();
            _main.Text = "Example - Devices";
            _main.ClientSize = new Size(725, 200);
            NodeCollectionManager.Synchronizer = _main;
            DiscoveryManager dm = new DiscoveryManager();
            NodeCollectionManager.Instance.DiscoveryManager = dm;
            NodeCollectionManager.Instance.NodeAdded += delegate(Node node) { _main.BeginInvoke(new NodeEventDelegate(Open), node); };
            HiQnetExplorer explorer = new HiQnetExplorer();
            explorer.Dock = DockStyle.Fill;
            _main.Controls.Add(explorer);
            explorer.Initialize(NodeCollectionManager.Instance.Products);
            _main.Load += delegate
            {
                dm.StartNetworking();
                if (args.Length > 0 && args[0] == "offline")
                {
                    NodeCollectionManager.Instance.AddNode((Node)NodeCollectionManager.CreateProduct("Stage", "XTi 2 Series", 1, false, null, true, "\\"));
                }
            };
            // Devices going offline is handed to the window's thread, so networking stops while
            // the window is still there.
            _main.FormClosing += delegate { dm.StopNetworking(); };
            Application.Run(_main);
        }

        /// <summary>
        /// Opens the device's monitor below the main window and its product window below that; only
        /// the first device gets them.
        /// </summary>
        private static void Open(Node node)
        {
            if (_monitor != null)
            {
                return;
            }
            _monitor = new DeviceMonitorForm(node.Address);
            // Its designer's minimum scroll size turns scrolling on again; the strip fits without.
            _monitor.AutoScroll = false;
            _monitor.StartPosition = FormStartPosition.Manual;
            _monitor.Location = new Point(_main.Left, _main.Bottom);
            _monitor.Show(_main);
            Form product = node.FormFactory(new FormId(node.Address, 0, 0), FormTypes.CrownProductDefault).Form;
            product.StartPosition = FormStartPosition.Manual;
            product.Location = new Point(_main.Left, _monitor.Bottom);
            product.Show(_main);
        }

        public void AddProduct(ProductInfo product)
        {
            NodeCollectionManager.Instance.Products.Add(product);
        }

        public void AddControl(ControlAttributeInfo control)
        {
        }

        public void LoadingProductsCompleted()
        {
        }

        public bool RecycleControlPanel { get { return false; } }
        public bool RecycleDevicePanel { get { return false; } }
        public FormTypes DevicePanel_DefaultMode { get { return FormTypes.CrownProductDefault; } }
        public bool EnableControlTransparency { get { return false; } }
        public bool EnableHiQExportParameterClipboards { get { return false; } }
        public string DefaultStartDirectory { get; set; }
    }
}
