/*
 * Borderless black form, kept off the taskbar and placed manually, that hosts a control. On load
 * it takes the size of its first child. It paints through IHProContainerHelper.DrawChildControls,
 * passing the paint graphics, clip rectangle and child controls, with user painting and double
 * buffering switched on in the constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
	public class SingleControlForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		public SingleControlForm()
		{
			InitializeComponent();

			this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();

			this.SuspendLayout();

			this.BackColor = System.Drawing.Color.Black;
			this.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.Size = new System.Drawing.Size(144,152);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Opacity = 1.0f;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);

		}

		#region overrides

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Only the first child sets the size; with no children the 144 by 152 size from
			// InitializeComponent stays.
			if( this.Controls.Count > 0 && this.Size != this.Controls[0].Size )
				this.Size = this.Controls[0].Size;
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint (pevent);
			
			// draw child controls
			IHProContainerHelper.DrawChildControls(pevent.Graphics,pevent.ClipRectangle,this.Controls);
		}
		#endregion overrides
	}
}
