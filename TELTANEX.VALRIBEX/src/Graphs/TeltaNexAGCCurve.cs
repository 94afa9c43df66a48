using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// The transfer curve of an automatic gain control (AGC): signals below the low threshold
	/// pass unchanged; above it the level is brought toward the target, by at most Gain dB of
	/// boost, and held within a window of Window dB around it; the limiter, when there is one,
	/// caps the output at its threshold. The values come from an AGC data model when one is
	/// added (AddModel), else from the curve's own parameters.
	/// </summary>
	public class TeltaNexAGCCurve : TeltaNexCompressorCurve
	{
		private const float _stateCacheUnused = -1.0f;

		private double _target = -20;
		private double _window = 6;
		private double _limiterThreshold = 0;
		private TeltaNexAbstractAGCDataModel _model;

		public TeltaNexAGCCurve()
		{
			_gain = 12;
			_threshold = -50;
		}

		public TeltaNexAGCCurve(TeltaNexAGCCurve curve)
			: base(curve)
		{
			_gain = curve._gain;
			_threshold = curve._threshold;
			_target = curve._target;
			_window = curve._window;
			_limiterThreshold = curve._limiterThreshold;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Dynamic Processor AGC Curve"; }
		}

		/// <summary>The AGC data model the curve shows, or null.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TeltaNexAbstractAGCDataModel Model
		{
			get { return _model; }
		}

		/// <summary>
		/// Shows an AGC data model: the curve draws its values and is redrawn on each of its
		/// change events.
		/// </summary>
		public void AddModel(TeltaNexAbstractAGCDataModel model)
		{
			if (_model != null)
			{
				_model.ActiveChanged -= ModelBoolChanged;
				_model.TargetChanged -= ModelValueChanged;
				_model.GainChanged -= ModelValueChanged;
				_model.WindowChanged -= ModelValueChanged;
				_model.LowThresholdChanged -= ModelValueChanged;
				_model.LimiterThresholdChanged -= ModelValueChanged;
			}
			_model = model;
			_model.ActiveChanged += ModelBoolChanged;
			_model.TargetChanged += ModelValueChanged;
			_model.GainChanged += ModelValueChanged;
			_model.WindowChanged += ModelValueChanged;
			_model.LowThresholdChanged += ModelValueChanged;
			_model.LimiterThresholdChanged += ModelValueChanged;
			ModelValueChanged(model, 0);
		}

		private void ModelBoolChanged(object sender, bool value)
		{
			ModelValueChanged(sender, 0);
		}

		private void ModelValueChanged(object sender, double value)
		{
			if (_model.isAttached)
			{
				_active = _model.Active;
				_target = _model.Target;
				_gain = _model.Gain;
				_window = _model.Window;
				_threshold = _model.LowThreshold;
				if (_model.hasLimiter)
				{
					_limiterThreshold = _model.LimiterThreshold;
				}
			}
			InvalidateHelper();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _model != null)
			{
				_model.Detach();
				_model = null;
			}
			base.Dispose(disposing);
		}

		#region Values
		[PropertyOrder(140)]
		[Category("AGC Values")]
		[DisplayName("Target")]
		[Description("The level the AGC brings the signal to, in dB.")]
		public double Target
		{
			get { return _target; }
			set { _target = SetParameter(DynParameterIndex.TARGET, value); }
		}

		[PropertyOrder(150)]
		[Category("AGC Values")]
		[DisplayName("Window")]
		[Description("The width of the band around the target that is left alone, in dB.")]
		public double Window
		{
			get { return _window; }
			set { _window = SetParameter(DynParameterIndex.WINDOW, value); }
		}

		[PropertyOrder(160)]
		[Category("AGC Values")]
		[DisplayName("Limiter Threshold")]
		[Description("The level the output is limited to, in dB.")]
		public double LimiterThreshold
		{
			get { return _limiterThreshold; }
			set { _limiterThreshold = SetParameter(DynParameterIndex.LIMITER_THRESHOLD, value); }
		}

		/// <summary>Whether the AGC has a limiter: a model's say, or a bound limiter parameter.</summary>
		[Browsable(false)]
		public bool HasLimiter
		{
			get
			{
				if (_model != null && _model.isAttached)
				{
					return _model.hasLimiter;
				}
				return GetPrimarySVItem((ushort)DynParameterIndex.LIMITER_THRESHOLD) != null;
			}
		}

		/// <summary>
		/// Writes a value to the parameter of a control point and returns what it settled on.
		/// </summary>
		private double SetParameter(DynParameterIndex index, double value)
		{
			StateVariableItem svi = GetPrimarySVItem((ushort)index);
			if (svi != null && svi.SV != null)
			{
				svi.SV.UnitValue = value;
				value = svi.SV.UnitValue;
				UpdateShadowSVs(svi);
			}
			InvalidateHelper();
			return value;
		}

		/// <summary>
		/// The output level, in dB, for an input level.
		/// </summary>
		public double Transfer(double input)
		{
			double output = input;
			if (input >= _threshold)
			{
				double low = _target - _window / 2.0;
				double high = _target + _window / 2.0;
				if (input < low)
				{
					output = Math.Min(low, input + _gain);
				}
				else if (input > high)
				{
					output = high;
				}
			}
			if (HasLimiter)
			{
				output = Math.Min(output, _limiterThreshold);
			}
			return output;
		}
		#endregion

		#region Parameters
		/// <summary>
		/// Binds the target, window and limiter threshold parameters too, after those the
		/// compressor binds.
		/// </summary>
		public override void AssignParameters()
		{
			base.AssignParameters();
			List<StateVariableItem> items = new List<StateVariableItem>(_StateVariableItems);
			foreach (DynProcessorGraphParams p in ParameterList)
			{
				foreach (StateVariableItem svi in new StateVariableItem[] { p.TargetSVI, p.WindowSVI, p.LimiterThresholdSVI })
				{
					if (svi != null && svi.ParamID != 0xffff)
					{
						InitStateVariableItem(svi);
						items.Add(svi);
					}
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
				if (item != null && IsAGCIndex(item.nubIdx))
				{
					item.stateCache = _stateCacheUnused;
				}
			}
			base.Attached();
		}

		private static bool IsAGCIndex(ushort nub)
		{
			return nub == (ushort)DynParameterIndex.TARGET || nub == (ushort)DynParameterIndex.WINDOW
				|| nub == (ushort)DynParameterIndex.LIMITER_THRESHOLD;
		}

		/// <summary>
		/// The compressor's parameters (active, gain, threshold), then target, window and
		/// limiter threshold.
		/// </summary>
		public override void StateVariableValueChanged(Storage.Object obj, ushort svid)
		{
			base.StateVariableValueChanged(obj, svid);
			foreach (StateVariableItem i in _StateVariableItems)
			{
				if (i == null || i.OBJ != obj || i.svID != svid || i.SV == null || !IsAGCIndex(i.nubIdx))
				{
					continue;
				}
				float currentState = (float)i.SV.UnitPosition;
				if (i.stateCache == currentState)
				{
					continue;
				}
				i.stateCache = currentState;
				if (i == GetPrimarySVItem(i.nubIdx))
				{
					switch ((DynParameterIndex)i.nubIdx)
					{
						case DynParameterIndex.TARGET:
							_target = i.SV.UnitValue;
							break;
						case DynParameterIndex.WINDOW:
							_window = i.SV.UnitValue;
							break;
						default:
							_limiterThreshold = i.SV.UnitValue;
							break;
					}
				}
				InvalidateHelper();
			}
		}
		#endregion

		#region Drawing
		protected override void DrawCurve(Graphics g)
		{
			TeltaNexGateCurve.DrawTransfer(g, _parentGraph, ParentChannel, _active, Transfer);
			if (_parentGraph.ShowGuideLines)
			{
				float offsetX = _parentGraph.MarginWidthOffset;
				float offsetY = _parentGraph.MarginHeightOffset;
				using (Pen guide = new Pen(_parentGraph.GuideLineColor))
				{
					guide.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
					foreach (double level in new double[] { _target - _window / 2.0, _target + _window / 2.0 })
					{
						float y = _parentGraph.ConvertOutputToY(level) + offsetY;
						g.DrawLine(guide, offsetX, y, _parentGraph.ConvertInputToX(_parentGraph.MaxInputValue) + offsetX, y);
					}
				}
			}
		}

		protected override void DrawControlPoints(Graphics g)
		{
			if (!ShouldDrawNubs())
			{
				return;
			}
			// The low threshold, where the AGC starts, and the target.
			DrawPoints(new PointF(_parentGraph.ConvertInputToX(_threshold), _parentGraph.ConvertOutputToY(Transfer(_threshold))),
				_parentGraph.ControlPointDrawStyleDPGPrimary, g);
			DrawPoints(new PointF(_parentGraph.ConvertInputToX(_target), _parentGraph.ConvertOutputToY(Transfer(_target))),
				_parentGraph.ControlPointDrawStyleDPGPrimary, g);
		}
		#endregion

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("Target", _target.ToString());
			h.Add("Window", _window.ToString());
			h.Add("LimiterThreshold", _limiterThreshold.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			_target = Safe.ToDouble(h["Target"], _target);
			_window = Safe.ToDouble(h["Window"], _window);
			_limiterThreshold = Safe.ToDouble(h["LimiterThreshold"], _limiterThreshold);
		}
	}
}
