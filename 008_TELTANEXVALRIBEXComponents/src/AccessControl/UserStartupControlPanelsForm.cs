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
    public class UserStartupControlPanelsForm : UserControl
    {
        private const string NO_PANEL = "(none)";

        private ISimpleApplication _iSimpleApp;
        private CustomPanelModel _panelModel;
        private Label label9;
        private ComboBox _userList;
        private ComboBox _panelList;
        private CheckBox _homeIsStartupPanel;
        private Button _applyButton;

        public UserStartupControlPanelsForm(ISimpleApplication iApp, CustomPanelModel panelModel)
        {
            InitializeComponent();
            _iSimpleApp = iApp;
            _panelModel = panelModel;
            _panelList.Items.Add(NO_PANEL);
            foreach (FormId panelId in _panelModel.PanelIds)
            {
                _panelList.Items.Add(_panelModel.GetCustomPanelName(panelId));
            }
            foreach (SAUser user in CheckPoint.CurrentSession.UserList)
            {
                if (CheckPoint.IsCurrentUserAdmin() || user == CheckPoint.CurrentSession.CurrentUser)
                {
                    _userList.Items.Add(user.UserName);
                }
            }
            if (_userList.Items.Count > 0)
            {
                _userList.SelectedIndex = 0;
            }
        }

        private SAUser SelectedUser
        {
            get { return CheckPoint.CurrentSession.FindUser((string)_userList.SelectedItem); }
        }

        private void _userList_SelectedIndexChanged(object sender, EventArgs e)
        {
            SAUser user = SelectedUser;
            string panelName = NO_PANEL;
            if (user.StartupPanel.Length > 0)
            {
                panelName = _panelModel.GetCustomPanelName(FormId.FromString(user.StartupPanel));
            }
            _panelList.SelectedItem = _panelList.Items.Contains(panelName) ? panelName : NO_PANEL;
            _homeIsStartupPanel.Checked = user.IsStartUpPanelHome;
            _applyButton.Enabled = false;
        }

        private void Setting_Changed(object sender, EventArgs e)
        {
            _applyButton.Enabled = _userList.SelectedItem != null;
        }

        private void _applyButton_Click(object sender, EventArgs e)
        {
            SAUser user = SelectedUser;
            user.StartupPanel = (_panelList.SelectedIndex > 0) ? _panelModel.PanelIds[_panelList.SelectedIndex - 1].ToString() : "";
            user.IsStartUpPanelHome = _homeIsStartupPanel.Checked;
            if (_iSimpleApp != null)
            {
                _iSimpleApp.IsDirty = true;
            }
            _applyButton.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.label9 = new System.Windows.Forms.Label();
            this._userList = new System.Windows.Forms.ComboBox();
            this._panelList = new System.Windows.Forms.ComboBox();
            this._homeIsStartupPanel = new System.Windows.Forms.CheckBox();
            this._applyButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(12, 10);
            this.label9.Text = "Users: Startup Custom Panel";
            this._userList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._userList.Location = new System.Drawing.Point(36, 44);
            this._userList.Name = "_userList";
            this._userList.Size = new System.Drawing.Size(248, 21);
            this._userList.SelectedIndexChanged += new System.EventHandler(this._userList_SelectedIndexChanged);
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
            this._applyButton.BackColor = System.Drawing.Color.FromArgb(112, 112, 112);
            this._applyButton.Enabled = false;
            this._applyButton.Location = new System.Drawing.Point(36, 150);
            this._applyButton.Name = "_applyButton";
            this._applyButton.Size = new System.Drawing.Size(88, 23);
            this._applyButton.Text = "Apply";
            this._applyButton.UseVisualStyleBackColor = false;
            this._applyButton.Click += new System.EventHandler(this._applyButton_Click);
            this.BackColor = System.Drawing.Color.FromArgb(83, 83, 83);
            this.Controls.Add(this.label9);
            this.Controls.Add(this._userList);
            this.Controls.Add(this._panelList);
            this.Controls.Add(this._homeIsStartupPanel);
            this.Controls.Add(this._applyButton);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "UserStartupControlPanelsForm";
            this.Size = new System.Drawing.Size(534, 484);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
