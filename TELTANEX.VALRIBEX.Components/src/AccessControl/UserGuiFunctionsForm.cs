/*
 * Lists every GuiFunctionIndexes value, in enum order, as a check box. The items are the enum
 * values themselves, so ShowUser and ApplyToUser cast item i back to the enum when they ask or set
 * the user's right to it.
 */
using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Application Functions": which functions of the program a user may use; Apply gives
    /// the ticked ones to the user.
    /// </summary>
    public class UserGuiFunctionsForm : UserPage
    {
        private CheckedListBox _functions;

        public UserGuiFunctionsForm(ISimpleApplication iApp)
            : base("Users: Application Functions", iApp)
        {
            InitializeComponent();
            foreach (GuiFunctionIndexes function in Enum.GetValues(typeof(GuiFunctionIndexes)))
            {
                _functions.Items.Add(function);
            }
            FillUsers();
        }

        protected override void ShowUser(SAUser user)
        {
            for (int i = 0; i < _functions.Items.Count; i++)
            {
                // SetItemChecked raises ItemCheck, so showing a user also runs Setting_Changed.
                _functions.SetItemChecked(i, user.IsAllowedGuiFunction((GuiFunctionIndexes)_functions.Items[i]));
            }
        }

        protected override void ApplyToUser(SAUser user)
        {
            for (int i = 0; i < _functions.Items.Count; i++)
            {
                // Every function is written, unticked ones too, so Apply can take rights away as
                // well as give them.
                user.SetGuiFunction((GuiFunctionIndexes)_functions.Items[i], _functions.GetItemChecked(i));
            }
        }

        private void InitializeComponent()
        {
            this._functions = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            this._functions.CheckOnClick = true;
            this._functions.Location = new System.Drawing.Point(36, 76);
            this._functions.Name = "_functions";
            this._functions.Size = new System.Drawing.Size(300, 200);
            this._functions.ItemCheck += delegate { Setting_Changed(this, EventArgs.Empty); };
            this.Controls.Add(this._functions);
            this.Name = "UserGuiFunctionsForm";
            this.ResumeLayout(false);
        }
    }
}
