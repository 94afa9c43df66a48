/*
 * Provides the designer form's edit and layout commands: clipboard and delete, the checks that
 * enable each command, align/space/size/z-order layout, focus hookup and control insertion. Most
 * commands either forward a StandardCommands ID to menuService or compute move vectors with
 * LayoutHelper<Point> from SelectedGroups and pass them to Move. Selection is read through the
 * ISelectionService held by rootDS, and most enabling checks read the cached _selectionInfo. Undo
 * history lives in the shared Caretaker.Instance: deletion registers its undo object there, and
 * z-order commands call SetupZOrderUndo before the designer reorders anything. OnSetPanelFocus and
 * OnLostPanelFocus are a pair that attach and detach the property editor handlers and the
 * toolbox's designForm link.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Printing;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Components.Services;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Utils;

#endregion using

namespace TELTANEX.VALRIBEX.Components
{
    public partial class ControlPanelForm : Form, IServiceContainer, ISupportMenu, IUndoControl, IEditCommands, ISupportLayout<Point>
    {
        #region Clipboard Operations

        /// <summary>
        /// Refuses to paste when any selected component is a TeltaNexTabControl2; it shows a
        /// message and returns without pasting. Otherwise the paste is left to the designer's
        /// standard Paste command, which targets the current selection.
        /// </summary>
        public void PasteCommand()
        {
            ISelectionService selectionSvc = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            foreach (object obj in selectionSvc.GetSelectedComponents())
                if (obj is TeltaNexTabControl2)
                {
                    MessageBox.Show("Can not add controls to the Tab Panel itself, add them to the child Tab Pages.");
                    return;
                }

            menuService.GlobalInvoke(StandardCommands.Paste);
        }

        /// <summary>
        /// bProcessingDelete is true for the whole deletion, including the undo object's Execute
        /// and the selection refresh, and is cleared at the end.
        /// </summary>
        public void DeleteCommand()
        {
            bProcessingDelete = true;

            // A null result means no selected component was a Control; nothing is executed and
            // PanelChanged is left as it was.
            UndoDeleteControl undo = CreateUndoOfControlDeletion();
            if (undo != null)
            {
                // The deletion is performed by the undo object itself, so the object already
                // registered with Caretaker is the one that can later reverse it.
                undo.Execute();

                // Changing the document, notify of potential removal of controls
                UpdateSelectionInfo();
                CustomForm.PanelChanged = true;
            }

            bProcessingDelete = false;
        }

        /// <summary>
        /// Builds the list of controls to delete from the current selection and registers an
        /// UndoDeleteControl for it in Caretaker.Instance before returning. The caller then
        /// executes it. The property editor is cleared even when nothing ends up being deleted.
        /// </summary>
        private UndoDeleteControl CreateUndoOfControlDeletion()
        {
            UndoDeleteControl undoDeleteCtrl = null;

            ISelectionService selectionSvc = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            ICollection arrSelectedComponents = selectionSvc.GetSelectedComponents();

            // Disconnect the property editor or deleting containers will generate an error
            // Also needed for bug 1418
            teltanexPropertyEditor.SelectedObject = null;

            // Selected components that are not Controls are dropped here and take no part in the
            // deletion.
            List<Control> rawControls = new List<Control>();
            foreach (object obj in arrSelectedComponents)
            {
                Control control = obj as Control;
                if (control != null)
                    rawControls.Add(control);
            }

            if (rawControls.Count > 0)
            {
                List<Control> selectionToDelete = new List<Control>();
                // Example: selecting panel P inside a group box G, and button B inside P, gives
                // rawControls {P, B}. B is skipped when IsControlParentInList finds P in the list,
                // so only P is passed on and B goes with it. A control sitting directly on
                // CustomForm is always kept.
                foreach (Control control in rawControls)
                {
                    // Automatically delete anything that has a form as a parent
                    // Otherwise check that this control does not have an ancestor in the list
                    // of selected items and skip it if it does

                    // Will remove any children of a form already selected
                    if (control.Parent == CustomForm)
                    {
                        selectionToDelete.Add(control);
                        continue;
                    }

                    if (IsControlParentInList(control, rawControls))
                        continue;
                    else
                        selectionToDelete.Add(control);
                }

                // The undo step enters the shared history here, before DeleteCommand executes it.
                undoDeleteCtrl = new UndoDeleteControl(this, selectionToDelete);
                Caretaker.Instance.Add(undoDeleteCtrl);


            }

            return undoDeleteCtrl;
        }

        /// <summary>
        /// FilterGraphCurvesSelection runs after the designer's SelectAll, so it works on the
        /// selection SelectAll produced.
        /// </summary>
        public void SelectAllCommand()
        {
            menuService.GlobalInvoke(StandardCommands.SelectAll);
            FilterGraphCurvesSelection();
        }

        #endregion Clipboard Operations

        #region IRootControl Commands

        /// <summary>
        /// The Can* checks need the designer command to exist and be enabled. Cut, copy, delete and
        /// order also need the cached _selectionInfo to report a control and no control that is
        /// excluded from copy/paste; DeleteCommand refreshes that cache through
        /// UpdateSelectionInfo.
        /// </summary>
        public bool CanCut()
        {
            MenuCommand menuCmd = menuService.FindCommand(StandardCommands.Cut);
            return menuCmd != null && menuCmd.Enabled && _selectionInfo.HasControl && !_selectionInfo.HasNonCopyPasteControl;
        }

        public bool CanCopy()
        {
            MenuCommand menuCmd = menuService.FindCommand(StandardCommands.Copy);
            return menuCmd != null && menuCmd.Enabled && _selectionInfo.HasControl && !_selectionInfo.HasNonCopyPasteControl;
        }

        /// <summary>
        /// Only the designer's Paste state is checked here; the tab-control restriction is enforced
        /// later by PasteCommand.
        /// </summary>
        public bool CanPaste()
        {
            MenuCommand menuCmd = menuService.FindCommand(StandardCommands.Paste);
            return menuCmd != null && menuCmd.Enabled;
        }

        public bool CanDelete()
        {
            MenuCommand menuCmd = menuService.FindCommand(StandardCommands.Delete);
            return menuCmd != null && menuCmd.Enabled && _selectionInfo.HasControl && !_selectionInfo.HasNonCopyPasteControl;
        }

        /// <summary>
        /// Requires exactly one selected item. Because of short-circuit evaluation,
        /// GetPasteAsSVsFromClipboard is only called when the primary selection implements
        /// IAcceptsImportOrPaste; the clipboard must yield at least one entry.
        /// </summary>
        public bool CanPasteAs()
        {
            MenuCommand menuCmd = menuService.FindCommand(StandardCommands.Paste);
            if (menuCmd != null && menuCmd.Enabled && _selectionInfo.SelectionCount == 1)
            {
                // should always have either one selected
                ISelectionService selectionSvc = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
                if (selectionSvc.PrimarySelection is IAcceptsImportOrPaste && GetPasteAsSVsFromClipboard().Count > 0)
                    return true;
            }

            return false;
        }

        public bool CanImportFromClipboard()
        {
            return _selectionInfo.HasSVControl && IsOkayToImportOntoSelectedControl();
        }

        /// <summary>
        /// Clearing parameters and readdressing share the same condition: the selection holds
        /// attached controls.
        /// </summary>
        public bool CanClearAllParameters()
        {
            return _selectionInfo.HasAttachedControls;
        }

        public bool CanReaddressControls()
        {
            return _selectionInfo.HasAttachedControls;
        }

        /// <summary>
        /// Can align if at least one group is selected
        /// </summary>
        public bool CanAlign()
        {
            // When the selection collapses to a single group owner, SelectedGroups returns that
            // group's items. Example: selecting one group of three controls gives a count of 3, so
            // CanAlign, CanSize and CanSpace are all true.
            return SelectedGroups.Count >= 1;
        }

        /// <summary>
        /// Can be resized if more than one object is selected
        /// </summary>
        public bool CanSize()
        {
            return SelectedGroups.Count > 1;
        }

        /// <summary>
        /// Can be spaced if more than one object is selected
        /// </summary>
        public bool CanSpace()
        {
            return SelectedGroups.Count > 1;
        }

        public bool CanOrder()
        {
            return _selectionInfo.HasControl && !_selectionInfo.HasNonCopyPasteControl;
        }

        /// <summary>
        /// Any selected item that is not IGroupable makes the result false at once. Otherwise
        /// grouping is allowed only when the selection maps to two or more group owners. Example:
        /// two controls that map to owners A and B give a count of 2 and return true; two controls
        /// in the same group map to one owner and return false.
        /// </summary>
        public bool CanGroupControls()
        {
            // only if 2 or more groupables are selected and they aren't in the same group
            List<IGroupable> selectedGroupables = new List<IGroupable>();
            foreach (object item in GetSelection())
            {
                IGroupable groupableItem = item as IGroupable;
                if (groupableItem == null)
                    return false;
                else
                    selectedGroupables.Add(groupableItem);
            }
            List<IGroupable> potentialGroups = GroupOwner.GetGroupOwnersForSet(selectedGroupables);
            // if there are more than one group owners in the selection, then they are not in the same group
            if (potentialGroups.Count > 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Example: three selected items, two of them in one group, map to 2 owners. Since 2 is
        /// less than 3, the result is true. Three items with three distinct owners give 3, which is
        /// not less than 3, so the result is false.
        /// </summary>
        public bool CanUngroupControls()
        {
            ICollection selectedObjects = GetSelection();

            List<IGroupable> selectedGroupables = new List<IGroupable>();

            foreach (object item in selectedObjects)
            {
                IGroupable groupableItem = item as IGroupable;
                if (groupableItem == null)
                    return false;
                else
                    selectedGroupables.Add(groupableItem);
            }

            List<IGroupable> potentialGroups = GroupOwner.GetGroupOwnersForSet(selectedGroupables);

            // if there are fewer group owners in the selection than there are selected items
            // then we're good to ungroup
            if (potentialGroups.Count < selectedObjects.Count)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Counts only the controls directly on CustomForm.
        /// </summary>
        public bool CanSelectAll()
        {
            return CustomForm.Controls.Count > 0;
        }

        public bool CanFind()
        {
            return false;
        }

        /// <summary>
        /// Undo and redo availability is read from the shared Caretaker.Instance history.
        /// </summary>
        public bool CanUndo()
        {
            return Caretaker.Instance.CanUndo;
        }

        public bool CanRedo()
        {
            return Caretaker.Instance.CanRedo;
        }

        #endregion IRootControl Commands

        /// <summary>
        /// Collapses the IGroupable part of the selection to its group owners; selected items that
        /// are not IGroupable are ignored. A single owner is expanded into its discrete items, so
        /// layout commands then act on the members of that group. Owners or items that are not
        /// IAlignable&lt;Point&gt; are dropped. The list is rebuilt on every get, so each command
        /// reads it once into a local.
        /// </summary>
        protected List<IAlignable<Point>> SelectedGroups
        {
            get
            {
                IEnumerable<IGroupable> selection = GetSelection().OfType<IGroupable>();
                List<IGroupable> masterGroupableList = GroupOwner.GetGroupOwnersForSet(selection);

                // if the only thing in the list is a group panel, return the list of elements
                // of that panel
                if (masterGroupableList.Count == 1)
                    return masterGroupableList[0].GetDiscreteItems().OfType<IAlignable<Point>>().ToList();
                else
                    return masterGroupableList.OfType<IAlignable<Point>>().ToList();
            }
        }

        #region IAlignLayoutCommands
        /// <summary>
        /// No undo object is prepared here; the grid snap is done entirely by the designer command.
        /// </summary>
        public void AlignToGridCommand()
        {
            //Align to the grid will always be possible
            menuService.GlobalInvoke(StandardCommands.AlignToGrid);
        }

        /// <summary>
        /// The delegate gives each element's reference point relative to its location.
        /// MakeAlignmentVectors lines these points up along the chosen axis, using the given
        /// ordering, and Move applies the resulting offsets. Here the point is the left edge: with
        /// AlignmentOriginOffset.X = 4 it is -4.
        /// </summary>
        public void AlignLeftCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.X;
            LayoutOrder ordering = LayoutOrder.Ascending;
            LayoutHelper<Point>.SingleElementDelegate singleDel =
                delegate(IAlignable<Point> cp) { return new Point(-cp.AlignmentOriginOffset.X, 0); };

            Move(LayoutHelper<Point>.MakeAlignmentVectors(items, axis, ordering, singleDel));
        }

        /// <summary>
        /// Center offset uses integer division. Example: origin offset 4 and width 101 give -4 + 50
        /// = 46.
        /// </summary>
        public void AlignHorizontalCenterCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.X;
            LayoutOrder ordering = LayoutOrder.Ascending;
            LayoutHelper<Point>.SingleElementDelegate singleDel =
                delegate(IAlignable<Point> cp) { return new Point(-cp.AlignmentOriginOffset.X + (cp.AlignmentSize.X / 2) , 0); };

            Move(LayoutHelper<Point>.MakeAlignmentVectors(items, axis, ordering, singleDel));
        }

        /// <summary>
        /// Right edge is origin offset plus full width, e.g. -4 + 100 = 96. Descending ordering is
        /// used, as for bottom alignment.
        /// </summary>
        public void AlignRightCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.X;
            LayoutOrder ordering = LayoutOrder.Descending;
            LayoutHelper<Point>.SingleElementDelegate singleDel =
                delegate(IAlignable<Point> cp) { return new Point(-cp.AlignmentOriginOffset.X + cp.AlignmentSize.X, 0); };

            Move(LayoutHelper<Point>.MakeAlignmentVectors(items, axis, ordering, singleDel));
        }

        /// <summary>
        /// Same scheme as the horizontal commands, with the Y components of the offset and size.
        /// </summary>
        public void AlignTopCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.Y;
            LayoutOrder ordering = LayoutOrder.Ascending;
            LayoutHelper<Point>.SingleElementDelegate singleDel =
                delegate(IAlignable<Point> cp) { return new Point(0, -cp.AlignmentOriginOffset.Y); };

            Move(LayoutHelper<Point>.MakeAlignmentVectors(items, axis, ordering, singleDel));
        }

        public void AlignVerticalCenterCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.Y;
            LayoutOrder ordering = LayoutOrder.Ascending;
            LayoutHelper<Point>.SingleElementDelegate singleDel =
                delegate(IAlignable<Point> cp) { return new Point(0, -cp.AlignmentOriginOffset.Y + (cp.AlignmentSize.Y / 2)); };

            Move(LayoutHelper<Point>.MakeAlignmentVectors(items, axis, ordering, singleDel));
        }

        public void AlignBottomCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.Y;
            LayoutOrder ordering = LayoutOrder.Descending;
            LayoutHelper<Point>.SingleElementDelegate singleDel =
                delegate(IAlignable<Point> cp) { return new Point(0, -cp.AlignmentOriginOffset.Y + cp.AlignmentSize.Y); };

            Move(LayoutHelper<Point>.MakeAlignmentVectors(items, axis, ordering, singleDel));
        }

        public void CenterHorizontallyCommand()
        {
            menuService.GlobalInvoke(StandardCommands.CenterHorizontally);
        }

        public void CenterVerticallyCommand()
        {
            menuService.GlobalInvoke(StandardCommands.CenterVertically);
        }
#endregion
        #region IDistributeLayoutCommands

        /// <summary>
        /// The pair delegate returns the negated sum of two neighbours' half widths. Example:
        /// widths 40 and 60 give -20 - 30 = -50 along X.
        /// </summary>
        public void MakeHorizontalSpacingEqualCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.X;
            LayoutOrder ordering = LayoutOrder.Ascending;
            LayoutHelper<Point>.MultipleElementDelegate multipleDel =
                delegate(IAlignable<Point> cp1, IAlignable<Point> cp2) { return new Point(-cp1.AlignmentSize.X / 2 - cp2.AlignmentSize.X / 2, 0); };

            Move(LayoutHelper<Point>.MakeEqualSpaceVectors(items, axis, ordering, multipleDel));
        }

        /// <summary>
        /// Increase and decrease use the same helper with SPACING_DEFAULT positive or negated.
        /// </summary>
        public void IncreaseHorizontalSpacingCommand()
        {
            Move(LayoutHelper<Point>.MakeSpacingVectors(SelectedGroups, LayoutAxis.X, SPACING_DEFAULT));
        }

        public void DecreaseHorizontalSpacingCommand()
        {
            Move(LayoutHelper<Point>.MakeSpacingVectors(SelectedGroups, LayoutAxis.X, -SPACING_DEFAULT));
        }

        /// <summary>
        /// Wired to the remove-space menu item. Each element contributes its full AlignmentSize.X
        /// as its extent along the axis when MakeFitSpacingVectors computes the moves.
        /// </summary>
        public void ConcatenateHorizontalSpacingCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.X;
            LayoutHelper<Point>.SingleElementDelegate singleDel =
                delegate(IAlignable<Point> cp) { return new Point(cp.AlignmentSize.X, 0); };

            Move(LayoutHelper<Point>.MakeFitSpacingVectors(items, axis, singleDel));
        }

        /// <summary>
        /// Vertical counterpart of equal spacing. Example: heights 20 and 30 give -10 - 15 = -25
        /// along Y.
        /// </summary>
        public void MakeVerticalSpacingEqualCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.Y;
            LayoutOrder ordering = LayoutOrder.Ascending;
            LayoutHelper<Point>.MultipleElementDelegate multipleDel =
                delegate(IAlignable<Point> cp1, IAlignable<Point> cp2) { return new Point(0, -cp1.AlignmentSize.Y / 2 - cp2.AlignmentSize.Y / 2); };

            Move(LayoutHelper<Point>.MakeEqualSpaceVectors(items, axis, ordering, multipleDel));
        }

        public void IncreaseVerticalSpacingCommand()
        {
            Move(LayoutHelper<Point>.MakeSpacingVectors(SelectedGroups, LayoutAxis.Y, SPACING_DEFAULT));
        }

        public void DecreaseVerticalSpacingCommand()
        {
            Move(LayoutHelper<Point>.MakeSpacingVectors(SelectedGroups, LayoutAxis.Y, -SPACING_DEFAULT));
        }

        public void ConcatenateVerticalSpacingCommand()
        {
            List<IAlignable<Point>> items = SelectedGroups;

            LayoutAxis axis = LayoutAxis.Y;
            LayoutHelper<Point>.SingleElementDelegate singleDel =
                delegate(IAlignable<Point> cp) { return new Point(0, cp.AlignmentSize.Y); };

            Move(LayoutHelper<Point>.MakeFitSpacingVectors(items, axis, singleDel));
        }

#endregion

#region ISizeLayoutCommands

        /// <summary>
        /// Sizing commands go straight to the designer; unlike the z-order commands, they set up no
        /// Caretaker undo first.
        /// </summary>
        public void SizeToGridCommand()
        {
            menuService.GlobalInvoke(StandardCommands.SizeToGrid);
        }

        public void MakeSameWidthCommand()
        {
            menuService.GlobalInvoke(StandardCommands.SizeToControlWidth);
        }

        public void MakeSameHeightCommand()
        {
            menuService.GlobalInvoke(StandardCommands.SizeToControlHeight);
        }

        public void MakeSameUniformCommand()
        {
            menuService.GlobalInvoke(StandardCommands.SizeToControl);
        }

#endregion ISizeLayoutCommands

#region IOrderLayoutCommands

        /// <summary>
        /// SetupZOrderUndo runs before the designer reorders the controls, so any state it captures
        /// reflects the order before the change.
        /// </summary>
        public void BringToFrontCommand()
        {
            SetupZOrderUndo();
            menuService.GlobalInvoke(StandardCommands.BringToFront);
        }

        public void SendToBackCommand()
        {
            SetupZOrderUndo();
            menuService.GlobalInvoke(StandardCommands.SendToBack);
        }

        public void BringForwardCommand()
        {
            SetupZOrderUndo();
            menuService.GlobalInvoke(StandardCommands.BringForward);
        }

        public void SendBackwardCommand()
        {
            SetupZOrderUndo();
            menuService.GlobalInvoke(StandardCommands.SendBackward);
        }

#endregion IOrderLayoutCommands

        /// <summary>
        /// Menu click handlers only forward to the matching public command, so menus and any other
        /// caller of the command methods share one code path.
        /// </summary>
        private void alignToGridMenuItem_Click(object sender, System.EventArgs e)
        {
            AlignToGridCommand();
        }

        private void alignLeftsMenuItem_Click(object sender, System.EventArgs e)
        {
            AlignLeftCommand();
        }

        private void alignHorizontalCentersMenuItem_Click(object sender, System.EventArgs e)
        {
            AlignHorizontalCenterCommand();
        }

        private void alignRightsMenuItem_Click(object sender, System.EventArgs e)
        {
            AlignRightCommand();
        }

        private void alignTopsMenuItem_Click(object sender, System.EventArgs e)
        {
            AlignTopCommand();
        }

        private void alignVerticalCentersMenuItem_Click(object sender, System.EventArgs e)
        {
            AlignVerticalCenterCommand();
        }

        private void alignBottomsMenuItem_Click(object sender, System.EventArgs e)
        {
            AlignBottomCommand();
        }

        private void sizeToGridMenuItem_Click(object sender, System.EventArgs e)
        {
            SizeToGridCommand();
        }

        private void makeSameWidthMenuItem_Click(object sender, System.EventArgs e)
        {
            MakeSameWidthCommand();
        }

        private void makeSameHeightMenuItem_Click(object sender, System.EventArgs e)
        {
            MakeSameHeightCommand();
        }

        private void makeSameSizeMenuItem_Click(object sender, System.EventArgs e)
        {
            MakeSameUniformCommand();
        }

        private void makeHorizontalSpaceEqualMenuItem_Click(object sender, System.EventArgs e)
        {
            MakeHorizontalSpacingEqualCommand();
        }

        private void increaseHorizontalSpaceMenuItem_Click(object sender, System.EventArgs e)
        {
            IncreaseHorizontalSpacingCommand();
        }

        private void decreaseHorizontalSpaceMenuItem_Click(object sender, System.EventArgs e)
        {
            DecreaseHorizontalSpacingCommand();
        }

        private void removeHorizontalSpaceMenuItem_Click(object sender, System.EventArgs e)
        {
            ConcatenateHorizontalSpacingCommand();
        }

        private void makeVerticalSpaceEqualMenuItem_Click(object sender, System.EventArgs e)
        {
            MakeVerticalSpacingEqualCommand();
        }

        private void increaseVerticalSpaceMenuItem_Click(object sender, System.EventArgs e)
        {
            IncreaseVerticalSpacingCommand();
        }

        private void decreaseVerticalSpaceMenuItem_Click(object sender, System.EventArgs e)
        {
            DecreaseVerticalSpacingCommand();
        }

        private void removeVerticalSpaceMenuItem_Click(object sender, System.EventArgs e)
        {
            ConcatenateVerticalSpacingCommand();
        }

        private void bringToFrontMenuItem_Click(object sender, System.EventArgs e)
        {
            BringToFrontCommand();
        }

        private void sendToBackMenuItem_Click(object sender, System.EventArgs e)
        {
            SendToBackCommand();
        }

        /// <summary>
        /// The wizard is set up against this form, run, then cleaned up, in that order.
        /// </summary>
        private void OnReaddressControls(object sender, System.EventArgs e)
        {
            PanelReaddressWizard wiz = new PanelReaddressWizard();
            wiz.Setup(this);
            wiz.RunWizard(true);
            wiz.Cleanup();
        }

        #region IUndoControl Members

        /// <summary>
        /// Undo and redo run through the designer's standard commands, while CanUndo and CanRedo
        /// read Caretaker.Instance.
        /// </summary>
        public void OnUndo(object sender, System.EventArgs e)
        {
            menuService.GlobalInvoke(StandardCommands.Undo);
        }

        public void OnRedo(object sender, System.EventArgs e)
        {
            menuService.GlobalInvoke(StandardCommands.Redo);
        }

        #endregion

        private void OnClickHelp(object sender, System.EventArgs e)
        {
            Help.ShowHelp(this, TeltaNexApplication.HelpNameSpace, "SA_Help.chm::/custom_control_panel_designer.htm");
        }

        /// <summary>
        /// Shows the current selection in the property editor. The handlers are attached only when
        /// _attachedPropertyValueChangedHandler is false, so repeated focus events do not stack
        /// subscriptions. OnLostPanelFocus removes them and resets the flag. The toolbox is then
        /// pointed at this form so that its inserts target it.
        /// </summary>
        public void OnSetPanelFocus()
        {
            ISelectionService selectionSvc = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
            object[] selectedControls = (object[])selectionSvc.GetSelectedComponents();
            teltanexPropertyEditor.SelectedObjects = selectedControls;

            if (!_attachedPropertyValueChangedHandler)
            {
                teltanexPropertyEditor.PropertyValueChanged += PropertyGrid_PropertyValueChanged;
                teltanexPropertyEditor.MultiPropertyValueChanged += PropertyGrid_MultiPropertyValueChanged;
                _attachedPropertyValueChangedHandler = true;
            }

            ControlsToolbox toolbox = (ControlsToolbox)rootDS.GetService(typeof(IToolboxService));
            if (toolbox != null)
            {
                toolbox.designForm = this;
            }
        }

        /// <summary>
        /// Each step is null-guarded, so this can run when rootDS or the property editor is no
        /// longer there. It undoes what OnSetPanelFocus set up: the toolbox link, the editor
        /// selection and the handlers.
        /// </summary>
        public void OnLostPanelFocus()
        {
            if (rootDS != null)
            {
                ControlsToolbox toolbox = (ControlsToolbox)rootDS.GetService(typeof(IToolboxService));
                if (toolbox != null)
                {
                    toolbox.designForm = null;
                }
            }

            if (teltanexPropertyEditor != null)
            {
                teltanexPropertyEditor.SelectedObject = null;
                teltanexPropertyEditor.PropertyValueChanged -= PropertyGrid_PropertyValueChanged;
                teltanexPropertyEditor.MultiPropertyValueChanged -= PropertyGrid_MultiPropertyValueChanged;
                _attachedPropertyValueChangedHandler = false;
            }
        }

        /// <summary>
        /// Scans candidate positions in 5-pixel steps, left to right, moving down 5 pixels when a
        /// row overflows. The area used is form size minus 10. It returns the first spot whose
        /// rectangle meets none of form's direct child controls, and falls back to the start point
        /// if none is found. Example: form width 300 gives pnlWidth 290; a 100-wide control
        /// starting at x 10 tries x 10 to 190, and at x 195 (295 &gt; 290) wraps to x 10 on the
        /// next row.
        /// </summary>
        private Point FindOpenLocation(Control ctrl, int startx, int starty)
        {
            int deltaWidth = ctrl.Width;
            int deltaHeight = ctrl.Height;

            //get control panel width
            int pnlWidth = form.Width - 10;
            int pnlHeight = form.Height - 10; // bug 12499

            for (int x = startx, y = starty; x < (pnlWidth) && y < (pnlHeight); x += 5)
            {
                bool match = false;

                if (x + ctrl.Width > pnlWidth)
                {
                    x = startx;
                    y += 5; //move down one row
                }

                // Stops the scan once the control would extend below the usable height.
                if (y + ctrl.Height > pnlHeight)
                    break;

                Rectangle rect = new Rectangle(x, y, deltaWidth, deltaHeight);

                // Only direct children of form are tested; controls nested inside containers are
                // not, and the control being placed is skipped.
                foreach (Control control in form.Controls)
                {
                    if (control != ctrl)
                    {
                        Rectangle ctrlRect = new Rectangle(control.Location, control.Size);
                        if (ctrlRect.IntersectsWith(rect))
                            match = true;
                    }
                }

                if (!match)
                    return new Point(x, y);
            }

            return new Point(startx, starty);
        }

        /// <summary>
        /// Insert a control
        /// </summary>
        /// <param name="type"></param>
        public void InsertControl(Type type)
        {
            InsertControl(type, new Point(-1, -1), CustomForm);
        }

        /// <summary>
        /// A point of (-1, -1) means "place automatically" and triggers FindOpenLocation from (10,
        /// 10). All the work runs inside one designer transaction. The static
        /// CreatingControlOnCCPanel flag stays set while the component is created and is reset in
        /// finally, even on failure. Disposing the transaction without a commit cancels it.
        /// </summary>
        public void InsertControl(Type type, Point pnt, Control parent)
        {
            DesignerTransaction trans = host.CreateTransaction("Insert Control");

            try
            {
                TeltaNexControl.CreatingControlOnCCPanel = true;

                Control ctrl = (Control)host.CreateComponent(type);

                if (pnt == new Point(-1, -1))
                {
                    ctrl.Location = this.FindOpenLocation(ctrl, 10, 10);
                }
                else
                {
                    ctrl.Location = pnt;
                }

                rootDS.ComponentContainer.Add(ctrl);

                IReferenceService reference = (IReferenceService)rootDS.GetService(typeof(IReferenceService));
                // The control's Text is set to the name the reference service reports for it.
                ctrl.Text = reference.GetName(ctrl);

                ctrl.Show();

                // The count is taken before Add, so it is the index the new control gets. Example:
                // with 3 existing children, the new control lands at index 3 and BringToFront then
                // moves it to the top of the z-order.
                int location = parent.Controls.Count;
                parent.Controls.Add(ctrl);
                parent.Controls[location].BringToFront();
                trans.Commit();

                // Set the selected component to the newly created control
                ISelectionService selectionSvc = (ISelectionService)rootDS.GetService(typeof(ISelectionService));
                // The selection changes only after the commit, so the new control is selected only
                // once the insert has succeeded.
                object[] selectedControl = { ctrl };
                selectionSvc.SetSelectedComponents(selectedControl);
            }
            catch
            {
                throw;
            }
            finally
            {
                TeltaNexControl.CreatingControlOnCCPanel = false;
                if (trans != null)
                    ((IDisposable)trans).Dispose();
            }
        }

        /// <summary>
        /// 	Sets the name of a panel and renames it in the panel model.
		/// </summary>
		/// <param name="oldName"></param>
		/// <param name="newName"></param>
        public void UpdatePanelName(string oldName, string newName)
        {
            // The window title and the panel model's entry are both updated; the model is looked
            // up by oldName.
            this.Text = newName;
            CustomPanelModel.Instance.RenamePanel(oldName, newName);
        }

        /// <summary>
        /// Filters controls out of a list and puts only the groupable ones into the
        /// group list
        /// </summary>
        /// <param name="controlList"></param>
        /// <param name="iGroupableList"></param>
        private void GatherIGroupableControls(IEnumerable controlList, ref List<IGroupable> iGroupableList)
        {
            // recursively go through and add controls and their children to list
            foreach (Control control in controlList)
                    GatherIGroupableControls(control.Controls, ref iGroupableList);
            // Runs after the recursive calls, so descendants are added before their parents.
            // Example: a form holding panel P with button B adds B first, then P, when both are
            // IGroupable. Non-IGroupable containers are still searched through.
            iGroupableList.AddRange(controlList.OfType<IGroupable>());
        }
    }
}
