namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    partial class SelectPanelPreset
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this._panelLabel = new System.Windows.Forms.Label();
            this._presetLabel = new System.Windows.Forms.Label();
            this._panelComboBox = new System.Windows.Forms.ComboBox();
            this._presetComboBox = new System.Windows.Forms.ComboBox();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panelLabel
            // 
            this._panelLabel.AutoSize = true;
            this._panelLabel.BackColor = System.Drawing.Color.Transparent;
            this._panelLabel.Location = new System.Drawing.Point(13, 21);
            this._panelLabel.Name = "_panelLabel";
            this._panelLabel.Size = new System.Drawing.Size(37, 13);
            this._panelLabel.TabIndex = 0;
            this._panelLabel.Text = "Panel:";
            // 
            // _panelComboBox
            // 
            this._panelComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._panelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._panelComboBox.Location = new System.Drawing.Point(63, 18);
            this._panelComboBox.Name = "_panelComboBox";
            this._panelComboBox.Size = new System.Drawing.Size(177, 21);
            this._panelComboBox.TabIndex = 1;
            this._panelComboBox.SelectedIndexChanged += new System.EventHandler(this.PanelComboBox_SelectedIndexChanged);
            // 
            // _presetLabel
            // 
            this._presetLabel.AutoSize = true;
            this._presetLabel.BackColor = System.Drawing.Color.Transparent;
            this._presetLabel.Location = new System.Drawing.Point(13, 48);
            this._presetLabel.Name = "_presetLabel";
            this._presetLabel.Size = new System.Drawing.Size(40, 13);
            this._presetLabel.TabIndex = 2;
            this._presetLabel.Text = "Preset:";
            // 
            // _presetComboBox
            // 
            this._presetComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._presetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._presetComboBox.Location = new System.Drawing.Point(63, 45);
            this._presetComboBox.Name = "_presetComboBox";
            this._presetComboBox.Size = new System.Drawing.Size(177, 21);
            this._presetComboBox.TabIndex = 3;
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._okButton.BackColor = System.Drawing.Color.Gainsboro;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Location = new System.Drawing.Point(48, 89);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(67, 23);
            this._okButton.TabIndex = 4;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = false;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.BackColor = System.Drawing.Color.Gainsboro;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(154, 89);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(67, 23);
            this._cancelButton.TabIndex = 5;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = false;
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this._panelLabel);
            this.teltaNexBackground1.Controls.Add(this._panelComboBox);
            this.teltaNexBackground1.Controls.Add(this._presetLabel);
            this.teltaNexBackground1.Controls.Add(this._presetComboBox);
            this.teltaNexBackground1.Controls.Add(this._okButton);
            this.teltaNexBackground1.Controls.Add(this._cancelButton);
            this.teltaNexBackground1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teltaNexBackground1.Location = new System.Drawing.Point(0, 0);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(260, 130);
            this.teltaNexBackground1.TabIndex = 0;
            // 
            // SelectPanelPreset
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(260, 130);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "SelectPanelPreset";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Panel Preset";
            this.teltaNexBackground1.ResumeLayout(false);
            this.teltaNexBackground1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
        private System.Windows.Forms.Label _panelLabel;
        private System.Windows.Forms.Label _presetLabel;
        private System.Windows.Forms.ComboBox _panelComboBox;
        private System.Windows.Forms.ComboBox _presetComboBox;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
    }
}
