using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using System.Reflection;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.Graphs;


namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Builds designer context menus of controls suited to the dropped state variables and inserts
    /// the chosen controls at the drop point. Drop point, variable list and target parent are
    /// instance state overwritten on every call, so a menu's click handler acts on the most recent
    /// call's values.
    /// </summary>
    public class StateVariableControlContextMenu
    {

        #region Prviate Member Variables---------------------------------------

        private ContextMenuStrip _contextMenuCtrl = null;
        private IDesignerHost _host;
        private List<StateVariable> _stateVariableList;
        private Point _dropPoint;

        /// <summary>
        /// Shared by all instances and filled once by the static constructor; the lists are the
        /// toolbox display names allowed per control type and must match toolbox DisplayName text
        /// exactly.
        /// </summary>
        private static Dictionary<ControlType, List<string>> _menuItemDictionary = new Dictionary<ControlType, List<string>>();
        private static List<string> _sensorItemList = new List<string>();
        private static List<string> _binaryItemList = new List<string>();
        private static List<string> _binarySensorItemList = new List<string>();
        private static List<string> _rangeItemList = new List<string>();
        private static List<string> _stringItemList = new List<string>();

        private Control _preferredParentControl = null;

        #endregion //Private Members


        #region Accessors ------------------------------------------------------
        /// <summary>
        /// Exposes the live shared dictionary, not a copy, so callers that change it change the
        /// menus for every instance.
        /// </summary>
        public static Dictionary<ControlType, List<string>> MenuItemDictionary
        {
            get { return _menuItemDictionary; }
        }

        #endregion //Accessors


        #region Constructors----------------------------------------------------
        public StateVariableControlContextMenu(IDesignerHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Runs once per type, so the per-type name lists are added only once; the ContainsKey
        /// guards in the builders also keep a repeat call from throwing on Add.
        /// </summary>
        static StateVariableControlContextMenu()
        {
            CreateMenuItemDictionary();
        }
        #endregion //Constructors

        /// <summary>
        /// Create list of controls that can be used with the stateVariableItemList menu items
        /// </summary>
        /// <param name="stateVariableItemList"></param>
        /// <param name="dropPoint"></param>
        /// <returns></returns>
        public List<ToolStripMenuItem> CreateControlMenuItems(StateVariableItem[] stateVariableItemList, Point dropPoint)
        {
            List<StateVariable> stateVar = new List<StateVariable>();
            for (int i = 0; i < stateVariableItemList.Length; i++)
            {
                stateVar.Add(stateVariableItemList[i].SV);
            }
            return CreateControlMenuItems(stateVar, dropPoint); ;
        }

        /// <summary>
        /// Create list of controls that can be used with the stateVariableList menu items
        /// </summary>
        /// <param name="stateVariableList"></param>
        /// <param name="dropPoint"></param>
        /// <returns></returns>
        public List<ToolStripMenuItem> CreateControlMenuItems(List<StateVariable> stateVariableList, Point dropPoint)
        {
            List<ToolStripMenuItem> finalMenuItemList = new List<ToolStripMenuItem>();

            _dropPoint = dropPoint;
            _stateVariableList = stateVariableList;

            // Create a list of control lists based on the state variable types - BINARY, RANGE, STRING
            List<List<ToolStripMenuItem>> menuItemLists = CreateToolStripMenuItemLists(stateVariableList);

            finalMenuItemList = CreateMergedToolStripMenuItemList(menuItemLists);

            return finalMenuItemList;

        }// End create control context menu

        /// <summary>
        /// Create the context menu for creating controls
        /// </summary>
        /// <param name="contextMenuCtrl"></param>
        /// <param name="stateVariableList"></param>
        /// <param name="dropPoint"></param>
        /// <param name="preferedParent"></param>
        public void CreateControlContextMenu(ContextMenuStrip contextMenuCtrl, List<StateVariable> stateVariableList, Point dropPoint, Control preferedParent)
        {
            _dropPoint = dropPoint;
            _contextMenuCtrl = contextMenuCtrl;
            _stateVariableList = stateVariableList;

            // if the control is being dropped onto an TeltaNexWidgetPanal, no new panels are allowed
            if (preferedParent is TeltaNexWidgetPanel)
            {
                return;
            }

            // The setter keeps only IAcceptsImportOrPaste containers; anything else is stored as
            // null, so insertion falls back to the root panel.
            this.PreferredParentControl = preferedParent;

            // Create a list of control lists based on the state variable types - BINARY, RANGE, STRING
            List<List<ToolStripMenuItem>> menuItemLists = CreateToolStripMenuItemLists(stateVariableList);

            List<ToolStripMenuItem> finalMenuItemList = CreateMergedToolStripMenuItemList(menuItemLists);

            CreateContextMenu(menuItemLists, finalMenuItemList);

        }// End create control context menu

        /// <summary>
        /// create the context menu on the design surface
        /// </summary>
        /// <param name="menuItemLists"></param>
        /// <param name="finalMenuItemList"></param>
        private void CreateContextMenu(List<List<ToolStripMenuItem>> menuItemLists, List<ToolStripMenuItem> finalMenuItemList)
        {
            // One inner list means one state variable, so the items go straight onto the menu.
            // Several variables get a single-control and a multiple-control submenu.
            if (menuItemLists.Count == 1)
            {
                foreach (ToolStripMenuItem menuItem in finalMenuItemList)
                {
                    _contextMenuCtrl.Items.Add(menuItem);
                }
            }

            else
            {
                // Both submenus load the same embedded image from the assembly that defines
                // TeltaNexControl; a resource name that does not match gives a null stream and the
                // Bitmap constructor throws.
                string assemblyManifestResourceName = @"TELTANEX.VALRIBEX.Controls.Images.Controls.png";
                Assembly imageAssembly = Assembly.GetAssembly(typeof(TeltaNexControl));

                // Create the menu items that will have the multiple control option
                List<ToolStripMenuItem> multiItemList = new List<ToolStripMenuItem>();

                // First create the mutli control item
                foreach (ToolStripMenuItem menuItem in finalMenuItemList)
                {
                    // Create a new menu item with the multiControl option
                    SVToolStripMenuItem singleSVMenuItem = new SVToolStripMenuItem(menuItem.Text, menuItem.Image, true, InsertControl);
                    singleSVMenuItem.Tag = menuItem.Tag;
                    multiItemList.Add(singleSVMenuItem);
                }

                // Create the single item menu
                ToolStripMenuItem singleCtrlMenuItem = new ToolStripMenuItem("Create a Single Control", new System.Drawing.Bitmap(imageAssembly.GetManifestResourceStream(assemblyManifestResourceName)), finalMenuItemList.ToArray());
                _contextMenuCtrl.Items.Add(singleCtrlMenuItem);

                // Create the multi item menu
                ToolStripMenuItem multiCtrlMenuItem = new ToolStripMenuItem("Create Multiple Controls", new System.Drawing.Bitmap(imageAssembly.GetManifestResourceStream(assemblyManifestResourceName)), multiItemList.ToArray());
                _contextMenuCtrl.Items.Add(multiCtrlMenuItem);
            }


        }// end create

        /// <summary>
        /// Check if the state variable qualifies for the complex controls, if so create menu items
        /// </summary>
        /// <param name="isMultiple"></param>
        /// <returns></returns>
        private ToolStripMenuItem CreateComplexControlMenuItems(bool isMultiple)
        {
            ToolStripMenuItem returnedItem = null;
            IToolboxService toolboxService = (IToolboxService)_host.GetService(typeof(IToolboxService));

            foreach (StateVariable stateVariable in _stateVariableList)
            {
                if (stateVariable.HasValidBuddies())
                {
                    ToolboxItemCollection toolboxItems = toolboxService.GetToolboxItems("Graphs");

                    foreach (ToolboxItem toolboxItem in toolboxItems)
                    {
                        // Reset on every toolbox item so a miss on the last item leaves null
                        // rather than a stale value.
                        returnedItem = null;

                        // check if the state variable has an eq control
                        if (IsValidEQBuddy(stateVariable))
                        {
                            if (toolboxItem.DisplayName == "Graph - Freq/Gain")
                            {
                                returnedItem = CreateControlMenuItem(toolboxItem, isMultiple);
                            }
                        }

                        else if (IsValidDynamicBuddy(stateVariable))
                        {
                            if (toolboxItem.DisplayName == "Graph - Dynamic Processor")
                            {
                                returnedItem = CreateControlMenuItem(toolboxItem, isMultiple);
                            }
                        }

                        if (returnedItem != null)
                            break;
                    }

                    break;
                }
            }

            return returnedItem;

        }//end controls menu item

        /// <summary>
        /// Create a list of controls that can be used with the state variables
        /// </summary>
        /// <param name="menuItemLists"></param>
        /// <returns></returns>
        private List<ToolStripMenuItem> CreateMergedToolStripMenuItemList(List<List<ToolStripMenuItem>> menuItemLists)
        {

            List<ToolStripMenuItem> resultList = new List<ToolStripMenuItem>();

            // if there is only one control type to return
            if (menuItemLists.Count == 1)
            {
                resultList.AddRange(menuItemLists[0]);
            }

            // for more than one state variable - better have multiple state variable types, they haven't selected both a button and range variable
            else if (menuItemLists.Count > 1)
            {

                List<ToolStripMenuItem> masterList = menuItemLists[0];
                int restOfListMatches = 0;

                resultList.Clear();

                // run through controls in master list
                foreach (ToolStripMenuItem controltoCompare in masterList)
                {
                    // run through the all the other lists
                    for (int listIndex = 1; listIndex < menuItemLists.Count; listIndex++)
                    {
                        // compare the item to each list
                        for (int controlIndex = 0; controlIndex < menuItemLists[listIndex].Count; controlIndex++)
                        {
                            if (controltoCompare.Text == menuItemLists[listIndex][controlIndex].Text)
                                restOfListMatches++;
                        }
                    }

                    // add it to the result if it's not already there
                    if (restOfListMatches == (menuItemLists.Count - 1) && !resultList.Contains(controltoCompare))
                    {
                        resultList.Add(controltoCompare);
                    }
                    restOfListMatches = 0;
                }
            }

            // The complex graph item is always built with multiple set to false and appended after
            // the shared controls, whatever the number of variables.
            ToolStripMenuItem complexMenuItem = CreateComplexControlMenuItems(false);

            if (complexMenuItem != null)
                resultList.Add(complexMenuItem);

            return resultList;

        }//end CreateMergedControlList

        /// <summary>
        /// Create a list of control lists based on the state variable types
        /// </summary>
        /// <param name="stateVariableList"></param>
        private List<List<ToolStripMenuItem>> CreateToolStripMenuItemLists(List<StateVariable> stateVariableList)
        {
            List<List<ToolStripMenuItem>> controlLists = new List<List<ToolStripMenuItem>>();
            // build the menu items for each state variable's control type
            foreach (StateVariable stateVariable in stateVariableList)
            {
                ControlType controlType = GetControlType(stateVariable);

                // Generate the controls list for all variables
                controlLists.Add(BuildMenuItems(controlType));
            }

            return controlLists;

        }//end create complete list

        // determine the control type
        public static ControlType GetControlType(StateVariable sv)
        {
            ControlType controlType;

            // if it's a sensor or binary state
            if (sv.Flags == SVFLAGS.READONLY)
            {

                // sensor
                if (SVHasRangeValue(sv))
                {
                    controlType = ControlType.SENSOR;
                }

                // binary sensor
                else
                {
                    controlType = ControlType.BINARY_SENSOR;
                }

            }

            // range control
            else if (SVHasRangeValue(sv))
            {
                // String
                if (sv.DataType == eSvValueTypes.SV_DT_STRING)
                {
                    controlType = ControlType.STRING;
                }

                // Range
                else
                {
                    controlType = ControlType.RANGE;
                }

            }

            // binary control
            else
            {
                controlType = ControlType.BINARY;
            }

            return controlType;
        }



        /// <summary>
        /// Build the menu items based on the control type
        /// </summary>
        /// <param name="controlType"></param>
        /// <returns></returns>
        private List<ToolStripMenuItem> BuildMenuItems(ControlType controlType)
        {
            List<ToolStripMenuItem> menuItems = new List<ToolStripMenuItem>();

            IToolboxService toolboxService = (IToolboxService)_host.GetService(typeof(IToolboxService));
            ToolboxItemCollection toolboxItems = toolboxService.GetToolboxItems("Controls");

            foreach (ToolboxItem toolboxItem in toolboxItems)
            {
                List<string> menuItemList = new List<string>();
                // Replaces the new list with the stored one when the key exists; a type with no
                // entry sets it to null, and the foreach then throws.
                _menuItemDictionary.TryGetValue(controlType, out menuItemList);

                foreach (string menuItemToAdd in menuItemList)
                {
                    if (menuItemToAdd == toolboxItem.DisplayName && typeof(TeltaNexSVControl).IsAssignableFrom(toolboxItem.GetType(_host)))
                    {
                        ToolStripMenuItem newMenuItem = CreateControlMenuItem(toolboxItem, false);
                        menuItems.Add(newMenuItem);
                    }

                }
            }

            return menuItems;
        }

        /// <summary>
        /// Check to see if the stateVariable has a range of values or if it's a binary processor
        /// </summary>
        /// <param name="stateVariable"></param>
        /// <returns></returns>
        private static bool SVHasRangeValue(StateVariable stateVariable)
        {
            bool hasUnitValues = (stateVariable.UnitValues != null && stateVariable.UnitValues.Length > 2);
            bool hasUnitStrings = (stateVariable.UnitStrings != null && stateVariable.UnitStrings.Length > 2);
            bool isIncremental = (stateVariable.ControlLaw == eSvControlLaw.SV_IncrementFirst || stateVariable.ControlLaw == eSvControlLaw.SV_Increment);

            if (isIncremental)
            {
                if (stateVariable.DataType != eSvValueTypes.SV_DT_STRING)
                {
                    double mod = Convert.ToDouble(stateVariable.Max) - Convert.ToDouble(stateVariable.Min);
                    double round = mod - Math.Floor(mod);

                    // An incremental integer variable whose span is whole is treated as not a
                    // range. Example: Min 0, Max 1 gives round 0 and returns false before the unit
                    // checks, even if unit values exist.
                    if (round == 0)
                    {
                        if (stateVariable.DataType == eSvValueTypes.SV_DT_INT
                            || stateVariable.DataType == eSvValueTypes.SV_DT_UNSIGNED
                            || stateVariable.DataType == eSvValueTypes.SV_DT_UINT8
                            || stateVariable.DataType == eSvValueTypes.SV_DT_UINT16)
                        {
                            return false;
                        }
                    }
                }
            }

            if (hasUnitValues || hasUnitStrings || isIncremental)
                return true;
            else
                return false;
        }//end IsRange

        /// <summary>
        /// Create a context menu item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="multipleControl"></param>
        /// <returns></returns>
        private ToolStripMenuItem CreateControlMenuItem(ToolboxItem item, bool multipleControl)
        {
            // Create the MenuItem
            SVToolStripMenuItem menuItem = new SVToolStripMenuItem(item.DisplayName, item.Bitmap, multipleControl, InsertControl);
            menuItem.Tag = item;

            return menuItem;
        }

        /// <summary>
        /// Check to see if the state variable has buddies and the buddies are of the correct type
        /// </summary>
        /// <param name="sv"></param>
        /// <returns></returns>
        private bool IsValidEQBuddy(StateVariable sv)
        {
            if (sv.HasValidBuddies())
            {
                ISVBuddiesBase buddy = sv as ISVBuddiesBase;

                if (buddy.MyBuddyGroup == BuddyProcessingGroups.LVL_PEAK_FREQ
                    || buddy.MyBuddyGroup == BuddyProcessingGroups.LVL_PEAK_Q
                    || buddy.MyBuddyGroup == BuddyProcessingGroups.LVL_PEAK_LEVEL
                    || buddy.MyBuddyGroup == BuddyProcessingGroups.FILTER_BUDDIES
                    || buddy.MyBuddyGroup == BuddyProcessingGroups.FILTER_BYPASS
                    || buddy.MyBuddyGroup == BuddyProcessingGroups.FILTER_RESPONSE)
                {
                    return true;
                }
            }

            return false;

        }//end IsValidEQBuddy
        /// <summary>
        /// Same pattern for the dynamics groups bypass, attack, hold and release.
        /// </summary>
        private bool IsValidDynamicBuddy(StateVariable sv)
        {
            if (sv.HasValidBuddies())
            {
                ISVBuddiesBase buddy = sv as ISVBuddiesBase;

                if (buddy.MyBuddyGroup == BuddyProcessingGroups.DYN_BYPASS
                    || buddy.MyBuddyGroup == BuddyProcessingGroups.DYN_ATTACK
                    || buddy.MyBuddyGroup == BuddyProcessingGroups.DYN_HOLD
                    || buddy.MyBuddyGroup == BuddyProcessingGroups.DYN_RELEASE)
                {
                    return true;
                }
            }

            return false;

        }//end IsValidDynamicBuddy
        #region Insert Controls
        /// <summary>
        /// Property returning the control this design surface prefers as its 
        /// Default parent- if not set, will return null
        /// </summary>
        /// <value>The control this design surface prefers as its default parent. </value>
        public Control PreferredParentControl
        {
            // The getter is private, so only this class reads the value; callers can only set it.
            private get { return _preferredParentControl; }
            set
            {
                //validate that the specified control is a 'container' type
                if ((value is IAcceptsImportOrPaste))
                {
                    _preferredParentControl = value;
                }
                else
                {
                    _preferredParentControl = null;
                }
            }
        }

        /// <summary>
        /// Insert a control onto the design surface from context menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void InsertControl(object sender, EventArgs args)
        {
            ToolboxItem toolBox = null;

            SVToolStripMenuItem menuItem = sender as SVToolStripMenuItem;

            // If a menuitem, get the tag associated with the menu item (toolboxitem)
            if (menuItem != null)
            {
                toolBox = menuItem.Tag as ToolboxItem;
                if (toolBox != null)
                {

                    // Determine where the control will be added
                    // if no preferedParentControl set, then try drop on CCPanel like normal
                    Control placeHolderControl = this.PreferredParentControl;
                    if (placeHolderControl == null)
                    {   
                        // The root component may not be a CustomControlPanel, and then this is
                        // null and the else branches below throw on PointToClient.
                        placeHolderControl = _host.RootComponent as CustomControlPanel;
                    }

                    List<Control> selectedControlList = new List<Control>();

                    DesignerTransaction myTransaction = _host.CreateTransaction("Insert Control");

                    // insert one control for each state variable
                    if (menuItem.IsMultipleControl == true)
                    {
                        for (int itemIndex = 0; itemIndex < _stateVariableList.Count; itemIndex++)
                        {
                            TeltaNexSVControl svControl = null;

                            try
                            {
                                // The flag is set only while the component is created and is
                                // always cleared in finally, even when creation throws, so later
                                // creations elsewhere do not see it.
                                TeltaNexControl.CreatingControlOnCCPanel = true;
                                svControl = _host.CreateComponent(toolBox.GetType(_host)) as TeltaNexSVControl;
                            }
                            catch
                            {
                                throw;
                            }
                            finally
                            {
                                TeltaNexControl.CreatingControlOnCCPanel = false;
                            }

                            if (svControl != null)
                            {
                                AttachNewControl(svControl, _stateVariableList[itemIndex]);

                                IHProContainer myTeltaNexContainer = placeHolderControl as IHProContainer;
                                if (myTeltaNexContainer != null)
                                {
                                    Point trans = ((Control)myTeltaNexContainer).PointToClient(new Point(_dropPoint.X, _dropPoint.Y));
                                    // Places controls side by side from the drop point with a
                                    // 10-pixel gap. Example: width 40 puts the third control at x
                                    // + 2 * 50 = x + 100.
                                    int transX = trans.X + (itemIndex * (svControl.Size.Width + 10));
                                    svControl.Location = new Point(transX, trans.Y);
                                    AddControlToPanel(selectedControlList, svControl, myTeltaNexContainer);
                                }
                                else
                                {
                                    Point trans = placeHolderControl.PointToClient(new Point(this._dropPoint.X, this._dropPoint.Y));
                                    int transX = trans.X + (itemIndex * (svControl.Size.Width + 10));
                                    svControl.Location = new Point(transX, trans.Y);
                                    // transX is recalculated from itemIndex on each pass, so this
                                    // increment has no effect on placement.
                                    transX += svControl.Size.Width + 10;
                                    placeHolderControl.Controls.Add(svControl);

                                    svControl.Show();

                                    selectedControlList.Add(svControl);
                                }
                                
                            }
                        }
                    }
                    // insert a single control
                    else
                    {
                        TeltaNexSVControl svControl = null;

                        try
                        {
                            TeltaNexControl.CreatingControlOnCCPanel = true;
                            svControl = _host.CreateComponent(toolBox.GetType(_host)) as TeltaNexSVControl;
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            TeltaNexControl.CreatingControlOnCCPanel = false;
                        }

                        if (svControl != null)
                        {
                            // A single control binds every selected state variable.
                            AttachNewControl(svControl, _stateVariableList);

                            IHProContainer myTeltaNexContainer = placeHolderControl as IHProContainer;

                            //  if container use its dropping code
                            if (myTeltaNexContainer != null)
                            {
                                svControl.Location = ((Control)myTeltaNexContainer).PointToClient(new Point(this._dropPoint.X, this._dropPoint.Y));
                                AddControlToPanel(selectedControlList, svControl, myTeltaNexContainer);
                            }
                            else
                            {
                                svControl.Location = placeHolderControl.PointToClient(new Point(this._dropPoint.X, this._dropPoint.Y));
                                placeHolderControl.Controls.Add(svControl);

                                svControl.Show();
                                selectedControlList.Add(svControl);


                            }
                        }

                    }

                    // Committing before selection finishes the undo unit first; an exception above
                    // leaves the transaction neither committed nor cancelled.
                    myTransaction.Commit();

                    // Select the newly inserted control.
                    ISelectionService selSer = (ISelectionService)_host.GetService(typeof(ISelectionService));

                    selSer.SetSelectedComponents(selectedControlList);
                   
                    //flush the cache of selected controls
                    selSer.SetSelectedComponents(null);
                    selSer.SetSelectedComponents(selectedControlList);
                }
            }//end if menu item

        }//end add control


        /// <summary>
        /// Add the control to the container, or to the first container held by it
        /// </summary>
        /// <param name="controlList"></param>
        /// <param name="svControl"></param>
        /// <param name="container"></param>
        private void AddControlToPanel(List<Control> controlList, TeltaNexSVControl svControl, IHProContainer container)
        {
            if ((container is TeltaNexPanel) || (container is TeltaNexTabPage2))
            {
                    container.Controls.Add(svControl);
                    controlList.Add(svControl);
                    svControl.Show();
            }
            else //its a control attached to a panel - find the panel
            {
                foreach (object aControl in container.Controls)
                {
                    IHProContainer aContainer = aControl as IHProContainer;
                    if (aContainer != null)
                    {
                        container = aContainer;
                        break;
                    }
                }                    
                container.Controls.Add(svControl);
                controlList.Add(svControl);
                svControl.Show();
            }           

        }
        #endregion //Insert Controls




        private void AttachNewControl(TeltaNexSVControl svControl, StateVariable stateVariable)
        {
            List<StateVariable> stateVariableList = new List<StateVariable>();
            stateVariableList.Add(stateVariable);
            AttachNewControl(svControl, stateVariableList);
        }
        /// <summary>
        /// Bound while hidden and not live; a container adding it later shows it. Insert at 0
        /// reverses the order, so the last variable comes first in the attached list.
        /// </summary>
        private void AttachNewControl(TeltaNexSVControl svControl, List<StateVariable> stateVariableList)
        {
            svControl.LiveControl = false;
            svControl.Visible = false;
            List<StateVariableItem> svItemList = new List<StateVariableItem>();
            foreach (StateVariable sv in stateVariableList)
            {
                svItemList.Insert(0, new StateVariableItem(sv));
            }

            // Check for a complex sv control - these need extra logic to create the buddies properly
            TeltaNexComplexSVControl complexControl = svControl as TeltaNexComplexSVControl;
            // Only the first variable's buddies pick the complex path; an empty list throws here.
            if (complexControl != null && stateVariableList[0].HasValidBuddies())
            {
                // If the complex control has a sv with buddies, the buddies need to be created too
                complexControl.AttachSVBuddies(svItemList);
            }
            else
                svControl.Attach(svItemList);
            

        }



        #region Create Menu Items ----------------------------------------------
        /// <summary>
        /// Create a dictionary of menu items with a key of type ControlType to store on input mode.
        /// </summary>
        private static void CreateMenuItemDictionary()
        {
            CreateBinaryMenuDictionary();
            CreateSensorMenuDictionary();
            CreateBinarySensorMenuDictionary();
            CreateRangeMenuDictionary();
            CreateStringMenuDictionary();
        }
        private static void CreateBinaryMenuDictionary()
        {
            if (!_menuItemDictionary.ContainsKey(ControlType.BINARY))
            {
                _binaryItemList.Add("Button");
                _binaryItemList.Add("Button - On/Off");
                _binaryItemList.Add("Button - Momentary");
                _binaryItemList.Add("Button - Latching");
                _binaryItemList.Add("Button - MultiState");
                _binaryItemList.Add("Button - Radio");
                _binaryItemList.Add("Value - Check Box");
                _binaryItemList.Add("LED - Preset Trigger");
                _binaryItemList.Add("Text Box");

                _menuItemDictionary.Add(ControlType.BINARY, _binaryItemList);
            }
        }
        private static void CreateSensorMenuDictionary()
        {

            if (!_menuItemDictionary.ContainsKey(ControlType.SENSOR))
            {
                _sensorItemList.Add("Meter - Segmented");
                _sensorItemList.Add("Meter - Segmented Advanced");
                _sensorItemList.Add("Meter - Segmented Dial");
                _sensorItemList.Add("Meter - Gradient");
                _sensorItemList.Add("Meter - Fast");
                _sensorItemList.Add("LED - Preset Trigger");           
                _sensorItemList.Add("Text Box");
                _menuItemDictionary.Add(ControlType.SENSOR, _sensorItemList);
            }
        }
        private static void CreateBinarySensorMenuDictionary()
        {

            if (!_menuItemDictionary.ContainsKey(ControlType.BINARY_SENSOR))
            {
                _binarySensorItemList.Add("LED - Preset Trigger");
                _binarySensorItemList.Add("Text Box");
                _binarySensorItemList.Add("LED - Image");
                _binarySensorItemList.Add("LED - Color");
                _binarySensorItemList.Add("Region - LED");
                _menuItemDictionary.Add(ControlType.BINARY_SENSOR, _binarySensorItemList);
            }
        }
        private static void CreateRangeMenuDictionary()
        {
            if (!_menuItemDictionary.ContainsKey(ControlType.RANGE))
            {
                _rangeItemList.Add("Fader - Horizontal");
                _rangeItemList.Add("Fader - Vertical");
                _rangeItemList.Add("Fader - MultiParameter");
                _rangeItemList.Add("Rotary - Knob");
                _rangeItemList.Add("Rotary - Encoder");
                _rangeItemList.Add("Value - Spinner");
                _rangeItemList.Add("Text Box");
                _rangeItemList.Add("Value - List Box");
                _rangeItemList.Add("Value - Combo Box");
                _rangeItemList.Add("LED - Preset Trigger");
                _menuItemDictionary.Add(ControlType.RANGE, _rangeItemList);
            }

        }
        private static void CreateStringMenuDictionary()
        {

            if (!_menuItemDictionary.ContainsKey(ControlType.STRING))
            {
                _stringItemList.Add("Text Box");
                _stringItemList.Add("Text - Text Label");
                _stringItemList.Add("Text - Text Display");
                _menuItemDictionary.Add(ControlType.STRING, _stringItemList);
            }
        }
        #endregion Control Menu Items --------------------------------------------
    }
}
