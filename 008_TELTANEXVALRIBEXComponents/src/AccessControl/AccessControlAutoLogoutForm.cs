using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Auto Logout": whether the current user is logged out after some minutes without input,
    /// and after how many.
    /// </summary>
    public class AccessControlAutoLogoutForm : UserControl
    {
        private Label label9;
        private CheckBox _enableAutoLogout;
        private Label _minutesLabel;
        private NumericUpDown _minutes;
        private Button _applyButton;

        public AccessControlAutoLogoutForm(AccessControlManagementForm owner)
        {
            InitializeComponent();
            _enableAutoLogout.Checked = AccessControlManager.AutoLogoutEnabled;
            _minutes.Value = AccessControlManager.AutoLogoutMinutes;
            _minutes.Enabled = _enableAutoLogout.Checked;
            _applyButton.Enabled = false;
        }

        private void Setting_Changed(object sender, EventArgs e)
        {
            _minutes.Enabled = _enableAutoLogout.Checked;
            _applyButton.Enabled = true;
        }

        private void _applyButton_Click(object sender, EventArgs e)
        {
            AccessControlManager.AutoLogoutEnabled = _enableAutoLogout.Checked;
            AccessControlManager.AutoLogoutMinutes = (int)_minutes.Value;
            _applyButton.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.label9 = new System.Windows.Forms.Label();
            this._enableAutoLogout = new System.Windows.Forms.CheckBox();
            this._minutesLabel = new System.Windows.Forms.Label();
            this._minutes = new System.Windows.Forms.NumericUpDown();
            this._applyButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._minutes)).BeginInit();
            this.SuspendLayout();
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Text = "Global: Auto Logout";
            this._enableAutoLogout.AutoSize = true;
            this._enableAutoLogout.Location = new System.Drawing.Point(36, 48);
            this._enableAutoLogout.Name = "_enableAutoLogout";
            this._enableAutoLogout.Text = "Enable Auto Logout";
            this._enableAutoLogout.CheckedChanged += new System.EventHandler(this.Setting_Changed);
            this._minutesLabel.AutoSize = true;
            this._minutesLabel.Location = new System.Drawing.Point(36, 82);
            this._minutesLabel.Text = "Minutes without input:";
            this._minutes.Location = new System.Drawing.Point(180, 80);
            this._minutes.Minimum = new decimal(1);
            this._minutes.Maximum = new decimal(240);
            this._minutes.Name = "_minutes";
            this._minutes.Size = new System.Drawing.Size(60, 20);
            this._minutes.ValueChanged += new System.EventHandler(this.Setting_Changed);
            this._applyButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._applyButton.Location = new System.Drawing.Point(36, 120);
            this._applyButton.Name = "_applyButton";
            this._applyButton.Size = new System.Drawing.Size(88, 23);
            this._applyButton.Text = "Apply";
            this._applyButton.UseVisualStyleBackColor = false;
            this._applyButton.Click += new System.EventHandler(this._applyButton_Click);
            this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.Controls.Add(this.label9);
            this.Controls.Add(this._enableAutoLogout);
            this.Controls.Add(this._minutesLabel);
            this.Controls.Add(this._minutes);
            this.Controls.Add(this._applyButton);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "AccessControlAutoLogoutForm";
            this.Size = new System.Drawing.Size(534, 484);
            ((System.ComponentModel.ISupportInitialize)(this._minutes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
