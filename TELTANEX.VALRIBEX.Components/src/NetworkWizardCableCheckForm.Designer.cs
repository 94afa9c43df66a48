namespace TELTANEX.VALRIBEX.Components
{
    partial class NetworkWizardCableCheckForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkWizardCableCheckForm));
            this.testBegin = new System.Windows.Forms.Button();
            this.chooseGroupBox = new System.Windows.Forms.GroupBox();
            this.cUnsupCBox = new System.Windows.Forms.CheckBox();
            this.cSwapCBox = new System.Windows.Forms.CheckBox();
            this.cCableCBox = new System.Windows.Forms.CheckBox();
            this.cAllCBox = new System.Windows.Forms.CheckBox();
            this.cSkewCBox = new System.Windows.Forms.CheckBox();
            this.cPolarityCBox = new System.Windows.Forms.CheckBox();
            this.cRevisionCBox = new System.Windows.Forms.CheckBox();
            this.resultsListView = new System.Windows.Forms.ListView();
            this.colHeaderPort = new System.Windows.Forms.ColumnHeader();
            this.colHeaderRev = new System.Windows.Forms.ColumnHeader();
            this.colHeaderStatus = new System.Windows.Forms.ColumnHeader();
            this.colHeaderLength = new System.Windows.Forms.ColumnHeader();
            this.colHeaderCrosstalk = new System.Windows.Forms.ColumnHeader();
            this.colHeaderSwap = new System.Windows.Forms.ColumnHeader();
            this.colHeaderPolarity = new System.Windows.Forms.ColumnHeader();
            this.colHeaderSkew = new System.Windows.Forms.ColumnHeader();
            this.colHeaderRJ11 = new System.Windows.Forms.ColumnHeader();
            this.colHeaderUnsup = new System.Windows.Forms.ColumnHeader();
            this.portsGroupBox = new System.Windows.Forms.GroupBox();
            this.cPortTextBox = new System.Windows.Forms.NumericUpDown();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this.chooseGroupBox.SuspendLayout();
            this.portsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cPortTextBox)).BeginInit();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // testBegin
            // 
            this.testBegin.BackColor = System.Drawing.Color.Gainsboro;
            this.testBegin.Location = new System.Drawing.Point(336, 256);
            this.testBegin.Name = "testBegin";
            this.testBegin.Size = new System.Drawing.Size(82, 23);
            this.testBegin.TabIndex = 1;
            this.testBegin.Text = "Perform Test";
            this.testBegin.UseVisualStyleBackColor = false;
            this.testBegin.Click += new System.EventHandler(this.testBegin_Click);
            // 
            // chooseGroupBox
            // 
            this.chooseGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.chooseGroupBox.Controls.Add(this.cUnsupCBox);
            this.chooseGroupBox.Controls.Add(this.cSwapCBox);
            this.chooseGroupBox.Controls.Add(this.cCableCBox);
            this.chooseGroupBox.Controls.Add(this.cAllCBox);
            this.chooseGroupBox.Controls.Add(this.cSkewCBox);
            this.chooseGroupBox.Controls.Add(this.cPolarityCBox);
            this.chooseGroupBox.Controls.Add(this.cRevisionCBox);
            this.chooseGroupBox.Location = new System.Drawing.Point(198, 18);
            this.chooseGroupBox.Name = "chooseGroupBox";
            this.chooseGroupBox.Size = new System.Drawing.Size(517, 98);
            this.chooseGroupBox.TabIndex = 0;
            this.chooseGroupBox.TabStop = false;
            this.chooseGroupBox.Text = "Choose Tests to Run";
            // 
            // cUnsupCBox
            // 
            this.cUnsupCBox.AutoSize = true;
            this.cUnsupCBox.Location = new System.Drawing.Point(394, 69);
            this.cUnsupCBox.Name = "cUnsupCBox";
            this.cUnsupCBox.Size = new System.Drawing.Size(113, 17);
            this.cUnsupCBox.TabIndex = 2;
            this.cUnsupCBox.Text = "Unsupported (test)";
            this.cUnsupCBox.UseVisualStyleBackColor = true;
            // 
            // cSwapCBox
            // 
            this.cSwapCBox.AutoSize = true;
            this.cSwapCBox.Location = new System.Drawing.Point(394, 46);
            this.cSwapCBox.Name = "cSwapCBox";
            this.cSwapCBox.Size = new System.Drawing.Size(74, 17);
            this.cSwapCBox.TabIndex = 2;
            this.cSwapCBox.Text = "Swap Info";
            this.cSwapCBox.UseVisualStyleBackColor = true;
            // 
            // cCableCBox
            // 
            this.cCableCBox.AutoSize = true;
            this.cCableCBox.Location = new System.Drawing.Point(205, 46);
            this.cCableCBox.Name = "cCableCBox";
            this.cCableCBox.Size = new System.Drawing.Size(82, 17);
            this.cCableCBox.TabIndex = 1;
            this.cCableCBox.Text = "Cabling Info";
            this.cCableCBox.UseVisualStyleBackColor = true;
            // 
            // cAllCBox
            // 
            this.cAllCBox.AutoSize = true;
            this.cAllCBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cAllCBox.Location = new System.Drawing.Point(205, 23);
            this.cAllCBox.Name = "cAllCBox";
            this.cAllCBox.Size = new System.Drawing.Size(80, 17);
            this.cAllCBox.TabIndex = 4;
            this.cAllCBox.Text = "Select All";
            this.cAllCBox.UseVisualStyleBackColor = true;
            this.cAllCBox.CheckedChanged += new System.EventHandler(this.cAllCBox_CheckedChanged);
            // 
            // cSkewCBox
            // 
            this.cSkewCBox.AutoSize = true;
            this.cSkewCBox.Location = new System.Drawing.Point(205, 69);
            this.cSkewCBox.Name = "cSkewCBox";
            this.cSkewCBox.Size = new System.Drawing.Size(74, 17);
            this.cSkewCBox.TabIndex = 4;
            this.cSkewCBox.Text = "Skew Info";
            this.cSkewCBox.UseVisualStyleBackColor = true;
            // 
            // cPolarityCBox
            // 
            this.cPolarityCBox.AutoSize = true;
            this.cPolarityCBox.Location = new System.Drawing.Point(10, 69);
            this.cPolarityCBox.Name = "cPolarityCBox";
            this.cPolarityCBox.Size = new System.Drawing.Size(81, 17);
            this.cPolarityCBox.TabIndex = 3;
            this.cPolarityCBox.Text = "Polarity Info";
            this.cPolarityCBox.UseVisualStyleBackColor = true;
            // 
            // cRevisionCBox
            // 
            this.cRevisionCBox.AutoSize = true;
            this.cRevisionCBox.Location = new System.Drawing.Point(10, 46);
            this.cRevisionCBox.Name = "cRevisionCBox";
            this.cRevisionCBox.Size = new System.Drawing.Size(88, 17);
            this.cRevisionCBox.TabIndex = 0;
            this.cRevisionCBox.Text = "Revision Info";
            this.cRevisionCBox.UseVisualStyleBackColor = true;
            // 
            // resultsListView
            // 
            this.resultsListView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.resultsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colHeaderPort,
            this.colHeaderRev,
            this.colHeaderStatus,
            this.colHeaderLength,
            this.colHeaderCrosstalk,
            this.colHeaderSwap,
            this.colHeaderPolarity,
            this.colHeaderSkew,
            this.colHeaderRJ11,
            this.colHeaderUnsup});
            this.resultsListView.GridLines = true;
            this.resultsListView.Location = new System.Drawing.Point(13, 126);
            this.resultsListView.Name = "resultsListView";
            this.resultsListView.Size = new System.Drawing.Size(728, 120);
            this.resultsListView.TabIndex = 2;
            this.resultsListView.UseCompatibleStateImageBehavior = false;
            this.resultsListView.View = System.Windows.Forms.View.Details;
            // 
            // colHeaderPort
            // 
            this.colHeaderPort.Text = "Port";
            this.colHeaderPort.Width = 36;
            // 
            // colHeaderRev
            // 
            this.colHeaderRev.Text = "Revision";
            this.colHeaderRev.Width = 56;
            // 
            // colHeaderStatus
            // 
            this.colHeaderStatus.Text = "Status";
            this.colHeaderStatus.Width = 101;
            // 
            // colHeaderLength
            // 
            this.colHeaderLength.Text = "Cable Length";
            this.colHeaderLength.Width = 111;
            // 
            // colHeaderCrosstalk
            // 
            this.colHeaderCrosstalk.Text = "Crosstalk";
            // 
            // colHeaderSwap
            // 
            this.colHeaderSwap.Text = "Pair Order";
            this.colHeaderSwap.Width = 78;
            // 
            // colHeaderPolarity
            // 
            this.colHeaderPolarity.Text = "Polarity";
            this.colHeaderPolarity.Width = 77;
            // 
            // colHeaderSkew
            // 
            this.colHeaderSkew.Text = "Skew";
            this.colHeaderSkew.Width = 72;
            // 
            // colHeaderRJ11
            // 
            this.colHeaderRJ11.Text = "RJ11";
            this.colHeaderRJ11.Width = 57;
            // 
            // colHeaderUnsup
            // 
            this.colHeaderUnsup.Text = "Unsupported";
            this.colHeaderUnsup.Width = 76;
            // 
            // portsGroupBox
            // 
            this.portsGroupBox.BackColor = System.Drawing.Color.Transparent;
            this.portsGroupBox.Controls.Add(this.cPortTextBox);
            this.portsGroupBox.Location = new System.Drawing.Point(39, 20);
            this.portsGroupBox.Name = "portsGroupBox";
            this.portsGroupBox.Size = new System.Drawing.Size(153, 96);
            this.portsGroupBox.TabIndex = 3;
            this.portsGroupBox.TabStop = false;
            this.portsGroupBox.Text = "Number of Ports";
            // 
            // cPortTextBox
            // 
            this.cPortTextBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.cPortTextBox.Location = new System.Drawing.Point(26, 31);
            this.cPortTextBox.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.cPortTextBox.Name = "cPortTextBox";
            this.cPortTextBox.Size = new System.Drawing.Size(60, 20);
            this.cPortTextBox.TabIndex = 6;
            this.cPortTextBox.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this.portsGroupBox);
            this.teltaNexBackground1.Controls.Add(this.testBegin);
            this.teltaNexBackground1.Controls.Add(this.resultsListView);
            this.teltaNexBackground1.Controls.Add(this.chooseGroupBox);
            this.teltaNexBackground1.Location = new System.Drawing.Point(-1, -1);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(754, 289);
            this.teltaNexBackground1.TabIndex = 4;
            // 
            // NetworkWizardCableCheckForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(752, 287);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "NetworkWizardCableCheckForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Check Cables";
            this.chooseGroupBox.ResumeLayout(false);
            this.chooseGroupBox.PerformLayout();
            this.portsGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cPortTextBox)).EndInit();
            this.teltaNexBackground1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button testBegin;
        private System.Windows.Forms.GroupBox chooseGroupBox;
        private System.Windows.Forms.CheckBox cCableCBox;
        private System.Windows.Forms.CheckBox cRevisionCBox;
        private System.Windows.Forms.CheckBox cSwapCBox;
        private System.Windows.Forms.CheckBox cSkewCBox;
        private System.Windows.Forms.CheckBox cPolarityCBox;
        private System.Windows.Forms.CheckBox cAllCBox;
        private System.Windows.Forms.ListView resultsListView;
        private System.Windows.Forms.ColumnHeader colHeaderPort;
        private System.Windows.Forms.ColumnHeader colHeaderStatus;
        private System.Windows.Forms.ColumnHeader colHeaderLength;
        private System.Windows.Forms.ColumnHeader colHeaderRev;
        private System.Windows.Forms.ColumnHeader colHeaderCrosstalk;
        private System.Windows.Forms.ColumnHeader colHeaderSwap;
        private System.Windows.Forms.ColumnHeader colHeaderPolarity;
        private System.Windows.Forms.ColumnHeader colHeaderSkew;
        private System.Windows.Forms.GroupBox portsGroupBox;
        private System.Windows.Forms.NumericUpDown cPortTextBox;
        private System.Windows.Forms.ColumnHeader colHeaderRJ11;
        private System.Windows.Forms.ColumnHeader colHeaderUnsup;
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
        private System.Windows.Forms.CheckBox cUnsupCBox;
    }
}
