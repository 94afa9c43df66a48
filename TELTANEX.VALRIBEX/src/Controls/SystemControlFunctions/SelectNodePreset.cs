/*
 * A fixed-size dialog for choosing a device and one of its presets. The static factory loads the
 * node list and the constructors fill the embedded selector control. After OK, the caller reads
 * the choice back as text or as parsed numbers.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
	/// <summary>
	/// Summary description for SelectNodePreset.
	/// 
	/// This is a generic from to select a device preset
	/// </summary>
	public class SelectNodePreset : System.Windows.Forms.Form
	{
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
        private SelectNodePresetControl _nodePresetControl;

        /// <summary>
        /// Loads the node list from DevicePreset and opens the dialog with nothing preselected.
        /// </summary>
        public static SelectNodePreset CreateDialog()
        {
            ArrayList nodes = TELTANEX.VALRIBEX.Storage.Presets.DevicePreset.GetNodeList();

            SelectNodePreset snp = new SelectNodePreset(nodes);

            return snp;
        }

		public SelectNodePreset(ArrayList nodes)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Must come after InitializeComponent, which is where _nodePresetControl is created.
            _nodePresetControl.Populate(nodes);
		}

        public SelectNodePreset(ArrayList nodes, string selectedNode, string selectedPreset)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Follows the same order as the other constructor; the two strings set the starting
            // device and preset selection.
            _nodePresetControl.Populate(nodes, selectedNode, selectedPreset);
        }
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this._nodePresetControl = new SelectNodePresetControl();
            System.Windows.Forms.Button okButton;
            System.Windows.Forms.Button cancelButton;
            okButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            okButton.BackColor = System.Drawing.Color.Gainsboro;
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(38, 89);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(67, 23);
            okButton.TabIndex = 9;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = false;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            cancelButton.BackColor = System.Drawing.Color.Gainsboro;
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(144, 89);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(67, 23);
            cancelButton.TabIndex = 10;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = false;
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.AutoSize = true;
            this.teltaNexBackground1.Controls.Add(this._nodePresetControl);
            this.teltaNexBackground1.Controls.Add(okButton);
            this.teltaNexBackground1.Controls.Add(cancelButton);
            this.teltaNexBackground1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teltaNexBackground1.Location = new System.Drawing.Point(0, 0);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(250, 130);
            this.teltaNexBackground1.TabIndex = 12;
            // 
            // _nodePresetControl
            // 
            this._nodePresetControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._nodePresetControl.AutoSize = true;
            this._nodePresetControl.BackColor = System.Drawing.Color.Transparent;
            this._nodePresetControl.Device = "";
            this._nodePresetControl.Location = new System.Drawing.Point(13, 18);
            this._nodePresetControl.Name = "_nodePresetControl";
            this._nodePresetControl.Preset = "";
            this._nodePresetControl.Size = new System.Drawing.Size(227, 51);
            this._nodePresetControl.TabIndex = 11;
            // 
            // SelectNodePreset
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoSize = true;
            this.CancelButton = cancelButton;
            this.ClientSize = new System.Drawing.Size(250, 130);
            this.Controls.Add(this.teltaNexBackground1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "SelectNodePreset";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Device Preset";
            this.teltaNexBackground1.ResumeLayout(false);
            this.teltaNexBackground1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

        public string DeviceName
        {
            get
            {
                return _nodePresetControl.Device;
            }
        }

        /// <summary>
        /// Parses the same Device text that DeviceName returns, so both reflect the selection at
        /// the time of the call.
        /// </summary>
        public ushort DeviceAddress
        {
            get
            {
                return SystemFunction.ParseUShortFromString(_nodePresetControl.Device);
            }
        }

        public string Preset
        {
            get
            {
                return _nodePresetControl.Preset;
            }
        }

        public ushort PresetNumber
        {
            get
            {
                // Parsed from the Preset text in the same way.
                return SystemFunction.ParseUShortFromString(_nodePresetControl.Preset);
            }
        }
    }
}
