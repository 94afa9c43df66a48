/*
 * Dialog that edits one network device's node address and the IP settings of its Ethernet and AVB
 * interfaces, then sends them to the device. The constructor subscribes to GetNetworkInfo replies
 * and starts a background thread that polls the device every five seconds. Replies are moved onto
 * the UI thread and compared with the last one; when they differ, they rebuild the MAC address
 * list of TCPPreference entries. Editing the controls writes into the selected TCPPreference and
 * flags it changed. OK validates the address and any changed static IPs against the parent
 * wizard's device list, sends SetAddress messages and may schedule delayed ARP requests through a
 * shared static timer, while Dispose stops the poll thread and drops the reply subscription.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.AVB;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Utils;
using Object = System.Object;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// This Form allows the user to configure a node on the network.
    /// </summary>
    public class NetworkWizardConfigureNodeForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Editable IP settings of one Ethernet or AVB interface of the device; instances are the
        /// items of cbMacAddr, so the combo box lists each by ToString and the editors read and
        /// write the selected one.
        /// </summary>
        internal class TCPPreference
        {
            public TCPPreference()
            {
                // Six-byte placeholder; messaging_ReceiveGetNetworkInfo replaces it with the MAC
                // the device reports.
                macAddr = new byte[6];
                ipAddress = new TeltaNexIPAddress();
                subnetMask = new TeltaNexIPAddress();
                defaultGateway = new TeltaNexIPAddress();
                useDHCP = false;
                // changed starts false so bOkay_Click only sends interfaces the user has touched.
                this.changed = false;
            }
            public override string ToString()
            {
                // The dash-separated MAC is what the combo box lists, and
                // messaging_ReceiveGetNetworkInfo also uses it to select the first entry.
                return MacAddress.FormatMacAddress(this.macAddr, '-');
            }

            public byte[] macAddr;
            public TeltaNexIPAddress ipAddress;
            public TeltaNexIPAddress subnetMask;
            public TeltaNexIPAddress defaultGateway;
            public Boolean useDHCP;
            /// <summary>
            /// Set by any edit to this entry; bOkay_Click sends a SetAddress only for entries with
            /// it set.
            /// </summary>
            public Boolean changed;
            /// <summary>
            /// NETWORK_ID_ETHERNET makes bOkay_Click build a TCPIPNetworkInfo; any other value
            /// builds an AVBNetworkInfo.
            /// </summary>
            public NETWORK_ID networkID;
        }

        // Specify some common node types so it doesn't show up with generic error
        public const string ANOTHER_SA = "System Architect";
        /// <summary>
        /// A device whose typeName equals ANOTHER_SA is shown read-only, and when this device and
        /// another one both carry either name, bOkay_Click skips the IP conflict check between
        /// them.
        /// </summary>
        public const string ANOTHER_LA = "HiQnet London Architect";

        /// <summary>
        /// Object part of the source IQNetAddress that bOkay_Click puts on SetAddress messages.
        /// </summary>
        public const UInt32 _MY_OBJECT_ID = 0;

        /// <summary>
        /// Pause in milliseconds between GetNetworkInfo rounds in SendGetNetworkInfoProc.
        /// </summary>
        private const int SEND_GETNETINFO_INTERVAL = 5000; // 5 - Seconds

        /// <summary>
        /// Delay in milliseconds before the one-shot timer in SendARPLater fires.
        /// </summary>
        const int _delayMilliseconds = 3000;

        #region UI Control members

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOkay;
        private System.ComponentModel.Container components = null;

        #endregion UI Control members

        #region Private Variables

        // NetworkInfo we read, and may eventually change
        private NetworkWizardForm.NetworkNodeInfo nodeInfo;

        private System.Windows.Forms.TextBox tbAddress;
        /// <summary>
        /// Items are TCPPreference objects, one per Ethernet or AVB interface in the last changed
        /// reply; the selection decides which entry the IP editors show and change.
        /// </summary>
        private System.Windows.Forms.ComboBox cbMacAddr;

        // The IQMessaging object used to communicate with the network
        private IQMessaging messaging = null;
        // IP preferences controls
        private TeltaNexIPAddress ipaDefaultGateway;
        private SubnetMask ipaSubnetMask;
        private TeltaNexIPAddress ipaIpAddress;
        private System.Windows.Forms.CheckBox cbUseDHCP;
        private System.Windows.Forms.Label lDevInfo;
        private System.Windows.Forms.CheckBox cbAutoAddress;
        /// <summary>
        /// Parent wizard; its lvDevices list, whose item tags are NetworkNodeInfo, is what
        /// bOkay_Click checks for address and IP conflicts.
        /// </summary>
        private NetworkWizardForm networkWizardForm;
        /// <summary>
        /// Polls the device through SendGetNetworkInfoProc from construction until Dispose
        /// interrupts it.
        /// </summary>
        private Thread SendGetNetworkInfoThread;
        /// <summary>
        /// Copy of the last reply list that changed the UI; null means the next reply counts as
        /// new.
        /// </summary>
        private ArrayList _networkInfoData = null;

        /// <summary>
        /// Static, so the pending ARP schedule is shared by all instances and can still fire after
        /// this dialog closes; SendARPLater only starts a timer while this is null.
        /// </summary>
        static private System.Threading.Timer _sendARPLater = null;
        /// <summary>
        /// Addresses the pending timer will ARP; written by SendARPLater and read by its callback.
        /// </summary>
        static private uint _sendARPipAddressOld;
        private System.Windows.Forms.Button helpButton;
        static private uint _sendARPipAddressNew;
        private TeltaNexBackground teltaNexBackground1;
        private GroupBox groupBox1;
        private GroupBox groupBox2;

        #endregion Private Variables

        #region Private Methods

        /// <summary>
        /// This method uses SendArp dllimport function to send an arp to a specific ip address
        /// </summary>
        [DllImport("Iphlpapi.dll")]
        private static extern UInt32 SendARP(UInt32 DestIP, UInt32 SrcIP, IntPtr pMacAddr, IntPtr PhyAddrLen);

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// constructor Network Configure Wizard
        /// </summary>
        /// <param name="parent">Network Wizard object</param>
        /// <param name="messaging">IQ_Messaging class</param>
        /// <param name="nodeInfo">Preloaded nodeinfo class</param>
        public NetworkWizardConfigureNodeForm(NetworkWizardForm parent, IQMessaging messaging, NetworkWizardForm.NetworkNodeInfo nodeInfo)
        {
            // Fields are set before InitializeComponent and before the thread starts, since
            // SendGetNetworkInfoProc reads nodeInfo and messaging at once.
            this.nodeInfo = nodeInfo;
            this.messaging = messaging;
            networkWizardForm = parent;

            InitializeComponent();

            // Subscribing before the poll thread starts means a reply to its first request cannot
            // slip past this handler.
            this.messaging.ReceiveGetNetworkInfo += new IQMessaging.ReceiveGetNetworkInfoHandler(messaging_ReceiveGetNetworkInfo);
            tbAddress.Text = nodeInfo.NodeAddress.ToString();
            // Polling begins here, before the dialog is shown, so requests go out while the form
            // is still loading.
            SendGetNetworkInfoThread = new Thread(new ThreadStart(this.SendGetNetworkInfoProc));
            SendGetNetworkInfoThread.Name = TeltaNexStrings.NETWORK_SETTINGS_DEVICES + " GetNetworkInfo";
            SendGetNetworkInfoThread.Start();
            tbAddress.Focus();

            // The readdressing checkbox is only shown when the application preferences allow it.
            cbAutoAddress.Visible = ((INetworkPreferences)TeltaNexApplication.Preferences).EnableReaddressingButton;
        }

        /// <summary>
        /// Runs on SendGetNetworkInfoThread: each round asks the device for its network info, then
        /// sleeps. It exits quietly when Dispose interrupts the sleep or the thread is aborted; any
        /// other exception is logged and ends the loop, so polling stops for the rest of the
        /// dialog's life.
        /// </summary>
        public void SendGetNetworkInfoProc()
        {
            try
            {
                while (true)
                {
                    // A directed request goes out only when the router reports a local session
                    // number above zero for the node's address.
                    if ((Router.GlobalNetwork != null) && (Router.GlobalNetwork.Sessions.GetLocalSessionNo(nodeInfo.NodeAddress, false) > 0))
                    {
                        messaging.SendGetNetworkInfoRequest(nodeInfo.Guid, new TELTANEX.VALRIBEX.Networking.IQNetAddress(nodeInfo.NodeAddress), messaging.MyAddress, 0x0000);
                    }
                    // The broadcast to 0xFFFF is sent every round, even without a session; replies
                    // are matched by Guid in messaging_ReceiveGetNetworkInfo.
                    messaging.SendGetNetworkInfoRequest(nodeInfo.Guid, new TELTANEX.VALRIBEX.Networking.IQNetAddress(0xFFFF), messaging.MyAddress, 0x0000);
                    // An Interrupt from Dispose wakes this sleep with ThreadInterruptedException,
                    // which ends the loop.
                    Thread.Sleep(SEND_GETNETINFO_INTERVAL);
                }
            }
            catch (ThreadInterruptedException)
            { }
            catch (ThreadAbortException)
            { }
            catch (Exception x)
            {
                TeltaNexLog.Log(0, logType.NONE, logCategory.General, logPriority.Low, DateTime.Now, "SendGetNetworkInfoProc", x.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Polling stops first: Interrupt breaks the sleep and Join waits for the loop to
            // leave, so no request is sent after disposal. Only then is the reply handler removed,
            // so later replies do not reach a disposed form.
            SendGetNetworkInfoThread.Interrupt();
            SendGetNetworkInfoThread.Join();
            messaging.ReceiveGetNetworkInfo -= new IQMessaging.ReceiveGetNetworkInfoHandler(messaging_ReceiveGetNetworkInfo);
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkWizardConfigureNodeForm));
            this.cbUseDHCP = new System.Windows.Forms.CheckBox();
            this.ipaDefaultGateway = new TeltaNexIPAddress();
            this.ipaSubnetMask = new SubnetMask();
            this.ipaIpAddress = new TeltaNexIPAddress();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbMacAddr = new System.Windows.Forms.ComboBox();
            this.cbAutoAddress = new System.Windows.Forms.CheckBox();
            this.lDevInfo = new System.Windows.Forms.Label();
            this.tbAddress = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOkay = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.teltaNexBackground1 = new TeltaNexBackground();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.teltaNexBackground1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbUseDHCP
            // 
            this.cbUseDHCP.Enabled = false;
            this.cbUseDHCP.Location = new System.Drawing.Point(78, 138);
            this.cbUseDHCP.Name = "cbUseDHCP";
            this.cbUseDHCP.Size = new System.Drawing.Size(88, 24);
            this.cbUseDHCP.TabIndex = 11;
            this.cbUseDHCP.Text = "Use DHCP";
            this.cbUseDHCP.CheckedChanged += new System.EventHandler(this.cbUseDHCP_CheckedChanged);
            // 
            // ipaDefaultGateway
            // 
            this.ipaDefaultGateway.AddressesOk = true;
            this.ipaDefaultGateway.Enabled = false;
            this.ipaDefaultGateway.Location = new System.Drawing.Point(177, 106);
            this.ipaDefaultGateway.Name = "ipaDefaultGateway";
            this.ipaDefaultGateway.ReadOnly = false;
            this.ipaDefaultGateway.Size = new System.Drawing.Size(124, 20);
            this.ipaDefaultGateway.TabIndex = 10;
            this.ipaDefaultGateway.AddressChanged += new TeltaNexIPAddress.AddressChangedHandler(this.ipaDefaultGateway_AddressChanged);
            // 
            // ipaSubnetMask
            // 
            this.ipaSubnetMask.AddressesOk = true;
            this.ipaSubnetMask.Enabled = false;
            this.ipaSubnetMask.Location = new System.Drawing.Point(177, 80);
            this.ipaSubnetMask.Name = "ipaSubnetMask";
            this.ipaSubnetMask.ReadOnly = false;
            this.ipaSubnetMask.Size = new System.Drawing.Size(124, 20);
            this.ipaSubnetMask.TabIndex = 9;
            this.ipaSubnetMask.AddressChanged += new TeltaNexIPAddress.AddressChangedHandler(this.ipaSubnetMask_AddressChanged);
            // 
            // ipaIpAddress
            // 
            this.ipaIpAddress.AddressesOk = true;
            this.ipaIpAddress.Enabled = false;
            this.ipaIpAddress.Location = new System.Drawing.Point(177, 54);
            this.ipaIpAddress.Name = "ipaIpAddress";
            this.ipaIpAddress.ReadOnly = false;
            this.ipaIpAddress.Size = new System.Drawing.Size(124, 20);
            this.ipaIpAddress.TabIndex = 8;
            this.ipaIpAddress.AddressChanged += new TeltaNexIPAddress.AddressChangedHandler(this.ipaIpAddress_AddressChanged);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(78, 110);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(88, 24);
            this.label6.TabIndex = 7;
            this.label6.Text = "Default Gateway";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(78, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 24);
            this.label5.TabIndex = 5;
            this.label5.Text = "Subnet Mask";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(78, 58);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 15);
            this.label4.TabIndex = 3;
            this.label4.Text = "IP Address";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "MAC Address";
            // 
            // cbMacAddr
            // 
            this.cbMacAddr.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cbMacAddr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMacAddr.Enabled = false;
            this.cbMacAddr.Location = new System.Drawing.Point(86, 22);
            this.cbMacAddr.Name = "cbMacAddr";
            this.cbMacAddr.Size = new System.Drawing.Size(216, 21);
            this.cbMacAddr.TabIndex = 5;
            this.cbMacAddr.SelectedIndexChanged += new System.EventHandler(this.cbMacAddr_SelectedIndexChanged);
            // 
            // cbAutoAddress
            // 
            this.cbAutoAddress.Location = new System.Drawing.Point(153, 60);
            this.cbAutoAddress.Name = "cbAutoAddress";
            this.cbAutoAddress.Size = new System.Drawing.Size(152, 24);
            this.cbAutoAddress.TabIndex = 3;
            this.cbAutoAddress.Text = "Readdress Automatically";
            this.cbAutoAddress.CheckedChanged += new System.EventHandler(this.cbAutoAddress_CheckedChanged);
            // 
            // lDevInfo
            // 
            this.lDevInfo.BackColor = System.Drawing.Color.Transparent;
            this.lDevInfo.Location = new System.Drawing.Point(5, 19);
            this.lDevInfo.Name = "lDevInfo";
            this.lDevInfo.Size = new System.Drawing.Size(304, 35);
            this.lDevInfo.TabIndex = 2;
            // 
            // tbAddress
            // 
            this.tbAddress.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tbAddress.Location = new System.Drawing.Point(66, 60);
            this.tbAddress.Name = "tbAddress";
            this.tbAddress.Size = new System.Drawing.Size(72, 20);
            this.tbAddress.TabIndex = 1;
            this.tbAddress.Text = "0";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(7, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 16);
            this.label3.TabIndex = 0;
            this.label3.Text = "Address";
            // 
            // bCancel
            // 
            this.bCancel.BackColor = System.Drawing.Color.Gainsboro;
            this.bCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bCancel.Location = new System.Drawing.Point(211, 290);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 21;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = false;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // bOkay
            // 
            this.bOkay.BackColor = System.Drawing.Color.Gainsboro;
            this.bOkay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bOkay.Location = new System.Drawing.Point(130, 290);
            this.bOkay.Name = "bOkay";
            this.bOkay.Size = new System.Drawing.Size(75, 23);
            this.bOkay.TabIndex = 20;
            this.bOkay.Text = "OK";
            this.bOkay.UseVisualStyleBackColor = false;
            this.bOkay.Click += new System.EventHandler(this.bOkay_Click);
            // 
            // helpButton
            // 
            this.helpButton.BackColor = System.Drawing.Color.Gainsboro;
            this.helpButton.Location = new System.Drawing.Point(49, 290);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(75, 23);
            this.helpButton.TabIndex = 22;
            this.helpButton.Text = "Help";
            this.helpButton.UseVisualStyleBackColor = false;
            this.helpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this.groupBox2);
            this.teltaNexBackground1.Controls.Add(this.groupBox1);
            this.teltaNexBackground1.Controls.Add(this.helpButton);
            this.teltaNexBackground1.Controls.Add(this.bOkay);
            this.teltaNexBackground1.Controls.Add(this.bCancel);
            this.teltaNexBackground1.Location = new System.Drawing.Point(-1, -1);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(336, 322);
            this.teltaNexBackground1.TabIndex = 23;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.lDevInfo);
            this.groupBox1.Controls.Add(this.cbAutoAddress);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.tbAddress);
            this.groupBox1.Location = new System.Drawing.Point(9, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(318, 96);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "General";
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.cbUseDHCP);
            this.groupBox2.Controls.Add(this.cbMacAddr);
            this.groupBox2.Controls.Add(this.ipaDefaultGateway);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.ipaSubnetMask);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.ipaIpAddress);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Location = new System.Drawing.Point(9, 114);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(318, 167);
            this.groupBox2.TabIndex = 24;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Ethernet";
            // 
            // NetworkWizardConfigureNodeForm
            // 
            this.AcceptButton = this.bOkay;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(333, 320);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkWizardConfigureNodeForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Configure Device";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.NetworkWizardConfigureNodeForm_Load);
            this.Closed += new System.EventHandler(this.NetworkWizardConfigureNodeForm_Closed);
            this.teltaNexBackground1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Private event handlers

        private void NetworkWizardConfigureNodeForm_Load(object sender, EventArgs e)
        {
            // OK stays disabled until a reply for this device arrives and
            // messaging_ReceiveGetNetworkInfo decides whether it may be edited.
            bOkay.Enabled = false;
            lDevInfo.ForeColor = Color.Red;
            lDevInfo.Text = "Waiting for device response.";
            // A reply handled before the dialog showed is taken again at the next poll.
            _networkInfoData = null;
        }

        /// <summary>
        /// Sends one ARP request to ipAddress through the native SendARP with source 0 and returns
        /// its result code, which callers ignore. The MAC buffer is eight bytes, room for a
        /// six-byte MAC. Because every exception is caught, both native buffers are freed on each
        /// path.
        /// </summary>
        static private UInt32 MySendARP(UInt32 ipAddress)
        {
            IntPtr macAddrBuffer;
            IntPtr macAddrLenPtr;
            macAddrBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt32)) * 2);
            macAddrLenPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt32)));
            // SendARP takes the buffer size from this value on input and writes the number of
            // bytes it filled back into it.
            Marshal.WriteInt32(macAddrLenPtr, Marshal.SizeOf(typeof(UInt32)) * 2);
            UInt32 ret = 0;
            try
            {
                ret = SendARP(ipAddress, 0, macAddrBuffer, macAddrLenPtr);
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(0, logType.Error, logCategory.General, logPriority.Medium, DateTime.Now, "SendARP", e.Message);
            }
            Marshal.FreeHGlobal(macAddrLenPtr);
            Marshal.FreeHGlobal(macAddrBuffer);
            return ret;
        }

        /// <summary>
        /// Timer callback on a thread-pool thread: ARPs the new address and then the old one, then
        /// disposes the timer and clears the field so SendARPLater can schedule again.
        /// </summary>
        static private void _sendARPLaterCallback(Object dummy)
        {
            NetworkWizardConfigureNodeForm.MySendARP(_sendARPipAddressNew);
            NetworkWizardConfigureNodeForm.MySendARP(_sendARPipAddressOld);

            _sendARPLater.Dispose();
            _sendARPLater = null;
        }

        /// <summary>
        /// Schedules the two ARPs for _delayMilliseconds (3000 ms) from now; Timeout.Infinite as
        /// the period makes the timer fire a single time. A call while a timer is pending is
        /// dropped, keeping the first pair of addresses.
        /// </summary>
        static private void SendARPLater(uint ipAddressOld, uint ipAddressNew)
        {
            if (_sendARPLater != null)
                return;

            _sendARPipAddressOld = ipAddressOld;
            _sendARPipAddressNew = ipAddressNew;

            _sendARPLater = new System.Threading.Timer(new TimerCallback(_sendARPLaterCallback), null, _delayMilliseconds, Timeout.Infinite);
        }

        /// <summary>
        /// Validates and sends the edits, then closes. Any failed check shows a message and returns
        /// with the dialog still open; unexpected exceptions are logged and also leave it open.
        /// </summary>
        private void bOkay_Click(object sender, System.EventArgs e)
        {
            try
            {
                UInt16 newAddress = 0;
                if (!cbAutoAddress.Checked)
                {
                    try
                    {
                        // Parse failures and the reserved values get the same message: "0" or
                        // "65535" fail this test, while "abc" or "70000" throw in Convert.ToUInt16
                        // and reach the catch, leaving 1 to 65534 accepted.
                        if ((System.Convert.ToUInt16(tbAddress.Text) == 0xFFFF) ||
                            (System.Convert.ToUInt16(tbAddress.Text) == 0x0000))
                        {
                            MessageBox.Show(tbAddress.Text + " is not a valid HiQnet address.  Address must be from 1-65534", "Invalid Address");
                            return; // Bail
                        }
                    }
                    catch
                    {
                        MessageBox.Show(tbAddress.Text + " is not a valid HiQnet address.  Address must be from 1-65534", "Invalid Address");
                        return; // Bail
                    }
                    newAddress = System.Convert.ToUInt16(tbAddress.Text);
                }
                else
                {
                    newAddress = 0x0000; // Reset to our MAC based address
                }
                // Only a changed address is compared with the wizard's other devices; with
                // automatic readdressing the value compared is 0.
                if (newAddress != nodeInfo.NodeAddress)
                {
                    foreach (ListViewItem item in networkWizardForm.lvDevices.Items)
                    {
                        NetworkWizardForm.NetworkNodeInfo nn = (NetworkWizardForm.NetworkNodeInfo)item.Tag;
                        if (nn != nodeInfo)  // The address is allowed to be the same when assigned to itself
                        {
                            if (nn.NodeAddress == newAddress)
                            {
                                MessageBox.Show("You cannot assign an address that is already in use.", "Device Address Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                tbAddress.SelectAll();
                                tbAddress.Focus();
                                return; // Bail
                            }
                        }
                    }
                }
                // Source of every SetAddress sent below: this node with object id _MY_OBJECT_ID.
                IQNetAddress src = new IQNetAddress(messaging.MyNode, _MY_OBJECT_ID);

                bool atLeastOneTCPChanged = false;
                // Each edited TCPPreference is checked and sent on its own, so a device with two
                // changed interfaces gets two SetAddress messages, both carrying newAddress.
                foreach (TCPPreference preference in cbMacAddr.Items)
                {
                    if (preference.changed)
                    {
                        System.Net.IPAddress ipa = preference.ipAddress.GetAddress();
                        // An entry set to DHCP skips the IP conflict check.
                        if (!preference.useDHCP)
                        {
                            foreach (ListViewItem item in networkWizardForm.lvDevices.Items)
                            {
                                NetworkWizardForm.NetworkNodeInfo NN = (NetworkWizardForm.NetworkNodeInfo)item.Tag;
                                if (NN != null)
                                {
                                    // Byte-by-byte check of all 16 Guid bytes; a list entry with
                                    // this device's Guid, including this dialog's own node, is
                                    // never reported as a conflict.
                                    bool otherGuidIsSameAsThis = true;
                                    for (int i = 0; i < 16; i++)
                                    {
                                        if (NN.Guid.Guid[i] != nodeInfo.Guid.Guid[i])
                                        {
                                            otherGuidIsSameAsThis = false;
                                            break;
                                        }
                                    }
                                    // Only TCP or AVB devices are compared, and only when this
                                    // device is one too.
                                    if ((NN.NetInfo.netType == Router.NET_TYPE_TCP) ||
                                        (NN.NetInfo.netType == Router.NET_TYPE_ETHERNET_AVB))
                                    {
                                        if ((nodeInfo.NetInfo.netType == Router.NET_TYPE_TCP) ||
                                            (nodeInfo.NetInfo.netType == Router.NET_TYPE_ETHERNET_AVB))
                                        {
                                            if (!otherGuidIsSameAsThis)
                                            {
                                                if ((NN.typeName != null) && (nodeInfo.typeName != null) &&
                                                    ((NN.typeName.Equals(ANOTHER_SA) || NN.typeName.Equals(ANOTHER_LA)) &&
                                                     (nodeInfo.typeName.Equals(ANOTHER_SA) || nodeInfo.typeName.Equals(ANOTHER_LA))))
                                                {
                                                    // OK to not check for SA to SA Conflicts
                                                    // Conflicts do not occur because the "Other SA is assigned a different subnet
                                                }
                                                else
                                                {
                                                    // A match with another device's IPAddr stops the
                                                    // save, with a message naming that device's node
                                                    // address.
                                                    TCPIPNetworkInfo tcpipinfoNN = (TCPIPNetworkInfo)NN.NetInfo;
                                                    if ((tcpipinfoNN != null) && ipa.Equals(tcpipinfoNN.IPAddr))
                                                    {
                                                        MessageBox.Show("The address you specified already exists on device " + (NN.NodeAddress) + ".\r\nYou must use a different IP address.");
                                                        return;
                                                    }
                                                }
                                                // OK, to have same IP address for Ethernet and AVB device with the SAME guid
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Set whether or not the IP itself moved, so the address-only message
                        // after the loop is skipped whenever any interface was sent.
                        atLeastOneTCPChanged = true;
                        // Builds the payload from the entry's edited values; both branches yield a
                        // TCPIPNetworkInfo, the AVB one with a final argument of 0.
                        TCPIPNetworkInfo tcpipinfo = preference.networkID == NETWORK_ID.NETWORK_ID_ETHERNET ? 
                            new TELTANEX.VALRIBEX.Networking.TCPIPNetworkInfo(preference.macAddr, preference.useDHCP, 
                            preference.ipAddress.GetAddress(), preference.subnetMask.GetAddress(), preference.defaultGateway.GetAddress()) :
                            new AVBNetworkInfo(preference.macAddr, preference.useDHCP,
                            preference.ipAddress.GetAddress(), preference.subnetMask.GetAddress(), preference.defaultGateway.GetAddress(), 0);

                        // Broadcast to 0xFFFF and aimed at the device by its Guid, carrying the
                        // node address and this interface's settings; the network id comes from
                        // the payload's netType.
                        messaging.SendSetAddress(nodeInfo.Guid.Guid, newAddress, (NETWORK_ID)(byte)tcpipinfo.netType, tcpipinfo,
                                                 new TELTANEX.VALRIBEX.Networking.IQNetAddress(0xFFFF), src, 0x0000);
                        // The ARP step runs only for nodes whose NetworkID is 1 or 7 and whose
                        // current NetInfo is a TCPIPNetworkInfo.
                        if ((nodeInfo.NetworkID == 1) || (nodeInfo.NetworkID == 7))
                        {
                            if (nodeInfo.NetInfo is TCPIPNetworkInfo)
                            {
                                TCPIPNetworkInfo netInfo = (nodeInfo.NetInfo as TCPIPNetworkInfo);
                                // IPAddress.Address is a 64-bit value whose low 32 bits hold an
                                // IPv4 address, so the cast keeps it whole.
                                UInt32 oldAddress = (UInt32)netInfo.IPAddr.Address;
                                UInt32 newAddress2 = (UInt32)tcpipinfo.IPAddr.Address;

                                if (oldAddress != newAddress2)
                                {
                                    // Only a real IP change is announced, three seconds later, by
                                    // ARPs to the new and the old address.
                                    SendARPLater(oldAddress, newAddress2);
                                }
                            }
                        }
                    }
                }

                // When no interface was sent, a bare address change still goes out with the node's
                // current NetInfo, and EthernetAVUtilities is told the old and new addresses; e.g.
                // changing only 12 to 15 sends one SetAddress and calls NodeReaddressed(12, 15).
                // That notification is made only on this path.
                if (!atLeastOneTCPChanged)
                {
                    if (nodeInfo.NodeAddress != newAddress)
                    {
                        messaging.SendSetAddress(nodeInfo.Guid.Guid, newAddress, (NETWORK_ID)(byte)nodeInfo.NetInfo.netType, nodeInfo.NetInfo,
                                                 new TELTANEX.VALRIBEX.Networking.IQNetAddress(0xFFFF), src, 0x0000);
                        EthernetAVUtilities.NodeReaddressed(nodeInfo.NodeAddress, newAddress);
                    }
                }

                // Closing raises Closed, which unhooks the editor handlers; the poll thread keeps
                // running until Dispose.
                this.Close();
            }
            catch (Exception x)
            {
                TeltaNexLog.Log(0, logType.Error, logCategory.General, logPriority.High, DateTime.Now, "NW.okay_click", x.ToString());
            }
        }

        private void bCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        #endregion Private event handlers

        #region Utility functions

        /// <summary>
        /// Decides whether a reply differs from the cache by count, then by the serialized bytes of
        /// each entry in order. On any difference, or when nothing is cached, it stores a new
        /// ArrayList of the reply's entries and returns true; equal replies return false and leave
        /// the cache alone. E.g. the first reply of two entries gives true, the same two at the
        /// next poll give false, and an IP change in entry 1 alters its bytes and gives true.
        /// </summary>
        private bool netInfoChanged(ArrayList networkInfoData)
        {
            if (_networkInfoData == null)
            {
                _networkInfoData = new ArrayList(networkInfoData);
                return true;
            }
            if (_networkInfoData.Count != networkInfoData.Count)
            {
                _networkInfoData = new ArrayList(networkInfoData);
                return true;
            }
            for (int i=0; i<_networkInfoData.Count; i++)
            {
                NetworkInfoInterfaceData oldNID = (NetworkInfoInterfaceData)_networkInfoData[i];
                NetworkInfoInterfaceData newNID = (NetworkInfoInterfaceData)networkInfoData[i];
                // Entries are compared by their message encoding, so any field carried in the
                // message counts as a change.
                byte [] oldBytes = ((M_IQMESSAGE)oldNID).ToByteArray();
                byte [] newBytes = ((M_IQMESSAGE)newNID).ToByteArray();
                if (oldBytes.Length != newBytes.Length)
                {
                    _networkInfoData = new ArrayList(networkInfoData);
                    return true;
                }
                for (int j = 0; j < oldBytes.Length; j++) 
                {
                    if (oldBytes[j] != newBytes[j])
                    {
                        _networkInfoData = new ArrayList(networkInfoData);
                        return true;
                    }
                }
           }
           return false; 
        }

        /// <summary>
        /// Handles every GetNetworkInfo reply on messaging, from any device. Off the UI thread it
        /// re-posts itself with BeginInvoke and returns; on the UI thread it ignores other Guids
        /// and unchanged replies.
        /// </summary>
        private void messaging_ReceiveGetNetworkInfo(TELTANEX.VALRIBEX.Networking.GUID_BLOCK_TYPE Guid, ArrayList NetworkInfoData, TELTANEX.VALRIBEX.Networking.IQNetAddress Dest, TELTANEX.VALRIBEX.Networking.IQNetAddress Src, ushort Flags)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new IQMessaging.ReceiveGetNetworkInfoHandler(this.messaging_ReceiveGetNetworkInfo), new Object[] { Guid, NetworkInfoData, Dest, Src, Flags });
                return;
            }
            if (Guid.Equals(nodeInfo.Guid))
            {
                if (netInfoChanged(NetworkInfoData))
                {
                    // A changed reply rebuilds the whole view: status text, edit permissions and
                    // the interface list.
                    lDevInfo.ForeColor = Color.Black;
                    lDevInfo.Text = "Configuring Device " + NetworkWizardForm.GuidToString(nodeInfo.Guid.Guid) + "\r\n"
                                  + nodeInfo.typeName + ": " + nodeInfo.description;

                    // An ANOTHER_SA device is read-only: OK, the address box, readdressing and the
                    // IP editors stay disabled.
                    Boolean isOtherSA = (nodeInfo.typeName == ANOTHER_SA);
                    bOkay.Enabled = !isOtherSA;
                    if (isOtherSA)
                    {
                        tbAddress.Enabled = false;
                        cbAutoAddress.Enabled = false;
                    }
                    else
                    {
                        cbAutoAddress.Enabled = true;
                        // The address box follows the readdressing checkbox, as in
                        // cbAutoAddress_CheckedChanged.
                        tbAddress.Enabled = !cbAutoAddress.Checked;
                    }
                    // The first pass only enables the Ethernet editors and clears the list once,
                    // if any TCP or AVB interface is reported; with none, old items and control
                    // states stay as they were.
                    foreach (NetworkInfoInterfaceData NID in NetworkInfoData)
                    {
                        if ((NID.NetInfo.netType == Router.NET_TYPE_TCP) ||
                            (NID.NetInfo.netType == Router.NET_TYPE_ETHERNET_AVB))
                        {
                            cbMacAddr.Enabled = true;
                            ipaIpAddress.Enabled = !isOtherSA;
                            ipaSubnetMask.Enabled = !isOtherSA;
                            ipaDefaultGateway.Enabled = !isOtherSA;
                            cbUseDHCP.Enabled = !isOtherSA;

                            // Clearing replaces every TCPPreference, so edits not yet sent are
                            // discarded whenever a reply differs from the cached one.
                            cbMacAddr.Items.Clear();
                            break;
                        }
                    }
                    // The second pass adds one TCPPreference per TCP or AVB interface, copying the
                    // reported MAC, addresses, DHCP flag and netType; changed stays false.
                    foreach (NetworkInfoInterfaceData NID in NetworkInfoData)
                    {
                        if ((NID.NetInfo.netType == Router.NET_TYPE_TCP) ||
                            (NID.NetInfo.netType == Router.NET_TYPE_ETHERNET_AVB))
                        {
                            TCPIPNetworkInfo tcpipinfo = (TCPIPNetworkInfo)NID.NetInfo;
                            TCPPreference p = new TCPPreference();
                            p.macAddr = tcpipinfo.MacAddr;
                        
                            p.ipAddress.SetAddress(tcpipinfo.IPAddr);
                            p.subnetMask.SetAddress(tcpipinfo.SubnetMask);
                            p.defaultGateway.SetAddress(tcpipinfo.Gateway);
                            p.useDHCP = tcpipinfo.UseDHCP;
                            p.networkID = (NETWORK_ID)(byte)NID.NetInfo.netType;

                            cbMacAddr.Items.Add(p);
                            // Any DHCP interface disables the IP editors, whichever entry ends up
                            // selected.
                            if (p.useDHCP)
                            {
                                ipaIpAddress.Enabled = false;
                                ipaSubnetMask.Enabled = false;
                                ipaDefaultGateway.Enabled = false;
                            }
                        }
                    }
                    // Selects the first entry by its MAC text, so cbMacAddr_SelectedIndexChanged
                    // loads it into the editors.
                    if ((cbMacAddr != null) && (cbMacAddr.Items != null) && (cbMacAddr.Items.Count > 0))
                        cbMacAddr.Text = cbMacAddr.Items[0].ToString();
                }
            }
        }

        /// <summary>
        /// Loads the selected entry into the IP editors and the DHCP checkbox.
        /// </summary>
        private void cbMacAddr_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            TCPPreference p = (TCPPreference)cbMacAddr.SelectedItem;
            ipaIpAddress.SetAddress(p.ipAddress);
            ipaSubnetMask.SetAddress(p.subnetMask);
            ipaDefaultGateway.SetAddress(p.defaultGateway);
            // Setting cbUseDHCP.Checked can fire cbUseDHCP_CheckedChanged, which marks the entry
            // changed, so the flag is saved and restored around it to keep a mere selection from
            // counting as an edit.
            bool thechanged = p.changed;
            cbUseDHCP.Checked = p.useDHCP;
            p.changed = thechanged;
            // Only disables for DHCP; re-enabling for a static entry is left to
            // cbUseDHCP_CheckedChanged, which runs when the checkbox value flips.
            if (p.useDHCP)
            {
                ipaIpAddress.Enabled = false;
                ipaSubnetMask.Enabled = false;
                ipaDefaultGateway.Enabled = false;
            }
        }

        /// <summary>
        /// Stores the DHCP choice in the selected entry and marks it changed; the static IP editors
        /// come back enabled unless the device is ANOTHER_SA.
        /// </summary>
        private void cbUseDHCP_CheckedChanged(object sender, System.EventArgs e)
        {
            TCPPreference p = ((TCPPreference)cbMacAddr.SelectedItem);
            p.useDHCP = cbUseDHCP.Checked;
            p.changed = true;
            if (p.useDHCP)
            {
                ipaIpAddress.Enabled = false;
                ipaSubnetMask.Enabled = false;
                ipaDefaultGateway.Enabled = false;
            }
            else
            {
                Boolean isOtherSA = (nodeInfo.typeName == ANOTHER_SA);
                ipaIpAddress.Enabled = !isOtherSA;
                ipaSubnetMask.Enabled = !isOtherSA;
                ipaDefaultGateway.Enabled = !isOtherSA;
            }
        }

        /// <summary>
        /// Each editor writes straight into the selected TCPPreference and flags it, so values
        /// survive switching to another interface and back.
        /// </summary>
        private void ipaIpAddress_AddressChanged(System.Net.IPAddress newAddress)
        {
            TCPPreference p = (TCPPreference)cbMacAddr.SelectedItem;
            p.ipAddress.SetAddress(newAddress);
            p.changed = true;
        }

        private void ipaSubnetMask_AddressChanged(System.Net.IPAddress newAddress)
        {
            TCPPreference p = (TCPPreference)cbMacAddr.SelectedItem;
            p.subnetMask.SetAddress(newAddress);
            p.changed = true;
        }

        private void ipaDefaultGateway_AddressChanged(System.Net.IPAddress newAddress)
        {
            TCPPreference p = (TCPPreference)cbMacAddr.SelectedItem;
            p.defaultGateway.SetAddress(newAddress);
            p.changed = true;
        }

        #endregion Utility functions

        /// <summary>
        /// Automatic readdressing disables the address box, and bOkay_Click then sends address 0;
        /// unticking enables the box again except for an ANOTHER_SA device.
        /// </summary>
        private void cbAutoAddress_CheckedChanged(object sender, EventArgs e)
        {
            if (cbAutoAddress.Checked)
                tbAddress.Enabled = false;
            else
                tbAddress.Enabled = nodeInfo.typeName != ANOTHER_SA;
        }

        /// <summary>
        /// Unhooks the editor handlers on close, so later changes to these controls no longer write
        /// into TCPPreference entries.
        /// </summary>
        private void NetworkWizardConfigureNodeForm_Closed(object sender, EventArgs e)
        {
            cbUseDHCP.CheckedChanged -= new System.EventHandler(this.cbUseDHCP_CheckedChanged);
            ipaDefaultGateway.AddressChanged -= new TeltaNexIPAddress.AddressChangedHandler(this.ipaDefaultGateway_AddressChanged);
            ipaSubnetMask.AddressChanged -= new TeltaNexIPAddress.AddressChangedHandler(this.ipaSubnetMask_AddressChanged);
            ipaIpAddress.AddressChanged -= new TeltaNexIPAddress.AddressChangedHandler(this.ipaIpAddress_AddressChanged);
        }

        private void HelpButton_Click(object sender, EventArgs e)
        {
            // Opens the Configure_Device topic of SA_Help.chm, with the help namespace taken from
            // DeskTopCollection.
            Help.ShowHelp(this, (string)DeskTopCollection.Instance["HelpNameSpace"], "SA_Help.chm::/Configure_Device.htm");
        }
    }
}
