/*
 * Hosts up to three masked password boxes and checks them against one of three modes, reporting
 * the result through the PasswordIsValidated event. Init chooses the mode, relabels and shows or
 * hides the fields, and can hook every box's TextChanged to ValidatePasswords. ValidatePasswords
 * sends the mode to the original-password check, the new-password check, or both, and stores the
 * outcome. With live validation, errors go to the red label and fields keep their text. Without
 * it, each check clears the fields it reads and shows errors in a message box.
 */
using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    public partial class EnterPasswordControl : UserControl
    {
        /// <summary>
        /// None has no validation branch, so ValidatePasswords always reports false in that mode.
        /// </summary>
        public enum PasswordMode:uint
        {
            None,
            VerifyOriginal,
            SetAdminPassword,
            ChangePassword
        }
        
        private PasswordMode        _passwordMode;
        /// <summary>
        /// Result of the last ValidatePasswords call; exposed through PasswordValidated.
        /// </summary>
        private bool                _passwordValidated;
        private bool                _validateWhileTyping;
        /// <summary>
        /// Keeps Init from subscribing the TextChanged handlers more than once when it is called
        /// repeatedly.
        /// </summary>
        private bool                _eventHooksSet;
        /// <summary>
        /// Holds the last new password that passed ValidateNewAdminPassword; Init resets it to
        /// empty.
        /// </summary>
        private string              _newAdminPassword;
        
        readonly private string ENTER_ORIGINAL_PASSWORD = "Original Admin Password:";
        readonly private string NEW_PASSWORD = "New Admin Password:";
        readonly private string VERIFY_NEW_PASSWORD = "Verify New Admin Password:";

        public EnterPasswordControl() : base()
        {
            InitializeComponent();
            // Set before Init so the TextChanged hooks are attached in this constructor.
            _validateWhileTyping = true;
            Init(PasswordMode.SetAdminPassword);
        }
        
        public EnterPasswordControl(PasswordMode mode)
            : base()
        {
            // This constructor leaves _validateWhileTyping false, so Init attaches no hooks here
            // unless ValidateWhileTyping is set true before a later Init call.
            InitializeComponent();
            Init(mode);
            _errLabel.Visible = false;
        }
               
        public void Init(PasswordMode mode)
        {
            _newAdminPassword = string.Empty;
            _passwordMode = mode;
            switch (mode)
            {
                // Uses all three rows: original password in box 1, new password in box 2,
                // verification in box 3.
                case PasswordMode.ChangePassword:       
                    _label1.Text = ENTER_ORIGINAL_PASSWORD;
                    _label2.Text = NEW_PASSWORD;
                    _label3.Text = VERIFY_NEW_PASSWORD;
                    _label1.Visible = true;
                    _label2.Visible = true;
                    _label3.Visible = true;
                    _textBox1.Visible = true;
                    _textBox2.Visible = true;
                    _textBox3.Visible = true;
                    break;
                // Leaves the visibility of _label1 and _textBox1 as it already was.
                case PasswordMode.SetAdminPassword:
                    _label1.Text = NEW_PASSWORD;
                    _label2.Text = VERIFY_NEW_PASSWORD;
                    _label2.Visible = true;
                    _textBox2.Visible = true;
                    _label3.Visible = false;
                    _textBox3.Visible = false;
                    break;
                case PasswordMode.VerifyOriginal:
                    _label1.Text = ENTER_ORIGINAL_PASSWORD;
                    _label2.Visible = false;
                    _label3.Visible = false;
                    _textBox2.Visible = false;
                    _textBox3.Visible = false;
                    break;
            }

            // Hooks are attached only when live validation is on at the time Init runs; turning it
            // on later needs another Init call.
            if (_validateWhileTyping && !_eventHooksSet)
            {
                _eventHooksSet = true;
                _textBox1.TextChanged += new EventHandler(CheckPasswordsNow);
                _textBox2.TextChanged += new EventHandler(CheckPasswordsNow);
                _textBox3.TextChanged += new EventHandler(CheckPasswordsNow);
            }

            this.Invalidate();           
        }

        void CheckPasswordsNow(object sender, EventArgs e)
        {
            ValidatePasswords();
        }
        
        public void ValidatePasswords()
        {
            switch (_passwordMode)
            {
                case PasswordMode.VerifyOriginal:
                    _passwordValidated = ValidateOriginalPassword();
                    break;
                case PasswordMode.SetAdminPassword:
                    _passwordValidated = ValidateNewAdminPassword();
                    break;
                // The &= operator does not short-circuit, so the new-password check runs even when
                // the original password fails.
                case PasswordMode.ChangePassword:     // verify original and validate new
                    _passwordValidated = ValidateOriginalPassword();
                    _passwordValidated &= ValidateNewAdminPassword();
                    break;
                default:
                    _passwordValidated = false;
                    break;
            }

            // Subscribers receive the stored result on every validation, including each keystroke
            // when live validation is on.
            if (_passwordIsValidated != null)
                _passwordIsValidated(_passwordValidated);
        }

        private ValidationHandler _passwordIsValidated = null;
        public event ValidationHandler PasswordIsValidated
        {
            add { _passwordIsValidated += value; }
            remove { _passwordIsValidated -= value; }
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            // Makes PasswordValidated report false until ValidatePasswords runs again.
            _passwordValidated = false;
        }

        private bool ValidateNewAdminPassword()
        {
            string newPass = string.Empty;
            string verifyPass = string.Empty;

            // In any mode other than these two, both strings stay empty, so the check fails on the
            // mismatch-free empty-password messages.
            if (_passwordMode == PasswordMode.SetAdminPassword)
            {
                newPass = _textBox1.Text;
                verifyPass = _textBox2.Text;
                if (!_validateWhileTyping)
                {
                    _textBox1.Clear();
                    _textBox2.Clear();
                }
            }
            else if (_passwordMode == PasswordMode.ChangePassword)
            {
                newPass = _textBox2.Text;
                verifyPass = _textBox3.Text;
                if (!_validateWhileTyping)
                {
                    _textBox2.Clear();
                    _textBox3.Clear();
                }
            }

            string errMsg = string.Empty;
            // Every later failing check overwrites errMsg, so the last one wins; for example new
            // "abc" and verify "" ends on the mismatch message.
            if (string.IsNullOrEmpty(newPass))
                errMsg = "Admin password can not be empty";
            if (string.IsNullOrEmpty(verifyPass))
                errMsg = "Verify password can not be empty.";
            if (newPass.Contains(" ")) 
                errMsg = "Password can not contain a space.";

            
            if (newPass != verifyPass)
                errMsg = "Either the Verify password field has been left blank or the New and the Verify passwords do not match.";
            
            if (string.IsNullOrEmpty(errMsg))
            {
                _newAdminPassword = newPass;
                _errLabel.Text = string.Empty;
                return true;
            }
            else
            {
                if (!_validateWhileTyping)
                    MessageBox.Show(errMsg);
                else
                    _errLabel.Text = errMsg;

                return false;
            }
        }

        private bool ValidateOriginalPassword()
        {
            string password = _textBox1.Text;

            if (!_validateWhileTyping)
                _textBox1.Clear();

            string errMsg = string.Empty;
            // When access control is off, the password is not checked, the error label is left
            // unchanged, and the result is true.
            if (CheckPoint.IsAccessControlEnabled())
            {
                if (string.IsNullOrEmpty(password))
                    errMsg = "Please enter the original Admin Password";
                else if (!CheckPoint.CheckAgainstAdminPassword(password))
                    errMsg = "Incorrect admin password. Access denied.";

                if (!string.IsNullOrEmpty(errMsg))
                {
                    if (!_validateWhileTyping)
                        MessageBox.Show(errMsg);
                    else
                        _errLabel.Text = errMsg;

                    return false;
                }

                _errLabel.Text = string.Empty;
            }
            return true;
        }

        public bool PasswordValidated
        {
            get { return _passwordValidated; }
        }

        public string NewAdminPassword
        {
            get { return _newAdminPassword; }
            // Writes boxes 1 and 2, which are the new and verify fields only in SetAdminPassword
            // mode; an empty value clears them without validating and leaves the stored password
            // unchanged.
            set 
            {
                if (!string.IsNullOrEmpty(value))
                {
                    _textBox1.Text = value;
                    _textBox2.Text = value;
                    // With TextChanged hooks attached, each of the two assignments above has
                    // already triggered a validation as well.
                    ValidatePasswords();
                }
                else
                {
                    _textBox1.Clear();
                    _textBox2.Clear();
                }
            }
        }

        public void ClearTextFields()
        {
            _textBox1.Clear();
            _textBox2.Clear();
            _textBox3.Clear();
        }

        /// <summary>
        /// Changes clearing and message display at once, but the TextChanged hooks only on the next
        /// Init call.
        /// </summary>
        public bool ValidateWhileTyping
        {
            set 
            {
                _validateWhileTyping = value;
            }
        }

        /// <summary>
        /// Fills the verification field of the current mode; in the other modes the value is
        /// ignored.
        /// </summary>
        public string VerifyPassword
        {
            set
            {
                if (_passwordMode == PasswordMode.ChangePassword)
                    _textBox3.Text = value;
                else if (_passwordMode == PasswordMode.SetAdminPassword)
                    _textBox2.Text = value;
            }
        }
    }
}
