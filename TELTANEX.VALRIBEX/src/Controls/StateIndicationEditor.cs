using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Edits one StateIndicationItem (state name, label, label colour, background colour and
    /// image) in a small dialog. A copy is edited, so Cancel leaves the control untouched; on OK
    /// the edited copy is returned and the property grid assigns it.
    /// </summary>
    public class StateIndicationEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSrv = null;
            if (provider != null)
            {
                edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            }

            StateIndicationItem copy = new StateIndicationItem(value as StateIndicationItem);
            using (ItemListEditForm form = new ItemListEditForm())
            {
                string title = (context != null && context.PropertyDescriptor != null) ? context.PropertyDescriptor.DisplayName : "State Indication";
                form.Text = title;
                form.Hint = "The label, label color, background color and background image shown for this state.";
                form.SetSingleItem(copy);

                DialogResult result = (edSrv != null) ? edSrv.ShowDialog(form) : form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    return copy;
                }
            }
            copy.Dispose();
            return value;
        }
    }
}
