/*
 * Readdresses the devices listed in the NetworkWizardForm passed in. For each row whose image
 * index is not 3, it sends an addressing-mode attribute and a set-address request over
 * IQMessaging, and it can also send a reset. The constructor only stores the messaging object and
 * the wizard form. All network work happens in bOkay_Click, and only after the user confirms a
 * warning. That handler runs five passes in a fixed order: per-node mode and address to each
 * node's current address, per-node resets, three mode sets sent to 0xffff, three Guid-keyed
 * address requests per node to 0xffff, then three Guid-keyed resets per node to 0xffff. The radio
 * buttons pick the mode value and swap the reboot checkbox for a manual-reboot note, and both help
 * handlers open one help topic.
 */
namespace TELTANEX.VALRIBEX.Components {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using TELTANEX.VALRIBEX.Networking;
    using TELTANEX.VALRIBEX.Storage;

    /// <summary>
    /// Dialog that switches every listed device to random or sequential addressing, reassigns its
    /// address and optionally reboots it. The device list belongs to the NetworkWizardForm passed
    /// in.
    /// </summary>
    public class NetworkWizardReaddressVenueForm : Form {
        private System.Windows.Forms.RadioButton rbRandomAddressing;
        private System.Windows.Forms.RadioButton rbSequentialAddressing;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button bOkay;
        private System.ComponentModel.Container components = null;
       
        /// <summary>
        /// Read only in bOkay_Click, where each pass walks its lvDevices.Items again and writes
        /// "Rebooting" into the wizard's own rows, so the status shows up in the wizard's list.
        /// </summary>
        private NetworkWizardForm _NWF;
        private System.Windows.Forms.CheckBox cbReboot;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Label lManualReboot;
        private System.Windows.Forms.Label label4;
        private Button helpButton;
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
        private GroupBox groupBox2;
        private GroupBox groupBox1;

