using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Edits the entries of a list, combo or radio control (the "Values List" entry, whose
    /// property returns the control itself): each entry pairs the text shown with the parameter
    /// value it sends. The current list (the user's own, or the one taken from the parameter) is
    /// copied into a list dialog; on OK a changed list becomes the control's ValueArray as one
    /// undoable change. An emptied list hands the control back to the parameter's own list.
    /// </summary>
    public class DiscreteEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // A multi-selection arrives as an array; the list is edited for one control at a time.
            if (context != null && context.Instance is Array)
            {
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TeltaNexDiscreteControl ctrl = value as TeltaNexDiscreteControl;
            if (ctrl == null)
            {
                return value;
            }
            IWindowsFormsEditorService edSrv = null;
            if (provider != null)
            {
                edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            }

            DiscreteItem[] oldList = ctrl.ValueArray;
            List<object> copies = new List<object>();
            if (oldList != null)
            {
                foreach (DiscreteItem item in oldList)
                {
                    if (item != null)
                    {
                        copies.Add(new DiscreteItem(item.Label, item.Value));
                    }
                }
            }

            using (ItemListEditForm form = new ItemListEditForm())
            {
                form.Text = "Values List";
                form.Hint = "Each entry pairs the text shown with the parameter value it sends. Remove all entries to use the parameter's own list.";
                form.SetItems(copies, delegate { return new DiscreteItem("New Item", ""); }, Describe);

                DialogResult result = (edSrv != null) ? edSrv.ShowDialog(form) : form.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return value;
                }

                List<object> edited = form.Items;
                DiscreteItem[] newList = new DiscreteItem[edited.Count];
                for (int i = 0; i < edited.Count; i++)
                {
                    newList[i] = (DiscreteItem)edited[i];
                }
                // An unchanged list is not written back, so a list taken from the parameter stays
                // the parameter's list.
                if (SameList(oldList, newList))
                {
                    return value;
                }
                ctrl.ValueArray = newList;
                EditorUndoHelper.RecordPropertyChange(ctrl, "ValueArray", oldList, newList);
            }
            return value;
        }

        private static string Describe(object item)
        {
            DiscreteItem entry = item as DiscreteItem;
            if (entry == null)
            {
                return "";
            }
            return (entry.Label ?? "") + " = " + (entry.Value ?? "");
        }

        private static bool SameList(DiscreteItem[] a, DiscreteItem[] b)
        {
            int countA = (a == null) ? 0 : a.Length;
            int countB = (b == null) ? 0 : b.Length;
            if (countA != countB)
            {
                return false;
            }
            for (int i = 0; i < countA; i++)
            {
                if (a[i] == null || b[i] == null || a[i].Label != b[i].Label || a[i].Value != b[i].Value)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
