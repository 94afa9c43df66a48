/*
 * Shows a table of the devices discovery reports online and opens the configure, cable check and
 * readdress dialogs for them. The constructor subscribes to discovery's online, offline, address
 * and name events, and each of them rebuilds the whole table through RefreshDevices; Dispose
 * removes the same handlers. Each row carries a NetworkNodeInfo in its Tag, which SelectedNode
 * hands to the configure dialog. The buttons are re-enabled from the current selection after every
 * rebuild and selection change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// Lists the devices on the network, one row per device (address, type, name, IP address,
    /// status), and opens the dialogs that configure the selected device, test its cables, or
    /// readdress every listed device. Rows of other copies of this program have image index
    /// IMAGE_OTHER_PROGRAM; the dialogs leave them alone. The list follows discovery.
    /// </summary>
    public partial class NetworkWizardForm : Form
    {
        /// <summary>
        /// Indexes into imageList; the constructor adds one image for every index from 0 to
        /// IMAGE_OTHER_PROGRAM.
        /// </summary>
        public const int IMAGE_DEVICE = 0;
        public const int IMAGE_OTHER_PROGRAM = 3;

        /// <summary>
        /// What the dialogs know of a listed device (the row's Tag).
        /// </summary>
        public class NetworkNodeInfo
        {
            public ushort NodeAddress;
            public GUID_BLOCK_TYPE Guid;
            public NetworkInfo NetInfo;
            /// <summary>
            /// The kind of network the device was found on (Router.NET_TYPE_*).
            /// </summary>
            public byte NetworkID;
            public string typeName;
            public string description;
        }

        private readonly DiscoveryManager _discoveryManager;

        public NetworkWizardForm(DiscoveryManager discoveryManager)
        {
            InitializeComponent();
            // Four blank 16x16 bitmaps, so that every index a row may use exists in the list.
            for (int i = 0; i <= IMAGE_OTHER_PROGRAM; i++)
            {
                imageList.Images.Add(new Bitmap(16, 16));
            }
            _discoveryManager = discoveryManager;
            // These handlers keep the form reachable from the discovery manager until Dispose
            // removes them.
            _discoveryManager.NodeOnline += new NodeOnlineOfflineHandler(DiscoveryChanged);
            _discoveryManager.NodeOffline += new NodeOnlineOfflineHandler(DiscoveryChanged);
            _discoveryManager.AddressChanged += new NodeAddressChangedHandler(DiscoveryManager_AddressChanged);
            _discoveryManager.NameChanged += new NameChangedHandler(DiscoveryManager_NameChanged);
            RefreshDevices();
        }

        /// <summary>
        /// A GUID as text, its bytes in hex.
        /// </summary>
        public static string GuidToString(byte[] guid)
        {
            // Hex byte pairs joined by hyphens, so bytes 0x0A and 0xFF give "0A-FF".
            return BitConverter.ToString(guid);
        }

        /// <summary>
        /// Lists the devices discovery knows now.
        /// </summary>
        public void RefreshDevices()
        {
            // Off the UI thread the call is re-posted with BeginInvoke and returns at once; the
            // rebuild then runs later on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(RefreshDevices));
                return;
            }
            // The table is rebuilt from scratch, so any selection is lost and the buttons are
            // reset at the end.
            lvDevices.Items.Clear();
            foreach (OnlineNode node in _discoveryManager.OnlineNodeList)
            {
                // Every online node must be a DetectedNode; the cast throws InvalidCastException
                // otherwise.
                DetectedNode device = (DetectedNode)node;
                NetworkNodeInfo info = new NetworkNodeInfo();
                info.NodeAddress = device.NodeAddress;
                info.Guid = device.Guid;
                info.NetInfo = device.NetInfo;
                info.NetworkID = device.NetInfo.netType;
                info.typeName = device.ClassName;
                info.description = device.Name;
                TCPIPNetworkInfo tcpip = device.NetInfo as TCPIPNetworkInfo;
                // Status is always Online, as only online nodes are listed; the IP column is empty
                // for devices not on TCP/IP.
                ListViewItem item = new ListViewItem(new string[] { device.NodeAddress.ToString(), device.ClassName,
                    device.Name, tcpip == null ? "" : tcpip.IPAddr.ToString(), "Online" });
                item.Tag = info;
                // Rows whose class name equals NetworkWizardConfigureNodeForm.ANOTHER_SA get the
                // other-program image.
                item.ImageIndex = device.ClassName == NetworkWizardConfigureNodeForm.ANOTHER_SA ? IMAGE_OTHER_PROGRAM : IMAGE_DEVICE;
                lvDevices.Items.Add(item);
            }
            lvDevices_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void DiscoveryChanged(OnlineNode node)
        {
            RefreshDevices();
        }

        private void DiscoveryManager_AddressChanged(ushort oldAddress, ushort newAddress)
        {
            RefreshDevices();
        }

        private void DiscoveryManager_NameChanged(ushort nodeAddress, string name)
        {
            RefreshDevices();
        }

        private NetworkNodeInfo SelectedNode
        {
            // MultiSelect is off, so this is the one selected row's info, or null when none is
            // selected.
            get { return lvDevices.SelectedItems.Count == 1 ? (NetworkNodeInfo)lvDevices.SelectedItems[0].Tag : null; }
        }

        private void lvDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            bConfigure.Enabled = SelectedNode != null;
            bCableCheck.Enabled = SelectedNode != null;
            // Readdress works on the whole list, so it needs only a non-empty list, not a
            // selection.
            bReaddressVenue.Enabled = lvDevices.Items.Count > 0;
        }

        private void bConfigure_Click(object sender, EventArgs e)
        {
            using (NetworkWizardConfigureNodeForm form = new NetworkWizardConfigureNodeForm(this, _discoveryManager.Messaging, SelectedNode))
            {
                form.ShowDialog(this);
            }
        }

        private void bCableCheck_Click(object sender, EventArgs e)
        {
            // SelectedNode is not null here because the button is enabled only while a row is
            // selected.
            using (NetworkWizardCableCheckForm form = new NetworkWizardCableCheckForm(_discoveryManager.Network,
                _discoveryManager.Messaging, _discoveryManager.Messaging.MyAddress, SelectedNode.Guid))
            {
                form.ShowDialog(this);
            }
        }

        private void bReaddressVenue_Click(object sender, EventArgs e)
        {
            using (NetworkWizardReaddressVenueForm form = new NetworkWizardReaddressVenueForm(_discoveryManager.Messaging, this))
            {
                form.ShowDialog(this);
            }
        }

        /// <summary>
        /// True while the wizard is open, for the host's troubleshooting checks.
        /// </summary>
        public static bool Showing { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            // Static, so it is shared by all instances: opening or closing any wizard sets it.
            Showing = true;
            base.OnShown(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Showing = false;
            base.OnFormClosed(e);
        }

        private void bClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Removing a new delegate works because delegates with the same target and method
            // compare equal; this runs even when disposing is false.
            _discoveryManager.NodeOnline -= new NodeOnlineOfflineHandler(DiscoveryChanged);
            _discoveryManager.NodeOffline -= new NodeOnlineOfflineHandler(DiscoveryChanged);
            _discoveryManager.AddressChanged -= new NodeAddressChangedHandler(DiscoveryManager_AddressChanged);
            _discoveryManager.NameChanged -= new NameChangedHandler(DiscoveryManager_NameChanged);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