        /// <summary>
        /// Supplies every send call and MyAddress, which is used as the source address of each
        /// message this form sends.
        /// </summary>
        private IQMessaging _Messaging = null;
        /// <summary>
        /// Both arguments are used only in bOkay_Click. nwf must expose lvDevices, and each row's
        /// Tag must hold a NetworkNodeInfo.
        /// </summary>
        public NetworkWizardReaddressVenueForm(IQMessaging messaging, NetworkWizardForm nwf)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _Messaging = messaging;
            _NWF = nwf;
            rbRandomAddressing.Focus();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing) {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkWizardReaddressVenueForm));
            this.label4 = new System.Windows.Forms.Label();
            this.rbSequentialAddressing = new System.Windows.Forms.RadioButton();
            this.rbRandomAddressing = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.bOkay = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.lManualReboot = new System.Windows.Forms.Label();
            this.cbReboot = new System.Windows.Forms.CheckBox();
            this.helpButton = new System.Windows.Forms.Button();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.teltaNexBackground1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(42, 67);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(112, 24);
            this.label4.TabIndex = 3;
            this.label4.Text = "Caution! This can take a very long time.";
            this.label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // rbSequentialAddressing
            // 
            this.rbSequentialAddressing.Location = new System.Drawing.Point(18, 35);
            this.rbSequentialAddressing.Name = "rbSequentialAddressing";
            this.rbSequentialAddressing.Size = new System.Drawing.Size(136, 32);
            this.rbSequentialAddressing.TabIndex = 1;
            this.rbSequentialAddressing.Text = "Force devices into Sequential Addressing";
            this.rbSequentialAddressing.CheckedChanged += new System.EventHandler(this.rbSequentialAddressing_CheckedChanged);
            // 
            // rbRandomAddressing
            // 
            this.rbRandomAddressing.Checked = true;
            this.rbRandomAddressing.Location = new System.Drawing.Point(18, 19);
            this.rbRandomAddressing.Name = "rbRandomAddressing";
            this.rbRandomAddressing.Size = new System.Drawing.Size(136, 16);
            this.rbRandomAddressing.TabIndex = 0;
            this.rbRandomAddressing.TabStop = true;
            this.rbRandomAddressing.Text = "Random Addressing";
            this.rbRandomAddressing.CheckedChanged += new System.EventHandler(this.rbRandomAddressing_CheckedChanged);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(54, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(280, 43);
            this.label1.TabIndex = 3;
            this.label1.Text = "This utility is used to assign new HiQnet addresses to all the devices in the ven" +
                "ue.  (RS232 and USB devices cannot participate in sequential mode addressing.)";
            // 
            // bOkay
            // 
            this.bOkay.BackColor = System.Drawing.Color.Gainsboro;
            this.bOkay.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bOkay.Location = new System.Drawing.Point(157, 199);
            this.bOkay.Name = "bOkay";
            this.bOkay.Size = new System.Drawing.Size(75, 23);
            this.bOkay.TabIndex = 4;
            this.bOkay.Text = "OK";
            this.bOkay.UseVisualStyleBackColor = false;
            this.bOkay.Click += new System.EventHandler(this.bOkay_Click);
            // 
            // bCancel
            // 
            this.bCancel.BackColor = System.Drawing.Color.Gainsboro;
            this.bCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bCancel.Location = new System.Drawing.Point(238, 199);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(75, 23);
            this.bCancel.TabIndex = 5;
            this.bCancel.Text = "Cancel";
            this.bCancel.UseVisualStyleBackColor = false;
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // lManualReboot
            // 
            this.lManualReboot.Location = new System.Drawing.Point(35, 44);
            this.lManualReboot.Name = "lManualReboot";
            this.lManualReboot.Size = new System.Drawing.Size(128, 24);
            this.lManualReboot.TabIndex = 4;
            this.lManualReboot.Text = "Manual Reboot";
            this.lManualReboot.Visible = false;
            // 
            // cbReboot
            // 
            this.cbReboot.Checked = true;
            this.cbReboot.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbReboot.Location = new System.Drawing.Point(19, 36);
            this.cbReboot.Name = "cbReboot";
            this.cbReboot.Size = new System.Drawing.Size(104, 32);
            this.cbReboot.TabIndex = 2;
            this.cbReboot.Text = "Reboot devices";
            // 
            // helpButton
            // 
            this.helpButton.BackColor = System.Drawing.Color.Gainsboro;
            this.helpButton.Location = new System.Drawing.Point(76, 199);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(75, 23);
            this.helpButton.TabIndex = 7;
            this.helpButton.Text = "Help";
            this.helpButton.UseVisualStyleBackColor = false;
            this.helpButton.Click += new System.EventHandler(this.HelpButton_Click);
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this.groupBox2);
            this.teltaNexBackground1.Controls.Add(this.groupBox1);
            this.teltaNexBackground1.Controls.Add(this.label1);
            this.teltaNexBackground1.Controls.Add(this.helpButton);
            this.teltaNexBackground1.Controls.Add(this.bOkay);
            this.teltaNexBackground1.Controls.Add(this.bCancel);
            this.teltaNexBackground1.Location = new System.Drawing.Point(-1, -1);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(388, 240);
            this.teltaNexBackground1.TabIndex = 8;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.lManualReboot);
            this.groupBox1.Controls.Add(this.cbReboot);
            this.groupBox1.Location = new System.Drawing.Point(197, 74);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(173, 104);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Reboot";
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.rbRandomAddressing);
            this.groupBox2.Controls.Add(this.rbSequentialAddressing);
            this.groupBox2.Location = new System.Drawing.Point(18, 74);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(173, 104);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Addressing Mode";
            // 
            // NetworkWizardReaddressVenueForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(386, 238);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkWizardReaddressVenueForm";
            this.ShowInTaskbar = false;
            this.Text = "Readdress Venue";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.NetworkWizardReaddressVenueForm_HelpRequested);
            this.teltaNexBackground1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// All sends run on the UI thread with 30 ms sleeps, so the dialog stays frozen until they
        /// finish. For 20 devices, the three-per-device passes alone sleep 20 × 3 × 30 ms = 1.8 s
        /// each.
        /// </summary>
        private void bOkay_Click(object sender, System.EventArgs e)
        {
            // Nothing is sent unless the user picks OK here; choosing Cancel in this box leaves
            // the dialog open and unchanged.
            DialogResult result = MessageBox.Show(this, "This will readdress all the devices in the entire venue.  All devices will need to be rebooted before they can communicate again.  Are you sure you want to do this?", "Confirm Readdressing", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

            if (result == DialogResult.OK)
            {
                // The form's Cursor is set and later restored in the finally block. If a send
                // throws, the cursor is still reset, but Close is skipped and the dialog stays
                // open.
                Cursor oldCursor = Cursor.Current;

                Cursor = Cursors.WaitCursor;
                try
                {
                    foreach (ListViewItem lvItem in _NWF.lvDevices.Items)
                    {
                        // Rows with image index 3 are skipped in every pass, and each pass checks
                        // this the same way.
                        if (lvItem.ImageIndex != 3)
                        {
                            // This cast throws if a row's Tag holds anything other than a
                            // NetworkNodeInfo.
                            NetworkWizardForm.NetworkNodeInfo nodeInfo = (NetworkWizardForm.NetworkNodeInfo)lvItem.Tag;

                            // A one-element attribute array built fresh for each row; the
                            // broadcast loop below builds the same attribute, so a change to it
                            // must be made in both places.
                            ATTRIB_DATA[] atData = new ATTRIB_DATA[1];
                            atData[0] = new ATTRIB_DATA();
                            atData[0].ID = (ushort)eSvAttributes.SSDP_Addressing_Mode;
                            atData[0].Type = eSvValueTypes.SET_TYPE_BYTE;

                            // Both radio buttons sit in groupBox2, so exactly one is checked and
                            // the mode value is random unless sequential is chosen.
                            if (rbRandomAddressing.Checked)
                            {
                                atData[0].Val = (byte)eSvAddressingMode.SA_ADDR_RANDOM;
                            }
                            else
                            {
                                atData[0].Val = (byte)eSvAddressingMode.SA_ADDR_SEQUENTIAL;
                            }

                            // The mode attribute goes out before the address request, and both are
                            // sent to the node's current address.
                            _Messaging.SendSetAttributes(atData, new IQNetAddress(nodeInfo.NodeAddress), _Messaging.MyAddress, 0);
                            // netType is narrowed to byte before it becomes a NETWORK_ID, so only
                            // its low eight bits are kept.
                            _Messaging.SendSetAddress(nodeInfo.Guid.Guid, 0, (NETWORK_ID)(byte)nodeInfo.NetInfo.netType, nodeInfo.NetInfo, new IQNetAddress(nodeInfo.NodeAddress), _Messaging.MyAddress, 0);

                            System.Threading.Thread.Sleep(30);
                        }
                    }
                    // Resets go out only after every node has had its mode and address request,
                    // and this pass has no pause between nodes.
                    foreach (ListViewItem lvItem in _NWF.lvDevices.Items)
                    {
                        if (lvItem.ImageIndex != 3)
                        {
                            NetworkWizardForm.NetworkNodeInfo nodeInfo = (NetworkWizardForm.NetworkNodeInfo)lvItem.Tag;

                            // In sequential mode the reboot checkbox is hidden but stays checked,
                            // so the mode has to be tested as well.
                            if (cbReboot.Checked && !rbSequentialAddressing.Checked)
                            {
                                _Messaging.SendReset(new IQNetAddress(nodeInfo.NodeAddress), _Messaging.MyAddress, nodeInfo.Guid);
                                // Every row needs at least five subitems, or this index throws.
                                lvItem.SubItems[4].Text = "Rebooting";
                            }
                        }
                    }

                    // After the per-node messages, the mode is sent three more times to 0xffff, 30
                    // ms apart.
                    for (int j = 0; j < 3; j++)
                    {
                        ATTRIB_DATA[] atData = new ATTRIB_DATA[1];
                        atData[0] = new ATTRIB_DATA();
                        atData[0].ID = (ushort)eSvAttributes.SSDP_Addressing_Mode;
                        atData[0].Type = eSvValueTypes.SET_TYPE_BYTE;

                        if (rbRandomAddressing.Checked)
                        {
                            atData[0].Val = (byte)eSvAddressingMode.SA_ADDR_RANDOM;
                        }
                        else
                        {
                            atData[0].Val = (byte)eSvAddressingMode.SA_ADDR_SEQUENTIAL;
                        }

                        // Nothing specific to a node is in this message; the same mode attribute
                        // goes to 0xffff on each of the three repeats.
                        _Messaging.SendSetAttributes(atData, new IQNetAddress((ushort)0xffff), _Messaging.MyAddress, 0);

                        System.Threading.Thread.Sleep(30);
                    }

                    foreach (ListViewItem lvItem in _NWF.lvDevices.Items)
                    {
                        if (lvItem.ImageIndex != 3)
                        {
                            // The Tag is cast again inside the inner loop, so each of the three
                            // sends rereads the same row's NetworkNodeInfo.
                            for (int j = 0; j < 3; j++)
                            {
                                NetworkWizardForm.NetworkNodeInfo nodeInfo = (NetworkWizardForm.NetworkNodeInfo)lvItem.Tag;

                                // The destination is 0xffff, so only the Guid in the message picks
                                // out the node.
                                _Messaging.SendSetAddress(nodeInfo.Guid.Guid, 0, (NETWORK_ID)(byte)nodeInfo.NetInfo.netType, nodeInfo.NetInfo, new IQNetAddress((ushort)0xffff), _Messaging.MyAddress, 0);
                                System.Threading.Thread.Sleep(30);
                            }
                        }
                    }

                    foreach (ListViewItem lvItem in _NWF.lvDevices.Items)
                    {
                        if (lvItem.ImageIndex != 3)
                        {
                            for (int j = 0; j < 3; j++)
                            {
                                NetworkWizardForm.NetworkNodeInfo nodeInfo = (NetworkWizardForm.NetworkNodeInfo)lvItem.Tag;

                                if (cbReboot.Checked && !rbSequentialAddressing.Checked)
                                {
                                    // This reset also goes to 0xffff and is told apart only by the
                                    // node's Guid, repeated three times per node.
                                    _Messaging.SendReset(new IQNetAddress((ushort)0xffff), _Messaging.MyAddress, nodeInfo.Guid);
                                    lvItem.SubItems[4].Text = "Rebooting";
                                }
                                // The sleep runs even when no reset is sent, so in sequential mode
                                // or with reboot unchecked this pass still pauses 3 × 30 ms = 90
                                // ms per eligible row.
                                System.Threading.Thread.Sleep(30);
                            }
                        }
                    }
                }
                finally
                {
                    Cursor = oldCursor;
                }
                // Reached only after every pass completes without an exception.
                Close();
            }
        }

        private void bCancel_Click(object sender, System.EventArgs e)
        {
            // Closes without sending anything to any device.
            Close();
        }

        /// <summary>
        /// Sequential mode hides the reboot option and shows the manual reboot note instead.
        /// </summary>
        private void rbSequentialAddressing_CheckedChanged(object sender, System.EventArgs e)
        {
            cbReboot.Visible = false;
            lManualReboot.Visible = true;
        }

        /// <summary>
        /// Shows the checkbox again with whatever Checked value it had while hidden, which is
        /// checked by default.
        /// </summary>
        private void rbRandomAddressing_CheckedChanged(object sender, System.EventArgs e)
        {
            lManualReboot.Visible = false;
            cbReboot.Visible = true;
        }

        /// <summary>
        /// The stored value is cast to string, so anything other than a string or null under that
        /// key throws InvalidCastException.
        /// </summary>
        private void HelpButton_Click(object sender, EventArgs e)
        {
             // The Help button and F1 open the same topic under the namespace stored as
             // "HelpNameSpace".
             Help.ShowHelp(this, (string)Storage.DeskTopCollection.Instance["HelpNameSpace"], @"SA_Help.chm::/Readdress_Venue.htm");
        }

        private void NetworkWizardReaddressVenueForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(this, (string)Storage.DeskTopCollection.Instance["HelpNameSpace"], @"SA_Help.chm::/Readdress_Venue.htm");
        }
    }
}
