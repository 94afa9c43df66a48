/*
 * Designer for a selector panel that accepts only TeltaNexSelectorButton children and rejects
 * drops. Each drag that enters it ends with no allowed effect, and creating a toolbox item on it
 * produces no components.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using System.ComponentModel.Design;
using TELTANEX.VALRIBEX.TeltaNexApp;


namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Summary description for TeltaNexSelectorPanelDesigner.
	/// </summary>
	public class TeltaNexSelectorPanelDesigner : TeltaNexContainerDesigner
	{
		public TeltaNexSelectorPanelDesigner()
		{
			EnableDragDrop(false);
		}

		public override bool CanParent(Control control) 
		{
			return (control is TeltaNexSelectorButton);
		}
		protected override void OnDragEnter(DragEventArgs de) 
		{
			base.OnDragEnter (de);
			de.Effect = DragDropEffects.None;

		}
		protected override IComponent[] CreateToolCore(ToolboxItem tool, int x, int y, int width, int height, bool hasLocation, bool hasSize) 
		{
			// Null means no components are created from the tool.
			return null;
		}
	}
}
