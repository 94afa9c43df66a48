using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Picks an image file for an ImageInfoItem property. The chosen file is registered with the
    /// ImageLibrarian (or its existing entry reused), and that librarian entry becomes the new
    /// value, so the control saves it by handle like every other image.
    /// </summary>
    public class ImageInfoEditor : UITypeEditor
    {
        private const string ImageFilter =
            "Image Files (*.png;*.bmp;*.jpg;*.jpeg;*.gif)|*.png;*.bmp;*.jpg;*.jpeg;*.gif|All Files (*.*)|*.*";

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Shows a file dialog, starting in the folder of the current image when it came from a
        /// file. Cancel, or a file that cannot be loaded as an image, keeps the current value.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ImageInfoItem current = value as ImageInfoItem;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Select Image";
                dlg.Filter = ImageFilter;
                dlg.CheckFileExists = true;
                dlg.Multiselect = false;
                if (current != null && current.ResType == ResType.FILE && !String.IsNullOrEmpty(current.ResourceName))
                {
                    try
                    {
                        if (File.Exists(current.ResourceName))
                        {
                            dlg.InitialDirectory = Path.GetDirectoryName(current.ResourceName);
                            dlg.FileName = Path.GetFileName(current.ResourceName);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // Generated names such as "<<<12>>>" are not paths; start anywhere.
                    }
                }

                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return value;
                }

                ImageInfoItem info = ImageLibrarian.Instance.LookupResource(dlg.FileName, ResType.FILE);
                if (info == null || info.Handle == ImageInfoItem.BogusHandle || info.Image == null)
                {
                    MessageBox.Show("The file \"" + dlg.FileName + "\" could not be loaded as an image.",
                        "Select Image", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return value;
                }
                return info;
            }
        }
    }
}
