/*
 * Provides the designer for TeltaNexBitmap, adding two designer verbs: one picks an image file and
 * one sizes the control to its image. Each verb records its change with the host's IUndoControl
 * service so the change can be undone. Dropped data always shows a copy effect and is handed to
 * TeltaNexGraphicsDesinerHelper. The folder last picked is kept in a static field shared by every
 * instance; it starts at the user's Pictures folder.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.GraphicsControls
{
    public class TeltaNexBitmapDesigner : TeltaNexBaseDesigner
    {
        TeltaNexControl m_designerCtrl;
        /// <summary>
        /// Static, so every bitmap designer in the process opens the dialog at the same last-used
        /// folder.
        /// </summary>
        private static string m_lastDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
        DesignerVerbCollection m_verbCollection;
        DesignerVerb[] m_verbs;
        public TeltaNexBitmapDesigner()
        {
            // The base constructor has already called EnableDragDrop(true); this turns it back off
            // for bitmap controls.
            this.EnableDragDrop(false);
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            m_designerCtrl = (TeltaNexControl)component;
            // The verbs are built in Initialize, so Verbs returns null if it is read before
            // Initialize has run.
            m_verbs = new DesignerVerb[2];
            m_verbs[0] = new DesignerVerb("Select Image...", new EventHandler(SelectImage));
            m_verbs[1] = new DesignerVerb("Size to Image", new EventHandler(ResizeControl));
            m_verbCollection = new DesignerVerbCollection(m_verbs);
        }
        public override DesignerVerbCollection Verbs
        {
            get
            {
                return m_verbCollection;
            }
        }
        //Image Menu Handler
        private void SelectImage(object sender, EventArgs e)
        {
            TeltaNexBitmap bitmap = (TeltaNexBitmap)this.Control;
            OpenFileDialog dlg = new OpenFileDialog();

            if (dlg != null)
            {
                dlg.InitialDirectory = m_lastDirectory;
                dlg.Filter = "Image Files|*.png;*.bmp;*.jpg;*.jpeg";
                dlg.Title = "Select Image File";
                // Choosing OK with an empty file name changes nothing.
                if (dlg.ShowDialog() == DialogResult.OK && dlg.FileName != "")
                {
                    //create undo action
                    ImageInfoItem oldImage = bitmap.ImageInfo;
                    ImageInfoItem newImage = ImageLibrarian.Instance.LookupResource(dlg.FileName, ResType.FILE);

                    bitmap.ImageInfo = newImage;

                    // Remembers the chosen folder so the next dialog, in any bitmap designer,
                    // opens there.
                    m_lastDirectory = new FileInfo(dlg.FileName).DirectoryName;

                    IDesignerHost host = (IDesignerHost)m_designerCtrl.Site.Container;
                    IUndoControl undo = (IUndoControl)host.GetService(typeof(IUndoControl));
                    undo.CreatePropertyChangedAction(m_designerCtrl, "ImageInfo", oldImage, newImage);
                }
            }
        }
        //Image Menu Handler
        private void ResizeControl(object sender, EventArgs e)
        {
            TeltaNexBitmap bitmap = (TeltaNexBitmap)this.Control;
            Image currentImage = bitmap.Image;

            // Nothing happens when no image is set; otherwise the control takes the image's pixel
            // size, and the old and new sizes are recorded for undo.
            if (currentImage != null)
            {
                Size oldVal = bitmap.Size;
                Size newVal = currentImage.Size;
                bitmap.Size = currentImage.Size;

                IDesignerHost host = bitmap.Container as IDesignerHost;
                IUndoControl undo = host.GetService(typeof(IUndoControl)) as IUndoControl;
                undo.CreatePropertyChangedAction(bitmap, "Size", oldVal, newVal);
            }
        }

        //Begin Drag/Drop handlers
        protected override void OnDragEnter(DragEventArgs de)
        {
            // The Copy effect is set whatever format the dragged data has; OnDragOver does the
            // same.
            de.Effect = DragDropEffects.Copy;
        }
        protected override void OnDragOver(DragEventArgs de)
        {
            de.Effect = DragDropEffects.Copy;
        }
        protected override void OnDragDrop(DragEventArgs de)
        {
            base.OnDragDrop(de);
            // The base handling runs first, then the helper processes the dropped data for this
            // control.
            TeltaNexGraphicsDesinerHelper.DoDragDrop(m_designerCtrl, de);
        }
        //End Drag/Drop Handlers
    }
}
