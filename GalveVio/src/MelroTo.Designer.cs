using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace GalveVio
{
	public partial class MelroTo
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
		protected TELTANEX.VALRIBEX.Controls.TeltaNexLabel lblTitle;
 
		public MelroTo() : base()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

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
			this.lblTitle = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
			((System.ComponentModel.ISupportInitialize)(this.lblTitle)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.lblTitle.Border3DStyle = System.Windows.Forms.Border3DStyle.Sunken;
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(254)))));
			this.lblTitle.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
			this.lblTitle.LeftColor = System.Drawing.Color.DarkGray;
			this.lblTitle.LiveControl = true;
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.PaintStyle = TELTANEX.VALRIBEX.Controls.fPaintStyle.SolidBrush;
			this.lblTitle.RightColor = System.Drawing.Color.Gray;
			this.lblTitle.Size = new System.Drawing.Size(273, 23);
			this.lblTitle.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.lblTitle.TabIndex = 2;
			this.lblTitle.TabStop = false;
			this.lblTitle.Text = "label1";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblTitle.ToolTipText = null;
			// 
			// MelroTo
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScrollMinSize = new System.Drawing.Size(273, 247);
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(116, 41);
			this.Controls.Add(this.lblTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "MelroTo";
			((System.ComponentModel.ISupportInitialize)(this.lblTitle)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

	}
}
