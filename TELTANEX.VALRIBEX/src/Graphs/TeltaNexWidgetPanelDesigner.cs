/*
 * Container designer that refuses drags carrying state variable toolbox items, while other drags
 * keep the effect the base set.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using System.ComponentModel.Design;


using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Summary description for TeltaNexWidgetPanelDesigner.
	/// </summary>
	public class TeltaNexWidgetPanelDesigner  : TeltaNexContainerDesigner
	{
		public TeltaNexWidgetPanelDesigner()
		{
		}

		protected override void OnDragEnter(DragEventArgs de) 
		{
			base.OnDragEnter (de);
			// The format is matched by this exact type-name string.
			if (de.Data.GetDataPresent("TELTANEX.VALRIBEX.Controls.StateVariableToolboxItem")) 
			{
				de.Effect = DragDropEffects.None;
			}
		}
	}
}
