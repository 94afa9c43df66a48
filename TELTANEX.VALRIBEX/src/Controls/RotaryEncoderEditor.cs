/*
 * Lets the property grid edit a TeltaNexRotaryEncoder's state variable items in a modal dialog.
 * EditValue opens the dialog through DisplayRotaryEditorWithUndo, which writes the new items onto
 * the encoder and records an undo action. EditValue then raises component change notifications for
 * StateVariableItems and marks storage dirty. The same value object is returned in every case,
 * because the edit is made on the encoder in place.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    public class RotaryEncoderEditor : UITypeEditor
    {
        private IWindowsFormsEditorService edSrv = null;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // When several components are selected the instance is an array, so no edit button is
            // offered.
            if (context.Instance is System.Array)
                return UITypeEditorEditStyle.None;

            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null && value != null)
            {
                edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                // Without the editor service, no dialog is shown and the value is returned
                // untouched.
                if (edSrv == null)
                    return value;

                TeltaNexRotaryEncoder rotEnc = value as TeltaNexRotaryEncoder;
                // Captured before the dialog so the change notification can report the items as
                // they were before the edit.
                var oldSVS = rotEnc != null ? rotEnc.StateVariableItems : null;

                // The notification and dirty flag are skipped when the dialog is cancelled or the
                // encoder is in dev studio mode. An undo action is still recorded on OK in either
                // mode.
                if (rotEnc != null && DisplayRotaryEditorWithUndo(rotEnc) && !rotEnc.InDevStudioMode)
                {
                    IDesignerHost host = (IDesignerHost)rotEnc.Container;
                    IComponentChangeService changeSvc = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));

                    Type userControlType = rotEnc.GetType();
                    PropertyDescriptorCollection propDescs = TypeDescriptor.GetProperties(userControlType);
                    PropertyDescriptor stateVariablesProp = propDescs.Find("StateVariableItems", false);
                    if (stateVariablesProp != null)
                    {
                        // Raised as a Changing/Changed pair around the already-applied change so
                        // the designer records StateVariableItems as modified.
                        changeSvc.OnComponentChanging(rotEnc, stateVariablesProp);
                        changeSvc.OnComponentChanged(rotEnc, stateVariablesProp, oldSVS, rotEnc.StateVariableItems);
                    }

                    TeltaNexStorage.IsDirty = true;
                }
            }

            return value;
        }
        
        public static bool DisplayRotaryEditorWithUndo(TeltaNexRotaryEncoder rotEnc)
        {
            MultiSVAddressForm nubform = new MultiSVAddressForm();
            // Offers two entries, Shaft built with 1 and Indicator built with 2, both with the
            // flag set to true.
            nubform.NubDescriptors = new NubDescriptor[]{
                new NubDescriptor("Shaft", 1, true), 
                new NubDescriptor("Indicator", 2, true) };

            nubform.Params = rotEnc.StateVariableItems;
            nubform.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            if (nubform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Create an action for this particular item being changed if the changes are successful
                var oldVals = rotEnc.StateVariableItems;
                rotEnc.StateVariableItems = nubform.Params;
                IDesignerHost host = (IDesignerHost)rotEnc.Container;
                IUndoControl undoService = (IUndoControl)host.GetService(typeof(IUndoControl));
                // The undo action gets the items from before the dialog and the items just
                // assigned, so undo can restore the earlier set.
                undoService.CreatePropertyChangedAction(rotEnc, "State Variable Items", oldVals, rotEnc.StateVariableItems);

                return true;
            }

            // Reached on Cancel or any other result, leaving the encoder's items and the undo
            // history unchanged.
            return false;
        }
        
    }
}
