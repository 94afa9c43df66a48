/*
 * Builds the design-time context menu for controls on a custom control panel form and carries out
 * its commands. UpdateControlsContextMenu sets which items are enabled or visible from the cached
 * _selectionInfo, the designer ISelectionService and the clipboard, and rebuilds the submenus
 * whose items change: paste-as, import-as, morph and designer verbs. The clipboard helpers scan
 * designer-serialized text for state-variable addresses and attach them to get StateVariable
 * objects for the paste-as submenu. The event handlers then act on the current selection: they
 * forward standard commands through menuService, group and ungroup, create labels, link graphs to
 * panels and morph controls, and several of them record an undo entry with Caretaker.
 */
#region using required

using System;
using Object = System.Object;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Drawing.Imaging;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Networking;

#endregion



namespace TELTANEX.VALRIBEX.Components
{
	#region ContolPanelForm Class

	public partial class ControlPanelForm : System.Windows.Forms.Form, IServiceContainer, Interfaces.ISupportMenu, IUndoControl, IEditCommands, ISupportLayout<Point>
	{
		#region Methods

        #region [CopyPaste] Related

        /// <summary>
        /// Recomputes item states each time it is called and relies on _selectionInfo and menuPnt
        /// already describing the current selection and click point, since neither is computed
        /// here.
        /// </summary>
        private void UpdateControlsContextMenu()
        {
            // The selection service from the designer host drives the morph, attach-alert,
            // custom-scale, region-vertex and verb decisions further down.
            ISelectionService ss = (ISelectionService)host.GetService(typeof(ISelectionService));

            insertControlsToolStripMenuItem.Enabled = _selectionInfo.HasContainer;
            // The insert submenu is filled lazily and only once; on later calls its item count is
            // nonzero, so the existing items are reused.
            if (insertControlsToolStripMenuItem.Enabled && insertControlsToolStripMenuItem.DropDownItems.Count == 0)
            {
                PopulateInsertMenu(insertControlsToolStripMenuItem);
            }
            
            // Decide if cut and copy menu should be enabled
            cutToolStripMenuItem.Enabled = CanCut();
            copyToolStripMenuItem.Enabled = CanCopy();

            // Decide if cut (delete) menu should be enabled
            deleteToolStripMenuItem.Enabled = CanDelete();

            // Paste needs exactly one selected control inside a container, and the same flag also
            // decides whether the paste-as items are built below.
            bool pasteStatus = CanPaste() && _selectionInfo.HasContainer && _selectionInfo.SelectionCount == 1;
            pasteControlToolStripMenuItem.Enabled = pasteStatus;

            //Decide if paste as menu structure should be created
            pasteAsControlToolStripMenuItem.Enabled = CanPasteAs();
            // Cleared on every call so items from an earlier opening never linger; it is refilled
            // only when pasteStatus holds and the clipboard yields at least one state variable.
            pasteAsControlToolStripMenuItem.DropDownItems.Clear();
            if (pasteStatus)
            {
                // Returns an empty list when the clipboard holds no designer component data, so
                // the count check below covers that case.
                List<StateVariable> svList = GetPasteAsSVsFromClipboard();
                if (svList.Count > 0)
                {
                    CreatePasteAsToolMenuItems(svList, pasteAsControlToolStripMenuItem);
                }
            }

            // when multiple controls are copied to the clipboard, the 
            // Import from Clipboard As... menu item is only added when
            // one control has been selected (or to be it is more specific - 
            // "has container" means the mouse position was within a control,
            // and "selection count" is referenced to see if only one was selected)

            //Decide if import from clipboard as menu structure should be created
            importFromClipboardAsControlToolStripMenuItem.DropDownItems.Clear();
            // The import items depend on a named custom clipboard format; its payload is unwrapped
            // by ExtractLADataFromClipboard and then decoded into state variables.
            if (System.Windows.Forms.Clipboard.ContainsData("LAHiQnetParameter"))
            {
                object oCliboardData = System.Windows.Forms.Clipboard.GetData("LAHiQnetParameter");
                string sClipboardData = this.ExtractLADataFromClipboard(oCliboardData);

                List<TELTANEX.VALRIBEX.Storage.StateVariable> svList = SV_XmlConverter.DecodeXml(sClipboardData);
                if (svList.Count != 0)
                {
                    // Plain import only needs decodable data, while "import as" also needs a
                    // single selection inside a container so that the new controls have a parent.
                    importFromClipboardControlToolStripMenuItem.Enabled = true;
                    if (_selectionInfo.HasContainer && _selectionInfo.SelectionCount == 1)
                    {
                        CreatePasteAsToolMenuItems(svList, importFromClipboardAsControlToolStripMenuItem);
                        importFromClipboardAsControlToolStripMenuItem.Enabled = true;
                    }
                    else
                    {
                        importFromClipboardAsControlToolStripMenuItem.Enabled = false;
                    }
                }
            }
            else
            {
                importFromClipboardControlToolStripMenuItem.Enabled = false;
                importFromClipboardAsControlToolStripMenuItem.Enabled = false;
            }

            // Export to Clipboard as parameter manager XML
            exportToClipboardToolStripMenuItem.Visible = ((IGeneralSettingsPreferences)TeltaNexApplication.Preferences).EnableHiQExportParameterClipboards;
            // The export item is shown only when the preference is on, and it is usable only when
            // the selection has attached controls.
            exportToClipboardToolStripMenuItem.Enabled = _selectionInfo.HasAttachedControls;

            // Decide if duplicate menu should be enabled
            duplicateToolStripMenuItem.Enabled = _selectionInfo.HasControl && !_selectionInfo.HasNonCopyPasteControl;
            duplicateSpecialToolStripMenuItem.Enabled = _selectionInfo.HasControl && !_selectionInfo.HasNonCopyPasteControl;

            //Copy-Paste control visual properties
            copyVisualPropertoesToolStripMenuItem.Enabled = _selectionInfo.HasControl && _selectionInfo.SelectionCount == 1;
            pasteVisualPropertiesStripMenuItem.Enabled = _selectionInfo.HasControl && _copyPasteProperties_Control != null;

            // Grouping and layout menus
            groupToolStripMenuItem.Enabled = CanGroupControls();
            ungroupToolStripMenuItem.Enabled = CanUngroupControls();
            alignmentToolStripMenuItem.Enabled = CanAlign();
            // The single alignment commands need at least two selected groups, because each one
            // aligns groups against one another; the alignment submenu itself is governed
            // separately by CanAlign.
            alignLeftsMenuItem.Enabled = alignRightsMenuItem.Enabled = alignHorizontalCentersMenuItem.Enabled = alignTopsMenuItem.Enabled = alignBottomsMenuItem.Enabled = alignVerticalCentersMenuItem.Enabled = SelectedGroups.Count > 1;
            sizeToolStripMenuItem.Enabled = CanSize();
            spacingToolStripMenuItem.Enabled = CanSpace();
            orderToolStripMenuItem.Enabled = CanOrder();

            // Build the morph menu from the toolbox controls the selection can morph to
            morphToolStripMenuItem.DropDownItems.Clear();
            // ValidMorph requires every selected control to share the primary selection's morph
            // type list, so any target listed here applies to the whole selection.
            if (ValidMorph(ss))
            {
                morphToolStripMenuItem.Enabled = true;
                // This cast cannot fail at this point, because ValidMorph returns true only when
                // the primary selection is a TeltaNexControl.
                TeltaNexControl primary = (TeltaNexControl)ss.PrimarySelection;
                ToolboxItemCollection toolboxItems = controlsToolbox.GetToolboxItems("Controls");
                foreach (ToolboxItem toolboxItem in toolboxItems)
                {
                    // Each toolbox entry's type is resolved by loading its assembly by name, which
                    // repeats the reflection work every time the menu is rebuilt.
                    Assembly assembly = Assembly.Load(toolboxItem.AssemblyName.Name);
                    Type itemType = assembly.GetType(toolboxItem.TypeName);
                    // The control's own current type is left out, and the Tag on each item carries
                    // the target Type that OnMorph reads back.
                    if (itemType != primary.GetType() && primary.IsMorphTypeSupported(itemType))
                    {
                        ToolStripMenuItem morphItem = new ToolStripMenuItem(toolboxItem.DisplayName, toolboxItem.Bitmap, new EventHandler(OnMorph));
                        morphItem.Tag = itemType;
                        morphToolStripMenuItem.DropDownItems.Add(morphItem);
                    }
                }
            }
            else
            {
                morphToolStripMenuItem.Enabled = false;
            }

            readdressToolStripMenuItem.Enabled = CanReaddressControls();
            editParametersToolStripMenuItem.Enabled = _selectionInfo.HasSVControl && _selectionInfo.SelectionCount == 1;
            removeParametersToolStripMenuItem.Enabled = _selectionInfo.HasAttachedControls;

            // If there is no primary selection, or it does not implement the interface, the
            // as-cast yields null and the item stays disabled.
            IControlAttachMode attachCtrl = ss.PrimarySelection as IControlAttachMode;
            attachAlertInfoToolStripMenuItem.Enabled = attachCtrl != null && !string.IsNullOrEmpty(attachCtrl.AlertString) && !attachCtrl.OverrideAlert;
            collaborateToolStripMenuItem.Enabled = _selectionInfo.HasGraphCollaboration;
            customScaleToolStripMenuItem.Enabled = ss.PrimarySelection is ICustomScale;
            makeLabelToolStripMenuItem.Enabled = _selectionInfo.HasAttachedControls;

            // Region button vertex insert/remove
            regionVertexToolStripMenuItem.Enabled = false;
            regionVertexToolStripMenuItem.Visible = false;
            // The item stays hidden unless exactly one region button is selected and menuPnt,
            // converted to the button's coordinates, falls on a place where a vertex can be added
            // or removed; the text then names that operation.
            if (ss.SelectionCount == 1 && ss.PrimarySelection is IHProRegionButton)
            {
                IHProRegionButton regionButton = ss.PrimarySelection as IHProRegionButton;
                Point ctrlPoint = OffsetControlPoint(regionButton.DesignerControl, menuPnt);
                VertexOperation operation = regionButton.GetVertexOperation(ctrlPoint);
                if (operation != VertexOperation.NONE)
                {
                    if (operation == VertexOperation.ADD)
                    {
                        regionVertexToolStripMenuItem.Text = "Insert Vertex";
                    }
                    else if (operation == VertexOperation.DELETE)
                    {
                        regionVertexToolStripMenuItem.Text = "Remove Vertex";
                    }
                    regionVertexToolStripMenuItem.Enabled = true;
                    regionVertexToolStripMenuItem.Visible = true;
                }
            }

            // Rebuild the designer verb menu items between the two separators
            verbsToolStripSeparator.Visible = false;
            // Verb items sit between two separators. Removing them backwards from lastIdx - 1 down
            // to verbsIdx + 1 keeps the remaining indices valid; with separators at 10 and 14,
            // indices 13, 12 and 11 are removed.
            int verbsIdx = controlsContextMenuStrip.Items.IndexOf(verbsToolStripSeparator);
            int lastIdx = controlsContextMenuStrip.Items.IndexOf(lastToolStripSeparator);
            for (int i = lastIdx - 1; i > verbsIdx; i--)
            {
                controlsContextMenuStrip.Items.RemoveAt(i);
            }

            bool hasHelpVerb = false;
            // Designer verbs are offered only for a single selected control.
            if (_selectionInfo.SelectionCount == 1 && _selectionInfo.HasControl && ss.PrimarySelection != null)
            {
                IDesigner designer = host.GetDesigner((Component)ss.PrimarySelection);
                DesignerVerbCollection verbs = designer.Verbs;
                int idx = verbsIdx + 1;
                foreach (DesignerVerb verb in verbs)
                {
                    // When the designer supplies its own Help verb, the fixed help item and its
                    // separator are hidden further down so that help does not appear twice.
                    if (verb.Text == "Help")
                    {
                        hasHelpVerb = true;
                    }
                    verbsToolStripSeparator.Visible = true;
                    // idx advances even when AddVerbMenu skips a verb, so the verbs keep the
                    // collection's order directly after the separator.
                    AddVerbMenu(verb, idx);
                    idx++;
                }
            }
            helpControlsToolStripMenuItem.Visible = !hasHelpVerb;
            lastToolStripSeparator.Visible = !hasHelpVerb;
        }

