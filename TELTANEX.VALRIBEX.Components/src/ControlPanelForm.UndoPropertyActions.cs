/*
 * Undo and redo commands for the control panel form designer, each implementing ICommand with an
 * Execute that applies a change and an Unexecute that reverses it. Commands keep the form's FormId
 * and the controls' site names rather than object references, and each run looks the form up again
 * with LookupControlPanelForm and the controls with FindControl. Property and size changes go
 * through the designer's IComponentChangeService, bracketed by OnComponentChanging and
 * OnComponentChanged. UndoSize and UndoZOrder swap stored state with the live state on every run,
 * so their Execute and Unexecute must alternate. UndoComposite groups commands, and DuplicateInfo
 * precomputes the offsets and counter values used when duplicating controls in a row, column or
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using System.Linq;
using System.Configuration.Assemblies;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Layout;
using Microsoft.Win32;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Components;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    public partial class ControlPanelForm : Form, IServiceContainer, ISupportMenu, IUndoControl, IEditCommands, ISupportLayout<Point>
    {
        #region nested Undo class

        internal partial class UndoProperty : ICommand
        {
            /// <summary>
            /// Reverts the property to oldValue through reflection on the control's runtime type.
            /// The designer's property descriptor with the same name is found only so the change
            /// notifications can name the member that changed.
            /// </summary>
            public void Unexecute()
            {
                // A command with a null or empty property name does nothing in either direction.
                if (string.IsNullOrEmpty(propertyName))
                    return;

                // The form and control are resolved on every run from the stored form id and
                // control name, and FindControl's result is used without a null check, so the
                // control must still exist under ctrlName.
                ControlPanelForm cpf = LookupControlPanelForm(formId);
                Control ctrl = ControlPanelForm.FindControl(cpf, ctrlName);
                Type ctrlType = ctrl.GetType();
                // GetProperty with no binding flags finds only public properties; pi does the
                // actual setting, while desc is used only for the notifications.
                PropertyInfo pi = ctrlType.GetProperty(propertyName);
                IComponentChangeService changeSvc = cpf.ComponentChangeService;
                PropertyDescriptorCollection descs = TypeDescriptor.GetProperties(ctrlType);
                PropertyDescriptor desc = descs.Find(propertyName, false);
                changeSvc.OnComponentChanging(ctrl, desc);
                pi.SetValue(ctrl, oldValue, null);
                // Panel renames also need the form's own bookkeeping updated; UpdatePanelName
                // takes the name being replaced and then the name put in place, so on undo that is
                // newValue followed by oldValue. Both values must be strings or the casts throw.
                if (propertyName == "PanelName" || propertyName == "PanelNameWithUpdate")
                    cpf.UpdatePanelName((string)newValue, (string)oldValue);
                changeSvc.OnComponentChanged(ctrl, desc, newValue, oldValue);
                // A rename renames the site too; the next run looks the control up by its new name.
                ctrlName = ctrl.Site.Name;
                // Refreshing the property grid after the change notification makes it show the
                // restored value.
                cpf.PropertyEditor.RefreshProperty(ctrl);
            }

            /// <summary>
            /// Mirrors Unexecute with the values swapped: applies newValue and passes the old and
            /// new values to UpdatePanelName and the change service in forward order.
            /// </summary>
            public void Execute()
            {
                if (string.IsNullOrEmpty(propertyName))
                    return;

                ControlPanelForm cpf = LookupControlPanelForm(formId);
                Control ctrl = ControlPanelForm.FindControl(cpf, ctrlName);
                Type ctrlType = ctrl.GetType();
                PropertyInfo pi = ctrlType.GetProperty(propertyName);
                IComponentChangeService changeSvc = cpf.ComponentChangeService;
                PropertyDescriptorCollection descs = TypeDescriptor.GetProperties(ctrlType);
                PropertyDescriptor desc = descs.Find(propertyName, false);
                changeSvc.OnComponentChanging(ctrl, desc);
                pi.SetValue(ctrl, newValue, null);
                if (propertyName == "PanelName" || propertyName == "PanelNameWithUpdate")
                    cpf.UpdatePanelName((string)oldValue, (string)newValue);
                changeSvc.OnComponentChanged(ctrl, desc, oldValue, newValue);
                ctrlName = ctrl.Site.Name;
                cpf.PropertyEditor.RefreshProperty(ctrl);
            }

        }

        /// <summary>
        /// Undo command for a property of the root form's designer rather than of a control: it
        /// resolves the form's CustomForm component, the IDesignerHost that contains it, and that
        /// component's ParentControlDesigner, then writes the value onto the designer.
        /// </summary>
        internal class UndoDesignerProperty : ICommand
        {
            private string propertyName;
            private object oldValue;
            private object newValue;
            private PropertyDescriptor propertyDesc;
            private FormId formId;

            public UndoDesignerProperty(ControlPanelForm form, string propertyName,
                object oldValue, object newValue, PropertyDescriptor propertyDesc)
            {
                // Only the form id is kept, so the host, designer and change service are found
                // again on each run.
                this.formId = form.form.FormId;
                this.propertyName = propertyName;
                this.propertyDesc = propertyDesc;
                this.oldValue = oldValue;
                this.newValue = newValue;
            }

            #region ICommand Members

            public void Unexecute()
            {
                ControlPanelForm form = LookupControlPanelForm(formId);

                Component component = form.CustomForm;
                Type ctrlType = component.GetType();

                // The component must be sited in a container that is an IDesignerHost, and its
                // designer must be a ParentControlDesigner, or these casts throw
                // InvalidCastException.
                IDesignerHost host = (IDesignerHost)component.Site.Container;
                ParentControlDesigner dsgn =
                    (ParentControlDesigner)host.GetDesigner(component);
                IComponentChangeService changeSvc =
                    (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
                changeSvc.OnComponentChanging(component, propertyDesc);

                // Width and Height change only the matching dimension of the designer's non-public
                // GridSize. Example: with GridSize 8x8 and an oldValue of 16 for Width, the grid
                // becomes 16x8. The stored values must be boxed ints.
                if (propertyName == "Width" || propertyName == "Height")
                {
                    // this is a special case.  the designer stores the size of the
                    // draggable grid separately from the window size.  so when we
                    // update the size of the form we need to do it in 2 places
                    PropertyInfo pi = dsgn.GetType().GetProperty("GridSize",
                        BindingFlags.Instance | BindingFlags.NonPublic);
                    // Size is a struct, so s is a copy that takes effect only when written back
                    // with SetValue; oldSize keeps the prior grid size for the notification.
                    Size s = (Size)pi.GetValue(dsgn, null);
                    Size oldSize = new Size(s.Width, s.Height);
                    if (propertyName == "Width")
                        s.Width = (int)oldValue;
                    else if (propertyName == "Height")
                        s.Height = (int)oldValue;
                    pi.SetValue(dsgn, s, null);
                    changeSvc.OnComponentChanged(component, propertyDesc, s, oldSize);
                }
                else
                {
                    // Other names are first tried as non-public instance properties of the
                    // designer; if none exists, the property descriptor sets the value on the
                    // designer object instead.
                    PropertyInfo pi = dsgn.GetType().GetProperty(propertyName,
                    BindingFlags.Instance | BindingFlags.NonPublic);
                    if (pi == null)
                        propertyDesc.SetValue(dsgn, oldValue);
                    else
                        pi.SetValue(dsgn, oldValue, null);
                    changeSvc.OnComponentChanged(component, propertyDesc, newValue, oldValue);
                }
            }

            /// <summary>
            /// Same steps as Unexecute but applies newValue, so for Width or Height only that
            /// dimension of GridSize is changed.
            /// </summary>
            public void Execute()
            {
                ControlPanelForm form = LookupControlPanelForm(formId);

                Component component = form.CustomForm;
                Type ctrlType = component.GetType();

                IDesignerHost host = (IDesignerHost)component.Site.Container;
                ParentControlDesigner dsgn =
                    (ParentControlDesigner)host.GetDesigner(component);
                IComponentChangeService changeSvc =
                    (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
                changeSvc.OnComponentChanging(component, propertyDesc);

                if (propertyName == "Width" || propertyName == "Height")
                {
                    // this is a special case.  the designer stores the size of the
                    // draggable grid separately from the window size.  so when we
                    // update the size of the form we need to do it in 2 places
                    PropertyInfo pi = dsgn.GetType().GetProperty("GridSize",
                        BindingFlags.Instance | BindingFlags.NonPublic);
                    Size s = (Size)pi.GetValue(dsgn, null);
                    Size oldSize = new Size(s.Width, s.Height);
                    if (propertyName == "Width")
                        s.Width = (int)newValue;
                    else if (propertyName == "Height")
                        s.Height = (int)newValue;
                    pi.SetValue(dsgn, s, null);
                    changeSvc.OnComponentChanged(component, propertyDesc, s, oldSize);
                }
                else
                {
                    PropertyInfo pi = dsgn.GetType().GetProperty(propertyName,
                        BindingFlags.Instance | BindingFlags.NonPublic);
                    if (pi == null)
                        propertyDesc.SetValue(dsgn, newValue);
                    else
                        pi.SetValue(dsgn, newValue, null);
                    changeSvc.OnComponentChanged(component, propertyDesc, oldValue, newValue);
                }
            }

            #endregion
        }

        /// <summary>
        /// Undo command for resizing one or more controls
        /// </summary>
        internal class UndoSize : ICommand
        {
            /// <summary>
            /// Parallel arrays indexed by control position; index i refers to the same control in
            /// all four.
            /// </summary>
            private string[] ctrlNames;
            private Size[] oldSizes;
            private Size[] newSizes;
            /// <summary>
            /// Holds the location the control is moved to on the next run; each run swaps it with
            /// the control's current location.
            /// </summary>
            private Point[] oldLocs;
            private FormId formId;

            /// <summary>
            /// read/write nested class.  Provides required size args for undo
            /// </summary>
            public class SizeData
            {
                public Size oldSize;
                public Size newSize;
                public Point oldLoc;

                public SizeData(Size oldSize, Size newSize, Point oldLoc)
                {
                    this.oldSize = oldSize;
                    this.newSize = newSize;
                    this.oldLoc = oldLoc;
                }
            }

            /// <summary>
            /// ctrls and data are parallel: data[i] must be a SizeData for ctrls[i], and data needs
            /// at least ctrls.Count entries, or the cast or index fails. Controls are stored by
            /// site name, so each needs a Site.
            /// </summary>
            public UndoSize(ControlPanelForm form, List<System.Windows.Forms.Control> ctrls, ArrayList data)
            {
                this.formId = form.form.FormId;

                ctrlNames = new string[ctrls.Count];
                oldSizes = new Size[ctrls.Count];
                newSizes = new Size[ctrls.Count];
                oldLocs = new Point[ctrls.Count];

                for (int i = 0; i < ctrls.Count; ++i)
                {
                    ctrlNames[i] = ctrls[i].Site.Name;
                    SizeData sd = (SizeData)data[i];
                    newSizes[i] = sd.newSize;
                    oldSizes[i] = sd.oldSize;
                    oldLocs[i] = sd.oldLoc;
                }
            }

            /// <summary>
            /// For each control, sets the old size, then moves it to oldLocs[i] and saves the
            /// location it had just before. Example: a control at (10,10) is resized and ends at
            /// (5,5), with oldLocs[0] = (10,10); undo moves it to (10,10) and stores (5,5), and a
            /// later redo moves it back to (5,5) and stores (10,10).
            /// </summary>
            public void Unexecute()
            {
                ControlPanelForm cpf = LookupControlPanelForm(formId);
                IComponentChangeService changeSvc =
                    (IComponentChangeService)cpf.Host.GetService(typeof(IComponentChangeService));

                for (int i = 0; i < ctrlNames.Length; ++i)
                {
                    Control ctrl = ControlPanelForm.FindControl(cpf, ctrlNames[i]);
                    Type ctrlType = ctrl.GetType();
                    PropertyDescriptorCollection descs = TypeDescriptor.GetProperties(ctrlType);
                    // Only the Size descriptor is announced to the change service, even though
                    // Location also changes in this step.
                    PropertyDescriptor desc = descs.Find("Size", false);
                    changeSvc.OnComponentChanging(ctrl, desc);
                    Point loc = ctrl.Location;
                    ctrl.Size = oldSizes[i];
                    ctrl.Location = oldLocs[i];
                    oldLocs[i] = loc;
                    changeSvc.OnComponentChanged(ctrl, desc, oldSizes[i], ctrl.Size);
                }
            }

            /// <summary>
            /// Applies newSizes with the same location swap as Unexecute, so the two must alternate
            /// for oldLocs to hold the right point.
            /// </summary>
            public void Execute()
            {
                ControlPanelForm cpf = LookupControlPanelForm(formId);
                IComponentChangeService changeSvc =
                    (IComponentChangeService)cpf.Host.GetService(typeof(IComponentChangeService));

                for (int i = 0; i < ctrlNames.Length; ++i)
                {
                    Control ctrl = ControlPanelForm.FindControl(cpf, ctrlNames[i]);
                    Type ctrlType = ctrl.GetType();
                    PropertyDescriptorCollection descs = TypeDescriptor.GetProperties(ctrlType);
                    PropertyDescriptor desc = descs.Find("Size", false);
                    changeSvc.OnComponentChanging(ctrl, desc);
                    Point loc = ctrl.Location;
                    ctrl.Size = newSizes[i];
                    ctrl.Location = oldLocs[i];
                    oldLocs[i] = loc;
                    changeSvc.OnComponentChanged(ctrl, desc, oldSizes[i], ctrl.Size);
                }
            }
        }
        
        /// <summary>
        /// Undo command for z-order changes: it records each control's child index at construction
        /// and on every run swaps that index with the control's current one, so Execute and
        /// Unexecute do the same work.
        /// </summary>
        internal class UndoZOrder : ICommand
        {
            private string[] ctrlNames;
            /// <summary>
            /// Guid.Empty marks a control whose parent is not an IHProContainer; such controls are
            /// looked up directly in the form's own controls.
            /// </summary>
            private Guid[] parentIDs;
            private int[] indexes;
            private FormId formId;

            /// <summary>
            /// The indexes captured here are what the first run restores; every control needs a
            /// non-null Parent and a Site.
            /// </summary>
            public UndoZOrder(ControlPanelForm cpf, Control[] ctrls)
            {
                this.formId = cpf.form.FormId;
                ctrlNames = new string[ctrls.Length];
                indexes = new int[ctrls.Length];
                parentIDs = new Guid[ctrls.Length];

                for (int i = 0; i < ctrls.Length; ++i)
                {
                    ctrlNames[i] = ctrls[i].Site.Name;
                    indexes[i] = ctrls[i].Parent.Controls.GetChildIndex(ctrls[i]);
                    if (ctrls[i].Parent is IHProContainer)
                        parentIDs[i] = ((IHProContainer)(ctrls[i].Parent)).ParentID;
                    else
                        parentIDs[i] = Guid.Empty;
                }
            }

            public void Unexecute()
            {
                ControlPanelForm cpf = LookupControlPanelForm(formId);
                for (int i = 0; i < ctrlNames.Length; ++i)
                {
                    Control ctrl = ControlPanelForm.FindControl(cpf, ctrlNames[i]);
                    // ix is the control's current index, or -1 when no container with the recorded
                    // ParentID can be found; then the control stays where it is and a warning is
                    // logged.
                    int ix = GetChildIndex(ctrl, i, cpf);
                    if (ix != -1)
                    {
                        // Example: recorded index 0 and the control now at 3, so it moves to 0 and
                        // 3 is stored, and the next run moves it back to 3.
                        ctrl.Parent.Controls.SetChildIndex(ctrl, indexes[i]);
                        indexes[i] = ix;
                    }
                    else
                    {
                        TeltaNexLog.Log(0, logType.Warning,
                            logCategory.Error, logPriority.High, DateTime.Now,
                            "Undo for Z-Order Failed", "Unable to resolve reference to parent control. ");
                    }
                }
            }

            public void Execute()
            {
                ControlPanelForm cpf = LookupControlPanelForm(formId);
                for (int i = 0; i < ctrlNames.Length; ++i)
                {
                    Control ctrl = ControlPanelForm.FindControl(cpf, ctrlNames[i]);
                    int ix = GetChildIndex(ctrl, i, cpf);
                    if (ix != -1)
                    {
                        ctrl.Parent.Controls.SetChildIndex(ctrl, indexes[i]);
                        indexes[i] = ix;
                    }
                    else
                    {
                        TeltaNexLog.Log(0, logType.Warning,
                            logCategory.Error, logPriority.High, DateTime.Now,
                            "Undo for Z-Order Failed", "Unable to resolve reference to parent control. ");
                    }
                }
            }

            /// <summary>
            /// For a top-level control, returns its index among the form's controls; otherwise
            /// finds the container with the recorded ParentID and returns the index there. If the
            /// control is not currently a child of that parent, it is looked up inside the parent
            /// by Name first.
            /// </summary>
            private int GetChildIndex(Control ctrl, int index, ControlPanelForm cpf)
            {
                if (parentIDs[index] == Guid.Empty)
                {
                    if (ctrl.Parent != cpf.Form)
                        ctrl = ControlPanelForm.FindControl(cpf.Form, ctrl.Name);
                    return cpf.Form.Controls.GetChildIndex(ctrl);
                }
                Control parent = FindParentControl(cpf, parentIDs[index]);
                if (parent != null)
                {
                    if (ctrl.Parent != parent)
                        ctrl = ControlPanelForm.FindControl(parent, ctrl.Name);
                    return parent.Controls.GetChildIndex(ctrl);
                }
                return -1;
            }

            /// <summary>
            /// Depth-first search through every nested control under parent, returning the first
            /// IHProContainer whose ParentID matches, or null if none does; each child is tested
            /// before its own children are searched.
            /// </summary>
            private Control FindParentControl(Control parent, Guid parentID)
            {
                foreach (Control child in parent.Controls)
                {
                    if (child is IHProContainer && ((IHProContainer)child).ParentID == parentID)
                        return child;

                    if (child.Controls.Count > 0)
                    {
                        Control foundChild = FindParentControl(child, parentID);
                        if (foundChild != null)
                            return foundChild;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Undo command for composite commands that perform multiple operations
        /// </summary>
        internal class UndoComposite : ICommand
        {
            /// <summary>
            /// Child commands in the order they were added; the composite has no other state.
            /// </summary>
            private List<ICommand> _commands = new List<ICommand>();

            public UndoComposite() { }

            public void Add(ICommand cmd)
            {
                _commands.Add(cmd);
            }

            /// <summary>
            /// return count of command objects
            /// </summary>
            public int Count
            {
                get
                {
                    return _commands.Count;
                }
            }

            #region ICommand Members

            /// <summary>
            /// Runs the children in insertion order; an empty composite does nothing.
            /// </summary>
            public void Execute()
            {
                foreach (ICommand cmd in _commands)
                {
                    cmd.Execute();
                }
            }

            public void Unexecute()
            {
                // undo/redo commands must be executed in reverse order
                for (int i = _commands.Count - 1; i >= 0; i--)
                {
                    // Undoing the last command first lets each earlier command see the state it
                    // left behind when it ran forward.
                    _commands[i].Unexecute();
                }
            }

            #endregion
        }

        /// <summary>
        /// Encapsulates the data needed for duplicated controls, so it 
        /// can be passed to the forms controls.
        /// </summary>
        internal class DuplicateInfo
        {
            /// <summary>
            /// Index into _grid of the current duplicate's offset; it starts at 0 and only
            /// Increment advances it.
            /// </summary>
            private int _gridIndex;
            private CopyRepeatForm.DuplicateLayout _layout;
            private int _incrementValue;
            private int _counter;
            private bool _detach;
            private bool _reassign;
            private BumpType _type;
            /// <summary>
            /// Offsets from the original control for each duplicate, filled once by the
            /// constructor.
            /// </summary>
            private List<Point> _grid = new List<Point>();

            public DuplicateInfo(int incrementAmount, int rows, int columns, int deltaX, int deltaY,
                CopyRepeatForm.DuplicateLayout layout, BumpType type)
            {
                // The counter starts at the increment itself, so with an incrementAmount of 5 the
                // successive values are 5, 10 and 15.
                _incrementValue = _counter = incrementAmount;
                _detach = false;
                _reassign = false;
                _type = type;
                _layout = layout;
                PerformGridLayout(rows, columns, deltaX, deltaY);
            }

            /// <summary>
            /// Offsets start at one step (i = 1), so no entry is (0,0). Row uses only rows and
            /// deltaX, and Column only columns and deltaY. Example: TableRowFirst with 2 rows, 3
            /// columns, deltaX 10 and deltaY 20 gives (10,20), (20,20), (30,20), (10,40), (20,40),
            /// (30,40); TableColumnFirst gives the same points column by column. Any other layout
            /// value leaves the grid empty.
            /// </summary>
            private void PerformGridLayout(int rows, int columns, int deltaX, int deltaY)
            {
                switch (_layout)
                {
                    case CopyRepeatForm.DuplicateLayout.Row:
                        for (int i = 1; i <= rows; ++i)
                            _grid.Add(new Point(deltaX * i, 0));
                        break;
                    case CopyRepeatForm.DuplicateLayout.TableRowFirst:
                        for (int irow = 1; irow <= rows; ++irow)
                            for (int icol = 1; icol <= columns; ++icol)
                                _grid.Add(new Point(deltaX * icol, deltaY * irow));
                        break;
                    case CopyRepeatForm.DuplicateLayout.Column:
                        for (int i = 1; i <= columns; ++i)
                            _grid.Add(new Point(0, deltaY * i));
                        break;
                    case CopyRepeatForm.DuplicateLayout.TableColumnFirst:
                        for (int icol = 1; icol <= columns; ++icol)
                            for (int irow = 1; irow <= rows; ++irow)
                                _grid.Add(new Point(deltaX * icol, deltaY * irow));
                        break;
                }
            }

            /// <summary>
            /// Moves to the next duplicate; the counter grows by IncrementValue as it is at that
            /// moment, so changing IncrementValue affects only later steps.
            /// </summary>
            public void Increment()
            {
                _counter += _incrementValue;
                ++_gridIndex;
            }

            public int Counter
            {
                get { return _counter; }
                set { _counter = value; }
            }

            /// <summary>
            /// Throws ArgumentOutOfRangeException once Increment has been called as many times as
            /// the grid has entries, or straight away if the grid is empty.
            /// </summary>
            public Point CurrentPoint
            {
                get { return _grid[_gridIndex]; }
            }

            public int IncrementValue
            {
                get { return _incrementValue; }
                set { _incrementValue = value; }
            }

            /// <summary>
            /// Detach and Reassign start false and change only when a caller sets them.
            /// </summary>
            public bool Detach
            {
                get { return _detach; }
                set { _detach = value; }
            }

            public bool Reassign
            {
                get { return _reassign; }
                set { _reassign = value; }
            }

            public BumpType Type
            {
                get { return _type; }
                set { _type = value; }
            }
        }
        #endregion
    }
}
