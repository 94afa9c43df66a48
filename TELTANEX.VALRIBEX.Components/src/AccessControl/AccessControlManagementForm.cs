/*
 * Hosts the access-control settings pages in one fixed dialog: a click on an explorer-bar item
 * looks up the item's Tag string in _itemClickFormDisplayMap and runs a Display method. That
 * method checks its preconditions (users, devices, custom panels, access control enabled), writes
 * guidance into lInfo, sets HelpPageIndex, and assigns a new page to CurrentForm. CurrentForm
 * disposes whatever page was in _formPanel and docks the new one there. The Help button and F1
 * both open the help topic held in HelpPageIndex. When access control is enabled and the current
 * user is not an admin, the bar is cut down to the Startup Custom Panel item and the Load handler
 * is removed. The state label follows AccessControlManager.ACSessionChanged until Dispose
 * unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Utils;
using Infragistics.Win.UltraWinExplorerBar;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    public partial class AccessControlManagementForm : Form
    {
        /// <summary>
        /// Guidance texts written to lInfo when the matching page is shown; some join paragraphs
        /// with blank lines through "\n\n".
        /// </summary>
        private static string TEXTINFO_EnableAccessControl = "Enable Access Control for the system and enter the Admin password on the pop-up dialog" +
                                                             "\n\nUpdate the admin password if necessary"  +
                                                             "\n\nAny devices added to the Venue since Access Control was enabled will need to be added with the 'Add Devices to Access Control' button"; 
        static string TEXTINFO_AutoLogout = "This page allows you to enable and disable Auto Logout feature of " + TELTANEX.VALRIBEX.Utils.TeltaNexStrings.APP_NAME + ".  When this feature is enabled the " + TELTANEX.VALRIBEX.Utils.TeltaNexStrings.APP_NAME + " will automatically logout the current user after the specified period of inactivity.";
        static string TEXTINFO_ManageDevicePasswords = "Select device" +
                                                       "\n\nFor each Permission Set add a name and password" +
                                                       "\n\nClick the 'Apply' button for each device before moving to the next";
        static string TEXTINFO_ManageDeviceFunctions = "Select device" +
                                                       "\n\nFor each Permission Set configure Device Function access" +
                                                       "\n\nDisable Permission Sets if required" +
                                                       "\n\nClick the 'Apply' button for each device before moving to the next";

      
        static string TEXTINFO_ManageDeviceRoles = "This page allows you to manage which roles can access a specific function of a device.  Select the device to configure from the list and then click the 'Configure' button.  " +
                                                   "You will then be presented with a device specific access control page.";
                
        static string TEXTINFO_ManageDeviceAdvanced = "Select device" +
                                                      "\n\nExpand device to show processing objects and parameters" +
                                                      "\n\nFor each Permission Set enable read / write access rights for the selected processing object or parameter" +
                                                      "\n\nClick the 'Apply' button for each device before moving to the next";
        static string TEXTINFO_RemoveUsers = "Update user passwords" +
                                             "\n\nRemove users";
        static string TEXTINFO_AddUsers =    "Enter user name" +
                                             "\n\nEnter password" +
                                             "\n\nClick the 'Add' button for each user";
        static string TEXTINFO_UserDeviceRoles = "Select user" +
                                                 "\n\nFor the selected user, assign the desired Permission Set for each device" +
                                                 "\n\nClick the 'Apply' button for each user before moving to the next";
        static string TEXTINFO_UserControlPanels = "Select user" +
                                                    "\n\nFor each Custom Panel set Access / Modify rights" +
                                                    "\n\nClick the 'Apply' button for each user before moving to the next";
        static string TEXTINFO_StartupControlPanel = "Select user" +
                                                     "\n\nSet Startup Custom Panel" +
                                                     "\n\nClick the 'Apply' button for each user before moving to the next";
        static string TEXTINFO_SystemArchitectFunctions = "Select user" +
                                                          "\n\nSet application access rights" +
                                                          "\n\nClick the 'Apply' button for each user before moving to the next";   
        /// <summary>
        /// Topic file names inside the compiled help file; bHelp_Click and the F1 handler append
        /// the current one to "SA_Help.chm::/". Precondition failures fall back to
        /// HELPINFO_Default.
        /// </summary>
        static string HELPINFO_Default                           =   "Access_Control_101.htm";
        static string HELPINFO_EnableAccessControl               =   "Access_Control_Setup.htm";
        static string HELPINFO_AutoLogout                        =   "Access_Control_101.htm";
        static string HELPINFO_ManageDevicePasswords             =   "Role_Names_&_Passwords.htm";
        static string HELPINFO_ManageDeviceFunctions             =   "Device_Functions.htm";
        static string HELPINFO_ManageDeviceRoles                 =   "Device_Parameters_General.htm";
        static string HELPINFO_ManageDeviceAdvanced              =   "Device_Parameters_Detailed.htm";
        static string HELPINFO_RemoveUsers                       =   "Show_&_Remove_Users.htm";
        static string HELPINFO_AddUsers                          =   "Add_Users.htm";
        static string HELPINFO_UserDeviceRoles                   =   "Assign_Roles.htm";
        static string HELPINFO_UserControlPanels                 =   "Custom_Panels_Access.htm";
        static string HELPINFO_StartupControlPanel               =   "Startup_Custom_Panel.htm";
        static string HELPINFO_SystemArchitectFunctions          =   "System_Architect_Functions.htm"; 

        /// <summary>
        /// Signature shared by every parameterless Display method so they can be stored in the
        /// click map.
        /// </summary>
        public  delegate void DisplayFormDelegate();
        /// <summary>
        /// Maps an explorer-bar item's Tag string to the method that shows its page; filled once by
        /// InitializeItemClickFormDisplayMap.
        /// </summary>
        private Dictionary<string, DisplayFormDelegate> _itemClickFormDisplayMap = new Dictionary<string, DisplayFormDelegate>();
        /// <summary>
        /// Passed to most of the hosted pages; cleared when the form closes.
        /// </summary>
        private ISimpleApplication _iSimpleApp = null;

        /// <summary>
        /// Help topic for the page now shown; starts at the default topic and is rewritten by each
        /// Display method, including when its precondition fails.
        /// </summary>
        private string HelpPageIndex = HELPINFO_Default;

        public AccessControlManagementForm(ISimpleApplication iSimpleApp)
        {
            InitializeComponent();
            // Overrides the 5x13 base set by InitializeComponent only at 120 DPI, where 6x15 is
            // used; any other DPI keeps the designer value.
            if (SystemDPI.Is96DPI)
            {
                this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            }
            else if (SystemDPI.Is120DPI)
            {
                this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            }

            _iSimpleApp = iSimpleApp;

            if (CurrentForm != null)
            {
                CurrentForm.Focus();
            }

            // Sets the state label and icon once before subscribing, so they are correct even if
            // the session never changes while the form is open.
            AccessControlManager_ACSessionChanged();

            AccessControlManager.ACSessionChanged += AccessControlManager_ACSessionChanged;


            // Restricted mode: access control is on and the user is not an admin. Both groups are
            // hidden, only the Startup Custom Panel item stays visible, and that page is shown at
            // once instead of the default page.
            if (!CheckPoint.IsCurrentUserAdmin()  &&  CheckPoint.IsAccessControlEnabled())
            {
                HideDeviceAccess();
                HideVenueAccess();
                RebuildUserAccessOptions();
                DisplayUserStartupControlPanelsForm();
               
                // Unhooks the Load handler that InitializeComponent attached, so the admin-only
                // Enable Access Control page is never loaded for this user; this must run after
                // InitializeComponent or there is nothing to remove.
                Load -= new EventHandler(AccessControlManagementForm_Load);  
            }  
            // Built after the restricted-mode check because the map's contents depend on the same
            // condition.
            InitializeItemClickFormDisplayMap();

            // Suppresses the explorer bar's built-in right-click menu.
            ultraExplorerBar1.ShowDefaultContextMenu = false;
        }

        /// <summary>
        /// Reading this property has side effects: on failure it writes a message into lInfo and
        /// resets the help topic. With a UserCount of 0 or 1 it returns false, and from 2 up it
        /// returns true.
        /// </summary>
        private bool HaveUsersToManage
        {
            get
            {
            
                if (AccessControlManager.CurrentSession.UserCount < 2)
                {
                    lInfo.Text = "There are no users to manage.   First add users to the venue before selecting this page.";
                    HelpPageIndex = HELPINFO_Default;
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Same pattern as HaveUsersToManage: true when the root node collection has at least one
        /// entry, otherwise it writes a message to lInfo and resets the help topic.
        /// </summary>
        private bool HaveDevicesToManage
        {
            get
            {
                if (NodeCollectionManager.Instance.RootNodeCollection.Count == 0)
                {
                    lInfo.Text = "There are no devices in the venue to manage.";
                    HelpPageIndex = HELPINFO_Default;
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

     
        /// <summary>
        /// The page shown is whatever control sits at index 0 of _formPanel, and null when the
        /// panel is empty.
        /// </summary>
        System.Windows.Forms.Control CurrentForm
        {
            get
            {
                if (_formPanel.Controls.Count > 0)
                {
                    return _formPanel.Controls[0];
                }
                else
                {
                    return null;
                }
            }

            // Replacing a page disposes the old one through ClearPanel. Assigning null only
            // empties the panel.
            set
            {
                if (_formPanel.Controls.Count > 0)
                {
                    ClearPanel();
                }

                if (value != null && ! _formPanel.Controls.Contains(value))
                {
                    value.BackColor = Color.Transparent;
                    // The size is set before adding so the page lays out at the panel's size
                    // before Dock.Fill takes over.
                    value.Size = _formPanel.ClientSize;
                    _formPanel.Controls.Add(value);
                    value.Dock =  DockStyle.Fill;
                     value.Show();
                     value.Focus();
                }
            }
        }

        /// <summary>
        /// The loop casts each child to UserControl, so only UserControl pages may be placed in
        /// _formPanel. Each page is disposed, not just removed, so pages are never reused after
        /// being replaced.
        /// </summary>
        private void ClearPanel()
        {
            foreach (System.Windows.Forms.UserControl control in _formPanel.Controls)
            {
                control.Dispose();
            }
            _formPanel.Controls.Clear(); 
        }

        /// <summary>
        /// Hides items 0 to 4 of group 1 (Users) except index 3, which in designer order is the
        /// Startup Custom Panel item. Reordering the designer items would change which one stays
        /// visible.
        /// </summary>
        private void RebuildUserAccessOptions()
        { 
            for (int item = 0; item < 5; item++ )
            {
                if (item != 3) 
                {
                    ultraExplorerBar1.Groups[1].Items[item].Visible = false;
                }
            }          
        }

        /// <summary>
        /// Keys must match the Tag strings set in the designer, because the dictionary indexer in
        /// ultraExplorerBar1_ItemClick throws for a tag with no entry. In restricted mode only the
        /// Startup Custom Panel key exists, which matches the only item left visible.
        /// Dictionary.Add throws on a duplicate key, so this must run only once.
        /// </summary>
        private void InitializeItemClickFormDisplayMap()
        {          
            if (!CheckPoint.IsCurrentUserAdmin()  &&  CheckPoint.IsAccessControlEnabled())
            {
                _itemClickFormDisplayMap.Add("StartupCustomPanel", new DisplayFormDelegate(DisplayUserStartupControlPanelsForm));
                                             
            }
            else
            {
                _itemClickFormDisplayMap.Add("EnableAccessControl", new DisplayFormDelegate(DisplayEnableAccessControlForm));                
                _itemClickFormDisplayMap.Add("Autologout", new DisplayFormDelegate(DisplayAutoLogoutForm));

                _itemClickFormDisplayMap.Add("ManageDevicePasswords", new DisplayFormDelegate(DisplayManageDevicePasswordsForm));
                _itemClickFormDisplayMap.Add("ManageDeviceFunctions", new DisplayFormDelegate(DisplayManageDeviceFunctionsControlForm));
                _itemClickFormDisplayMap.Add("ManageDeviceRoles", new DisplayFormDelegate(DisplayManageDeviceRolesForm));
                _itemClickFormDisplayMap.Add("ManageDeviceAdvanced", new DisplayFormDelegate(DisplayManageDeviceAdvancedForm));
               
                _itemClickFormDisplayMap.Add("AddUsers", new DisplayFormDelegate(DisplayAddUserForm));
                _itemClickFormDisplayMap.Add("RemoveUsers", new DisplayFormDelegate(DisplayUserManagementForm));
                _itemClickFormDisplayMap.Add("UserDeviceRoles", new DisplayFormDelegate(DisplayUserRolesForm));
                _itemClickFormDisplayMap.Add("UserControlPanels", new DisplayFormDelegate(DisplayUserControlPanelsForm));
                _itemClickFormDisplayMap.Add("StartupCustomPanel", new DisplayFormDelegate(DisplayUserStartupControlPanelsForm));
                _itemClickFormDisplayMap.Add("UserSystemArchitectFunctions", new DisplayFormDelegate(DisplayUserGuiFunctionsForm));
                                       
            }
        }

      /// <summary>
      /// Image index 1 marks access control as enabled and 0 as disabled, matching the two images
      /// in imageList1.
      /// </summary>
      private void AccessControlManager_ACSessionChanged()
        {
            // Dispose sets the labels to null, so this guard makes a late call do nothing.
            if (lACState == null)
            {
                return;
            }

            if (CheckPoint.IsAccessControlEnabled())
            {
                lACState.Text = "Access Control Enabled";
                lACImage.ImageIndex = 1;
            }
            else
            {
                lACState.Text = "Access Control Disabled";
                lACImage.ImageIndex = 0;
            }
        }

        /// <summary>
        /// Null checks and nulling each field let a repeated call, such as from FormClosing
        /// followed by the framework's own disposal, skip controls that are already gone.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // The event is reached through AccessControlManager rather than through this form.
                // Without removing the handler, the form would stay referenced and keep receiving
                // calls after disposal.
                AccessControlManager.ACSessionChanged -= AccessControlManager_ACSessionChanged;

                ClearPanel();

                if (ultraExplorerBar1 != null)
                {
                    ultraExplorerBar1.ItemClick -= new ItemClickEventHandler(ultraExplorerBar1_ItemClick);
                    ultraExplorerBar1.Dispose();
                    ultraExplorerBar1 = null;
                }

                if (lACState != null)
                {
                    lACState.Dispose();
                    lACState = null;
                }

                if (lACImage != null)
                {
                    lACImage.Dispose();
                    lACImage = null;
                }

                if (lInfo != null)
                {
                    lInfo.Dispose();
                    lInfo = null;
                }

                if (bHelp != null)
                {
                    bHelp.Dispose();
                    bHelp = null;
                }

                if (components != null)
                {
                    components.Dispose();
                }

                _itemClickFormDisplayMap?.Clear();
                _itemClickFormDisplayMap = null;
            }

            base.Dispose(disposing);
        }



        #region INTERNAL USE
        /// <summary>
        /// Same label and icon update as AccessControlManager_ACSessionChanged, but without the
        /// null guard, so it must only be called while the form is not disposed.
        /// </summary>
        public void applyACIState()
        {
            if (CheckPoint.IsAccessControlEnabled())
            {
                lACState.Text = "Access Control Enabled";
                lACImage.ImageIndex = 1;
            }
            else
            {
                lACState.Text = "Access Control Disabled";
                lACImage.ImageIndex = 0;
            }
        }
        #endregion


        /// <summary>
        /// Runs only when the constructor did not remove it, that is, outside restricted mode. It
        /// shows the Enable Access Control page as the opening page.
        /// </summary>
        private void AccessControlManagementForm_Load(object sender, EventArgs e)
        {
            CurrentForm = new EnableAccessControlForm(_iSimpleApp);
            AccessControlManager_ACSessionChanged();
            lInfo.Text = TEXTINFO_EnableAccessControl;
            HelpPageIndex = HELPINFO_EnableAccessControl;
            // Re-checks the user's rights at load time. If they are now restricted, the groups are
            // hidden and the page just shown is discarded.
            EnableFormsAccordingToAccessControl();
        }

        private void DisplayManageDeviceAdvancedForm()
        {
            if (HaveDevicesToManage)
            {
                lInfo.Text = TEXTINFO_ManageDeviceAdvanced;
                HelpPageIndex = HELPINFO_ManageDeviceAdvanced;

                // Builds the page with a null first argument and the current session, then injects
                // the application handle through the initializer.
                CurrentForm = new ManageDeviceAdvancedForm(null, CheckPoint.CurrentSession) { ISimpleApp = _iSimpleApp };
            }
        }

        private void DisplayManageDeviceRolesForm()
        {
            if (HaveDevicesToManage)
            {
                lInfo.Text = TEXTINFO_ManageDeviceRoles;
                HelpPageIndex = HELPINFO_ManageDeviceRoles;
                // Unlike the other pages, this one receives the management form itself.
                CurrentForm = new ManageDeviceRolesForm(this);
            }   
        }

        private void DisplayManageDeviceFunctionsControlForm()
        {
            if (HaveDevicesToManage)
            {
                lInfo.Text = TEXTINFO_ManageDeviceFunctions;
                HelpPageIndex = HELPINFO_ManageDeviceFunctions;
                CurrentForm = new ManageDeviceFunctionsControl() { ISimpleApp = _iSimpleApp };
            }
        }

        private void DisplayManageDevicePasswordsForm()
        {
            if (HaveDevicesToManage)
            {

                lInfo.Text = TEXTINFO_ManageDevicePasswords;
                HelpPageIndex = HELPINFO_ManageDevicePasswords;
                CurrentForm = new ManageDevicePasswordsForm(_iSimpleApp);
            }
        }

        /// <summary>
        /// The pages that assign rights per user need at least two users, through
        /// HaveUsersToManage.
        /// </summary>
        private void DisplayUserGuiFunctionsForm()
        {
            if (HaveUsersToManage)
            {

                lInfo.Text = TEXTINFO_SystemArchitectFunctions;
                HelpPageIndex = HELPINFO_SystemArchitectFunctions;
                CurrentForm = new UserGuiFunctionsForm(_iSimpleApp);
            }
        }


        /// <summary>
        /// Needs both the user check and at least one custom panel. If there are no panels, the
        /// panel message replaces the text, so lInfo shows only the panel message.
        /// </summary>
        private void DisplayUserStartupControlPanelsForm()
        {
            if (HaveUsersToManage)
            {
                if (CustomPanelModel.Instance.PanelIds.Count == 0)
                {
                    lInfo.Text = "There are no Custom Panels added to the venue.  First create your Custom Panels before accessing this page.";
                    HelpPageIndex = HELPINFO_Default;
                    return;
                }
                lInfo.Text = TEXTINFO_StartupControlPanel;
                HelpPageIndex = HELPINFO_StartupControlPanel;
                CurrentForm = new UserStartupControlPanelsForm(_iSimpleApp, CustomPanelModel.Instance);
            }
        }

        private void DisplayUserControlPanelsForm()
        {
            if (HaveUsersToManage)
            {
                // Blocked only when both sources are empty. For example, 0 custom panel IDs and 2
                // master control panels still open the page.
                if (CustomPanelModel.Instance.PanelIds.Count == 0 && MasterControlPanelManager.Instance.PanelCount == 0)
                {
                    lInfo.Text = "There are no Custom Panels added to the venue. First create your Custom Panels before accessing this page.";
                    HelpPageIndex = HELPINFO_Default;
                    return;
                }
                lInfo.Text = TEXTINFO_UserControlPanels;
                HelpPageIndex = HELPINFO_UserControlPanels;
                CurrentForm = new UserControlPanelsForm(_iSimpleApp);
            }
        }

        private void DisplayUserRolesForm()
        {
            if (HaveUsersToManage)
            {
                lInfo.Text = TEXTINFO_UserDeviceRoles;
                HelpPageIndex = HELPINFO_UserDeviceRoles;
                CurrentForm = new UserRolesForm(_iSimpleApp);
            }
        }

        /// <summary>
        /// No precondition check, so the Edit Users page opens even when HaveUsersToManage would be
        /// false.
        /// </summary>
        private void DisplayUserManagementForm()
        {
            lInfo.Text = TEXTINFO_RemoveUsers;
            HelpPageIndex = HELPINFO_RemoveUsers;
            CurrentForm = new UserManagementForm(_iSimpleApp);
        }

        /// <summary>
        /// No precondition check, since adding users is how the user count first grows.
        /// </summary>
        private void DisplayAddUserForm()
        {
            lInfo.Text = TEXTINFO_AddUsers;
            HelpPageIndex = HELPINFO_AddUsers;
            CurrentForm = new AddUserForm(_iSimpleApp);
        }


        private void bHelp_Click(object sender, EventArgs e)
        {           
            // Builds an HTML Help topic path inside the help file named by
            // TeltaNexApplication.HelpNameSpace, for example "SA_Help.chm::/Add_Users.htm" after
            // Add Users was shown.
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/" + HelpPageIndex);
        }

        /// <summary>
        /// F1 opens the same topic as the Help button.
        /// </summary>
        private void AccessControlManagementForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/" + HelpPageIndex);
        }

        /// <summary>
        /// If the user is restricted, it hides the Global and Advanced groups and disposes the page
        /// in the panel, leaving it empty.
        /// </summary>
        private void EnableFormsAccordingToAccessControl()
        {
            if (!CheckPoint.IsCurrentUserAdmin() && CheckPoint.IsAccessControlEnabled())
            {
                HideVenueAccess();
                HideDeviceAccess();

                if (CurrentForm != null)
                {
                    ClearPanel();
                }
            }
        }

        /// <summary>
        /// Index 2 is the Advanced group (device pages) in designer order.
        /// </summary>
        private void HideDeviceAccess()
        {
            ultraExplorerBar1.Groups[2].Visible = false;
        }

        /// <summary>
        /// Paired with HideDeviceAccess so restricted users keep only the Users group.
        /// </summary>
        private void HideVenueAccess()
        {
            // Group index 0 is Global (administrator setup, auto logout), by designer order.
            ultraExplorerBar1.Groups[0].Visible = false;
        }

        /// <summary>
        /// Disposes the form while it is closing, which also releases the session-event
        /// subscription and the hosted page.
        /// </summary>
        private void AccessControlManagementForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Dispose(true);

            if (CurrentForm != null)
            {
                ClearPanel();
            }

            if (_iSimpleApp != null)
            {
                _iSimpleApp = null;
            }

        }      

        /// <summary>
        /// The current page is hidden before dispatch. If the chosen page's precondition then
        /// fails, the old page stays hidden in the panel while lInfo shows the reason.
        /// </summary>
        void ultraExplorerBar1_ItemClick(object sender, ItemEventArgs e)
        {
            if (CurrentForm != null)
            {
                CurrentForm.Hide();
            }

            UltraExplorerBarItem item = e.Item;

            if (item != null && item.Tag != null)
            {
                // A Tag that is not a string would fail this cast, and a tag that is not a map key
                // throws.
                _itemClickFormDisplayMap[(string)item.Tag]();
            }
        }


        /// <summary>
        /// Shown only while access control is enabled; otherwise only the message and the default
        /// help topic change.
        /// </summary>
        private void DisplayAutoLogoutForm()
        {
            if (!CheckPoint.IsAccessControlEnabled())
            {
                lInfo.Text = "Access Control is currently disabled.  First enable access control before selecting this page.";
                HelpPageIndex = HELPINFO_Default;
                return;
            }
            lInfo.Text = TEXTINFO_AutoLogout;
            HelpPageIndex = HELPINFO_AutoLogout;

            CurrentForm = new AccessControlAutoLogoutForm(_iSimpleApp);
        }


        /// <summary>
        /// Also the page that Load opens first, with the same info text and help topic.
        /// </summary>
        private void DisplayEnableAccessControlForm()
        {
            lInfo.Text = TEXTINFO_EnableAccessControl;
            HelpPageIndex = HELPINFO_EnableAccessControl;
            CurrentForm = new EnableAccessControlForm(_iSimpleApp);
        } 
    }
}