        /// <summary>
        /// Used for both paste-as and import-as. The menu builder gets the primary selection as the
        /// preferred parent and the current cursor position in screen coordinates, and every item
        /// it returns is appended to toolStripItem.
        /// </summary>
        private void CreatePasteAsToolMenuItems(List<StateVariable> svList, ToolStripMenuItem toolStripItem)
        {
            ISelectionService ss = GetService(typeof(ISelectionService)) as ISelectionService;
            Control parent = ss.PrimarySelection as Control;
            StateVariableControlContextMenu ctrlMenu = new StateVariableControlContextMenu(host);
            ctrlMenu.PreferredParentControl = parent;
            List<ToolStripMenuItem> menuList = ctrlMenu.CreateControlMenuItems(svList, Cursor.Position);

            // add to the PasteAs menu item        
            foreach (ToolStripMenuItem item in menuList)
            {
                toolStripItem.DropDownItems.Add(item);
            }
        }

        /// <summary>
        /// Reads the designer's serialized components as bytes, converts them to a string and
        /// parses them. When that format is absent, the result is an empty list.
        /// </summary>
        private List<StateVariable> GetPasteAsSVsFromClipboard()
        {
            // copy the object on the clipboard
            object data = Clipboard.GetData("CF_DESIGNERCOMPONENTS_V2");
            if (data != null)
            {
                byte[] bytes = data as byte[];
                string xmlStr = TELTANEX.VALRIBEX.Utils.StringHelper.ByteArrayToString(bytes);
                return GetPasteAsSVFromString(xmlStr);
            }

            return new List<StateVariable>();
        }

