using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// The transfer curve of a gate (downward expander): above the threshold the signal passes
	/// with the gain; below it the output falls Ratio times as fast as the input, but never
	/// more than Range below it. An infinite ratio is a hard gate. The threshold handle drags
	/// sideways, the range handle up and down.
	/// </summary>
	public class TeltaNexGateCurve : TeltaNexCompressorCurve
	{
		private const float _rangeStateCacheUnused = -1.0f;

		protected double _range = 60;
		private bool _rangeSelected;
		private bool _overRange;

		public TeltaNexGateCurve()
		{
			_ratio = double.PositiveInfinity;
		}

		public TeltaNexGateCurve(TeltaNexGateCurve curve)
			: base(curve)
		{
			_ratio = curve._ratio;
			_range = curve._range;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Dynamic Processor Gate Curve"; }
		}

		/// <summary>
		/// How far below the input the gate can pull the output, in dB.
		/// </summary>
		[PropertyOrder(140)]
		[Category("Range Value")]
		[DisplayName("Range")]
		[Description("How far the closed gate attenuates, in dB.")]
		[DefaultValue(60.0)]
		public double Range
		{
			get { return _range; }
			set
			{
				_range = value;
				StateVariableItem svi = GetPrimarySVItem((ushort)DynParameterIndex.RANGE);
				if (svi != null && svi.nubIdx == (ushort)DynParameterIndex.RANGE && svi.SV != null)
				{
					svi.SV.UnitValue = value;
					_range = svi.SV.UnitValue;
					UpdateShadowSVs(svi);
				}
				InvalidateHelper();
			}
		}

		/// <summary>
		/// The output level, in dB, for an input level.
		/// </summary>
		public double Transfer(double input)
		{
			if (input >= _threshold)
			{
				return input + _gain;
			}
			double expanded = double.IsPositiveInfinity(_ratio) ? double.NegativeInfinity : _threshold + (input - _threshold) * _ratio;
			return Math.Max(expanded, input - _range) + _gain;
		}

		/// <summary>
		/// Binds the range parameters too, after those the compressor binds.
		/// </summary>
		public override void AssignParameters()
		{
			base.AssignParameters();
			List<StateVariableItem> items = new List<StateVariableItem>(_StateVariableItems);
			foreach (DynProcessorGraphParams p in ParameterList)
			{
				if (p.RangeSVI != null && p.RangeSVI.ParamID != 0xffff)
				{
					InitStateVariableItem(p.RangeSVI);
					items.Add(p.RangeSVI);
				}
			}
			if (items.Count != _StateVariableItems.Count)
			{
				StateVariableItems = items.ToArray();
				IsValidated = items.Count > 0;
			}
		}

		public override void Attached()
		{
			foreach (StateVariableItem item in _StateVariableItems)
			{
				if (item != null && item.nubIdx == (ushort)DynParameterIndex.RANGE)
				{
					item.stateCache = _rangeStateCacheUnused;
				}
			}
			base.Attached();
		}

		/// <summary>
		/// The compressor's parameters, then the range.
		/// </summary>
		public override void StateVariableValueChanged(Storage.Object obj, ushort svid)
		{
			base.StateVariableValueChanged(obj, svid);
			StateVariableItem primary = GetPrimarySVItem((ushort)DynParameterIndex.RANGE);
			foreach (StateVariableItem i in _StateVariableItems)
			{
				if (i != null && i.OBJ == obj && i.svID == svid && i.SV != null && i.nubIdx == (ushort)DynParameterIndex.RANGE)
				{
					float currentState = (float)i.SV.UnitPosition;
					if (i.stateCache != currentState)
					{
						i.stateCache = currentState;
						if (i == primary)
						{
							_range = i.SV.UnitValue;
						}
						InvalidateHelper();
					}
				}
			}
		}

		protected override void DrawCurve(Graphics g)
		{
			DrawTransfer(g, _parentGraph, ParentChannel, _active, Transfer);
		}

		/// <summary>
		/// Draws a transfer curve over the graph's input range in its channel's colour (faint
		/// while inactive) and puts the channel's label tab at its end.
		/// </summary>
		internal static void DrawTransfer(Graphics g, TeltaNexDynProcessorGraph graph, TeltaNexDynChannel channel, bool active, Func<double, double> transfer)
		{
			Color color = active ? channel.ChannelColor : Color.FromArgb(100, channel.ChannelColor);
			List<PointF> points = new List<PointF>();
			for (double input = graph.MinInputValue; input <= graph.MaxInputValue; input += 0.5)
			{
				double output = Math.Max(graph.MinOutputValue, Math.Min(graph.MaxOutputValue, transfer(input)));
				points.Add(new PointF(graph.ConvertInputToX(input) + graph.MarginWidthOffset, graph.ConvertOutputToY(output) + graph.MarginHeightOffset));
			}
			using (Pen pen = new Pen(color, 2.0f))
			{
				g.DrawLines(pen, points.ToArray());
			}
			PointF last = points[points.Count - 1];
			channel.ChannelLabelPos = new PointF(last.X - 30, last.Y + 4);
		}

		protected override void DrawControlPoints(Graphics g)
		{
			if (!ShouldDrawNubs())
			{
				return;
			}
			DrawPoints(ThresholdPoint, _parentGraph.ControlPointDrawStyleDPGPrimary, g);
			DrawPoints(RangePoint, _parentGraph.ControlPointDrawStyleDPGPrimary, g);
		}

		/// <summary>The threshold handle, where the gate opens.</summary>
		private PointF ThresholdPoint
		{
			get { return new PointF(_parentGraph.ConvertInputToX(_threshold), _parentGraph.ConvertOutputToY(_threshold + _gain)); }
		}

		/// <summary>The range handle, range below the threshold.</summary>
		private PointF RangePoint
		{
			get { return new PointF(_parentGraph.ConvertInputToX(_threshold), _parentGraph.ConvertOutputToY(Math.Max(_parentGraph.MinOutputValue, _threshold - _range + _gain))); }
		}

		public override bool PointOnNubs(int x, int y, bool latch)
		{
			_overRange = false;
			if (!ShouldDrawNubs())
			{
				return false;
			}
			float radius = _parentGraph.ControlPointDiameterEx / 2.0f;
			PointF range = RangePoint;
			float dx = range.X - x;
			float dy = range.Y - y;
			if (dx * dx + dy * dy < radius * radius)
			{
				_overRange = true;
				if (latch)
				{
					_rangeSelected = true;
				}
				return true;
			}
			if (latch)
			{
				_rangeSelected = false;
			}
			return base.PointOnNubs(x, y, latch);
		}

		public override void Drag(int X, int Y)
		{
			if (_parentGraph == null || !IsWriteable)
			{
				return;
			}
			if (_rangeSelected)
			{
				Range = Math.Max(0, _threshold + _gain - _parentGraph.ConvertYToOutput(Y));
				if (!ParentGraphInDesignMode)
				{
					RefreshPropertyGrid("Range");
				}
				return;
			}
			base.Drag(X, Y);
		}

		public override void StopDrag()
		{
			_rangeSelected = false;
			base.StopDrag();
		}

		public override void SetTheCursor()
		{
			if (_overRange)
			{
				Cursor.Current = Cursors.SizeNS;
				return;
			}
			base.SetTheCursor();
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("Range", _range.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			_range = Safe.ToDouble(h["Range"], _range);
		}
	}
}
