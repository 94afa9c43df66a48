/*
 * Page that edits the four permission sets of one device. The list holds only devices that have a
 * NodeManager, are not busy, are not PCM devices, and where the current user is authenticated in
 * the admin role. Choosing a device loads the set names and blanks the password boxes. Apply
 * writes the names and any typed passwords into the device's roles, sends them with
 * ChangeNodeRoleInformation, and collects the roles again for the session.
 */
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
    public class ManageDevicePasswordsForm : AccessControlPage
    {
        private ComboBox _deviceList;
        private TextBox[] _names = new TextBox[4];
        private TextBox[] _passwords = new TextBox[4];

        public ManageDevicePasswordsForm(ISimpleApplication iApp)
            : base("Advanced: Device Permissions", iApp)
        {
            InitializeComponent();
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
                // Selecting index 0 raises SelectedIndexChanged, which fills the boxes for the
                // first device; with no device the combo is disabled and the boxes stay empty.
                _deviceList.SelectedIndex = 0;
            }
            else
            {
                _deviceList.Enabled = false;
            }
        }

        private Node SelectedNode
        {
            get { return ((DeviceItem)_deviceList.SelectedItem).Node; }
        }

        private void _deviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<DeviceRole> roles = SelectedNode.NodeManager.DeviceRoles;
            // DeviceRoles must hold at least four entries, or the indexing throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < 4; i++)
            {
                _names[i].Text = roles[i].RoleName;
                _passwords[i].Text = string.Empty;
            }
            // Filling the boxes raises TextChanged and so Setting_Changed, so Apply is disabled
            // afterwards and a freshly loaded device shows no pending change.
            _applyButton.Enabled = false;
        }

        protected override void Apply()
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
            // Runs once after all four sets are updated, and CollectDeviceRolesForSession then
            // follows for the same node.
            NodeCollectionManager.Instance.ChangeNodeRoleInformation(node.Address, roles);
            AccessControlManager.CollectDeviceRolesForSession(CheckPoint.CurrentSession, node);
        }

        private void InitializeComponent()
        {
            this._deviceList = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            this._deviceList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._deviceList.Location = new System.Drawing.Point(120, 44);
            this._deviceList.Name = "_deviceList";
            this._deviceList.Size = new System.Drawing.Size(248, 21);
            this._deviceList.SelectedIndexChanged += new System.EventHandler(this._deviceList_SelectedIndexChanged);
            string[] captions = { "Device", "Name", "Password" };
            int[] captionX = { 36, 120, 290 };
            for (int i = 0; i < 3; i++)
            {
                Label caption = new System.Windows.Forms.Label();
                caption.Location = new System.Drawing.Point(captionX[i], i == 0 ? 48 : 86);
                caption.Text = captions[i];
                this.Controls.Add(caption);
            }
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
                this._names[i].TextChanged += new System.EventHandler(this.Setting_Changed);
                this._passwords[i] = new System.Windows.Forms.TextBox();
                this._passwords[i].Location = new System.Drawing.Point(290, y);
                this._passwords[i].Size = new System.Drawing.Size(150, 20);
                this._passwords[i].UseSystemPasswordChar = true;
                this._passwords[i].TextChanged += new System.EventHandler(this.Setting_Changed);
                this.Controls.Add(setLabel);
                this.Controls.Add(this._names[i]);
                this.Controls.Add(this._passwords[i]);
            }
            this._applyButton.Location = new System.Drawing.Point(215, 240);
            this.Controls.Add(this._deviceList);
            this.Name = "ManageDevicePasswordsForm";
            this.ResumeLayout(false);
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
            // ComboBox and ListBox show this text for each item: the address, one space, then the
            // node name.
            return string.Format("{0} {1}", Node.Address, Node.Name);
        }
    }
}
