using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page of the access-control window for one device's functions: pick a device and Configure
    /// opens its device-function page (ManageDeviceFunctionsControl) here.
    /// </summary>
    public class ManageDeviceRolesForm : UserControl
    {
        private Label label9;
        private ListBox _deviceList;
        private Button _configureButton;

        public ManageDeviceRolesForm(AccessControlManagementForm owner)
        {
            InitializeComponent();
            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if (node.NodeManager != null && !TeltaNexCommon.IsPCMDevice(node.ClassName))
                {
                    _deviceList.Items.Add(new DeviceItem(node));
                }
            }
        }

        private void _configureButton_Click(object sender, EventArgs e)
        {
            DeviceItem item = _deviceList.SelectedItem as DeviceItem;
            if (item == null)
            {
                return;
            }
            ManageDeviceFunctionsControl devicePage = new ManageDeviceFunctionsControl();
            devicePage.NodestoManage = new List<Node> { item.Node };
            devicePage.Dock = DockStyle.Fill;
            Controls.Clear();
            Controls.Add(devicePage);
        }

        private void InitializeComponent()
        {
            this.label9 = new System.Windows.Forms.Label();
            this._deviceList = new System.Windows.Forms.ListBox();
            this._configureButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Text = "Advanced: Device Roles";
            this._deviceList.Location = new System.Drawing.Point(36, 44);
            this._deviceList.Name = "_deviceList";
            this._deviceList.Size = new System.Drawing.Size(300, 300);
            this._configureButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._configureButton.Location = new System.Drawing.Point(36, 352);
            this._configureButton.Name = "_configureButton";
            this._configureButton.Size = new System.Drawing.Size(88, 23);
            this._configureButton.Text = "Configure";
            this._configureButton.UseVisualStyleBackColor = false;
            this._configureButton.Click += new System.EventHandler(this._configureButton_Click);
            this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.Controls.Add(this.label9);
            this.Controls.Add(this._deviceList);
            this.Controls.Add(this._configureButton);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "ManageDeviceRolesForm";
            this.Size = new System.Drawing.Size(534, 484);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
