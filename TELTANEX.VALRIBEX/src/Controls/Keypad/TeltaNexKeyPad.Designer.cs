namespace TELTANEX.VALRIBEX.Controls.Keypad
{
	partial class TeltaNexKeyPad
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
			this._display = new System.Windows.Forms.Label();
			this._unitsLabel = new System.Windows.Forms.Label();
			this._keysPanel = new System.Windows.Forms.Panel();
			this._key7 = new System.Windows.Forms.Button();
			this._key8 = new System.Windows.Forms.Button();
			this._key9 = new System.Windows.Forms.Button();
			this._key4 = new System.Windows.Forms.Button();
			this._key5 = new System.Windows.Forms.Button();
			this._key6 = new System.Windows.Forms.Button();
			this._key1 = new System.Windows.Forms.Button();
			this._key2 = new System.Windows.Forms.Button();
			this._key3 = new System.Windows.Forms.Button();
			this._key0 = new System.Windows.Forms.Button();
			this._keyPoint = new System.Windows.Forms.Button();
			this._keySign = new System.Windows.Forms.Button();
			this._clearButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._enterButton = new System.Windows.Forms.Button();
			this.background.SuspendLayout();
			this._keysPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// background
			// 
			this.background.Controls.Add(this._display);
			this.background.Controls.Add(this._unitsLabel);
			this.background.Controls.Add(this._keysPanel);
			this.background.Controls.Add(this._clearButton);
			this.background.Controls.Add(this._cancelButton);
			this.background.Controls.Add(this._enterButton);
			this.background.Dock = System.Windows.Forms.DockStyle.Fill;
			this.background.Location = new System.Drawing.Point(0, 0);
			this.background.Name = "background";
			this.background.Size = new System.Drawing.Size(204, 192);
			this.background.TabIndex = 0;
			// 
			// _display
			// 
			this._display.BackColor = System.Drawing.Color.White;
			this._display.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._display.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._display.Location = new System.Drawing.Point(8, 8);
			this._display.Name = "_display";
			this._display.Size = new System.Drawing.Size(144, 26);
			this._display.TabIndex = 0;
			this._display.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _unitsLabel
			// 
			this._unitsLabel.BackColor = System.Drawing.Color.Transparent;
			this._unitsLabel.Location = new System.Drawing.Point(156, 8);
			this._unitsLabel.Name = "_unitsLabel";
			this._unitsLabel.Size = new System.Drawing.Size(40, 26);
			this._unitsLabel.TabIndex = 1;
			this._unitsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _keysPanel
			// 
			this._keysPanel.BackColor = System.Drawing.Color.Transparent;
			this._keysPanel.Controls.Add(this._key7);
			this._keysPanel.Controls.Add(this._key8);
			this._keysPanel.Controls.Add(this._key9);
			this._keysPanel.Controls.Add(this._key4);
			this._keysPanel.Controls.Add(this._key5);
			this._keysPanel.Controls.Add(this._key6);
			this._keysPanel.Controls.Add(this._key1);
			this._keysPanel.Controls.Add(this._key2);
			this._keysPanel.Controls.Add(this._key3);
			this._keysPanel.Controls.Add(this._key0);
			this._keysPanel.Controls.Add(this._keyPoint);
			this._keysPanel.Controls.Add(this._keySign);
			this._keysPanel.Location = new System.Drawing.Point(8, 40);
			this._keysPanel.Name = "_keysPanel";
			this._keysPanel.Size = new System.Drawing.Size(132, 144);
			this._keysPanel.TabIndex = 2;
			// 
			// _key7
			// 
			this._key7.Location = new System.Drawing.Point(0, 0);
			this._key7.Name = "_key7";
			this._key7.Size = new System.Drawing.Size(40, 32);
			this._key7.TabIndex = 0;
			this._key7.TabStop = false;
			this._key7.Text = "7";
			this._key7.UseVisualStyleBackColor = true;
			this._key7.Click += new System.EventHandler(this.Key_Click);
			// 
			// _key8
			// 
			this._key8.Location = new System.Drawing.Point(44, 0);
			this._key8.Name = "_key8";
			this._key8.Size = new System.Drawing.Size(40, 32);
			this._key8.TabIndex = 1;
			this._key8.TabStop = false;
			this._key8.Text = "8";
			this._key8.UseVisualStyleBackColor = true;
			this._key8.Click += new System.EventHandler(this.Key_Click);
			// 
			// _key9
			// 
			this._key9.Location = new System.Drawing.Point(88, 0);
			this._key9.Name = "_key9";
			this._key9.Size = new System.Drawing.Size(40, 32);
			this._key9.TabIndex = 2;
			this._key9.TabStop = false;
			this._key9.Text = "9";
			this._key9.UseVisualStyleBackColor = true;
			this._key9.Click += new System.EventHandler(this.Key_Click);
			// 
			// _key4
			// 
			this._key4.Location = new System.Drawing.Point(0, 36);
			this._key4.Name = "_key4";
			this._key4.Size = new System.Drawing.Size(40, 32);
			this._key4.TabIndex = 3;
			this._key4.TabStop = false;
			this._key4.Text = "4";
			this._key4.UseVisualStyleBackColor = true;
			this._key4.Click += new System.EventHandler(this.Key_Click);
			// 
			// _key5
			// 
			this._key5.Location = new System.Drawing.Point(44, 36);
			this._key5.Name = "_key5";
			this._key5.Size = new System.Drawing.Size(40, 32);
			this._key5.TabIndex = 4;
			this._key5.TabStop = false;
			this._key5.Text = "5";
			this._key5.UseVisualStyleBackColor = true;
			this._key5.Click += new System.EventHandler(this.Key_Click);
			// 
			// _key6
			// 
			this._key6.Location = new System.Drawing.Point(88, 36);
			this._key6.Name = "_key6";
			this._key6.Size = new System.Drawing.Size(40, 32);
			this._key6.TabIndex = 5;
			this._key6.TabStop = false;
			this._key6.Text = "6";
			this._key6.UseVisualStyleBackColor = true;
			this._key6.Click += new System.EventHandler(this.Key_Click);
			// 
			// _key1
			// 
			this._key1.Location = new System.Drawing.Point(0, 72);
			this._key1.Name = "_key1";
			this._key1.Size = new System.Drawing.Size(40, 32);
			this._key1.TabIndex = 6;
			this._key1.TabStop = false;
			this._key1.Text = "1";
			this._key1.UseVisualStyleBackColor = true;
			this._key1.Click += new System.EventHandler(this.Key_Click);
			// 
			// _key2
			// 
			this._key2.Location = new System.Drawing.Point(44, 72);
			this._key2.Name = "_key2";
			this._key2.Size = new System.Drawing.Size(40, 32);
			this._key2.TabIndex = 7;
			this._key2.TabStop = false;
			this._key2.Text = "2";
			this._key2.UseVisualStyleBackColor = true;
			this._key2.Click += new System.EventHandler(this.Key_Click);
			// 
			// _key3
			// 
			this._key3.Location = new System.Drawing.Point(88, 72);
			this._key3.Name = "_key3";
			this._key3.Size = new System.Drawing.Size(40, 32);
			this._key3.TabIndex = 8;
			this._key3.TabStop = false;
			this._key3.Text = "3";
			this._key3.UseVisualStyleBackColor = true;
			this._key3.Click += new System.EventHandler(this.Key_Click);
			// 
			// _key0
			// 
			this._key0.Location = new System.Drawing.Point(0, 108);
			this._key0.Name = "_key0";
			this._key0.Size = new System.Drawing.Size(40, 32);
			this._key0.TabIndex = 9;
			this._key0.TabStop = false;
			this._key0.Text = "0";
			this._key0.UseVisualStyleBackColor = true;
			this._key0.Click += new System.EventHandler(this.Key_Click);
			// 
			// _keyPoint
			// 
			this._keyPoint.Location = new System.Drawing.Point(44, 108);
			this._keyPoint.Name = "_keyPoint";
			this._keyPoint.Size = new System.Drawing.Size(40, 32);
			this._keyPoint.TabIndex = 10;
			this._keyPoint.TabStop = false;
			this._keyPoint.Text = ".";
			this._keyPoint.UseVisualStyleBackColor = true;
			this._keyPoint.Click += new System.EventHandler(this.Key_Click);
			// 
			// _keySign
			// 
			this._keySign.Location = new System.Drawing.Point(88, 108);
			this._keySign.Name = "_keySign";
			this._keySign.Size = new System.Drawing.Size(40, 32);
			this._keySign.TabIndex = 11;
			this._keySign.TabStop = false;
			this._keySign.Text = "+/-";
			this._keySign.UseVisualStyleBackColor = true;
			this._keySign.Click += new System.EventHandler(this.Key_Click);
			// 
			// _clearButton
			// 
			this._clearButton.Location = new System.Drawing.Point(148, 40);
			this._clearButton.Name = "_clearButton";
			this._clearButton.Size = new System.Drawing.Size(48, 32);
			this._clearButton.TabIndex = 3;
			this._clearButton.TabStop = false;
			this._clearButton.Text = "Clear";
			this._clearButton.UseVisualStyleBackColor = true;
			this._clearButton.Click += new System.EventHandler(this.Clear_Click);
			// 
			// _cancelButton
			// 
			this._cancelButton.Location = new System.Drawing.Point(148, 76);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(48, 32);
			this._cancelButton.TabIndex = 4;
			this._cancelButton.TabStop = false;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.UseVisualStyleBackColor = true;
			this._cancelButton.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// _enterButton
			// 
			this._enterButton.Location = new System.Drawing.Point(148, 112);
			this._enterButton.Name = "_enterButton";
			this._enterButton.Size = new System.Drawing.Size(48, 68);
			this._enterButton.TabIndex = 5;
			this._enterButton.TabStop = false;
			this._enterButton.Text = "Enter";
			this._enterButton.UseVisualStyleBackColor = true;
			this._enterButton.Click += new System.EventHandler(this.Enter_Click);
			// 
			// TeltaNexKeyPad
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(204, 192);
			this.ControlBox = false;
			this.Controls.Add(this.background);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TeltaNexKeyPad";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Keypad";
			this.TopMost = true;
			this._keysPanel.ResumeLayout(false);
			this.background.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private TELTANEX.VALRIBEX.Utils.TeltaNexBackground background;
		private System.Windows.Forms.Label _display;
		private System.Windows.Forms.Label _unitsLabel;
		private System.Windows.Forms.Panel _keysPanel;
		private System.Windows.Forms.Button _key7;
		private System.Windows.Forms.Button _key8;
		private System.Windows.Forms.Button _key9;
		private System.Windows.Forms.Button _key4;
		private System.Windows.Forms.Button _key5;
		private System.Windows.Forms.Button _key6;
		private System.Windows.Forms.Button _key1;
		private System.Windows.Forms.Button _key2;
		private System.Windows.Forms.Button _key3;
		private System.Windows.Forms.Button _key0;
		private System.Windows.Forms.Button _keyPoint;
		private System.Windows.Forms.Button _keySign;
		private System.Windows.Forms.Button _clearButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _enterButton;
	}
}
