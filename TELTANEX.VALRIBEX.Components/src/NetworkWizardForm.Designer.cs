namespace TELTANEX.VALRIBEX.Components
{
    partial class NetworkWizardForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvDevices = new System.Windows.Forms.ListView();
            this.colAddress = new System.Windows.Forms.ColumnHeader();
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.colDescription = new System.Windows.Forms.ColumnHeader();
            this.colIPAddress = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.bConfigure = new System.Windows.Forms.Button();
            this.bCableCheck = new System.Windows.Forms.Button();
            this.bReaddressVenue = new System.Windows.Forms.Button();
            this.bClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lvDevices
            // 
            this.lvDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colAddress,
            this.colType,
            this.colDescription,
            this.colIPAddress,
            this.colStatus});
            this.lvDevices.FullRowSelect = true;
            this.lvDevices.HideSelection = false;
            this.lvDevices.Location = new System.Drawing.Point(12, 12);
            this.lvDevices.MultiSelect = false;
            this.lvDevices.Name = "lvDevices";
            this.lvDevices.Size = new System.Drawing.Size(520, 220);
            this.lvDevices.SmallImageList = this.imageList;
            this.lvDevices.TabIndex = 0;
            this.lvDevices.UseCompatibleStateImageBehavior = false;
            this.lvDevices.View = System.Windows.Forms.View.Details;
            this.lvDevices.SelectedIndexChanged += new System.EventHandler(this.lvDevices_SelectedIndexChanged);
            // 
            // colAddress
            // 
            this.colAddress.Text = "Address";
            // 
            // colType
            // 
            this.colType.Text = "Type";
            this.colType.Width = 120;
            // 
            // colDescription
            // 
            this.colDescription.Text = "Description";
            this.colDescription.Width = 140;
            // 
            // colIPAddress
            // 
            this.colIPAddress.Text = "IP Address";
            this.colIPAddress.Width = 100;
            // 
            // colStatus
            // 
            this.colStatus.Text = "Status";
            this.colStatus.Width = 80;
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // bConfigure
            // 
            this.bConfigure.Location = new System.Drawing.Point(12, 242);
            this.bConfigure.Name = "bConfigure";
            this.bConfigure.Size = new System.Drawing.Size(110, 23);
            this.bConfigure.TabIndex = 1;
            this.bConfigure.Text = "Configure...";
            this.bConfigure.Click += new System.EventHandler(this.bConfigure_Click);
            // 
            // bCableCheck
            // 
            this.bCableCheck.Location = new System.Drawing.Point(128, 242);
            this.bCableCheck.Name = "bCableCheck";
            this.bCableCheck.Size = new System.Drawing.Size(110, 23);
            this.bCableCheck.TabIndex = 2;
            this.bCableCheck.Text = "Cable Check...";
            this.bCableCheck.Click += new System.EventHandler(this.bCableCheck_Click);
            // 
            // bReaddressVenue
            // 
            this.bReaddressVenue.Location = new System.Drawing.Point(244, 242);
            this.bReaddressVenue.Name = "bReaddressVenue";
            this.bReaddressVenue.Size = new System.Drawing.Size(130, 23);
            this.bReaddressVenue.TabIndex = 3;
            this.bReaddressVenue.Text = "Readdress Venue...";
            this.bReaddressVenue.Click += new System.EventHandler(this.bReaddressVenue_Click);
            // 
            // bClose
            // 
            this.bClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bClose.Location = new System.Drawing.Point(457, 242);
            this.bClose.Name = "bClose";
            this.bClose.Size = new System.Drawing.Size(75, 23);
            this.bClose.TabIndex = 4;
            this.bClose.Text = "Close";
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            // 
            // NetworkWizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bClose;
            this.ClientSize = new System.Drawing.Size(544, 277);
            this.Controls.Add(this.bClose);
            this.Controls.Add(this.bReaddressVenue);
            this.Controls.Add(this.bCableCheck);
            this.Controls.Add(this.bConfigure);
            this.Controls.Add(this.lvDevices);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkWizardForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Network Settings - Devices";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// The devices; each row's Tag is its NetworkNodeInfo.
        /// </summary>
        public System.Windows.Forms.ListView lvDevices;
        private System.Windows.Forms.ColumnHeader colAddress;
        private System.Windows.Forms.ColumnHeader colType;
        private System.Windows.Forms.ColumnHeader colDescription;
        private System.Windows.Forms.ColumnHeader colIPAddress;
        private System.Windows.Forms.ColumnHeader colStatus;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Button bConfigure;
        private System.Windows.Forms.Button bCableCheck;
        private System.Windows.Forms.Button bReaddressVenue;
        private System.Windows.Forms.Button bClose;
    }
}
