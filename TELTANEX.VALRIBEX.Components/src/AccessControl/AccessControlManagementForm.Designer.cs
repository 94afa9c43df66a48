using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinExplorerBar;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    partial class AccessControlManagementForm
    {
        private System.Windows.Forms.Label lACState;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label lACImage;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lInfo;
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
        private Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar ultraExplorerBar1;
        private Infragistics.Win.Misc.UltraExpandableGroupBoxPanel ultraExpandableGroupBoxPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel _formPanel;
        private System.Windows.Forms.Button bHelp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessControlManagementForm));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            UltraExplorerBarGroup globalGroup = new UltraExplorerBarGroup();
            UltraExplorerBarItem enableAccessControlItem = new UltraExplorerBarItem();
            UltraExplorerBarItem autoLogoutItem = new UltraExplorerBarItem();
            UltraExplorerBarGroup usersGroup = new UltraExplorerBarGroup();
            UltraExplorerBarItem addUsersItem = new UltraExplorerBarItem();
            UltraExplorerBarItem removeUsersItem = new UltraExplorerBarItem();
            UltraExplorerBarItem userControlPanelsItem = new UltraExplorerBarItem();
            UltraExplorerBarItem startupCustomPanelItem = new UltraExplorerBarItem();
            UltraExplorerBarItem systemArchitectFunctionsItem = new UltraExplorerBarItem();
            UltraExplorerBarGroup advancedGroup = new UltraExplorerBarGroup();
            UltraExplorerBarItem devicePasswordsItem = new UltraExplorerBarItem();
            UltraExplorerBarItem deviceFunctionsItem = new UltraExplorerBarItem();
            UltraExplorerBarItem deviceAdvancedItem = new UltraExplorerBarItem();
            UltraExplorerBarItem userDeviceRolesItem = new UltraExplorerBarItem();
            this.ultraExpandableGroupBoxPanel1 = new Infragistics.Win.Misc.UltraExpandableGroupBoxPanel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.ultraExplorerBar1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.bHelp = new System.Windows.Forms.Button();
            this.lACImage = new System.Windows.Forms.Label();
            this.lInfo = new System.Windows.Forms.Label();
            this.lACState = new System.Windows.Forms.Label();
            this._formPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.teltaNexBackground1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraExpandableGroupBoxPanel1
            // 
            this.ultraExpandableGroupBoxPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraExpandableGroupBoxPanel1.Location = new System.Drawing.Point(3, 17);
            this.ultraExpandableGroupBoxPanel1.Name = "ultraExpandableGroupBoxPanel1";
            this.ultraExpandableGroupBoxPanel1.Size = new System.Drawing.Size(194, 165);
            this.ultraExpandableGroupBoxPanel1.TabIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            // 
            // ultraExplorerBar1
            // 
            appearance1.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            appearance1.BackColor2 = System.Drawing.Color.FromArgb(85, 85, 85);
            appearance1.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.ultraExplorerBar1.Appearance = appearance1;
            this.ultraExplorerBar1.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraExplorerBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            enableAccessControlItem.Tag = "EnableAccessControl";
            enableAccessControlItem.Text = "Administrator Setup";
            autoLogoutItem.Tag = "Autologout";
            autoLogoutItem.Text = "Auto Logout";
            globalGroup.Items.AddRange(new UltraExplorerBarItem[] {
            enableAccessControlItem,
            autoLogoutItem});
            globalGroup.Text = "Global";
            addUsersItem.Tag = "AddUsers";
            addUsersItem.Text = "Add Users";
            removeUsersItem.Tag = "RemoveUsers";
            removeUsersItem.Text = "Edit Users";
            userControlPanelsItem.Tag = "UserControlPanels";
            userControlPanelsItem.Text = "Custom Panel Access";
            startupCustomPanelItem.Tag = "StartupCustomPanel";
            startupCustomPanelItem.Text = "Startup Custom Panel";
            systemArchitectFunctionsItem.Tag = "UserSystemArchitectFunctions";
            systemArchitectFunctionsItem.Text = "Application Functions";
            usersGroup.Items.AddRange(new UltraExplorerBarItem[] {
            addUsersItem,
            removeUsersItem,
            userControlPanelsItem,
            startupCustomPanelItem,
            systemArchitectFunctionsItem});
            usersGroup.Text = "Users";
            advancedGroup.Expanded = false;
            devicePasswordsItem.Tag = "ManageDevicePasswords";
            devicePasswordsItem.Text = "Device Permissions";
            deviceFunctionsItem.Tag = "ManageDeviceFunctions";
            deviceFunctionsItem.Text = "Device Functions";
            deviceAdvancedItem.Tag = "ManageDeviceAdvanced";
            deviceAdvancedItem.Text = "Device Parameters";
            userDeviceRolesItem.Tag = "UserDeviceRoles";
            userDeviceRolesItem.Text = "Assign Permissions";
            advancedGroup.Items.AddRange(new UltraExplorerBarItem[] {
            devicePasswordsItem,
            deviceFunctionsItem,
            deviceAdvancedItem,
            userDeviceRolesItem});
            advancedGroup.Text = "Advanced";
            this.ultraExplorerBar1.Groups.AddRange(new UltraExplorerBarGroup[] {
            globalGroup,
            usersGroup,
            advancedGroup});
            this.ultraExplorerBar1.ImageSizeLarge = new System.Drawing.Size(0, 0);
            this.ultraExplorerBar1.ImageSizeSmall = new System.Drawing.Size(0, 0);
            this.ultraExplorerBar1.Location = new System.Drawing.Point(0, 0);
            this.ultraExplorerBar1.Margin = new System.Windows.Forms.Padding(0);
            this.ultraExplorerBar1.Name = "ultraExplorerBar1";
            this.ultraExplorerBar1.Size = new System.Drawing.Size(182, 507);
            this.ultraExplorerBar1.TabIndex = 206;
            this.ultraExplorerBar1.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.ultraExplorerBar1.UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            this.ultraExplorerBar1.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2007;
            this.ultraExplorerBar1.ItemClick += new Infragistics.Win.UltraWinExplorerBar.ItemClickEventHandler(this.ultraExplorerBar1_ItemClick);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18.86996F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 56.05944F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.0706F));
            this.tableLayoutPanel1.Controls.Add(this.ultraExplorerBar1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.teltaNexBackground1, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._formPanel, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 507F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(966, 507);
            this.tableLayoutPanel1.TabIndex = 207;
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.AutoSize = true;
            this.teltaNexBackground1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.teltaNexBackground1.Controls.Add(this.tableLayoutPanel2);
            this.teltaNexBackground1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teltaNexBackground1.Location = new System.Drawing.Point(723, 0);
            this.teltaNexBackground1.Margin = new System.Windows.Forms.Padding(0);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(243, 507);
            this.teltaNexBackground1.TabIndex = 204;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.tableLayoutPanel2.Controls.Add(this.bHelp, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.lACImage, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lInfo, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.lACState, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7.373737F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7.575758F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85.0505F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(243, 507);
            this.tableLayoutPanel2.TabIndex = 203;
            // 
            // bHelp
            // 
            this.bHelp.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this.tableLayoutPanel2.SetColumnSpan(this.bHelp, 2);
            this.bHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.bHelp.Location = new System.Drawing.Point(3, 40);
            this.bHelp.Name = "bHelp";
            this.bHelp.Size = new System.Drawing.Size(237, 32);
            this.bHelp.TabIndex = 203;
            this.bHelp.Text = "Help";
            this.bHelp.UseVisualStyleBackColor = false;
            this.bHelp.Click += new System.EventHandler(this.bHelp_Click);
            // 
            // lACImage
            // 
            this.lACImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lACImage.BackColor = System.Drawing.Color.Transparent;
            this.lACImage.ImageIndex = 0;
            this.lACImage.ImageList = this.imageList1;
            this.lACImage.Location = new System.Drawing.Point(3, 0);
            this.lACImage.Name = "lACImage";
            this.lACImage.Size = new System.Drawing.Size(54, 37);
            this.lACImage.TabIndex = 7;
            // 
            // lInfo
            // 
            this.lInfo.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.tableLayoutPanel2.SetColumnSpan(this.lInfo, 2);
            this.lInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lInfo.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.lInfo.Location = new System.Drawing.Point(3, 75);
            this.lInfo.Name = "lInfo";
            this.lInfo.Size = new System.Drawing.Size(237, 432);
            this.lInfo.TabIndex = 201;
            this.lInfo.Text = "Help and information about the currently displayed access control page . . .";
            // 
            // lACState
            // 
            this.lACState.AutoSize = true;
            this.lACState.BackColor = System.Drawing.Color.Transparent;
            this.lACState.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lACState.Location = new System.Drawing.Point(63, 0);
            this.lACState.Name = "lACState";
            this.lACState.Size = new System.Drawing.Size(177, 37);
            this.lACState.TabIndex = 6;
            this.lACState.Text = "Access Control is Disabled";
            this.lACState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _formPanel
            // 
            this._formPanel.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this._formPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._formPanel.Location = new System.Drawing.Point(182, 0);
            this._formPanel.Margin = new System.Windows.Forms.Padding(0);
            this._formPanel.Name = "_formPanel";
            this._formPanel.Size = new System.Drawing.Size(541, 507);
            this._formPanel.TabIndex = 207;
            // 
            // AccessControlManagementForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(966, 507);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccessControlManagementForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Access Control";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AccessControlManagementForm_FormClosing);
            this.Load += new System.EventHandler(this.AccessControlManagementForm_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.AccessControlManagementForm_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.ultraExplorerBar1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.teltaNexBackground1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
