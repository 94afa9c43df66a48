using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Edits the value ranges of an LED control (the "Color Values" / "Image Values" entry, whose
    /// property returns the LED itself): the control's MinMaxArray is copied into a list dialog
    /// where ranges can be added, removed, reordered and given their colour or image. On OK the
    /// new array replaces MinMaxArray as one undoable change.
    /// </summary>
    public class MinMaxEditor : UITypeEditor
    {
        private const string ArrayPropertyName = "MinMaxArray";

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // A multi-selection arrives as an array; the ranges are edited for one LED at a time.
            if (context != null && context.Instance is Array)
            {
                return UITypeEditorEditStyle.None;
            }
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TeltaNexLEDBase led = value as TeltaNexLEDBase;
            if (led == null)
            {
                return value;
            }
            PropertyDescriptor pd = TypeDescriptor.GetProperties(led.GetType())[ArrayPropertyName];
            if (pd == null || !pd.PropertyType.IsArray)
            {
                return value;
            }
            Type itemType = pd.PropertyType.GetElementType();
            if (!typeof(MinMaxItem).IsAssignableFrom(itemType))
            {
                return value;
            }

            IWindowsFormsEditorService edSrv = null;
            if (provider != null)
            {
                edSrv = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            }

            // Each range is copied through its copy constructor, so Cancel leaves the LED as it was.
            Array oldArray = (Array)pd.GetValue(led);
            List<object> copies = new List<object>();
            if (oldArray != null)
            {
                foreach (object item in oldArray)
                {
                    if (item != null)
                    {
                        copies.Add(Activator.CreateInstance(itemType, new object[] { item }));
                    }
                }
            }

            using (ItemListEditForm form = new ItemListEditForm())
            {
                form.Text = (led is TeltaNexImgList) ? "Image Values" : "Color Values";
                form.Hint = "Each range, in the parameter's units, selects what the LED shows. The first range that contains the value is used.";
                form.SetItems(copies, delegate { return NewRange(itemType, form.Items); }, Describe);

                DialogResult result = (edSrv != null) ? edSrv.ShowDialog(form) : form.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return value;
                }

                List<object> edited = form.Items;
                Array newArray = Array.CreateInstance(itemType, edited.Count);
                for (int i = 0; i < edited.Count; i++)
                {
                    newArray.SetValue(edited[i], i);
                }
                pd.SetValue(led, newArray);

                // The LED caches the numeric bounds of its first ranges per parameter; they belong
                // to the old ranges now.
                foreach (StateVariableItem svi in led.StateVariableItems)
                {
                    if (svi != null && svi.CacheLEDMinMax != null)
                    {
                        for (int i = 0; i < svi.CacheLEDMinMax.Length; i++)
                        {
                            svi.CacheLEDMinMax[i] = new CacheLEDMinMax();
                        }
                    }
                }
                led.InvalidateEx();
                EditorUndoHelper.RecordPropertyChange(led, ArrayPropertyName, oldArray, newArray);
            }
            return value;
        }

        /// <summary>
        /// A new range starts where the last one ends (or at "0"), with the last one's colour or
        /// image, so adding a range next to it needs only its top changed.
        /// </summary>
        private static object NewRange(Type itemType, List<object> items)
        {
            MinMaxItem last = (items.Count > 0) ? items[items.Count - 1] as MinMaxItem : null;
            MinMaxItem item;
            if (last != null)
            {
                item = (MinMaxItem)Activator.CreateInstance(itemType, new object[] { last });
                item.MinString = last.MaxString;
            }
            else
            {
                item = (MinMaxItem)Activator.CreateInstance(itemType);
            }
            return item;
        }

        /// <summary>
        /// The list text for a range, e.g. "-127 to 0: Gray" or "0 to 127 (image)".
        /// </summary>
        private static string Describe(object item)
        {
            MinMaxItem range = item as MinMaxItem;
            if (range == null)
            {
                return "";
            }
            string text = range.MinString + " to " + range.MaxString;
            MinMaxColor color = range as MinMaxColor;
            if (color != null)
            {
                text += ": " + (color.Color.IsEmpty ? "(no color)" : color.Color.Name);
            }
            MinMaxImg img = range as MinMaxImg;
            if (img != null)
            {
                text += (img.Image != null) ? " (image)" : " (no image)";
            }
            return text;
        }
    }
}