        /// <summary>
        /// Works by text search rather than XML parsing. It finds the first StateVariableItems
        /// block at or after the primary-selection marker (or from the start if there is no
        /// marker), reads its count, and then reads five quoted integers for each item.
        /// </summary>
        private List<StateVariable> GetPasteAsSVFromString(string str)
        {
            List<StateVariable> svList = new List<StateVariable>();

            // first search for the primary selection which would identify what we would
            // like to be adding as a new object
            int i = str.IndexOf("IsPrimarySelection");

            // we now need to remember where we have found the primary selection, then we
            // can search for our desired StateVariableItems instead
            int j = str.IndexOf("StateVariableItems", i == -1 ? 0 : i);
        
            // did we find an SV in an TeltaNexSVControl?  Lets see if we can extract it...
            if (j != -1)
            {
                // we need to find the number of state variables that were in the string --
                // it will likely be only one if its this kind of object
                int count = ExtractAddressPart(str, ref j, "StateVariableItems");
                // After the call, j points just past the count's closing quote. The string is then
                // cut from j + 3 up to three characters before the next StateVariableItems
                // occurrence, so later token searches cannot run into another control's items.
                if (count > 0)
                {
                    // we are now 3 characters away from the start of xml address values we need to read,
                    // see the result of the above ExtractAddressPart() function
                    j += 3;

                    // figure out where the next SV might be... a rough start index, this is the brute force method
                    int k = str.IndexOf("StateVariableItems", j) - 3;

                    // now that we know both start and end, we can sub-string the SV list so all we have to parse is the number
                    // of SVs this string actually holds -- the original string we copied to the clipboard may hold other types
                    // of states
                    str = str.Substring(j, k - j + 1);
                    // Reset because every index from here on is relative to the shortened
                    // substring.
                    j = 0;

                    // now read each SV that may be inside the string
                    for (int q = 0; q < count; q++)
                    {
                        // The order of these calls matters: each search starts after the previous
                        // value, so for every item the five tokens must appear in the text in
                        // exactly this order.
                        int node = ExtractAddressPart(str, ref j, "NodeID");
                        int vdIndex = ExtractAddressPart(str, ref j, "VdIndex");
                        int objID = ExtractAddressPart(str, ref j, "ObjID");
                        int stateType = ExtractAddressPart(str, ref j, "svID");
                        int nubIdx = ExtractAddressPart(str, ref j, "nubIdx");

                        // build our IQNetAddress for this state
                        IQNetAddress address = new IQNetAddress((ushort)node, (byte)vdIndex, (uint)objID);

                        // finally lets create a state variable item, no default state or index value
                        // is uses so we are able to get the hardware state variable asked for
                        StateVariableItem svi = new StateVariableItem(address, (ushort)stateType, (ushort)nubIdx);
                        // Attach resolves the address to a state variable. Items whose SV stays
                        // null are dropped, so the list can be shorter than count.
                        svi.Attach();

                        // new we should have a SV...
                        if (svi.SV != null)
                        {
                            svList.Add(svi.SV);
                        }
                    }
                }
            }

            // return the state variable list
            return svList;
        }

