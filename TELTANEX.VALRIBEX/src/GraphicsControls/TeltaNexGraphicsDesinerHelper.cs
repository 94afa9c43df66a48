using System.ComponentModel.Design;
using System.IO;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.GraphicsControls
{
	/// <summary>
	/// Drop handling shared by the graphics controls' designers: an image file dropped on an
	/// image control becomes its image, with an undo step.
	/// </summary>
	public static class TeltaNexGraphicsDesinerHelper
	{
		public static void DoDragDrop(TeltaNexControl control, DragEventArgs de)
		{
			TeltaNexBitmap bitmap = control as TeltaNexBitmap;
			string[] files = de.Data.GetData(DataFormats.FileDrop) as string[];
			if (bitmap == null || files == null || files.Length == 0 || !File.Exists(files[0]))
			{
				return;
			}
			ImageInfoItem oldImage = bitmap.ImageInfo;
			ImageInfoItem newImage = ImageLibrarian.Instance.LookupResource(files[0], ResType.FILE);
			bitmap.ImageInfo = newImage;
			IDesignerHost host = bitmap.Site == null ? null : bitmap.Site.Container as IDesignerHost;
			IUndoControl undo = host == null ? null : host.GetService(typeof(IUndoControl)) as IUndoControl;
			if (undo != null)
			{
				undo.CreatePropertyChangedAction(bitmap, "ImageInfo", oldImage, newImage);
			}
		}
	}
}
