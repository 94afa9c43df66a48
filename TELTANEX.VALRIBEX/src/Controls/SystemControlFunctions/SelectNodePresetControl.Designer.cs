namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    partial class SelectNodePresetControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._deviceLabel = new System.Windows.Forms.Label();
            this._presetLabel = new System.Windows.Forms.Label();
            this._deviceComboBox = new System.Windows.Forms.ComboBox();
            this._presetComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // _deviceLabel
            // 
            this._deviceLabel.AutoSize = true;
            this._deviceLabel.BackColor = System.Drawing.Color.Transparent;
            this._deviceLabel.Location = new System.Drawing.Point(0, 6);
            this._deviceLabel.Name = "_deviceLabel";
            this._deviceLabel.Size = new System.Drawing.Size(44, 13);
            this._deviceLabel.TabIndex = 0;
            this._deviceLabel.Text = "Device:";
            // 
            // _presetLabel
            // 
            this._presetLabel.AutoSize = true;
            this._presetLabel.BackColor = System.Drawing.Color.Transparent;
            this._presetLabel.Location = new System.Drawing.Point(0, 33);
            this._presetLabel.Name = "_presetLabel";
            this._presetLabel.Size = new System.Drawing.Size(40, 13);
            this._presetLabel.TabIndex = 2;
            this._presetLabel.Text = "Preset:";
            // 
            // _deviceComboBox
            // 
            this._deviceComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._deviceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._deviceComboBox.Location = new System.Drawing.Point(50, 3);
            this._deviceComboBox.Name = "_deviceComboBox";
            this._deviceComboBox.Size = new System.Drawing.Size(177, 21);
            this._deviceComboBox.TabIndex = 1;
            this._deviceComboBox.SelectedIndexChanged += new System.EventHandler(this.DeviceComboBox_SelectedIndexChanged);
            // 
            // _presetComboBox
            // 
            this._presetComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._presetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._presetComboBox.Location = new System.Drawing.Point(50, 30);
            this._presetComboBox.Name = "_presetComboBox";
            this._presetComboBox.Size = new System.Drawing.Size(177, 21);
            this._presetComboBox.TabIndex = 3;
            // 
            // SelectNodePresetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._deviceLabel);
            this.Controls.Add(this._deviceComboBox);
            this.Controls.Add(this._presetLabel);
            this.Controls.Add(this._presetComboBox);
            this.Name = "SelectNodePresetControl";
            this.Size = new System.Drawing.Size(227, 51);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _deviceLabel;
        private System.Windows.Forms.Label _presetLabel;
        private System.Windows.Forms.ComboBox _deviceComboBox;
        private System.Windows.Forms.ComboBox _presetComboBox;
    }
}
