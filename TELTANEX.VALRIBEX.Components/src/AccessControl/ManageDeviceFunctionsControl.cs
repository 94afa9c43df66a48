/*
 * Lets a user view and edit, one device at a time, which functions each of four role sets may use,
 * and disable whole sets, working on an SASession held by this control. InitializeData fills the
 * device combo box with the address and name of eligible nodes. Choosing an entry rebuilds the
 * role grid and the four disable checkboxes from the session's roles for that address. Checkbox
 * changes write the Enabled flag straight into the session's role objects, and grid change
 * notifications enable the Apply button. Apply copies the session into
 * AccessControlManager.CurrentSession and pushes the shown device's four roles to the node
 * collection, unless simple wizard mode is on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using static TELTANEX.VALRIBEX.AccessControl.AccessControlInfo;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    public class ManageDeviceFunctionsControl : UserControl
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboDeviceList;
        /// <summary>
        /// Used only to mark the application dirty when Apply is clicked. It is cleared on Dispose.
        /// </summary>
        private ISimpleApplication _ISimpleApp = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox cbDisableRole1;
        private System.Windows.Forms.CheckBox cbDisableRole2;
        private System.Windows.Forms.CheckBox cbDisableRole3;
        private System.Windows.Forms.CheckBox cbDisableRole4;

        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.CheckBox _applyFunctionsToAll;
        private bool _savingRoleInformation = false;
        private SimpleRoleGrid _devFunctionGrid;
        private List<Node> _nodesToManage;
        /// <summary>
        /// Address of the device shown in the grid, set by ConfigureDevFuncGrid and read by Apply
        /// and the disable checkboxes. It stays 0 until a device with an address of 1 or more has
        /// been shown.
        /// </summary>
        private ushort _currentDevice;
        /// <summary>
        /// The working session that the grid and checkboxes edit. The constructor creates an empty
        /// one, and the ConfigSession property can replace it.
        /// </summary>
        private TELTANEX.VALRIBEX.AccessControl.SASession _configSession;

        private System.Windows.Forms.Button applyButton;

        /// <summary>
        /// Set through SimpleACWizard. When it is true, Apply only marks the application dirty and
        /// disables itself, without copying the session or pushing roles.
        /// </summary>
        private bool _simpleWizardMode = false;

        public ManageDeviceFunctionsControl()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            _applyFunctionsToAll.Visible = false;
            if (DeskTopCollection.Instance != null)
            {
                // The preference is read only when DeskTopCollection.Instance exists. It only
                // presets the checkbox, which the line above has already hidden.
                _applyFunctionsToAll.Checked = ((Preferences)DeskTopCollection.Instance["Preferences"]).ApplyToAllDevices;
            }
            // Must be created before InitializeData, which collects device roles into this session
            // when it falls back to the whole node collection.
            _configSession = new TELTANEX.VALRIBEX.AccessControl.SASession();
            this.InitializeData();
        }

        #region Construction and Disposal

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _ISimpleApp = null;
            }
            base.Dispose(disposing);
        }
        #endregion Destruction

        public bool SavingRoleInformation
        {
            get
            {
                return _savingRoleInformation;
            }
            set
            {
                _savingRoleInformation = value;
            }
        }

        /// <summary>
        /// Replacing the session does not rebuild the grid. The new session is first used by the
        /// next device selection, checkbox change or Apply.
        /// </summary>
        public TELTANEX.VALRIBEX.AccessControl.SASession ConfigSession
        {
            get { return _configSession; }
            set
            {
                _configSession = value;
            }
        }

        public ISimpleApplication ISimpleApp
        {
            set
            {
                _ISimpleApp = value;
            }
            get
            {
                return _ISimpleApp;
            }
        }

        /// <summary>
        /// Setting true hides the Apply button and the title label and switches Apply into wizard
        /// mode. The apply-to-all checkbox is hidden in either case.
        /// </summary>
        public bool SimpleACWizard
        {
            set
            {
                bool visible = !value;
                applyButton.Visible = visible;
                label9.Visible = visible;
                _applyFunctionsToAll.Visible = false;
                _simpleWizardMode = value;
            }
            get
            {
                return false;
            }
        }

        #region Managed NodeAccess
        /// <summary>
        /// A null value is ignored. Otherwise the nodes are copied into a new list, and the combo
        /// box and grid are rebuilt. An empty list makes InitializeData fall back to all nodes.
        /// </summary>
        public List<Node> NodestoManage
        {
            get { return _nodesToManage; }
            set
            {
                if (value != null)
                {
                    _nodesToManage = new List<Node>();
                    _nodesToManage.AddRange(value);
                    InitializeData();
                }
            }
        }

        private void InitializeData()
        {
            // With no nodes to manage, the whole node collection is used and each non-PCM node's
            // roles are gathered into the session. Without a NodeCollectionManager instance the
            // method returns and leaves the combo box untouched.
            if (_nodesToManage == null || _nodesToManage.Count == 0)
            {
                /// default to be the entire nodecollection list
                if (NodeCollectionManager.Instance != null)
                {
                    // This list still includes PCM nodes. They get no roles collected here and are
                    // filtered out of the combo box below.
                    _nodesToManage = NodeCollectionManager.Instance.RootNodeCollection.AllNodesList;
                    foreach (Node n in _nodesToManage)
                    {
                        if (!TeltaNexCommon.IsPCMDevice(n.ClassName))
                        {
                            AccessControlManager.CollectDeviceRolesForSession(_configSession, n);
                        }
                    }
                }
                else
                {
                    return;
                }
            }


            comboDeviceList.Items.Clear();
            comboDeviceList.Enabled = true;

            foreach (Node n in _nodesToManage)
            {
                // A node is listed only if it has a node manager, is not busy, is not locked and
                // is not a PCM device.
                if (n != null && n.NodeManager != null && !n.Busy && !NodeCollectionManager.Instance.IsDeviceLocked(n.Address) && !TeltaNexCommon.IsPCMDevice(n.ClassName))   // exclude PCM PRO devices
                {
                    // A node is also listed only when the current user's authenticated role index
                    // for its address equals 255.
                    if (((int)AccessControlManager.CurrentSession.CurrentUser.GetAuthenticatedRoleIndex(n.Address)) == 255)
                    {
                        // Entries have the form "address name", for example "12 Pump".
                        // StringToAddress later reads the address back from the first
                        // space-separated token.
                        comboDeviceList.Items.Add(String.Format("{0} {1}", n.Address.ToString(), n.Name));
                    }
                }
            }

            if (comboDeviceList.Items.Count > 0)
            {
                // The first entry is selected, and the grid is built for it explicitly.
                comboDeviceList.Text = comboDeviceList.Items[0].ToString();
                comboDeviceList.Focus();

                ConfigureDevFuncGrid(StringToAddress(comboDeviceList.Text));
            }
            else
            {
                // With no eligible device, the combo box and all four checkboxes are disabled, and
                // the grid keeps whatever it held before.
                comboDeviceList.Enabled = false;
                cbDisableRole1.Enabled = false;
                cbDisableRole2.Enabled = false;
                cbDisableRole3.Enabled = false;
                cbDisableRole4.Enabled = false;
            }
        }

        /// <summary>
        /// Returns the leading number of the text, so "12 Pump" gives 12. It returns 0 when the
        /// first token is not a valid ushort, for example empty text or "70000 X", and
        /// ConfigureDevFuncGrid ignores 0.
        /// </summary>
        private ushort StringToAddress(String inputStr)
        {
            String[] parseStr = inputStr.Split(' ');
            ushort addr = 0;
            if (ushort.TryParse(parseStr[0], out addr))
            {
                return addr;
            }
            return 0;
        }

        #endregion


        /// <summary>
        /// Falls back to "Set n" when the role has no name. For example, (null, 3) gives "Set 3",
        /// and ("Operators", 3) gives "Operators".
        /// </summary>
        private string getRoleName(string name, uint roleNumber)
        {
            string defaultName = String.Format("Set {0}", roleNumber);

            if (!String.IsNullOrEmpty(name))
            {
                return name;
            }
            return defaultName;
        }


        #region DevFunctionControls

        /// <summary>
        /// Address 0, which is what StringToAddress returns on failure, is ignored and leaves the
        /// current device and grid unchanged.
        /// </summary>
        private void ConfigureDevFuncGrid(ushort address)
        {
            if (address < 1)
            {
                return;
            }

            _currentDevice = address;
            List<TELTANEX.VALRIBEX.AccessControl.DeviceRole> devRoleList = _configSession.GetDeviceRolesForDevice(address);

            _devFunctionGrid.DeviceRoleInfoChanged += new PropertyChangedEventHandler(_devFunctionGrid_DeviceRoleInfoChanged);

            // A device with no roles in the session gets an empty grid, default checkbox and column
            // texts and disabled checkboxes.
            if (devRoleList.Count > 0)
            {
                cbDisableRole1.Enabled = cbDisableRole2.Enabled = cbDisableRole3.Enabled = cbDisableRole4.Enabled = true;
                _devFunctionGrid.DeviceFunctions = ConvertRolesToDeviceFunctions(devRoleList);
                // Runs after the grid is filled. A change to a checkbox's Checked state raises
                // DisableRoleCheckBox_CheckedChanged, which writes the same Enabled value back to
                // the session and sets the matching column of the new grid.
                SetRoleNamesFromDevice(devRoleList);
            }
            else
            {
                _devFunctionGrid.DeviceFunctions = new List<DeviceFunction>();
                cbDisableRole1.Enabled = cbDisableRole2.Enabled = cbDisableRole3.Enabled = cbDisableRole4.Enabled = false;
                cbDisableRole1.Text = String.Format("Disable {0}", getRoleName(null, 1));
                _devFunctionGrid.SetRoleDescription(1, getRoleName(null, 1));
                cbDisableRole2.Text = String.Format("Disable {0}", getRoleName(null, 2));
                _devFunctionGrid.SetRoleDescription(2, getRoleName(null, 2));
                cbDisableRole3.Text = String.Format("Disable {0}", getRoleName(null, 3));
                _devFunctionGrid.SetRoleDescription(3, getRoleName(null, 3));
                cbDisableRole4.Text = String.Format("Disable {0}", getRoleName(null, 4));
                _devFunctionGrid.SetRoleDescription(4, getRoleName(null, 4));
            }
        }

        /// <summary>
        /// Each role's index selects which checkbox and grid column it drives, and roles with any
        /// other index are skipped. A checkbox is checked when its role is not enabled. A checkbox
        /// with no matching role keeps its previous checked state.
        /// </summary>
        private void SetRoleNamesFromDevice(List<TELTANEX.VALRIBEX.AccessControl.DeviceRole> deviceRoles)
        {
            foreach (TELTANEX.VALRIBEX.AccessControl.DeviceRole dr in deviceRoles)
            {
                switch (dr.Index)
                {
                    case RoleIndex.ROLE_INDEX_LEVEL_1:
                        {
                            cbDisableRole1.Checked = !dr.Enabled;
                            cbDisableRole1.Text = String.Format("Disable {0}", getRoleName(dr.RoleName, 1));
                            _devFunctionGrid.SetRoleDescription(1, getRoleName(dr.RoleName, 1));
                        } break;
                    case RoleIndex.ROLE_INDEX_LEVEL_4:
                        {
                            cbDisableRole4.Checked = !dr.Enabled;
                            cbDisableRole4.Text = String.Format("Disable {0}", getRoleName(dr.RoleName, 4));
                            _devFunctionGrid.SetRoleDescription(4, getRoleName(dr.RoleName, 4));
                        } break;
                    case RoleIndex.ROLE_INDEX_LEVEL_3:
                        {
                            cbDisableRole3.Checked = !dr.Enabled;
                            cbDisableRole3.Text = String.Format("Disable {0}", getRoleName(dr.RoleName, 3));
                            _devFunctionGrid.SetRoleDescription(3, getRoleName(dr.RoleName, 3));
                        } break;
                    case RoleIndex.ROLE_INDEX_LEVEL_2:
                        {
                            cbDisableRole2.Checked = !dr.Enabled;
                            cbDisableRole2.Text = String.Format("Disable {0}", getRoleName(dr.RoleName, 2));
                            _devFunctionGrid.SetRoleDescription(2, getRoleName(dr.RoleName, 2));
                        } break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds seven grid rows, one per permission in this fixed order. Each row is given the
        /// full role list of the device.
        /// </summary>
        public static List<DeviceFunction> ConvertRolesToDeviceFunctions(List<TELTANEX.VALRIBEX.AccessControl.DeviceRole> deviceRoles)
        {
            List<DeviceFunction> deviceFunctions = new List<DeviceFunction> {new DeviceFunction (TELTANEX.VALRIBEX.AccessControl.eNmPermissions.NmPermissionStatusRead,deviceRoles), 
                                                                             new DeviceFunction (TELTANEX.VALRIBEX.AccessControl.eNmPermissions.NmPermissionSyncRead,deviceRoles), 
                                                                             new DeviceFunction (TELTANEX.VALRIBEX.AccessControl.eNmPermissions.NmPermissionAnalogWrite,deviceRoles), 
                                                                             new DeviceFunction (TELTANEX.VALRIBEX.AccessControl.eNmPermissions.NmPermissionSyncWrite,deviceRoles),
                                                                             new DeviceFunction (TELTANEX.VALRIBEX.AccessControl.eNmPermissions.NmPermissionAuthentication,deviceRoles),                                                                
                                                                             new DeviceFunction (TELTANEX.VALRIBEX.AccessControl.eNmPermissions.NmPermissionFlashProg,deviceRoles),
                                                                             new DeviceFunction (TELTANEX.VALRIBEX.AccessControl.eNmPermissions.NmPermissionCalibration,deviceRoles)
                                                                            };

            return deviceFunctions;
        }
        #endregion

        #region Control events

        /// <summary>
        /// Switching device disables Apply. Enabled flags already written to the session by the
        /// checkboxes stay there.
        /// </summary>
        private void cbNode_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            ConfigureDevFuncGrid(StringToAddress(comboDeviceList.Text));
            applyButton.Enabled = false;
        }

        private void clickApply(System.Object sender, System.EventArgs e)
        {
            if (_ISimpleApp != null)
            {
                // The application is marked dirty even in wizard mode.
                _ISimpleApp.IsDirty = true;
            }

            /// this class is overloaded, if the simplewizardmode is on (or the simplewizard is active), then the current session
            /// not the access control manager is holding the session, so secondary logic needed.
            if (!_simpleWizardMode)
            {
                // The session is copied into CurrentSession first, so SetACDeviceFunctions reads
                // the edited roles from there.
                AccessControlManager.CurrentSession.SetDeviceRoleFromSession(_configSession);
                // Only the device currently shown is passed to SetACDeviceFunctions.
                SetACDeviceFunctions(_currentDevice, AccessControlManager.CurrentSession);
            }
            applyButton.Enabled = false;
        }

        /// <summary>
        /// Looks up the four roles of the node in the given session, levels 1 to 4 in that order,
        /// wraps each in a new DeviceRole, and hands the list to the node collection. Nothing
        /// happens when no node has that address.
        /// </summary>
        private void SetACDeviceFunctions(ushort node2Change, TELTANEX.VALRIBEX.AccessControl.SASession dataSession)
        {
            Node n = NodeCollectionManager.Instance.GetNodeByAddress(node2Change);
            if (n != null)
            {
                TELTANEX.VALRIBEX.AccessControl.DeviceRole role1 = new TELTANEX.VALRIBEX.AccessControl.DeviceRole(dataSession.GetDeviceRoleByDeviceAndRole(node2Change, RoleIndex.ROLE_INDEX_LEVEL_1));
                TELTANEX.VALRIBEX.AccessControl.DeviceRole role2 = new TELTANEX.VALRIBEX.AccessControl.DeviceRole(dataSession.GetDeviceRoleByDeviceAndRole(node2Change, RoleIndex.ROLE_INDEX_LEVEL_2));
                TELTANEX.VALRIBEX.AccessControl.DeviceRole role3 = new TELTANEX.VALRIBEX.AccessControl.DeviceRole(dataSession.GetDeviceRoleByDeviceAndRole(node2Change, RoleIndex.ROLE_INDEX_LEVEL_3));
                TELTANEX.VALRIBEX.AccessControl.DeviceRole role4 = new TELTANEX.VALRIBEX.AccessControl.DeviceRole(dataSession.GetDeviceRoleByDeviceAndRole(node2Change, RoleIndex.ROLE_INDEX_LEVEL_4));

                List<TELTANEX.VALRIBEX.AccessControl.DeviceRole> tempRoleList = new List<TELTANEX.VALRIBEX.AccessControl.DeviceRole>();
                tempRoleList.Add(role1);
                tempRoleList.Add(role2);
                tempRoleList.Add(role3);
                tempRoleList.Add(role4);

                // Retries every 100 ms, up to ten times, while the node collection refuses the
                // change; the calling UI thread is blocked meanwhile, so a device that refuses for
                // good (one without a node manager) is given up on.
                for (int tries = 0; tries < 10 && !NodeCollectionManager.Instance.ChangeNodeRoleInformation(node2Change, tempRoleList); tries++)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private void DisableRoleCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                // The sender is identified by its TabIndex, 58 to 61 as set in
                // InitializeComponent, so changing those tab indexes breaks this mapping. Each
                // checkbox updates its level's Enabled flag in the session and its grid column.
                switch (cb.TabIndex)
                {
                    case 58:
                        SetDeviceRoleEnabled(RoleIndex.ROLE_INDEX_LEVEL_1, !cbDisableRole1.Checked);
                        _devFunctionGrid.ColumnEnabled(1, !cbDisableRole1.Checked);
                        break;
                    case 59:
                        SetDeviceRoleEnabled(RoleIndex.ROLE_INDEX_LEVEL_2, !cbDisableRole2.Checked);
                        _devFunctionGrid.ColumnEnabled(2, !cbDisableRole2.Checked);
                        break;
                    case 60:
                        SetDeviceRoleEnabled(RoleIndex.ROLE_INDEX_LEVEL_3, !cbDisableRole3.Checked);
                        _devFunctionGrid.ColumnEnabled(3, !cbDisableRole3.Checked);
                        break;
                    case 61:
                        SetDeviceRoleEnabled(RoleIndex.ROLE_INDEX_LEVEL_4, !cbDisableRole4.Checked);
                        _devFunctionGrid.ColumnEnabled(4, !cbDisableRole4.Checked);
                        break;
                }
            }

        }

        /// <summary>
        /// This forces a DevRoleInformation setting, caution should be used here, because we are manipulating the configuration session
        /// </summary>
        private void SetDeviceRoleEnabled(TELTANEX.VALRIBEX.AccessControl.AccessControlInfo.RoleIndex roleIndex, bool enabled)
        {
            // Nothing is changed when the session has no roles, or a null dictionary, for the
            // current device.
            Dictionary<RoleIndex, TELTANEX.VALRIBEX.AccessControl.DeviceRole> devRoles = _configSession.GetDictionaryOfDeviceRoles(_currentDevice);
            if (devRoles != null && devRoles.Count > 0)
            {
                // An index that is missing from the dictionary makes the indexer throw. The null
                // check only skips a key that maps to null.
                if (devRoles[roleIndex] != null)
                {
                    devRoles[roleIndex].Enabled = enabled;
                }
            }
        }

        private void _applyFunctionsToAll_CheckedChanged(object sender, EventArgs e)
        {
            // The device list is locked while apply-to-all is checked.
            if (_applyFunctionsToAll.Checked)
            {
                comboDeviceList.Enabled = false;
            }
            else
            {
                comboDeviceList.Enabled = true;
            }
        }

        void _devFunctionGrid_DeviceRoleInfoChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these property names from the grid enable Apply. Any other notification is
            // ignored.
            switch (e.PropertyName)
            {
                case "Role enable changed":
                case "Role1Enabled":
                case "Role2Enabled":
                case "Role3Enabled":
                case "Role4Enabled":
                case "Roles":
                    {
                        applyButton.Enabled = true;
                    } break;
                default:
                    break;
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.comboDeviceList = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.applyButton = new System.Windows.Forms.Button();
            this.cbDisableRole1 = new System.Windows.Forms.CheckBox();
            this.cbDisableRole2 = new System.Windows.Forms.CheckBox();
            this.cbDisableRole3 = new System.Windows.Forms.CheckBox();
            this.cbDisableRole4 = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this._applyFunctionsToAll = new System.Windows.Forms.CheckBox();
            this._devFunctionGrid = new TELTANEX.VALRIBEX.Components.AccessControl.SimpleRoleGrid();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(36, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Device";
            // 
            // comboDeviceList
            // 
            this.comboDeviceList.BackColor = System.Drawing.Color.WhiteSmoke;
            this.comboDeviceList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDeviceList.Location = new System.Drawing.Point(86, 20);
            this.comboDeviceList.Name = "comboDeviceList";
            this.comboDeviceList.Size = new System.Drawing.Size(248, 21);
            this.comboDeviceList.TabIndex = 5;
            this.comboDeviceList.SelectedIndexChanged += new System.EventHandler(this.cbNode_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.applyButton);
            this.panel1.Location = new System.Drawing.Point(14, 437);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(497, 34);
            this.panel1.TabIndex = 57;
            // 
            // applyButton
            // 
            this.applyButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(112)))), ((int)(((byte)(112)))));
            this.applyButton.Enabled = false;
            this.applyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.applyButton.Location = new System.Drawing.Point(201, 3);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(88, 23);
            this.applyButton.TabIndex = 56;
            this.applyButton.Text = "Apply";
            this.applyButton.UseVisualStyleBackColor = false;
            this.applyButton.Click += new System.EventHandler(this.clickApply);
            // 
            // cbDisableRole1
            // 
            this.cbDisableRole1.AutoSize = true;
            this.cbDisableRole1.BackColor = System.Drawing.Color.Transparent;
            this.cbDisableRole1.Location = new System.Drawing.Point(24, 337);
            this.cbDisableRole1.Name = "cbDisableRole1";
            this.cbDisableRole1.Size = new System.Drawing.Size(89, 17);
            this.cbDisableRole1.TabIndex = 58;
            this.cbDisableRole1.Text = "Disable Set 1";
            this.cbDisableRole1.UseVisualStyleBackColor = false;
            this.cbDisableRole1.CheckedChanged += new System.EventHandler(this.DisableRoleCheckBox_CheckedChanged);
            // 
            // cbDisableRole2
            // 
            this.cbDisableRole2.AutoSize = true;
            this.cbDisableRole2.BackColor = System.Drawing.Color.Transparent;
            this.cbDisableRole2.Location = new System.Drawing.Point(24, 360);
            this.cbDisableRole2.Name = "cbDisableRole2";
            this.cbDisableRole2.Size = new System.Drawing.Size(89, 17);
            this.cbDisableRole2.TabIndex = 59;
            this.cbDisableRole2.Text = "Disable Set 2";
            this.cbDisableRole2.UseVisualStyleBackColor = false;
            this.cbDisableRole2.CheckedChanged += new System.EventHandler(this.DisableRoleCheckBox_CheckedChanged);
            // 
            // cbDisableRole3
            // 
            this.cbDisableRole3.AutoSize = true;
            this.cbDisableRole3.BackColor = System.Drawing.Color.Transparent;
            this.cbDisableRole3.Location = new System.Drawing.Point(24, 383);
            this.cbDisableRole3.Name = "cbDisableRole3";
            this.cbDisableRole3.Size = new System.Drawing.Size(89, 17);
            this.cbDisableRole3.TabIndex = 60;
            this.cbDisableRole3.Text = "Disable Set 3";
            this.cbDisableRole3.UseVisualStyleBackColor = false;
            this.cbDisableRole3.CheckedChanged += new System.EventHandler(this.DisableRoleCheckBox_CheckedChanged);
            // 
            // cbDisableRole4
            // 
            this.cbDisableRole4.AutoSize = true;
            this.cbDisableRole4.BackColor = System.Drawing.Color.Transparent;
            this.cbDisableRole4.Location = new System.Drawing.Point(24, 406);
            this.cbDisableRole4.Name = "cbDisableRole4";
            this.cbDisableRole4.Size = new System.Drawing.Size(89, 17);
            this.cbDisableRole4.TabIndex = 61;
            this.cbDisableRole4.Text = "Disable Set 4";
            this.cbDisableRole4.UseVisualStyleBackColor = false;
            this.cbDisableRole4.CheckedChanged += new System.EventHandler(this.DisableRoleCheckBox_CheckedChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(11, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(205, 16);
            this.label9.TabIndex = 62;
            this.label9.Text = "Advanced: Device Functions";
            // 
            // _applyFunctionsToAll
            // 
            this._applyFunctionsToAll.AutoSize = true;
            this._applyFunctionsToAll.Location = new System.Drawing.Point(340, 22);
            this._applyFunctionsToAll.Name = "_applyFunctionsToAll";
            this._applyFunctionsToAll.Size = new System.Drawing.Size(120, 17);
            this._applyFunctionsToAll.TabIndex = 63;
            this._applyFunctionsToAll.Text = "Apply to All Devices";
            this._applyFunctionsToAll.UseVisualStyleBackColor = true;
            this._applyFunctionsToAll.CheckedChanged += new System.EventHandler(this._applyFunctionsToAll_CheckedChanged);
            // 
            // _devFunctionGrid
            // 
            this._devFunctionGrid.BackColor = System.Drawing.Color.White;
            this._devFunctionGrid.Location = new System.Drawing.Point(14, 47);
            this._devFunctionGrid.Name = "_devFunctionGrid";
            this._devFunctionGrid.Size = new System.Drawing.Size(497, 284);
            this._devFunctionGrid.TabIndex = 64;
            // 
            // ManageDeviceFunctionsControl
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(83)))), ((int)(((byte)(83)))));
            this.Controls.Add(this._devFunctionGrid);
            this.Controls.Add(this._applyFunctionsToAll);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboDeviceList);
            this.Controls.Add(this.cbDisableRole4);
            this.Controls.Add(this.cbDisableRole1);
            this.Controls.Add(this.cbDisableRole3);
            this.Controls.Add(this.cbDisableRole2);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "ManageDeviceFunctionsControl";
            this.Size = new System.Drawing.Size(534, 484);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
