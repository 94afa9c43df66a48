namespace TELTANEX.VALRIBEX.Graphs
{
	partial class SpawnGraphForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.channelLabel = new System.Windows.Forms.Label();
			this.channelUpDown = new System.Windows.Forms.NumericUpDown();
			this.parametricLabel = new System.Windows.Forms.Label();
			this.parametricUpDown = new System.Windows.Forms.NumericUpDown();
			this.crossoverLabel = new System.Windows.Forms.Label();
			this.crossoverUpDown = new System.Windows.Forms.NumericUpDown();
			this.deEsserLabel = new System.Windows.Forms.Label();
			this.deEsserUpDown = new System.Windows.Forms.NumericUpDown();
			this.firLabel = new System.Windows.Forms.Label();
			this.firUpDown = new System.Windows.Forms.NumericUpDown();
			this.bandpassInSelectorCheckBox = new System.Windows.Forms.CheckBox();
			this.colorSchemeLabel = new System.Windows.Forms.Label();
			this.colorSchemeCombo = new System.Windows.Forms.ComboBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// channelLabel
			// 
			this.channelLabel.Location = new System.Drawing.Point(12, 14);
			this.channelLabel.Name = "channelLabel";
			this.channelLabel.Size = new System.Drawing.Size(130, 20);
			this.channelLabel.TabIndex = 0;
			this.channelLabel.Text = "Channels:";
			// 
			// channelUpDown
			// 
			this.channelUpDown.Location = new System.Drawing.Point(150, 12);
			this.channelUpDown.Maximum = new decimal(new int[] { 16, 0, 0, 0 });
			this.channelUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.channelUpDown.Name = "channelUpDown";
			this.channelUpDown.Size = new System.Drawing.Size(60, 20);
			this.channelUpDown.TabIndex = 1;
			// 
			// parametricLabel
			// 
			this.parametricLabel.Location = new System.Drawing.Point(12, 42);
			this.parametricLabel.Name = "parametricLabel";
			this.parametricLabel.Size = new System.Drawing.Size(130, 20);
			this.parametricLabel.TabIndex = 2;
			this.parametricLabel.Text = "Parametric curves:";
			// 
			// parametricUpDown
			// 
			this.parametricUpDown.Location = new System.Drawing.Point(150, 40);
			this.parametricUpDown.Maximum = new decimal(new int[] { 16, 0, 0, 0 });
			this.parametricUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
			this.parametricUpDown.Name = "parametricUpDown";
			this.parametricUpDown.Size = new System.Drawing.Size(60, 20);
			this.parametricUpDown.TabIndex = 3;
			// 
			// crossoverLabel
			// 
			this.crossoverLabel.Location = new System.Drawing.Point(12, 70);
			this.crossoverLabel.Name = "crossoverLabel";
			this.crossoverLabel.Size = new System.Drawing.Size(130, 20);
			this.crossoverLabel.TabIndex = 4;
			this.crossoverLabel.Text = "Crossover curves:";
			// 
			// crossoverUpDown
			// 
			this.crossoverUpDown.Location = new System.Drawing.Point(150, 68);
			this.crossoverUpDown.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
			this.crossoverUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
			this.crossoverUpDown.Name = "crossoverUpDown";
			this.crossoverUpDown.Size = new System.Drawing.Size(60, 20);
			this.crossoverUpDown.TabIndex = 5;
			// 
			// deEsserLabel
			// 
			this.deEsserLabel.Location = new System.Drawing.Point(12, 98);
			this.deEsserLabel.Name = "deEsserLabel";
			this.deEsserLabel.Size = new System.Drawing.Size(130, 20);
			this.deEsserLabel.TabIndex = 6;
			this.deEsserLabel.Text = "De-esser curves:";
			// 
			// deEsserUpDown
			// 
			this.deEsserUpDown.Location = new System.Drawing.Point(150, 96);
			this.deEsserUpDown.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
			this.deEsserUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
			this.deEsserUpDown.Name = "deEsserUpDown";
			this.deEsserUpDown.Size = new System.Drawing.Size(60, 20);
			this.deEsserUpDown.TabIndex = 7;
			// 
			// firLabel
			// 
			this.firLabel.Location = new System.Drawing.Point(12, 126);
			this.firLabel.Name = "firLabel";
			this.firLabel.Size = new System.Drawing.Size(130, 20);
			this.firLabel.TabIndex = 8;
			this.firLabel.Text = "FIR curves:";
			// 
			// firUpDown
			// 
			this.firUpDown.Location = new System.Drawing.Point(150, 124);
			this.firUpDown.Maximum = new decimal(new int[] { 4, 0, 0, 0 });
			this.firUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
			this.firUpDown.Name = "firUpDown";
			this.firUpDown.Size = new System.Drawing.Size(60, 20);
			this.firUpDown.TabIndex = 9;
			// 
			// bandpassInSelectorCheckBox
			// 
			this.bandpassInSelectorCheckBox.Location = new System.Drawing.Point(12, 152);
			this.bandpassInSelectorCheckBox.Name = "bandpassInSelectorCheckBox";
			this.bandpassInSelectorCheckBox.Size = new System.Drawing.Size(200, 20);
			this.bandpassInSelectorCheckBox.TabIndex = 10;
			this.bandpassInSelectorCheckBox.Text = "Crossover bands in selector";
			// 
			// colorSchemeLabel
			// 
			this.colorSchemeLabel.Location = new System.Drawing.Point(12, 182);
			this.colorSchemeLabel.Name = "colorSchemeLabel";
			this.colorSchemeLabel.Size = new System.Drawing.Size(130, 20);
			this.colorSchemeLabel.TabIndex = 11;
			this.colorSchemeLabel.Text = "Curve colors:";
			// 
			// colorSchemeCombo
			// 
			this.colorSchemeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.colorSchemeCombo.Location = new System.Drawing.Point(150, 180);
			this.colorSchemeCombo.Name = "colorSchemeCombo";
			this.colorSchemeCombo.Size = new System.Drawing.Size(110, 21);
			this.colorSchemeCombo.TabIndex = 12;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(104, 216);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 13;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(185, 216);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 14;
			this.cancelButton.Text = "Cancel";
			// 
			// SpawnGraphForm
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(274, 251);
			this.Controls.Add(this.channelLabel);
			this.Controls.Add(this.channelUpDown);
			this.Controls.Add(this.parametricLabel);
			this.Controls.Add(this.parametricUpDown);
			this.Controls.Add(this.crossoverLabel);
			this.Controls.Add(this.crossoverUpDown);
			this.Controls.Add(this.deEsserLabel);
			this.Controls.Add(this.deEsserUpDown);
			this.Controls.Add(this.firLabel);
			this.Controls.Add(this.firUpDown);
			this.Controls.Add(this.bandpassInSelectorCheckBox);
			this.Controls.Add(this.colorSchemeLabel);
			this.Controls.Add(this.colorSchemeCombo);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SpawnGraphForm";
			this.ShowInTaskbar = false;
			this.Text = "Channel Setup";
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.Label channelLabel;
		private System.Windows.Forms.NumericUpDown channelUpDown;
		private System.Windows.Forms.Label parametricLabel;
		private System.Windows.Forms.NumericUpDown parametricUpDown;
		private System.Windows.Forms.Label crossoverLabel;
		private System.Windows.Forms.NumericUpDown crossoverUpDown;
		private System.Windows.Forms.Label deEsserLabel;
		private System.Windows.Forms.NumericUpDown deEsserUpDown;
		private System.Windows.Forms.Label firLabel;
		private System.Windows.Forms.NumericUpDown firUpDown;
		private System.Windows.Forms.CheckBox bandpassInSelectorCheckBox;
		private System.Windows.Forms.Label colorSchemeLabel;
		private System.Windows.Forms.ComboBox colorSchemeCombo;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
	}
}
