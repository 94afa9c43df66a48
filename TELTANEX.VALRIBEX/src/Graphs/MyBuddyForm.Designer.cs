namespace TELTANEX.VALRIBEX.Graphs
{
	partial class MyBuddyForm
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
			this.messageLabel = new System.Windows.Forms.Label();
			this.channelButton = new System.Windows.Forms.Button();
			this.bandButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			this.messageLabel.Location = new System.Drawing.Point(12, 9);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(360, 70);
			this.messageLabel.TabIndex = 0;
			// 
			// channelButton
			// 
			this.channelButton.Location = new System.Drawing.Point(135, 88);
			this.channelButton.Name = "channelButton";
			this.channelButton.Size = new System.Drawing.Size(75, 23);
			this.channelButton.TabIndex = 1;
			this.channelButton.Text = "Channel";
			this.channelButton.Click += new System.EventHandler(this.channelButton_Click);
			// 
			// bandButton
			// 
			this.bandButton.Location = new System.Drawing.Point(216, 88);
			this.bandButton.Name = "bandButton";
			this.bandButton.Size = new System.Drawing.Size(75, 23);
			this.bandButton.TabIndex = 2;
			this.bandButton.Text = "Band";
			this.bandButton.Click += new System.EventHandler(this.bandButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(297, 88);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// MyBuddyForm
			// 
			this.AcceptButton = this.channelButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(384, 123);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.channelButton);
			this.Controls.Add(this.bandButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MyBuddyForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Channel or Band";
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.Button channelButton;
		private System.Windows.Forms.Button bandButton;
		private System.Windows.Forms.Button cancelButton;
	}
}
