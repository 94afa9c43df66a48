/*
 * A settings panel that lists the devices whose admin password hash is empty and offers buttons to
 * enable or disable access control, change the admin password, or bring the listed devices under
 * access control. Each button handler asks for a password or a confirmation, calls
 * AccessControlManager, sets IsDirty on the host application through iApp, and then calls
 * PopulateNotACList. That method rebuilds the list and works out again which buttons are enabled.
 * The constructor must run InitializeComponent before PopulateNotACList, because the list and the
 * buttons are created there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinExplorerBar;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
public class EnableAccessControlForm : UserControl
{
    /// <summary>
    /// Host application handle; every successful change sets its IsDirty flag, and Dispose clears
    /// it to null.
    /// </summary>
    TELTANEX.VALRIBEX.Storage.ISimpleApplication iApp;

    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.ListView devicesNotAC;
    private System.Windows.Forms.ColumnHeader cNode;
    private System.Windows.Forms.ColumnHeader cType;
    private System.Windows.Forms.ColumnHeader cDescription;
    private System.Windows.Forms.Button AddDevicesToACButton;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button _changeAdminPasswordButton;
    private System.Windows.Forms.Button _disableAC;
    private System.Windows.Forms.Button _enableAC;
    private System.Windows.Forms.Label label9;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Rebuilds the device list from the root node collection and then sets the enabled state of
    /// all four buttons from the global access control state and the list contents.
    /// </summary>
    public void PopulateNotACList()
    {
        //Clear out the list
        devicesNotAC.Items.Clear();


        //Loop through all the devices and list out the ones currently not Access Controlled or Protected
        foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
        {
            // A node is listed only when its admin password hash is empty and it is not a PCM
            // device.
            if (MD5HashPassword.IsEmpty(node.NodeManager.AdminPassword))
            {
                ListViewItem item = null;
                if (!TeltaNexCommon.IsPCMDevice(node.ClassName))
                {
                    // The address goes first, so item.Text is the address string that
                    // bAddNonACDevices_Click later parses back into a node address.
                    item = new ListViewItem(new string[] { node.Address.ToString(), node.ClassName, node.Name });
                    item.Tag = node;
                    devicesNotAC.Items.Add(item);
                }
            }
        }
        if (CheckPoint.IsAccessControlEnabled())
        {
            _enableAC.Enabled = false;
            _disableAC.Enabled = true;
            _changeAdminPasswordButton.Enabled = true;
            // While access control is enabled, the add button is live only if at least one device
            // is listed.
            if (devicesNotAC.Items.Count > 0)
                AddDevicesToACButton.Enabled = true;
            else
                AddDevicesToACButton.Enabled = false;
        }
        else
        {
            _enableAC.Enabled = true;
            _disableAC.Enabled = false;
            _changeAdminPasswordButton.Enabled = false;
            //If any of the devices has had set it's admin password, allow for the disabling or changing of the Admin Password
            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if(node != null && node.NodeManager != null)
                {
                    // While global access control is off, disable and change password are
                    // re-enabled only if some node where the current user holds the admin role
                    // still has a non-empty admin password.
                    if (AccessControlManager.CurrentSession.CurrentUser.GetAuthenticatedRoleIndex(node.Address)  ==  AccessControlInfo.RoleIndex.AdminRole)
                    {
                        if (!MD5HashPassword.IsEmpty(node.NodeManager.AdminPassword))
                        {
                            _disableAC.Enabled = true;
                            _changeAdminPasswordButton.Enabled = true;
                        }
                    }
                }
            }
            // Adding devices is never allowed while global access control is off.
            AddDevicesToACButton.Enabled = false;
        }
    }


    public EnableAccessControlForm(ISimpleApplication mainForm)
        {
            InitializeComponent();
            iApp = mainForm;
            // Addresses are stored as text, so the numeric comparer is needed to put 10 after 9
            // rather than after 1.
            devicesNotAC.ListViewItemSorter = new NumericListViewItemComparer();
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            PopulateNotACList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                
                iApp = null;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.devicesNotAC = new System.Windows.Forms.ListView();
            this.cNode = new System.Windows.Forms.ColumnHeader();
            this.cType = new System.Windows.Forms.ColumnHeader();
            this.cDescription = new System.Windows.Forms.ColumnHeader();
            this.AddDevicesToACButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._changeAdminPasswordButton = new System.Windows.Forms.Button();
            this._disableAC = new System.Windows.Forms.Button();
            this._enableAC = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.devicesNotAC);
            this.groupBox2.Controls.Add(this.AddDevicesToACButton);
            this.groupBox2.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.groupBox2.Location = new System.Drawing.Point(32, 154);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(445, 340);
            this.groupBox2.TabIndex = 97;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Devices not Access Controlled";
            // 
            // devicesNotAC
            // 
            this.devicesNotAC.BackColor = System.Drawing.Color.FromArgb(69, 69, 69);
            this.devicesNotAC.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cNode,
            this.cType,
            this.cDescription});
            this.devicesNotAC.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.devicesNotAC.Location = new System.Drawing.Point(18, 31);
            this.devicesNotAC.Name = "devicesNotAC";
            this.devicesNotAC.Size = new System.Drawing.Size(407, 274);
            this.devicesNotAC.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.devicesNotAC.TabIndex = 93;
            this.devicesNotAC.UseCompatibleStateImageBehavior = false;
            this.devicesNotAC.View = System.Windows.Forms.View.Details;
            this.devicesNotAC.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvNonACDevices_ColumnClick);
            // 
            // cNode
            // 
            this.cNode.Text = "Address";
            // 
            // cType
            // 
            this.cType.Text = "Type";
            this.cType.Width = 135;
            // 
            // cDescription
            // 
            this.cDescription.Text = "Description";
            this.cDescription.Width = 190;
            // 
            // AddDevicesToACButton
            // 
            this.AddDevicesToACButton.AutoSize = true;
            this.AddDevicesToACButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.AddDevicesToACButton.Enabled = false;
            this.AddDevicesToACButton.Location = new System.Drawing.Point(135, 311);
            this.AddDevicesToACButton.Name = "AddDevicesToACButton";
            this.AddDevicesToACButton.Size = new System.Drawing.Size(174, 23);
            this.AddDevicesToACButton.TabIndex = 92;
            this.AddDevicesToACButton.Text = "Add Devices to Access Control";
            this.AddDevicesToACButton.UseVisualStyleBackColor = false;
            this.AddDevicesToACButton.Click += new System.EventHandler(this.bAddNonACDevices_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this._changeAdminPasswordButton);
            this.groupBox1.Controls.Add(this._disableAC);
            this.groupBox1.Controls.Add(this._enableAC);
            this.groupBox1.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.groupBox1.Location = new System.Drawing.Point(32, 41);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(445, 107);
            this.groupBox1.TabIndex = 96;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Configure Access Control";
            // 
            // _changeAdminPasswordButton
            // 
            this._changeAdminPasswordButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._changeAdminPasswordButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._changeAdminPasswordButton.Location = new System.Drawing.Point(6, 48);
            this._changeAdminPasswordButton.Name = "_changeAdminPasswordButton";
            this._changeAdminPasswordButton.Size = new System.Drawing.Size(153, 23);
            this._changeAdminPasswordButton.TabIndex = 97;
            this._changeAdminPasswordButton.Text = "Change Admin Password";
            this._changeAdminPasswordButton.UseVisualStyleBackColor = false;
            this._changeAdminPasswordButton.Click += new System.EventHandler(this._changeAdminPasswordButton_Click);
            // 
            // _disableAC
            // 
            this._disableAC.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._disableAC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._disableAC.Location = new System.Drawing.Point(6, 77);
            this._disableAC.Name = "_disableAC";
            this._disableAC.Size = new System.Drawing.Size(153, 23);
            this._disableAC.TabIndex = 96;
            this._disableAC.Text = "Disable Access Control";
            this._disableAC.UseVisualStyleBackColor = false;
            this._disableAC.Click += new System.EventHandler(this.DisableAccessControl_Click);
            // 
            // _enableAC
            // 
            this._enableAC.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._enableAC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._enableAC.Location = new System.Drawing.Point(6, 19);
            this._enableAC.Name = "_enableAC";
            this._enableAC.Size = new System.Drawing.Size(153, 23);
            this._enableAC.TabIndex = 95;
            this._enableAC.Text = "Enable Access Control";
            this._enableAC.UseVisualStyleBackColor = false;
            this._enableAC.Click += new System.EventHandler(this.EnableAccessControl_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(197, 16);
            this.label9.TabIndex = 95;
            this.label9.Text = "Global: Administrator Setup";
            // 
            // EnableAccessControlForm
            // 
            this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label9);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "EnableAccessControlForm";
            this.Size = new System.Drawing.Size(784, 507);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
 
        private void EnableAccessControl_Click(object sender, EventArgs e)
        {
            // Nothing changes unless the password dialog validates and the user then presses OK on
            // the warning; cancelling either step returns early.
            EnterPasswordDialog pwdDialog = new EnterPasswordDialog(EnterPasswordControl.PasswordMode.SetAdminPassword);

            pwdDialog.ShowDialog();

            if (pwdDialog.PasswordValidated == false)
                return;

            DialogResult settingResult = MessageBox.Show(this, "This will enable access control on all the devices in the entire venue.  If this password is forgotten or lost you may need to factory reset all the devices and may not be able to access the venue file.  Are you sure you want to do this?",
                                      "Confirm Enable Access Control", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

            if (settingResult == DialogResult.OK)
            {
                // Only the hash of the new password is passed to AccessControlManager.
                AccessControlManager.Activiate(MD5HashPassword.hashPassword(pwdDialog.NewAdminPassword));
                iApp.IsDirty = true;
                PopulateNotACList();
            }
        }

        private void DisableAccessControl_Click(object sender, EventArgs e)
        {
            bool valid_password = false;

            // When access control is already off, no password is asked for, and Deactivate still
            // runs below.
            if (CheckPoint.IsAccessControlEnabled())
            {
                EnterPasswordDialog pwd = new EnterPasswordDialog(EnterPasswordControl.PasswordMode.VerifyOriginal);
                pwd.ShowDialog();
                valid_password = pwd.PasswordValidated;
            }

            if (CheckPoint.IsAccessControlEnabled() == false || valid_password)
            {
                AccessControlManager.Deactivate();
                iApp.IsDirty = true;
                PopulateNotACList();
            }
        }
  
        private void bAddNonACDevices_Click(object sender, EventArgs e)
        {
            Node node;
            foreach (ListViewItem item in devicesNotAC.Items)
            {
                // Convert.ToUInt16 accepts only address text in the range 0 to 65535, and it
                // throws on anything else.
                node = NodeCollectionManager.Instance.GetNodeByAddress(Convert.ToUInt16(item.Text));
                if (!TeltaNexCommon.IsPCMDevice(node.ClassName))
                {
                    // Each device is protected with the current user's stored password hash, and
                    // every user in the session is then given the admin role on that device.
                    AccessControlManager.EnableAccessControlForDevice(node.Address, CheckPoint.CurrentSession.CurrentUser.UserPassword.PasswordHash);
                    foreach (SAUser user in CheckPoint.CurrentSession.UserList)
                    {
                        user.SetRoleIndex(node.Address, AccessControlInfo.RoleIndex.AdminRole);
                    }

                }       
            }
            iApp.IsDirty = true;
            // Refreshing afterwards removes the newly protected devices from the list, because
            // their admin password hash is no longer empty.
            PopulateNotACList();
        }

        private void lvNonACDevices_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Column 0 holds addresses and sorts numerically; the other columns use
            // ListViewItemComparer on the clicked column index.
            if (e.Column == 0)
            {
                devicesNotAC.ListViewItemSorter = new NumericListViewItemComparer(); 
            }
            else
            {
                devicesNotAC.ListViewItemSorter = new ListViewItemComparer(e.Column);
            }
            devicesNotAC.Sort();
        }

        private void _changeAdminPasswordButton_Click(object sender, EventArgs e)
        {
            EnterPasswordDialog passwordDlg = new EnterPasswordDialog(EnterPasswordControl.PasswordMode.ChangePassword);
            passwordDlg.ShowDialog();
            // A new hash is computed and sent only after the change dialog validates; otherwise
            // the current password stays.
            if (passwordDlg.PasswordValidated)
            {
                byte[] newAdminPassword = MD5HashPassword.hashPassword(passwordDlg.NewAdminPassword);
                AccessControlManager.ChangeAdminPassword(newAdminPassword);
                iApp.IsDirty = true;
                PopulateNotACList();
            }
        }
    }
}
