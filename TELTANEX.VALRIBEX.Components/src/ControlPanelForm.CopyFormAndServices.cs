using System;
using Object = System.Object;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

// TELTANEX specific

using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    public partial class ControlPanelForm : Form, ISupportMenu, IUndoControl
    {
        #region general designer functionality

		/// <summary>
        /// Return a form.
        /// </summary>
        /// <param name="newForm"></param>
        /// <returns></returns>
        private TELTANEX.VALRIBEX.Controls.CustomControlPanel HostForm(TELTANEX.VALRIBEX.Controls.CustomControlPanel newForm)
        {
            // Holds the single item passed to the selection service once the new panel is built.
            object[] objs = new object[1];
            ISelectionService selSvc = (ISelectionService)host.GetService(typeof(ISelectionService));

            IComponentChangeService compsvc = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));

            // The group structure is duplicated from the source panel's controls before any
            // control is copied. The copies are later inserted into this duplicate, so the group
            // tree must exist first.
            System.Collections.Generic.IEnumerable<IGroupable> copiedTopLevels = DuplicateGroupStructureForControls(form.Controls);

            // store old properties
            newForm.BackColor = form.BackColor;
            newForm.BackgroundImage = form.BackgroundImage;
            newForm.BackgroundImageLayout = form.BackgroundImageLayout;
            newForm.FormBorderStyle = form.FormBorderStyle;
            newForm.Font = form.Font;
            newForm.ForeColor = form.ForeColor;
            newForm.Text = form.Text;
            
            newForm.PanelName = form.PanelName;

            newForm.DrawRecycleButton = form.DrawRecycleButton;
            newForm.IsRecyclePoint = form.IsRecyclePoint;

            newForm.ControlBox = form.ControlBox;
            newForm.MaximizeBox = form.MaximizeBox;
            newForm.MinimizeBox = form.MinimizeBox;
            newForm.ShowInTaskbar = form.ShowInTaskbar;
            newForm.SizeGripStyle = form.SizeGripStyle;

            newForm.StartPosition = form.StartPosition;
            newForm.StartBehavior = form.StartBehavior;
            newForm.StartLocation = form.StartLocation;

            newForm.HideCursor = form.HideCursor;
            newForm.ShowIcon = form.ShowIcon;
            newForm.TopMost = form.TopMost;

            newForm.GroupingWizardGenerated = form.GroupingWizardGenerated;

            newForm.Name = form.Name;
            newForm.Icon = form.Icon;
            newForm.Size = form.Size;

            // BE AWARE that this might be null
            if (form.FormId != null)
            {
                // The id goes through a string round trip, so the new panel gets its own FormId
                // value rather than sharing the source instance.
                newForm.FormId = FormId.FromString(form.FormId.ToString());
            }
            else
            {
                // A source without an id still gets a fresh custom panel id, so the hosted copy
                // always has a FormId.
                newForm.FormId = CustomPanelModel.Instance.CreateNewCustomPanelFormId();
            }

            newForm.PanelPresets = form.PanelPresets;

            foreach (Control c in form.Controls)
            {
                Type type = c.GetType();
                INameCreationService nameCreationSvc = (INameCreationService)host.GetService(typeof(INameCreationService));
                
                string name = c.Name;
                bool bCopiedName = true;

                Control newControl = null;
                // A missing, empty or already-used name lets the host generate one instead. Asking
                // the host for a name that is already in the container would fail, so this case
                // must be checked before creating the component.
                if (name == null || name == String.Empty || host.Container.Components[c.Name] != null)
                {
                    // Autogenerate a name if we have no name or the name has already been used
                    newControl = (Control)host.CreateComponent(type);
                    name = newControl.Site.Name;
                    // Tells CopySerializableControl that the copy does not carry the source name,
                    // so the copied data must not bring the old name back.
                    bCopiedName = false;
                    TeltaNexLog.Log(0, logType.Warning, logCategory.declaration, logPriority.Low, DateTime.Now, "Invalid Control Name", "Designer automatically renamed control of type " + type.ToString() + " because it has an invalid or duplicate name.");
                }
                else
                {
                    newControl = (Control)host.CreateComponent(type, name);
                }
                // A failure while copying one control is logged and skipped, so the rest of the
                // panel is still copied. The failed control stays on the panel.
                try
                {
                    // The parent group id is copied before the control is added to the panel, so
                    // the grouping link is already in place when the control becomes a child.
                    if (newControl as IDiscreetGroupable != null)
                    {
                        (newControl as IDiscreetGroupable).ParentGuid = ((c as IDiscreetGroupable).ParentGuid);
                    }
                    // FixedVerbs is held true only while the tab control is added to the panel and
                    // is reset right after. This keeps the designer verbs fixed while the control
                    // is being parented.
                    if (newControl is TeltaNexTabControl2)
                    {
                        (newControl as TeltaNexTabControl2).FixedVerbs = true;
                    }
                    newForm.Controls.Add(newControl);
                    if (newControl is TeltaNexTabControl2)
                    {
                        (newControl as TeltaNexTabControl2).FixedVerbs = false;
                    }

                    if (newControl is IXMLSerializableControl)
                    {
                        // Live behaviour is switched off before the serializable copy, so copying
                        // values does not drive the live control. A state-variable control is
                        // tested first because it may also be a container.
                        if (newControl is TeltaNexSVControl)
                        {
                            ((IHProSVControl)newControl).LiveControl = false;
                        }
                        else if (newControl is IHProContainer)
                        {
                            ((IHProContainer)newControl).LiveControl = false;
                        }
                        TeltaNexControlHelper.CopySerializableControl(newControl, (IXMLSerializableControl)c, true, bCopiedName);
                    }
                    else
                    {
                        TeltaNexControlHelper.CopyControl(newControl, c, true, host);
                    }

                    newControl.Show();
                }
                catch (Exception e)
                {
                    TeltaNexLog.Log(e);
                }
            }

            // This runs only after every copy has been added, because it gathers groupables from
            // newForm.Controls.
            InsertCopiedControlsIntoCopiedGroupStructure(newForm.Controls, copiedTopLevels);

            // select 
            objs[0] = newForm;
            // The selection is cleared first, so the new panel becomes the only selected component
            // instead of being added to the old selection.
            selSvc.SetSelectedComponents(null);
            selSvc.SetSelectedComponents(objs, SelectionTypes.Click);
            
            // notify all controls on the new form that they are now actually parented to the new form
            // copied controls seam to appear off screen (when they are properly positioned)
            newForm.FormHostedCallback();
            return (TELTANEX.VALRIBEX.Controls.CustomControlPanel)newForm;
        }

        /// <summary>
        /// Inserts copied controls into copied group structure in such a way that new controls are appropriately nested.
        /// </summary>
        /// <param name="newControls"></param>
        /// <param name="copiedTopLevels">Enumerable list of topmost level IGroupables</param>
        private void InsertCopiedControlsIntoCopiedGroupStructure(System.Collections.IEnumerable newControls, System.Collections.Generic.IEnumerable<IGroupable> copiedTopLevels)
        {
            // gather only the controls we want to add (cast to iGroupable while we're at it)
            var groupedControls = new System.Collections.Generic.List<IGroupable>();
            // Only the IGroupable controls are gathered, so the nesting step never sees plain
            // controls.
            GatherIGroupableControls(newControls, ref groupedControls);
           
            // all topmost copied groupables must take all of the children of the new group nodes
            foreach (var topmost in copiedTopLevels)
            {
                foreach (var inserted in groupedControls)
                {
                    // Every copied groupable is offered to every top-level group. The group code
                    // decides where each one belongs.
                    GroupOwner.InsertDiscreetItemsIntoGroupStructure(topmost, inserted as IDiscreetGroupable);
                }

                // New guids are generated after insertion, so the copied tree does not share group
                // ids with the source panel.
                GroupOwner.GenerateNewGuidsForGroupingTree(topmost);
            }
        }

        private System.Collections.Generic.IEnumerable<IGroupable> DuplicateGroupStructureForControls(System.Collections.IEnumerable controlList)
        {
            // gather only controls with group functionality
            var discreetControlList = new System.Collections.Generic.List<IGroupable>();
            GatherIGroupableControls(controlList, ref discreetControlList);

            // get only the highest reachable controls
            var filteredByPrecedence = GroupOwner.GetGroupOwnersForSet(discreetControlList);

            return GroupOwner.DuplicateGroupStructure(filteredByPrecedence);
        }

        public TELTANEX.VALRIBEX.Controls.CustomControlPanel CopyForm(
            TELTANEX.VALRIBEX.Controls.CustomControlPanel newForm,
            bool show)
        {
            if (form != null)
            {
                var copiedTopLevels = DuplicateGroupStructureForControls(form.Controls);

                // The source is scrolled back to the origin first. Control locations on a scrolled
                // panel are offset by the scroll position, so copying them now gives unscrolled
                // coordinates.
                form.AutoScrollPosition = new Point(0, 0);
                // Layout stays suspended until the end, so the copied size and controls are not
                // laid out one change at a time.
                newForm.SuspendLayout();
                // store old properties
                newForm.BackColor = form.BackColor;
                newForm.BackgroundImage = form.BackgroundImage;
                newForm.BackgroundImageLayout = form.BackgroundImageLayout;
                newForm.FormBorderStyle = form.FormBorderStyle;
                newForm.Font = form.Font;
                newForm.ForeColor = form.ForeColor;
                newForm.Text = form.Text;
                newForm.DrawRecycleButton = form.DrawRecycleButton;
                newForm.IsRecyclePoint = form.IsRecyclePoint;
                newForm.ControlBox = form.ControlBox;
                newForm.MaximizeBox = form.MaximizeBox;
                newForm.MinimizeBox = form.MinimizeBox;
                newForm.ShowInTaskbar = form.ShowInTaskbar;
                newForm.SizeGripStyle = form.SizeGripStyle;

                newForm.StartPosition = form.StartPosition;
                newForm.StartBehavior = form.StartBehavior;
                newForm.StartLocation = form.StartLocation;

                newForm.HideCursor = form.HideCursor;
                newForm.ShowIcon = form.ShowIcon;
                newForm.TopMost = form.TopMost;

                newForm.GroupingWizardGenerated = form.GroupingWizardGenerated;

                
                if (form.Site != null)
                {
                    // When changing name in Save As dialog, we need to use the site name --
                    // otherwise, the control name will revert to the one that it was initialized with.
                    newForm.Name = form.Site.Name;
                }
                else
                {
                    // NOTE: This branch is only used with display mode, where the control is never site-initialized.
                    newForm.Name = form.Name;
                }
                newForm.PanelName = form.PanelName;
                newForm.Icon = form.Icon;
                newForm.Size = form.Size;
                // loadSize keeps the size the copy was created with.
                newForm.loadSize = form.Size;
                
                newForm.FormId = FormId.FromString(form.FormId.ToString());
                // AutoScroll stays off while the controls are added and is switched back on at the
                // end. This keeps the added controls from shifting the scroll position.
                newForm.AutoScroll = false;
                // clone controls
                try
                {
                    var clonedControlList = new System.Collections.Generic.List<Control>();
                    foreach (Control c in form.Controls)
                    {
                        Type type = c.GetType();

                        // ---------------------------------------------
                        // Perform sane creation of the control and 
                        // it's parent as a prebuilt system does not 
                        // pass the correct AmbientProperty and 
                        // for example the grid size is known to be wrong
                        // and set to a 10x10 control rather than a 
                        // custom control sized by the user and this is 
                        // just the surface size
                        //
                        // it is initialized with a 10x10 size as it has 
                        // no containing SDIForm to get the sizes from.
                        // ---------------------------------------------
                        var newControl = (Control)System.Activator.CreateInstance(type);
                        var temp = newControl.GetType();

                        // A shown copy gets its handle now. A hidden copy instead has live
                        // behaviour turned off before values are copied into it.
                        if (show)
                        {
                            newControl.CreateControl();
                        }
                        else
                        {
                            if (typeof(IHProSVControl).IsAssignableFrom(temp))
                            {
                                ((IHProSVControl)newControl).LiveControl = false;
                            }
                            else if (typeof(IHProContainer).IsAssignableFrom(temp))
                            {
                                ((IHProContainer)newControl).LiveControl = false;
                            }
                        }
                        // --------------

                        try
                        {
                            if (c is IXMLSerializableControl)
                            {
                                // A failed copy is logged and the control is still added, so the
                                // copied panel keeps the same set of controls.
                                TeltaNexControlHelper.CopySerializableControl(newControl, (IXMLSerializableControl)c);
                            }
                            else
                            {
                                TeltaNexControlHelper.CopyControl(newControl, c, true, null);
                            }
                        }
                        catch (Exception e)
                        {
                            TeltaNexLog.Log(e);
                        }

                        // set parent before playing with children
                        if (newControl is IDiscreetGroupable)
                        {
                            // This is necessary to keep tabs attched on panel spawn
                            // copy settings from first control into new control
                            (newControl as IDiscreetGroupable).ParentGuid = (c as IDiscreetGroupable).ParentGuid;
                        }

                        clonedControlList.Add(newControl);
                    }

                    // copy children in their entirety so when parents are copied their children are as well
                    SuspendLayout();
                    // All copies are added in one call, so the panel's control collection changes
                    // once.
                    newForm.Controls.AddRange(clonedControlList.ToArray());
                    ResumeLayout(false);
                    
                    InsertCopiedControlsIntoCopiedGroupStructure(newForm.Controls, copiedTopLevels);
                }
                catch (Win32Exception w32)
                {
                    newForm.Close();
                    newForm.Dispose();
                    TeltaNexLog.Log(w32);
                    MessageBox.Show("Reached windows limit of window handles." +
                        "You must close some forms to open others." + Environment.NewLine +
                        "See the Event Log for Exception details.", Utils.TeltaNexStrings.APP_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
            }
            // get the preset. This will be true if a preset exists, but has been deleted from the intention of the copy
            // user  
            if (form != null)
                newForm.PanelPresets = form.PanelPresets;
            
            newForm.ResumeLayout(); 
            // Setting up the copy marks the panel as changed, so the flag is cleared afterwards
            // and a fresh copy starts unmodified.
            newForm.PanelChanged = false;

            newForm.AutoScroll = true; 
            return newForm;
        }

        #endregion

        #region implement service provider interfaces
        /// <summary>
        /// The local service container is asked first and the designer host is the fallback, so a
        /// service added here overrides the host's.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object service = null;

            if (serviceContainer != null)
			{
                service = serviceContainer.GetService(serviceType);
				if (service == null)
                    service = host.GetService(serviceType);
			}
			else
			{
				service = host.GetService(serviceType);
			}

            // otherwise return null
            return service;
        }
        #endregion

        #region implement service container interfaces
        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            // The overloads without a promote argument pass true, so those services are also
            // offered to the parent container.
            serviceContainer.AddService(serviceType, callback, promote);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            serviceContainer.AddService(serviceType, callback, true);
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            serviceContainer.AddService(serviceType, serviceInstance, promote);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            serviceContainer.AddService(serviceType, serviceInstance, true);
        }

        public void RemoveService(Type serviceType, bool promote)
        {
            serviceContainer.RemoveService(serviceType, promote);
        }

        public void RemoveService(Type serviceType)
        {
            serviceContainer.RemoveService(serviceType, true);
        }

        #endregion

        #region find control
        /// <summary>
        /// Depth-first search that returns the first match. A sited control is matched by its site
        /// name, which can differ from Name after a rename in the designer.
        /// </summary>
        public static Control FindControl(Control parent, String name)
        {
            if (parent.Site != null && parent.Site.Name == name) return parent;
            if (parent.Site == null && parent.Name == name) return parent;
            foreach (Control child in parent.Controls)
            {
                Control c = FindControl(child, name);
                if (c != null) return c;
            }
            return null;
        }
        
        #endregion

        #region find change service
        public static IComponentChangeService GetComponentChangeService(Control ctrl)
        {
            // This assumes the control is sited and that its container is an IDesignerHost.
            IDesignerHost host = (IDesignerHost)ctrl.Site.Container;
            return (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
        }

        public IComponentChangeService ComponentChangeService
        {
            get
            {
                return (IComponentChangeService)Host.GetService(typeof(IComponentChangeService));
            }
        }

        #endregion

        #region find parent ControlPanelForm
        /// <summary>
        /// Finds the ControlPanelForm based on the CustomPanelModel and FormId.
        /// If a toplevel user control is to be found, use the first ControlPanelForm instance parent to the form specified by FormId.
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static ControlPanelForm LookupControlPanelForm(FormId formId)
        {
             // The panel itself may be nested, so the parent chain is walked up to the first
             // ControlPanelForm. The result is null if none is found or the id is unknown.
             Control control = CustomPanelModel.Instance.GetCustomPanel(formId);
             while (control != null)
             {
                 ControlPanelForm parent = control as ControlPanelForm;
                 if (parent != null)
                 {
                     return parent;
                 }
                 control = control.Parent;
             }
             return null;
        }
        #endregion

        #region Undo/Redo

        private void PropertyGrid_PropertyValueChanged(Object sender, PropertyValueChangedEventArgs e)
        {
            // Property changes made while an undo or redo is running must not record new undo
            // nodes.
            if (bProcessingUndo)
                return;

            Component selectedObj = null;
            Object[] objs = null;

            IHProPropertyGrid grid = sender as IHProPropertyGrid;
            if (grid != null)
            {
                selectedObj = grid.SelectedObject as Component;
                objs = grid.SelectedObjects;
            }
            else
            {

                PropertyGrid propGrid = sender as PropertyGrid;
                selectedObj = propGrid.SelectedObject as Component;
                objs = propGrid.SelectedObjects;
            }
            if (selectedObj == null)
                return;

            // Retrieve the control, attribute name, parent label, and the parent grid item type
            GridItem item = e.ChangedItem;
            String parentLabel = (item.Parent != null) ? item.Parent.Label : null;
            GridItemType type = (item.Parent != null) ? item.Parent.GridItemType : GridItemType.Category;

            // Grid settings are recorded as one designer node for the editor, not per selected
            // control.
            if (IsDesignerProperty(selectedObj, e.ChangedItem, parentLabel))
            {
                UndoDesignerProperty uc = new UndoDesignerProperty(this, e.ChangedItem.Label, e.OldValue, e.ChangedItem.Value, item.PropertyDescriptor);
                Caretaker.Instance.Add(uc);
            }
            else
            {
                UndoProperty up = null;
                UndoComposite cc = null;
                // A multiple selection is grouped into one composite node, so a single undo
                // reverts every object. An empty composite is not recorded.
                if (objs.Length > 1)
                {
                    cc = new UndoComposite();
                }

                foreach (Component obj in objs)
                {
                    up = new UndoProperty((Control)obj, e.ChangedItem.Label, parentLabel, type, e.OldValue, e.ChangedItem.Value, e.ChangedItem, this);
                    if (up.HasNewValue && cc != null)
                    {
                        cc.Add(up);
                    }
                }

                if (cc != null)
                {
                    if (cc.Count > 0)
                        Caretaker.Instance.Add(cc);
                }
                else if (up.HasNewValue)
                {
                    Caretaker.Instance.Add(up);
                }
            }

            // A panel renamed in the grid takes its new name (or keeps its old one, when the
            // rename is refused) in the window title too.
            if (item.PropertyDescriptor != null && item.PropertyDescriptor.Name == "PanelNameWithUpdate")
            {
                UpdatePanelName((string)e.OldValue, CustomForm.PanelName);
            }

            // The same label appears in two different enumerations, so a change under this label
            // refreshes the selection info explicitly.
            if (e.ChangedItem.Label == "System Functions") // edge case based on string resuses in two different enumerations...
            {
                UpdateSelectionInfo();
            }

            // else for some strange unknown reason it updates the panel multiple times which leads to creating multiple undo nodes...
            CustomForm.PanelChanged = true;
        }

        private void PropertyGrid_MultiPropertyValueChanged(object sender, MultiPropertyChangeEventArgs e)
        {
            if (bProcessingUndo)
                return;

            UndoComposite cc = new UndoComposite();
            foreach (PropertyChangeData d in e.Changes)
            {
                // Objects in the change set that are not controls are skipped.
                Control c = d.Obj as Control;

                if (c != null)
                {
                    UndoProperty up = new UndoProperty(c, e.PropertyName, d.OldValue, d.NewValue, this);
                    cc.Add(up);
                }
            }

            if (cc.Count > 0)
                Caretaker.Instance.Add(cc);

            // The selection info is refreshed after a multi-object change, so dependent UI
            // reflects the new values.
            UpdateSelectionInfo();

            // else for some strange unknown reason it updates the panel multiple times which leads to creating multiple undo nodes...
            CustomForm.PanelChanged = true;
        }

        // These properties require an explicit undo node
        // They are affected circuitously (i.e. not through a direct property change)
        private bool IsDesignerProperty(Component comp, GridItem gridItem, String parentLabel)
        {
            // Width and Height count as designer properties only under GridSize. The same labels
            // on a control are ordinary properties.
            if ((gridItem.Label == "Width" || gridItem.Label == "Height") && parentLabel == "GridSize")
                return true;
            if (gridItem.Label == "GridSize" || gridItem.Label == "DrawGrid" || gridItem.Label == "SnapToGrid")
                return true;
            return false;
        }

        private bool IsControlParentInList(Control ctrl, List<Control> ctrlList)
        {
            // The recursion stops at the panel or at a control with no parent, so it only asks
            // whether an ancestor below the panel is in the list.
            if (ctrl.Parent == null || ctrl.Parent == CustomForm)
                return false;

            foreach (Control c in ctrlList)
            {
                if (ctrl.Parent == c)
                    return true;
            }
            
            return IsControlParentInList(ctrl.Parent, ctrlList);
        }

        /// <summary>
        /// Records the z-order of the currently selected controls as one undo node. Selected
        /// components that are not controls are ignored.
        /// </summary>
        public void SetupZOrderUndo()
        {
            if (bProcessingUndo)
                return;

            ISelectionService selSvc = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            ICollection selection = selSvc.GetSelectedComponents();

            // We must preserve the Z-order of the selection. Since ICollection does not preserve order, we manually build a List.
            if (selection.Count <= 0)
                return;

			// Cast all IComponent objects in selected list to System.Windows.Forms.Controls
            List<Control> ctrlList = new List<Control>();
            foreach (object comp in selection)
            {
                Control ctrl = comp as Control;
                if (ctrl != null)
                {
                    ctrlList.Add(ctrl);
                }
            }

            if (ctrlList.Count <= 0)
                return;

			// Cast the list of controls to an array (for passing to the ZOrder undo class)
			Control[] compArray = new Control[ctrlList.Count];
            for (int i = 0; i < ctrlList.Count; i++)
            {
                compArray[i] = ctrlList[i];
            }
            
			// Set up the ZOrder undo class
            UndoZOrder undoZOrder = new UndoZOrder(this, compArray);
            Caretaker.Instance.Add(undoZOrder);

            // else for some strange unknown reason it updates the panel multiple times which leads to creating multiple undo nodes...
            CustomForm.PanelChanged = true;

        }

        
        // It is important to call PreUndoProcessing and PostUndoProcessing around any undo or redo command
        // They fix a number of issues when a panel is already dirty and the command is undone or redone
        // The commands created during their execution become insignificant and are discarded
        // So any changes (i.e. to the PanelChanged flag) should be done after the call to PostUndoProcessing.
        public void PreUndoProcessing()
        {
            // While this flag is set, the property-change handlers and z-order setup record
            // nothing.
            bProcessingUndo = true;

            // Temporarily remove control properties so the property viewer isn't materialized
            PropertyEditor.SelectedObject = null;
        }

        public void PostUndoProcessing()
        {
            // The grid is refilled from the current selection before the flag is cleared, so this
            // refill records no undo node.
            PropertyEditor.SelectedObjects = GetSelection();
            bProcessingUndo = false;

            // set the panel to be dirty / has unsaved modifications. originally missing from "Propertychanged DESIGNER" undo node. 
            // OK if already set...
            SetDirty();
        }

        #endregion

        #region keyboard handling

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (host == null)
                return base.ProcessCmdKey(ref msg, keyData);

            ISelectionService selSvc = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            IComponentChangeService changeSvc = (IComponentChangeService)rootDS.GetService(typeof(IComponentChangeService));

            bool bMove = false;
            int deltaY = 0;
            int deltaX = 0;
            // Only a bare arrow key matches, since keyData includes modifiers. Each press moves by
            // one pixel.
            if (keyData == Keys.Up)
            {
                deltaY = -1;
                bMove = true;
            }
            else if (keyData == Keys.Down)
            {
                deltaY = 1;
                bMove = true;
            }
            else if (keyData == Keys.Left)
            {
                deltaX = -1;
                bMove = true;
            }
            else if (keyData == Keys.Right)
            {
                deltaX = 1;
                bMove = true;
            }

            if (bMove)
            {
                ICollection selection = selSvc.GetSelectedComponents();
                // The grid is detached during the move and reattached afterwards with the same
                // selection.
                PropertyEditor.SelectedObject = null;

                // All moves from one key press share one transaction, so they undo as one step.
                using (DesignerTransaction transaction = host.CreateTransaction("Move Controls"))
                {
                    bool bNothingMoved = true;
                    foreach (object comp in selection)
                    {
                        // The panel itself is never moved. Only the controls on it are.
                        if (comp is Control && !(comp is CustomControlPanel))
                        {
                            bNothingMoved = false;
                            Point newLocation = ((Control)comp).Location;
                            Point oldLocation = newLocation;
                            newLocation.X += deltaX;
                            newLocation.Y += deltaY;

                            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(comp.GetType());
                            PropertyDescriptor locationProp = props.Find("Location", false);
                            // The changing and changed notifications let the change service and
                            // undo see the new location as a normal property change.
                            changeSvc.OnComponentChanging(comp, locationProp);
                            ((Control)comp).Location = newLocation;
                            changeSvc.OnComponentChanged(comp, locationProp, oldLocation, newLocation);
                        }
                    }

                    // A selection with no movable control cancels the transaction, so no empty
                    // step is recorded.
                    if (bNothingMoved)
                        transaction.Cancel();
                    else
                        transaction.Commit();
                }

                PropertyEditor.SelectedObjects = (object[])selection;
                return true;
            }

            // F5 runs the panel but still falls through to the base handler.
            if (keyData == Keys.F5)
            {
                OnRunPanel(null, null);
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

		#region ISupportMenu Members

		public void ShowMenu(System.Drawing.Point pnt)
		{
			menuPnt = pnt;

			if (CustomForm != null)
			{
				Point controlLocation = (Point)form.DesktopLocation;

				// The point is in client coordinates. The frame size (Width minus
				// ClientSize.Width) and the desktop location are added. For example, a point of
				// 10,20 on a form at 100,50 that is 816x839 with an 800x800 client area gives
				// 126,109.
				Point adjustedPnt = new Point(pnt.X + form.Width - form.ClientSize.Width + controlLocation.X,
											  pnt.Y + form.Height - form.ClientSize.Height + controlLocation.Y);

				// The control menu is shown when a control is selected, and the panel menu
				// otherwise.
				if (_selectionInfo.HasControl)
				{
					UpdateControlsContextMenu();
					controlsContextMenuStrip.Show(this, adjustedPnt);
				}
				else
				{
					UpdatePanelContextMenu();
					panelContextMenuStrip.Show(this, adjustedPnt);
				}
			}			   
		}

        private void UpdatePanelContextMenu()
        {
            // The insert menu is filled only once, on first use.
            if (insertToolStripMenuItem.DropDownItems.Count==0)
                PopulateInsertMenu(insertToolStripMenuItem);
            pastePanelToolStripMenuItem.Enabled = this.CanPaste();
            pasteAsPanelToolStripMenuItem.Enabled = this.CanPasteAs();

            // The paste-as entries are rebuilt each time from the current clipboard contents.
            pasteAsPanelToolStripMenuItem.DropDownItems.Clear();
            if (CanPaste())
            {
                List<StateVariable> svs = GetPasteAsSVsFromClipboard();
                if (svs.Count > 0)
                {
                    CreatePasteAsToolMenuItems(svs, pasteAsPanelToolStripMenuItem);
                }
            }

            importFromClipboardAsPanelToolStripMenuItem.DropDownItems.Clear();
            // The import entry is enabled only when the clipboard data decodes to at least one
            // state variable.
            if (Clipboard.ContainsData("LAHiQnetParameter"))
            {
                // Test for LA object as well. Must extract link address to facilitate location of stateVariable requested.
                Object obj = Clipboard.GetData("LAHiQnetParameter");
                string xml = ExtractLADataFromClipboard(obj);
                List<StateVariable> list = SV_XmlConverter.DecodeXml(xml);
                if (list.Count != 0)
                {
                    this.CreatePasteAsToolMenuItems(list, importFromClipboardAsPanelToolStripMenuItem);
                    importFromClipboardAsPanelToolStripMenuItem.Enabled = true;
                }
            }
            else
            {
                importFromClipboardAsPanelToolStripMenuItem.Enabled = false;
            }

            // Running the panel depends on the access check for this panel's id.
            runPanelToolStripMenuItem.Enabled = CheckPoint.IsAllowedCustomPanelAccess(form.FormId.ToString());
        }

  #endregion


    }
}