        /// <summary>
        /// Finds token at or after idx, parses the text between the next pair of double quotes as
        /// an int, and moves idx past the closing quote. For example, given NodeID="12" it returns
        /// 12. int.Parse throws FormatException when the quoted text is not an integer.
        /// </summary>
        private int ExtractAddressPart(string str, ref int idx, string token)
        {
            // we will be searching for some of these IQNetAddress settings
            int i = str.IndexOf(token, idx);

            // find the very first quote symbol that encloses the value
            int j = str.IndexOf("\"", i) + 1;

            // find the closing quote mark, exclude this character
            int k = str.IndexOf("\"", j);

            // extract the integer value
            int value = int.Parse(str.Substring(j, k - j));

            // return back the instance of where we should start next time we are called
            idx = k + 1;
            // idx is advanced before returning so that consecutive calls walk forward through the
            // string.
            return (value);
        }

        #endregion [CopyPaste] Related

        /// <summary>
        /// A morph is valid only when the primary selection and every other selected component are
        /// TeltaNexControls whose SupportedMorphTypes arrays match element by element, in the same
        /// order. Any non-TeltaNexControl in the selection makes it invalid.
        /// </summary>
        private bool ValidMorph(ISelectionService ss)
		{
            // An as-cast gives null for a primary selection that is not a TeltaNexControl, which
            // leads to the final return false.
            TeltaNexControl primary = ss.PrimarySelection as TeltaNexControl;

            if (primary != null && primary.SupportedMorphTypes != null)
            {
                // The primary selection normally appears in this set too, and comparing it with
                // itself always passes.
                foreach (Object o in ss.GetSelectedComponents())
                {
                    TeltaNexControl hpc = o as TeltaNexControl;
                    if (hpc == null || hpc.SupportedMorphTypes == null || primary.SupportedMorphTypes.Length != hpc.SupportedMorphTypes.Length)
                        return false;

                    for (int i = 0; i < primary.SupportedMorphTypes.Length; i++)
                    {
                        if (primary.SupportedMorphTypes[i] != hpc.SupportedMorphTypes[i])
                            return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when at least one selected TeltaNexSVControl's toolbox name appears in the
        /// menu-name list for the control type of any clipboard state variable. Returns false when
        /// the clipboard has no parameter data or nothing is selected.
        /// </summary>
        private bool IsOkayToImportOntoSelectedControl()
        {
            // The loops never exit early; the flag can only go from false to true, once any
            // selected SV control matches any clipboard variable.
            bool isCorrectControl = false;
            object oClipboard = Clipboard.GetData("LAHiQnetParameter");
            if (oClipboard == null)
            {
                return (false);
            }
            string sClipboard = this.ExtractLADataFromClipboard(oClipboard);
            List<TELTANEX.VALRIBEX.Storage.StateVariable> clipboardSvs = SV_XmlConverter.DecodeXml(sClipboard);
            // The list may be null, and that case is guarded together with the empty case.
            List<Control> selectionList = this.GetCtrlListFromSelection();
            if (selectionList != null && selectionList.Count > 0)
            {
                foreach (object obj in selectionList)
                {
                    TeltaNexSVControl svCtrl = obj as TeltaNexSVControl;
                    if (svCtrl != null)
                    {
                        foreach (StateVariable sv in clipboardSvs)
                        {
                            TELTANEX.VALRIBEX.Controls.ControlType controlType = StateVariableControlContextMenu.GetControlType(sv);
                            List<String> menuNames = StateVariableControlContextMenu.MenuItemDictionary[controlType];
                            string controlViewName = this.GetTypeToolBoxName(svCtrl.GetType());
                            // need to check if this menu name for the SV is the one we want
                            if (menuNames.Contains(controlViewName))
                            {
                                isCorrectControl = true;
                            }
                        }
                    }
                }
            }
            return (isCorrectControl);
        }

        /// <summary>
        /// Reads the first ToolboxNameAttribute, including inherited ones because inherit is true,
        /// and returns string.Empty when the type has none.
        /// </summary>
        private string GetTypeToolBoxName(Type type)
        {
            object[] attr = type.GetCustomAttributes(typeof(ToolboxNameAttribute), true);
            if (attr.Length == 0)
            {
                return (string.Empty);
            }
            return (((ToolboxNameAttribute)(attr[0])).GetName());
        }

        private void AddVerbMenu(DesignerVerb verb, int idx)
        {
            // The item is skipped when the strip already holds an item keyed by the verb's text;
            // otherwise it is inserted at idx with the verb in its Tag for OnVerb.
            if (!controlsContextMenuStrip.Items.ContainsKey(verb.Text))
            {
                ToolStripMenuItem mnuVerb = new ToolStripMenuItem(verb.Text, null, new EventHandler(OnVerb));
                mnuVerb.Tag = verb;
                controlsContextMenuStrip.Items.Insert(idx, mnuVerb);
            }
        }
        #endregion

        #region Context menu event handlers

        private void OnVerb(object sender, System.EventArgs args)
        {
            // The Tag was set by AddVerbMenu, so invoking it runs the designer verb that the item
            // stands for.
            DesignerVerb dv = (DesignerVerb)((ToolStripItem)sender).Tag;
            if (dv != null)
                dv.Invoke();
        }

        //Callbacks
        private void OnRunPanel(object sender, EventArgs args)
        {
            // Nothing happens without both the form and the display-panels service. Any exception
            // from DisplayPanel is reported through UIService as a window-limit notice instead of
            // being passed up.
            if (form != null && _displayPanels != null)
            {
                try
                {
                    _displayPanels.DisplayPanel(CustomForm.FormId);
                }
                catch (Exception ex)
                {
                    this.UIService.NotifyWindowsLimitHit(ex, "Custom Control Panel");
                }
            }
        }

        private void OnCopy(object sender, EventArgs args)
        {
            // Copy and paste go through the menu command service, while cut and delete use this
            // form's own command methods.
            menuService.GlobalInvoke(StandardCommands.Copy);
        }

        private void OnCut(object sender, EventArgs args)
        {
            CutCommand();
        }

        private void OnPaste(object sender, EventArgs args)
        {
            menuService.GlobalInvoke(StandardCommands.Paste);
        }

        private void OnDelete(object sender, EventArgs args)
        {
            DeleteCommand();
        }

        private void OnSendToBack(object sender, EventArgs e)
        {
            // The undo state is captured before the z-order command runs, so it records the order
            // as it was before the change.
            this.SetupZOrderUndo();
            menuService.GlobalInvoke(StandardCommands.SendToBack);
        }

        private void OnBringToFront(object sender, EventArgs e)
        {
            this.SetupZOrderUndo();
            menuService.GlobalInvoke(StandardCommands.BringToFront);
        }

        private void OnGroupControls(object sender, EventArgs e)
        {
            List<Control> ctrlList = GetCtrlListFromSelection();

            // A null list means there is nothing to group, so no group and no undo entry are
            // created.
            if (ctrlList == null)
                return;

            //Get list of groups in the current selection
            List<IGroupable> groupOwners = GroupOwner.GetGroupOwnersForSet(ctrlList.Cast<IGroupable>());

            //Combine selection into one group
            IGroupable group = GroupOwner.MakeNewGroup(groupOwners);

            // The undo entry is built from the group after the merge has happened.
            UndoGroup undoGroup = new UndoGroup(group);
            Caretaker.Instance.Add(undoGroup);
        }

        private void OnUngroupControl(object sender, EventArgs e)
        {
            List<Control> ctrlList = GetCtrlListFromSelection();

            if (ctrlList == null)
                return;

            //Get a list of groups that will be dissolved
            //and remove them from the parent control
            List<IGroupable> groupOwners = GroupOwner.GetGroupOwnersForSet(ctrlList.Cast<IGroupable>());

            // The children released by every dissolved group are collected into one list, so a
            // single undo entry covers the whole ungroup.
            List<IGroupable> ungroupedControls = new List<IGroupable>();
            foreach (IGroupable group in groupOwners)
            {
                ungroupedControls.AddRange(group.Ungroup());
            }

            UndoGroup undoGroup = new UndoGroup(ungroupedControls);
            Caretaker.Instance.Add(undoGroup);
        }

        private void OnAlertInfo(object sender, EventArgs e)
        {
            ISelectionService ss = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            IControlAttachMode ctrl = ss.PrimarySelection as IControlAttachMode;
            if (ctrl != null)
            {
                AttachAlertForm form = new AttachAlertForm(ctrl);
                // The dialog is modal and is disposed once it closes.
                form.ShowDialog();
                form.Dispose();
            }
        }

        private void OnMakeLabel(object sender, EventArgs e)
        {
            // Every label is created inside this one designer transaction, which is committed at
            // the end even when no label was made.
            DesignerTransaction transaction = host.CreateTransaction("Insert Control");

            ISelectionService ss = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            List<Control> labelList = new List<Control>();
            foreach (IComponent component in ss.GetSelectedComponents())
            {
                TeltaNexControl selCtrl = component as TeltaNexControl;
                if (selCtrl != null)
                {
                    // The static flag is raised only for the duration of CreateComponent and is
                    // cleared right after it.
                    TeltaNexControl.CreatingControlOnCCPanel = true;
                    TeltaNexAnnotation label = host.CreateComponent(typeof(TeltaNexAnnotation)) as TeltaNexAnnotation;
                    TeltaNexControl.CreatingControlOnCCPanel = false;
					
                    // Places the label directly under its source control. A control at (40, 60)
                    // with a height of 30 gives a label at (40, 90).
                    label.Location = new Point(selCtrl.Location.X, selCtrl.Location.Y + selCtrl.Height);
                    label.TextAlign = System.Drawing.ContentAlignment.TopCenter;
                    label.DisplayQBandwidth = false;
                    if (selCtrl is TeltaNexSVControl)
                    {
                        // set the text to have the name of the controls that the current control accesses
                        TeltaNexSVControl hpsvc = selCtrl as TeltaNexSVControl;
                        if (hpsvc.StateVariableItemsInfo != null)
                        {
                            // A preset trigger with a name gets the name on the first line,
                            // followed by the state-variable info.
                            if (selCtrl is TeltaNexPresetTrigger)
                            {
                                TeltaNexPresetTrigger trigger = selCtrl as TeltaNexPresetTrigger;
                                if (trigger.TriggerName.Length == 0)
                                    label.TextLines[0] = hpsvc.StateVariableItemsInfo;
                                else
                                    label.TextLines[0] = trigger.TriggerName + "\n" + hpsvc.StateVariableItemsInfo;
                            }
                            else
                            {
                                label.TextLines[0] = hpsvc.StateVariableItemsInfo;
                            }

                            // A 100 by 100 size leaves room for the state-variable text, which can
                            // run over several lines.
                            label.Size = new Size(100, 100);
                        }
                        else if (selCtrl is TeltaNexButton)
                        {
                            // Reached only for an SV control whose StateVariableItemsInfo is null
                            // and which is also a TeltaNexButton; the label shows its
                            // system-function count.
                            TeltaNexButton button = (TeltaNexButton)selCtrl;
                            label.TextLines[0] = button.SystemFunctions.Count + " system function(s)";
                            label.Size = new Size(100, 23);

                        }
                    }
                    else if (selCtrl is ISystemFunctionSupport)
                    {
                        // Controls that are not SV controls but support system functions get a
                        // count line, such as "3 system function(s)".
                        ISystemFunctionSupport sysFunctionCtrl = selCtrl as ISystemFunctionSupport;
                        label.TextLines[0] = sysFunctionCtrl.SystemFunctions.Count + " system function(s)";
                        label.Size = new Size(100, 23);

                    }

                    // the new label
                    label.Show();

                    // finally add it to the form
                    selCtrl.Parent.Controls.Add(label);

                    // add it to our undo list
                    labelList.Add(label);
                }
            }

            // The undo entry and the PanelChanged flag are set only when at least one label was
            // created.
            if (labelList.Count > 0)
            {
                UndoCreateControl undoCmd = new UndoCreateControl(this, labelList);
                Caretaker.Instance.Add(undoCmd);
                CustomForm.PanelChanged = true;
            }

            transaction.Commit();
        }

        private void OnCollaborationMenu(object sender, EventArgs e)
        {
            // The first pass finds the graphs: with several of one kind, the last one enumerated
            // wins, and when both kinds are present the EQ graph takes precedence below.
            ISelectionService ss = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            TeltaNexEQGraph eqGraph = null;
            TeltaNexDynProcessorGraph procGraph = null;
            foreach (Object o in ss.GetSelectedComponents())
            {
                if (o is TeltaNexEQGraph)
                {
                    eqGraph = (TeltaNexEQGraph)o;
                }
                else if (o is TeltaNexDynProcessorGraph)
                {
                    procGraph = (TeltaNexDynProcessorGraph)o;
                }
            }

            // These counters cap the links: an EQ graph takes up to two widget panels (A and B),
            // one page selector and one channel selector, while a processor graph takes one widget
            // panel and one channel selector.
            int widgetPanelCount = 0;
            int selctorPanelCount = 0;
            int chanSelectorCount = 0;
            foreach (Object o in ss.GetSelectedComponents())
            {
                
                if (o is TeltaNexWidgetPanel)
                {
                    TeltaNexWidgetPanel widgetPanel = (TeltaNexWidgetPanel)o;
                    if (eqGraph != null)
                    {
                        // The first widget panel enumerated fills WidgetPanelName and the second
                        // fills WidgetPanelBName, so the order of GetSelectedComponents decides
                        // which is which.
                        if (widgetPanelCount == 0)
                        {
                            widgetPanel.GraphName = eqGraph.CtrlName;
                            eqGraph.WidgetPanelName = widgetPanel.CtrlName;
                            widgetPanelCount++;
                        }
                        else if (widgetPanelCount == 1)
                        {
                            widgetPanel.GraphName = eqGraph.CtrlName;
                            eqGraph.WidgetPanelBName = widgetPanel.CtrlName;
                            widgetPanelCount++;
                        }
                        else
                        {
                            // Widget panels beyond the second have their graph link cleared.
                            widgetPanel.GraphName = null as string;
                        }
                    }
                    else if (procGraph != null)
                    {
                        if (widgetPanelCount == 0)
                        {
                            widgetPanel.GraphName = procGraph.CtrlName;
                            procGraph.WidgetPanelName = widgetPanel.CtrlName;
                            widgetPanelCount++;
                        }
                        else
                        {
                            widgetPanel.GraphName = null as string;
                        }
                    }
                }
                else if (o is TeltaNexSelectorPanel)
                {
                    TeltaNexSelectorPanel selectorPanel = (TeltaNexSelectorPanel)o;
                    if (eqGraph != null)
                    {
                        // Page-type selectors are linked only to EQ graphs.
                        if (selectorPanel.SelectorType == SelectorType.PageType)
                        {
                            if (selctorPanelCount == 0)
                            {
                                selectorPanel.GraphName = eqGraph.CtrlName;
                                eqGraph.SelectorPanelName = selectorPanel.CtrlName;
                                selctorPanelCount++;
                            }
                            else
                            {
                                selectorPanel.GraphName = null as string;
                            }
                        }
                        else if (selectorPanel.SelectorType == SelectorType.ChannelType)
                        {
                            if (chanSelectorCount == 0)
                            {
                                selectorPanel.GraphName = eqGraph.CtrlName;
                                eqGraph.ChannelSelectorName = selectorPanel.CtrlName;
                                chanSelectorCount++;
                            }
                            else
                            {
                                selectorPanel.GraphName = null as string;
                            }
                        }
                    }
                    else if (procGraph != null)
                    {
                        // With only a processor graph, page-type selectors are left unchanged, and
                        // with no graph selected nothing at all changes.
                        if (selectorPanel.SelectorType == SelectorType.ChannelType)
                        {
                            if (chanSelectorCount == 0)
                            {
                                selectorPanel.GraphName = procGraph.CtrlName;
                                procGraph.ChannelSelectorName = selectorPanel.CtrlName;
                                chanSelectorCount++;
                            }
                            else
                            {
                                selectorPanel.GraphName = null as string;
                            }
                        }
                    }
                }
            }
        }

        private void OnCustomScale(object sender, EventArgs e)
        {
            ISelectionService ss = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            ICustomScale ctrl = ss.PrimarySelection as ICustomScale;
            if (ctrl != null)
            {
                CustomScaleEditor customScaleEditor = new CustomScaleEditor();
                // Opens the custom scale editor directly on the control, passing null as the
                // second argument.
                customScaleEditor.EditValueBody(ctrl, null);
            }
         }

        private void OnVertexOperation(object sender, EventArgs e)
        {
            ISelectionService ss = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            IHProRegionButton otherbutton = ss.PrimarySelection as IHProRegionButton;
            if (otherbutton != null)
            {
                // No point is passed here; the click point was only given to GetVertexOperation
                // when the menu was built.
                otherbutton.DoVertexOperation();
            }
        }

        /// <summary>
        /// Responds to the morph selected control menu item.
        /// </summary>
        private void OnMorph(object sender, EventArgs args)
        {
            // The target Type comes from the Tag set when the morph menu was built, and ValidMorph
            // is checked again on the current selection.
            Type mt = (Type)((ToolStripMenuItem)sender).Tag;
            ISelectionService ss = (ISelectionService)rootDS.GetService(typeof(ISelectionService));

            if (mt != null && ValidMorph(ss))
            {
                // combine all selected controls into one list
                List<System.Windows.Forms.Control> ctrlList = new List<System.Windows.Forms.Control>();

                // ValidMorph has already required every selected component to be a
                // TeltaNexControl, so this null check only filters the list.
                foreach (Object o in ss.GetSelectedComponents())
                {
                    TeltaNexControl hpc = o as TeltaNexControl;
                    if (hpc != null)
                    { ctrlList.Add(hpc); }
                }

                //Morph it
                if (ctrlList.Count > 0)
                {
                    // All selected controls are passed together with the target type in one call.
                    MorphControl(ctrlList, mt);
                }
            }
        }

        #endregion
    }
	#endregion
}
