/*
 * Modal dialog around an EnterPasswordControl built in the given mode. OK validates the entries
 * and closes with DialogResult.OK only when they pass. Cancel closes through the button's
 * DialogResult. PasswordValidated is true only after an OK close with validated entries.
 */
using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Asks for the admin password in one of the EnterPasswordControl modes. OK checks the
    /// entries (a refused entry is explained and stays to be typed again); Cancel closes with
    /// PasswordValidated false.
    /// </summary>
    public class EnterPasswordDialog : Form
    {
        private EnterPasswordControl _passwordControl;
        private Button _okButton;
        private Button _cancelButton;

        public EnterPasswordDialog(EnterPasswordControl.PasswordMode mode)
        {
            // Created before InitializeComponent, which sets its location, name and tab index and
            // would otherwise throw NullReferenceException.
            _passwordControl = new EnterPasswordControl(mode);
            InitializeComponent();
        }

        public bool PasswordValidated
        {
            get { return DialogResult == DialogResult.OK && _passwordControl.PasswordValidated; }
        }

        public string NewAdminPassword
        {
            get { return _passwordControl.NewAdminPassword; }
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            _passwordControl.ValidatePasswords();
            if (_passwordControl.PasswordValidated)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void InitializeComponent()
        {
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _passwordControl
            // 
            this._passwordControl.Location = new System.Drawing.Point(8, 8);
            this._passwordControl.Name = "_passwordControl";
            this._passwordControl.TabIndex = 0;
            // 
            // _okButton
            // 
            this._okButton.Location = new System.Drawing.Point(150, 180);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 1;
            this._okButton.Text = "OK";
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(235, 180);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 2;
            this._cancelButton.Text = "Cancel";
            // 
            // EnterPasswordDialog
            // 
            this.AcceptButton = this._okButton;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(326, 215);
            this.Controls.Add(this._passwordControl);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterPasswordDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Admin Password";
            this.ResumeLayout(false);
        }
    }
}
