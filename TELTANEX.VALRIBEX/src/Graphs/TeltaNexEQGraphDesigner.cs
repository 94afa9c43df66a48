/*
 * Design-time support for the EQ graph and its curves. The graph designer lets mouse input reach
 * the graph only where the graph reports a child control. It hides properties the same way the
 * container designer does, and locks the graph when the control says so. The curve designer can
 * sit only under the graph designer, is always locked and never takes mouse input.
 * CurveSelectionEventArgs carries a graph and curve pair.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using TELTANEX.VALRIBEX.Controls;

using TELTANEX.VALRIBEX.Storage;


namespace TELTANEX.VALRIBEX.Graphs
{
	public class CurveSelectionEventArgs:EventArgs
	{
		public TeltaNexEQGraph _graph;
		public TeltaNexEQCurve _curve;

		public CurveSelectionEventArgs() {}
		public CurveSelectionEventArgs(TeltaNexEQGraph gr, TeltaNexEQCurve cv)
		{
			_graph = gr;
			_curve = cv;
		}
	}


	/// <summary>
	/// Summary description for TeltaNexEqGraphDesigner.
	/// </summary>
	public class TeltaNexEQGraphDesigner : ControlDesigner
	{
		#region Constructor

		public TeltaNexEQGraphDesigner():base()
		{
			EnableDragDrop(true);
		}
		#endregion

		#region User Overrides, postfilter properties
		protected override void OnDragEnter(DragEventArgs de) 
		{
			base.OnDragEnter (de);
		}

		protected override bool GetHitTest(Point point) 
		{
			if(Control is TeltaNexEQGraph)
			{
				TeltaNexEQGraph graph = (TeltaNexEQGraph) Control;
				// The designer receives the point in screen coordinates. Returning true gives the
				// mouse event to the control instead of the designer.
				Point pt = graph.PointToClient(point);
				return graph.CanIHitAChildControl(pt);
			}
			else
			{
				return false;
			}
		}

		protected override void PostFilterProperties(IDictionary properties) 
		{
			base.PostFilterProperties(properties);
			IHiddenProperties obj = (IHiddenProperties) Control;
			if(!TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.InCodeDom)
			{
				foreach(string prop in  obj.HiddenProperties)
				{
					properties.Remove(prop);
				}
			}
			else
			{
				foreach(string prop in  obj.FactoryHiddenProperties)
				{
					properties.Remove(prop);
				}
			}

		}
		public override SelectionRules SelectionRules 
		{
			get 
			{
				TeltaNexControl hpObj = Control as TeltaNexControl ;

				if (hpObj != null) 
				{
					// Only a TeltaNexControl with TeltaNexLocked set is locked. Any other control
					// keeps the base rules.
					if( hpObj.TeltaNexLocked )
					{
						return SelectionRules.Locked ;
					}
				}
				return base.SelectionRules ;
			}
		}

		#endregion
	}


	/// <summary>
	/// Summary description for TeltaNexEQCurveDesigner.
	/// </summary>
	
	[Serializable]
	public class TeltaNexEQCurveDesigner : TeltaNexBaseDesigner
	{
		#region Contructor
		public TeltaNexEQCurveDesigner() : base()
		{
			EnableDragDrop(false);
		}
		public override bool CanBeParentedTo(IDesigner parentDesigner)
		{
			return (parentDesigner is TeltaNexEQGraphDesigner);
		}
		#endregion

		public override SelectionRules SelectionRules 
		{
			get 
			{
				return SelectionRules.Locked;
			}
		}

		/// <summary>
		/// False keeps every mouse action on the curve with the designer.
		/// </summary>
		protected override bool GetHitTest(Point point) 
		{
			return false;
		}

	}
}
