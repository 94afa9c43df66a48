using System.ComponentModel;

using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// A panel holding parameter controls (widgets) that work on the curve selected in a graph.
	/// Its WidgetAssignments tie each widget, by control name, to the panel; when a widget is
	/// loaded, pasted or replaced, FixupWidgetAssignment moves its assignment to the control now
	/// carrying it. State variables cannot be dropped onto the panel (see
	/// TeltaNexWidgetPanelDesigner), and parameter editors refuse to change its widgets.
	/// </summary>
	[Designer(typeof(TeltaNexWidgetPanelDesigner))]
	public class TeltaNexWidgetPanel : TeltaNexPanel
	{
		private WidgetAssignment[] _widgetAssignments = new WidgetAssignment[0];
		private string _graphName;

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
		/// The name of the graph whose widgets the panel shows (set when the designer links them).
		/// </summary>
		[Browsable(false)]
		public string GraphName
		{
			get { return _graphName; }
			set { _graphName = value; }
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
