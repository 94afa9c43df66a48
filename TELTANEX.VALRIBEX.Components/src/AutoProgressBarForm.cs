using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Components
{
	/// <summary>
	/// Summary description for AutoProgressBarForm.
	/// </summary>
	public class AutoProgressBarForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private AutoProgressBar autoProgressBar1;

		public AutoProgressBarForm()
		{
			InitializeComponent();
			// Gives the bar its host window so that it can close this window once it reaches 100%.
			autoProgressBar1.ParentForm = this;
			this.CenterToParent();
		}

		public string Caption
		{
			set
			{
				// An empty caption is ignored and the previous title stays. Null throws.
				if(value.Length > 0)
				{
					this.Text = value;
				}
			}
			get
			{
				return this.Text;
			}
		}

		public void Start()
		{
			// The window is shown before the bar starts. Stop hides it before stopping the bar.
			this.Show();
			autoProgressBar1.Start();
		}

		public void Stop()
		{
			this.Hide();
			autoProgressBar1.Stop();
		}

		/// <summary>
		/// The progress bar should finish quickly.  Hide this window and
		/// increase the bar progress to 100% over a little while.  Do not
		/// allow for cancellation once this is called.  The progress bar
		/// window will close itself once the bar has reached 100%.
		/// </summary>
		public void Finish()
		{
			this.Hide();
			autoProgressBar1.Finish();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoProgressBarForm));
			this.autoProgressBar1 = new AutoProgressBar();
			this.SuspendLayout();
			// 
			// autoProgressBar1
			// 
			this.autoProgressBar1.Location = new System.Drawing.Point(12, 12);
			this.autoProgressBar1.Name = "autoProgressBar1";
			this.autoProgressBar1.PercentPerSecond = 5;
			this.autoProgressBar1.Size = new System.Drawing.Size(397, 19);
			this.autoProgressBar1.TabIndex = 0;
			this.autoProgressBar1.UseWaitCursor = true;
			// 
			// AutoProgressBarForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CausesValidation = false;
			this.ClientSize = new System.Drawing.Size(421, 44);
			this.ControlBox = false;
			this.Controls.Add(this.autoProgressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutoProgressBarForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AutoProgressBarForm";
			this.UseWaitCursor = true;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
