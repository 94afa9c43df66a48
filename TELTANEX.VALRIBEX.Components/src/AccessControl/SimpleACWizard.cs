/*
 * Drives a five-page access-control wizard whose pages (mode and admin password, user names and
 * passwords, device functions, detailed parameters, summary) run in the order the designer adds
 * them, with each CloseFromNext and CloseFromBack handler setting e.Page to skip pages that the
 * chosen mode does not use. The constructor builds a private SASession, either copied from the
 * live session or empty, and passes it to the device-function and advanced controls so that all
 * pages edit the same data. SelectedDevices must be set before the user pages are shown, because
 * every later page reads _selectedDevices directly. Nothing reaches the live access-control state
 * until Finish is pressed on the summary page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Gui.Wizard;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    public partial class SimpleACWizard : Form
    {
        #region Private Members

        /// <summary>
        /// True while the admin password already stored by AccessControlManager is to be reused. A
        /// newly validated password entry clears it.
        /// </summary>
        bool _useOldAccessControlAdminPassword;
        List<Node> _selectedDevices;
        /// <summary>
        /// Holds either the stored admin hash converted to a string or the password typed on the
        /// first page.
        /// </summary>
        string _adminPassword;
        /// <summary>
        /// Working copy of the session that every page edits; it is handed to
        /// AccessControlManager.ApplySession only on Finish.
        /// </summary>
        SASession _wizardSession;
        /// <summary>
        /// Group privilege map shared by reference with the advanced control and passed to
        /// ApplySession on Finish.
        /// </summary>
        Dictionary<ulong, uint> _groupPrivleges;
        bool _fromRightClick = false;

        #endregion


        #region Construction
        public SimpleACWizard()
        {
            InitializeComponent();

            if (CheckPoint.IsAccessControlEnabled())
            {
                // At this point the field has not been assigned yet, so a copy of the current
                // session is always built here.
                if (null == _wizardSession) _wizardSession = new SASession(AccessControlManager.CurrentSession);

                if (CheckPoint.IsAccessControlEnabled())
                {
                    ImportExport.ReplacePassword passwords = AccessControlManager.GetUserPasswords();

                    // A stored admin hash that is not empty means a password already exists, so
                    // the wizard reuses it until the user validates a new one.
                    if (!MD5HashPassword.IsEmpty(passwords.admin))
                    {
                        _adminPassword = StringHelper.ByteArrayToString(passwords.admin);
                        _useOldAccessControlAdminPassword = true;
                    }
                    _wizardSession.CurrentMode = CheckPoint.CurrentSession.CurrentMode;
                }

                InitSessionAndControls();
            }
            else
            {
                // With access control off, the wizard starts from an empty password and a fresh
                // session.
                _adminPassword = String.Empty;
                _wizardSession = new SASession();
            }

            // Both configuration controls get the same session object, so role edits made on one
            // page are seen on the next.
            _deviceFunctionsControl.SavingRoleInformation = true;
            _deviceFunctionsControl.ConfigSession = _wizardSession;
            manageDeviceAdvancedControl1.ConfigSession = _wizardSession;
            _groupPrivleges = new Dictionary<ulong, uint>();
            // The advanced control writes into this same dictionary instance, and
            // _detailedParameterConfigPage_CloseFromNext reads it back.
            manageDeviceAdvancedControl1.SharedStateVariableData = _groupPrivleges;

            acModePasswordControl1.PasswordIsValidated += new ValidationHandler(acModePasswordControl1_PasswordIsValidated);
            this.Shown += new EventHandler(SimpleACWizard_Shown);
        }

        void InitSessionAndControls()
        {
            acModePasswordControl1.AccessControlMode = _wizardSession.CurrentMode;
        }

        /// <summary>
        /// The stored password stops being reused only when access control is already enabled and
        /// the new entry is valid; in every case, Next follows the validation result.
        /// </summary>
        void acModePasswordControl1_PasswordIsValidated(bool isValidated)
        {
            if (CheckPoint.IsAccessControlEnabled() && isValidated)
                _useOldAccessControlAdminPassword = false;
            _simpleWizard.NextEnabled = isValidated;
        }
        #endregion

        #region Properties

        public acConfigMode ConfigType
        {
            // Reads and writes the working session, not the live one, so nothing changes until
            // Finish.
            get { return _wizardSession.CurrentMode; }
            set { _wizardSession.CurrentMode = value; }
        }

        public bool FromRightClick
        {
            get { return _fromRightClick; }
            set
            {
                _fromRightClick = value;
            }
        }
        /// <summary>
        /// The getter returns null until the setter has run.
        /// </summary>
        public List<Node> SelectedDevices
        {
            get { return _selectedDevices; }
            set
            {
                // The setter copies the given nodes into a new list, so later changes to the
                // caller's list do not reach the wizard. A null or empty value leaves an empty
                // list.
                _selectedDevices = new List<Node>();
                if (null != value && value.Count > 0)
                {
                    _selectedDevices.AddRange(value);

                    foreach (Node node in _selectedDevices)
                    {
                        // When access control is on, each device's existing roles are collected
                        // into the session; otherwise they are collected and cleared so the wizard
                        // starts from blank roles.
                        if (CheckPoint.IsAccessControlEnabled())
                            AccessControlManager.CollectDeviceRolesForSession(_wizardSession, node);
                        else
                            AccessControlManager.CollectAndClearDeviceRolesForSession(_wizardSession, node);
                    }
                }
            }
        }
        #endregion

        void SimpleACWizard_Shown(object sender, EventArgs e)
        {
            // When the live mode is already BASICPROTECT and the wizard was opened from a
            // right-click, it jumps straight to the device function page, past the mode and user
            // pages.
            if ((CheckPoint.CurrentSession.CurrentMode == acConfigMode.BASICPROTECT) &&
                _fromRightClick)
                _simpleWizard.NextTo(_userDeviceFuncPage);
            LoadAdminPasswordModePage();
        }

        /// <summary>
        /// Re-syncs the mode selector from the session. Next is allowed either when the password
        /// entry validates or when access control is already on, in which case the stored password
        /// can be reused.
        /// </summary>
        void LoadAdminPasswordModePage()
        {
            InitSessionAndControls();
            _simpleWizard.NextEnabled = acModePasswordControl1.PasswordValidated || CheckPoint.IsAccessControlEnabled();
        }

        #region EventHandlers

        void _modeAdminPasswordPage_CloseFromNext(object sender, PageEventArgs e)
        {
            _wizardSession.CurrentMode = acModePasswordControl1.AccessControlMode;
            // The entered password is taken unless the stored password is being reused.
            if (!_useOldAccessControlAdminPassword)
            {
                 _adminPassword = acModePasswordControl1.AdminPassword;
            }
            // BASICPROTECT continues to the user page. LOCKFRONTPANEL, NONE and
            // PASSWORDALLBUTCLIENTAUTH jump directly to the summary. Any other mode keeps the user
            // on this page.
            switch (_wizardSession.CurrentMode)
            {
                case acConfigMode.BASICPROTECT:
                    e.Page = _basic5userConfigPage;
                    break;
                case acConfigMode.LOCKFRONTPANEL:
                case acConfigMode.NONE:
                case acConfigMode.PASSWORDALLBUTCLIENTAUTH:
                    e.Page = _summaryPage;
                    break;
                default:
                    e.Page = _ModeAdminPasswordPage;
                    break;
            }
        }

        void _modeAdminPasswordPage_ShowFromBack(object sender, EventArgs e)
        {
            LoadAdminPasswordModePage();
        }

        void LoadBasic5UserPage()
        {
            // Only the first selected device supplies the names and passwords shown. The
            // dictionary indexer requires all four role levels to be present for that device's
            // address.
            if (_selectedDevices.Count > 0)
            {
                Dictionary<AccessControlInfo.RoleIndex, DeviceRole> originalRoleDictionary = _wizardSession.GetDictionaryOfDeviceRoles(_selectedDevices[0].Address);
                _namePasswordEntryControl1.Role1Name = originalRoleDictionary[AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1].RoleName;
                MD5HashPassword password = originalRoleDictionary[AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1].RolePassword;
                // An empty hash is shown as an empty field; otherwise the stored hash bytes are
                // shown in their string form.
                _namePasswordEntryControl1.Role1Password = password.IsEmpty() ? String.Empty : StringHelper.ByteArrayToString(password.PasswordHash);
                _namePasswordEntryControl1.Role2Name = originalRoleDictionary[AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2].RoleName;
                password = originalRoleDictionary[AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2].RolePassword;
                _namePasswordEntryControl1.Role2Password = password.IsEmpty() ? String.Empty : StringHelper.ByteArrayToString(password.PasswordHash);
                _namePasswordEntryControl1.Role3Name = originalRoleDictionary[AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3].RoleName;
                password = originalRoleDictionary[AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3].RolePassword;
                _namePasswordEntryControl1.Role3Password = password.IsEmpty() ? String.Empty : StringHelper.ByteArrayToString(password.PasswordHash);
                _namePasswordEntryControl1.Role4Name = originalRoleDictionary[AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_4].RoleName;
                password = originalRoleDictionary[AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_4].RolePassword;
                _namePasswordEntryControl1.Role4Password = password.IsEmpty() ? String.Empty : StringHelper.ByteArrayToString(password.PasswordHash);
                _namePasswordEntryControl1.RoleLabel = "User";
            }

        }

        void _namePasswordEntryControl1_Validated(bool isValidated)
        {
            _simpleWizard.NextEnabled = isValidated;
        }

        void SetDeviceRoleNameAndPassword(DeviceRole devRole, string roleName, string rolePassword)
        {
            devRole.RoleName = roleName;
            devRole.RolePassword = new MD5HashPassword(rolePassword);
        }

        /// <summary>
        /// The entry is validated right after loading, so the Next button reflects the prefilled
        /// values.
        /// </summary>
        void _basic5userConfigPage_ShowFromNext(object sender, EventArgs e)
        {
            LoadBasic5UserPage();
            _namePasswordEntryControl1.ValidateInputData();
        }

        void _basic5userConfigPage_ShowFromBack(object sender, EventArgs e)
        {
            LoadBasic5UserPage();
            _namePasswordEntryControl1.ValidateInputData();
        }

        void _basic5userConfigPage_CloseFromNext(object sender, PageEventArgs e)
        {
            // The four entries become a template whose slots map to ROLE_INDEX_LEVEL_1 through
            // ROLE_INDEX_LEVEL_4, and the template is then applied to every selected device in the
            // session.
            UserRoleTuple[] roleList = new UserRoleTuple[4];

            roleList[0] = new UserRoleTuple(_namePasswordEntryControl1.Role1Name, _namePasswordEntryControl1.Role1Password, AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_1);
            roleList[1] = new UserRoleTuple(_namePasswordEntryControl1.Role2Name, _namePasswordEntryControl1.Role2Password, AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_2);
            roleList[2] = new UserRoleTuple(_namePasswordEntryControl1.Role3Name, _namePasswordEntryControl1.Role3Password, AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_3);
            roleList[3] = new UserRoleTuple(_namePasswordEntryControl1.Role4Name, _namePasswordEntryControl1.Role4Password, AccessControlInfo.RoleIndex.ROLE_INDEX_LEVEL_4);

            _wizardSession.userRoleTemplate = roleList;
            foreach (Node node in _selectedDevices)
            {
                AccessControlManager.ConfigureSessionUserRolesFromTemplate(node, _wizardSession);
            }
            e.Page = _userDeviceFuncPage;
        }

        void LoadDeviceFunctionConfig()
        {
            _deviceFunctionsControl.NodestoManage = _selectedDevices;
            // Tells the control it is running inside this wizard, so it can act on the shared
            // session.
            _deviceFunctionsControl.SimpleACWizard = true;
        }

        void _userDeviceFuncPage_ShowFromNext(object sender, EventArgs e)
        {
            LoadDeviceFunctionConfig();
            // Next is forced on only when the page is entered forward. Entering from the back
            // leaves the button in its current state.
            _simpleWizard.NextEnabled = true;
        }

        void _userDeviceFuncPage_ShowFromBack(object sender, EventArgs e)
        {
            LoadDeviceFunctionConfig();
        }

        void _userDeviceFuncPage_CloseFromNext(object sender, PageEventArgs e)
        {
            e.Page = _detailedParameterConfigPage;
        }

        void LoadDetailedParameterConfigPage()
        {
            // The control is re-initialized on every visit using the same shared dictionary, so
            // choices made on an earlier visit carry over.
            manageDeviceAdvancedControl1.InitializeControl(_selectedDevices, _groupPrivleges);
        }

        void _detailedParameterConfigPage_ShowFromNext(object sender, EventArgs e)
        {
            LoadDetailedParameterConfigPage();
            _simpleWizard.NextEnabled = true;
        }

        void _detailedParameterConfigPage_ShowFromBack(object sender, EventArgs e)
        {
            LoadDetailedParameterConfigPage();
        }

        void _detailedParameterConfigPage_CloseFromNext(object sender, PageEventArgs e)
        {
            // Picks up whatever dictionary the control now holds; that dictionary is the one
            // passed to ApplySession on Finish.
            _groupPrivleges = manageDeviceAdvancedControl1.SharedStateVariableData;
            e.Page = _summaryPage;
        }

        void LoadSummaryPage()
        {
            // Both lists are cleared first, because this method runs again each time the page is
            // entered from Next.
            _devicesToAC.Items.Clear();
            _usersToCreate.Items.Clear();
            foreach (Node node in _selectedDevices)
            {
                _devicesToAC.Items.Add(
                    string.Format("{0}  {1} [{2}]", node.Name, node.ClassName, node.Address));
            }
            _summaryPage.CloseFromBack += new PageEventHandler(_summaryPage_CloseFromBack);
            StringBuilder summary = new StringBuilder();
            // LOCKFRONTPANEL has no case here, so in that mode the summary label is left empty.
            switch (_wizardSession.CurrentMode)
            {
                case acConfigMode.PASSWORDALLBUTCLIENTAUTH:
                    AccessControlManager.GetUserPasswords();

                    summary.AppendFormat("You have chosen to access control this venue and lock the front panels of the devices listed below.");
                    break;

                case acConfigMode.BASICPROTECT:
                    // get the user names: 
                    {
                        summary.AppendFormat("You have chosen to access control this venue with a basic 5 user configuration. The passwords on the devices listed below will be configured with the admin password you chose. The users listed will be created and given the rights that you have prescribed.");
                        // Adds a blank-line break before and after the Finish notice; only the
                        // first format argument is used.
                        summary.AppendFormat("{0}Once you click the 'Finish' button this configuration will be applied.{0}", Environment.NewLine, Environment.NewLine);
                        foreach (SAUser user in _wizardSession.UserList)
                        {
                            // Only named users other than "guest" are listed. When no users
                            // remain, the list box is disabled.
                            if (user.UserName != "guest" && !String.IsNullOrEmpty(user.UserName)) _usersToCreate.Items.Add(user.UserName);
                        }

                        if (_usersToCreate.Items.Count == 0)
                            _usersToCreate.Enabled = false;
                    }
                    break;
                case acConfigMode.NONE:
                    summary.AppendFormat("You have chosen to remove access control from this venue. This will clear ALL device passwords.");
                    break;
            }
            _summaryPageLabel.Text = summary.ToString();
        }

        void _summaryPage_ShowFromNext(object sender, EventArgs e)
        {
            LoadSummaryPage();
        }

        void _summaryPage_CloseFromBack(object sender, PageEventArgs e)
        {
            // Back mirrors the forward routing: the three modes that skip straight to the summary
            // return to the mode page, and BASICPROTECT returns to the detailed parameter page.
            switch (_wizardSession.CurrentMode)
            {

                case acConfigMode.LOCKFRONTPANEL:
                case acConfigMode.NONE:
                case acConfigMode.PASSWORDALLBUTCLIENTAUTH:
                    e.Page = _ModeAdminPasswordPage;
                    break;
                case acConfigMode.BASICPROTECT:
                    e.Page = _detailedParameterConfigPage;
                    break;
                default:
                    break;
            }
        }

        void _summaryPage_CloseFromNext(object sender, PageEventArgs e)
        {
            // This is the first point where the live session is changed; every earlier page edited
            // only the working copy.
            AccessControlManager.CurrentSession.CurrentMode = _wizardSession.CurrentMode;

            MD5HashPassword adminPassword;
            // A reused password is read again from AccessControlManager and wrapped as a hash.
            // Otherwise the entered string is turned into an MD5HashPassword, and its hash is what
            // ApplySession receives.
            if (_useOldAccessControlAdminPassword)
            {
                ImportExport.ReplacePassword passwords = AccessControlManager.GetUserPasswords();
                adminPassword = new MD5HashPassword(passwords.admin);
            }
            else
            {
                adminPassword = new MD5HashPassword(_adminPassword);
            }
            AccessControlManager.ApplySession(_wizardSession, adminPassword.PasswordHash, _groupPrivleges);
        }
        #endregion
    }
}
