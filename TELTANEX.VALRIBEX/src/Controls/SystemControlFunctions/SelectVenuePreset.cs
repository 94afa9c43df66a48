/*
 * A fixed-size dialog for picking a venue preset. The constructors fill the embedded selector from
 * a venue recall collection, optionally preselecting one, and the caller reads the chosen name and
 * number back after OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
	/// <summary>
	/// Summary description for SelectVenuePreset.
	/// 
	/// This is a generic form to select a venue preset.
	/// </summary>
	public class SelectVenuePreset : System.Windows.Forms.Form
    {
        private SelectVenuePresetControl _venuePresetControl;
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Leaves the selector empty, because nothing here calls Populate.
		/// </summary>
		public SelectVenuePreset()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
        }

        public SelectVenuePreset(MasterVenueRecallCollection venueRecalls)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Passes String.Empty as the current preset, so this behaves like the three-argument
            // constructor given an empty string.
            _venuePresetControl.Populate(venueRecalls, String.Empty);
        }

        public SelectVenuePreset(MasterVenueRecallCollection venueRecalls, string currentPreset)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _venuePresetControl.Populate(venueRecalls, currentPreset);
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components starts as null and InitializeComponent never assigns it, so only
			// base.Dispose does any work here.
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
            this._venuePresetControl = new SelectVenuePresetControl();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            System.Windows.Forms.Button okButton;
            System.Windows.Forms.Button cancelButton;
            okButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            okButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(196)))), ((int)(((byte)(215)))));
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            okButton.Location = new System.Drawing.Point(38, 69);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(67, 23);
            okButton.TabIndex = 9;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = false;
            // 
            // cancelButton
            // 
            cancelButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(196)))), ((int)(((byte)(215)))));
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            cancelButton.Location = new System.Drawing.Point(147, 69);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(67, 23);
            cancelButton.TabIndex = 10;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = false;
            // 
            // _venuePresetControl
            // 
            this._venuePresetControl.BackColor = System.Drawing.Color.Transparent;
            this._venuePresetControl.Location = new System.Drawing.Point(13, 21);
            this._venuePresetControl.Name = "_venuePresetControl";
            this._venuePresetControl.Size = new System.Drawing.Size(226, 22);
            this._venuePresetControl.TabIndex = 11;
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this._venuePresetControl);
            this.teltaNexBackground1.Controls.Add(okButton);
            this.teltaNexBackground1.Controls.Add(cancelButton);
            this.teltaNexBackground1.Location = new System.Drawing.Point(-1, -1);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(253, 106);
            this.teltaNexBackground1.TabIndex = 12;
            // 
            // SelectVenuePreset
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = cancelButton;
            this.ClientSize = new System.Drawing.Size(250, 104);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "SelectVenuePreset";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Venue Preset";
            this.teltaNexBackground1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        public string Preset
        {
            get
            {
                return _venuePresetControl.Preset;
            }
        }

        public ushort PresetNumber
        {
            get
            {
                // Unlike the node dialog, the number comes straight from the selector's PresetNum
                // instead of being parsed from the preset text.
                return _venuePresetControl.PresetNum;
            }
        }
    }
}
