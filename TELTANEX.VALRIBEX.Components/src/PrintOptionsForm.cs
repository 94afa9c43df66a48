/*
 * Modal dialog that lets the user choose between printing the device list alone or the list with
 * parameters. Enter and Escape close it with OK or Cancel, and callers then read PrintList.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Components
{
	public class PrintOptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button bu_OK;
		private System.Windows.Forms.Button bu_Cancel;
		private System.Windows.Forms.RadioButton radio_List;
		private System.Windows.Forms.RadioButton radio_Parameters;
		private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
		private System.ComponentModel.Container components = null;

		public PrintOptionsForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintOptionsForm));
			this.radio_List = new System.Windows.Forms.RadioButton();
			this.radio_Parameters = new System.Windows.Forms.RadioButton();
			this.bu_OK = new System.Windows.Forms.Button();
			this.bu_Cancel = new System.Windows.Forms.Button();
			this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
			this.teltaNexBackground1.SuspendLayout();
			this.SuspendLayout();
			// 
			// radio_List
			// 
			this.radio_List.BackColor = System.Drawing.Color.Transparent;
			this.radio_List.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("radio_List.BackgroundImage")));
			this.radio_List.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radio_List.Location = new System.Drawing.Point(39, 17);
			this.radio_List.Name = "radio_List";
			this.radio_List.Size = new System.Drawing.Size(160, 24);
			this.radio_List.TabIndex = 0;
			this.radio_List.Text = "Device List";
			this.radio_List.UseVisualStyleBackColor = false;
			// 
			// radio_Parameters
			// 
			this.radio_Parameters.BackColor = System.Drawing.Color.Transparent;
			this.radio_Parameters.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radio_Parameters.Location = new System.Drawing.Point(39, 47);
			this.radio_Parameters.Name = "radio_Parameters";
			this.radio_Parameters.Size = new System.Drawing.Size(160, 24);
			this.radio_Parameters.TabIndex = 1;
			this.radio_Parameters.Text = "Devices List && Parameters";
			this.radio_Parameters.UseVisualStyleBackColor = false;
			// 
			// bu_OK
			// 
			this.bu_OK.BackColor = System.Drawing.Color.Gainsboro;
			this.bu_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bu_OK.Location = new System.Drawing.Point(18, 96);
			this.bu_OK.Name = "bu_OK";
			this.bu_OK.Size = new System.Drawing.Size(75, 23);
			this.bu_OK.TabIndex = 2;
			this.bu_OK.Text = "OK";
			this.bu_OK.UseVisualStyleBackColor = false;
			// 
			// bu_Cancel
			// 
			this.bu_Cancel.BackColor = System.Drawing.Color.Gainsboro;
			this.bu_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bu_Cancel.Location = new System.Drawing.Point(146, 96);
			this.bu_Cancel.Name = "bu_Cancel";
			this.bu_Cancel.Size = new System.Drawing.Size(75, 23);
			this.bu_Cancel.TabIndex = 3;
			this.bu_Cancel.Text = "Cancel";
			this.bu_Cancel.UseVisualStyleBackColor = false;
			// 
			// teltaNexBackground1
			// 
			this.teltaNexBackground1.Controls.Add(this.radio_List);
			this.teltaNexBackground1.Controls.Add(this.bu_Cancel);
			this.teltaNexBackground1.Controls.Add(this.radio_Parameters);
			this.teltaNexBackground1.Controls.Add(this.bu_OK);
			this.teltaNexBackground1.Location = new System.Drawing.Point(-1, -1);
			this.teltaNexBackground1.Name = "teltaNexBackground1";
			this.teltaNexBackground1.Size = new System.Drawing.Size(238, 136);
			this.teltaNexBackground1.TabIndex = 4;
			// 
			// PrintOptionsForm
			// 
			this.AcceptButton = this.bu_OK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bu_Cancel;
			this.ClientSize = new System.Drawing.Size(236, 134);
			this.ControlBox = false;
			this.Controls.Add(this.teltaNexBackground1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PrintOptionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Print Venue";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.PrintOptionsForm_Load);
			this.teltaNexBackground1.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		private void PrintOptionsForm_Load(object sender, System.EventArgs e)
		{
			// Runs on every load, so the parameters option is preselected and PrintList starts
			// false.
			radio_Parameters.Checked = true;
		}

		/// <summary>
		/// True only when the list-only option is checked.
		/// </summary>
		public bool PrintList { get{ return(this.radio_List.Checked); } }
	}
}
