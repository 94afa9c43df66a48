/*
 * Page that loads the auto-logout switch and minute count from AccessControlManager and writes
 * them back in Apply. Both controls route their changes to Setting_Changed, which also enables the
 * minutes box only while the check box is ticked.
 */
using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Auto Logout" of the access-control window: whether the current user is logged out
    /// after some minutes without input, and after how many.
    /// </summary>
    public class AccessControlAutoLogoutForm : AccessControlPage
    {
        private CheckBox _enableAutoLogout;
        private NumericUpDown _minutes;

        public AccessControlAutoLogoutForm(ISimpleApplication iApp)
            : base("Global: Auto Logout", iApp)
        {
            InitializeComponent();
            _enableAutoLogout.Checked = AccessControlManager.AutoLogoutEnabled;
            // The stored minutes must lie within 1 to 240, or NumericUpDown throws
            // ArgumentOutOfRangeException. Loading these values can run Setting_Changed, so Apply
            // is disabled afterwards.
            _minutes.Value = AccessControlManager.AutoLogoutMinutes;
            _applyButton.Enabled = false;
        }

        protected override void Setting_Changed(object sender, EventArgs e)
        {
            _minutes.Enabled = _enableAutoLogout.Checked;
            base.Setting_Changed(sender, e);
        }

        protected override void Apply()
        {
            AccessControlManager.AutoLogoutEnabled = _enableAutoLogout.Checked;
            AccessControlManager.AutoLogoutMinutes = (int)_minutes.Value;
        }

        private void InitializeComponent()
        {
            this._enableAutoLogout = new System.Windows.Forms.CheckBox();
            Label minutesLabel = new System.Windows.Forms.Label();
            this._minutes = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this._minutes)).BeginInit();
            this.SuspendLayout();
            this._enableAutoLogout.AutoSize = true;
            this._enableAutoLogout.Location = new System.Drawing.Point(36, 48);
            this._enableAutoLogout.Name = "_enableAutoLogout";
            this._enableAutoLogout.Text = "Enable Auto Logout";
            this._enableAutoLogout.CheckedChanged += new System.EventHandler(this.Setting_Changed);
            minutesLabel.AutoSize = true;
            minutesLabel.Location = new System.Drawing.Point(36, 82);
            minutesLabel.Text = "Minutes without input:";
            this._minutes.Enabled = false;
            this._minutes.Location = new System.Drawing.Point(180, 80);
            this._minutes.Minimum = new decimal(1);
            this._minutes.Maximum = new decimal(240);
            this._minutes.Name = "_minutes";
            this._minutes.Size = new System.Drawing.Size(60, 20);
            this._minutes.ValueChanged += new System.EventHandler(this.Setting_Changed);
            this._applyButton.Location = new System.Drawing.Point(36, 120);
            this.Controls.Add(this._enableAutoLogout);
            this.Controls.Add(minutesLabel);
            this.Controls.Add(this._minutes);
            this.Name = "AccessControlAutoLogoutForm";
            ((System.ComponentModel.ISupportInitialize)(this._minutes)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
