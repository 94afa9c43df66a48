namespace TELTANEX.VALRIBEX.Controls
{
	partial class PopupMVSliders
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
			this._itemsPanel = new System.Windows.Forms.Panel();
			this._buttonPanel = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
			this._closeButton = new System.Windows.Forms.Button();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _itemsPanel
			// 
			this._itemsPanel.AutoScroll = true;
			this._itemsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._itemsPanel.Location = new System.Drawing.Point(0, 0);
			this._itemsPanel.Name = "_itemsPanel";
			this._itemsPanel.Size = new System.Drawing.Size(284, 221);
			this._itemsPanel.TabIndex = 0;
			// 
			// _buttonPanel
			// 
			this._buttonPanel.Controls.Add(this._closeButton);
			this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._buttonPanel.Location = new System.Drawing.Point(0, 221);
			this._buttonPanel.Name = "_buttonPanel";
			this._buttonPanel.Size = new System.Drawing.Size(284, 40);
			this._buttonPanel.TabIndex = 1;
			// 
			// _closeButton
			// 
			this._closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Location = new System.Drawing.Point(197, 8);
			this._closeButton.Name = "_closeButton";
			this._closeButton.Size = new System.Drawing.Size(75, 23);
			this._closeButton.TabIndex = 0;
			this._closeButton.Text = "Close";
			this._closeButton.UseVisualStyleBackColor = true;
			// 
			// PopupMVSliders
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.ClientSize = new System.Drawing.Size(284, 261);
			this.Controls.Add(this._itemsPanel);
			this.Controls.Add(this._buttonPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopupMVSliders";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Mixed State Editor";
			this._buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel _itemsPanel;
		private TELTANEX.VALRIBEX.Utils.TeltaNexBackground _buttonPanel;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.ToolTip _toolTip;
	}
}
