using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// The "Addresses" editor of a dynamics graph: opens the dynamics graph wizard on it.
	/// </summary>
	public class DynProcessorGraphEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The wizard works on one graph, so a multiple selection gets no editor.
			if (context != null && context.Instance is Array)
			{
				return UITypeEditorEditStyle.None;
			}
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			TeltaNexDynProcessorGraph graph = value as TeltaNexDynProcessorGraph;
			if (context != null && provider != null && graph != null
				&& provider.GetService(typeof(IWindowsFormsEditorService)) != null)
			{
				DisplayDynamicGraphWizard(graph);
			}
			return value;
		}

		/// <summary>
		/// Runs the wizard on a graph, which it changes in place; true when the wizard was
		/// finished rather than cancelled.
		/// </summary>
		public static bool DisplayDynamicGraphWizard(TeltaNexDynProcessorGraph graph)
		{
			using (DynProcessorGraphWizard wizard = new DynProcessorGraphWizard())
			{
				wizard.Graph = graph;
				wizard.StartPosition = FormStartPosition.CenterParent;
				bool ok = wizard.ShowDialog() == DialogResult.OK;
				if (ok && !graph.InDevStudioMode)
				{
					TeltaNexStorage.IsDirty = true;
				}
				graph.InvalidateEx();
				return ok;
			}
		}
	}
}
