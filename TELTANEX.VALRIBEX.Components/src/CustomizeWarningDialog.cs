/*
 * A dialog that edits a WarningOptions bit-flag value through three severity check boxes, three
 * category check boxes and four priority radio buttons. Setting UserOptions stores the flags and
 * pushes them onto the controls. Pressing OK rebuilds the flags from scratch out of the controls
 * and closes the form, so the caller reads UserOptions afterwards. The help button and the form's
 * help request both open the same help topic.
 */
using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Components
{
	/// <summary>
	/// Holds the working flag value in _userOptions, which is synced with the controls only through
	/// the UserOptions setter and the OK handler.
	/// </summary>
	[Obsolete]
	public class CustomizeWarningDialog: System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox _priorityLevelBox;
		private System.Windows.Forms.RadioButton _disableRadio;
		private System.Windows.Forms.RadioButton _lowRadio;
		private System.Windows.Forms.RadioButton _mediumRadio;
		private System.Windows.Forms.RadioButton _highRadio;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.GroupBox _errorTypeBox;
		private System.Windows.Forms.CheckBox _infoCheckBox;
		private System.Windows.Forms.CheckBox _warningCheckBox;
		private System.Windows.Forms.CheckBox _errorCheckBox;
		private System.Windows.Forms.GroupBox categoryBox;
		private System.Windows.Forms.CheckBox _protocolCheckBox;
		private System.Windows.Forms.CheckBox _deviceCheckBox;
		private System.Windows.Forms.CheckBox _applicationCheckBox;
        private Utils.TeltaNexBackground teltaNexBackground1;
        private Button helpButton;
		/// <summary>
		/// The default enables all severities and categories with high priority. The controls do
		/// not show it until UserOptions is assigned, because the constructor does not call
		/// UpdateGUI.
		/// </summary>
		private WarningOptions _userOptions = WarningOptions.WARNING_APPLICATION | WarningOptions.WARNING_DEVICE | WarningOptions.WARNING_PROTOCOL
			| WarningOptions.WARNING_ERROR | WarningOptions.WARNING_WARNN | WarningOptions.WARNING_INFO | WarningOptions.WARNING_PRIORITY_HIGH;   //3f8

		public CustomizeWarningDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
	
		public WarningOptions UserOptions
		{
			get{ return _userOptions; }
			// Assigning refreshes the controls, so InitializeComponent must already have run,
			// which the constructor ensures.
			set{
				_userOptions = value;
				UpdateGUI();
			}
		}

		/// <summary>
		/// True only when every bit of mask is set in value. With value 0b0110, mask 0b0100 gives
		/// 0b0100 == mask, so true; mask 0b1100 gives 0b0100, so false. A zero mask always matches.
		/// </summary>
		public static bool evalBits(WarningOptions value, WarningOptions mask)
		{
			uint tmp = ((uint)(value & mask));
			uint tmp2 = ((uint)mask);

			if (tmp == tmp2)
				return true;
			
			return false;
		}

		/// <summary>
		/// Only ever checks controls; a box whose flag is absent keeps whatever state it already
		/// had.
		/// </summary>
		private void UpdateGUI()
		{
			WarningOptions value = _userOptions;

			if (evalBits(value, WarningOptions.WARNING_ERROR))  _errorCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;	
			if (evalBits(value, WarningOptions.WARNING_WARNN))  _warningCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			if (evalBits(value, WarningOptions.WARNING_INFO))   _infoCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			if (evalBits(value, WarningOptions.WARNING_APPLICATION))  _applicationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			if (evalBits(value, WarningOptions.WARNING_DEVICE))	 _deviceCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			if (evalBits(value, WarningOptions.WARNING_PROTOCOL)) _protocolCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;

			// The chain stops at the first priority found, testing high before medium, low and
			// disable, so at most one radio is set here.
			if (evalBits(value, WarningOptions.WARNING_PRIORITY_HIGH))
				_highRadio.Checked = true;
			else if (evalBits(value, WarningOptions.WARNING_PRIORITY_MEDIUM))
				_mediumRadio.Checked = true;
			else if (evalBits(value, WarningOptions.WARNING_PRIORITY_LOW))
				_lowRadio.Checked = true;
			else if (evalBits(value, WarningOptions.WARNING_PRIORITY_DISABLE))
				_disableRadio.Checked = true;
		}

		private void _okButton_Click(object sender, System.EventArgs e)
		{
			// Starting from zero means any flag without a control here is dropped. Closing the
			// form any other way leaves _userOptions untouched.
			_userOptions = 0;

			if (_errorCheckBox.Checked)			_userOptions |= WarningOptions.WARNING_ERROR;
			if (_warningCheckBox.Checked)		_userOptions |= WarningOptions.WARNING_WARNN;
			if (_infoCheckBox.Checked)			_userOptions |= WarningOptions.WARNING_INFO;
			if (_applicationCheckBox.Checked)	_userOptions |= WarningOptions.WARNING_APPLICATION;
			if (_deviceCheckBox.Checked)		_userOptions |= WarningOptions.WARNING_DEVICE;
			if (_protocolCheckBox.Checked)		_userOptions |= WarningOptions.WARNING_PROTOCOL;

			if (_highRadio.Checked)				_userOptions |= WarningOptions.WARNING_PRIORITY_HIGH;
			else if (_mediumRadio.Checked)		_userOptions |= WarningOptions.WARNING_PRIORITY_MEDIUM;
			else if (_lowRadio.Checked)			_userOptions |= WarningOptions.WARNING_PRIORITY_LOW;
			else if (_disableRadio.Checked)		_userOptions |= WarningOptions.WARNING_PRIORITY_DISABLE;

            this.Close();
		}

        private void helpButton_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Raised when help is requested on the form, for example with F1, and routed to the same
        /// topic as the help button.
        /// </summary>
        private void CustomizeWarningDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/customize_warnings.htm");
        }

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
		/// Layout is suspended while controls are built and nested into teltaNexBackground1. Text,
		/// size and position come from the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomizeWarningDialog));
            this._priorityLevelBox = new System.Windows.Forms.GroupBox();
            this._disableRadio = new System.Windows.Forms.RadioButton();
            this._lowRadio = new System.Windows.Forms.RadioButton();
            this._mediumRadio = new System.Windows.Forms.RadioButton();
            this._highRadio = new System.Windows.Forms.RadioButton();
            this._okButton = new System.Windows.Forms.Button();
            this._errorTypeBox = new System.Windows.Forms.GroupBox();
            this._infoCheckBox = new System.Windows.Forms.CheckBox();
            this._warningCheckBox = new System.Windows.Forms.CheckBox();
            this._errorCheckBox = new System.Windows.Forms.CheckBox();
            this.categoryBox = new System.Windows.Forms.GroupBox();
            this._protocolCheckBox = new System.Windows.Forms.CheckBox();
            this._deviceCheckBox = new System.Windows.Forms.CheckBox();
            this._applicationCheckBox = new System.Windows.Forms.CheckBox();
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this.helpButton = new System.Windows.Forms.Button();
            this._priorityLevelBox.SuspendLayout();
            this._errorTypeBox.SuspendLayout();
            this.categoryBox.SuspendLayout();
            this.teltaNexBackground1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _priorityLevelBox
            // 
            this._priorityLevelBox.BackColor = System.Drawing.Color.Transparent;
            this._priorityLevelBox.Controls.Add(this._disableRadio);
            this._priorityLevelBox.Controls.Add(this._lowRadio);
            this._priorityLevelBox.Controls.Add(this._mediumRadio);
            this._priorityLevelBox.Controls.Add(this._highRadio);
            resources.ApplyResources(this._priorityLevelBox, "_priorityLevelBox");
            this._priorityLevelBox.Name = "_priorityLevelBox";
            this._priorityLevelBox.TabStop = false;
            // 
            // _disableRadio
            // 
            resources.ApplyResources(this._disableRadio, "_disableRadio");
            this._disableRadio.BackColor = System.Drawing.Color.Transparent;
            this._disableRadio.Name = "_disableRadio";
            this._disableRadio.TabStop = true;
            this._disableRadio.UseVisualStyleBackColor = false;
            // 
            // _lowRadio
            // 
            resources.ApplyResources(this._lowRadio, "_lowRadio");
            this._lowRadio.BackColor = System.Drawing.Color.Transparent;
            this._lowRadio.Name = "_lowRadio";
            this._lowRadio.TabStop = true;
            this._lowRadio.UseVisualStyleBackColor = false;
            // 
            // _mediumRadio
            // 
            resources.ApplyResources(this._mediumRadio, "_mediumRadio");
            this._mediumRadio.BackColor = System.Drawing.Color.Transparent;
            this._mediumRadio.Name = "_mediumRadio";
            this._mediumRadio.TabStop = true;
            this._mediumRadio.UseVisualStyleBackColor = false;
            // 
            // _highRadio
            // 
            resources.ApplyResources(this._highRadio, "_highRadio");
            this._highRadio.BackColor = System.Drawing.Color.Transparent;
            this._highRadio.Name = "_highRadio";
            this._highRadio.TabStop = true;
            this._highRadio.UseVisualStyleBackColor = false;
            // 
            // _okButton
            // 
            this._okButton.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = false;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _errorTypeBox
            // 
            this._errorTypeBox.BackColor = System.Drawing.Color.Transparent;
            this._errorTypeBox.Controls.Add(this._infoCheckBox);
            this._errorTypeBox.Controls.Add(this._warningCheckBox);
            this._errorTypeBox.Controls.Add(this._errorCheckBox);
            resources.ApplyResources(this._errorTypeBox, "_errorTypeBox");
            this._errorTypeBox.Name = "_errorTypeBox";
            this._errorTypeBox.TabStop = false;
            // 
            // _infoCheckBox
            // 
            resources.ApplyResources(this._infoCheckBox, "_infoCheckBox");
            this._infoCheckBox.BackColor = System.Drawing.Color.Transparent;
            this._infoCheckBox.Name = "_infoCheckBox";
            this._infoCheckBox.UseVisualStyleBackColor = false;
            // 
            // _warningCheckBox
            // 
            resources.ApplyResources(this._warningCheckBox, "_warningCheckBox");
            this._warningCheckBox.BackColor = System.Drawing.Color.Transparent;
            this._warningCheckBox.Name = "_warningCheckBox";
            this._warningCheckBox.UseVisualStyleBackColor = false;
            // 
            // _errorCheckBox
            // 
            resources.ApplyResources(this._errorCheckBox, "_errorCheckBox");
            this._errorCheckBox.BackColor = System.Drawing.Color.Transparent;
            this._errorCheckBox.Name = "_errorCheckBox";
            this._errorCheckBox.UseVisualStyleBackColor = false;
            // 
            // categoryBox
            // 
            this.categoryBox.BackColor = System.Drawing.Color.Transparent;
            this.categoryBox.Controls.Add(this._protocolCheckBox);
            this.categoryBox.Controls.Add(this._deviceCheckBox);
            this.categoryBox.Controls.Add(this._applicationCheckBox);
            resources.ApplyResources(this.categoryBox, "categoryBox");
            this.categoryBox.Name = "categoryBox";
            this.categoryBox.TabStop = false;
            // 
            // _protocolCheckBox
            // 
            resources.ApplyResources(this._protocolCheckBox, "_protocolCheckBox");
            this._protocolCheckBox.BackColor = System.Drawing.Color.Transparent;
            this._protocolCheckBox.Name = "_protocolCheckBox";
            this._protocolCheckBox.UseVisualStyleBackColor = false;
            // 
            // _deviceCheckBox
            // 
            resources.ApplyResources(this._deviceCheckBox, "_deviceCheckBox");
            this._deviceCheckBox.BackColor = System.Drawing.Color.Transparent;
            this._deviceCheckBox.Name = "_deviceCheckBox";
            this._deviceCheckBox.UseVisualStyleBackColor = false;
            // 
            // _applicationCheckBox
            // 
            resources.ApplyResources(this._applicationCheckBox, "_applicationCheckBox");
            this._applicationCheckBox.BackColor = System.Drawing.Color.Transparent;
            this._applicationCheckBox.Name = "_applicationCheckBox";
            this._applicationCheckBox.UseVisualStyleBackColor = false;
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this.helpButton);
            this.teltaNexBackground1.Controls.Add(this._priorityLevelBox);
            this.teltaNexBackground1.Controls.Add(this.categoryBox);
            this.teltaNexBackground1.Controls.Add(this._okButton);
            this.teltaNexBackground1.Controls.Add(this._errorTypeBox);
            resources.ApplyResources(this.teltaNexBackground1, "teltaNexBackground1");
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            // 
            // helpButton
            // 
            this.helpButton.BackColor = System.Drawing.Color.Gainsboro;
            resources.ApplyResources(this.helpButton, "helpButton");
            this.helpButton.Name = "helpButton";
            this.helpButton.UseVisualStyleBackColor = false;
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // CustomizeWarningDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.teltaNexBackground1);
            this.Name = "CustomizeWarningDialog";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.CustomizeWarningDialog_HelpRequested);
            this._priorityLevelBox.ResumeLayout(false);
            this._priorityLevelBox.PerformLayout();
            this._errorTypeBox.ResumeLayout(false);
            this._errorTypeBox.PerformLayout();
            this.categoryBox.ResumeLayout(false);
            this.categoryBox.PerformLayout();
            this.teltaNexBackground1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

	}
}
