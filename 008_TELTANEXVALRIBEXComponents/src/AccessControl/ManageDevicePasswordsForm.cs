using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Device Permissions": the name and password of each of a device's four permission
    /// sets. A password left blank keeps the set's password; Apply sends the sets to the device.
    /// </summary>
    public class ManageDevicePasswordsForm : UserControl
    {
        private ISimpleApplication _iSimpleApp;
        private Label label9;
        private Label _deviceLabel;
        private ComboBox _deviceList;
        private TextBox[] _names = new TextBox[4];
        private TextBox[] _passwords = new TextBox[4];
        private Button _applyButton;

        public ManageDevicePasswordsForm(ISimpleApplication iApp)
        {
            InitializeComponent();
            _iSimpleApp = iApp;
            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if (node.NodeManager != null && !node.Busy && !TeltaNexCommon.IsPCMDevice(node.ClassName) &&
                    CheckPoint.CurrentSession.CurrentUser.GetAuthenticatedRoleIndex(node.Address) == AccessControlInfo.RoleIndex.AdminRole)
                {
                    _deviceList.Items.Add(new DeviceItem(node));
                }
            }
            if (_deviceList.Items.Count > 0)
            {
                _deviceList.SelectedIndex = 0;
            }
            else
            {
                _deviceList.Enabled = false;
            }
        }

        private Node SelectedNode
        {
            get { return (_deviceList.SelectedItem != null) ? ((DeviceItem)_deviceList.SelectedItem).Node : null; }
        }

        private void _deviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<DeviceRole> roles = SelectedNode.NodeManager.DeviceRoles;
            for (int i = 0; i < 4; i++)
            {
                _names[i].Text = roles[i].RoleName;
                _passwords[i].Text = string.Empty;
            }
            _applyButton.Enabled = false;
        }

        private void Entry_TextChanged(object sender, EventArgs e)
        {
            _applyButton.Enabled = SelectedNode != null;
        }

        private void _applyButton_Click(object sender, EventArgs e)
        {
            Node node = SelectedNode;
            List<DeviceRole> roles = node.NodeManager.DeviceRoles;
            for (int i = 0; i < 4; i++)
            {
                roles[i].RoleName = _names[i].Text;
                if (_passwords[i].Text.Length > 0)
                {
                    roles[i].RolePassword = new MD5HashPassword(_passwords[i].Text);
                }
                _passwords[i].Text = string.Empty;
            }
            NodeCollectionManager.Instance.ChangeNodeRoleInformation(node.Address, roles);
            AccessControlManager.CollectDeviceRolesForSession(CheckPoint.CurrentSession, node);
            if (_iSimpleApp != null)
            {
                _iSimpleApp.IsDirty = true;
            }
            _applyButton.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.label9 = new System.Windows.Forms.Label();
            this._deviceLabel = new System.Windows.Forms.Label();
            this._deviceList = new System.Windows.Forms.ComboBox();
            this._applyButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Name = "label9";
            this.label9.Text = "Advanced: Device Permissions";
            // 
            // _deviceLabel
            // 
            this._deviceLabel.AutoSize = true;
            this._deviceLabel.Location = new System.Drawing.Point(36, 48);
            this._deviceLabel.Name = "_deviceLabel";
            this._deviceLabel.Text = "Device";
            // 
            // _deviceList
            // 
            this._deviceList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._deviceList.Location = new System.Drawing.Point(120, 44);
            this._deviceList.Name = "_deviceList";
            this._deviceList.Size = new System.Drawing.Size(248, 21);
            this._deviceList.TabIndex = 0;
            this._deviceList.SelectedIndexChanged += new System.EventHandler(this._deviceList_SelectedIndexChanged);
            for (int i = 0; i < 4; i++)
            {
                int y = 110 + i * 30;
                Label setLabel = new System.Windows.Forms.Label();
                setLabel.Location = new System.Drawing.Point(36, y + 3);
                setLabel.Size = new System.Drawing.Size(80, 13);
                setLabel.Text = string.Format("Set {0}", i + 1);
                this._names[i] = new System.Windows.Forms.TextBox();
                this._names[i].Location = new System.Drawing.Point(120, y);
                this._names[i].Size = new System.Drawing.Size(150, 20);
                this._names[i].TabIndex = 1 + i * 2;
                this._names[i].TextChanged += new System.EventHandler(this.Entry_TextChanged);
                this._passwords[i] = new System.Windows.Forms.TextBox();
                this._passwords[i].Location = new System.Drawing.Point(290, y);
                this._passwords[i].Size = new System.Drawing.Size(150, 20);
                this._passwords[i].TabIndex = 2 + i * 2;
                this._passwords[i].UseSystemPasswordChar = true;
                this._passwords[i].TextChanged += new System.EventHandler(this.Entry_TextChanged);
                this.Controls.Add(setLabel);
                this.Controls.Add(this._names[i]);
                this.Controls.Add(this._passwords[i]);
            }
            Label nameHeader = new System.Windows.Forms.Label();
            nameHeader.Location = new System.Drawing.Point(120, 86);
            nameHeader.Text = "Name";
            Label passwordHeader = new System.Windows.Forms.Label();
            passwordHeader.Location = new System.Drawing.Point(290, 86);
            passwordHeader.Text = "Password";
            // 
            // _applyButton
            // 
            this._applyButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._applyButton.Enabled = false;
            this._applyButton.Location = new System.Drawing.Point(215, 240);
            this._applyButton.Name = "_applyButton";
            this._applyButton.Size = new System.Drawing.Size(88, 23);
            this._applyButton.TabIndex = 9;
            this._applyButton.Text = "Apply";
            this._applyButton.UseVisualStyleBackColor = false;
            this._applyButton.Click += new System.EventHandler(this._applyButton_Click);
            // 
            // ManageDevicePasswordsForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.Controls.Add(nameHeader);
            this.Controls.Add(passwordHeader);
            this.Controls.Add(this.label9);
            this.Controls.Add(this._deviceLabel);
            this.Controls.Add(this._deviceList);
            this.Controls.Add(this._applyButton);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "ManageDevicePasswordsForm";
            this.Size = new System.Drawing.Size(534, 484);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// A device as the pages list it: "address name".
    /// </summary>
    internal class DeviceItem
    {
        public readonly Node Node;

        public DeviceItem(Node node)
        {
            Node = node;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", Node.Address, Node.Name);
        }
    }
}
