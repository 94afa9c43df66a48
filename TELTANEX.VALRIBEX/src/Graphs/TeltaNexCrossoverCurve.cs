/*
 * Models one crossover band on an EQ graph as a highpass section and a lowpass section in series,
 * plus a flat bandpass gain, and keeps these values in fields mirrored to attached state
 * variables. Property setters push user edits to the primary state variable for each parameter and
 * read the accepted value back. StateVariableValueChanged pulls outside changes in, using each
 * item's stateCache to tell real changes from repeats. Either path rebuilds the biquad arrays for
 * the side that changed through ComputeCoefficients, and ComputeGain multiplies those biquad
 * magnitudes with the bandpass gain to give the curve that Draw fills and the hit tests read. The
 * Parameters property groups the flat item list into Bandpass_Params sets, and settings persist
 * through a hashtable, with older saves getting their nub IDs remapped on read.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Design;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// Class b/c crossover curve (band) needs most of band(curve) but also
	/// needs some extra capabilities.
	/// </summary>
	public class TeltaNexCrossoverCurve : TeltaNexEQCurve, IFIRCurve
	{
        /// <summary>
        /// Sentinel -1 stored in an item's stateCache to mean that no state has been cached yet.
        /// Attached writes these values into the crossover items, and MixedState does not take an
        /// item holding its sentinel as the reference state. All seven constants share the value,
        /// one per nub kind.
        /// </summary>
        protected const float _bandpassGainStateCacheUnused = -1.0f;
        protected const float _hipassEnabledStateCacheUnused = -1.0f;
        protected const float _hipassSlopeStateCacheUnused = -1.0f;
        protected const float _hipassFreqStateCacheUnused = -1.0f;
        protected const float _lowpassEnabledStateCacheUnused = -1.0f;
        protected const float _lowpassSlopeStateCacheUnused = -1.0f;
        protected const float _lowpassFreqStateCacheUnused = -1.0f;
        /// <summary>
        /// When an active flag is false, that side's biquads are left out of ComputeGain, so
        /// toggling a side needs only a redraw. Mode is derived from the two flags.
        /// </summary>
        protected bool					_highpassActive;
        protected FilterType			_highpassSlopeType;
		/// <summary>
		/// Holds the value read back from the frequency state variable (or the graph's fallback
		/// one) after a write, not the raw argument passed to the setter.
		/// </summary>
		protected double				_highpassFrequency;
		protected bool					_lowpassActive;
		protected FilterType			_lowpassSlopeType;
		protected double				_lowpassFrequency;
		/// <summary>
		/// Bandpass gain in dB: ComputeGain turns it into the linear factor 10^(gain/20), and the
		/// gain nub and the label are placed at its y.
		/// </summary>
		protected double				_bandpassGain;
		/// <summary>
		/// Changed only when PointOnNubs is called with latch set; Drag reads it to decide which
		/// property to change.
		/// </summary>
		protected SelectedNub			_selectedNub;	// what "handle" we are clicking on
		/// <summary>
		/// Updated on every PointOnNubs call, latched or not, and reset to NONE on a miss.
		/// </summary>
		protected SelectedNub			_overNub;		// what "handle" mouse is over (no latch)
		/// <summary>
		/// Biquad sections for each side, rebuilt by ComputeCoefficients. They are null until first
		/// computed, and Draw paints nothing while either array is null.
		/// </summary>
		protected BiquadCoeff[]			_highpassBiquadCoeffs;
		protected BiquadCoeff[]			_lowpassBiquadCoeffs;

		#region ctor et al
		/// <summary>
		/// Defaults put the band edges at 19.7 and 20200 with 24 dB Butterworth slopes. Active
		/// flags and frequencies are written straight to fields, while the slope types go through
		/// their setters, which also push to any primary state variable and compute coefficients.
		/// Each frequency is assigned before its slope setter runs, so that computation reads the
		/// default frequency.
		/// </summary>
		public TeltaNexCrossoverCurve() : base()
		{
			_curveType = TeltaNexCurveType.CROSSOVER;
			// Set default filters
			_highpassActive = true;
			_highpassFrequency = 19.7;
			HighpassSlopeType = FilterType.HighPassButterworth_24db;
			_lowpassActive = true;
			_lowpassFrequency = 20200;
			LowpassSlopeType = FilterType.LowPassButterworth_24db;
		}

		/// <summary>
		/// Copy constructor: it writes the filter values straight into fields, so unlike the
		/// setters it pushes nothing to state variables and computes no coefficients.
		/// </summary>
		public TeltaNexCrossoverCurve(TeltaNexCrossoverCurve curve)
		{
			_highpassActive = curve.HighpassActive;
			_highpassSlopeType = (FilterType)curve.HighpassSlopeType;
			_highpassFrequency = curve.HighpassFrequency;
			_lowpassActive = curve.LowpassActive;
			_lowpassSlopeType = (FilterType)curve.LowpassSlopeType;
			_lowpassFrequency = curve.LowpassFrequency;
			_bandpassGain = curve.BandpassGain;
			// Base-class state is copied through properties, except _channelNumber and
			// _parentChannel, which are copied as fields.
			Height = curve.Height;
			Width = curve.Width;
			Active = curve.Active;
			BandNumber = curve.BandNumber;
			BlockLabel = curve.BlockLabel;
			_channelNumber = curve._channelNumber;
			// The same FilterMath.InitFilterSpecs call that the genus and label getters make
			// lazily before indexing the spec table by slope type.
			FilterMath.InitFilterSpecs();
			_curveType = curve.CurveType;
			CurveLabel = curve.CurveLabel;
			CurveIndex = curve.CurveIndex;
			Site = curve.Site;
			_parentChannel = curve._parentChannel;
			ParentGraph = curve.ParentGraph;
			ResetParamString = curve.ResetParamString;
            // Each state variable item is duplicated through its copy constructor into a new array
            // for this curve.
            int i = 0;
            var svItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[curve.StateVariableItems.Length];
            foreach (var svItem in curve.StateVariableItems)
            {
                svItems[i++] = new TELTANEX.VALRIBEX.Controls.StateVariableItem(svItem);
            }
            StateVariableItems = svItems;
            i = 0;
            // Each parameter set is cast to Bandpass_Params and copied. Assigning Parameters then
            // runs its setter, which rebuilds StateVariableItems from these sets and replaces the
            // array assigned just above.
            if (curve != null && curve.Parameters != null)
            {
                var ms = new TELTANEX.VALRIBEX.Graphs.Bandpass_Params[curve.Parameters.Length];
                var pms = curve.Parameters;
                for (int j = 0; j < pms.Length; j++)
                {
                    var pm = pms[j];
                    Bandpass_Params tmp = (Bandpass_Params)pm;
                    ms[i++] = new TELTANEX.VALRIBEX.Graphs.Bandpass_Params(tmp);
                }
                Parameters = ms;
            }
		#endregion
		}
		#region Properties
		/// <summary>The graph version.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public override double Version { get { return 1.6; } }

		/// <summary>
		/// Display name for this curve type.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
		public override string HappyClassName { get { return "Curve - Crossover"; } }

		public override WidgetCollaborationType CollaborationType
		{ get { return WidgetCollaborationType.BANDPASS; } }

		/// <summary>
		/// True only when a parent graph exists and that graph has BandpassInSelector set.
		/// </summary>
		public override bool InSelector { get { return (_parentGraph != null && _parentGraph.BandpassInSelector); } }

		/// <summary>Whether this type is active.</summary>
		[Category("Filter"), DisplayName("Highpass Active"), DefaultValue(true), PropertyOrder(100),
		Description("Highpass filter active?")]
		public bool HighpassActive
		{
			get { return _highpassActive; }
			set
			{
				// In designer mode the setter returns before touching the field, the same as every
				// filter setter in this class.
				if (ParentGraphInDesignMode)
					return;
				_highpassActive = value;
				// The enabled state goes to the primary HIGHPASS_ENABLED item first. It then goes
				// to every other item on the same nubIdx whose state variable supports Active, and
				// each one fires a change notification.
				StateVariableItem svItem = GetPrimarySVItem((ushort)CrossoverIndex.HIGHPASS_ENABLED);
				if (svItem != null && svItem.SV != null && (svItem.SV is IHProActiveSV))
				{
					IHProActiveSV saSV = (IHProActiveSV)svItem.SV;
					_highpassActive = value;
					saSV.Active = value;
					svItem.SV.FireChangeNotification(this, eSvChangeType.SV_CHANGE_VALUE_MIN_MAX);
					foreach (TELTANEX.VALRIBEX.Controls.StateVariableItem item in _StateVariableItems)
					{
						if (item.nubIdx == svItem.nubIdx && item != svItem && item.SV != null && (item.SV is IHProActiveSV))
						{
							IHProActiveSV saSVTemp = (IHProActiveSV)item.SV;
							saSVTemp.Active = value;
							item.SV.FireChangeNotification(this, eSvChangeType.SV_CHANGE_VALUE_MIN_MAX);
						}
					}
				}
				// No coefficient rebuild is needed: ComputeGain checks _highpassActive when it
				// runs.
				InvalidateHelper();
			}
		}

		/// <summary>What type the highpass portion of this crossover is.</summary>
		[Description("The type of highpass filter for this crossover band."), Category("Filter"), TypeConverter(typeof(SlopeTypeConverter)),
			DisplayName("Highpass Filter Type"), DefaultValue(FilterType.HighPassButterworth_24db), PropertyOrder(110)]
		public Enum HighpassSlopeType
		{
			get { return _highpassSlopeType; }
			set
			{
				if (ParentGraphInDesignMode)
					return;
				// The field is set first so the choice still takes effect when no filter-type
				// state variable is attached.
				_highpassSlopeType = (FilterType)value;
                    StateVariableItem svItem = GetPrimarySVItem((ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE);
				if (svItem != null && svItem.SV != null && (svItem.SV is IHProFilterTypeSV))
				{
						// The field is read back from the state variable's Filter after the write,
						// and the primary item is then handed to UpdateShadowSVs.
						IHProFilterTypeSV ftSV = (IHProFilterTypeSV)svItem.SV;
						ftSV.Filter = (FilterType)value;
						_highpassSlopeType = ftSV.Filter;
                        UpdateShadowSVs(svItem);
				}
				// Only the highpass biquads depend on this slope, so the lowpass array is left as
				// it is.
				ComputeCoefficients(true, false);
				InvalidateHelper();
			}
		}

		/// <summary>Frequency for the highpass filter.</summary>
		[Category("Filter"), DisplayName("Highpass Frequency"), DefaultValue(19.7), PropertyOrder(120),
		Description("The frequency for the highpass filter.")]
		public double HighpassFrequency
		{
			get { return _highpassFrequency; }
			set
			{
				if (ParentGraphInDesignMode)
					return;
				// The value is written through UnitValue and read back, so the field ends up with
				// what the state variable holds after the write.
				_highpassFrequency = value;
				StateVariableItem svItem = GetPrimarySVItem((ushort)CrossoverIndex.HIGHPASS_FREQ);
				if (svItem != null && svItem.SV != null)
				{
					svItem.SV.UnitValue = value;
					_highpassFrequency = svItem.SV.UnitValue;
                    UpdateShadowSVs(svItem);
				}
                else
				{
					// With no attached item, the value goes through the graph's shared
					// _bogusFreqSV and is read back the same way.
					TeltaNexEQGraph._bogusFreqSV.UnitValue = value;
					_highpassFrequency = TeltaNexEQGraph._bogusFreqSV.UnitValue;
				}
				ComputeCoefficients(true, false);
				InvalidateHelper();
			}
		}

		/// <summary>Whether the lowpass portion of this crossover is active.</summary>
		[Category("Filter"), DisplayName("Lowpass Active"), DefaultValue(true), PropertyOrder(130),
		Description("Lowpass filter active?")]
		public bool LowpassActive
		{
			get { return _lowpassActive; }
			set
			{
				if (ParentGraphInDesignMode)
					return;
				_lowpassActive = value;
				StateVariableItem svItem = GetPrimarySVItem((ushort)CrossoverIndex.LOWPASS_ENABLED);
                // Same propagation as HighpassActive, applied to the LOWPASS_ENABLED items. As
                // with that setter, no coefficients are rebuilt.
                if (svItem != null && svItem.SV != null && (svItem.SV is IHProActiveSV))
				{
					IHProActiveSV saSV = (IHProActiveSV)svItem.SV;
					_lowpassActive = value;
					saSV.Active = value;
					svItem.SV.FireChangeNotification(this, eSvChangeType.SV_CHANGE_VALUE_MIN_MAX);
					foreach (TELTANEX.VALRIBEX.Controls.StateVariableItem item in _StateVariableItems)
					{
						if (item.nubIdx == svItem.nubIdx && item != svItem && item.SV != null && (item.SV is IHProActiveSV))
						{
							IHProActiveSV saSVTemp = (IHProActiveSV)item.SV;
							saSVTemp.Active = value;
							item.SV.FireChangeNotification(this, eSvChangeType.SV_CHANGE_VALUE_MIN_MAX);
						}
					}
				}
				InvalidateHelper();
			}
		}

		/// <summary>The type of lowpass crossover filter.</summary>
		[Description("The type of lowpass filter for this crossover band."), Category("Filter"), TypeConverter(typeof(SlopeTypeConverter)),
			DisplayName("Lowpass Filter Type"), DefaultValue(FilterType.LowPassButterworth_24db), PropertyOrder(140)]
		public Enum LowpassSlopeType
		{
			get { return _lowpassSlopeType; }
			set
			{
				if (ParentGraphInDesignMode)
					return;
				// Mirrors HighpassSlopeType for the lowpass side; only the lowpass biquads are
				// rebuilt.
				_lowpassSlopeType = (FilterType)value;
                StateVariableItem svItem = GetPrimarySVItem((ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE);
				if (svItem != null && svItem.SV != null && (svItem.SV is IHProFilterTypeSV))
				{
					IHProFilterTypeSV ftSV = (IHProFilterTypeSV)svItem.SV;
					ftSV.Filter = (FilterType)value;
					_lowpassSlopeType = ftSV.Filter;
                    UpdateShadowSVs(svItem);
				}
				ComputeCoefficients(false, true);
				InvalidateHelper();
			}
		}
					  
		/// <summary>Frequency for the lowpass filter.</summary>
		[Category("Filter"), DisplayName("Lowpass Frequency"), DefaultValue(20200.0), PropertyOrder(150),
		Description("The frequency for the lowpass filter.")]
		public double LowpassFrequency
		{
			get { return _lowpassFrequency; }
			set
			{
				if (ParentGraphInDesignMode)
					return;
				// Mirrors HighpassFrequency. The value is written to the primary LOWPASS_FREQ item
				// or to _bogusFreqSV and read back, then only the lowpass biquads are rebuilt.
				_lowpassFrequency = value;
                StateVariableItem svItem = GetPrimarySVItem((ushort)CrossoverIndex.LOWPASS_FREQ);
				if (svItem != null && svItem.SV != null)
				{
					svItem.SV.UnitValue = value;
					_lowpassFrequency = svItem.SV.UnitValue;
                    UpdateShadowSVs(svItem);
				}
				else
				{
					TeltaNexEQGraph._bogusFreqSV.UnitValue = value;
					_lowpassFrequency = TeltaNexEQGraph._bogusFreqSV.UnitValue;
				}
				ComputeCoefficients(false, true);
				InvalidateHelper();
			}
		}

		/// <summary>the bandpass gain</summary>
		[Category("Filter"), DisplayName("Bandpass Gain"), DefaultValue(0), PropertyOrder(160),
		Description("The bandpass gain.")]
		public double BandpassGain
		{
			get { return _bandpassGain; }
			set
			{
				if (ParentGraphInDesignMode)
					return;
				// The gain follows the same write-and-read-back path, with the graph's
				// _bogusGainSV as the fallback when no gain item is attached.
				_bandpassGain = value;
                StateVariableItem svItem = GetPrimarySVItem((ushort)CrossoverIndex.BANDPASS_GAIN);
				if (svItem != null && svItem.SV != null)
				{
					svItem.SV.UnitValue = value;
					_bandpassGain = svItem.SV.UnitValue;
                    UpdateShadowSVs(svItem);
				}
				else
				{
					TeltaNexEQGraph._bogusGainSV.UnitValue = value;
					_bandpassGain = TeltaNexEQGraph._bogusGainSV.UnitValue;
				}
				// The accepted gain is also copied to the parent channel when there is one.
				if (_parentChannel != null)
					_parentChannel.BandpassGain = _bandpassGain;
				ComputeCoefficients(true, true);
				InvalidateHelper();
			}
		}

		/// <summary>
		/// The nub latched by the last PointOnNubs call made with latch set.
		/// </summary>
		[Browsable(false)]
		public SelectedNub CurrentNub { get { return _selectedNub; } }

		/// <summary>
		/// The nub under the mouse at the last PointOnNubs call, latched or not.
		/// </summary>
		[Browsable(false)]
		public SelectedNub OverNub { get { return _overNub; } }

		[Browsable(false)]
		public FilterGenus HighpassCurveGenus
		{
			get
			{
				// Looks up the highpass slope type's entry in FilterMath._filterSpecs by the
				// enum's integer value, building the table first if it is still null. The
				// FilterType values must line up with the table's indexes.
				if (FilterMath._filterSpecs == null)
					FilterMath.InitFilterSpecs();
				return FilterMath._filterSpecs[(int)_highpassSlopeType]._genus;
			}
		}

		[Browsable(false)]
		public FilterGenus LowpassCurveGenus
		{
			get
			{
				if (FilterMath._filterSpecs == null)
					FilterMath.InitFilterSpecs();
				return FilterMath._filterSpecs[(int)_lowpassSlopeType]._genus;
			}
		}

		[Browsable(false)]
		public string HighpassSlopeTypeLabelShort
		{
			get
			{
				// Same lookup as the genus getters, returning the short label that TypeLabel uses.
				if (FilterMath._filterSpecs == null)
					FilterMath.InitFilterSpecs();
				return FilterMath._filterSpecs[(int)_highpassSlopeType]._shortLabel;
			}
		}

		[Browsable(false)]
		public string LowpassSlopeTypeLabelShort
		{
			get
			{
				if (FilterMath._filterSpecs == null)
					FilterMath.InitFilterSpecs();
				return FilterMath._filterSpecs[(int)_lowpassSlopeType]._shortLabel;
			}
		}

		[Browsable(false)]
		public override System.Collections.ArrayList FactoryHiddenProperties
		{
			get
			{
				// Adds "Parameters" to the list the base returns, so the grouped sets are hidden
				// along with the base's own entries.
				ArrayList al = base.FactoryHiddenProperties;
				al.Add("Parameters");
				return al;
			}
		}

		public string TypeLabel
		{
			get
			{
				// Follows Mode: the highpass label only in HIGHPASS_FIR mode, and the lowpass
				// label otherwise, BANDPASS_FIR included.
				if (Mode == FilterType.HIGHPASS_FIR)
					return HighpassSlopeTypeLabelShort;
				return LowpassSlopeTypeLabelShort;
			}
		}

		public FilterType Mode
		{
			get
			{
				// Derived from the two active flags. Highpass alone gives HIGHPASS_FIR and lowpass
				// alone gives LOWPASS_FIR. Both on, or both off, gives BANDPASS_FIR.
				if (_highpassActive && !_lowpassActive)
					return FilterType.HIGHPASS_FIR;
				if (!_highpassActive && _lowpassActive)
					return FilterType.LOWPASS_FIR;
				return FilterType.BANDPASS_FIR;
			}
			set
			{
				// The setter writes the flags directly, so unlike HighpassActive and LowpassActive
				// it sends nothing to state variables and requests no redraw. Any value other than
				// the two one-sided modes turns both filters on.
				if (value == FilterType.HIGHPASS_FIR)
				{
					_highpassActive = true;
					_lowpassActive = false;
				}
				else if (value == FilterType.LOWPASS_FIR)
				{
					_highpassActive = false;
					_lowpassActive = true;
				}
				else
				{
					_highpassActive = true;
					_lowpassActive = true;
				}
			}
		}

		public FilterGenus CurveGenus
		{
			get
			{
				// Same choice as TypeLabel: highpass genus only in HIGHPASS_FIR mode, lowpass
				// genus otherwise.
				if (Mode == FilterType.HIGHPASS_FIR)
					return HighpassCurveGenus;
				return LowpassCurveGenus;
			}
		}

		public double Frequency
		{
			get
			{
				// Reads and writes the highpass frequency only in HIGHPASS_FIR mode and the
				// lowpass one otherwise. The setter goes through the full frequency setters, so
				// state variables and coefficients are updated.
				if (Mode == FilterType.HIGHPASS_FIR)
					return _highpassFrequency;
				return _lowpassFrequency;
			}
			set
			{
				if (Mode == FilterType.HIGHPASS_FIR)
					HighpassFrequency = value;
				else
					LowpassFrequency = value;
			}
		}

		public Enum Type
		{
			get
			{
				if (Mode == FilterType.HIGHPASS_FIR)
					return _highpassSlopeType;
				return _lowpassSlopeType;
			}
			set
			{
				// Unlike Frequency, this setter writes the slope field directly and only rebuilds
				// that side's biquads. It changes no state variable and requests no redraw.
				if (Mode == FilterType.HIGHPASS_FIR)
				{
					_highpassSlopeType = (FilterType)value;
					ComputeCoefficients(true, false);
				}
				else
				{
					_lowpassSlopeType = (FilterType)value;
					ComputeCoefficients(false, true);
				}
			}
		}

		public double Latency
		{
			// Reported as zero; the setter discards its value.
			get { return 0; }
			set { }
		}

        public ushort GetPrimarySVIndex(PrimarySVItemType type)
        {
            // Maps a primary item type to a crossover nub index. CrossoverFrequency maps to the
            // highpass frequency, and any type not matched by the first three tests falls through
            // to LOWPASS_SLOPE_TYPE.
            if (type == PrimarySVItemType.CrossoverFrequency)
                return (ushort)CrossoverIndex.HIGHPASS_FREQ;
            if (type == PrimarySVItemType.HighpassSlope)
                return (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE;
            if (type == PrimarySVItemType.LowpassFrequency)
                return (ushort)CrossoverIndex.LOWPASS_FREQ;
            return (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE;
        }

        /// <summary>
        /// Returns the SVI for the primary state variable at that particular nub.
        /// </summary>
        /// <param name="nubIdx">which sv to return</param>
        /// <returns></returns>
        public override TELTANEX.VALRIBEX.Controls.StateVariableItem GetPrimarySVItem(ushort nubIdx)
        {
            // Defers to the base lookup. The setters, ResetCurve and AssessControlAttachMode in
            // this class all find their primary item through this call or GetPrimarySV.
            return base.GetPrimarySVItem(nubIdx);
        }

        #region StateVariableItem[] Parameters
        /// <summary>Get/Set the parameters for this graph.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override GraphParamBase[] Parameters
        {
            get
            {
                // Returns null when there are no items. Otherwise the flat list is split into
                // Bandpass_Params sets in two passes. The first pass finds the NubID of the first
                // item whose ID is not NONE and counts the items that carry that marker ID, which
                // sizes the array. The second pass starts a new set at each marker item and files
                // the items that follow it into the current set by NubID.
                if (_StateVariableItems == null || _StateVariableItems.Count == 0)
                    return null;
                int i;
                // first count how many sets of crossover params.
                int numCrossoverParamSets = 0;
                CrossoverIndex lastCrossoverNubID = CrossoverIndex.NONE;
                // Example: items with IDs gain, highpass enabled, highpass freq, gain, lowpass
                // freq give marker gain and two sets, the second holding only gain and lowpass
                // frequency. The list is expected to begin with a marker item, because the items
                // before the first marker have no set to go into.
                for (i = 0; i < _StateVariableItems.Count; i++)
                {
                    TELTANEX.VALRIBEX.Controls.StateVariableItem svi = _StateVariableItems[i];
                    CrossoverIndex shouldBeCrossoverID = (CrossoverIndex)svi.NubID;
                    if (lastCrossoverNubID == CrossoverIndex.NONE)
                        lastCrossoverNubID = shouldBeCrossoverID;
                    if (shouldBeCrossoverID == lastCrossoverNubID && shouldBeCrossoverID != CrossoverIndex.NONE)
                        numCrossoverParamSets++;
                }
                Bandpass_Params[] ret = new Bandpass_Params[numCrossoverParamSets];
                int idx = 0;
                Bandpass_Params currentCrossoverParams = null;
                for (i = 0; i < _StateVariableItems.Count; i++)
                {
                    TELTANEX.VALRIBEX.Controls.StateVariableItem svi = _StateVariableItems[i];
                    CrossoverIndex crossoverNubID = (CrossoverIndex)svi.NubID;
                    if (lastCrossoverNubID == crossoverNubID)
                    {
                        currentCrossoverParams = new Bandpass_Params();
                        ret[idx] = currentCrossoverParams;
                        idx++;
                    }
                    // IDs outside the seven crossover values fall to the default case and are left
                    // out of every set.
                    switch (svi.NubID)
                    {
                        case (ushort)CrossoverIndex.HIGHPASS_ENABLED:
                            {
                                currentCrossoverParams._HighpassEnabledSVI = svi;
                                break;
                            }
                        case (ushort)CrossoverIndex.HIGHPASS_FREQ:
                            {
                                currentCrossoverParams._HighpassFrequencySVI = svi;
                                break;
                            }
                        case (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE:
                            {
                                currentCrossoverParams._HighpassSlopeTypeSVI = svi;
                                break;
                            }
                        case (ushort)CrossoverIndex.LOWPASS_ENABLED:
                            {
                                currentCrossoverParams._LowpassEnabledSVI = svi;
                                break;
                            }
                        case (ushort)CrossoverIndex.LOWPASS_FREQ:
                            {
                                currentCrossoverParams._LowpassFrequencySVI = svi;
                                break;
                            }
                        case (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE:
                            {
                                currentCrossoverParams._LowpassSlopeTypeSVI = svi;
                                break;
                            }
                        case (ushort)CrossoverIndex.BANDPASS_GAIN:
                            {
                                currentCrossoverParams._BandpassGainSVI = svi;
                                break;
                            }
                        default: break;
                    }
        }
                return ret;
            }
            set
            {
                // A null value clears the items. Otherwise the sets are flattened in two passes,
                // one counting to size the array and one filling it, and both skip a null item or
                // one whose ParamID is 65535.
                if (value == null)
                {
                    StateVariableItems = null;
                    return;
                }
                int count = 0;
                for (int i = 0; i < value.Length; i++)
                {
                    Bandpass_Params p = value[i] as Bandpass_Params;
                    if (p._BandpassGainSVI != null && p._BandpassGainSVI.ParamID != 65535)
                        count++;
                    if (p._HighpassEnabledSVI != null && p._HighpassEnabledSVI.ParamID != 65535)
                        count++;
                    if (p._HighpassSlopeTypeSVI != null && p._HighpassSlopeTypeSVI.ParamID != 65535)
                        count++;
                    if (p._HighpassFrequencySVI != null && p._HighpassFrequencySVI.ParamID != 65535)
                        count++;
                    if (p._LowpassEnabledSVI != null && p._LowpassEnabledSVI.ParamID != 65535)
                        count++;
                    if (p._LowpassSlopeTypeSVI != null && p._LowpassSlopeTypeSVI.ParamID != 65535)
                        count++;
                    if (p._LowpassFrequencySVI != null && p._LowpassFrequencySVI.ParamID != 65535)
                        count++;
                }
                TELTANEX.VALRIBEX.Controls.StateVariableItem[] items = new TELTANEX.VALRIBEX.Controls.StateVariableItem[count];
                count = 0;
                for (int i = 0; i < value.Length; i++)
                {
                    Bandpass_Params p = value[i] as Bandpass_Params;
                    // Within each set the order is gain, highpass enabled, slope and frequency,
                    // then lowpass enabled, slope and frequency. A set that has a gain item
                    // therefore leads its group with it, and gain becomes the marker that the
                    // getter splits on.
                    if (p._BandpassGainSVI != null && p._BandpassGainSVI.ParamID != 65535)
                        items[count++] = p._BandpassGainSVI;
                    if (p._HighpassEnabledSVI != null && p._HighpassEnabledSVI.ParamID != 65535)
                        items[count++] = p._HighpassEnabledSVI;
                    if (p._HighpassSlopeTypeSVI != null && p._HighpassSlopeTypeSVI.ParamID != 65535)
                        items[count++] = p._HighpassSlopeTypeSVI;
                    if (p._HighpassFrequencySVI != null && p._HighpassFrequencySVI.ParamID != 65535)
                        items[count++] = p._HighpassFrequencySVI;
                    if (p._LowpassEnabledSVI != null && p._LowpassEnabledSVI.ParamID != 65535)
                        items[count++] = p._LowpassEnabledSVI;
                    if (p._LowpassSlopeTypeSVI != null && p._LowpassSlopeTypeSVI.ParamID != 65535)
                        items[count++] = p._LowpassSlopeTypeSVI;
                    if (p._LowpassFrequencySVI != null && p._LowpassFrequencySVI.ParamID != 65535)
                        items[count++] = p._LowpassFrequencySVI;
                }
                // Each kept item is initialized before the array is assigned. The assignment goes
                // through the StateVariableItems override, which also has the parent graph
                // reassess its attach mode.
                for (int i = 0; i < count; i++)
                    InitStateVariableItem(items[i]);
                StateVariableItems = items;
            }
        }
        #endregion

        #region StateVariableItem[]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public override TELTANEX.VALRIBEX.Controls.StateVariableItem[] StateVariableItems
        {
            get { return base.StateVariableItems; }
            set
            {
                // After the array is stored in the base, the parent graph, if any, reassesses its
                // attach mode for the new item list.
                base.StateVariableItems = value;
                if (_parentGraph != null)
                    _parentGraph.AssessControlAttachMode();
            }
        }
        #endregion
        #endregion

        #region Public Methods
        public override void Attached()
		{
			// Skipped entirely while _inInitialization is set. Each crossover item's stateCache is
			// reset to its -1 sentinel, so the next StateVariableValueChanged counts any reported
			// state as a change unless that state is itself -1. Null items and IDs outside the
			// seven values are not touched.
			if (_inInitialization)
				return;
			foreach (StateVariableItem item in _StateVariableItems)
			{
				if (item == null)
					continue;
				switch (item.nubIdx)
				{
                case (ushort)CrossoverIndex.BANDPASS_GAIN:
                    item.stateCache = _bandpassGainStateCacheUnused;
                        break;
                case (ushort)CrossoverIndex.HIGHPASS_ENABLED:
					item.stateCache = _hipassEnabledStateCacheUnused;
					break;
                    case (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE:
                    item.stateCache = _hipassSlopeStateCacheUnused;
						break;
                case (ushort)CrossoverIndex.HIGHPASS_FREQ:
					item.stateCache = _hipassFreqStateCacheUnused;
					break;
                case (ushort)CrossoverIndex.LOWPASS_ENABLED:
					item.stateCache = _lowpassEnabledStateCacheUnused;
					break;
                case (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE:
					item.stateCache = _lowpassSlopeStateCacheUnused;
					break;
                case (ushort)CrossoverIndex.LOWPASS_FREQ:
					item.stateCache = _lowpassFreqStateCacheUnused;
					break;
				}
			}
			base.Attached();
			// After the base runs, both biquad arrays are rebuilt from the current fields and a
			// redraw is requested.
			ComputeCoefficients(true, true);
			InvalidateHelper();
		}

		public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
		{
            // Handles a change to one state variable, identified by object and svID, that may back
            // several items of this curve. The first pass picks, for each nub ID, the first item
            // in list order as the primary. Only a primary may update the curve's fields, while
            // other matching items only refresh their stateCache.
            TELTANEX.VALRIBEX.Controls.StateVariableItem frequencySVItem = null;
            TELTANEX.VALRIBEX.Controls.StateVariableItem bandpassGainSVItem = null;
            TELTANEX.VALRIBEX.Controls.StateVariableItem highpassActiveSVItem = null;
            TELTANEX.VALRIBEX.Controls.StateVariableItem highpassFrequencySVItem = null;
            TELTANEX.VALRIBEX.Controls.StateVariableItem highpassSlopeSVItem = null;
            TELTANEX.VALRIBEX.Controls.StateVariableItem lowpassActiveSVItem = null;
            TELTANEX.VALRIBEX.Controls.StateVariableItem lowpassSlopeSVItem = null;
            // A later item with an ID already picked hits continue and is skipped, so the earliest
            // item wins. The lowpass frequency's pick is kept in frequencySVItem.
            foreach (TELTANEX.VALRIBEX.Controls.StateVariableItem item in _StateVariableItems)
            {
                if (item != null)
                {
                    ushort itemNubID = item.NubID;
                    switch (itemNubID)
                    {
                        case (ushort)CrossoverIndex.BANDPASS_GAIN:
                            {
                                if (bandpassGainSVItem != null)
                                    continue;
                                bandpassGainSVItem = item;
                                break;
                            }
                        case (ushort)CrossoverIndex.HIGHPASS_ENABLED:
                            {
                                if (highpassActiveSVItem != null)
                                    continue;
                                highpassActiveSVItem = item;
                                break;
                            }
                        case (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE:
                            {
                                if (highpassSlopeSVItem != null)
                                    continue;
                                highpassSlopeSVItem = item;
                                break;
                            }
                        case (ushort)CrossoverIndex.HIGHPASS_FREQ:
                            {
                                if (highpassFrequencySVItem != null)
                                    continue;
                                highpassFrequencySVItem = item;
                                break;
                            }
                        case (ushort)CrossoverIndex.LOWPASS_ENABLED:
                            {
                                if (lowpassActiveSVItem != null)
                                    continue;
                                lowpassActiveSVItem = item;
                                break;
                            }
                        case (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE:
                            {
                                if (lowpassSlopeSVItem != null)
                                    continue;
                                lowpassSlopeSVItem = item;
                                break;
                            }
                        case (ushort)CrossoverIndex.LOWPASS_FREQ:
                            {
                                if (frequencySVItem != null)
                                    continue;
                                frequencySVItem = item;
                                break;
                            }
                        default: break;
                    }
                }
            }
			bool didStateVariableChange = false;
			bool recomputeHighpassCoeffs = false;
			bool recomputeLowpassCoeffs = false;
			// state is the value compared with stateCache: UnitPosition as a float for the gain
			// and frequencies, 1 or 0 for the enabled flags, and the FilterType's integer value
			// for the slopes.
			float state;
			foreach (StateVariableItem item in _StateVariableItems)
			{
				if (item != null)
				{
					// Only items bound to the changed object and svID are examined, and this
					// switch keys on nubIdx.
					if (item.OBJ == obj && item.svID == svid && item.SV != null)
					{
						switch (item.nubIdx)
						{
						// A primary gain change also goes to the parent channel and marks both
						// sides for rebuilding.
						case (ushort)CrossoverIndex.BANDPASS_GAIN:
							{
								state = (float)(item.SV.UnitPosition);
								if (item.stateCache != state)
								{
									item.stateCache = state;
									didStateVariableChange = true;
									if (item == bandpassGainSVItem)
									{
										_bandpassGain = item.SV.UnitValue;
										if (_parentChannel != null)
											_parentChannel.BandpassGain = _bandpassGain;
										recomputeHighpassCoeffs = true;
										recomputeLowpassCoeffs = true;
									}
								}
							}
							break;

						// Enabled changes only set the flag and mark nothing for rebuilding,
						// because ComputeGain reads the flag when it evaluates. A state variable
						// that does not support Active is ignored.
						case (ushort)CrossoverIndex.HIGHPASS_ENABLED:
							{
								if (item.SV is IHProActiveSV)
								{
									IHProActiveSV svActive = (IHProActiveSV)item.SV;
									bool isActive = svActive.Active;
									state = isActive ? 1f : 0f;
									if (item.stateCache != state)
									{
										item.stateCache = state;
										didStateVariableChange = true;
										if (item == highpassActiveSVItem)
										{
											_highpassActive = isActive;
										}
									}
                                }
                            }
							break;
						
						case (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE:
							{
								if (item.SV is IHProFilterTypeSV)
								{
									IHProFilterTypeSV svfilt = (IHProFilterTypeSV)item.SV;
									FilterType filterType = svfilt.Filter;
									state = (int)filterType;
									if (item.stateCache != state)
									{
										item.stateCache = state;
										didStateVariableChange = true;
										if (item == highpassSlopeSVItem)
										{
											_highpassSlopeType = filterType;
											recomputeHighpassCoeffs = true;
										}
									}
								}
							}
							break;

						// Change detection compares UnitPosition, while the field takes UnitValue.
						case (ushort)CrossoverIndex.HIGHPASS_FREQ:
							{
								state = (float)(item.SV.UnitPosition);
								if (item.stateCache != state)
								{
									item.stateCache = state;
									didStateVariableChange = true;
									if (item == highpassFrequencySVItem)
									{
										_highpassFrequency = item.SV.UnitValue;
										recomputeHighpassCoeffs = true;
									}
								}
							}
							break;

						case (ushort)CrossoverIndex.LOWPASS_ENABLED:
							{
								if (item.SV is IHProActiveSV)
								{
									IHProActiveSV svActive = (IHProActiveSV)item.SV;
									bool isActive = svActive.Active;
									state = isActive ? 1f : 0f;
									if (item.stateCache != state)
									{
										item.stateCache = state;
										didStateVariableChange = true;
										if (item == lowpassActiveSVItem)
										{
											_lowpassActive = isActive;
										}
									}
                                }
                            }
							break;
						
						case (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE:
							{
								if (item.SV is IHProFilterTypeSV)
								{
									IHProFilterTypeSV svfilt = (IHProFilterTypeSV)item.SV;
									FilterType filterType = svfilt.Filter;
									state = (int)filterType;
									if (item.stateCache != state)
									{
										item.stateCache = state;
										didStateVariableChange = true;
										if (item == lowpassSlopeSVItem)
										{
											_lowpassSlopeType = filterType;
											recomputeLowpassCoeffs = true;
										}
									}
								}
							}
							break;

						case (ushort)CrossoverIndex.LOWPASS_FREQ:
							{
								state = (float)(item.SV.UnitPosition);
								if (item.stateCache != state)
								{
									item.stateCache = state;
									didStateVariableChange = true;
									if (item == frequencySVItem)
									{
										_lowpassFrequency = item.SV.UnitValue;
										recomputeLowpassCoeffs = true;
									}
								}
							}
							break;
						}
					}
				}
			}
            // Called every time; with both flags false it computes nothing. A redraw follows only
            // if some cache actually changed, so a repeated value causes no repaint.
            ComputeCoefficients(recomputeHighpassCoeffs, recomputeLowpassCoeffs);
			if (didStateVariableChange)
				InvalidateHelper();
		}

        private void FormatAlertAttachMessage(string which, string what)
        {
            // Appends one sentence to the shared TeltaNexSVControl.s_alertBuilder, starting a new
            // line when the builder already has text. The curve is named by its label or its
            // 1-based index, and the channel by its label or its 1-based number. Example: with no
            // labels, curve index 2 and channel number 0, the arguments "lowpass frequency" and
            // "unattached" append "Crossover lowpass frequency param on curve 3 on filter 1 is
            // unattached."
            if (!(TeltaNexSVControl.s_alertBuilder.Length <= 0)) { TeltaNexSVControl.s_alertBuilder.AppendLine(); }
            TeltaNexSVControl.s_alertBuilder.Append("Crossover ");
            TeltaNexSVControl.s_alertBuilder.Append(which);
            TeltaNexSVControl.s_alertBuilder.Append(" param on curve ");
            if (_curveLabel != null)
                TeltaNexSVControl.s_alertBuilder.Append(_curveLabel.ToString());
            else
                TeltaNexSVControl.s_alertBuilder.Append((_curveIndex + 1).ToString());
            if (ParentChannel != null)
            {
                TeltaNexSVControl.s_alertBuilder.Append(" on filter ");
                if (ParentChannel.ChannelLabel != null)
                    TeltaNexSVControl.s_alertBuilder.Append(ParentChannel.ChannelLabel);
                else
                    TeltaNexSVControl.s_alertBuilder.Append(ParentChannel.ChannelNumber + 1);
            }
            TeltaNexSVControl.s_alertBuilder.Append(" is ");
            TeltaNexSVControl.s_alertBuilder.Append(what);
            TeltaNexSVControl.s_alertBuilder.Append(".");
        }

        public override void AssessControlAttachMode()
        {
            // Starts from Attached and can only downgrade. In dev-studio mode only a null or empty
            // item list matters, giving Unattached, and no alerts are written.
            _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Attached;
            if (InDevStudioMode)
            {
                if (_StateVariableItems == null || _StateVariableItems.Count == 0)
                {
                    _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Unattached;
                }
                return;
            }
            // Outside dev-studio mode, a missing primary item for the bandpass gain, highpass
            // frequency or lowpass frequency gives Unattached and one alert each. The enabled and
            // slope items are not required here.
            if (GetPrimarySVItem((ushort)CrossoverIndex.BANDPASS_GAIN) == null)
            {
                FormatAlertAttachMessage("bandpass gain", "unattached");
                _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Unattached;
            }
            if (GetPrimarySVItem((ushort)CrossoverIndex.HIGHPASS_FREQ) == null)
            {
                FormatAlertAttachMessage("highpass frequency", "unattached");
                _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Unattached;
            }
            if (GetPrimarySVItem((ushort)CrossoverIndex.LOWPASS_FREQ) == null)
            {
                FormatAlertAttachMessage("lowpass frequency", "unattached");
                _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Unattached;
            }
            // Any item without a state variable then sets Detached and adds a "no longer valid"
            // alert for its nub. This loop runs last, so Detached wins over Unattached when both
            // apply.
            foreach (StateVariableItem item in _StateVariableItems)
            {
                if (item.SV == null)
                {
                    _controlAttachMode = TELTANEX.VALRIBEX.Controls.ControlAttachMode.Detached;
                    switch (item.nubIdx)
                    {
                        case (ushort)CrossoverIndex.BANDPASS_GAIN:
                            FormatAlertAttachMessage("bandpass gain", "no longer valid");
                            break;

                        case (ushort)CrossoverIndex.HIGHPASS_ENABLED:
                            FormatAlertAttachMessage("highpass enabled", "no longer valid");
                            break;

                        case (ushort)CrossoverIndex.LOWPASS_ENABLED:
                            FormatAlertAttachMessage("lowpass enabled", "no longer valid");
                            break;

                        case (ushort)CrossoverIndex.HIGHPASS_FREQ:
                            FormatAlertAttachMessage("highpass frequency", "no longer valid");
                            break;

                        case (ushort)CrossoverIndex.LOWPASS_FREQ:
                            FormatAlertAttachMessage("lowpass frequency", "no longer valid");
                            break;

                        case (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE:
                            FormatAlertAttachMessage("highpass slope type", "no longer valid");
                            break;

                        case (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE:
                            FormatAlertAttachMessage("lowpass slope type", "no longer valid");
                            break;
                        default: break;
                    }
                }
            }
        }

		public override void ResetCurve()
		{
			// Turns both filters off and restores the defaults through the property setters, so
			// each reset value is pushed to its primary state variable and the matching
			// coefficients are rebuilt.
			HighpassActive = false;
            // The frequency default comes from the state variable's DefaultValue converted to a
            // unit value, or 19.7 when there is no primary highpass frequency state variable.
            StateVariable sv = GetPrimarySV((ushort)CrossoverIndex.HIGHPASS_FREQ);
			if (sv != null)
				HighpassFrequency = sv.ValueToUnitValue(sv.DefaultValue);
			else
				HighpassFrequency = 19.7;
            // For the slope, the state variable itself is reset to its default and the resulting
            // Filter is fed back through HighpassSlopeType. With no filter-type state variable,
            // the slope is left as it is.
            sv = GetPrimarySV((ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE);
			if (sv != null && sv is IHProFilterTypeSV)
			{
				sv.Value = sv.DefaultValue;
				IHProFilterTypeSV filter = (IHProFilterTypeSV)sv;
				HighpassSlopeType = filter.Filter;
			}
			LowpassActive = false;
            sv = GetPrimarySV((ushort)CrossoverIndex.LOWPASS_FREQ);
			if (sv != null)
				LowpassFrequency = sv.ValueToUnitValue(sv.DefaultValue);
			else
				LowpassFrequency = 20200;
            sv = GetPrimarySV((ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE);
			if (sv != null && sv is IHProFilterTypeSV)
			{
				sv.Value = sv.DefaultValue;
				IHProFilterTypeSV filter = (IHProFilterTypeSV)sv;
				LowpassSlopeType = filter.Filter;
			}
            // The gain uses the state variable's converted default, or 0 dB without one.
            sv = GetPrimarySV((ushort)CrossoverIndex.BANDPASS_GAIN);
			if (sv != null)
				BandpassGain = sv.ValueToUnitValue(sv.DefaultValue);
			else
				BandpassGain = 0;
			// A selected curve asks the parent graph to clear the selection for its band and
			// channel before dropping its own selected flag.
			if (IsSelected && _parentGraph != null)
				_parentGraph.SetSelectedCurve(BandNumber, ChannelNumber, null);
			IsSelected = false;
		}

		/// <summary>The graph can ask if all of the sv for this curve cannot support a match.</summary>
		[Browsable(false)]
		public override bool MixedState
		{
			get
			{
				// Returns true when items sharing a nub ID hold different cached states; no items
				// means not mixed.
				if (_StateVariableItems == null || _StateVariableItems.Count == 0)
					return false;
				// For each ID, the first item whose stateCache is not the -1 sentinel sets the
				// reference, and a later item that differs from the reference returns true.
				// Example: gain items cached 0.5, -1, 0.5 give true, because the -1 item is
				// compared with 0.5. Cached -1, 0.5, 0.5 give false, because the leading -1
				// matches a reference that is still -1.
				float gainState = -1, highpassEnabledState = -1, highpassSlopeState = -1,
                highpassFreqState = -1, lowpassEnabledState = -1, lowpassSlopeState = -1, lowpassFreqState = -1;
				foreach (StateVariableItem item in _StateVariableItems)
				{
					if (item != null)
					{
						switch (item.NubID)
                        {
                            case (ushort)CrossoverIndex.BANDPASS_GAIN:
                                {
                                    if (item.stateCache != _bandpassGainStateCacheUnused && gainState == -1)
										gainState = item.stateCache;
									else if (item.stateCache != gainState)
										return true;
									break;
								}
                            case (ushort)CrossoverIndex.HIGHPASS_ENABLED:
                                {
                                    if (item.stateCache != _hipassEnabledStateCacheUnused && highpassEnabledState == -1)
										highpassEnabledState = item.stateCache;
									else if (item.stateCache != highpassEnabledState)
										return true;
									break;
								}
                            case (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE:
                                {
                                    if (item.stateCache != _hipassSlopeStateCacheUnused && highpassSlopeState == -1)
										highpassSlopeState = item.stateCache;
									else if (item.stateCache != highpassSlopeState)
										return true;
									break;
								}
                            case (ushort)CrossoverIndex.HIGHPASS_FREQ:
                                {
                                    if (item.stateCache != _hipassFreqStateCacheUnused && highpassFreqState == -1)
										highpassFreqState = item.stateCache;
									else if (item.stateCache != highpassFreqState)
										return true;
									break;
								}
                            case (ushort)CrossoverIndex.LOWPASS_ENABLED:
                                {
                                    if (item.stateCache != _lowpassEnabledStateCacheUnused && lowpassEnabledState == -1)
										lowpassEnabledState = item.stateCache;
									else if (item.stateCache != lowpassEnabledState)
										return true;
									break;
								}
                            case (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE:
                                {
                                    if (item.stateCache != _lowpassSlopeStateCacheUnused && lowpassSlopeState == -1)
										lowpassSlopeState = item.stateCache;
									else if (item.stateCache != lowpassSlopeState)
										return true;
									break;
								}
                            case (ushort)CrossoverIndex.LOWPASS_FREQ:
                                {
                                    if (item.stateCache != _lowpassFreqStateCacheUnused && lowpassFreqState == -1)
										lowpassFreqState = item.stateCache;
									else if (item.stateCache != lowpassFreqState)
										return true;
									break;
								}
						}
					}
				}
				return false;
			}
		}
		#endregion

		#region Private Methods
		private void PrintCoeffs(BiquadCoeff[] coeffs)
		{
			foreach (BiquadCoeff coeff in coeffs)
			{
			}
		}

		#region Exposed methodology for host to call if it wants
		public void ComputeCoefficients(bool doHighpass, bool doLowpass)
		{
			// Does nothing while _inInitialization is set, so the arrays keep their previous
			// value, possibly null, until a later call such as the one in Attached.
			if (_inInitialization)
				return;
			// Rebuilds only the requested sides from the current frequency and slope fields,
			// passing the same fixed first and third arguments for both.
			if (doHighpass)
				_highpassBiquadCoeffs = FilterMath.ComputeCoefficients(0, _highpassFrequency, 4.0, _highpassSlopeType);
			if (doLowpass)
				_lowpassBiquadCoeffs = FilterMath.ComputeCoefficients(0, _lowpassFrequency, 4.0, _lowpassSlopeType);
		}
		#endregion

		/// <summary>
		/// Compute the response of a cascade of biquads (i.e., the combined response)
		/// of all bandpass filters
		/// </summary>
		/// <param name="frequency">the frequency to compute respose to</param>
		/// <returns>response of the cascade</returns>
		public override double ComputeGain(double frequency)
		{
			// Returns a linear magnitude. It starts at 1, multiplies in each active side's biquad
			// magnitudes, then applies the bandpass gain as 10^(dB/20). A side that is inactive or
			// not yet computed contributes a factor of 1. Example: both sides off with 6 dB gain
			// gives 10^0.3, about 1.995.
			double cascadedResponse = 1;
			ComputeHighpassGain(frequency, ref cascadedResponse);
			ComputeLowpassGain(frequency, ref cascadedResponse);
			double res = Math.Pow(10, _bandpassGain / 20);
			cascadedResponse *= res;
			return cascadedResponse;
		}

		private void ComputeHighpassGain(double frequency, ref double cascadedResponse)
		{
			// Evaluates each section as H(s) = (A s² + B ωc s + C ωc²) / (D s² + E ωc s + F ωc²)
			// at s = jω, with ω from FilterMath.ComputeOmega. The real parts are C ωc² − A ω² and
			// F ωc² − D ω², the imaginary parts are B ωc ω and E ωc ω, and the section's magnitude
			// is the ratio of the two moduli.
			double OmegaF = FilterMath.ComputeOmega(frequency);
			if (_highpassActive && _highpassBiquadCoeffs != null)
			{
				foreach (BiquadCoeff coeff in _highpassBiquadCoeffs)
				{
					// Example: a section with A = B = 0, C = D = F = 1 and E = √2, evaluated at ω
					// = ωc, gives numerator ωc² and denominator √2 ωc². Its magnitude is therefore
					// about 0.707, roughly −3 dB.
					double num1 = coeff.C * coeff.OmegaC * coeff.OmegaC - coeff.A * OmegaF * OmegaF;
					double num2 = coeff.B * coeff.OmegaC * OmegaF;
					double den1 = coeff.F * coeff.OmegaC * coeff.OmegaC - coeff.D * OmegaF * OmegaF;
					double den2 = coeff.E * coeff.OmegaC * OmegaF;
					double response = Math.Sqrt(num1 * num1 + num2 * num2) / Math.Sqrt(den1 * den1 + den2 * den2);
					cascadedResponse = cascadedResponse * response;
				}
			}
		}
		private void ComputeLowpassGain(double frequency, ref double cascadedResponse)
		{
			// Same per-section magnitude as ComputeHighpassGain, applied to the lowpass sections
			// and gated by _lowpassActive.
			double OmegaF = FilterMath.ComputeOmega(frequency);
			if (_lowpassActive && _lowpassBiquadCoeffs != null)
			{
				foreach (BiquadCoeff coeff in _lowpassBiquadCoeffs)
				{
					double num1 = coeff.C * coeff.OmegaC * coeff.OmegaC - coeff.A * OmegaF * OmegaF;
					double num2 = coeff.B * coeff.OmegaC * OmegaF;
					double den1 = coeff.F * coeff.OmegaC * coeff.OmegaC - coeff.D * OmegaF * OmegaF;
					double den2 = coeff.E * coeff.OmegaC * OmegaF;
					double response = Math.Sqrt(num1 * num1 + num2 * num2) / Math.Sqrt(den1 * den1 + den2 * den2);
					cascadedResponse = cascadedResponse * response;
				}
			}
		}
		/// <summary>
		/// Applies a lateral test (b/c there is a gap in the middle of the crossover filter
		/// if you only look at vertical dimension.
		/// </summary>
		/// <param name="xx">x coordinate in the window</param>
		/// <param name="yy">y coordinate in the window</param>
		/// <returns>true if on crossover</returns>
		public override bool PointOnCurve(int xx, int yy)
		{
			// Returns false in designer mode; otherwise a parent graph must be present.
			if (ParentGraphInDesignMode)
				return false;
			// Converts x to a frequency, evaluates the curve there, and accepts the point only if
			// yy lies strictly between the curve's y and the y of the graph's minimum gain. That
			// span is the region Draw fills, so a click anywhere inside the band hits.
			double freq = _parentGraph.ConvertXToFreq((int)xx);
			double gain = ComputeGainDB(freq);
			float y = (float)_parentGraph.ConvertGainToY(gain);
			float minGainY = (float)_parentGraph.ConvertGainToY(_parentGraph.MinGain);
			return (yy > y && yy < minGainY);
		}

		/// <summary>Determine if the point is on the special nubs.</summary>
		/// <param name="X">X.</param>
		/// <param name="Y">Y.</param>
		/// <param name="latch">Set state?</param>
		/// <returns>True if point is on nub.</returns>
		public override bool PointOnNubs(int X, int Y, bool latch)
		{
			// No hit when the graph's settings hide the nubs.
			if (!ShouldDrawNubs())
				return false;
			// Hits use the larger NubDiameterEx radius whether or not the curve is selected, and
			// need a squared distance strictly under the squared radius. With diameter 10, a point
			// 3 across and 4 down is at 25, which is not under 25, so it misses.
			float nubDiameter = _parentGraph.NubDiameterEx;
			float rad = nubDiameter / 2;
			float rad2 = rad * rad;
			float x = _parentGraph.ConvertFreqToX(_highpassFrequency);
			float y = _parentGraph.ConvertGainToY(ComputeGainDB(_highpassFrequency));
			float x1 = _parentGraph.ConvertFreqToX(_lowpassFrequency);
			float y1 = _parentGraph.ConvertGainToY(ComputeGainDB(_lowpassFrequency));
			// The gain nub sits halfway between the two frequency nubs in screen x, not in
			// frequency, and at the bandpass gain in y. It is tested first, so it wins where nubs
			// overlap, followed by the highpass nub, then the lowpass nub.
			float x2 = (x + x1) / 2;
			_parentGraph.ConvertXToFreq(x2);
			float y2 = _parentGraph.ConvertGainToY(_bandpassGain);
			float dX = x2 - X;
			float dY = y2 - Y;
			if ((dX * dX + dY * dY) < rad2)
			{
				if (latch)
					_selectedNub = SelectedNub.BANDPASS_GAIN_NUB;
				_overNub = SelectedNub.BANDPASS_GAIN_NUB;
				return true;
			}
			dX = x - X;
			dY = y - Y;
			if ((dX * dX + dY * dY) < rad2)
			{
				if (latch)
					_selectedNub = SelectedNub.HIGHPASS_FREQ_NUB;
				_overNub = SelectedNub.HIGHPASS_FREQ_NUB;
				return true;
			}
			dX = x1 - X;
			dY = y1 - Y;
			if ((dX * dX + dY * dY) < rad2)
			{
				if (latch)
					_selectedNub = SelectedNub.LOWPASS_FREQ_NUB;
				_overNub = SelectedNub.LOWPASS_FREQ_NUB;
				return true;
			}
			// A miss clears the latch only when latching, but it clears the hover nub on every
			// call.
			if (latch)
				_selectedNub = SelectedNub.NONE;
			_overNub = SelectedNub.NONE;
			return false;
		}

		/// <summary>Drags is activated from Graph after a nub is latched.</summary>
		/// <param name="X">x coord to drag to.</param>
		/// <param name="Y">y coord to drag to.</param>
		public override void Drag(int X, int Y)
		{
			// Does nothing without a parent graph or when the curve is not writeable.
			if (_parentGraph == null)
				return;
			if (!IsWriteable)
				return;
			// The latched nub picks the property, and the new value goes through that property's
			// setter, so state variables and coefficients update as with a property edit. The gain
			// nub follows y, and the frequency nubs follow x.
			if (_selectedNub == SelectedNub.BANDPASS_GAIN_NUB)
			{
				BandpassGain = _parentGraph.ConvertYToGain(Y);
				if (ParentGraphInDesignMode)
					RefreshPropertyGrid("BandpassGain");
			}
			else if (_selectedNub == SelectedNub.HIGHPASS_FREQ_NUB)
			{
				HighpassFrequency = _parentGraph.ConvertXToFreq(X);
				if (ParentGraphInDesignMode)
					RefreshPropertyGrid("HighpassFrequency");
			}
			else if (_selectedNub == SelectedNub.LOWPASS_FREQ_NUB)
			{
				LowpassFrequency = _parentGraph.ConvertXToFreq(X);
				if (ParentGraphInDesignMode)
					RefreshPropertyGrid("LowpassFrequency");
			}
		}

		/// <summary>Draw the curve. To be called only from the graph.</summary>
		/// <param name="graphGr">the graph back graphics.</param>
		public override void Draw(Graphics graphGr)
		{
			// The buffer holds Width + 3 points: at a 1-pixel step there are Width + 1 curve
			// samples plus two closing corners. It is reallocated only when that size no longer
			// matches.
			if (_points == null || _points.Length != Width + 3)
				_points = new PointF[Width + 3];
			Pen pen = new Pen(_color, 1.0f);
			// Nothing is filled until both coefficient arrays exist, even when one side is
			// inactive.
			if (_highpassBiquadCoeffs != null && _lowpassBiquadCoeffs != null)
			{
				float y0 = _parentGraph.ConvertGainToY(_parentGraph.MinGain);
				int sampleRateLocal = _parentGraph.SampleRate;
				int maxgain = (int)_parentGraph.MaxGain;
				int i = 0;
				float x = 0;
				int xoff = Location.X;
				int yoff = Location.Y;
				// Samples every sampleRateLocal pixels from x = 0 and clamps the last step to
				// exactly Width, so the right edge is sampled. Example: Width 10 with a step of 4
				// samples x = 0, 4, 8 and 10, giving four points.
				while (true)
				{
					double frequency = _parentGraph.ConvertXToFreq(x);
					double gain = ComputeGainDB(frequency);
					float y = (float)_parentGraph.ConvertGainToY(gain);
					_points[i].X = x + xoff;
					_points[i].Y = y + yoff;
					i++;
					if (x == Width)
						break;
					if (x + sampleRateLocal >= Width)
						x = Width;
					else
						x += sampleRateLocal;
				}
				// The polygon is closed along the minimum-gain line, bottom right then bottom
				// left, so the area between the curve and that line is filled. points2 copies only
				// the i + 2 entries in use.
				_points[i].X = Width + xoff;
				_points[i].Y = y0 + yoff;
				_points[i + 1].X = xoff;
				_points[i + 1].Y = y0 + yoff;
                Color color = AdjustColorReguardless(_color, ColorMatrix);
				SolidBrush br = new SolidBrush(color);
				PointF[] points2 = new PointF[i + 2];
				for (int j = 0; j < i + 2; j++)
					points2[j] = _points[j];
				graphGr.FillPolygon(br, points2);
				br.Dispose();
			}
		}

		#region Graphical Methods
		/// <summary>
		/// Whether graph should draw custom crossover nubs based on user preferences as well as hit states.
		/// </summary>
		protected bool ShouldDrawNubs()
		{
			// False without a parent graph. Otherwise it follows NubDrawBpWhen: NEVER hides,
			// SELECTED needs the curve selected, ACTIVE needs Active, and ALWAYS shows. Any other
			// value keeps the default of true.
			if (_parentGraph == null)
				return false;
			bool shouldDraw = true;
			switch (_parentGraph.NubDrawBpWhen)
			{
				case NubDrawWhen.NEVER:
					shouldDraw = false;
					break;
				case NubDrawWhen.SELECTED:
					shouldDraw = IsSelected;
					break;
				case NubDrawWhen.ACTIVE:
					shouldDraw = Active;
					break;
				case NubDrawWhen.ALWAYS:
					shouldDraw = true;
					break;
			}
			return shouldDraw;
		}
        /// <summary>
        /// Draw the "knobs" for each of the crossover params.
        /// </summary>
        /// <param name="graphGr">the graphics surface.</param>
        public override void DrawNubs(Graphics graphGr)
        {
            // Nub positions match PointOnNubs, shifted by the graph margins. Each shape is drawn
            // twice: first with a 2.5-wide pen in the background color at alpha 190 as a halo,
            // then with a 1-pixel pen in the curve's adjusted color on top. Selected curves use
            // NubDiameterEx and others NubDiameter.
            if (!ShouldDrawNubs())
                return;
            float dX = _parentGraph != null ? _parentGraph.MarginWidth : 0;
            float dY = _parentGraph != null ? _parentGraph.MarginHeight : 0;
            Color knobColor = AdjustColor(_color, ColorMatrix);
            Pen p = new Pen(knobColor, 1);
            Color backColor = _parentGraph.BackColor;
            Color sawThrough = Color.FromArgb(190, backColor.R, backColor.G, backColor.B);
            Pen sawThroughPen = new Pen(sawThrough, 2.5f);
            float nubDiameter;
            if (IsSelected)
                nubDiameter = _parentGraph.NubDiameterEx;
            else
                nubDiameter = _parentGraph.NubDiameter;
            float rad = nubDiameter / 2;
            float x = _parentGraph.ConvertFreqToX(_highpassFrequency);
            float y = _parentGraph.ConvertGainToY(ComputeGainDB(_highpassFrequency));
            float x1 = _parentGraph.ConvertFreqToX(_lowpassFrequency);
            float y1 = _parentGraph.ConvertGainToY(ComputeGainDB(_lowpassFrequency));
            float x2 = (x + x1) / 2;
            _parentGraph.ConvertXToFreq(x2);
            float y2 = _parentGraph.ConvertGainToY(_bandpassGain);

            // PRIMARY is the gain nub at (x2, y2), drawn in NubDrawStyleBpPrimary; its POINTER
            // shape is a triangle with its apex at the top.
            if (_parentGraph.NubDrawBpWhich == NubDrawWhich.ALL || _parentGraph.NubDrawBpWhich == NubDrawWhich.PRIMARY)
            {
                NubDrawStyle drawStyle = _parentGraph.NubDrawStyleBpPrimary;
                switch (drawStyle)
                {
                    case NubDrawStyle.CIRCLE:
                        {
                            graphGr.DrawEllipse(sawThroughPen, x2 - rad + dX, y2 - rad + dY, nubDiameter, nubDiameter);
                            graphGr.DrawEllipse(p, x2 - rad + dX, y2 - rad + dY, nubDiameter, nubDiameter);
                        }
                        break;
                    case NubDrawStyle.SQUARE:
                        {
                            graphGr.DrawLine(sawThroughPen, x2 - rad + dX, y2 - rad + dY, x2 + rad + dX, y2 - rad + dY);
                            graphGr.DrawLine(sawThroughPen, x2 + rad + dX, y2 - rad + dY, x2 + rad + dX, y2 + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x2 + rad + dX, y2 + rad + dY, x2 - rad + dX, y2 + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x2 - rad + dX, y2 + rad + dY, x2 - rad + dX, y2 - rad + dY);
                            graphGr.DrawLine(p, x2 - rad + dX, y2 - rad + dY, x2 + rad + dX, y2 - rad + dY);
                            graphGr.DrawLine(p, x2 + rad + dX, y2 - rad + dY, x2 + rad + dX, y2 + rad + dY);
                            graphGr.DrawLine(p, x2 + rad + dX, y2 + rad + dY, x2 - rad + dX, y2 + rad + dY);
                            graphGr.DrawLine(p, x2 - rad + dX, y2 + rad + dY, x2 - rad + dX, y2 - rad + dY);
                        }
                        break;
                    case NubDrawStyle.DIAMOND:
                        {
                            graphGr.DrawLine(sawThroughPen, x2 + dX, y2 - rad + dY, x2 + rad + dX, y2 + dY);
                            graphGr.DrawLine(sawThroughPen, x2 + rad + dX, y2 + dY, x2 + dX, y2 + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x2 + dX, y2 + rad + dY, x2 - rad + dX, y2 + dY);
                            graphGr.DrawLine(sawThroughPen, x2 - rad + dX, y2 + dY, x2 + dX, y2 - rad + dY);
                            graphGr.DrawLine(p, x2 + dX, y2 - rad + dY, x2 + rad + dX, y2 + dY);
                            graphGr.DrawLine(p, x2 + rad + dX, y2 + dY, x2 + dX, y2 + rad + dY);
                            graphGr.DrawLine(p, x2 + dX, y2 + rad + dY, x2 - rad + dX, y2 + dY);
                            graphGr.DrawLine(p, x2 - rad + dX, y2 + dY, x2 + dX, y2 - rad + dY);
                        }
                        break;
                    case NubDrawStyle.POINTER:
                        {
                            graphGr.DrawLine(sawThroughPen, x2 + dX, y2 - rad + dY, x2 + rad + dX, y2 + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x2 + rad + dX, y2 + rad + dY, x2 - rad + dX, y2 + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x2 - rad + dX, y2 + rad + dY, x2 + dX, y2 - rad + dY);
                            graphGr.DrawLine(p, x2 + dX, y2 - rad + dY, x2 + rad + dX, y2 + rad + dY);
                            graphGr.DrawLine(p, x2 + rad + dX, y2 + rad + dY, x2 - rad + dX, y2 + rad + dY);
                            graphGr.DrawLine(p, x2 - rad + dX, y2 + rad + dY, x2 + dX, y2 - rad + dY);
                        }
                        break;
                    default:
                        break;
                }
            }
            // SECONDARY covers both frequency nubs in NubDrawStyleBpSecondary. This block draws
            // the highpass nub, whose POINTER triangle has its apex on the left at (x - rad, y).
            if (_parentGraph.NubDrawBpWhich == NubDrawWhich.ALL || _parentGraph.NubDrawBpWhich == NubDrawWhich.SECONDARY)
            {
                NubDrawStyle drawStyle = _parentGraph.NubDrawStyleBpSecondary;
                switch (drawStyle)
                {
                    case NubDrawStyle.CIRCLE:
                        {
                            graphGr.DrawEllipse(sawThroughPen, x - rad + dX, y - rad + dY, nubDiameter, nubDiameter);
                            graphGr.DrawEllipse(p, x - rad + dX, y - rad + dY, nubDiameter, nubDiameter);
                        }
                        break;
                    case NubDrawStyle.SQUARE:
                        {
                            graphGr.DrawLine(sawThroughPen, x - rad + dX, y - rad + dY, x + rad + dX, y - rad + dY);
                            graphGr.DrawLine(sawThroughPen, x + rad + dX, y - rad + dY, x + rad + dX, y + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x + rad + dX, y + rad + dY, x - rad + dX, y + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x - rad + dX, y + rad + dY, x - rad + dX, y - rad + dY);
                            graphGr.DrawLine(p, x - rad + dX, y - rad + dY, x + rad + dX, y - rad + dY);
                            graphGr.DrawLine(p, x + rad + dX, y - rad + dY, x + rad + dX, y + rad + dY);
                            graphGr.DrawLine(p, x + rad + dX, y + rad + dY, x - rad + dX, y + rad + dY);
                            graphGr.DrawLine(p, x - rad + dX, y + rad + dY, x - rad + dX, y - rad + dY);
                        }
                        break;
                    case NubDrawStyle.DIAMOND:
                        {
                            graphGr.DrawLine(sawThroughPen, x + dX, y - rad + dY, x + rad + dX, y + dY);
                            graphGr.DrawLine(sawThroughPen, x + rad + dX, y + dY, x + dX, y + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x + dX, y + rad + dY, x - rad + dX, y + dY);
                            graphGr.DrawLine(sawThroughPen, x - rad + dX, y + dY, x + dX, y - rad + dY);
                            graphGr.DrawLine(p, x + dX, y - rad + dY, x + rad + dX, y + dY);
                            graphGr.DrawLine(p, x + rad + dX, y + dY, x + dX, y + rad + dY);
                            graphGr.DrawLine(p, x + dX, y + rad + dY, x - rad + dX, y + dY);
                            graphGr.DrawLine(p, x - rad + dX, y + dY, x + dX, y - rad + dY);
                        }
                        break;
                    case NubDrawStyle.POINTER:
                        {
                            graphGr.DrawLine(sawThroughPen, x + rad + dX, y - rad + dY, x - rad + dX, y + dY);
                            graphGr.DrawLine(sawThroughPen, x - rad + dX, y + dY, x + rad + dX, y + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x + rad + dX, y + rad + dY, x + rad + dX, y - rad + dY);
                            graphGr.DrawLine(p, x + rad + dX, y - rad + dY, x - rad + dX, y + dY);
                            graphGr.DrawLine(p, x - rad + dX, y + dY, x + rad + dX, y + rad + dY);
                            graphGr.DrawLine(p, x + rad + dX, y + rad + dY, x + rad + dX, y - rad + dY);
                        }
                        break;
                    default:
                        break;
                }
            }
            // Same secondary style for the lowpass nub at (x1, y1). Its POINTER apex is on the
            // right at (x1 + rad, y1), mirroring the highpass one.
            if (_parentGraph.NubDrawBpWhich == NubDrawWhich.ALL || _parentGraph.NubDrawBpWhich == NubDrawWhich.SECONDARY)
            {
                NubDrawStyle drawStyle = _parentGraph.NubDrawStyleBpSecondary;
                switch (drawStyle)
                {
                    case NubDrawStyle.CIRCLE:
                        {
                            graphGr.DrawEllipse(sawThroughPen, x1 - rad + dX, y1 - rad + dY, nubDiameter, nubDiameter);
                            graphGr.DrawEllipse(p, x1 - rad + dX, y1 - rad + dY, nubDiameter, nubDiameter);
                        }
                        break;
                    case NubDrawStyle.SQUARE:
                        {
                            graphGr.DrawLine(sawThroughPen, x1 - rad + dX, y1 - rad + dY, x1 + rad + dX, y1 - rad + dY);
                            graphGr.DrawLine(sawThroughPen, x1 + rad + dX, y1 - rad + dY, x1 + rad + dX, y1 + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x1 + rad + dX, y1 + rad + dY, x1 - rad + dX, y1 + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x1 - rad + dX, y1 + rad + dY, x1 - rad + dX, y1 - rad + dY);
                            graphGr.DrawLine(p, x1 - rad + dX, y1 - rad + dY, x1 + rad + dX, y1 - rad + dY);
                            graphGr.DrawLine(p, x1 + rad + dX, y1 - rad + dY, x1 + rad + dX, y1 + rad + dY);
                            graphGr.DrawLine(p, x1 + rad + dX, y1 + rad + dY, x1 - rad + dX, y1 + rad + dY);
                            graphGr.DrawLine(p, x1 - rad + dX, y1 + rad + dY, x1 - rad + dX, y1 - rad + dY);
                        }
                        break;
                    case NubDrawStyle.DIAMOND:
                        {
                            graphGr.DrawLine(sawThroughPen, x1 + dX, y1 - rad + dY, x1 + rad + dX, y1 + dY);
                            graphGr.DrawLine(sawThroughPen, x1 + rad + dX, y1 + dY, x1 + dX, y1 + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x1 + dX, y1 + rad + dY, x1 - rad + dX, y1 + dY);
                            graphGr.DrawLine(sawThroughPen, x1 - rad + dX, y1 + dY, x1 + dX, y1 - rad + dY);
                            graphGr.DrawLine(p, x1 + dX, y1 - rad + dY, x1 + rad + dX, y1 + dY);
                            graphGr.DrawLine(p, x1 + rad + dX, y1 + dY, x1 + dX, y1 + rad + dY);
                            graphGr.DrawLine(p, x1 + dX, y1 + rad + dY, x1 - rad + dX, y1 + dY);
                            graphGr.DrawLine(p, x1 - rad + dX, y1 + dY, x1 + dX, y1 - rad + dY);
                        }
                        break;
                    case NubDrawStyle.POINTER:
                        {
                            graphGr.DrawLine(sawThroughPen, x1 - rad + dX, y1 - rad + dY, x1 + rad + dX, y1 + dY);
                            graphGr.DrawLine(sawThroughPen, x1 + rad + dX, y1 + dY, x1 - rad + dX, y1 + rad + dY);
                            graphGr.DrawLine(sawThroughPen, x1 - rad + dX, y1 + rad + dY, x1 - rad + dX, y1 - rad + dY);
                            graphGr.DrawLine(p, x1 - rad + dX, y1 - rad + dY, x1 + rad + dX, y1 + dY);
                            graphGr.DrawLine(p, x1 + rad + dX, y1 + dY, x1 - rad + dX, y1 + rad + dY);
                            graphGr.DrawLine(p, x1 - rad + dX, y1 + rad + dY, x1 - rad + dX, y1 - rad + dY);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

		/// <summary>Draw the labels for each of the crossover params.</summary>
		/// <param name="graphGr">the graphics surface.</param>
		public override void DrawLabels(Graphics graphGr)
		{
			// Drawn only when the graph enables curve labels and the curve has a non-empty label.
			if (_parentGraph == null || !_parentGraph.BpLabelCurves)
				return;
			if (_curveLabel == null || _curveLabel == "")
				return;
			// Both x and y hold screen x positions, of the highpass and lowpass frequencies. The
			// label is centered on their midpoint x1 and raised 1.2 text heights above the gain's
			// y, and + 0.5 rounds the margin-shifted position to whole pixels.
			float x = _parentGraph.ConvertFreqToX(_highpassFrequency);
			float y = _parentGraph.ConvertFreqToX(_lowpassFrequency);
			float x1 = (x + y) / 2;
			_parentGraph.ConvertXToFreq(x1);
			float y1 = _parentGraph.ConvertGainToY(_bandpassGain);
			SizeF size = TeltaNexControl.MeasureString(graphGr, _curveLabel, Font);
			int llx = (int)(x1 + _parentGraph.MarginWidth - size.Width / 2 + 0.5f);
			int lly = (int)(y1 + _parentGraph.MarginHeight - size.Height * 1.2f + 0.5f);
			Color fgColor = _parentGraph.ForeColor;
			SolidBrush brshFore = new SolidBrush(fgColor);
			// The shadow contrasts with the foreground by the sum of its RGB channels: a sum above
			// 192 gives a black shadow, otherwise white. Example: (100, 50, 50) sums to 200, so
			// the shadow is black. The shadow is drawn first, one pixel down and right, so the
			// label sits on top.
			int brightnessForeColor = fgColor.R + fgColor.G + fgColor.B;
			Color shadowColor = brightnessForeColor > 192 ?
									Color.Black : Color.White;
			SolidBrush brshShadow = new SolidBrush(shadowColor);
			graphGr.DrawString(_curveLabel, _parentGraph.CurveFont, brshShadow, llx + 1, lly + 1);
			graphGr.DrawString(_curveLabel, _parentGraph.CurveFont, brshFore, llx, lly);
			brshFore.Dispose();
			brshShadow.Dispose();
		}

		#endregion

		#region Persistence Methods
		/// <summary>Read graph and curve properties from the given hashtable.</summary>
		/// <param name="h">the hashtable.</param>
		public override void ReadProperties(Hashtable h)
		{
			// Base properties load first. BandpassGain goes through its setter, so it reaches the
			// state variable and the parent channel, and both sides are recomputed from the filter
			// fields as they stood before this read. The other values go straight into fields with
			// their current value as the fallback, and no coefficients are rebuilt after them
			// here.
			base.ReadProperties(h);
			BandpassGain = Safe.ToDouble(h["BandpassGain"], _bandpassGain);

			_highpassActive = Safe.ToBool(h["HPActive"], _highpassActive);
			_highpassSlopeType = (FilterType)Safe.ToEnum(typeof(FilterType), h["HPSlopeType"], _highpassSlopeType);
			_highpassFrequency = Safe.ToDouble(h["HPFreq"], _highpassFrequency);

			_lowpassActive = Safe.ToBool(h["LPActive"], _lowpassActive);
			_lowpassSlopeType = (FilterType)Safe.ToEnum(typeof(FilterType), h["LPSlopeType"], _lowpassSlopeType);
			_lowpassFrequency = Safe.ToDouble(h["LPFreq"], _lowpassFrequency);

            // A missing Version key counts as 1.0, so such saves take the remapping below.
            double version = Safe.ToDouble(h["Version"], 1.0);
            // Files saved before version 1.6 used NubIDs 1 to 7 in a different order. Any ID below
            // BANDPASS_GAIN is remapped to the current CrossoverIndex values. ID 0 is left
            // alone. For example, an old 3 becomes HIGHPASS_FREQ and an old 4 becomes
            // HIGHPASS_SLOPE_TYPE.
            if (version < 1.6)
            {
                foreach (TELTANEX.VALRIBEX.Controls.StateVariableItem item in _StateVariableItems)
                {
                    if (item.NubID == (ushort)0)
                        continue;
                    if (item.NubID < (ushort)CrossoverIndex.BANDPASS_GAIN)
                    {
                        switch (item.NubID)
                        {
                            case (ushort)1:
                                item.NubID = (ushort)CrossoverIndex.BANDPASS_GAIN;
                                break;
                            case (ushort)2:
                                item.NubID = (ushort)CrossoverIndex.HIGHPASS_ENABLED;
                                break;
                            case (ushort)3:
                                item.NubID = (ushort)CrossoverIndex.HIGHPASS_FREQ;
                                break;
                            case (ushort)4:
                                item.NubID = (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE;
                                break;
                            case (ushort)5:
                                item.NubID = (ushort)CrossoverIndex.LOWPASS_ENABLED;
                                break;
                            case (ushort)6:
                                item.NubID = (ushort)CrossoverIndex.LOWPASS_FREQ;
                                break;
                            case (ushort)7:
                                item.NubID = (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

		/// <summary>Write graph and curve properties to the given hashtable.</summary>
		/// <param name="h">the hashtable.</param>
		public override void WriteProperties(Hashtable h)
		{
			// The keys match those ReadProperties looks up. Hashtable.Add throws when a key is
			// already present, so the base must not write any of these names. Version is written
			// as 1.6, so a file saved here skips the NubID remapping when it is read back.
			base.WriteProperties(h);
			h.Add("BandpassGain", _bandpassGain.ToString());
			h.Add("HPActive", _highpassActive.ToString());
			h.Add("HPSlopeType", _highpassSlopeType.ToString());
			h.Add("HPFreq", _highpassFrequency.ToString());
			h.Add("LPActive", _lowpassActive.ToString());
			h.Add("LPSlopeType", _lowpassSlopeType.ToString());
			h.Add("LPFreq", _lowpassFrequency.ToString());
			h.Add("Version", Version.ToString());
		}
		#endregion

		
		/// <summary>Which nub is selected.</summary>
		public enum SelectedNub
		{
			/// <summary>No nub is selected.</summary>
			NONE = 0,
			/// <summary>Bandpass gain is selected.</summary>
			BANDPASS_GAIN_NUB,
			/// <summary>Highpass frequency is selected.</summary>
			HIGHPASS_FREQ_NUB,
			/// <summary>Highpass slope is selected.</summary>
			HIGHPASS_SLOPE_NUB,
			/// <summary>Lowpass frequency is selected.</summary>
			LOWPASS_FREQ_NUB,
			/// <summary>Lowpass slope is selected.</summary>
			LOWPASS_SLOPE_NUB
		};
		#endregion
		/// <summary>
		/// Explicit IFIRCurve implementation that forwards to this curve's own Width.
		/// </summary>
		int IFIRCurve.Width { get { return Width;} set { Width = value; } }
	}
}
