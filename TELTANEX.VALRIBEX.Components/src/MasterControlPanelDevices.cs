using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Components
{
    // A modal dialog that allows the user to select the devices that are part of a Master Control Panel
    public class MasterControlPanelDevices : Form
    {
        private System.ComponentModel.Container components = null;

        //---------------------

        // List of detected devices
        private DeviceListSelector deviceListSelector;
        // OK button
        private System.Windows.Forms.Button OK;

        // The panel that we will edit
        private MasterControlPanelItem _Panel;
        // Type of the panel
        private MasterControlPanelType _PanelType;

        // hook up the grad
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;

        private MasterPanelPresenter _mcpPresenter;

        //---------------------

        // Default Constructor
        public MasterControlPanelDevices()
        {
            InitializeComponent();
        }

        // Initialization
        public MasterControlPanelDevices(string panelName, MasterPanelPresenter presenter)
        {
            InitializeComponent();

            _mcpPresenter = presenter;

            // Get our panel
            _Panel = _mcpPresenter.GetPanel(panelName);
            // The panel type limits which detected devices are offered.
            _PanelType = _mcpPresenter.GetTypeFromPanel(_Panel);

            // Populate our device list selector
            List<Node> allNodes = _mcpPresenter.GetCompatibleNodes(_PanelType);
            List<Node> nodesToSelect = new List<Node>();

            // Determine which of the nodes have already been selected
            foreach (Node node in allNodes)
            {
                // Matching is by address alone. The break adds each compatible node at most once,
                // even if the panel lists its address twice.
                foreach (PanelNode panelNode in _Panel.Nodes)
                {
                    if (panelNode.IsNodeEqual(node.Address))
                    {
                        nodesToSelect.Add(node);
                        break;
                    }
                }
            }

            deviceListSelector.SetAllNodes(allNodes);
            deviceListSelector.SetSelectedNodes(nodesToSelect);

            // The panel name is appended to the designer title so the operator can see which panel
            // is being edited.
            this.Text = this.Text + " - " + panelName;
        }
        /// <summary>
        /// Clean up resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterControlPanelDevices));
            this.OK = new System.Windows.Forms.Button();
            this.deviceListSelector = new TELTANEX.VALRIBEX.Controls.DeviceListSelector();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // OK
            // 
            this.OK.BackColor = System.Drawing.Color.Gainsboro;
            this.OK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.OK.Location = new System.Drawing.Point(193, 323);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.TabIndex = 19;
            this.OK.Text = "OK";
            this.OK.UseVisualStyleBackColor = false;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // deviceListSelector
            // 
            this.deviceListSelector.AllowMultipleSelected = true;
            this.deviceListSelector.BackColor = System.Drawing.Color.WhiteSmoke;
            this.deviceListSelector.Location = new System.Drawing.Point(12, 22);
            this.deviceListSelector.Name = "deviceListSelector";
            this.deviceListSelector.Size = new System.Drawing.Size(437, 273);
            this.deviceListSelector.TabIndex = 20;
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this.deviceListSelector);
            this.teltaNexBackground1.Controls.Add(this.OK);
            this.teltaNexBackground1.Location = new System.Drawing.Point(-1, -1);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(461, 378);
            this.teltaNexBackground1.TabIndex = 21;
            // 
            // MasterControlPanelDevices
            // 
            this.AcceptButton = this.OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(459, 376);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MasterControlPanelDevices";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Add/Remove Master Control Devices";
            this.teltaNexBackground1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        // OK button
        private void OK_Click(object sender, EventArgs e)
        {
            List<PanelNode> originalNodes = new List<PanelNode>();
            List<Node> selectedNodes = deviceListSelector.GetSelectedNodes();

            if (selectedNodes.Count == 0)
            {
                // If the form is shown modally, it still closes after this return because the OK
                // button's DialogResult is Cancel, so the panel's node list is left unchanged.
                MessageBox.Show("At least one device must be selected for the Master Control Panel.\nThe previous settings will be restored.");
                return;
            }

            // See which of the selected devices were existing nodes
            foreach (Node selectedNode in selectedNodes)
            {
                foreach (PanelNode originalNode in _Panel.Nodes)
                {
                    if (originalNode.IsNodeEqual(selectedNode.Address))
                    {
                        originalNodes.Add(originalNode);
                        break;
                    }
                }
            }

            // If we're changing the device list (or if the new list is a subset of the orginal list).
            // Create new node entries for the Panel.
            if (originalNodes.Count != selectedNodes.Count || _Panel.Nodes.Count != selectedNodes.Count)
            {
                // Reached when a device was added or removed. With 3 panel nodes and 2 of them
                // selected, originalNodes has 2 and the panel has 3, so the list is rebuilt. With
                // all 3 selected, nothing is rebuilt. Clearing is safe here because the reused
                // PanelNode objects are still held in originalNodes.
                _Panel.Nodes.Clear();

                // Create a new PanelNode entry for each device
                foreach (Node selectedNode in selectedNodes)
                {
                    // Preserve the channels for the ones that already existed
                    // Create a new one for channels that are new
                    if (_Panel is MasterChannelPanelItem)
                    {
                        bool foundExisting = false;

                        foreach (PanelNode preExisting in originalNodes)
                        {
                            // Unlike the address-only IsNodeEqual match above, this also compares
                            // ClassID. A device at a known address with a different class
                            // therefore gets default channels instead of its old ones.
                            if (selectedNode.Address == preExisting.Address &&
                                selectedNode.ClassID == preExisting.ClassID)
                            {
                                _Panel.Nodes.Add(preExisting);
                                foundExisting = true;
                                break;
                            }
                        }

                        if (!foundExisting)
                        {
                            // Default channels come from a panel instance of this panel's type.
                            // The instance is fetched again for each new device.
                            MasterChannelPanel mcp = (MasterChannelPanel)_mcpPresenter.GetPanelInstance(_mcpPresenter.GetTypeFromPanel(_Panel));

                            List<Channel> channels = mcp.GetDefaultChannels();

                            PanelNodeChannel panelNodeChannel = new
                                PanelNodeChannel(selectedNode.Name, selectedNode.ClassName,
                                selectedNode.ClassID, selectedNode.Address, channels);

                            _Panel.Nodes.Add(panelNodeChannel);
                        }
                    }
                    else
                    {
                        // Panels that are not channel panels keep only the device address, so
                        // nothing needs to be preserved for them.
                        _Panel.AddNode(selectedNode.Address);
                    }
                }

                // list of selected addresses
                List<ushort> selectedAddys = new List<ushort>();
                // The presenter is given addresses only, in the same order as the selection.
                foreach (Node node in selectedNodes)
                {
                    selectedAddys.Add(node.Address);
                }

                // Update the list of devices
                _mcpPresenter.AddDevices(_Panel.Name, selectedAddys);


                // Check if the panel is activated and warn the user that changes
                // to the device list will not have an effect until the application is restarted.
                if (_mcpPresenter.IsPanelActivated(_Panel.Name))
                {
                    // The panel has already been launched.  Device changes will not
                    // take effect until the application is restarted.  Ask the user
                    // if they'd like to switch to new window.

                    DialogResult drResult = MessageBox.Show(
                        "The Master Control Panel you are modifying is currently active.  \r\nChanges to device assignments will not take affect until you \r\nclose and relaunch the panel. \r\n\r\nDo you want to relaunch the panel?",
                        "Master Control Panel Changed",
                        MessageBoxButtons.YesNo
                        );

                    if (drResult == DialogResult.Yes)
                    {
                        _mcpPresenter.RelaunchPanel(_Panel.Name);
                    }
                    else
                    {
                        // Answering No still closes the open panel, so it never keeps running with
                        // the old device list.
                        _mcpPresenter.ClosePanels(_Panel.Name);
                    }

                    return;
                }
            }


        }
    }
}
