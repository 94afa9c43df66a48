using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// One channel of a dynamics graph: the transfer curves (compressor, limiter, gate or AGC)
	/// of one device channel and the tab with its label. Channel numbers start at 1.
	/// </summary>
	public class TeltaNexDynChannel : GraphChannel, IEnumerable<TeltaNexDynProcessorCurve>
	{
		private List<TeltaNexDynProcessorCurve> _curves = new List<TeltaNexDynProcessorCurve>();
		private List<TeltaNexDynProcessorCurve> _loadedCurves = new List<TeltaNexDynProcessorCurve>();
		private TeltaNexDynProcessorGraph _parentGraph;
		private PointF _channelLabelPos = PointF.Empty;
		private bool _readable = true;

		private bool _active = true;

		public TeltaNexDynChannel()
		{
			ChannelNumber = 1;
			ChannelColor = Color.FromArgb(222, 222, 225);
		}

		/// <summary>
		/// A copy of a channel and of each of its curves, which keep their parameter sets as
		/// copies.
		/// </summary>
		public TeltaNexDynChannel(TeltaNexDynChannel rhs)
			: this()
		{
			CopyChannel(rhs);
			_parentGraph = rhs._parentGraph;
			_channelLabelPos = rhs._channelLabelPos;
			foreach (TeltaNexDynProcessorCurve source in rhs._curves)
			{
				TeltaNexDynProcessorCurve curve = CopyCurve(source);
				curve.ParentGraph = _parentGraph;
				curve.ParentChannel = this;
				_curves.Add(curve);
			}
		}

		#region Properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Dynamic Channel"; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<TeltaNexDynProcessorCurve> Curves
		{
			get { return _curves; }
			set { _curves = value ?? new List<TeltaNexDynProcessorCurve>(); }
		}

		[Browsable(false)]
		public TeltaNexDynProcessorGraph ParentGraph
		{
			get { return _parentGraph; }
			set { _parentGraph = value; }
		}

		/// <summary>
		/// Where the channel's label tab is drawn on the graph: its curve puts it at the curve's
		/// end, and the graph stacks the tabs so that they do not overlap. It starts in the plot's
		/// top left corner.
		/// </summary>
		[Browsable(false)]
		public PointF ChannelLabelPos
		{
			get
			{
				if (_channelLabelPos == PointF.Empty && _parentGraph != null)
				{
					return new PointF(_parentGraph.MarginWidthOffset + 4, _parentGraph.MarginHeightOffset + 4);
				}
				return _channelLabelPos;
			}
			set { _channelLabelPos = value; }
		}

		/// <summary>
		/// Whether the channel's processing is in use, as last set.
		/// </summary>
		[Browsable(false)]
		public bool Active
		{
			get { return _active; }
			set
			{
				_active = value;
				Invalidate();
			}
		}

		/// <summary>Selecting the channel selects its curves.</summary>
		public override bool IsSelected
		{
			get { return base.IsSelected; }
			set
			{
				base.IsSelected = value;
				foreach (TeltaNexDynProcessorCurve curve in _curves)
				{
					curve.IsSelected = value;
				}
			}
		}

		/// <summary>
		/// Whether the channel's curves can be read; a curve sets it when its access changes,
		/// and the graph draws only readable channels.
		/// </summary>
		[Browsable(false)]
		public new bool IsReadable
		{
			get { return _readable; }
			set { _readable = value; }
		}
		#endregion

		public IEnumerator<TeltaNexDynProcessorCurve> GetEnumerator()
		{
			return _curves.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Draws every curve worth drawing, with its control points.
		/// </summary>
		public override void Draw(Graphics g)
		{
			foreach (TeltaNexDynProcessorCurve curve in _curves)
			{
				if (curve.IsWorthDrawing)
				{
					curve.Draw(g);
				}
			}
		}

		/// <summary>
		/// Unbinds the channel and its curves from their parameters.
		/// </summary>
		public override void Detach()
		{
			foreach (TeltaNexDynProcessorCurve curve in _curves)
			{
				curve.Detach();
			}
			base.Detach();
		}

		protected override IEnumerable<TeltaNexSVControl> ChannelCurves
		{
			get
			{
				foreach (TeltaNexDynProcessorCurve curve in _curves)
				{
					yield return curve;
				}
			}
		}

		protected override void AddLoadedCurve(Control c)
		{
			TeltaNexDynProcessorCurve curve = c as TeltaNexDynProcessorCurve;
			if (curve != null)
			{
				curve.ParentGraph = _parentGraph;
				curve.ParentChannel = this;
				_loadedCurves.Add(curve);
			}
		}

		/// <summary>
		/// The curves read join the graph's controls and are bound to their parameter sets, then
		/// attached to them.
		/// </summary>
		protected override void CurvesLoaded()
		{
			foreach (TeltaNexDynProcessorCurve curve in _loadedCurves)
			{
				if (_parentGraph != null)
				{
					_parentGraph.Controls.Add(curve);
					curve.Visible = false;
					curve.Enabled = false;
				}
				curve.AssignParameters();
				curve.Attach();
			}
			_curves = _loadedCurves;
			_loadedCurves = new List<TeltaNexDynProcessorCurve>();
		}
	}
}
