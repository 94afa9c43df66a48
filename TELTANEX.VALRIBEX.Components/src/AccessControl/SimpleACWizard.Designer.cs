namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    partial class SimpleACWizard
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleACWizard));
            this.teltaNexBackground1 = new TELTANEX.VALRIBEX.Utils.TeltaNexBackground();
            this._simpleWizard = new Gui.Wizard.Wizard();
            this._summaryPage = new Gui.Wizard.WizardPage();
            this._summaryPageLabelPanel = new System.Windows.Forms.Panel();
            this._summaryPageLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._usersToCreate = new System.Windows.Forms.ListBox();
            this._deviceGroupBox = new System.Windows.Forms.GroupBox();
            this._devicesToAC = new System.Windows.Forms.ListBox();
            this._summaryHeader = new Gui.Wizard.Header();
            this._detailedParameterConfigPage = new Gui.Wizard.WizardPage();
            this.detailedParamHeader = new Gui.Wizard.Header();
            this._userDeviceFuncPage = new Gui.Wizard.WizardPage();
            this._deviceFunctionHeader = new Gui.Wizard.Header();
            this._basic5userConfigPage = new Gui.Wizard.WizardPage();
            this._basic5ConfigHeader = new Gui.Wizard.Header();
            this._ModeAdminPasswordPage = new Gui.Wizard.WizardPage();
            this._adminHeader = new Gui.Wizard.Header();
            this._deviceFunctionsControl = new ManageDeviceFunctionsControl();
            this._namePasswordEntryControl1 = new NamePasswordEntryControl();
            this.acModePasswordControl1 = new ACModePasswordControl();
            this.manageDeviceAdvancedControl1 = new ManageDeviceAdvancedControl();
            this.teltaNexBackground1.SuspendLayout();
            this._simpleWizard.SuspendLayout();
            this._summaryPage.SuspendLayout();
            this._summaryPageLabelPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this._deviceGroupBox.SuspendLayout();
            this._detailedParameterConfigPage.SuspendLayout();
            this._userDeviceFuncPage.SuspendLayout();
            this._basic5userConfigPage.SuspendLayout();
            this._ModeAdminPasswordPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // teltaNexBackground1
            // 
            this.teltaNexBackground1.Controls.Add(this._simpleWizard);
            this.teltaNexBackground1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teltaNexBackground1.Location = new System.Drawing.Point(0, 0);
            this.teltaNexBackground1.Name = "teltaNexBackground1";
            this.teltaNexBackground1.Size = new System.Drawing.Size(692, 595);
            this.teltaNexBackground1.TabIndex = 0;
            // 
            // _simpleWizard
            // 
            this._simpleWizard.BackColor = System.Drawing.Color.Transparent;
            this._simpleWizard.Controls.Add(this._basic5userConfigPage);
            this._simpleWizard.Controls.Add(this._userDeviceFuncPage);
            this._simpleWizard.Controls.Add(this._detailedParameterConfigPage);
            this._simpleWizard.Controls.Add(this._summaryPage);
            this._simpleWizard.Controls.Add(this._ModeAdminPasswordPage);
            this._simpleWizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this._simpleWizard.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._simpleWizard.Location = new System.Drawing.Point(0, 0);
            this._simpleWizard.Name = "_simpleWizard";
            this._simpleWizard.Pages.AddRange(new Gui.Wizard.WizardPage[] {
            this._ModeAdminPasswordPage,
            this._basic5userConfigPage,
            this._userDeviceFuncPage,
            this._detailedParameterConfigPage,
            this._summaryPage});
            this._simpleWizard.Size = new System.Drawing.Size(692, 595);
            this._simpleWizard.TabIndex = 0;
            // 
            // _summaryPage
            // 
            this._summaryPage.Controls.Add(this._summaryPageLabelPanel);
            this._summaryPage.Controls.Add(this.groupBox1);
            this._summaryPage.Controls.Add(this._deviceGroupBox);
            this._summaryPage.Controls.Add(this._summaryHeader);
            this._summaryPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryPage.IsFinishPage = true;
            this._summaryPage.Location = new System.Drawing.Point(0, 0);
            this._summaryPage.Name = "_summaryPage";
            this._summaryPage.Size = new System.Drawing.Size(692, 547);
            this._summaryPage.TabIndex = 5;
            this._summaryPage.CloseFromNext += new Gui.Wizard.PageEventHandler(this._summaryPage_CloseFromNext);
            this._summaryPage.ShowFromNext += new System.EventHandler(this._summaryPage_ShowFromNext);
            // 
            // _summaryPageLabelPanel
            // 
            this._summaryPageLabelPanel.Controls.Add(this._summaryPageLabel);
            this._summaryPageLabelPanel.Location = new System.Drawing.Point(12, 66);
            this._summaryPageLabelPanel.Name = "_summaryPageLabelPanel";
            this._summaryPageLabelPanel.Size = new System.Drawing.Size(668, 70);
            this._summaryPageLabelPanel.TabIndex = 11;
            // 
            // _summaryPageLabel
            // 
            this._summaryPageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryPageLabel.Location = new System.Drawing.Point(0, 0);
            this._summaryPageLabel.Name = "_summaryPageLabel";
            this._summaryPageLabel.Size = new System.Drawing.Size(668, 70);
            this._summaryPageLabel.TabIndex = 0;
            this._summaryPageLabel.Text = "label1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._usersToCreate);
            this.groupBox1.Location = new System.Drawing.Point(9, 368);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(326, 179);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Users to be created";
            // 
            // _usersToCreate
            // 
            this._usersToCreate.Dock = System.Windows.Forms.DockStyle.Fill;
            this._usersToCreate.FormattingEnabled = true;
            this._usersToCreate.Location = new System.Drawing.Point(3, 17);
            this._usersToCreate.Name = "_usersToCreate";
            this._usersToCreate.Size = new System.Drawing.Size(320, 147);
            this._usersToCreate.TabIndex = 8;
            // 
            // _deviceGroupBox
            // 
            this._deviceGroupBox.Controls.Add(this._devicesToAC);
            this._deviceGroupBox.Location = new System.Drawing.Point(12, 140);
            this._deviceGroupBox.Name = "_deviceGroupBox";
            this._deviceGroupBox.Size = new System.Drawing.Size(320, 222);
            this._deviceGroupBox.TabIndex = 9;
            this._deviceGroupBox.TabStop = false;
            this._deviceGroupBox.Text = "Devices To be Access Controlled";
            // 
            // _devicesToAC
            // 
            this._devicesToAC.Dock = System.Windows.Forms.DockStyle.Fill;
            this._devicesToAC.FormattingEnabled = true;
            this._devicesToAC.Location = new System.Drawing.Point(3, 17);
            this._devicesToAC.Name = "_devicesToAC";
            this._devicesToAC.Size = new System.Drawing.Size(314, 199);
            this._devicesToAC.TabIndex = 7;
            // 
            // _summaryHeader
            // 
            this._summaryHeader.BackColor = System.Drawing.Color.Transparent;
            this._summaryHeader.CausesValidation = false;
            this._summaryHeader.Description = "System Architect access control will be configured in the manner described below.";
            this._summaryHeader.Image = ((System.Drawing.Image)(resources.GetObject("_summaryHeader.Image")));
            this._summaryHeader.Location = new System.Drawing.Point(1, 1);
            this._summaryHeader.Name = "_summaryHeader";
            this._summaryHeader.Size = new System.Drawing.Size(748, 59);
            this._summaryHeader.TabIndex = 5;
            this._summaryHeader.Title = "Access Contol Configuration Summary";
            // 
            // _detailedParameterConfigPage
            // 
            this._detailedParameterConfigPage.Controls.Add(this.manageDeviceAdvancedControl1);
            this._detailedParameterConfigPage.Controls.Add(this.detailedParamHeader);
            this._detailedParameterConfigPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailedParameterConfigPage.IsFinishPage = false;
            this._detailedParameterConfigPage.Location = new System.Drawing.Point(0, 0);
            this._detailedParameterConfigPage.Name = "_detailedParameterConfigPage";
            this._detailedParameterConfigPage.Size = new System.Drawing.Size(692, 547);
            this._detailedParameterConfigPage.TabIndex = 4;
            this._detailedParameterConfigPage.CloseFromNext += new Gui.Wizard.PageEventHandler(this._detailedParameterConfigPage_CloseFromNext);
            this._detailedParameterConfigPage.ShowFromBack += new System.EventHandler(this._detailedParameterConfigPage_ShowFromBack);
            this._detailedParameterConfigPage.ShowFromNext += new System.EventHandler(this._detailedParameterConfigPage_ShowFromNext);
            // 
            // detailedParamHeader
            // 
            this.detailedParamHeader.BackColor = System.Drawing.Color.Transparent;
            this.detailedParamHeader.CausesValidation = false;
            this.detailedParamHeader.Description = "For each user and device please select the parameter rights that each user should have.";
            this.detailedParamHeader.Image = ((System.Drawing.Image)(resources.GetObject("detailedParamHeader.Image")));
            this.detailedParamHeader.Location = new System.Drawing.Point(1, 1);
            this.detailedParamHeader.Name = "detailedParamHeader";
            this.detailedParamHeader.Size = new System.Drawing.Size(754, 59);
            this.detailedParamHeader.TabIndex = 6;
            this.detailedParamHeader.Title = "Detailed Parameter Configuration";
            // 
            // _userDeviceFuncPage
            // 
            this._userDeviceFuncPage.Controls.Add(this._deviceFunctionsControl);
            this._userDeviceFuncPage.Controls.Add(this._deviceFunctionHeader);
            this._userDeviceFuncPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._userDeviceFuncPage.IsFinishPage = false;
            this._userDeviceFuncPage.Location = new System.Drawing.Point(0, 0);
            this._userDeviceFuncPage.Name = "_userDeviceFuncPage";
            this._userDeviceFuncPage.Size = new System.Drawing.Size(692, 547);
            this._userDeviceFuncPage.TabIndex = 6;
            this._userDeviceFuncPage.CloseFromNext += new Gui.Wizard.PageEventHandler(this._userDeviceFuncPage_CloseFromNext);
            this._userDeviceFuncPage.ShowFromBack += new System.EventHandler(this._userDeviceFuncPage_ShowFromBack);
            this._userDeviceFuncPage.ShowFromNext += new System.EventHandler(this._userDeviceFuncPage_ShowFromNext);
            // 
            // _deviceFunctionHeader
            // 
            this._deviceFunctionHeader.BackColor = System.Drawing.Color.Transparent;
            this._deviceFunctionHeader.CausesValidation = false;
            this._deviceFunctionHeader.Description = "For each user and device select the device functions the users should have. ";
            this._deviceFunctionHeader.Image = ((System.Drawing.Image)(resources.GetObject("_deviceFunctionHeader.Image")));
            this._deviceFunctionHeader.Location = new System.Drawing.Point(1, 1);
            this._deviceFunctionHeader.Name = "_deviceFunctionHeader";
            this._deviceFunctionHeader.Size = new System.Drawing.Size(747, 59);
            this._deviceFunctionHeader.TabIndex = 5;
            this._deviceFunctionHeader.Title = "Device Function Configuration";
            // 
            // _basic5userConfigPage
            // 
            this._basic5userConfigPage.Controls.Add(this._namePasswordEntryControl1);
            this._basic5userConfigPage.Controls.Add(this._basic5ConfigHeader);
            this._basic5userConfigPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._basic5userConfigPage.IsFinishPage = false;
            this._basic5userConfigPage.Location = new System.Drawing.Point(0, 0);
            this._basic5userConfigPage.Name = "_basic5userConfigPage";
            this._basic5userConfigPage.Size = new System.Drawing.Size(692, 547);
            this._basic5userConfigPage.TabIndex = 1;
            this._basic5userConfigPage.CloseFromNext += new Gui.Wizard.PageEventHandler(this._basic5userConfigPage_CloseFromNext);
            this._basic5userConfigPage.ShowFromBack += new System.EventHandler(this._basic5userConfigPage_ShowFromBack);
            this._basic5userConfigPage.ShowFromNext += new System.EventHandler(this._basic5userConfigPage_ShowFromNext);
            // 
            // _basic5ConfigHeader
            // 
            this._basic5ConfigHeader.BackColor = System.Drawing.Color.Transparent;
            this._basic5ConfigHeader.CausesValidation = false;
            this._basic5ConfigHeader.Description = "Please enter the name and password for each user.";
            this._basic5ConfigHeader.Image = ((System.Drawing.Image)(resources.GetObject("_basic5ConfigHeader.Image")));
            this._basic5ConfigHeader.Location = new System.Drawing.Point(0, 2);
            this._basic5ConfigHeader.Name = "_basic5ConfigHeader";
            this._basic5ConfigHeader.Size = new System.Drawing.Size(747, 59);
            this._basic5ConfigHeader.TabIndex = 4;
            this._basic5ConfigHeader.Title = "User Configuration";
            // 
            // _ModeAdminPasswordPage
            // 
            this._ModeAdminPasswordPage.Controls.Add(this.acModePasswordControl1);
            this._ModeAdminPasswordPage.Controls.Add(this._adminHeader);
            this._ModeAdminPasswordPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ModeAdminPasswordPage.IsFinishPage = false;
            this._ModeAdminPasswordPage.Location = new System.Drawing.Point(0, 0);
            this._ModeAdminPasswordPage.Name = "_ModeAdminPasswordPage";
            this._ModeAdminPasswordPage.Size = new System.Drawing.Size(692, 547);
            this._ModeAdminPasswordPage.TabIndex = 2;
            this._ModeAdminPasswordPage.CloseFromNext += new Gui.Wizard.PageEventHandler(this._modeAdminPasswordPage_CloseFromNext);
            this._ModeAdminPasswordPage.ShowFromBack += new System.EventHandler(this._modeAdminPasswordPage_ShowFromBack);
            // 
            // _adminHeader
            // 
            this._adminHeader.BackColor = System.Drawing.Color.Transparent;
            this._adminHeader.CausesValidation = false;
            this._adminHeader.Description = "Please select an access control mode and enter an admin password.";
            this._adminHeader.Image = ((System.Drawing.Image)(resources.GetObject("_adminHeader.Image")));
            this._adminHeader.Location = new System.Drawing.Point(0, 2);
            this._adminHeader.Name = "_adminHeader";
            this._adminHeader.Size = new System.Drawing.Size(752, 59);
            this._adminHeader.TabIndex = 3;
            this._adminHeader.Title = "Access control mode and admin password ";
            // 
            // _deviceFunctionsControl
            // 
            this._deviceFunctionsControl.ConfigSession = null;
            this._deviceFunctionsControl.ISimpleApp = null;
            this._deviceFunctionsControl.Location = new System.Drawing.Point(83, 66);
            this._deviceFunctionsControl.Name = "_deviceFunctionsControl";
            this._deviceFunctionsControl.NodestoManage = null;
            this._deviceFunctionsControl.SavingRoleInformation = false;
            this._deviceFunctionsControl.SimpleACWizard = false;
            this._deviceFunctionsControl.Size = new System.Drawing.Size(512, 464);
            this._deviceFunctionsControl.TabIndex = 7;
            // 
            // _namePasswordEntryControl1
            // 
            this._namePasswordEntryControl1.Location = new System.Drawing.Point(128, 101);
            this._namePasswordEntryControl1.Name = "_namePasswordEntryControl1";
            this._namePasswordEntryControl1.Role1Name = "";
            this._namePasswordEntryControl1.Role1Password = "";
            this._namePasswordEntryControl1.Role2Name = "";
            this._namePasswordEntryControl1.Role2Password = "";
            this._namePasswordEntryControl1.Role3Name = "";
            this._namePasswordEntryControl1.Role3Password = "";
            this._namePasswordEntryControl1.Role4Name = "";
            this._namePasswordEntryControl1.Role4Password = "";
            this._namePasswordEntryControl1.RoleLabel = "";
            this._namePasswordEntryControl1.Size = new System.Drawing.Size(436, 404);
            this._namePasswordEntryControl1.TabIndex = 5;
            this._namePasswordEntryControl1.NamesPasswordsValidated += new ValidationHandler(this._namePasswordEntryControl1_Validated);
            // 
            // acModePasswordControl1
            // 
            this.acModePasswordControl1.AccessControlMode = default(TELTANEX.VALRIBEX.AccessControl.acConfigMode);
            this.acModePasswordControl1.AdminPassword = "";
            this.acModePasswordControl1.Location = new System.Drawing.Point(72, 135);
            this.acModePasswordControl1.Name = "acModePasswordControl1";
            this.acModePasswordControl1.Size = new System.Drawing.Size(549, 277);
            this.acModePasswordControl1.TabIndex = 4;
            // 
            // manageDeviceAdvancedControl1
            // 
            this.manageDeviceAdvancedControl1.BackColor = System.Drawing.Color.Transparent;
            this.manageDeviceAdvancedControl1.ISimpleApp = null;
            this.manageDeviceAdvancedControl1.Location = new System.Drawing.Point(71, 60);
            this.manageDeviceAdvancedControl1.Name = "manageDeviceAdvancedControl1";
            this.manageDeviceAdvancedControl1.SimpleACWizard = false;
            this.manageDeviceAdvancedControl1.Size = new System.Drawing.Size(551, 489);
            this.manageDeviceAdvancedControl1.TabIndex = 7;
            // 
            // SimpleACWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 595);
            this.Controls.Add(this.teltaNexBackground1);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SimpleACWizard";
            this.Text = "Access Control Configuration";
            this.teltaNexBackground1.ResumeLayout(false);
            this._simpleWizard.ResumeLayout(false);
            this._summaryPage.ResumeLayout(false);
            this._summaryPageLabelPanel.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this._deviceGroupBox.ResumeLayout(false);
            this._detailedParameterConfigPage.ResumeLayout(false);
            this._userDeviceFuncPage.ResumeLayout(false);
            this._basic5userConfigPage.ResumeLayout(false);
            this._ModeAdminPasswordPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Gui.Wizard.Wizard _simpleWizard;
        private TELTANEX.VALRIBEX.Utils.TeltaNexBackground teltaNexBackground1;
        private Gui.Wizard.WizardPage _ModeAdminPasswordPage;
        private Gui.Wizard.WizardPage _summaryPage;
        private Gui.Wizard.WizardPage _detailedParameterConfigPage;
        private Gui.Wizard.WizardPage _basic5userConfigPage;
        private Gui.Wizard.Header _adminHeader;
        private Gui.Wizard.Header _basic5ConfigHeader;
        private NamePasswordEntryControl _namePasswordEntryControl1;
        private Gui.Wizard.WizardPage _userDeviceFuncPage;
        private Gui.Wizard.Header _deviceFunctionHeader;
        private Gui.Wizard.Header _summaryHeader;
        private Gui.Wizard.Header detailedParamHeader;
        private ManageDeviceFunctionsControl _deviceFunctionsControl;
        private ManageDeviceAdvancedControl manageDeviceAdvancedControl1;
        private System.Windows.Forms.ListBox _devicesToAC;
        private System.Windows.Forms.ListBox _usersToCreate;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox _deviceGroupBox;
        private System.Windows.Forms.Panel _summaryPageLabelPanel;
        private System.Windows.Forms.Label _summaryPageLabel;
        private ACModePasswordControl acModePasswordControl1;
    }
}
