using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// A panel holding parameter controls (widgets) that work on the curve selected in a graph.
	/// Its WidgetAssignments tie each widget, by control name, to the panel; when a widget is
	/// loaded, pasted or replaced, FixupWidgetAssignment moves its assignment to the control now
	/// carrying it. State variables cannot be dropped onto the panel (see
	/// TeltaNexWidgetPanelDesigner), and parameter editors refuse to change its widgets.
	/// </summary>
	[ToolboxName("Widget Panel")]
	[TeltaNexContainer]
	[Designer(typeof(TeltaNexWidgetPanelDesigner))]
	[ToolboxOrder(30)]
	[System.Drawing.ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Panel.bmp")]
	public class TeltaNexWidgetPanel : TeltaNexPanel
	{
		private WidgetAssignment[] _widgetAssignments = new WidgetAssignment[0];
		private string _graphName;
		private WidgetCollaborationType _graphCollaboration = WidgetCollaborationType.PEQ;
		private int _activeCurveIndex = TeltaNexEQCurve.BogusCurveIndex;

		public TeltaNexWidgetPanel()
		{
		}

		/// <summary>
		/// The assignments of the panel's widgets. Setting null leaves the panel without any.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WidgetAssignment[] WidgetAssignments
		{
			get { return _widgetAssignments; }
			set { _widgetAssignments = value ?? new WidgetAssignment[0]; }
		}

		/// <summary>
		/// The name of the graph whose selected curve the widgets work on.
		/// </summary>
		[
		PropertyOrder(210),
		Category("General"),
		DisplayName("Graph Name"),
		Description("The name of the graph whose selected curve the widgets work on.")
		]
		public string GraphName
		{
			get { return _graphName; }
			set { _graphName = value; }
		}

		/// <summary>
		/// The kind of curve the widgets work on; the graph hands the panel a newly selected
		/// curve of this kind.
		/// </summary>
		[
		PropertyOrder(220),
		Category("General"),
		DisplayName("Graph Collaboration"),
		Description("The kind of band the widgets work on."),
		DefaultValue(WidgetCollaborationType.PEQ)
		]
		public WidgetCollaborationType GraphCollaboration
		{
			get { return _graphCollaboration; }
			set { _graphCollaboration = value; }
		}

		/// <summary>
		/// The index (CurveIndex) of the curve the widgets work on, -1 before any.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ActiveCurveIndex
		{
			get { return _activeCurveIndex; }
		}

		/// <summary>
		/// Makes the widgets work on another curve of the graph: each assigned widget is bound,
		/// control point by control point, to the curve's parameter with the same nub index as
		/// its own (a gain knob to the curve's gain). For a dynamics graph the index is the
		/// channel's, whose first curve is taken.
		/// </summary>
		public void SetActiveCurve(int curveIndex, Control sender)
		{
			_activeCurveIndex = curveIndex;
			TeltaNexSVControl curve = FindCurve(curveIndex);
			if (curve == null)
			{
				return;
			}
			foreach (WidgetAssignment wa in _widgetAssignments)
			{
				if (wa == null || wa._control == null || wa._control.IsDisposed)
				{
					continue;
				}
				List<StateVariableItem> items = new List<StateVariableItem>();
				foreach (StateVariableItem svi in wa._control.StateVariableItems)
				{
					StateVariableItem source = curve.GetPrimarySVItem(svi.nubIdx);
					if (source != null && source.nubIdx == svi.nubIdx)
					{
						StateVariableItem item = new StateVariableItem(source);
						item.nubIdx = svi.nubIdx;
						items.Add(item);
					}
				}
				if (items.Count > 0)
				{
					wa._control.Attach(items);
				}
			}
		}

		/// <summary>
		/// The curve with the index in the graph named GraphName, or null.
		/// </summary>
		private TeltaNexSVControl FindCurve(int curveIndex)
		{
			TeltaNexFormBase f = this.FindForm() as TeltaNexFormBase;
			Control graph = f == null ? null : f.FindChildControl(_graphName);
			TeltaNexEQGraph eqGraph = graph as TeltaNexEQGraph;
			if (eqGraph != null && eqGraph.Channels != null)
			{
				foreach (EQChannel channel in eqGraph.Channels)
				{
					foreach (TeltaNexEQCurve curve in channel)
					{
						if (curve.CurveIndex == curveIndex)
						{
							return curve;
						}
					}
				}
			}
			TeltaNexDynProcessorGraph dynGraph = graph as TeltaNexDynProcessorGraph;
			if (dynGraph != null && dynGraph.Channels != null && curveIndex >= 0 && curveIndex < dynGraph.Channels.Count
				&& dynGraph.Channels[curveIndex].Curves.Count > 0)
			{
				return dynGraph.Channels[curveIndex].Curves[0];
			}
			return null;
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("GraphName", _graphName ?? "");
			h.Add("GraphCollaboration", _graphCollaboration.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			_graphName = Safe.ToString(h["GraphName"], _graphName);
			if (_graphName == "")
			{
				_graphName = null;
			}
			_graphCollaboration = (WidgetCollaborationType)Safe.ToEnum(typeof(WidgetCollaborationType), h["GraphCollaboration"], _graphCollaboration);
		}

		/// <summary>
		/// Gives the assignments made for the control named oldName to control, now named
		/// newName: when a panel is pasted its controls get new names, when it is loaded they keep
		/// theirs but are new control objects.
		/// </summary>
		/// <param name="oldName">The name the assignments were made for</param>
		/// <param name="newName">The name of the control that now carries them</param>
		/// <param name="control">The control that now carries them</param>
		public void FixupWidgetAssignment(string oldName, string newName, TeltaNexSVControl control)
		{
			foreach (WidgetAssignment wa in _widgetAssignments)
			{
				if (wa != null && wa._controlName == oldName)
				{
					wa._control = control;
					wa._controlName = newName;
				}
			}
		}
	}

	/// <summary>
	/// The assignment of one widget of a TeltaNexWidgetPanel: the control and its name, by which
	/// the assignment finds the control again after the panel is loaded or pasted.
	/// </summary>
	public class WidgetAssignment
	{
		/// <summary>The assigned control.</summary>
		public TeltaNexSVControl _control;
		/// <summary>The name of the assigned control.</summary>
		public string _controlName;

		/// <summary>
		/// An assignment of control, under its current name.
		/// </summary>
		public WidgetAssignment(TeltaNexSVControl control)
		{
			_control = control;
			_controlName = control == null ? null : control.CtrlName;
		}

		/// <summary>
		/// A copy of rhs, assigning the same control under the same name.
		/// </summary>
		public WidgetAssignment(WidgetAssignment rhs)
		{
			_control = rhs._control;
			_controlName = rhs._controlName;
		}
	}
}
