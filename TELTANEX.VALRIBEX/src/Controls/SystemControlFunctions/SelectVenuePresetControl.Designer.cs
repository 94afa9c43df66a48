namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    partial class SelectVenuePresetControl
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
            this._presetComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // _presetComboBox
            // 
            this._presetComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._presetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._presetComboBox.Location = new System.Drawing.Point(0, 0);
            this._presetComboBox.Name = "_presetComboBox";
            this._presetComboBox.Size = new System.Drawing.Size(226, 21);
            this._presetComboBox.TabIndex = 0;
            // 
            // SelectVenuePresetControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._presetComboBox);
            this.Name = "SelectVenuePresetControl";
            this.Size = new System.Drawing.Size(226, 22);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox _presetComboBox;
    }
}
