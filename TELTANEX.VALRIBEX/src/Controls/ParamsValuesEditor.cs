using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Edits a multi-state button's "Values Matrix" (the property returns the control, an
    /// IHProParamsValuesControl): its states with their look, and per attached parameter the value
    /// sent in each state (kept as a string[] in each parameter item's Tag). Copies are edited in
    /// ParamsValuesForm; on OK the states, values and shared-value flag are written back through
    /// the control's proxy properties and recorded as one undo step.
    /// </summary>
    public class ParamsValuesEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // A multi-selection arrives as an array; the matrix is edited for one control at a time.
            if (context != null && context.Instance is Array)
            {
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IHProParamsValuesControl pvc = value as IHProParamsValuesControl;
            if (pvc == null)
            {
                return value;
            }
            IWindowsFormsEditorService edSrv = null;
            if (provider != null)
            {
                edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            }

            StateIndicationItem[] oldStates = pvc.StateIndicationItems;
            StateVariableItem[] svis = pvc.StateVariableItems;
            if (svis == null)
            {
                svis = new StateVariableItem[0];
            }

            StateIndicationItem[] stateCopies = new StateIndicationItem[(oldStates == null) ? 0 : oldStates.Length];
            for (int s = 0; s < stateCopies.Length; s++)
            {
                stateCopies[s] = new StateIndicationItem(oldStates[s]);
            }
            string[] paramNames = new string[svis.Length];
            string[][] oldValues = new string[svis.Length][];
            for (int p = 0; p < svis.Length; p++)
            {
                StateVariableItem svi = svis[p];
                paramNames[p] = (svi != null && svi.SV != null && !String.IsNullOrEmpty(svi.SV.Name)) ? svi.SV.Name : "Parameter " + (p + 1).ToString();
                string[] tag = (svi == null) ? null : svi.Tag as string[];
                oldValues[p] = (tag == null) ? null : (string[])tag.Clone();
            }

            using (ParamsValuesForm form = new ParamsValuesForm())
            {
                form.SetMatrix(stateCopies, paramNames, oldValues, pvc.StateValuesCanMirror, pvc.StateValuesMirrored);
                DialogResult result = (edSrv != null) ? edSrv.ShowDialog(form) : form.ShowDialog();
                if (result != DialogResult.OK)
                {
                    foreach (StateIndicationItem copy in form.States)
                    {
                        copy.Dispose();
                    }
                    return value;
                }

                StateIndicationItem[] newStates = form.States;
                string[][] newValues = form.Values;

                pvc.StateIndicationItems = newStates;
                for (int p = 0; p < svis.Length; p++)
                {
                    if (svis[p] != null)
                    {
                        svis[p].Tag = newValues[p];
                    }
                }
                pvc.StateValuesMirrored = form.Mirrored;

                Control ctrl = value as Control;
                if (ctrl != null)
                {
                    // Going through the control's own "This" property lets it bring the selected
                    // state back into range for the new state count and redraw.
                    PropertyDescriptor thisProp = TypeDescriptor.GetProperties(ctrl.GetType())["ThisParamsValueControl"];
                    if (thisProp != null && !thisProp.IsReadOnly)
                    {
                        thisProp.SetValue(ctrl, value);
                    }
                    else
                    {
                        ctrl.Invalidate();
                    }
                    RecordUndo(ctrl, oldStates, newStates, oldValues, newValues);
                }
            }
            return value;
        }

        /// <summary>
        /// Records the change through the copy/paste proxy properties when the control has them
        /// (they restore both states and values), else through StateIndicationItems alone.
        /// </summary>
        private static void RecordUndo(Control ctrl, StateIndicationItem[] oldStates, StateIndicationItem[] newStates,
            string[][] oldValues, string[][] newValues)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(ctrl.GetType());
            List<PropertyChangedItem> changes = new List<PropertyChangedItem>();
            if (props.Find("CopyPasteStateIndicationItems", false) != null)
            {
                changes.Add(new PropertyChangedItem("CopyPasteStateIndicationItems", oldStates, newStates));
            }
            else
            {
                changes.Add(new PropertyChangedItem("StateIndicationItems", oldStates, newStates));
            }
            if (props.Find("CopyPasteStateVariableValues", false) != null && newValues.Length > 0)
            {
                changes.Add(new PropertyChangedItem("CopyPasteStateVariableValues", oldValues, newValues));
            }
            EditorUndoHelper.RecordPropertiesChange(ctrl, changes);
        }
    }
}
