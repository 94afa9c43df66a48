/*
 * A user control that pairs a mode drop-down with an embedded EnterPasswordControl, which does the
 * password checks. Its password properties and the PasswordIsValidated event pass straight through
 * to that inner control, so handlers are attached there. When access control is already enabled,
 * the inner control is switched to ChangePassword mode during construction.
 */
using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// The first page of the access-control wizard: the access-control mode and the admin password,
    /// checked as it is typed (new and verify entries; with access control on, the original
    /// password first).
    /// </summary>
    public class ACModePasswordControl : UserControl
    {
        /// <summary>
        /// The order must match acConfigMode, since AccessControlMode converts the selected index
        /// straight to the enum and back.
        /// </summary>
        private static readonly string[] MODE_TEXTS = {
            "No access control",
            "Basic protection: administrator and four users",
            "Lock the front panels",
            "Password on all but client authentication" };

        private Label _modeLabel;
        private ComboBox _modeCombo;
        private EnterPasswordControl _passwordControl;

        public event ValidationHandler PasswordIsValidated
        {
            add { _passwordControl.PasswordIsValidated += value; }
            remove { _passwordControl.PasswordIsValidated -= value; }
        }

        public ACModePasswordControl()
        {
            InitializeComponent();
            _modeCombo.Items.AddRange(MODE_TEXTS);
            _modeCombo.SelectedIndex = 0;
            // Otherwise the inner control keeps the mode it was created with in
            // InitializeComponent.
            if (CheckPoint.IsAccessControlEnabled())
            {
                _passwordControl.Init(EnterPasswordControl.PasswordMode.ChangePassword);
            }
        }

        public acConfigMode AccessControlMode
        {
            get { return (acConfigMode)_modeCombo.SelectedIndex; }
            // With four entries, setting a value above 3 throws ArgumentOutOfRangeException from
            // the ComboBox.
            set { _modeCombo.SelectedIndex = (int)value; }
        }

        /// <summary>
        /// The new admin password once it passed the checks.
        /// </summary>
        public string AdminPassword
        {
            get { return _passwordControl.NewAdminPassword; }
            set { _passwordControl.NewAdminPassword = value; }
        }

        public bool PasswordValidated
        {
            get { return _passwordControl.PasswordValidated; }
        }

        private void InitializeComponent()
        {
            this._modeLabel = new System.Windows.Forms.Label();
            this._modeCombo = new System.Windows.Forms.ComboBox();
            this._passwordControl = new TELTANEX.VALRIBEX.Components.AccessControl.EnterPasswordControl();
            this.SuspendLayout();
            // 
            // _modeLabel
            // 
            this._modeLabel.AutoSize = true;
            this._modeLabel.Location = new System.Drawing.Point(16, 16);
            this._modeLabel.Name = "_modeLabel";
            this._modeLabel.Text = "Access Control Mode:";
            // 
            // _modeCombo
            // 
            this._modeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._modeCombo.Location = new System.Drawing.Point(140, 12);
            this._modeCombo.Name = "_modeCombo";
            this._modeCombo.Size = new System.Drawing.Size(300, 21);
            this._modeCombo.TabIndex = 0;
            // 
            // _passwordControl
            // 
            this._passwordControl.Location = new System.Drawing.Point(16, 48);
            this._passwordControl.Name = "_passwordControl";
            this._passwordControl.TabIndex = 1;
            // 
            // ACModePasswordControl
            // 
            this.Controls.Add(this._modeLabel);
            this.Controls.Add(this._modeCombo);
            this.Controls.Add(this._passwordControl);
            this.Name = "ACModePasswordControl";
            this.Size = new System.Drawing.Size(460, 230);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
