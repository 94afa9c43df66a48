/*
 * Models an FIR or IIR band on an EQ graph as a filled response area with draggable handles.
 * Property setters write through the band's state variable items, or through the graph's
 * _bogusFreqSV or _bogusGainSV when no item is attached. They then recompute each side's biquad
 * cascade and repaint. Device changes come back through StateVariableValueChanged, which uses each
 * item's stateCache to skip repeats. ComputeGain multiplies the band's linear gain by each active
 * side's cascade response, and drawing, hit tests and handle positions are all built on it. The
 * nested Side class shows each half to control blocks by reading the owner's fields live.
 */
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
	/// An FIR (or IIR) band of an EQ channel: a highpass side, a lowpass side or both (bandpass),
	/// at the band's gain. Its parameters are laid out as a crossover band's (FIRIIR_Params):
	/// each side's enable, frequency and filter type, and the gain. Handles: each side's
	/// frequency, and the gain between them.
	/// </summary>
	public class TeltaNexFIRCurve : TeltaNexEQCurve
	{
		/// <summary>The handle a drag moves.</summary>
		public enum SelectedNub
		{
			/// <summary>
			/// No handle is latched, so Drag does nothing.
			/// </summary>
			NONE,
			BANDPASS_GAIN,
			/// <summary>
			/// In bandpass mode the highpass handle latches BANDPASS_LOW_FREQ and the lowpass
			/// handle latches BANDPASS_HIGH_FREQ, because the highpass side sets the band's lower
			/// edge. Drag sends each of them to its own side's frequency.
			/// </summary>
			BANDPASS_HIGH_FREQ,
			BANDPASS_LOW_FREQ,
			HIGH_FREQUENCY,
			LOW_FREQUENCY
		}

		/// <summary>
		/// Written into an item's stateCache to mark it stale, so the next change notice for that
		/// item is applied instead of being skipped as a repeat. The one exception is a notice
		/// whose position itself reads -1.
		/// </summary>
		private const float _stateCacheUnused = -1.0f;

		/// <summary>
		/// With both sides active, Mode starts as BANDPASS, spanning 100 Hz to 10 kHz.
		/// </summary>
		private bool _highpassActive = true;
		private bool _lowpassActive = true;
		private double _highpassFrequency = 100;
		private double _lowpassFrequency = 10000;
		private FilterType _highpassType = FilterType.HIGHPASS_FIR;
		private FilterType _lowpassType = FilterType.LOWPASS_FIR;
		/// <summary>
		/// In dB; ComputeGain converts it to a linear factor.
		/// </summary>
		private double _bandpassGain;
		/// <summary>
		/// Each holds one side's cascade of biquad sections. They stay null until
		/// ComputeCoefficients runs outside initialization, and ComputeGain skips a side whose
		/// cascade is null.
		/// </summary>
		private BiquadCoeff[] _highpassCoeffs;
		private BiquadCoeff[] _lowpassCoeffs;
		private SelectedNub _selectedNub = SelectedNub.NONE;
		/// <summary>
		/// Created once per curve. They hold no values of their own and always read the owner's
		/// current fields.
		/// </summary>
		private readonly Side _highpassSide;
		private readonly Side _lowpassSide;

		/// <summary>
		/// The filter specs are set up before the first coefficient computation, and before Side
		/// reads _filterSpecs.
		/// </summary>
		public TeltaNexFIRCurve()
		{
			_curveType = TeltaNexCurveType.FIR;
			_highpassSide = new Side(this, true);
			_lowpassSide = new Side(this, false);
			FilterMath.InitFilterSpecs();
			ComputeCoefficients();
		}

		/// <summary>
		/// Chains to the default constructor so both sides exist, then overwrites the defaults.
		/// Items are copied one by one with the StateVariableItem copy constructor, so the two
		/// curves do not share item objects. ParentGraph is set before the items so that the item
		/// setter can reassess the graph's attach mode. Coefficients are recomputed last because
		/// the copied frequencies and types replace the defaults.
		/// </summary>
		public TeltaNexFIRCurve(TeltaNexFIRCurve curve)
			: this()
		{
			Size = curve.Size;
			_active = curve._active;
			_bandNumber = curve._bandNumber;
			_channelNumber = curve._channelNumber;
			_curveIndex = curve._curveIndex;
			_curveLabel = curve._curveLabel;
			_color = curve._color;
			_highpassActive = curve._highpassActive;
			_lowpassActive = curve._lowpassActive;
			_highpassFrequency = curve._highpassFrequency;
			_lowpassFrequency = curve._lowpassFrequency;
			_highpassType = curve._highpassType;
			_lowpassType = curve._lowpassType;
			_bandpassGain = curve._bandpassGain;
			ParentGraph = curve.ParentGraph;
			ResetParamString = curve.ResetParamString;
			StateVariableItem[] items = new StateVariableItem[curve.StateVariableItems.Length];
			for (int i = 0; i < items.Length; i++)
			{
				items[i] = new StateVariableItem(curve.StateVariableItems[i]);
			}
			StateVariableItems = items;
			ComputeCoefficients();
		}

		#region Properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Curve - FIR"; }
		}

		public override WidgetCollaborationType CollaborationType
		{
			get { return WidgetCollaborationType.BANDPASS; }
		}

		/// <summary>
		/// Which sides are in use: only the highpass, only the lowpass, or both.
		/// </summary>
		[Browsable(false)]
		public FirMode Mode
		{
			// When both sides are inactive, this also falls through to BANDPASS.
			get
			{
				if (_highpassActive && !_lowpassActive)
					return FirMode.HIGHPASS;
				if (!_highpassActive && _lowpassActive)
					return FirMode.LOWPASS;
				return FirMode.BANDPASS;
			}
		}

		/// <summary>The highpass side, as its control block shows it.</summary>
		[Browsable(false)]
		public IFIRCurve HighpassCurve
		{
			get { return _highpassSide; }
		}

		/// <summary>The lowpass side, as its control block shows it.</summary>
		[Browsable(false)]
		public IFIRCurve LowpassCurve
		{
			get { return _lowpassSide; }
		}

		/// <summary>
		/// Changed only by PointOnNubs when it latches.
		/// </summary>
		[Browsable(false)]
		public SelectedNub CurrentNub
		{
			get { return _selectedNub; }
		}

		[Category("Filter Values")]
		[PropertyOrder(100)]
		[DisplayName("Highpass Frequency")]
		[DefaultValue(100.0)]
		public double HighpassFrequency
		{
			get { return _highpassFrequency; }
			set
			{
				// In design mode the value is dropped and the field keeps its old value.
				if (ParentGraphInDesignMode)
					return;
				// Stores the value the variable settled on after writing, which can differ from
				// the value passed in.
				_highpassFrequency = WriteParameter(CrossoverIndex.HIGHPASS_FREQ, value, TeltaNexEQGraph._bogusFreqSV);
				ComputeCoefficients();
				InvalidateHelper();
			}
		}

		[Category("Filter Values")]
		[PropertyOrder(110)]
		[DisplayName("Lowpass Frequency")]
		[DefaultValue(10000.0)]
		public double LowpassFrequency
		{
			get { return _lowpassFrequency; }
			set
			{
				if (ParentGraphInDesignMode)
					return;
				_lowpassFrequency = WriteParameter(CrossoverIndex.LOWPASS_FREQ, value, TeltaNexEQGraph._bogusFreqSV);
				ComputeCoefficients();
				InvalidateHelper();
			}
		}

		[Category("Filter Values")]
		[PropertyOrder(120)]
		[DisplayName("Gain")]
		[DefaultValue(0.0)]
		public double BandpassGain
		{
			get { return _bandpassGain; }
			set
			{
				if (ParentGraphInDesignMode)
					return;
				// Gain does not enter the coefficients, only the multiplier in ComputeGain, so
				// there is nothing to recompute.
				_bandpassGain = WriteParameter(CrossoverIndex.BANDPASS_GAIN, value, TeltaNexEQGraph._bogusGainSV);
				InvalidateHelper();
			}
		}

		[Category("Filter Values")]
		[PropertyOrder(130)]
		[DisplayName("Highpass Type")]
		[DefaultValue(FilterType.HIGHPASS_FIR)]
		public FilterType HighpassType
		{
			get { return _highpassType; }
			set
			{
				// Unlike the frequency and gain setters, this runs in design mode too. With no
				// filter-type variable at the index, the value is kept as given.
				_highpassType = WriteFilterType(CrossoverIndex.HIGHPASS_SLOPE_TYPE, value);
				ComputeCoefficients();
				InvalidateHelper();
			}
		}

		[Category("Filter Values")]
		[PropertyOrder(140)]
		[DisplayName("Lowpass Type")]
		[DefaultValue(FilterType.LOWPASS_FIR)]
		public FilterType LowpassType
		{
			get { return _lowpassType; }
			set
			{
				_lowpassType = WriteFilterType(CrossoverIndex.LOWPASS_SLOPE_TYPE, value);
				ComputeCoefficients();
				InvalidateHelper();
			}
		}

		/// <summary>
		/// The band's sets of parameters (FIRIIR_Params), gathered from its items by nub index;
		/// a new set starts at every repeat of the first item's nub.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override GraphParamBase[] Parameters
		{
			// Example: items with nubs HIGHPASS_FREQ, HIGHPASS_SLOPE_TYPE, LOWPASS_FREQ,
			// HIGHPASS_FREQ and HIGHPASS_SLOPE_TYPE give two sets, because the fourth item repeats
			// the first nub. An item whose nub matches no case still sits inside a set's span but
			// fills no slot. With no items the result is null, not an empty array.
			get
			{
				if (_StateVariableItems == null || _StateVariableItems.Count == 0)
					return null;
				List<FIRIIR_Params> sets = new List<FIRIIR_Params>();
				ushort first = _StateVariableItems[0].nubIdx;
				FIRIIR_Params current = null;
				foreach (StateVariableItem svi in _StateVariableItems)
				{
					if (current == null || svi.nubIdx == first)
					{
						current = new FIRIIR_Params();
						sets.Add(current);
					}
					switch ((CrossoverIndex)svi.nubIdx)
					{
						case CrossoverIndex.BANDPASS_GAIN: current._BandpassGainSVI = svi; break;
						case CrossoverIndex.HIGHPASS_ENABLED: current._HighpassEnabledSVI = svi; break;
						case CrossoverIndex.HIGHPASS_FREQ: current._HighpassFrequencySVI = svi; break;
						case CrossoverIndex.HIGHPASS_SLOPE_TYPE: current._HighpassSlopeTypeSVI = svi; break;
						case CrossoverIndex.LOWPASS_ENABLED: current._LowpassEnabledSVI = svi; break;
						case CrossoverIndex.LOWPASS_FREQ: current._LowpassFrequencySVI = svi; break;
						case CrossoverIndex.LOWPASS_SLOPE_TYPE: current._LowpassSlopeTypeSVI = svi; break;
					}
				}
				return sets.ToArray();
			}
			// A null value clears the items. Otherwise null items and items whose ParamID is
			// 0xffff are skipped. Each kept item goes through InitStateVariableItem before it is
			// stored, and the result is assigned through the property so the attach assessment
			// runs.
			set
			{
				if (value == null)
				{
					StateVariableItems = null;
					return;
				}
				List<StateVariableItem> items = new List<StateVariableItem>();
				foreach (GraphParamBase p in value)
				{
					foreach (StateVariableItem svi in p.Items)
					{
						if (svi != null && svi.ParamID != 0xffff)
						{
							InitStateVariableItem(svi);
							items.Add(svi);
						}
					}
				}
				StateVariableItems = items.ToArray();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Browsable(false)]
		public override StateVariableItem[] StateVariableItems
		{
			get { return base.StateVariableItems; }
			// Every assignment, including null, makes the parent graph reassess its attach mode.
			set
			{
				base.StateVariableItems = value;
				if (_parentGraph != null)
					_parentGraph.AssessControlAttachMode();
			}
		}
		#endregion

		#region Parameters
		/// <summary>
		/// Writes a value to the parameter of a control point and returns what it settled on;
		/// without one, the graph's stand-in parameter of the kind limits it the same way.
		/// </summary>
		private double WriteParameter(CrossoverIndex index, double value, StateVariable standIn)
		{
			// The item is written only if it sits at exactly this nub and has a variable.
			// UpdateShadowSVs follows the write, and the value read back afterwards is returned.
			StateVariableItem svi = GetPrimarySVItem((ushort)index);
			if (svi != null && svi.nubIdx == (ushort)index && svi.SV != null)
			{
				svi.SV.UnitValue = value;
				UpdateShadowSVs(svi);
				return svi.SV.UnitValue;
			}
			// Without an attached item, every unattached band writes the same graph-wide variable
			// and returns what it reads back.
			standIn.UnitValue = value;
			return standIn.UnitValue;
		}

		private FilterType WriteFilterType(CrossoverIndex index, FilterType value)
		{
			StateVariableItem svi = GetPrimarySVItem((ushort)index);
			// Only a filter-type variable at exactly this nub is written. Otherwise the requested
			// type is returned unchanged and nothing reaches the device.
			IHProFilterTypeSV filterSV = svi == null || svi.nubIdx != (ushort)index ? null : svi.SV as IHProFilterTypeSV;
			if (filterSV != null)
			{
				filterSV.Filter = value;
				UpdateShadowSVs(svi);
				return filterSV.Filter;
			}
			return value;
		}

		public override void Attached()
		{
			// Skipped while initializing. Otherwise every cache is marked stale before the base
			// attach runs, so the change notices that follow all apply. The coefficients are then
			// rebuilt from the current fields.
			if (_inInitialization)
				return;
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi != null)
					svi.stateCache = _stateCacheUnused;
			}
			base.Attached();
			ComputeCoefficients();
		}

		/// <summary>
		/// Takes a changed device value into the band.
		/// </summary>
		public override void StateVariableValueChanged(Storage.Object obj, ushort svid)
		{
			// Becomes true for any item whose position moved, even one that is not primary for its
			// nub. Such an item updates its cache and triggers a recompute but changes no field.
			bool changed = false;
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi == null || svi.OBJ != obj || svi.svID != svid || svi.SV == null)
					continue;
				// Repeats are detected on UnitPosition cast to float, not on UnitValue.
				float state = (float)svi.SV.UnitPosition;
				if (svi.stateCache == state)
					continue;
				svi.stateCache = state;
				changed = true;
				// Only the primary item for its nub sets the band's fields, so shadow items at the
				// same nub cannot override it.
				if (svi != GetPrimarySVItem(svi.nubIdx))
					continue;
				IHProActiveSV activeSV = svi.SV as IHProActiveSV;
				IHProFilterTypeSV filterSV = svi.SV as IHProFilterTypeSV;
				switch ((CrossoverIndex)svi.nubIdx)
				{
					case CrossoverIndex.BANDPASS_GAIN:
						_bandpassGain = svi.SV.UnitValue;
						break;
					case CrossoverIndex.HIGHPASS_FREQ:
						_highpassFrequency = svi.SV.UnitValue;
						break;
					case CrossoverIndex.LOWPASS_FREQ:
						_lowpassFrequency = svi.SV.UnitValue;
						break;
					case CrossoverIndex.HIGHPASS_ENABLED:
						// Read from IHProActiveSV when the variable supports it; otherwise any
						// nonzero unit value means active.
						_highpassActive = activeSV != null ? activeSV.Active : svi.SV.UnitValue != 0;
						break;
					case CrossoverIndex.LOWPASS_ENABLED:
						_lowpassActive = activeSV != null ? activeSV.Active : svi.SV.UnitValue != 0;
						break;
					case CrossoverIndex.HIGHPASS_SLOPE_TYPE:
						if (filterSV != null)
							_highpassType = filterSV.Filter;
						break;
					case CrossoverIndex.LOWPASS_SLOPE_TYPE:
						if (filterSV != null)
							_lowpassType = filterSV.Filter;
						break;
				}
			}
			if (changed)
			{
				ComputeCoefficients();
				InvalidateHelper();
			}
		}

		/// <summary>
		/// The band is unattached without a frequency parameter of a side in use; a parameter
		/// that is no longer found makes it detached. Both add to the graph's alert text.
		/// </summary>
		public override void AssessControlAttachMode()
		{
			// Starts as Attached and is downgraded in order. A missing item later in the pass
			// overrides Unattached with Detached. In DevStudio mode only an empty item list
			// matters, and no alert text is added.
			_controlAttachMode = ControlAttachMode.Attached;
			if (InDevStudioMode)
			{
				if (_StateVariableItems.Count == 0)
					_controlAttachMode = ControlAttachMode.Unattached;
				return;
			}
			if (GetPrimarySVItem((ushort)CrossoverIndex.HIGHPASS_FREQ) == null && GetPrimarySVItem((ushort)CrossoverIndex.LOWPASS_FREQ) == null)
			{
				// The curve index is shown one-based, so curve 0 appears as curve 1.
				s_alertBuilder.Append("FIR frequency param on curve ").Append(_curveIndex + 1).Append(" is unattached.").Append(Environment.NewLine);
				_controlAttachMode = ControlAttachMode.Unattached;
			}
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi.SV == null)
				{
					// Appended once for every item that has no variable, so the text can repeat.
					s_alertBuilder.Append("FIR param on curve ").Append(_curveIndex + 1).Append(" is no longer valid.").Append(Environment.NewLine);
					_controlAttachMode = ControlAttachMode.Detached;
				}
			}
		}

		/// <summary>
		/// Puts the parameters' default values back and deselects the band.
		/// </summary>
		public override void ResetCurve()
		{
			// Runs in two passes so that every writeable variable is at its default before any is
			// read back. Read-only variables are not reset but are still re-read.
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi != null && svi.SV != null && svi.SV.IsWriteable)
				{
					svi.SV.SetToDefault();
				}
			}
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi != null && svi.SV != null)
				{
					// Marking the cache stale makes the read-back apply even when the default
					// equals the cached position.
					svi.stateCache = _stateCacheUnused;
					StateVariableValueChanged(svi.OBJ, svi.svID);
				}
			}
			IsSelected = false;
			InvalidateHelper();
		}
		#endregion

		#region Response and drawing
		/// <summary>
		/// Q is fixed at 0.707 and the first argument at 0 for both sides. During initialization
		/// the cascades stay as they were until Attached or a later setter recomputes them.
		/// </summary>
		private void ComputeCoefficients()
		{
			if (_inInitialization)
				return;
			_highpassCoeffs = FilterMath.ComputeCoefficients(0, _highpassFrequency, 0.707, _highpassType);
			_lowpassCoeffs = FilterMath.ComputeCoefficients(0, _lowpassFrequency, 0.707, _lowpassType);
		}

		/// <summary>
		/// The band's gain at a frequency: its gain times the response of each side in use.
		/// </summary>
		public override double ComputeGain(double frequency)
		{
			// Converts dB to a linear factor: 0 dB gives 1, and −6 dB gives 10^−0.3 ≈ 0.501.
			double gain = Math.Pow(10, _bandpassGain / 20);
			double omega = FilterMath.ComputeOmega(frequency);
			if (_highpassActive && _highpassCoeffs != null)
				gain *= Response(_highpassCoeffs, omega);
			if (_lowpassActive && _lowpassCoeffs != null)
				gain *= Response(_lowpassCoeffs, omega);
			return gain;
		}

		/// <summary>
		/// Multiplies the magnitude of each section, (C·ωc² − A·ω² + j·B·ωc·ω) / (F·ωc² − D·ω² +
		/// j·E·ωc·ω). Example: with A=0, B=0, C=1, D=1, E=√2 and F=1 at ω=ωc, the numerator is ωc²
		/// and the denominator is √2·ωc², giving 0.707.
		/// </summary>
		private static double Response(BiquadCoeff[] sections, double omega)
		{
			double gain = 1;
			foreach (BiquadCoeff bc in sections)
			{
				double num1 = bc.C * bc.OmegaC * bc.OmegaC - bc.A * omega * omega;
				double num2 = bc.B * bc.OmegaC * omega;
				double den1 = bc.F * bc.OmegaC * bc.OmegaC - bc.D * omega * omega;
				double den2 = bc.E * bc.OmegaC * omega;
				gain *= Math.Sqrt(num1 * num1 + num2 * num2) / Math.Sqrt(den1 * den1 + den2 * den2);
			}
			return gain;
		}

		/// <summary>
		/// Fills the area under the band's response down to the graph's minimum gain.
		/// </summary>
		public override void Draw(Graphics graphGr)
		{
			// Uses one point per pixel column from 0 to Width, with gain floored at MinGain so the
			// fill never drops below the plot. The polygon closes along the MinGain line. Margins
			// are added because the converters work in plot coordinates.
			if (_parentGraph == null)
				return;
			int mw = _parentGraph.MarginWidth;
			int mh = _parentGraph.MarginHeight;
			float baseY = _parentGraph.ConvertGainToY(_parentGraph.MinGain) + mh;
			List<PointF> points = new List<PointF>();
			for (int x = 0; x <= Width; x++)
			{
				double gainDB = Math.Max(_parentGraph.MinGain, ComputeGainDB(_parentGraph.ConvertXToFreq(x)));
				points.Add(new PointF(x + mw, _parentGraph.ConvertGainToY(gainDB) + mh));
			}
			points.Add(new PointF(Width + mw, baseY));
			points.Add(new PointF(mw, baseY));
			using (SolidBrush brush = new SolidBrush(AdjustColorReguardless(_color, ColorMatrix)))
			{
				graphGr.FillPolygon(brush, points.ToArray());
			}
		}

		/// <summary>Where the handles sit: each side's frequency and, between them, the gain.</summary>
		private PointF HighpassNub
		{
			// The side handles sit on the drawn curve at each side's frequency.
			get { return new PointF(_parentGraph.ConvertFreqToX(_highpassFrequency), _parentGraph.ConvertGainToY(ComputeGainDB(_highpassFrequency))); }
		}

		private PointF LowpassNub
		{
			get { return new PointF(_parentGraph.ConvertFreqToX(_lowpassFrequency), _parentGraph.ConvertGainToY(ComputeGainDB(_lowpassFrequency))); }
		}

		private PointF GainNub
		{
			// Placed midway between the two side handles in x. Its y is the band's own gain, not
			// the curve's height there.
			get { return new PointF((HighpassNub.X + LowpassNub.X) / 2, _parentGraph.ConvertGainToY(_bandpassGain)); }
		}

		/// <summary>
		/// Any other NubDrawBpWhen value draws handles. PointOnNubs uses this too, so hidden
		/// handles cannot be grabbed.
		/// </summary>
		private bool ShouldDrawNubs()
		{
			if (_parentGraph == null)
				return false;
			switch (_parentGraph.NubDrawBpWhen)
			{
				case NubDrawWhen.NEVER:
					return false;
				case NubDrawWhen.SELECTED:
					return IsSelected;
				case NubDrawWhen.ACTIVE:
					return Active;
				default:
					return true;
			}
		}

		public override void DrawNubs(Graphics graphGr)
		{
			if (!ShouldDrawNubs())
				return;
			float diameter = IsSelected ? _parentGraph.NubDiameterEx : _parentGraph.NubDiameter;
			float r = diameter / 2;
			float mw = _parentGraph.MarginWidth;
			float mh = _parentGraph.MarginHeight;
			Color back = _parentGraph.BackColor;
			// A translucent ring in the background color, alpha 190 and 2.5 wide, is drawn under
			// the 1-pixel outline so each handle stands out from the curves behind it.
			using (Pen ring = new Pen(Color.FromArgb(190, back.R, back.G, back.B), 2.5f))
			using (Pen pen = new Pen(AdjustColor(_color, ColorMatrix), 1))
			{
				List<PointF> nubs = new List<PointF>();
				// SECONDARY hides the gain handle and PRIMARY hides the side handles. The gain
				// handle appears only in bandpass mode, and a side handle only while that side is
				// active.
				if (_parentGraph.NubDrawBpWhich != NubDrawWhich.SECONDARY && Mode == FirMode.BANDPASS)
					nubs.Add(GainNub);
				if (_parentGraph.NubDrawBpWhich != NubDrawWhich.PRIMARY)
				{
					if (_highpassActive)
						nubs.Add(HighpassNub);
					if (_lowpassActive)
						nubs.Add(LowpassNub);
				}
				foreach (PointF nub in nubs)
				{
					graphGr.DrawEllipse(ring, nub.X - r + mw, nub.Y - r + mh, diameter, diameter);
					graphGr.DrawEllipse(pen, nub.X - r + mw, nub.Y - r + mh, diameter, diameter);
				}
			}
		}

		public override void DrawLabels(Graphics graphGr)
		{
			if (_parentGraph == null || !_parentGraph.BpLabelCurves || string.IsNullOrEmpty(_curveLabel))
				return;
			// The label is centered on the gain handle and raised 1.2 text heights above it.
			PointF at = GainNub;
			SizeF size = TeltaNexControl.MeasureString(graphGr, _curveLabel, _parentGraph.CurveFont);
			using (SolidBrush brush = new SolidBrush(_parentGraph.ForeColor))
			{
				graphGr.DrawString(_curveLabel, _parentGraph.CurveFont, brush,
					at.X + _parentGraph.MarginWidth - size.Width / 2, at.Y + _parentGraph.MarginHeight - size.Height * 1.2f);
			}
		}

		/// <summary>
		/// A point in the filled area under the band.
		/// </summary>
		public override bool PointOnCurve(int x, int y)
		{
			// True only strictly between the curve and the MinGain line, so points on either
			// boundary miss. x and y are compared without margins, in the converters' own
			// coordinates.
			if (ParentGraphInDesignMode || _parentGraph == null)
				return false;
			float curveY = _parentGraph.ConvertGainToY(ComputeGainDB(_parentGraph.ConvertXToFreq(x)));
			return y > curveY && y < _parentGraph.ConvertGainToY(_parentGraph.MinGain);
		}

		/// <summary>
		/// Whether a point is on a handle; latching makes it the handle a drag moves.
		/// </summary>
		public override bool PointOnNubs(int x, int y, bool latch)
		{
			// Checks the gain handle first, then highpass, then lowpass, so overlapping handles
			// resolve in that order. The radius always comes from NubDiameterEx, whether or not
			// the band is selected. Latching on a miss resets the selection to NONE.
			SelectedNub hit = SelectedNub.NONE;
			if (ShouldDrawNubs())
			{
				float r = _parentGraph.NubDiameterEx / 2;
				FirMode mode = Mode;
				if (mode == FirMode.BANDPASS && Near(GainNub, x, y, r))
					hit = SelectedNub.BANDPASS_GAIN;
				else if (_highpassActive && Near(HighpassNub, x, y, r))
					hit = mode == FirMode.BANDPASS ? SelectedNub.BANDPASS_LOW_FREQ : SelectedNub.HIGH_FREQUENCY;
				else if (_lowpassActive && Near(LowpassNub, x, y, r))
					hit = mode == FirMode.BANDPASS ? SelectedNub.BANDPASS_HIGH_FREQ : SelectedNub.LOW_FREQUENCY;
			}
			if (latch)
				_selectedNub = hit;
			return hit != SelectedNub.NONE;
		}

		private static bool Near(PointF nub, int x, int y, float r)
		{
			float dx = nub.X - x;
			float dy = nub.Y - y;
			// Compares squared distance strictly. With r = 5, a point offset by (3, 4) lies
			// exactly 5 away and does not count.
			return dx * dx + dy * dy < r * r;
		}

		/// <summary>
		/// Goes through the property setters, so each move writes the device, recomputes and
		/// repaints. A band that is not writeable ignores drags.
		/// </summary>
		public override void Drag(int X, int Y)
		{
			if (_parentGraph == null || !IsWriteable)
				return;
			switch (_selectedNub)
			{
				case SelectedNub.BANDPASS_GAIN:
					BandpassGain = _parentGraph.ConvertYToGain(Y);
					break;
				case SelectedNub.BANDPASS_LOW_FREQ:
				case SelectedNub.HIGH_FREQUENCY:
					HighpassFrequency = _parentGraph.ConvertXToFreq(X);
					break;
				case SelectedNub.BANDPASS_HIGH_FREQ:
				case SelectedNub.LOW_FREQUENCY:
					LowpassFrequency = _parentGraph.ConvertXToFreq(X);
					break;
			}
		}
		#endregion

		#region XML
		public override void WriteProperties(Hashtable h)
		{
			// Hashtable.Add throws on a key that is already present, so these keys must not match
			// any key the base class adds. ToString formats with the current culture.
			base.WriteProperties(h);
			h.Add("HPActive", _highpassActive.ToString());
			h.Add("HPFreq", _highpassFrequency.ToString());
			h.Add("HPType", _highpassType.ToString());
			h.Add("LPActive", _lowpassActive.ToString());
			h.Add("LPFreq", _lowpassFrequency.ToString());
			h.Add("LPType", _lowpassType.ToString());
			h.Add("BandpassGain", _bandpassGain.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			// Each read passes the current field as the fallback argument to Safe. The items are
			// not touched; only the local fields and the coefficients change.
			base.ReadProperties(h);
			_highpassActive = Safe.ToBool(h["HPActive"], _highpassActive);
			_highpassFrequency = Safe.ToDouble(h["HPFreq"], _highpassFrequency);
			_highpassType = (FilterType)Safe.ToEnum(typeof(FilterType), h["HPType"], _highpassType);
			_lowpassActive = Safe.ToBool(h["LPActive"], _lowpassActive);
			_lowpassFrequency = Safe.ToDouble(h["LPFreq"], _lowpassFrequency);
			_lowpassType = (FilterType)Safe.ToEnum(typeof(FilterType), h["LPType"], _lowpassType);
			_bandpassGain = Safe.ToDouble(h["BandpassGain"], _bandpassGain);
			ComputeCoefficients();
		}
		#endregion

		/// <summary>
		/// One side of the band, as its control block shows it.
		/// </summary>
		private class Side : IFIRCurve
		{
			/// <summary>
			/// Keeps only a reference to the owner and which side it is, so type, gain and width
			/// always reflect the owner. Setting BandpassGain or Width goes through the owner's own
			/// setters.
			/// </summary>
			private readonly TeltaNexFIRCurve _owner;
			private readonly bool _highpass;

			public Side(TeltaNexFIRCurve owner, bool highpass)
			{
				_owner = owner;
				_highpass = highpass;
			}

			private FilterType Type
			{
				get { return _highpass ? _owner._highpassType : _owner._lowpassType; }
			}

			public FilterGenus CurveGenus
			{
				// Indexes _filterSpecs by the integer value of the side's FilterType, which the
				// owner's constructor has already set up through InitFilterSpecs.
				get { return FilterMath._filterSpecs[(int)Type]._genus; }
			}

			public string TypeLabel
			{
				get { return FilterMath._filterSpecs[(int)Type]._shortLabel; }
			}

			public double BandpassGain
			{
				get { return _owner.BandpassGain; }
				set { _owner.BandpassGain = value; }
			}

			public int Width
			{
				get { return _owner.Width; }
				set { _owner.Width = value; }
			}
		}
	}
}
