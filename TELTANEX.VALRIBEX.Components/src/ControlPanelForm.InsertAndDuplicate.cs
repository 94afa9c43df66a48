using System;
using Object = System.Object;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Linq;

using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    #region Mimic Backdrop Designer
    /// <summary>
    /// This class is a Windows Form that contains the ControlPanelDesigner for
    /// the user to design His or Her mimic panels.As far as the form is concerned
    /// this is just a normal Windows form.
    /// 
    /// TeltaNexForm inherits from System.Windows.Forms.Form, therefore all rules
    /// that apply to System.Windows.Forms apply to TeltaNexForms.
    /// </summary>
    /// 
    public partial class ControlPanelForm
        : Form,
        IServiceContainer,
        IServiceProvider,
        ISupportMenu,
        IUndoControl,
        IEditCommands,
        TELTANEX.VALRIBEX.Controls.ISupportLayout<Point>

    {
        private void MorphControl(List<Control> oldCtrlList, Type newType)
        {
            IDesignerHost lHost = (IDesignerHost)oldCtrlList[0].Container;
            List<Control> newCtrlList = new List<Control>();

            // The group structure is copied once, before any control is replaced, so it reflects
            // the original groups. Each new control is inserted into this copy below.
            IEnumerable<IGroupable> oldGroupStructure = GroupOwner.DuplicateGroupStructure(GroupOwner.GetGroupOwnersForSet(oldCtrlList.OfType<IGroupable>()));
            foreach (TeltaNexControl oldControl in oldCtrlList)
            {
                // create new control
                TeltaNexControl newControl;
                // The two flags are raised only around CreateComponent. This keeps the creation
                // from being handled as a separate user action. The finally block clears them
                // again even when creation throws.
                try
                {
                    this.bProcessingUndo = true;
                    TeltaNexControl.CreatingControlOnCCPanel = true;
                    newControl = (TeltaNexControl)lHost.CreateComponent(newType);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    TeltaNexControl.CreatingControlOnCCPanel = false;
                    this.bProcessingUndo = false;
                }

                // assess compatibility between the control type and its mapped state variables
                // if the new control type doesn't support the mapped state variables, cancel this operation with a messagebox
                if (oldControl is TeltaNexSVControl)
                {
                    TeltaNexSVControl oldSVControl = (TeltaNexSVControl)oldControl;
                    StateVariableItem primary = oldSVControl.GetPrimarySVItem();
                    if (primary != null && primary.SV != null)
                    {
                        // Every flag in the state variable's compatibility mask must also be set
                        // in the new control type. For example, a mask of 0110 against a type of
                        // 0100 gives 0100 & 0110 = 0100, which is not 0110, so the control is
                        // rejected.
                        if (newControl.ControlType == eControlCompatibility.NotApplicable
                                || (primary.ControlCompatibility & newControl.ControlType) != primary.ControlCompatibility)
                        {
                            lHost.DestroyComponent(newControl);
                            MessageBox.Show("The target control is incompatible with source state variable", "Morphing Problem", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // Leaving the loop here keeps only the controls already replaced, so the
                            // undo entry and the destroy loop below cover exactly those.
                            oldCtrlList = oldCtrlList.GetRange(0, newCtrlList.Count);
                            break;
                        }
                    }
                }

                // add control to new groups
                IDiscreetGroupable old = oldControl;
                IDiscreetGroupable newGrp = newControl;
                // ParentGuid is taken from the old control before MorphMe runs, so the new control
                // joins the same discreet group.
                if (old != null && newGrp != null)
                {
                    newGrp.ParentGuid = old.ParentGuid;
                    foreach (var aGroup in oldGroupStructure)
                    {
                        GroupOwner.InsertDiscreetItemsIntoGroupStructure(aGroup, newGrp);
                    }
                }

                // get parent of old control
                Control oldControlParent = oldControl.Parent;

                // duplicate widget assignments so we can work with old and new controls
                WidgetAssignment[] wAssignments = null;
                if (oldControlParent is TeltaNexWidgetPanel)
                {
                    TeltaNexWidgetPanel hwp = (TeltaNexWidgetPanel)oldControlParent;
                    // The assignments are copied element by element so the panel's own array is
                    // left untouched until the whole replacement array is written back below.
                    WidgetAssignment[] origAssignments = hwp.WidgetAssignments;
                    if (origAssignments != null)
                    {
                        wAssignments = new WidgetAssignment[origAssignments.Length];
                        for (int i = 0; i < origAssignments.Length; i++)
                        {
                            wAssignments[i] = new WidgetAssignment(origAssignments[i]);
                        }
                    }
                }

                // morph from one to the other
                newControl.MorphMe(oldControl);
                if (oldControl is TeltaNexSVControl && newControl is TeltaNexSVControl)
                {
                    // This is necessary to get the state variable mappings in the desired 
                    // order because the new control is initialized before those SVs are mapped, which 
                    // is where the primary selections are made.
                    TeltaNexSVControl newSVCtrl = (TeltaNexSVControl)newControl;
                    TeltaNexSVControl oldSVCtrl = (TeltaNexSVControl)oldControl;
                    // StateVariableItems is borrowed from the old control only when the new
                    // control has none. Attach must run after MorphMe so the primary selections
                    // follow the mapping order.
                    if (newSVCtrl.StateVariableItems == null)
                    {
                        newSVCtrl.StateVariableItems = oldSVCtrl.StateVariableItems;
                    }
                    newSVCtrl.Attach();
                }

                // The index must be read before Add. Add appends the new control at the end,
                // RemoveAt(ndx) removes the old control from its slot, and SetChildIndex moves the
                // new control into that slot, keeping the z-order. For example, with the old
                // control at index 2 of 5, the new control ends up at index 2.
                int ndx = oldControl.Parent.Controls.GetChildIndex(oldControl);
                oldControlParent.Controls.Add(newControl);
                oldControlParent.Controls.RemoveAt(ndx);
                oldControlParent.Controls.SetChildIndex(newControl, ndx);
                // The old control is added back to the parent, at the end of the collection, so it
                // stays parented until the destroy loop below detaches it.
                oldControl.Parent = oldControlParent;

                // reassign widget names so the widget panel picks up the new control
                if (wAssignments != null)
                {
                    TeltaNexWidgetPanel hwp = (TeltaNexWidgetPanel)oldControlParent;
                    foreach (WidgetAssignment wa in wAssignments)
                    {
                        // Only assignments that point at the replaced control are redirected. The
                        // cast to TeltaNexSVControl assumes that any assigned control's replacement
                        // is a state variable control.
                        if (wa._control == oldControl)
                        {
                            wa._control = (TeltaNexSVControl)newControl;
                            wa._controlName = newControl.CtrlName;
                        }
                    }
                    hwp.WidgetAssignments = wAssignments;
                }

                // add new control to control list
                newCtrlList.Add(newControl);
            }

            if (newCtrlList.Count == 0)
            {
                return;
            }

            // add undo operation to caretaker
            UndoMorphControl uCmd = new UndoMorphControl(this, oldCtrlList, newCtrlList);
            // One undo command covers every control in the list. It is recorded before the old
            // controls are destroyed, so it holds both the old and the new lists.
            Caretaker.Instance.Add(uCmd);

            // destroy old controls
            foreach (TeltaNexControl c in oldCtrlList)
            {
                c.Parent = null;
                lHost.DestroyComponent(c);
            }

            // Current panel has changed
            form.PanelChanged = true;

            // set selection to new controls
            ISelectionService selectionService =
            (ISelectionService)lHost.GetService(typeof(ISelectionService));
            selectionService.SetSelectedComponents(newCtrlList.ToArray(), SelectionTypes.Click);
        }

        // event handler for insert control
        private void OnInsertControl(Object sender, EventArgs args)
        {
            ToolboxItem item = null;
            if (sender is ToolStripMenuItem)
            {
                item = (ToolboxItem)((ToolStripMenuItem)sender).Tag;
            }
            if (item != null)
            {
                ISelectionService select =
                    (ISelectionService)rootDS.GetService(typeof(ISelectionService));
                // With nothing selected, the control is inserted into the panel form itself.
                Control target = select.PrimarySelection == null ? (Control)CustomForm :
                                                    (Control)select.PrimarySelection;

                // get the control type from the item, and insert into the primary selection
                Type ctrlType = item.GetType(Host);
                // menuPnt is in CustomForm coordinates and is converted into the target's
                // coordinates.
                Point location = OffsetControlPoint(target, menuPnt);
                InsertControl(ctrlType, location, target);
            }
        }

        // this finds the surface location of a child control parented by surface
        // this also works for the custom control panel as CustomForm
        private Point OffsetControlPoint(Control ctrl, Point pnt)
        {
            int dx = 0, dy = 0;
            // This walks up the parent chain until CustomForm is reached, so ctrl must be
            // CustomForm or one of its descendants. Otherwise Parent eventually becomes null. For
            // example, a point of (100,80) with a target at (30,20) inside a panel at (10,10)
            // gives (60,50).
            while (ctrl != CustomForm)
            {
                dx = dx - ctrl.Location.X;
                dy = dy - ctrl.Location.Y;
                ctrl = ctrl.Parent;
            }
            pnt.Offset(dx, dy);
            return pnt;
        }

        public ToolStripMenuItem CreateControlMenuItem(ToolboxItem item)
        {
            ToolStripMenuItem tsmi = new ToolStripMenuItem(item.DisplayName,
                item.Bitmap, new EventHandler(this.OnInsertControl));
            tsmi.Tag = item;
            return tsmi;
        }

        public static void SetMenuItemImage(ToolStripMenuItem menuItem, string filename)
        {
            if (menuItem == null)
            {
                return;
            }
            string imagePath = "TELTANEX.VALRIBEX.Controls.Images." + filename;
            Assembly asm = Assembly.GetAssembly(typeof(TeltaNexControl));

            // GetManifestResourceStream returns null when no resource has this name, and the
            // Bitmap constructor then throws. The file name must match an embedded image in the
            // controls assembly.
            menuItem.Image = new Bitmap(asm.GetManifestResourceStream(imagePath));
        }

        // private helper methods
        private void PopulateInsertMenu(ToolStripMenuItem parentMenu)
        {
            AddSubMenu(parentMenu, "Controls", "Controls.png");
            AddSubMenu(parentMenu, "Containers", "Containers.png");
            AddSubMenu(parentMenu, "Graphics", "Graphics.png");
            AddSubMenu(parentMenu, "Graphs", "Graphs.png");
        }

        private void AddSubMenu(ToolStripMenuItem parentMenu, string menuName, string filename)
        {
            // add new submenu to menu
            ToolStripMenuItem newSubMenu = new ToolStripMenuItem(menuName);
            SetMenuItemImage(newSubMenu, filename);
            parentMenu.DropDownItems.Add(newSubMenu);

            // add controls to submenu
            IToolboxService tService = (IToolboxService)host.GetService(typeof(IToolboxService));
            // The submenu name doubles as the toolbox category, so each menu name must match a
            // toolbox category name.
            ToolboxItemCollection icoll = tService.GetToolboxItems(menuName);
            foreach (ToolboxItem item in icoll)
            {
                ToolStripMenuItem menuItem = CreateControlMenuItem(item);
                newSubMenu.DropDownItems.Add(menuItem);
            }
        }

        #region CopyRepeat
        /// <summary>
        /// Copy Repeat creates multiple copies of the selected control(s).
        /// Each duplicate is adjusted by the specified gridsize in the x
        /// and y adjustment boxes. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCopyRepeat(Object sender, EventArgs e)
        {
            List<Control> ctrlList = GetCtrlListFromSelection();
            // GetCtrlListFromSelection returns null rather than an empty list, so this check also
            // covers selections that contain no controls.
            if (ctrlList == null)
            {
                MessageBox.Show("Must have a control selected to use this feature");
                return;
            }
            CopyRepeatForm frm = CreateDuplicateSpecialForm(ctrlList);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                DuplicateControls(frm, ctrlList);
            }
        }
        #endregion

        #region DuplicateSpecial

        private CopyRepeatForm CreateDuplicateSpecialForm(List<Control> ctrlList)
        {
            // The bounds start at the extreme integer values. This relies on the list being
            // non-empty, which the null check in the callers guarantees.
            int xMin = int.MaxValue;
            int xMax = int.MinValue;
            int yMin = int.MaxValue;
            int yMax = int.MinValue;
            foreach (Control ctrl in ctrlList)
            {
                if (ctrl.Location.X < xMin)
                {
                    xMin = ctrl.Location.X;
                }
                if ((ctrl.Location.X + ctrl.Size.Width) > xMax)
                {
                    xMax = ctrl.Location.X + ctrl.Size.Width;
                }
                if (ctrl.Location.Y < yMin)
                {
                    yMin = ctrl.Location.Y;
                }
                if ((ctrl.Location.Y + ctrl.Size.Height) > yMax)
                {
                    yMax = ctrl.Location.Y + ctrl.Size.Height;
                }
            }
            CopyRepeatForm frm = new CopyRepeatForm();
            frm.XGridSize = this.gridSize.Width;
            frm.YGridSize = this.gridSize.Height;
            // The default step is the width of the selection's bounding box plus one grid cell.
            // For example, controls spanning x = 10 to 110 with a grid of 8 give a step of 108.
            frm.XDirection = xMax - xMin + this.gridSize.Width;
            frm.YDirection = yMax - yMin + this.gridSize.Height;

            AssessReaddressModes(ctrlList, frm);

            return frm;
        }

        private bool AssessReaddressModes(List<Control> ctrlList, CopyRepeatForm frm)
        {
            // Only controls that implement IHProAddressBumpable are inspected. Others in the
            // selection have no effect on the form's options.
            for (int i = 0; i < ctrlList.Count; i++)
            {
                IHProAddressBumpable test = ctrlList[i] as IHProAddressBumpable;

                if (test != null)
                {
                    // if we find a container, we must recursively call AssessReadressModes to 
                    // fill the frm.IsAllChildrenOfContainerInSelectedPanel property
                    TeltaNexPanel panel = test as TeltaNexPanel;
                    if (panel != null)
                    {
                        List<Control> ctrls = new List<Control>();
                        foreach (Control ctrl in panel.Controls)
                        {
                            ctrls.Add(ctrl);
                        }
                        // A false result from a child list ends the whole scan, including in the
                        // callers further up the recursion.
                        if (!AssessReaddressModes(ctrls, frm))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        TeltaNexTabControl2 tabPanel = test as TeltaNexTabControl2;
                        if (tabPanel != null)
                        {
                            foreach (Control ctrl in tabPanel.Controls)
                            {
                                TeltaNexTabPage2 tabPage = ctrl as TeltaNexTabPage2;
                                if (tabPage != null)
                                {
                                    List<Control> ctrls = new List<Control>();
                                    foreach (Control tabPageCtrl in tabPage.Controls)
                                    {
                                        ctrls.Add(tabPageCtrl);
                                    }
                                    if (!AssessReaddressModes(ctrls, frm))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }

                        IDeviceStateLogicSupport dSupport = ctrlList[i] as IDeviceStateLogicSupport;
                        ISystemFunctionSupport sfSupport = ctrlList[i] as ISystemFunctionSupport;
                        // The first system function or device state logic control decides the
                        // options. Every branch below returns false, which stops the scan at that
                        // control.
                        if (sfSupport != null || dSupport != null)
                        {
                            #region System Control Function and Device State Logic controls
                            int numFuncAssigned = 0;
                            TeltaNexSVControl svControl = ctrlList[i] as TeltaNexSVControl;
                            if (sfSupport != null && sfSupport.SystemFunctions.Count > 0)
                            {
                                foreach (SystemFunction func in sfSupport.SystemFunctions)
                                {
                                    if (func.HasDeviceAddress)
                                    {
                                        numFuncAssigned++;
                                    }
                                }
                                // Any system function that has a device address makes node options
                                // available. Otherwise only system function options are offered.
                                if (numFuncAssigned > 0)
                                {
                                    frm.EnableNodeAssignmentOptions = true;
                                }
                                else
                                {
                                    frm.EnableSystemFuncAssignmentOptions = true;
                                }
                                return false;
                            }
                            else if (svControl != null && svControl.StateVariableItems.Length > 0)
                            {
                                frm.EnableAllAssignmentOptions = true;
                                return false;
                            }
                            else if (dSupport != null && dSupport.DeviceStateLogic.NodeEventList.Count > 0)
                            {
                                frm.EnableNodeAssignmentOptions = true;
                                return false;
                            }
                            else
                            {
                                frm.EnableAssignmentSelectionCombo(false);
                                return false;
                            }
                            #endregion
                        }

                        #region GenericSVControls
                        TeltaNexSVControl sv = ctrlList[i] as TeltaNexSVControl;
                        // Generic state variable controls set options without stopping the scan,
                        // so a later control in the list can still change the form.
                        if (sv != null)
                        {
                            if ((sv is TeltaNexEQGraph && (sv as TeltaNexEQGraph).GetSVIList().Count > 0)
                                    || (sv is TeltaNexDynProcessorGraph && (sv as TeltaNexDynProcessorGraph).GetSVIList().Count > 0))
                            {
                                frm.EnableNodeAndObjectAssignmentOptions = true;
                            }
                            else if (sv is IPresetTriggerLogicSupport)
                            {
                                frm.EnableNodeAssignmentOptions = true;
                            }
                            else if (sv.StateVariableItems.Length > 0)
                            {
                                frm.EnableAllAssignmentOptions = true;
                            }
                        }
                        #endregion
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Compares arguments and sets up decisions appropriately
        /// </summary>
        /// <param name="detatchForReassignment"></param>
        /// <param name="copyParam"></param>
        /// <param name="duplicateInfo"></param>
        private void EvaluateDetachedOrReassigned(bool detatchForReassignment, bool copyParam, DuplicateInfo duplicateInfo)
        {
            // Detach is false only when parameters are copied and detaching was not requested.
            if (detatchForReassignment || (!copyParam && !detatchForReassignment))
            {
                duplicateInfo.Detach = true;
            }
            // Any non-zero increment also switches on reassignment, independently of Detach.
            if (duplicateInfo.IncrementValue != 0)
            {
                duplicateInfo.Reassign = true;
            }
        }
        private List<Control> DuplicateControls(CopyRepeatForm frm, List<Control> ctrlList)
        {
            int NewObjectId = 0;

            // Increment information
            int Increment = 0;
            // Zero means no address bump type was chosen. It is used when none of the increment
            // options is set.
            BumpType AddrBumpType = 0;

            // if Increment By parameter, check to see if anything other than address assignment is being incremented
            if (frm.IncrementNode)
            {
                Increment = frm.IncrementNodeValue;
                AddrBumpType = BumpType.Node;
            }
            else if (frm.IncrementObject)
            {
                Increment = frm.IncrementObjectValue;
                AddrBumpType = BumpType.Object;
            }
            else if (frm.IncrementParameter)
            {
                Increment = frm.IncrementParameterValue;
                AddrBumpType = BumpType.Parameter;
            }

            // setup control list for undo
            List<Control> undoCtrlList = new List<Control>();

            // get top level controls
            List<Control> topLevelCtrls = GetTopLevelControls(ctrlList, ref NewObjectId);

            // get up decision switches from arguments
            DuplicateInfo duplicateInfo
                = new DuplicateInfo(Increment, frm.Rows, frm.Columns, frm.XDirection,
                    frm.YDirection, frm.LayoutType, AddrBumpType);
            EvaluateDetachedOrReassigned(frm.DetatchForReassignment, frm.CopyParameter, duplicateInfo);

            // for number of copies from form
            // this duplicates the control list for each successive control until all controls are duplicated into successive copies
            // increment the x and y values appropriately
            for (int i = 0; i < frm.NumberCopies; i++)
            {
                // Copy the original groups structures
                IEnumerable<IGroupable> copiedGroupStructure = DuplicateGroupStructureForControls(ctrlList);
                List<IGroupable> topLevelGroupables = new List<IGroupable>();

                // loop through the controls and create copies
                foreach (Control ctrl in topLevelCtrls)
                {

                    // check if it's a valid control
                    if (IsValidDuplicatePosition(ctrl, duplicateInfo))
                    {
                        // create the controls
                        this.bProcessingUndo = true;
                        List<Control> newControls = CreateDuplicateControls(ctrl, duplicateInfo, ref NewObjectId);
                        // add controls to undo list
                        undoCtrlList.AddRange(newControls);
                        topLevelGroupables.AddRange(newControls.OfType<IGroupable>());
                    }
                }
                // Only top-level copies are inserted into the copied groups. Children travel
                // inside their copied containers.
                InsertCopiedControlsIntoCopiedGroupStructure(topLevelGroupables, copiedGroupStructure);

                // increment values
                duplicateInfo.Increment();
            }
            // The undo flag is cleared only after all passes are done, and a single undo command
            // then covers every copy from every pass.
            this.bProcessingUndo = false;


            // add undo to caretaker
            UndoCreateControl uCmd = new UndoCreateControl(this, undoCtrlList);
            Caretaker.Instance.Add(uCmd);

            // set current panel has changed
            form.PanelChanged = true;


            // return control list
            return undoCtrlList;
        }

        private bool IsValidDuplicatePosition(Control control, DuplicateInfo duplicateInfo)
        {
            if (control.Location.X + duplicateInfo.CurrentPoint.X < 0 || control.Location.Y + duplicateInfo.CurrentPoint.Y < 0)
            {
                TeltaNexLog.Log(0, logType.Alarm, logCategory.HShell, logPriority.Low, DateTime.Now, "Duplicate Controls", "Can not place control in a negative position on Custom Control Panel.");
                return false;
            }

            return true;
        }

        private List<Control> CreateDuplicateControls(Control ctrl, DuplicateInfo duplicateInfo, ref int tabIndex)
        {
            // get type from ctrl and create a new control
            // apply new control to original parent as a sibling of original control
            Type ctrlType = ctrl.GetType();
            List<Control> newCtrlList = new List<Control>();

            // CreateComponent is outside the try block, so a failure to create the component
            // propagates. Failures during copying are only logged, and the list returned may then
            // be empty.
            Control newCtrl = (Control)host.CreateComponent(ctrlType);
            try
            {
                // this call to CopyServiceableControl is necessary or the mimic comes back incomplete
                if (ctrl is IXMLSerializableControl)
                {
                    TeltaNexControlHelper.CopySerializableControl(newCtrl, (IXMLSerializableControl)ctrl, true, false);
                    // Address bumping or detaching is applied only to controls copied through XML
                    // serialization.
                    DuplicateControl(duplicateInfo, newCtrl);
                }
                else
                {
                    TeltaNexControlHelper.CopyControl(newCtrl, ctrl, true, host);
                }
                // This consumes the caller's counter, so copies made across passes get increasing
                // tab indexes.
                newCtrl.TabIndex = tabIndex++;
                //Set control on surface so we can assign step number and object ID
                newCtrl.Location =
                    new Point(ctrl.Location.X + duplicateInfo.CurrentPoint.X,
                                        ctrl.Location.Y + duplicateInfo.CurrentPoint.Y);

                // safe to add to parent as sibling
                rootDS.ComponentContainer.Add(newCtrl);
                //now add it to the selectionservie, good for multiselect
                IReferenceService rService =
                    rootDS.GetService(typeof(IReferenceService)) as IReferenceService;
                // A Text equal to the source's site name is a default name. The copy gets its own
                // name from the reference service instead of reusing the source's.
                if ((ctrl.Site != null) && newCtrl.Text == ctrl.Site.Name)
                {
                    newCtrl.Text = rService.GetName(newCtrl);
                }
                //make sure to show it
                newCtrl.Show();
                newCtrlList.Add(newCtrl);
                // Add the new control to it's parent
                ctrl.Parent.Controls.Add(newCtrl);
                newCtrl.AllowDrop = ctrl.AllowDrop;

                // This assumes the source is also IDiscreetGroupable whenever the copy is, since
                // both have the same type.
                if (newCtrl is IDiscreetGroupable)
                {
                    (newCtrl as IDiscreetGroupable).ParentGuid = (ctrl as IDiscreetGroupable).ParentGuid;
                }
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex);
            }
            return newCtrlList;
        }

        private int DuplicateControl(DuplicateInfo duplicateInfo, Control newCtrl)
        {
            int NewObjectId = 0;

            // look for Bumpable controls on the panel and set them after the operation
            // only copied composite objects of the same type will be bumped
            if (newCtrl is IHProAddressBumpable)
            {
                // Assignments are cleared only when detaching without an increment. A non-zero
                // increment bumps the addresses instead and keeps the assignments.
                if (duplicateInfo.Detach && duplicateInfo.IncrementValue == 0)
                {
                    ISystemFunctionSupport sysFunc = newCtrl as ISystemFunctionSupport;
                    IPresetTriggerLogicSupport triggerSupport = newCtrl as IPresetTriggerLogicSupport;
                    TeltaNexSVControl sv = newCtrl as TeltaNexSVControl;
                    IDeviceStateLogicSupport dSupport = newCtrl as IDeviceStateLogicSupport;
                    IPartialDeviceStateLogicSupport pSupport = newCtrl as IPartialDeviceStateLogicSupport;

                    // containers will bump their children afterwards in the appropriate manner. none of this applies to them
                    IHProContainer cSupport = newCtrl as IHProContainer;

                    if (sysFunc != null)
                    {
                        sysFunc.SystemFunctions = null;
                    }
                    if (sv != null)
                    {
                        if (triggerSupport != null)
                        {
                            triggerSupport.Statement = null;
                        }
                        // The copy keeps no parameters (Detach alone would let it bind them again).
                        sv.Attach(new StateVariableItem[0]);
                    }
                    else if (cSupport != null)
                    {
                        //handle children first
                        foreach (Control c in cSupport.Controls)
                        {
                            DuplicateControl(duplicateInfo, c);
                        }
                    }
                    if (dSupport != null)
                    {
                        dSupport.DeviceStateLogic = null;
                    }
                    if (pSupport != null)
                    {
                        pSupport.PartialDeviceStateLogic = null;
                    }
                }
                else if (duplicateInfo.IncrementValue != 0)
                {
                    IHProAddressBumpable addBumpCtrl = newCtrl as IHProAddressBumpable;
                    // Counter grows with each pass through DuplicateInfo.Increment, so each
                    // successive copy is bumped one step further.
                    addBumpCtrl.BumpAddress(duplicateInfo.Counter, duplicateInfo.Type);
                }
            }
            else if (newCtrl is IHProContainer)
            {
                //handle children first
                SetupDuplicateChildControls(newCtrl.Controls, duplicateInfo);

                //also handle TabPanel differently
                if (newCtrl is TeltaNexTabControl2)
                {
                    foreach (Control tabPage in newCtrl.Controls)
                    {
                        if (tabPage is TeltaNexTabPage2)
                        {
                            DuplicateControl(duplicateInfo, tabPage);
                        }
                    }
                }
            }
            // NewObjectId is never changed here, so this always returns 0.
            return NewObjectId;
        }


        private List<Control> GetTopLevelControls(List<Control> ctrlList, ref int tabIndex)
        {
            List<Control> topList = new List<Control>();
            for (int i = 0; i < ctrlList.Count; i++)
            {
                // Controls directly on the panel are always top level. Nested controls count as
                // top level only when their parent is not also selected, which keeps a child from
                // being copied both alone and inside its container.
                if (ctrlList[i].Parent == CustomForm)
                {
                    topList.Add(ctrlList[i]);
                    // A value of 0 is treated as unset. Either way tabIndex ends one past the
                    // highest TabIndex seen.
                    if (tabIndex == 0)
                    {
                        tabIndex = ctrlList[i].TabIndex + 1;
                    }
                    else if (tabIndex <= ctrlList[i].TabIndex)
                    {
                        tabIndex = ctrlList[i].TabIndex + 1;
                    }
                }
                else if (!IsControlParentInList(ctrlList[i], ctrlList))
                {
                    topList.Add(ctrlList[i]);
                    if (tabIndex == 0)
                    {
                        tabIndex = ctrlList[i].TabIndex + 1;
                    }
                    else if (tabIndex <= ctrlList[i].TabIndex)
                    {
                        tabIndex = ctrlList[i].TabIndex + 1;
                    }
                }
            }
            return topList;
        }

        private void SetupDuplicateChildControls(Control.ControlCollection controls, DuplicateInfo duplicateInfo)
        {
            foreach (Control ctrl in controls)
            {
                if (ctrl is IHProContainer)
                {
                    SetupDuplicateChildControls(ctrl.Controls, duplicateInfo);
                }
            }
        }
        #endregion

        #region Duplicate
        private void OnDuplicate(object sender, EventArgs e)
        {
            // get selection list and test for control panel
            List<Control> ctrlList = GetCtrlListFromSelection();
            if (ctrlList == null || ctrlList.Contains(this.form))
            {
                MessageBox.Show("Must have a control selected to use this feature");
                return;
            }

            // duplicate controls one grid to the right
            CopyRepeatForm frm = new CopyRepeatForm();
            frm.NumberCopies = 1;
            frm.XGridSize = this.gridSize.Width;
            frm.YGridSize = this.gridSize.Height;
            // The step is taken from the first control's width plus one grid cell. The other form
            // settings keep their defaults, including rows, columns and the detach choices.
            frm.XDirection = ctrlList[0].Width + this.gridSize.Width;

            List<Control> duped = DuplicateControls(frm, ctrlList);

            // The group structure is copied again here. New guids are then generated so that the
            // copies' groups do not share identifiers with the originals.
            IEnumerable<IGroupable> duplicatedGroupStructure = DuplicateGroupStructureForControls(ctrlList);
            InsertCopiedControlsIntoCopiedGroupStructure(duped, duplicatedGroupStructure);

            foreach (IGroupable gp in duplicatedGroupStructure)
            {
                GroupOwner.GenerateNewGuidsForGroupingTree(gp);
            }

            // set selection to new ctrl list
            object[] selection = new object[duped.Count];
            for (int i = 0; i < duped.Count; i++)
            {
                selection[i] = duped[i];
            }
            ISelectionService selectionService =
                (ISelectionService)host.GetService(typeof(ISelectionService));
            ICollection selectedComponents = selectionService.GetSelectedComponents();
            // Replace makes the copies the only selected components.
            selectionService.SetSelectedComponents(selection, SelectionTypes.Replace);
        }

        private List<Control> GetCtrlListFromSelection()
        {
            ISelectionService selectionService = (ISelectionService)host.GetService(typeof(ISelectionService));
            ICollection selectedComponents = selectionService.GetSelectedComponents();
            if (selectedComponents.Count == 0)
            {
                return null;
            }
            List<Control> ctrlList = new List<Control>();

            // need to organize selection by container. this is important to preserve the z-order of the control in the selection.
            List<Control> containerList = new List<Control>();
            // Containers are listed in the order they are first seen, and each container's
            // selected children are then read in the order of its Controls collection. This keeps
            // the z-order of the selection.
            Hashtable conCtrlTree = new Hashtable();
            IEnumerator ie = selectedComponents.GetEnumerator();
            while (ie.MoveNext())
            {
                if (ie.Current is Control)
                {
                    Control ctrl = (Control)ie.Current;
                    // Components that are not controls, and controls without a parent, are left
                    // out.
                    if (ctrl.Parent != null)
                    {
                        if (!conCtrlTree.ContainsKey(ctrl.Parent))
                        {
                            conCtrlTree.Add(ctrl.Parent, new List<Control>());
                            containerList.Add(ctrl.Parent);
                        }
                        ((List<Control>)conCtrlTree[ctrl.Parent]).Add(ctrl);
                    }
                }
            }

            foreach (Control container in containerList)
            {
                List<Control> ctrls = (List<Control>)conCtrlTree[container];
                foreach (Control ctrl in container.Controls)
                {
                    if (ctrls.Contains(ctrl))
                    {
                        ctrlList.Add(ctrl);
                    }
                }
            }

            // This can happen when the selection holds only components that were left out, and it
            // returns null for the same reason as an empty selection.
            if (ctrlList.Count == 0)
            {
                return null;
            }
            return ctrlList;
        }
        #endregion
        #region CopyPaste ControlProperties
        /// <summary>
        /// Upon triggering of the 'Copy Properties' of right-click context menu, finds and saves
        /// the pasty properties of the selected control in a static variable.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCopyProperties(Object sender, EventArgs e)
        {
            // Get selection list and loop through it. We might have multiple widgets selected.
            ISelectionService selectionService = (ISelectionService)host.GetService(typeof(ISelectionService));

            TeltaNexControl selectedCtrl;

            selectedCtrl = selectionService.PrimarySelection as TeltaNexControl;
            if (selectedCtrl != null)
            {
                // Both the source control and its properties are kept in fields, so later pastes
                // use the values captured at copy time, even if the source changes afterwards.
                _copyPasteProperties_Control = selectedCtrl;
                _copyPasteProperties_Properties = _copyPasteProperties_Control.FindPastyProperties();
            }
        }

        private void OnPasteProperties(Object sender, EventArgs e)
        {
            // Get selection list and loop through it. We might have multiple widgets selected.
            ISelectionService selectionService = (ISelectionService)host.GetService(typeof(ISelectionService));

            TeltaNexControl ctrl;
            // Properties are pasted into every selected TeltaNexControl. Other selected components
            // are skipped.
            foreach (object component in selectionService.GetSelectedComponents())
            {
                ctrl = component as TeltaNexControl;
                if (ctrl != null)
                {
                    ctrl.PasteProperties(_copyPasteProperties_Properties, _copyPasteProperties_Control);
                }
            }
        }
        #endregion
    }
    #endregion
}
