/*
 * Shows a user's startup custom panel in a drop-down list, together with whether "home" goes to
 * that panel. Item 0 is NO_PANEL and item i is the panel PanelIds[i - 1], so the list order must
 * stay the same as PanelIds. A user stores the panel as an id string, with an empty string meaning
 * none. ListsUser limits the users on offer.
 */
using System;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    /// <summary>
    /// Page "Startup Custom Panel": the custom panel a user starts on, and whether "home" goes to
    /// it. The administrator sets it for every user, any other user for himself.
    /// </summary>
    public class UserStartupControlPanelsForm : UserPage
    {
        private const string NO_PANEL = "(none)";

        private CustomPanelModel _panelModel;
        private ComboBox _panelList;
        private CheckBox _homeIsStartupPanel;

        public UserStartupControlPanelsForm(ISimpleApplication iApp, CustomPanelModel panelModel)
            : base("Users: Startup Custom Panel", iApp)
        {
            InitializeComponent();
            _panelModel = panelModel;
            _panelList.Items.Add(NO_PANEL);
            foreach (FormId panelId in _panelModel.PanelIds)
            {
                _panelList.Items.Add(_panelModel.GetCustomPanelName(panelId));
            }
            FillUsers();
        }

        /// <summary>
        /// An administrator sees every user, and anyone else only the current session's user.
        /// </summary>
        protected override bool ListsUser(SAUser user)
        {
            return CheckPoint.IsCurrentUserAdmin() || user == CheckPoint.CurrentSession.CurrentUser;
        }

        protected override void ShowUser(SAUser user)
        {
            string panelName = NO_PANEL;
            // An empty StartupPanel means no panel, and it skips the id lookup.
            if (user.StartupPanel.Length > 0)
            {
                panelName = _panelModel.GetCustomPanelName(FormId.FromString(user.StartupPanel));
            }
            // A name that is not in the list, for example that of a panel no longer in PanelIds,
            // falls back to "(none)".
            _panelList.SelectedItem = _panelList.Items.Contains(panelName) ? panelName : NO_PANEL;
            _homeIsStartupPanel.Checked = user.IsStartUpPanelHome;
        }

        protected override void ApplyToUser(SAUser user)
        {
            // Index 2 stores PanelIds[1]; index 0 ("(none)") or -1 (nothing selected) stores an
            // empty string.
            user.StartupPanel = (_panelList.SelectedIndex > 0) ? _panelModel.PanelIds[_panelList.SelectedIndex - 1].ToString() : "";
            user.IsStartUpPanelHome = _homeIsStartupPanel.Checked;
        }

        private void InitializeComponent()
        {
            this._panelList = new System.Windows.Forms.ComboBox();
            this._homeIsStartupPanel = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            this._panelList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._panelList.Location = new System.Drawing.Point(36, 80);
            this._panelList.Name = "_panelList";
            this._panelList.Size = new System.Drawing.Size(248, 21);
            this._panelList.SelectedIndexChanged += new System.EventHandler(this.Setting_Changed);
            this._homeIsStartupPanel.AutoSize = true;
            this._homeIsStartupPanel.Location = new System.Drawing.Point(36, 114);
            this._homeIsStartupPanel.Name = "_homeIsStartupPanel";
            this._homeIsStartupPanel.Text = "Home goes to the startup panel";
            this._homeIsStartupPanel.CheckedChanged += new System.EventHandler(this.Setting_Changed);
            this.Controls.Add(this._panelList);
            this.Controls.Add(this._homeIsStartupPanel);
            this.Name = "UserStartupControlPanelsForm";
            this.ResumeLayout(false);
        }
    }
}
