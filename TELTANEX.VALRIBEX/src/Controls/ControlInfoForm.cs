 /*
  * Shows a small fixed dialog with the name, display name, type, assembly name and assembly
  * informational version of one control. The caller hands the control over through TheControl
  * before the form loads, because the Load handler reads it once to fill the labels. OK closes the
  * dialog.
  */
 using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Summary description for ControlInfoForm.
	/// </summary>
	public class ControlInfoForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Label controlNameLabel;
		private System.Windows.Forms.Label happyNameLabel;
		private System.Windows.Forms.Label classNameLabel;
		private System.Windows.Forms.Label assemblyNameLabel;
		private System.Windows.Forms.Label assemblyVersionLabel;
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
		/// <summary>
		/// Set only through TheControl and read only in ControlInfoForm_Load, so a value assigned
		/// after the form has loaded is never shown.
		/// </summary>
		private System.Windows.Forms.Control m_theControl;

		/// <summary>
		/// Initialize a new instance of the class.
		/// </summary>
		public ControlInfoForm()
		{
			//
			// Required for WinForm Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Destroy an instance of the class.  This routine is called by the .NET framework.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container is never created in InitializeComponent, so it stays null
			// and this branch does nothing.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The control that will have information looked into.
		/// </summary>
		public System.Windows.Forms.Control TheControl
		{
			// Write-only, so it has to be assigned before Show or ShowDialog raises Load.
			set { m_theControl = value; }
		}

		/// <summary>
		/// Initialize the form.
		/// </summary>
		private void InitializeComponent()
		{
            OK = new System.Windows.Forms.Button();
            controlNameLabel = new System.Windows.Forms.Label();
            happyNameLabel = new System.Windows.Forms.Label();
            classNameLabel = new System.Windows.Forms.Label();
            assemblyNameLabel = new System.Windows.Forms.Label();
            assemblyVersionLabel = new System.Windows.Forms.Label();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // OK
            // 
            OK.BackColor = System.Drawing.Color.Gainsboro;
            OK.Location = new System.Drawing.Point(59, 165);
            OK.Name = "OK";
            OK.Size = new System.Drawing.Size(75, 23);
            OK.TabIndex = 0;
            OK.Text = "OK";
            OK.UseVisualStyleBackColor = false;
            OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // controlNameLabel
            // 
            controlNameLabel.BackColor = System.Drawing.Color.Transparent;
            controlNameLabel.Location = new System.Drawing.Point(19, 13);
            controlNameLabel.Name = "controlNameLabel";
            controlNameLabel.Size = new System.Drawing.Size(168, 16);
            controlNameLabel.TabIndex = 1;
            controlNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // happyNameLabel
            // 
            happyNameLabel.BackColor = System.Drawing.Color.Transparent;
            happyNameLabel.Location = new System.Drawing.Point(19, 43);
            happyNameLabel.Name = "happyNameLabel";
            happyNameLabel.Size = new System.Drawing.Size(168, 16);
            happyNameLabel.TabIndex = 2;
            happyNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // classNameLabel
            // 
            classNameLabel.BackColor = System.Drawing.Color.Transparent;
            classNameLabel.Location = new System.Drawing.Point(19, 73);
            classNameLabel.Name = "classNameLabel";
            classNameLabel.Size = new System.Drawing.Size(168, 16);
            classNameLabel.TabIndex = 3;
            classNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // assemblyNameLabel
            // 
            assemblyNameLabel.BackColor = System.Drawing.Color.Transparent;
            assemblyNameLabel.Location = new System.Drawing.Point(19, 103);
            assemblyNameLabel.Name = "assemblyNameLabel";
            assemblyNameLabel.Size = new System.Drawing.Size(168, 16);
            assemblyNameLabel.TabIndex = 4;
            assemblyNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // assemblyVersionLabel
            // 
            assemblyVersionLabel.BackColor = System.Drawing.Color.Transparent;
            assemblyVersionLabel.Location = new System.Drawing.Point(19, 133);
            assemblyVersionLabel.Name = "assemblyVersionLabel";
            assemblyVersionLabel.Size = new System.Drawing.Size(168, 16);
            assemblyVersionLabel.TabIndex = 5;
            assemblyVersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(controlNameLabel);
            this.teltaNexBackground1.Controls.Add(assemblyVersionLabel);
            this.teltaNexBackground1.Controls.Add(OK);
            this.teltaNexBackground1.Controls.Add(assemblyNameLabel);
            this.teltaNexBackground1.Controls.Add(happyNameLabel);
            this.teltaNexBackground1.Controls.Add(classNameLabel);
            this.teltaNexBackground1.Location = new System.Drawing.Point(0, 0);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(196, 202);
            this.teltaNexBackground1.TabIndex = 6;
            // 
            // ControlInfoForm
            // 
            AcceptButton = OK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(194, 200);
            this.ControlBox = false;
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ControlInfoForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Control Information";
            this.Load += new System.EventHandler(this.ControlInfoForm_Load);
            this.teltaNexBackground1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		/// <summary>
		/// Handle Load events for the form.  Set up controls on the form.
		/// </summary>
        private void ControlInfoForm_Load(object sender, System.EventArgs e)
        {
            // Get our values
            bool success = false;
            // The control is read through IControlInfo first, and TeltaNexPanel is tried only when
            // that interface is missing; a control that is neither leaves every label empty.
            if (this.m_theControl is IControlInfo)
            {
                IControlInfo info = (IControlInfo)this.m_theControl;
                this.controlNameLabel.Text = info.CtrlName;
                this.happyNameLabel.Text = info.HappyClassName;
                this.classNameLabel.Text = info.CtrlType;
                success = true;
            }
            else if (this.m_theControl is TeltaNexPanel)
            {
                TeltaNexPanel info = (TeltaNexPanel)this.m_theControl;
                this.controlNameLabel.Text = info.CtrlName;
                this.happyNameLabel.Text = info.HappyClassName;
                this.classNameLabel.Text = info.CtrlType;
                success = true;
            }

            // Get the assembly info
            if (success)
            {
                // Uses the runtime type of the control, so a subclass defined in another assembly
                // reports its own assembly and not the one that declares its base class.
                Assembly a = Assembly.GetAssembly(m_theControl.GetType());
                this.assemblyNameLabel.Text = a.GetName().Name;
                object[] o = a.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
                // If the assembly has no informational version attribute, the version label stays
                // empty while the name label is still filled.
                if (o.Length == 1)
                {
                    this.assemblyVersionLabel.Text = ((AssemblyInformationalVersionAttribute)o[0]).InformationalVersion;
                }
            }
        }

		/// <summary>
		/// Close the dialog when the OK button is pressed.
		/// </summary>
		private void OK_Click(object sender, System.EventArgs e)
		{
			// Closing is the only way out, since the form hides its control box.
			Close();
		}
	}
}
