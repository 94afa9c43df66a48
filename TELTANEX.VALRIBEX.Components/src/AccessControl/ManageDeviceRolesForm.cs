/*
 * Page that lists every device with a NodeManager that is not a PCM device, without the busy and
 * admin-role checks of the Device Permissions page. Configure replaces the whole page content with
 * a ManageDeviceFunctionsControl for the selected device, docked to fill it. Apply is hidden.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page of the access-control window for one device's functions: pick a device, and Configure
    /// opens its device-function page (ManageDeviceFunctionsControl) here.
    /// </summary>
    public class ManageDeviceRolesForm : AccessControlPage
    {
        private ListBox _deviceList;

        public ManageDeviceRolesForm(AccessControlManagementForm owner)
            : base("Advanced: Device Roles", null)
        {
            _deviceList = new ListBox();
            _deviceList.Location = new System.Drawing.Point(36, 44);
            _deviceList.Name = "_deviceList";
            _deviceList.Size = new System.Drawing.Size(300, 300);
            Controls.Add(_deviceList);
            NewButton("Configure", 36, 352).Click += new EventHandler(_configureButton_Click);
            _applyButton.Visible = false;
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
            // With nothing selected, the click does nothing.
            if (item == null)
            {
                return;
            }
            ManageDeviceFunctionsControl devicePage = new ManageDeviceFunctionsControl();
            // The control gets a one-element list holding just the selected node.
            devicePage.NodestoManage = new List<Node> { item.Node };
            devicePage.Dock = DockStyle.Fill;
            // Clearing also removes the list and the Configure button, so the page then holds only
            // the device-function control.
            Controls.Clear();
            Controls.Add(devicePage);
        }
    }
}
