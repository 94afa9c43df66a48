/*
 * User control with four rows of name and password boxes. Every keystroke in any box runs
 * ValidateInputData, which writes the first problem found to the red error label. It then raises
 * NamesPasswordsValidated with the result, so a listener sees the state after each change.
 * RoleLabel sets the caption word of all four rows.
 */
using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Names and passwords of the four users of the basic set-up, one per permission set. They
    /// pass when every name is given and unique and no password is empty or holds a space.
    /// </summary>
    public class NamePasswordEntryControl : UserControl
    {
        private Label[] _labels = new Label[4];
        private TextBox[] _names = new TextBox[4];
        private TextBox[] _passwords = new TextBox[4];
        private Label _errLabel;
        private string _roleLabel = string.Empty;

        public event ValidationHandler NamesPasswordsValidated;

        public NamePasswordEntryControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The role properties map numbers 1 to 4 onto array indexes 0 to 3.
        /// </summary>
        public string Role1Name { get { return _names[0].Text; } set { _names[0].Text = value; } }
        public string Role2Name { get { return _names[1].Text; } set { _names[1].Text = value; } }
        public string Role3Name { get { return _names[2].Text; } set { _names[2].Text = value; } }
        public string Role4Name { get { return _names[3].Text; } set { _names[3].Text = value; } }
        public string Role1Password { get { return _passwords[0].Text; } set { _passwords[0].Text = value; } }
        public string Role2Password { get { return _passwords[1].Text; } set { _passwords[1].Text = value; } }
        public string Role3Password { get { return _passwords[2].Text; } set { _passwords[2].Text = value; } }
        public string Role4Password { get { return _passwords[3].Text; } set { _passwords[3].Text = value; } }

        /// <summary>
        /// The word before each row's number ("User" gives "User 1" to "User 4").
        /// </summary>
        public string RoleLabel
        {
            get { return _roleLabel; }
            set
            {
                // Null becomes empty, and Trim then drops the leading space, so an empty label
                // gives the captions "1" to "4" that InitializeComponent also sets.
                _roleLabel = (value != null) ? value : string.Empty;
                for (int i = 0; i < 4; i++)
                {
                    _labels[i].Text = string.Format("{0} {1}", _roleLabel, i + 1).Trim();
                }
            }
        }

        /// <summary>
        /// Checks the entries, shows what is wrong, and tells NamesPasswordsValidated.
        /// </summary>
        public bool ValidateInputData()
        {
            string errMsg = string.Empty;
            // Rows are checked top to bottom and the loop stops at the first message, so only one
            // problem is shown at a time.
            for (int i = 0; i < 4 && errMsg.Length == 0; i++)
            {
                if (string.IsNullOrEmpty(_names[i].Text))
                    errMsg = string.Format("Enter a name for {0}.", _labels[i].Text);
                else if (string.IsNullOrEmpty(_passwords[i].Text))
                    errMsg = string.Format("Enter a password for {0}.", _names[i].Text);
                else if (_passwords[i].Text.Contains(" "))
                    errMsg = "Password can not contain a space.";
                // A row's name is compared with earlier rows only after its own fields pass,
                // ignoring case: "Ann" in row 1 and "ann" in row 3 gives "The name ann is given
                // twice."
                for (int j = 0; j < i && errMsg.Length == 0; j++)
                {
                    if (string.Compare(_names[i].Text, _names[j].Text, true) == 0)
                        errMsg = string.Format("The name {0} is given twice.", _names[i].Text);
                }
            }
            _errLabel.Text = errMsg;
            bool valid = errMsg.Length == 0;
            // The event fires on every check, passing false as well as true.
            if (NamesPasswordsValidated != null)
            {
                NamesPasswordsValidated(valid);
            }
            return valid;
        }

        private void Entry_TextChanged(object sender, EventArgs e)
        {
            ValidateInputData();
        }

        /// <summary>
        /// Rows start at y 32 and step 30, and tab indexes i*2 and i*2+1 put each row's name before
        /// its password.
        /// </summary>
        private void InitializeComponent()
        {
            Label nameHeader = new System.Windows.Forms.Label();
            Label passwordHeader = new System.Windows.Forms.Label();
            this._errLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            nameHeader.Location = new System.Drawing.Point(100, 8);
            nameHeader.Text = "Name";
            passwordHeader.Location = new System.Drawing.Point(260, 8);
            passwordHeader.Text = "Password";
            this.Controls.Add(nameHeader);
            this.Controls.Add(passwordHeader);
            for (int i = 0; i < 4; i++)
            {
                int y = 32 + i * 30;
                this._labels[i] = new System.Windows.Forms.Label();
                this._labels[i].Location = new System.Drawing.Point(16, y + 3);
                this._labels[i].Size = new System.Drawing.Size(80, 13);
                this._labels[i].Text = string.Format("{0}", i + 1);
                this._names[i] = new System.Windows.Forms.TextBox();
                this._names[i].Location = new System.Drawing.Point(100, y);
                this._names[i].Name = string.Format("_role{0}Name", i + 1);
                this._names[i].Size = new System.Drawing.Size(150, 20);
                this._names[i].TabIndex = i * 2;
                this._names[i].TextChanged += new System.EventHandler(this.Entry_TextChanged);
                this._passwords[i] = new System.Windows.Forms.TextBox();
                this._passwords[i].Location = new System.Drawing.Point(260, y);
                this._passwords[i].Name = string.Format("_role{0}Password", i + 1);
                this._passwords[i].Size = new System.Drawing.Size(150, 20);
                this._passwords[i].TabIndex = i * 2 + 1;
                this._passwords[i].UseSystemPasswordChar = true;
                this._passwords[i].TextChanged += new System.EventHandler(this.Entry_TextChanged);
                this.Controls.Add(this._labels[i]);
                this.Controls.Add(this._names[i]);
                this.Controls.Add(this._passwords[i]);
            }
            // 
            // _errLabel
            // 
            this._errLabel.ForeColor = System.Drawing.Color.Red;
            this._errLabel.Location = new System.Drawing.Point(16, 156);
            this._errLabel.Name = "_errLabel";
            this._errLabel.Size = new System.Drawing.Size(400, 30);
            this.Controls.Add(this._errLabel);
            // 
            // NamePasswordEntryControl
            // 
            this.Name = "NamePasswordEntryControl";
            this.Size = new System.Drawing.Size(440, 200);
            this.ResumeLayout(false);
        }
    }
}
