namespace TELTANEX.VALRIBEX.Controls
{
	partial class PopupValue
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
			this.components = new System.ComponentModel.Container();
			this._valueLabel = new System.Windows.Forms.Label();
			this._timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// _valueLabel
			// 
			this._valueLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._valueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._valueLabel.Location = new System.Drawing.Point(0, 0);
			this._valueLabel.Name = "_valueLabel";
			this._valueLabel.Size = new System.Drawing.Size(60, 20);
			this._valueLabel.TabIndex = 0;
			this._valueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _timer
			// 
			this._timer.Interval = 50;
			this._timer.Tick += new System.EventHandler(this.Timer_Tick);
			// 
			// PopupValue
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Info;
			this.ClientSize = new System.Drawing.Size(60, 20);
			this.ControlBox = false;
			this.Controls.Add(this._valueLabel);
			this.ForeColor = System.Drawing.SystemColors.InfoText;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopupValue";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label _valueLabel;
		private System.Windows.Forms.Timer _timer;
	}
}
