namespace TELTANEX.VALRIBEX.Controls
{
	partial class ParameterAddForm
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
			this.background = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
			this._messageLabel = new System.Windows.Forms.Label();
			this._addButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this.background.SuspendLayout();
			this.SuspendLayout();
			// 
			// background
			// 
			this.background.Controls.Add(this._messageLabel);
			this.background.Controls.Add(this._addButton);
			this.background.Controls.Add(this._cancelButton);
			this.background.Dock = System.Windows.Forms.DockStyle.Fill;
			this.background.Location = new System.Drawing.Point(0, 0);
			this.background.Name = "background";
			this.background.Size = new System.Drawing.Size(304, 121);
			this.background.TabIndex = 0;
			// 
			// _messageLabel
			// 
			this._messageLabel.BackColor = System.Drawing.Color.Transparent;
			this._messageLabel.Location = new System.Drawing.Point(12, 12);
			this._messageLabel.Name = "_messageLabel";
			this._messageLabel.Size = new System.Drawing.Size(280, 62);
			this._messageLabel.TabIndex = 2;
			this._messageLabel.Text = "Add this parameter to the control?\r\n\r\nThe control will then set all of its parameters together.";
			// 
			// _addButton
			// 
			this._addButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._addButton.Location = new System.Drawing.Point(136, 86);
			this._addButton.Name = "_addButton";
			this._addButton.Size = new System.Drawing.Size(75, 23);
			this._addButton.TabIndex = 0;
			this._addButton.Text = "Add";
			this._addButton.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Location = new System.Drawing.Point(217, 86);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 1;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// ParameterAddForm
			// 
			this.AcceptButton = this._addButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.ClientSize = new System.Drawing.Size(304, 121);
			this.Controls.Add(this.background);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ParameterAddForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Parameter";
			this.background.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private TELTANEX.VALRIBEX.Utils.TeltaNexBackground background;
		private System.Windows.Forms.Label _messageLabel;
		private System.Windows.Forms.Button _addButton;
		private System.Windows.Forms.Button _cancelButton;
	}
}
