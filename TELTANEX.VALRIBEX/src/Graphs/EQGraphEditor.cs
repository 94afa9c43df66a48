/*
 * Property grid editor that opens a modal dialog for an EQ graph. EditValue checks that a Windows
 * Forms editor service exists, then hands the graph to EditGraph. EditGraph copies the channel and
 * curve counts, bandpass selector and color scheme into the dialog, writes them back through the
 * graph's setters on acceptance, and repaints. The same object is returned, since edits apply in
 * place.
 */
using System;

using System.Windows.Forms;
using System.Windows.Forms.Design;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows;


using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Summary description for EQGraphEditor.
	/// </summary>
	public class EQGraphEditor: UITypeEditor
	{
		public EQGraphEditor() 
		{
		}

		IWindowsFormsEditorService edSrv;
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) 
		{
			// With several objects selected, the property grid passes an array as the instance,
			// and no editor button is offered then.
			if(context.Instance is Array)
			{
				return UITypeEditorEditStyle.None;
			}
			else
			{
				return UITypeEditorEditStyle.Modal;
			}
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			if((context != null) && (provider != null) && (value != null)) 
			{
				// The service is not used beyond this check. Without it the value comes back
				// unchanged and no dialog opens.
				edSrv = (IWindowsFormsEditorService) provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSrv == null) 
				{
					return value;
				}
				EditGraph(value);
			}
			return value;
		}

		public static bool EditGraph(object value)
		{
			bool ok = false;
			Graph_ParamsForm frm = new Graph_ParamsForm();
			TeltaNexEQGraph graph = (TeltaNexEQGraph) value;

			//////////////////////////////////////////////////////
			// Set values, 
			frm.Graph = graph;
			frm.NumChannels = graph.ChannelCount;
			frm.NumParametricCurvesPerChannel = graph.NumParametricCurvesPerChannel;
			frm.NumCrossoverCurvesPerChannel = graph.NumCrossoverCurvesPerChannel;
			frm.NumDeEsserCurvesPerChannel = graph.NumDeEsserCurvesPerChannel;
			frm.NumFIRCurvesPerChannel = graph.NumFIRCurvesPerChannel;
			frm.BandpassInSelector = graph.BandpassInSelector;
			frm.CurveColorScheme = graph.ColorScheme;
			//////////////////////////////////////////////////////
			// start up dlg
			frm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			if(frm.ShowDialog() == DialogResult.OK)
			{
				ok = true;
				graph.SetChannelCount(frm.NumChannels);
				graph.SetNumParametricCurvesPerChannel(frm.NumParametricCurvesPerChannel);
				graph.SetNumCrossoverCurvesPerChannel(frm.NumCrossoverCurvesPerChannel);
				graph.SetNumDeEsserCurvesPerChannel(frm.NumDeEsserCurvesPerChannel);
				graph.SetNumFIRCurvesPerChannel(frm.NumFIRCurvesPerChannel);
				graph.BandpassInSelector = frm.BandpassInSelector;
				graph.ColorScheme = frm.CurveColorScheme;
				// Storage is flagged as changed only outside dev studio mode.
				if(!graph.InDevStudioMode)
				{
					TeltaNexStorage.IsDirty = true;
				}
			}
			// Repaints whether or not the dialog was accepted. The return value is true only for
			// OK.
			graph.InvalidateEx();
			return ok;
		}
	}
}
