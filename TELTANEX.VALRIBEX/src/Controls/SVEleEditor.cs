/*
 * Modal property-grid editor that edits a TeltaNexMVSlider's parameter list in an SVEleForm
 * dialog. EditValue first gets the editor service, then calls DisplayMVSEditorWithUndo. On OK,
 * that method assigns the form's array to the slider and records an undo action. When
 * InDevStudioMode is false, EditValue then raises component change notifications and sets
 * TeltaNexStorage.IsDirty. The value passed in is returned unchanged, because the edit is applied
 * directly to the slider.
 */
using System;
using System.Reflection;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Summary description for SVEleEditor.
	/// </summary>
	public class SVEleEditor : System.Drawing.Design.UITypeEditor
	{
		private IWindowsFormsEditorService edSrv;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // With several components selected, the instance is an array, so the dialog is offered
            // only when a single component is selected.
            if (context.Instance is Array)
            {
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null && value != null)
            {
                edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (edSrv == null)
                {
                    // Without the editor service no dialog is shown, and the value goes back
                    // untouched.
                    return value;
                }

                // The edited value is the slider itself, not its array, and any other type throws
                // InvalidCastException.
                TeltaNexMVSlider mvs=(TeltaNexMVSlider)value;
                // The array from before the dialog is kept so the change notification can report
                // both the old and the new value.
                SVEle[] svItems = mvs.EleStateVariableItems;

                if (DisplayMVSEditorWithUndo(mvs) && !mvs.InDevStudioMode)
                {
                    IDesignerHost host = (IDesignerHost)(mvs.Container);
                    IComponentChangeService componentChange = (IComponentChangeService)(host.GetService(typeof(IComponentChangeService)));
                    Type type = mvs.GetType();
                    PropertyDescriptorCollection propdescoll = TypeDescriptor.GetProperties(type);
                    PropertyDescriptor myPropDesc = propdescoll.Find("EleStateVariableItems", false);

                    // OnComponentChanging has to come before OnComponentChanged. Both are raised
                    // here after the assignment has already happened, with the saved svItems as
                    // the old value.
                    if (myPropDesc != null)
                    {
                        componentChange.OnComponentChanging(mvs, myPropDesc);
                        componentChange.OnComponentChanged(mvs, myPropDesc, svItems, mvs.EleStateVariableItems);
                    }
                    TeltaNexStorage.IsDirty = true;
                }
            }
            return value;
        }

        public static bool DisplayMVSEditorWithUndo(TeltaNexMVSlider mvs)
        {
            // Returns true only when the dialog closes with OK. Any other result leaves the
            // slider's array as it was. The method is public and static, so it can run without
            // EditValue.
            SVEleForm form = new SVEleForm();
            form.Items = mvs.EleStateVariableItems;
            form.ControlType = mvs.ControlType;
            form.ControlUnits = mvs.SVUnits;
            form.StartPosition = FormStartPosition.CenterParent;

            if (form.ShowDialog() == DialogResult.OK)
            {

                // The old array is captured before the assignment so the undo action can restore
                // it.
                SVEle[] oldValue = mvs.EleStateVariableItems;
                mvs.EleStateVariableItems = form.Items;

                IDesignerHost host = (IDesignerHost)(mvs.Container);
                IUndoControl uc = (IUndoControl)(host.GetService(typeof(IUndoControl)));

                // Records the swap of arrays under the label "Parameter Information", with both
                // the old and the new array.
                uc.CreatePropertyChangedAction(mvs, "Parameter Information", oldValue, mvs.EleStateVariableItems);

                return true;
            }
            return false;                
        }
    }
}
