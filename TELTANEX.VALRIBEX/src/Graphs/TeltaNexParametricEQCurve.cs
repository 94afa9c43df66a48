/*
 * Models one parametric EQ band as a curve that can be drawn and dragged on an EQ graph, kept in
 * step with the StateVariable items that carry its gain, frequency, Q, slope, filter type and
 * active flag. Property setters and incoming value-change notifications update the same private
 * fields, and both paths end in ComputeCoefficients, which rebuilds the biquad sections and the
 * two Q-edge frequencies from those fields. Drawing reads the sections through ComputeGain to fill
 * the response area. ComputeNubs turns the fields into handle positions, PointOnNubs hit-tests
 * them and Drag converts them back into values. Parameters groups the flat item list into per-band
 * parameter sets, and a hashtable round-trip saves and restores the raw field values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// The band's live values sit in the protected fields below. Any path that changes gain,
	/// frequency, Q, slope or filter type has to finish with ComputeCoefficients and
	/// InvalidateHelper, or the drawn curve and the Q-edge handles keep showing the previous
	/// values. Most setters return at once while the parent graph is in design mode, which leaves
	/// the field, the items and the coefficients as they were.
	/// </summary>
	public class TeltaNexParametricEQCurve : TeltaNexEQCurve
	{
        #region Private
        /// <summary>
        /// Attached writes these sentinels into each item's stateCache. StateVariableValueChanged
        /// compares every new reading with that cache, so after attaching any reading other than -1
        /// counts as a change. MixedState also skips items that still hold the sentinel when it
        /// picks the reference value for a kind.
        /// </summary>
        protected const float _activeStateCacheUnused = -1.0f;
        protected const float _freqStateCacheUnused = -1.0f;
        protected const float _gainStateCacheUnused = -1.0f;
        protected const float _QStateCacheUnused = -1.0f;
        protected const float _slopeStateCacheUnused = -1.0f;
        protected const float _filterTypeStateCacheUnused = -1.0f;

        /// <summary>
        /// Raised by the GainDB setter and by StateVariableValueChanged when the primary gain
        /// item's reading changes; subscribers attach through the GainDBChanged event accessors.
        /// </summary>
        protected event VoidFunctionDelegate _gainDBChanged;

        protected FilterType _filterType = FilterType.Parametric;
        /// <summary>
        /// Gain in dB relative to the channel's bandpass gain: Draw, DrawLabels, ComputeNubs and
        /// PointOnCurve all add BandpassGain to it before converting to a y position.
        /// </summary>
        protected double _gainDB = 0;
        protected double _centerFreq = 1000;
        protected double _Q = 4;
        protected double _slope = 4;
        /// <summary>
        /// Lower and upper band-edge frequencies that ComputeCoefficients derives from Q, or from
        /// the q computed from slope. ComputeNubs places the secondary handles at them, so they
        /// stay 0 until coefficients are first computed.
        /// </summary>
        protected double _leftQFreq = 0;
        protected double _rightQFreq = 0;
        /// <summary>
        /// Handle positions in graph coordinates without the margins. ComputeNubs fills them,
        /// DrawNubs adds MarginWidth and MarginHeight only when painting, and PointOnNubs compares
        /// points against them as stored. Hit-testing therefore uses whatever the last ComputeNubs
        /// produced.
        /// </summary>
        protected PointF _centerNub;
        protected PointF _leftNub;
        protected PointF _rightNub;
        /// <summary>
        /// _selectedNub is the handle that Drag acts on, set by a latching PointOnNubs call or by
        /// SetCurrentNub. _overNub is refreshed on every hit test, latching or not.
        /// </summary>
        protected SelectedNub _selectedNub = SelectedNub.NONE;
        protected SelectedNub _overNub = SelectedNub.NONE;
        /// <summary>
        /// One BiquadCoeff per cascaded section. While this is null, Draw paints nothing and
        /// ComputeGain returns unity.
        /// </summary>
        protected BiquadCoeff[] _biquadCoeffs = null;
        #endregion Private

        #region Construction
		/// <summary>
		/// Sets the fields directly, bypassing their setters, and then assigns Filter through its
		/// setter. That setter pushes the type to any filter-type item, re-syncs Q or slope for the
		/// genus, computes coefficients and invalidates. The starting gain of 10 dB matches the
		/// Gain property's DefaultValue, not the field initializer of 0.
		/// </summary>
		public TeltaNexParametricEQCurve()
		{
            this._active = true;
            this._centerFreq = 1000;
            this._gainDB = 10;
            this._Q = 4;
            this._curveType = TeltaNexCurveType.PARAMETRIC_EQ;
            this.Filter = FilterType.Parametric;
        }

        /// <summary>
        /// Builds an independent copy of another band: values, nub positions, Q-edge frequencies
        /// and selection state are copied, and items and parameter sets are rebuilt with their own
        /// copy constructors instead of being shared.
        /// </summary>
        public TeltaNexParametricEQCurve(TeltaNexParametricEQCurve curve)
        {
            this.Height = curve.Height;
            this.Width = curve.Width;
            this.Active = curve.Active;
            this.BandNumber = curve.BandNumber;
            // Clone gives this curve its own array. ComputeCoefficients replaces the reference
            // instead of writing into the elements.
            this._biquadCoeffs = curve._biquadCoeffs != null ? (BiquadCoeff[])curve._biquadCoeffs.Clone() : null;
            this.BlockLabel = curve.BlockLabel;
            // CenterFreq, Filter, GainDB, Q and Slope go through their setters, so each assignment
            // consults this curve's primary items, recomputes coefficients and invalidates. In
            // design mode those setters return early, and the copy keeps the field initializer
            // values for them.
            this.CenterFreq = curve.CenterFreq;
            this._centerNub = curve._centerNub;
            this._channelNumber = curve._channelNumber;
            // Creates the shared filter spec table before the Filter setter and coefficient code
            // index it; the spec getters would also create it on first use.
            FilterMath.InitFilterSpecs();
            this._curveType = curve.CurveType;
            this.CurveLabel = curve.CurveLabel;
            this.CurveIndex = curve.CurveIndex;
            this.Site = curve.Site;
            this.Filter = curve.Filter;
            this.GainDB = curve.GainDB;
            this._leftQFreq = curve._leftQFreq;
            this._leftNub = curve._leftNub;
            this._parentChannel = curve._parentChannel;
            this.ParentGraph = curve.ParentGraph;   // Usually null at this point
            this.Q = curve.Q;
            this._rightQFreq = curve._rightQFreq;
            this._rightNub = curve._rightNub;
            this.ResetParamString = curve.ResetParamString;
            this._selectedNub = curve._selectedNub;
            this.Slope = curve.Slope;
            // StateVariableItems smart copy
            int i = 0;
            // Each StateVariableItem is rebuilt with its copy constructor so the two curves hold
            // separate item objects. The Length read requires the source list to be non-null.
            StateVariableItem[] these = new StateVariableItem[curve.StateVariableItems.Length];
            foreach (StateVariableItem svi in curve.StateVariableItems)
            {
                these[i++] = new StateVariableItem(svi);
            }
            this.StateVariableItems = these;
            // Parameters smart copy
            i = 0;
            // When the source has items, its Parameters getter groups them into PEQ_Params sets.
            // Each set is copied and assigned through the Parameters setter, which rebuilds
            // StateVariableItems from those copies and replaces the list assigned just above.
            if (curve.Parameters != null)                                                // Parameters smart copy
            {
                PEQ_Params[] these2 = new PEQ_Params[curve.Parameters.Length];
                foreach (PEQ_Params dad in curve.Parameters)
                {
                    these2[i++] = new PEQ_Params(dad);
                }
                this.Parameters = these2;
            }
        }
        #endregion Construction

        #region Properties (General)
        /// <summary>
        /// Fixed at 1.1 for this curve type and hidden from both the property grid and designer
        /// serialization.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override double Version
        {
            get
            {
                return 1.1;
            }
        }

        /// <summary>
        /// Display name for this curve type, kept out of the grid and out of designer
        /// serialization.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override string HappyClassName
        {
            get
            {
                return "Curve - Parametric";
            }
        }

        /// <summary>
        /// Identifies this curve to collaborating widgets as the PEQ kind.
        /// </summary>
        public override WidgetCollaborationType CollaborationType
        {
            get
            {
                return WidgetCollaborationType.PEQ;
            }
        }

        /// <summary>
        /// Selecting a type changes the genus, and the genus decides whether Q or slope shapes the
        /// band, which handles appear and how the fill is drawn.
        /// </summary>
        [Category( "Filter Values" )]
        [TypeConverter( typeof( FilterTypeConverter ) )]
        [PropertyOrder( 100 )]
        [DisplayName( "Filter Type" )]
        [DefaultValue( FilterType.Parametric )]
        [Description( "The type of filter for this PEQ band." )]
        public FilterType Filter
        {
            get
            {
                return this._filterType;
            }
            set
            {
                // Do not save changes made in Tech Set in the Designer
                if ( base.ParentGraphInDesignMode )
                {
                    return;
                }

                // The field is set before any item is consulted. When no filter-type item exists,
                // the new type still drives the genus checks in HandleFilterTypeSwitch and
                // ComputeCoefficients.
                this._filterType = (FilterType)value;

                // Update associated SV right away
                StateVariableItem sviFt = this.GetPrimarySVItem( StateVariableItem.NubIndex.FILTER );
                // When the primary item's SV supports a filter type, the type is written there and
                // read back, so the field matches what the SV now holds. UpdateShadowSVs is then
                // called with that primary item.
                if ( sviFt != null && sviFt.SV != null && sviFt.SV is IHProFilterTypeSV )
                {
                    IHProFilterTypeSV svft = (IHProFilterTypeSV)sviFt.SV;
                    svft.Filter = value;
                    this._filterType = svft.Filter;
                    base.UpdateShadowSVs( sviFt );
                }

                // Order matters. HandleFilterTypeSwitch reads CurveGenus for the new type to push
                // Q or slope into the matching item. ComputeCoefficients then takes the Q or slope
                // branch for that genus with the read-back value, and InvalidateHelper redraws.
                this.HandleFilterTypeSwitch();
                this.ComputeCoefficients();
                this.InvalidateHelper();
            }
        }

        /// <summary>
        /// Setting gain writes the primary gain SV, recomputes coefficients, redraws and only then
        /// raises GainDBChanged, so listeners see both the new value and the new curve.
        /// </summary>
        [Category("Filter Values")]
        [PropertyOrder( 110 )]
        [DisplayName( "Gain" )]
        [DefaultValue( 10 )]
        [Description( "This PEQ band's gain in dB." )]
        public double GainDB
        {
            get
            {
                return this._gainDB;
            }
            set
            {
                // Do not save changes made in Tech Set in the Designer
                if ( base.ParentGraphInDesignMode )
                {
                    return;
                }

                _gainDB = value;

                // Update associated SV right away
                StateVariableItem svi = this.GetPrimarySVItem( StateVariableItem.NubIndex.GAIN );
                // The value is written to the primary gain item's SV and read back, so the field
                // equals what the SV holds after the write, whatever conversion the SV applied.
                // UpdateShadowSVs then receives that item.
                if ( svi != null && svi.SV != null )
                {
                    svi.SV.UnitValue = value;
                    this._gainDB = svi.SV.UnitValue;
                    base.UpdateShadowSVs( svi );
                }
                else
                {
                    // Without a gain item, the graph class's static fallback gain SV does the same
                    // write and read-back, so the value still passes through SV unit handling.
                    // That SV is static and shared by every curve that lacks a gain item.
                    TeltaNexEQGraph._bogusGainSV.UnitValue = value;
                    this._gainDB = TeltaNexEQGraph._bogusGainSV.UnitValue;
                }

                this.ComputeCoefficients();
                this.InvalidateHelper();

                if ( this._gainDBChanged != null )
                {
                    this._gainDBChanged();
                }
            }
        }

		/// <summary>
		/// Same pattern as GainDB: write the primary frequency SV, read back, update shadows,
		/// recompute and redraw.
		/// </summary>
		[Category( "Filter Values" )]
		[PropertyOrder( 120 )]
		[DisplayName( "Center Frequency" )]
        [DefaultValue( 1000 )]
        [Description( "This PEQ band's center frequency in Hz." )]
		public double CenterFreq
		{
			get
			{
				return this._centerFreq;
			}
			set
			{
                // Do not save changes made in Tech Set in the Designer
                if ( base.ParentGraphInDesignMode )
                {
                    return;
                }

                this._centerFreq = value;

                // Update associated SV right away
                StateVariableItem svi = this.GetPrimarySVItem( StateVariableItem.NubIndex.FREQUENCY );
                if ( svi != null && svi.SV != null )
                {
                    svi.SV.UnitValue = value;
                    this._centerFreq = svi.SV.UnitValue;
                    base.UpdateShadowSVs( svi );
                }
                else
                {
                    // Static fallback frequency SV on the graph class, used the same way as the
                    // gain fallback when no frequency item exists.
                    TeltaNexEQGraph._bogusFreqSV.UnitValue = value;
                    this._centerFreq = TeltaNexEQGraph._bogusFreqSV.UnitValue;
                }

                this.ComputeCoefficients();
                this.InvalidateHelper();
			}
		}

		[Category( "Filter Values" )]
		[PropertyOrder( 130 )]
		[DisplayName( "Q" )]
        [DefaultValue( 4 )]
        [Description( "This PEQ band's Q (bell)." )]
		public double Q
		{
			get
			{
				return this._Q;
			}
			set
			{
                // Do not save changes made in Tech Set in the Designer
                if ( base.ParentGraphInDesignMode )
                {
                    return;
                }

                this._Q = value;

                // Update associated SV right away
                StateVariableItem svi = this.GetPrimarySVItem( StateVariableItem.NubIndex.Q );
                // Unlike gain and frequency there is no fallback SV, so without a Q item the value
                // is kept exactly as given.
                if ( svi != null && svi.SV != null )
                {
                    svi.SV.UnitValue = value;
                    this._Q = svi.SV.UnitValue;
                    base.UpdateShadowSVs( svi );
                }

                this.ComputeCoefficients();
                this.InvalidateHelper();
			}
		}

        [Category( "Filter Values" )]
        [PropertyOrder( 140 )]
        [DisplayName( "Slope" )]
        [DefaultValue( 4 )]
        [Description( "This PEQ band's slope (shelf)" )]
        public double Slope
        {
            get
            {
                return this._slope;
            }
            set
            {
                // Do not save changes made in Tech Set in the Designer
                if ( base.ParentGraphInDesignMode )
                {
                    return;
                }

                this._slope = value;

                // Update associated SV right away
                StateVariableItem svi = this.GetPrimarySVItem( StateVariableItem.NubIndex.SLOPE );
                // As with Q, there is no fallback SV for slope; with no slope item the raw value
                // stands.
                if ( svi != null && svi.SV != null )
                {
                    svi.SV.UnitValue = value;
                    this._slope = svi.SV.UnitValue;
                    base.UpdateShadowSVs( svi );
                }

                this.ComputeCoefficients();
                this.InvalidateHelper();
            }
        }

        /// <summary>
        /// Active is stored through the first item's active-flag interface when one exists, and the
        /// change is spread to every item with the same nub index.
        /// </summary>
        [Category( "Filter Values" )]
        [PropertyOrder( 150 )]
        [DisplayName( "Active" )]
		[DefaultValue( true )]
		[Description( "Is this PEQ band enabled?" )]
		public override bool Active
		{
			get
			{
				return this._active;
			}
			set
			{
                // Do not save changes made in Tech Set in the Designer
                if ( base.ParentGraphInDesignMode )
                {
                    return;
                }

                // Update associated SV right away
                StateVariableItem svi = this.GetPrimarySVItem( StateVariableItem.NubIndex.ACTIVE );
                // The active state is stored when the primary item's SV supports it, and when
                // there is no item yet (a copy being made). Otherwise the field stays unchanged
                // but the curve still redraws.
                if ( svi != null && svi.SV != null && svi.SV is IHProActiveSV )
                {
                    this._active = value;
                    IHProActiveSV svHpAct = (IHProActiveSV)svi.SV;
                    svHpAct.Active = value;
                    this._active = value;
                    svi.SV.FireChangeNotification( this, eSvChangeType.ActiveChangeType );

                    // Set Active state in all related StateVariable's
                    foreach ( StateVariableItem nsvi in this._StateVariableItems )
                    {
                        // Every other item with the same nub index whose SV supports the active
                        // flag gets the same value and its own change notification, so all items
                        // bound to this band report the same state.
                        if ( nsvi.nubIdx == svi.nubIdx && nsvi != svi && nsvi.SV != null && nsvi.SV is IHProActiveSV )
                        {
                            IHProActiveSV svHpNAct = (IHProActiveSV)nsvi.SV;
                            svHpNAct.Active = value;
                            nsvi.SV.FireChangeNotification( this, eSvChangeType.ActiveChangeType );
                        }
                    }
                }
                else if ( svi == null )
                {
                    this._active = value;
                }

                // Redraws in every branch, including the one where the field is left unchanged.
                this.InvalidateHelper();
			}
		}
        #endregion Properties (General)

        #region Properties (Hidden)

        /// <summary>
        /// Adds "Parameters" to the base getter's list, so the grouped view is hidden along with
        /// the base's hidden properties; the list comes from the base and is returned with the
        /// extra entry appended.
        /// </summary>
        [Browsable( false )]
        public override ArrayList FactoryHiddenProperties
        {
            get
            {
                ArrayList hiddenProps = base.FactoryHiddenProperties;
                hiddenProps.Add( "Parameters" );
                
                return hiddenProps;
            }
        }

        [Browsable( false )]
        public SelectedNub CurrentNub
        {
            get
            {
                return this._selectedNub;
            }
        }
        /// <summary>
        /// Sets the handle that Drag will act on without a hit test.
        /// </summary>
        public void SetCurrentNub( SelectedNub nub )
        {
            this._selectedNub = nub;
        }

        [Browsable( false )]
        public SelectedNub OverNub
        {
            get
            {
                return this._overNub;
            }
        }

        /// <summary>
        /// The spec getters index the shared filter spec table by the FilterType value, so the
        /// table's entry order must follow the FilterType numbering; the table is created on first
        /// use. This one tells whether the type exposes Q or slope handles.
        /// </summary>
        [Browsable( false )]
        public bool UsesQSlopeParams
        {
            get
            {
                if ( FilterMath._filterSpecs == null )
                {
                    FilterMath.InitFilterSpecs();
                }

                return ( FilterMath._filterSpecs[ (int)this._filterType ]._useQSlope );
            }
        }

        [Browsable( false )]
        public FilterGenus CurveGenus
        {
            get
            {
                if ( FilterMath._filterSpecs == null )
                {
                    FilterMath.InitFilterSpecs();
                }

                return ( FilterMath._filterSpecs[ (int)this._filterType ]._genus );
            }
        }

        [Browsable( false )]
        public string FilterTypeLabelShort
        {
            get
            {
                if ( FilterMath._filterSpecs == null )
                {
                    FilterMath.InitFilterSpecs();
                }

                return ( FilterMath._filterSpecs[ (int)this._filterType ]._shortLabel );
            }
        }

        /// <summary>
        /// Parametric, notch and shelf bands with exactly 0 dB gain report false. Any other genus
        /// reports whatever the base check gives.
        /// </summary>
        [Browsable( false )]
        public override bool IsFilterUsed
        {
            get
            {
                if ( !base.IsFilterUsed )
                {
                    return ( false );
                }

                FilterGenus genus = this.CurveGenus;
                if ( genus == FilterGenus.PARAMETRIC || 
                        genus == FilterGenus.NOTCH || 
                            genus == FilterGenus.SHELF )
                {
                    if ( this._gainDB == 0 )
                    {
                        return ( false );
                    }
                }

                return ( true );
            }
        }

        /// <summary>
        /// Parent graph and channel are checked first because FillStyle and the ZERO_FILL test read
        /// them. A 0 dB band is skipped with BANDPASS_FILL because its curve would lie on its
        /// baseline. With ZERO_FILL it is skipped only when the channel's bandpass gain is also 0.
        /// BASE_FILL bands are drawn at any gain.
        /// </summary>
        [Browsable(false)]
        public override bool IsWorthDrawing
        {
            get
            {
                if ( ( this._parentGraph == null ) ||
                        ( this._parentChannel == null ) )
                {
                    return ( false );
                }

                if ( !base.IsWorthDrawing )
                {
                    return ( false );
                }

                switch ( this.FillStyle )
                {
                    case CurveFillStyle.BANDPASS_FILL:
                        // We dont need to draw a bandpass curve if the filter gain is 0 db.
                        if ( this._gainDB == 0 )
                        {
                            return ( false );
                        }
                        break;
                    case CurveFillStyle.ZERO_FILL:
                        // We dont need to draw a zero curve if the filter and bandpass gains are 0 db.
                        if ( this._gainDB == 0 && this._parentChannel.BandpassGain == 0 )
                        {
                            return ( false );
                        }
                        break;
                }

                return ( true );
            }
        }
        #endregion Properties (Hidden)

        #region Events

        /// <summary>
        /// Custom accessors route subscriptions to the protected delegate, so the setter, the
        /// value-change handler and subclasses share one invocation list.
        /// </summary>
        [Browsable( false )]
        public event VoidFunctionDelegate GainDBChanged
        {
            add
            {
                this._gainDBChanged += value;
            }
            remove
            {
                this._gainDBChanged -= value;
            }
        }
        #endregion Events

        #region Methods

        /// <summary>
        /// Fills the band's response as a polygon: one vertex per pixel column from 0 to Width
        /// along the curve, then two vertices back along the baseline to the left edge. For Width
        /// 400 that is 401 curve vertices at indices 0 to 400, plus closing vertices at 401 and
        /// 402. This is why the buffer holds Width + 3 points.
        /// </summary>
        public override void Draw( Graphics graphGr )
        {
            if ( this._biquadCoeffs == null )
            {
                return;
            }

            // Make sure the internal points array is allocated
            if ( this._points == null || this._points.Length != this.Width + 3 )
            {
                // The vertex buffer is kept between paints and reallocated only when its length no
                // longer matches Width + 3.
                this._points = new PointF[ this.Width + 3 ];
            }

            // Get the gain of the band pass filter.
            double bpGain = 0;
            if ( this._parentChannel != null )
            {
                bpGain = this._parentChannel.BandpassGain;
            }

            // Compute y value of baseline curve.  peakY is the normal baseline for the curve
            float peakY = 0;
            // The baseline is the 0 dB line, the bandpass-gain line or the graph's minimum gain,
            // according to FillStyle; any other style leaves it at y 0.
            switch ( this.FillStyle )
            {
                case CurveFillStyle.ZERO_FILL:
                    peakY = this._parentGraph.ConvertGainToY( 0 );
                    break;
                case CurveFillStyle.BANDPASS_FILL:
                    peakY = this._parentGraph.ConvertGainToY( bpGain );
                    break;
                case CurveFillStyle.BASE_FILL:
                    peakY = this._parentGraph.ConvertGainToY( this._parentGraph.MinGain );
                    break;
            }

            // Compute x value of peak gain.  peakX is the exact frequency of the peak gain.
            int xx = 0;
            // Column of the center frequency. At that column the gain is evaluated at the exact
            // center instead of the column's converted frequency, so the drawn peak reaches the
            // full gain even when the center falls between column frequencies.
            int peakX = (int) Math.Round( this._parentGraph.ConvertFreqToX( this.CenterFreq ) );

            // Draw curve first as outline 
            int ii = 0;
            int mw = this._parentGraph.MarginWidth;
            int mh = this._parentGraph.MarginHeight;
            double gainDB;
            float yy;

            for ( ; ii <= this.Width; ii++ )
            {
                if ( ii == peakX )
                {
                    gainDB = this.ComputeGainDB( this.CenterFreq ) + bpGain;
                }
                else
                {
                    // The bandpass gain is added to the inherited ComputeGainDB result, so the
                    // curve sits relative to the channel's overall level, matching the nub and
                    // label placement.
                    gainDB = this.ComputeGainDB( this._parentGraph.ConvertXToFreq( ii ) ) + bpGain;
                }

                yy = this._parentGraph.ConvertGainToY( gainDB );

                // Curve vertices get the margins added here, while nub positions get them only at
                // paint time in DrawNubs.
                this._points[ xx ].X = ii + mw;
                this._points[ xx ].Y = yy + mh;

                xx++;
            }

            this._points[ xx ].X = this.Width + mw;
            this._points[ xx ].Y = peakY + mh;

            this._points[ xx + 1 ].X = mw;
            this._points[ xx + 1 ].Y = peakY + mh;

            // The band color is passed through the control's color matrix before filling.
            Color c = AdjustColorReguardless( this._color, base.ColorMatrix );
            SolidBrush b = new SolidBrush( c );

            // The curve and closing vertices, xx + 2 = Width + 3 of them, are copied into a fresh
            // array for FillPolygon.
            PointF[] points = new PointF[ xx + 2 ];
            for ( int jj = 0; jj < xx + 2; jj++ )
            {
                points[ jj ] = this._points[ jj ];
            }

            graphGr.FillPolygon( b, points );
            b.Dispose();
        }

        /// <summary>
        /// Parametric, notch and shelf bands use the graph's PEQ fill style, and every other genus
        /// fills down to the graph's minimum gain. The first group needs a parent graph.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        CurveFillStyle FillStyle
        {
            get
            {
                CurveFillStyle cfs;

                switch ( this.CurveGenus )
                {
                    case FilterGenus.PARAMETRIC:
                    case FilterGenus.NOTCH:
                    case FilterGenus.SHELF:
                        cfs = this._parentGraph.PeqFillStyle;
                        break;
                    default:
                        cfs = CurveFillStyle.BASE_FILL;
                        break;
                }

                return ( cfs );
            }
        }

        /// <summary>
        /// Returns the step in pixels to the next sampled column, finer near the center column.
        /// Example with SampleRate 5: a column 40 px from the center steps 10, since 40 - 10 = 30
        /// stays outside the 20 px zone. At 25 px, 25 - 10 = 15 would cross into it, so the step
        /// becomes max(25 - 20, 1) = 5. Between 11 and 20 px the step is min(5, 2) = 2, and within
        /// 10 px it is 1.
        /// </summary>
        public override int ComputeSampleDelta( int x )
        {
            if ( this._parentGraph == null )
            {
                return 1;
            }

            int sampleDelta;

            int absPeakDistance = (int)Math.Abs( this._parentGraph.ConvertFreqToX( this.CenterFreq ) - x );
            if ( absPeakDistance > 20 )
            {
                // High precision around peak, > 20 pixels away
                sampleDelta = this._parentGraph.SampleRate * 2;

                if ( absPeakDistance - sampleDelta < 20 )
                {
                    sampleDelta = Math.Max( absPeakDistance - 20, 1 );
                }
            }
            else if ( absPeakDistance > 10 )
            {
                sampleDelta = Math.Min( this._parentGraph.SampleRate, 2 );
            }
            else
            {
                sampleDelta = 1;
            }

            // The last step is cut so sampling ends exactly at GraphWidth: x 495 with step 10 and
            // GraphWidth 500 gives 5. A column at or beyond GraphWidth is not clamped.
            if ( x < this._parentGraph.GraphWidth && ( sampleDelta + x ) > this._parentGraph.GraphWidth )
            {
                sampleDelta = this._parentGraph.GraphWidth - x;
            }

            return ( sampleDelta );
        }
        #endregion Methods

        #region Draw Overrides
        /// <summary>
        /// Without a parent graph there are no handles. Otherwise the graph's PEQ setting decides:
        /// never, only while the band is selected, only while it is active, or always. An unlisted
        /// setting leaves the result true.
        /// </summary>
        protected bool ShouldDrawNubs()
        {
            if ( this._parentGraph == null )
            {
                return ( false );
            }

            bool retVal = true;

            switch ( this._parentGraph.NubDrawPeqWhen )
            {
                case NubDrawWhen.NEVER:
                    retVal = false;
                    break;
                case NubDrawWhen.SELECTED:
                    retVal = this.IsSelected;
                    break;
                case NubDrawWhen.ACTIVE:
                    retVal = this.Active;
                    break;
                case NubDrawWhen.ALWAYS:
                    retVal = true;
                    break;
            }

            return ( retVal );
        }

        /// <summary>
        /// Needs both parent channel and parent graph. Computes the center handle at the band's
        /// peak and, for types with Q or slope, the two edge handles, all stored without margins
        /// for DrawNubs and PointOnNubs.
        /// </summary>
        protected void ComputeNubs()
        {
            // Get the gain of the band pass filter.
            double bpGain = this._parentChannel.BandpassGain;

            // Compute gain of filter gain as the sum of this filter's gain and the overall bandpass filter gain.
            double filterGain = this.GainDB + bpGain;

            // The center handle is placed when all or primary handles are shown. It is also placed
            // when only secondary handles are shown and the type uses Q or slope.
            if ( this._parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL ||
                        this._parentGraph.NubDrawPeqWhich == NubDrawWhich.PRIMARY ||
                            this.UsesQSlopeParams && 
                                this._parentGraph.NubDrawPeqWhich == NubDrawWhich.SECONDARY )
            {
                // Center Nub is the Center Frequency Nub for this curve
                this._centerNub.X = this._parentGraph.ConvertFreqToX( CenterFreq );
                this._centerNub.Y = this._parentGraph.ConvertGainToY( filterGain );
            }

            if ( this.UsesQSlopeParams )
            {
                if ( this._parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL || 
                        this._parentGraph.NubDrawPeqWhich == NubDrawWhich.SECONDARY )
                {
                    if ( this.CurveGenus == FilterGenus.PARAMETRIC || this.CurveGenus == FilterGenus.NOTCH )
                    {
                        float nubY;
                        // Parametric handles sit 3 dB inside the peak when the gain is at least 6
                        // dB from the bandpass gain, otherwise at half the summed gain. With gain
                        // 10 and bandpass 0 they sit at 7 dB, with gain 4 at 2 dB, and with gain
                        // -8 at -5 dB.
                        if ( this.CurveGenus == FilterGenus.PARAMETRIC )
                        {
                            if ( this.GainDB >= ( bpGain + 6.0 ) )
                            {
                                // Do 3 dB below this filter's gain
                                nubY = _parentGraph.ConvertGainToY( filterGain - 3.0 );
                            }
                            else if ( this.GainDB <= ( bpGain - 6.0 ) )
                            {
                                // Do 3 dB above this filter's gain
                                nubY = _parentGraph.ConvertGainToY( filterGain + 3.0 );
                            }
                            else
                            {
                                // Do 6 dB below this filter's gain
                                nubY = _parentGraph.ConvertGainToY( filterGain / 2.0 );
                            }
                        }
                        else  // NOTCH 
                        {
                            // Notch handles are anchored to the bandpass level, not the peak: 3 dB
                            // above it for a gain 6 dB or more above, and 3 dB below it for 6 dB
                            // or more below. With gain 12 and bandpass 2 they sit at 5 dB.
                            if ( this.GainDB >= ( bpGain + 6.0 ) )
                            {
                                // Do 3 dB above bandpass gain
                                nubY = _parentGraph.ConvertGainToY( bpGain + 3.0 );
                            }
                            else if ( this.GainDB <= ( bpGain - 6.0 ) )
                            {
                                // Do 3 dB below bandpass gain
                                nubY = _parentGraph.ConvertGainToY( bpGain - 3.0 );
                            }
                            else
                            {
                                // Do 6 dB below this filter's gain
                                nubY = _parentGraph.ConvertGainToY( filterGain / 2.0 );
                            }
                        }

                        float nubD;
                        if ( this.IsSelected )
                        {
                            nubD = this._parentGraph.NubDiameterEx;
                        }
                        else
                        {
                            nubD = this._parentGraph.NubDiameter;
                        }


                        // The handles are pushed outward by one nub diameter from the band-edge
                        // frequencies. Drag removes the same diameter when turning a handle
                        // position back into Q, so a handle that is grabbed and not moved maps
                        // back to the same Q.
                        this._leftNub.X = this._parentGraph.ConvertFreqToX( this._leftQFreq ) - nubD;
                        this._leftNub.Y = nubY;
                        this._rightNub.X = this._parentGraph.ConvertFreqToX( this._rightQFreq ) + nubD;
                        this._rightNub.Y = nubY;
                    }
                    else
                    {
                        // Other genera that use Q or slope put the edge handles on the curve
                        // itself, at the band-edge frequencies, with the bandpass gain added.
                        this._leftNub.X = this._parentGraph.ConvertFreqToX( this._leftQFreq );
                        this._leftNub.Y = this._parentGraph.ConvertGainToY( this.ComputeGainDB( this._leftQFreq ) + bpGain );
                        this._rightNub.X = this._parentGraph.ConvertFreqToX( this._rightQFreq );
                        this._rightNub.Y = this._parentGraph.ConvertGainToY( this.ComputeGainDB( this._rightQFreq ) + bpGain );
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes handle positions on every paint, then draws each handle twice with the same
        /// geometry. First comes a 2.5 px ring in the graph's background color at alpha 190, then
        /// the 1 px outline in the band color, which leaves a halo between the handle and the fill
        /// beneath.
        /// </summary>
        public override void DrawNubs( Graphics graphGr )
        {
            if ( this.ShouldDrawNubs() == false )
            {
                return;
            }

            this.ComputeNubs();

            int mw = this._parentGraph != null ? this._parentGraph.MarginWidth : 0;
            int mh = this._parentGraph != null ? this._parentGraph.MarginHeight : 0;

            Color nubLineColor = AdjustColor( this._color, this.ColorMatrix );
            Pen nubLinePen = new Pen( nubLineColor, 1.0f );

            Color nubBgColor = this._parentGraph.BackColor;
            Color nubRingColor = Color.FromArgb( 190, nubBgColor.R, nubBgColor.G, nubBgColor.B );
            Pen nubRingPen = new Pen( nubRingColor, 2.5f );

            // Selected bands use the larger diameter. PointOnNubs always tests with the larger
            // one, so an unselected handle can be hit slightly outside its drawn outline.
            float nubDiameter = this.IsSelected ? this._parentGraph.NubDiameterEx : this._parentGraph.NubDiameter;
            float nubR = nubDiameter / 2.0f;

            if ( this._parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL ||
                this._parentGraph.NubDrawPeqWhich == NubDrawWhich.PRIMARY )
            {
                // Draw Primary Control Point Nub
                NubDrawStyle nds = this._parentGraph.NubDrawStylePeqPrimary;
                // Each style traces a closed outline around the handle point with half-diameter
                // nubR. CIRCLE is an ellipse in the bounding square, SQUARE is the four edges of
                // that square, DIAMOND joins the four edge midpoints, and POINTER is a triangle
                // with its apex above the point and its base along the bottom edge.
                switch ( nds )
                {
                    case NubDrawStyle.CIRCLE:
                        graphGr.DrawEllipse( nubRingPen, this._centerNub.X - nubR + mw, this._centerNub.Y - nubR + mh,
                                                                                                                nubDiameter, nubDiameter );
                        graphGr.DrawEllipse( nubLinePen, this._centerNub.X - nubR + mw, this._centerNub.Y - nubR + mh,
                                                                                                                nubDiameter, nubDiameter );
                        break;
                    case NubDrawStyle.SQUARE:
                        graphGr.DrawLine( nubRingPen, this._centerNub.X - nubR + mw, this._centerNub.Y - nubR + mh,
                                                            this._centerNub.X + nubR + mw, this._centerNub.Y - nubR + mh );
                        graphGr.DrawLine( nubRingPen, this._centerNub.X + nubR + mw, this._centerNub.Y - nubR + mh,
                                                            this._centerNub.X + nubR + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubRingPen, this._centerNub.X + nubR + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X - nubR + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubRingPen, this._centerNub.X - nubR + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X - nubR + mw, this._centerNub.Y - nubR + mh );
                                                    
                        graphGr.DrawLine( nubLinePen, this._centerNub.X - nubR + mw, this._centerNub.Y - nubR + mh,
                                                            this._centerNub.X + nubR + mw, this._centerNub.Y - nubR + mh );
                        graphGr.DrawLine( nubLinePen, this._centerNub.X + nubR + mw, this._centerNub.Y - nubR + mh,
                                                            this._centerNub.X + nubR + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubLinePen, this._centerNub.X + nubR + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X - nubR + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubLinePen, this._centerNub.X - nubR + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X - nubR + mw, this._centerNub.Y - nubR + mh );
                        break;
                    case NubDrawStyle.DIAMOND:
                        graphGr.DrawLine( nubRingPen, this._centerNub.X + mw, this._centerNub.Y - nubR + mh,
                                                            this._centerNub.X + nubR + mw, this._centerNub.Y + mh );
                        graphGr.DrawLine( nubRingPen, this._centerNub.X + nubR + mw, this._centerNub.Y + mh,
                                                            this._centerNub.X + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubRingPen, this._centerNub.X + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X - nubR + mw, this._centerNub.Y + mh );
                        graphGr.DrawLine( nubRingPen, this._centerNub.X - nubR + mw, this._centerNub.Y + mh,
                                                            this._centerNub.X + mw, this._centerNub.Y - nubR + mh );
                        
                        graphGr.DrawLine( nubLinePen, this._centerNub.X + mw, this._centerNub.Y - nubR + mh,
                                                            this._centerNub.X + nubR + mw, this._centerNub.Y + mh );
                        graphGr.DrawLine( nubLinePen, this._centerNub.X + nubR + mw, this._centerNub.Y + mh,
                                                            this._centerNub.X + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubLinePen, this._centerNub.X + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X - nubR + mw, this._centerNub.Y + mh );
                        graphGr.DrawLine( nubLinePen, this._centerNub.X - nubR + mw, this._centerNub.Y + mh,
                                                            this._centerNub.X + mw, this._centerNub.Y - nubR + mh );
                        break;
                    case NubDrawStyle.POINTER:
                        graphGr.DrawLine( nubRingPen, this._centerNub.X + mw, this._centerNub.Y - nubR + mh,
                                                            this._centerNub.X + nubR + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubRingPen, this._centerNub.X + nubR + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X - nubR + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubRingPen, this._centerNub.X - nubR + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X + mw, this._centerNub.Y - nubR + mh );
                        
                        graphGr.DrawLine( nubLinePen, this._centerNub.X + mw, this._centerNub.Y - nubR + mh,
                                                            this._centerNub.X + nubR + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubLinePen, this._centerNub.X + nubR + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X - nubR + mw, this._centerNub.Y + nubR + mh );
                        graphGr.DrawLine( nubLinePen, this._centerNub.X - nubR + mw, this._centerNub.Y + nubR + mh,
                                                            this._centerNub.X + mw, this._centerNub.Y - nubR + mh );
                        break;
                }
            }

            if ( this.UsesQSlopeParams )
            {
                if ( this._parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL || 
                        this._parentGraph.NubDrawPeqWhich == NubDrawWhich.SECONDARY )
                {
                    // Draw Secondary Control Point Nubs
                    NubDrawStyle nds = this._parentGraph.NubDrawStylePeqSecondary;
                    // Secondary handles use their own style setting, and their POINTER triangles
                    // face away from the center, one pointing left and one right.
                    switch ( nds )
                    {
                        case NubDrawStyle.CIRCLE:
                            graphGr.DrawEllipse( nubRingPen, this._leftNub.X - nubR + mw, this._leftNub.Y - nubR + mh,
                                                                                                    nubDiameter, nubDiameter );
                            graphGr.DrawEllipse( nubLinePen, this._leftNub.X - nubR + mw, this._leftNub.Y - nubR + mh,
                                                                                                    nubDiameter, nubDiameter );
                            graphGr.DrawEllipse( nubRingPen, this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh,
                                                                                                    nubDiameter, nubDiameter );
                            graphGr.DrawEllipse( nubLinePen, this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh,
                                                                                                    nubDiameter, nubDiameter );
                            break;
                        case NubDrawStyle.SQUARE:
                            graphGr.DrawLine( nubRingPen, this._leftNub.X - nubR + mw, this._leftNub.Y - nubR + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y - nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._leftNub.X + nubR + mw, this._leftNub.Y - nubR + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y + nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._leftNub.X + nubR + mw, this._leftNub.Y + nubR + mh,
                                                this._leftNub.X - nubR + mw, this._leftNub.Y + nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._leftNub.X - nubR + mw, this._leftNub.Y + nubR + mh,
                                                this._leftNub.X - nubR + mw, this._leftNub.Y - nubR + mh );
                                                        
                            graphGr.DrawLine( nubLinePen, this._leftNub.X - nubR + mw, this._leftNub.Y - nubR + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y - nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._leftNub.X + nubR + mw, this._leftNub.Y - nubR + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y + nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._leftNub.X + nubR + mw, this._leftNub.Y + nubR + mh,
                                                this._leftNub.X - nubR + mw, this._leftNub.Y + nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._leftNub.X - nubR + mw, this._leftNub.Y + nubR + mh,
                                                this._leftNub.X - nubR + mw, this._leftNub.Y - nubR + mh );

                            graphGr.DrawLine( nubRingPen, this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh,
                                                this._rightNub.X + nubR + mw, this._rightNub.Y - nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._rightNub.X + nubR + mw, this._rightNub.Y - nubR + mh,
                                                this._rightNub.X + nubR + mw, this._rightNub.Y + nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._rightNub.X + nubR + mw, this._rightNub.Y + nubR + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y + nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._rightNub.X - nubR + mw, this._rightNub.Y + nubR + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh );
                                                        
                            graphGr.DrawLine( nubLinePen, this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh,
                                                this._rightNub.X + nubR + mw, this._rightNub.Y - nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._rightNub.X + nubR + mw, this._rightNub.Y - nubR + mh,
                                                this._rightNub.X + nubR + mw, this._rightNub.Y + nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._rightNub.X + nubR + mw, this._rightNub.Y + nubR + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y + nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._rightNub.X - nubR + mw, this._rightNub.Y + nubR + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh );
                            break;
                        case NubDrawStyle.DIAMOND:
                            graphGr.DrawLine( nubRingPen, this._leftNub.X + mw, this._leftNub.Y - nubR + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y + mh );
                            graphGr.DrawLine( nubRingPen, this._leftNub.X + nubR + mw, this._leftNub.Y + mh,
                                                this._leftNub.X + mw, this._leftNub.Y + nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._leftNub.X + mw, this._leftNub.Y + nubR + mh,
                                                this._leftNub.X - nubR + mw, this._leftNub.Y + mh );
                            graphGr.DrawLine( nubRingPen, this._leftNub.X - nubR + mw, this._leftNub.Y + mh,
                                                this._leftNub.X + mw, this._leftNub.Y - nubR + mh );
                            
                            graphGr.DrawLine( nubLinePen, this._leftNub.X + mw, this._leftNub.Y - nubR + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y + mh );
                            graphGr.DrawLine( nubLinePen, this._leftNub.X + nubR + mw, this._leftNub.Y + mh,
                                                this._leftNub.X + mw, this._leftNub.Y + nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._leftNub.X + mw, this._leftNub.Y + nubR + mh,
                                                this._leftNub.X - nubR + mw, this._leftNub.Y + mh );
                            graphGr.DrawLine( nubLinePen, this._leftNub.X - nubR + mw, this._leftNub.Y + mh,
                                                this._leftNub.X + mw, this._leftNub.Y - nubR + mh );

                            graphGr.DrawLine( nubRingPen, this._rightNub.X + mw, this._rightNub.Y - nubR + mh,
                                                this._rightNub.X + nubR + mw, this._rightNub.Y + mh );
                            graphGr.DrawLine( nubRingPen, this._rightNub.X + nubR + mw, this._rightNub.Y + mh,
                                                this._rightNub.X + mw, this._rightNub.Y + nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._rightNub.X + mw, this._rightNub.Y + nubR + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y + mh );
                            graphGr.DrawLine( nubRingPen, this._rightNub.X - nubR + mw, this._rightNub.Y + mh,
                                                this._rightNub.X + mw, this._rightNub.Y - nubR + mh );
                            
                            graphGr.DrawLine( nubLinePen, this._rightNub.X + mw, this._rightNub.Y - nubR + mh,
                                                this._rightNub.X + nubR + mw, this._rightNub.Y + mh );
                            graphGr.DrawLine( nubLinePen, this._rightNub.X + nubR + mw, this._rightNub.Y + mh,
                                                this._rightNub.X + mw, this._rightNub.Y + nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._rightNub.X + mw, this._rightNub.Y + nubR + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y + mh );
                            graphGr.DrawLine( nubLinePen, this._rightNub.X - nubR + mw, this._rightNub.Y + mh,
                                                this._rightNub.X + mw, this._rightNub.Y - nubR + mh );
                            break;
                        case NubDrawStyle.POINTER:
                            // Left nub points left
                            graphGr.DrawLine( nubRingPen, this._leftNub.X + nubR + mw, this._leftNub.Y - nubR + mh,
                                                this._leftNub.X - nubR + mw, this._leftNub.Y + mh );
                            graphGr.DrawLine( nubRingPen, this._leftNub.X - nubR + mw, this._leftNub.Y + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y + nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._leftNub.X + nubR + mw, this._leftNub.Y + nubR + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y - nubR + mh );
                            
                            graphGr.DrawLine( nubLinePen, this._leftNub.X + nubR + mw, this._leftNub.Y - nubR + mh,
                                                this._leftNub.X - nubR + mw, this._leftNub.Y + mh );
                            graphGr.DrawLine( nubLinePen, this._leftNub.X - nubR + mw, this._leftNub.Y + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y + nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._leftNub.X + nubR + mw, this._leftNub.Y + nubR + mh,
                                                this._leftNub.X + nubR + mw, this._leftNub.Y - nubR + mh );

                            // Right nub points right
                            graphGr.DrawLine( nubRingPen, this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh,
                                                this._rightNub.X + nubR + mw, this._rightNub.Y + mh );
                            graphGr.DrawLine( nubRingPen, this._rightNub.X + nubR + mw, this._rightNub.Y + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y + nubR + mh );
                            graphGr.DrawLine( nubRingPen, this._rightNub.X - nubR + mw, this._rightNub.Y + nubR + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh );
                            
                            graphGr.DrawLine( nubLinePen, this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh,
                                                this._rightNub.X + nubR + mw, this._rightNub.Y + mh );
                            graphGr.DrawLine( nubLinePen, this._rightNub.X + nubR + mw, this._rightNub.Y + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y + nubR + mh );
                            graphGr.DrawLine( nubLinePen, this._rightNub.X - nubR + mw, this._rightNub.Y + nubR + mh,
                                                this._rightNub.X - nubR + mw, this._rightNub.Y - nubR + mh );
                            break;
                    }
                }
            }

            nubLinePen.Dispose();
            nubRingPen.Dispose();
        }

        /// <summary>
        /// Nothing is drawn when labels are off, the label is null or empty, or IsFilterUsed is
        /// false. The text is centered on the center frequency. It is placed above the peak when
        /// the band's gain exceeds the bandpass gain and below it otherwise, half the enlarged
        /// handle diameter away, so it clears the handle.
        /// </summary>
        public override void DrawLabels( Graphics graphGr )
        {
            if ( this._parentGraph == null || !this._parentGraph.PeqLabelCurves )
            {
                return;
            }

            if ( this._curveLabel == null || this._curveLabel == "" )
            {
                return;
            }

            if ( !this.IsFilterUsed )
            {
                return;
            }

            // Get the gain of the band pass filter.
            double bpGain = this._parentChannel.BandpassGain;

            // Compute filter gain as the sum of this filter's gain and the overall bandpass filter gain.
            float yy = this._parentGraph.ConvertGainToY( this._gainDB + bpGain );
            float xx = this._parentGraph.ConvertFreqToX( this.CenterFreq );
            int w = this._parentGraph.MarginWidth;
            int h = this._parentGraph.MarginHeight;

            SizeF s = TeltaNexControl.MeasureString( graphGr, this._curveLabel, base.Font );

            // offx subtracts half the measured text width so the label is centered on the peak
            // column, with the margin added as for the curve vertices.
            int offx = (int)Math.Round( xx + w - (s.Width / 2.0f) );
            float nubR = this._parentGraph.NubDiameterEx / 2.0f;
            int offy;
            if ( this._gainDB > bpGain )
            {
                offy = (int)Math.Round( yy + h - s.Height - nubR );  // Above curve
            }
            else
            {
                offy = (int)Math.Round( yy + h + nubR );             // Below curve
            }

            // Draw shadow behind label
            Color fc = this._parentGraph.ForeColor;
            SolidBrush fb = new SolidBrush( fc );
            // A shadow color is picked by summing the foreground's RGB bytes against 192. Gray
            // (100, 100, 100) sums to 300 and gets a black shadow; navy (0, 0, 128) sums to 128
            // and gets white. The shadow is drawn one pixel down and right, before the text.
            int g = fc.R + fc.G + fc.B;
            Color sc;
            if ( g > 192 )
            {
                sc = Color.Black;
            }
            else
            {
                sc = Color.White;
            }
            SolidBrush sb = new SolidBrush( sc );
            
            graphGr.DrawString( this._curveLabel, this._parentGraph.CurveFont, sb, offx + 1, offy + 1 );
            graphGr.DrawString( this._curveLabel, this._parentGraph.CurveFont, fb, offx, offy );
            fb.Dispose();
            sb.Dispose();
        }

        /// <summary>
        /// Does nothing during initialization. Otherwise it rebuilds the sections and band edges
        /// from the current fields; the setters, Attached and StateVariableValueChanged call it
        /// after changing those fields.
        /// </summary>
        public void ComputeCoefficients()
        {
            if ( this._inInitialization )
            {
                return;
            }

            FilterGenus genus = this.CurveGenus;
            // Shelf and Linkwitz-Riley genera are described by slope, which SlopeToQ turns into an
            // equivalent q together with the gain. Other genera use Q directly. The same q sets
            // both the sections and the band edges, so the secondary handles track the drawn
            // bandwidth.
            if ( genus == FilterGenus.SHELF || genus == FilterGenus.LINKWITZ_RILEY )
            {
                double q = FilterMath.SlopeToQ( this._slope, this._gainDB );
                this._biquadCoeffs = FilterMath.ComputeCoefficients( this._gainDB, this._centerFreq, q, this._filterType );
                // QToHz takes true for the lower edge and false for the upper; ComputeNubs uses
                // them for the left and right handles.
                this._leftQFreq    = FilterMath.QToHz( q, this._centerFreq, true );
                this._rightQFreq   = FilterMath.QToHz( q, this._centerFreq, false );
            }
            else
            {
                this._biquadCoeffs = FilterMath.ComputeCoefficients( this._gainDB, this._centerFreq, this._Q, this._filterType );
                this._leftQFreq    = FilterMath.QToHz( this._Q, this._centerFreq, true );
                this._rightQFreq   = FilterMath.QToHz( this._Q, this._centerFreq, false );
            }
        }

        /// <summary>
        /// Computes the magnitude of the gain at the provided frequency. 
        /// </summary>
        /// <param name="frequency">in Hz</param>
        /// <returns>Magnitude of gain as a ratio of actual gain to unity.</returns>
        public override double ComputeGain( double frequency )
        {
            if ( this._biquadCoeffs == null )
            {
                return ( 1.0 );
            }

            double omega = FilterMath.ComputeOmega( frequency );

            double gain = 1.0;
            double numr1, numr2, denr1, denr2, gainDB;

            // Each section contributes |C·ωc² - A·ω² + j·B·ωc·ω| divided by |F·ωc² - D·ω² +
            // j·E·ωc·ω|, and the section ratios are multiplied to give the cascade's linear
            // magnitude. At ω = 0 a section reduces to |C| / |F|, and at very high ω it approaches
            // |A| / |D|. The local gainDB holds one section's linear ratio, not decibels.
            foreach ( BiquadCoeff bc in this._biquadCoeffs )
            {
                numr1 = bc.C * bc.OmegaC * bc.OmegaC - bc.A * omega * omega;
                numr2 = bc.B * bc.OmegaC * omega;
                denr1 = bc.F * bc.OmegaC * bc.OmegaC - bc.D * omega * omega;
                denr2 = bc.E * bc.OmegaC * omega;

                gainDB = Math.Sqrt( numr1 * numr1 + numr2 * numr2 ) / Math.Sqrt( denr1 * denr1 + denr2 * denr2 );

                gain *= gainDB;
            }

            return ( gain );
        }
        #endregion Draw Overrides

        /// <summary>
        /// Hidden, unserialized view of the items as PEQ_Params sets; the Parameters setter
        /// flattens sets back into items, and the copy constructor uses both directions.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override GraphParamBase[] Parameters
        {
            get
            {
                if ( this._StateVariableItems == null || this._StateVariableItems.Count == 0 )
                {
                    return ( null );
                }

                // included "active" state
                int i, numParams = 0;

                // The first item's NubID marks where each set begins, so a list ordered frequency,
                // gain, Q, frequency, gain, Q yields two sets. The first pass counts recurrences
                // of that leading NubID, only when its value is above 0, to size the array. The
                // second pass starts a new set at each recurrence and files every item into the
                // current set by its NubID.
                ParameterIndex _preNub = ParameterIndex.NONE;
                for ( i = 0; i < this._StateVariableItems.Count; ++i )
                {
                    StateVariableItem svi = (StateVariableItem)this._StateVariableItems[ i ];
                    ParameterIndex nub = (ParameterIndex)svi.NubID;

                    if ( _preNub == ParameterIndex.NONE )
                    {
                        _preNub = nub;
                    }

                    if ( nub == _preNub && nub > 0 )
                    {
                        numParams++;
                    }
                }

                PEQ_Params[] newParams = new PEQ_Params[ numParams ];

                int newParamcounter = 0;
                PEQ_Params working = null;                                                  // active working PEQ parameter

                for ( i = 0; i < _StateVariableItems.Count; ++i )
                {
                    StateVariableItem svi = (StateVariableItem)this._StateVariableItems[ i ];
                    ParameterIndex nub = (ParameterIndex)svi.NubID;

                    if ( _preNub == nub )
                    {
                        working = new PEQ_Params();
                        newParams[ newParamcounter ] = working;
                        newParamcounter++;
                    }

                    // An item whose NubID matches none of these cases joins no set. A second item
                    // of the same kind within one set replaces the first.
                    switch ( svi.NubID )
                    {
                        case (int)ParameterIndex.ACTIVE:
                            working._ActiveSVI = svi;
                            break;
                        case (int)ParameterIndex.FREQUENCY:
                            working._FrequencySVI = svi;
                            break;
                        case (int)ParameterIndex.GAIN:
                            working._GainSVI = svi;
                            break;
                        case (int)ParameterIndex.Q:
                            working._QSVI = svi;
                            break;
                        case (int)ParameterIndex.SLOPE:
                            working._SlopeSVI = svi;
                            break;
                        case (int)ParameterIndex.FILTER:
                            working._FilterTypeSVI = svi;
                            break;
                    }
                }

                return ( newParams );

            }
            // Null clears the items. Otherwise two passes with the same tests first count and then
            // collect each set's items in the fixed order frequency, gain, Q, slope, filter type,
            // active, skipping null items and ParamID 0xffff, so the array is sized exactly. With
            // frequency first, the getter regroups the list into the same sets whenever every set
            // has a frequency item.
            set
            {
                if ( value == null )
                {
                    StateVariableItems = null;
                    return;
                }

                // Determine number of StateVariableItems needed
                int numSVIs = 0;
                int cnt;
                for ( cnt = 0; cnt < value.Length; ++cnt )
                {
                    PEQ_Params working = (PEQ_Params)value[cnt];

                    // A StateVariableItems may be defined by design but not available at run time.
                    // In this case the matching Parameter will have ParamId of 0xffff because 
                    // the parameter was null at Device load time

                    if ( working._FrequencySVI != null && working._FrequencySVI.ParamID != 0xffff )
                    {
                        numSVIs++;
                    }

                    if ( working._GainSVI != null && working._GainSVI.ParamID != 0xffff )
                    {
                        numSVIs++;
                    }

                    if ( working._QSVI != null && working._QSVI.ParamID != 0xffff )
                    {
                        numSVIs++;
                    }

                    if ( working._SlopeSVI != null && working._SlopeSVI.ParamID != 0xffff )
                    {
                        numSVIs++;
                    }

                    if ( working._FilterTypeSVI != null && working._FilterTypeSVI.ParamID != 0xffff )
                    {
                        numSVIs++;
                    }

                    if ( working._ActiveSVI != null && working._ActiveSVI.ParamID != 0xffff )
                    {
                        numSVIs++;
                    }
                }

                StateVariableItem[] newSVIs = new StateVariableItem[numSVIs];

                // Create new state variable nub set definition
                cnt = 0;
                for ( int svlCount = 0; svlCount < value.Length; ++svlCount )
                {
                    PEQ_Params working = (PEQ_Params)value[svlCount];

                    if ( working._FrequencySVI != null && working._FrequencySVI.ParamID != 0xffff )
                    {
                        newSVIs[ cnt++ ] = working._FrequencySVI;
                    }

                    if ( working._GainSVI != null && working._GainSVI.ParamID != 0xffff )
                    {
                        newSVIs[ cnt++ ] = working._GainSVI;
                    }

                    if ( working._QSVI != null && working._QSVI.ParamID != 0xffff )
                    {
                        newSVIs[ cnt++ ] = working._QSVI;
                    }

                    if ( working._SlopeSVI != null && working._SlopeSVI.ParamID != 0xffff )
                    {
                        newSVIs[ cnt++ ] = working._SlopeSVI;
                    }

                    if ( working._FilterTypeSVI != null && working._FilterTypeSVI.ParamID != 0xffff )
                    {
                        newSVIs[ cnt++ ] = working._FilterTypeSVI;
                    }

                    if ( working._ActiveSVI != null && working._ActiveSVI.ParamID != 0xffff )
                    {
                        newSVIs[ cnt++ ] = working._ActiveSVI;
                    }
                }

                // Each collected item is initialized before the list is installed. Installing goes
                // through the StateVariableItems setter, so the parent graph then reassesses its
                // attach mode.
                for ( int loopCnt = 0; loopCnt < cnt; loopCnt++ )
                {
                    this.InitStateVariableItem( newSVIs[ loopCnt ] );
                }

                this.StateVariableItems = newSVIs;
            }
        }

        #region ZoneControl Methods

        /// <summary>
        /// Serialized as content, so the designer writes the items themselves. Replacing the list
        /// asks the parent graph, if any, to reassess whether its controls are attached.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [Browsable( false )]
        public override StateVariableItem[] StateVariableItems
        {
            get
            {
                return base.StateVariableItems;
            }
            set
            {
                base.StateVariableItems = value;

                // Update control attach mode in due course
                if ( this._parentGraph != null )
                {
                    this._parentGraph.AssessControlAttachMode();
                }
            }
        }

        /// <summary>
        /// Returns during initialization. Otherwise it resets each non-null item's stateCache to
        /// the -1 sentinel for its kind, so the next notification for that item counts as a change
        /// unless the reading is exactly -1.
        /// </summary>
        public override void Attached()
        {
            if ( this._inInitialization )
            {
                return;
            }

            foreach ( StateVariableItem svi in this._StateVariableItems )
            {
                if ( svi == null )
                {
                    continue;
                }

                switch ( svi.nubIdx )
                {
                    case StateVariableItem.NubIndex.ACTIVE:
                        svi.stateCache = _activeStateCacheUnused; 
                        break;
                    case StateVariableItem.NubIndex.GAIN:
                        svi.stateCache = _gainStateCacheUnused; 
                        break;
                    case StateVariableItem.NubIndex.FREQUENCY:
                        svi.stateCache = _freqStateCacheUnused; 
                        break;
                    case StateVariableItem.NubIndex.Q:
                        svi.stateCache = _QStateCacheUnused; 
                        break;
                    case StateVariableItem.NubIndex.SLOPE:
                        svi.stateCache = _slopeStateCacheUnused; 
                        break;
                    case StateVariableItem.NubIndex.FILTER:
                        svi.stateCache = _filterTypeStateCacheUnused; 
                        break;
                }

            }

            // The base attach runs after the caches are reset, and coefficients are then computed
            // from the fields, followed by a redraw.
            base.Attached();

            this.ComputeCoefficients();
            this.InvalidateHelper();
        }


        /// <summary>
        /// Works in two passes. The first picks the primary item for each kind. The second handles
        /// every item bound to the given object and SV id: it compares a reading with the item's
        /// stateCache, stores it and marks a redraw. Only when that item is the primary one is its
        /// unit value copied into the field and coefficients flagged. Coefficients are rebuilt once
        /// and the curve redraws once, however many items matched.
        /// </summary>
        public override void StateVariableValueChanged( TELTANEX.VALRIBEX.Storage.Object obj, UInt16 svid )
        {
            StateVariableItem activeSVI = null;
            StateVariableItem freqSVI = null;
            StateVariableItem gainSVI = null;
            StateVariableItem QSVI = null;
            StateVariableItem slopeSVI = null;
            StateVariableItem filtrTypSVI = null;

            float currentState = 0;
            bool stateChanged = false;
            bool coefficientsChanged = false;

            // The primary item of each kind is the first non-null item with that NubID; later
            // duplicates never replace it, so list order decides which item drives the fields.
            foreach ( StateVariableItem svi in this._StateVariableItems )
            {
                if ( svi == null )
                {
                    continue;
                }

                UInt16 nubID = svi.NubID;
                switch ( nubID )
                {
                    case (int)ParameterIndex.ACTIVE:
                        if ( activeSVI == null )
                        {
                            activeSVI = svi;
                        }
                        break;
                    case (int)ParameterIndex.GAIN:
                        if ( gainSVI == null )
                        {
                            gainSVI = svi;
                        }
                        break;
                    case (int)ParameterIndex.FREQUENCY:
                        if ( freqSVI == null )
                        {
                            freqSVI = svi;
                        }
                        break;
                    case (int)ParameterIndex.Q:
                        if ( QSVI == null )
                        {
                            QSVI = svi;
                        }
                        break;
                    case (int)ParameterIndex.SLOPE:
                        if ( slopeSVI == null )
                        {
                            slopeSVI = svi;
                        }
                        break;
                    case (int)ParameterIndex.FILTER:
                        if ( filtrTypSVI == null )
                        {
                            filtrTypSVI = svi;
                        }
                        break;
                }
            }

            foreach ( StateVariableItem newSvi in this._StateVariableItems )
            {
                if ( newSvi == null )
                {
                    continue;
                }

                if ( newSvi.OBJ == obj && newSvi.svID == svid && newSvi.SV != null )
                {
                    switch ( newSvi.NubID )
                    {
                        // The active flag is cached as 1 or 0. Only the primary active item sets
                        // the field, and the others still cause a redraw.
                        case (int)ParameterIndex.ACTIVE:
                            if ( newSvi.SV is IHProActiveSV )
                            {
                                IHProActiveSV svHpAct = (IHProActiveSV)newSvi.SV;
                                bool active = svHpAct.Active;
                                currentState = active ? 1 : 0;

                                if ( newSvi.stateCache != currentState )
                                {
                                    newSvi.stateCache = currentState;
                                    stateChanged = true;

                                    if ( newSvi == activeSVI )
                                    {
                                        this._active = active;
                                    }
                                }
                            }
                            break;
                        case (int)ParameterIndex.GAIN:
                            // Change is detected on UnitPosition, but the field takes UnitValue.
                            // Because stateCache is a float, positions that differ only beyond
                            // float precision count as unchanged.
                            currentState = (float)newSvi.SV.UnitPosition;

                            if ( newSvi.stateCache != currentState )
                            {
                                newSvi.stateCache = currentState;
                                stateChanged = true;

                                if ( newSvi == gainSVI )
                                {
                                    this._gainDB = newSvi.SV.UnitValue;
                                    coefficientsChanged = true;

                                    // Raised inside the loop, before ComputeCoefficients runs at
                                    // the end of this method, so a listener sees the new gain but
                                    // the previous coefficients.
                                    if ( this._gainDBChanged != null )
                                    {
                                        this._gainDBChanged();
                                    }
                                }
                            }
                            break;
                        case (int)ParameterIndex.FREQUENCY:
                            currentState = (float)newSvi.SV.UnitPosition;

                            if ( newSvi.stateCache != currentState )
                            {
                                newSvi.stateCache = currentState;
                                stateChanged = true;

                                if ( newSvi == freqSVI )
                                {
                                    this._centerFreq = newSvi.SV.UnitValue;
                                    coefficientsChanged = true;
                                }
                            }

                            // The block label is refreshed from the primary frequency item on
                            // every matching notification, changed or not, when its SV provides
                            // one.
                            if ( newSvi == freqSVI && newSvi.SV is IHProBlockLabelSV )
                            {
                                this._blockLabel = ((IHProBlockLabelSV)newSvi.SV).BlockLabel;
                            }
                            break;
                        case (int)ParameterIndex.Q:
                            currentState = (float)newSvi.SV.UnitPosition;

                            if ( newSvi.stateCache != currentState )
                            {
                                newSvi.stateCache = currentState;
                                stateChanged = true;

                                if ( newSvi == QSVI )
                                {
                                    this._Q = newSvi.SV.UnitValue;
                                    coefficientsChanged = true;
                                }
                            }
                            break;
                        case (int)ParameterIndex.SLOPE:
                            currentState = (float)newSvi.SV.UnitPosition;

                            if ( newSvi.stateCache != currentState )
                            {
                                newSvi.stateCache = currentState;
                                stateChanged = true;

                                if ( newSvi == slopeSVI )
                                {
                                    this._slope = newSvi.SV.UnitValue;
                                    coefficientsChanged = true;
                                }
                            }
                            break;
                        case (int)ParameterIndex.FILTER:
                            if ( newSvi.SV is IHProFilterTypeSV )
                            {
                                IHProFilterTypeSV svHpFt = (IHProFilterTypeSV)newSvi.SV;
                                FilterType ft = svHpFt.Filter;
                                // The filter type is cached as its integer value, so the
                                // comparison with the -1 sentinel works as it does for the numeric
                                // kinds.
                                currentState = (int)ft;

                                if ( newSvi.stateCache != currentState )
                                {
                                    newSvi.stateCache = currentState;
                                    stateChanged = true;

                                    if ( newSvi == filtrTypSVI )
                                    {
                                        this._filterType = ft;
                                        coefficientsChanged = true;
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            // Nothing is recomputed or redrawn when the notification matched no item or repeated
            // cached readings.
            if ( coefficientsChanged )
            {
                this.ComputeCoefficients();
            }

            if ( stateChanged )
            {
                this.InvalidateHelper();
            }
        }

        /// <summary>
        /// After a type change, the value the new genus uses is pushed again to its primary item:
        /// slope for shelves, and Q for parametric, notch and variable-Q, each written and read
        /// back as in the setters. Other genera push nothing. The Filter setter calls this before
        /// ComputeCoefficients, so the read-back value is the one the sections use.
        /// </summary>
        protected void HandleFilterTypeSwitch()
        {
            if ( this.CurveGenus == FilterGenus.SHELF )
            {
                // Update associated SV right away
                StateVariableItem svi = this.GetPrimarySVItem( StateVariableItem.NubIndex.SLOPE );
                if ( svi != null && svi.SV != null )
                {
                    svi.SV.UnitValue = this._slope;
                    this._slope = svi.SV.UnitValue;
                    base.UpdateShadowSVs( svi );
                }
            }
            else if ( this.CurveGenus == FilterGenus.PARAMETRIC ||
                        this.CurveGenus == FilterGenus.NOTCH ||
                            this.CurveGenus == FilterGenus.VARIABLE_Q )
            {
                // Update associated SV right away
                StateVariableItem svi = this.GetPrimarySVItem( StateVariableItem.NubIndex.Q );
                if ( svi != null && svi.SV != null )
                {
                    svi.SV.UnitValue = this._Q;
                    this._Q = svi.SV.UnitValue;
                    base.UpdateShadowSVs( svi );
                }
            }
        }

        /// <summary>
        /// Appends one sentence to the builder shared through the SV control class, starting a new
        /// line when it already holds text. Curve and channel numbers are shown one-based. With no
        /// curve label, curve index 2, an unlabeled channel number 0, which "gain" and what
        /// "unattached", the text is: PEQ gain param on curve 3 on filter 1 is unattached.
        /// </summary>
        private void FormatAlertAttachMessage( string which, string what )
        {
            if ( TeltaNexSVControl.s_alertBuilder.Length > 0 )
            {
                TeltaNexSVControl.s_alertBuilder.AppendLine();
            }

            TeltaNexSVControl.s_alertBuilder.Append( "PEQ " );
            TeltaNexSVControl.s_alertBuilder.Append( which );
            TeltaNexSVControl.s_alertBuilder.Append( " param on curve " );
            if ( this._curveLabel != null )
            {
                TeltaNexSVControl.s_alertBuilder.Append( this._curveLabel.ToString() );
            }
            else
            {
                TeltaNexSVControl.s_alertBuilder.Append( (this._curveIndex + 1).ToString() );
            }

            if ( this.ParentChannel != null )
            {
                TeltaNexSVControl.s_alertBuilder.Append( " on filter " );
                if ( this.ParentChannel.ChannelLabel != null )
                {
                    TeltaNexSVControl.s_alertBuilder.Append( this.ParentChannel.ChannelLabel );
                }
                else
                {
                    TeltaNexSVControl.s_alertBuilder.Append( (this.ParentChannel.ChannelNumber + 1).ToString() );
                }
            }

            TeltaNexSVControl.s_alertBuilder.Append( " is " );
            TeltaNexSVControl.s_alertBuilder.Append( what );
            TeltaNexSVControl.s_alertBuilder.Append( "." );
        }

        /// <summary>
        /// Starts from Attached and only downgrades. When InDevStudioMode is set, the only test is
        /// whether any items exist, and no alert text is written. Otherwise a missing primary
        /// frequency or gain item gives Unattached, and any item whose SV is null gives Detached.
        /// Because that loop runs last, Detached wins when both apply.
        /// </summary>
        public override void AssessControlAttachMode()
        {
            this._controlAttachMode = ControlAttachMode.Attached;

            if ( this.InDevStudioMode )
            {
                if ( this._StateVariableItems == null || this._StateVariableItems.Count == 0 )
                {
                    this._controlAttachMode = ControlAttachMode.Unattached;
                }

                return;
            }

            if ( this.GetPrimarySVItem( StateVariableItem.NubIndex.FREQUENCY ) == null )
            {
                FormatAlertAttachMessage( "frequency", "unattached" );
                this._controlAttachMode = ControlAttachMode.Unattached;
            }

            if ( this.GetPrimarySVItem( StateVariableItem.NubIndex.GAIN ) == null )
            {
                FormatAlertAttachMessage( "gain", "unattached" );
                this._controlAttachMode = ControlAttachMode.Unattached;
            }

            // Each item with a null SV adds its own "no longer valid" line. Nub kinds outside the
            // switch still set Detached but add no text.
            foreach ( StateVariableItem svi in this._StateVariableItems )
            {
                if ( svi.SV == null )
                {
                    this._controlAttachMode = ControlAttachMode.Detached;

                    switch ( svi.nubIdx )
                    {
                        case StateVariableItem.NubIndex.ACTIVE:
                            FormatAlertAttachMessage( "active", "no longer valid" );
                            break;
                        case StateVariableItem.NubIndex.GAIN:
                            FormatAlertAttachMessage( "gain", "no longer valid" );
                            break;
                        case StateVariableItem.NubIndex.FREQUENCY:
                            FormatAlertAttachMessage( "frequency", "no longer valid" );
                            break;
                        case StateVariableItem.NubIndex.Q:
                            FormatAlertAttachMessage( "Q", "no longer valid" );
                            break;
                        case StateVariableItem.NubIndex.SLOPE:
                            FormatAlertAttachMessage( "slope", "no longer valid" );
                            break;
                        case StateVariableItem.NubIndex.FILTER:
                            FormatAlertAttachMessage( "filter type", "no longer valid" );
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Starts from full access and lets CheckSVAccess look only at the active, filter-type,
        /// frequency and gain items; Q and slope items never change readability or writability
        /// here. The curve then redraws to show the resulting access state.
        /// </summary>
        public override void StateVariableAccessChanged()
        {
            this.IsReadable = true;
            this.IsWriteable = true;

            foreach ( StateVariableItem svi in this._StateVariableItems )
            {
                StateVariable sv = svi.SV;
                if ( sv != null )
                {
                    if ( svi.NubID == (int)ParameterIndex.ACTIVE ||
                            svi.NubID == (int)ParameterIndex.FILTER ||
                            svi.NubID == (int)ParameterIndex.FREQUENCY ||
                            svi.NubID == (int)ParameterIndex.GAIN )
                    {
                        this.CheckSVAccess( sv );
                    }
                }
            }

            this.InvalidateHelper();
        }

        /// <summary>
        /// Returns each value to its primary SV's default converted to a unit value, or to fixed
        /// fallbacks (0 dB, 1000 Hz, Q 4, slope 4, parametric) when no such SV exists. Each
        /// assignment goes through its setter, so SVs are written and coefficients recomputed after
        /// every step. The band ends deselected in the graph, inactive and not selected.
        /// </summary>
        public override void ResetCurve()
        {
            StateVariable sv = this.GetPrimarySV( StateVariableItem.NubIndex.GAIN );
            if ( sv != null )
            {
                this.GainDB = sv.ValueToUnitValue( sv.DefaultValue );
            }
            else
            {
                this.GainDB = 0.0;
            }

            sv = this.GetPrimarySV( StateVariableItem.NubIndex.FREQUENCY );
            if ( sv != null )
            {
                this.CenterFreq = sv.ValueToUnitValue( sv.DefaultValue );
            }
            else
            {
                this.CenterFreq = 1000;
            }

            sv = this.GetPrimarySV( StateVariableItem.NubIndex.Q );
            if ( sv != null )
            {
                this.Q = sv.ValueToUnitValue( sv.DefaultValue );
            }
            else
            {
                this.Q = 4.0;
            }

            sv = this.GetPrimarySV( StateVariableItem.NubIndex.SLOPE );
            if ( sv != null )
            {
                this.Slope = sv.ValueToUnitValue( sv.DefaultValue );
            }
            else
            {
                this.Slope = 4.0;
            }

            sv = this.GetPrimarySV( StateVariableItem.NubIndex.FILTER );
            if ( sv != null && sv is IHProFilterTypeSV )
            {
                // For the filter type, the SV's raw value is reset to its default and the type is
                // read back through the filter-type interface instead of converting a unit value.
                sv.Value = sv.DefaultValue;
                IHProFilterTypeSV svft = (IHProFilterTypeSV)sv;
                this.Filter = svft.Filter;
            }
            else
            {
                this.Filter = FilterType.Parametric;
            }


            // Deselect parameter
            if ( this.IsSelected && this._parentGraph != null )
            {
                // The graph is told to deselect first, while IsSelected is still true; the flags
                // are cleared after it.
                this._parentGraph.SetSelectedCurve( this.BandNumber, this.ChannelNumber, null );
            }

            // De-activate curve
            this.Active = false;

            // Deselect filter
            this.IsSelected = false;
        }

        /// <summary>
        /// Reports whether items bound to the same kind disagree. Per kind, the first item whose
        /// cache is not the -1 sentinel sets the reference, and any later item with a different
        /// cache returns true. Gain items cached 0.5 and 0.5 give false; 0.5 and 0.7 give true. An
        /// item still at -1 after the reference is set also counts as different. An empty list
        /// gives false.
        /// </summary>
        [Browsable( false )]
        public override bool MixedState
        {
            get
            {
                if ( this._StateVariableItems == null || this._StateVariableItems.Count == 0 )
                {
                    return ( false );
                }

                float active = -1;
                float freq = -1;
                float gain = -1;
                float Q = -1;
                float slope = -1;
                float filtrTyp = -1;

                foreach ( StateVariableItem svi in this._StateVariableItems )
                {
                    if ( svi == null )
                    {
                        continue;
                    }

                    switch ( svi.NubID )
                    {
                        case (int)ParameterIndex.ACTIVE:
                            if ( svi.stateCache != _activeStateCacheUnused && active == -1 )
                            {
                                active = svi.stateCache;
                            }
                            else if ( svi.stateCache != active )
                            {
                                return ( true );
                            }
                            break;
                        case (int)ParameterIndex.FREQUENCY:
                            if ( svi.stateCache != _freqStateCacheUnused && freq == -1 )
                            {
                                freq = svi.stateCache;
                            }
                            else if ( svi.stateCache != freq )
                            {
                                return ( true );
                            }
                            break;
                        case (int)ParameterIndex.GAIN:
                            if ( svi.stateCache != _gainStateCacheUnused && gain == -1 )
                            {
                                gain = svi.stateCache;
                            }
                            else if ( svi.stateCache != gain )
                            {
                                return ( true );
                            }
                            break;
                        case (int)ParameterIndex.Q:
                            if ( svi.stateCache != _QStateCacheUnused && Q == -1 )
                            {
                                Q = svi.stateCache;
                            }
                            else if ( svi.stateCache != Q )
                            {
                                return ( true );
                            }
                            break;
                        case (int)ParameterIndex.SLOPE:
                            if ( svi.stateCache != _slopeStateCacheUnused && slope == -1 )
                            {
                                slope = svi.stateCache;
                            }
                            else if ( svi.stateCache != slope )
                            {
                                return ( true );
                            }
                            break;
                        case (int)ParameterIndex.FILTER:
                            if ( svi.stateCache != _filterTypeStateCacheUnused && filtrTyp == -1 )
                            {
                                filtrTyp = svi.stateCache;
                            }
                            else if ( svi.stateCache != filtrTyp )
                            {
                                return ( true );
                            }
                            break;
                    }
                }

                return ( false );
            }
        }

        /// <summary>
        /// Hit-tests the filled area, not just the outline. The column is converted to a frequency,
        /// the curve's y there is computed with the bandpass gain added, and the point must lie
        /// strictly between that y and the baseline's y. For ZERO_FILL and BANDPASS_FILL the sign
        /// of the gain decides which bound is the larger y, while BASE_FILL always takes the
        /// baseline as larger. Design mode and a 0 dB band return false.
        /// </summary>
        public override bool PointOnCurve( int xx, int yy )
        {
            if ( base.ParentGraphInDesignMode )
            {
                return ( false );
            }

            if ( this._gainDB == 0.0 )
            {
                return ( false );
            }

            double bpGain = 0;
            if ( this._parentChannel != null )
            {
                bpGain = this._parentChannel.BandpassGain;
            }

            double freq = this._parentGraph.ConvertXToFreq( xx );
            double gainDb = this.ComputeGainDB( freq ) + bpGain;

            float yPos = this._parentGraph.ConvertGainToY( gainDb );
            bool retVal = false;
            float baseGainY = 0;
            switch ( this.FillStyle )
            {
                case CurveFillStyle.ZERO_FILL:
                    baseGainY = this._parentGraph.ConvertGainToY( 0.0 );
                    if ( this._gainDB > 0.0 )
                    {
                        retVal = yy > yPos && yy < baseGainY;
                    }
                    else
                    {
                        retVal = yy < yPos && yy > baseGainY;
                    }
                    break;
                case CurveFillStyle.BANDPASS_FILL:
                    baseGainY = this._parentGraph.ConvertGainToY( bpGain );
                    if ( this._gainDB > 0.0 )
                    {
                        retVal = yy > yPos && yy < baseGainY;
                    }
                    else
                    {
                        retVal = yy < yPos && yy > baseGainY;
                    }
                    break;
                case CurveFillStyle.BASE_FILL:
                    baseGainY = this._parentGraph.ConvertGainToY( this._parentGraph.MinGain );
                    retVal = yy > yPos && yy < baseGainY;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Tests the point against the positions from the last ComputeNubs, using half the enlarged
        /// diameter as radius and squared distances. With diameter 10 the squared radius is 25, so
        /// a point 3 px across and 4 px down (25) misses because the test is strict. Edge handles
        /// are tested before the center and win where they overlap. A hit latches the handle if
        /// asked and always sets the hover field; a miss resets both to NONE, the latched one only
        /// when latching.
        /// </summary>
        public override bool PointOnNubs( int X, int Y, bool latch )
        {
            if ( this.ShouldDrawNubs() == false )
            {
                return ( false );
            }

            // Get the gain of the band pass filter.
            double bpGain = this._parentChannel.BandpassGain;

            float nubD = this._parentGraph.NubDiameterEx;
            float nubR = nubD / 2.0f;
            float nubRSqr = nubR * nubR;
            float dx, dy;

            if ( this.UsesQSlopeParams )
            {
                if ( this._parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL ||
                    this._parentGraph.NubDrawPeqWhich == NubDrawWhich.SECONDARY )
                {
                    // Compare position with nub locations
                    dx = this._leftNub.X - X;
                    dy = this._leftNub.Y - Y;
                    if ( dx * dx + dy * dy < nubRSqr )
                    {
                        if ( latch )
                        {
                            this._selectedNub = SelectedNub.LEFT_Q_NUB;
                        }

                        this._overNub = SelectedNub.LEFT_Q_NUB;

                        return ( true );
                    }

                    dx = this._rightNub.X - X;
                    dy = this._rightNub.Y - Y;
                    if ( dx * dx + dy * dy < nubRSqr )
                    {
                        if ( latch )
                        {
                            this._selectedNub = SelectedNub.RIGHT_Q_NUB;
                        }

                        this._overNub = SelectedNub.RIGHT_Q_NUB;

                        return ( true );
                    }
                }

            }


            if ( this._parentGraph.NubDrawPeqWhich == NubDrawWhich.ALL ||
                this._parentGraph.NubDrawPeqWhich == NubDrawWhich.PRIMARY )
            {
                // Compare position with nub locations
                dx = this._centerNub.X - X;
                dy = this._centerNub.Y - Y;
                if ( dx * dx + dy * dy < nubRSqr )
                {
                    if ( latch )
                    {
                        this._selectedNub = SelectedNub.CENTER_NUB;
                    }

                    this._overNub = SelectedNub.CENTER_NUB;

                    return ( true );
                }
            }

            if ( latch )
            {
                this._selectedNub = SelectedNub.NONE;
            }

            this._overNub = SelectedNub.NONE;

            return ( false );
        }

        /// <summary>
        /// Turns a pointer position into values for the handle latched by the last hit test. It
        /// does nothing without a parent graph or write access, or when no handle is latched.
        /// </summary>
        public override void Drag( int X, int Y )
        {
            if ( this._parentGraph == null )
            {
                return;
            }

            if ( !this.IsWriteable )
            {
                return;
            }

            // Adjust the Y for the bandpass gain
            if ( this._parentChannel != null && this._parentChannel.BandpassGain != 0 )
            {
                // Get Y value for 0 db
                float zeroY = this._parentGraph.ConvertGainToY( 0 );

                // Get the Graph's Y representation of the overall gain
                float bandpassGainY = this._parentGraph.ConvertGainToY( this._parentChannel.BandpassGain );

                // Y is shifted by the rounded pixel distance between the 0 dB and bandpass lines,
                // so gain is read relative to the bandpass level. With 0 dB at y 100 and the
                // bandpass line at y 80, a drag to y 70 becomes y 90, which is 10 px above the 0
                // dB line just as the pointer was 10 px above the bandpass line.
                float dY = zeroY - bandpassGainY;
                Y += (int)( dY + 0.5 );
            }

            FilterGenus genus = this.CurveGenus;
            // The center handle moves frequency and gain together, with frequency set first, each
            // through its setter.
            if ( this._selectedNub == SelectedNub.CENTER_NUB )
            {
                this.CenterFreq = this._parentGraph.ConvertXToFreq( X );
                if ( base.ParentGraphInDesignMode )
                {
                    this.RefreshPropertyGrid( "CenterFreq" );
                }
                this.GainDB = this._parentGraph.ConvertYToGain( Y );
                if ( base.ParentGraphInDesignMode )
                {
                    this.RefreshPropertyGrid( "GainDB" );
                }
            }
            else if ( this._selectedNub == SelectedNub.LEFT_Q_NUB )
            {
                // Snap to left
                float centerX = this._parentGraph.ConvertFreqToX( this.CenterFreq );
                // The left handle cannot cross the center; its reflection on the right of the
                // center column is taken as the other band edge.
                if ( X > centerX )
                {
                    X = (int)Math.Floor( centerX );
                }

                // For shelves, the local q holds the center frequency and centerF holds its ratio
                // to the mirrored span. That ratio is capped at 128 and converted to a slope for
                // the current gain.
                if ( genus == FilterGenus.SHELF )
                {
                    double q, centerF, leftF, rightF;
                    q = this.CenterFreq;
                    leftF = this._parentGraph.ConvertXToFreq( X );
                    rightF = this._parentGraph.ConvertXToFreq( centerX + ( centerX - X ) );
                    centerF = q / ( rightF - leftF );
                    if ( centerF > 128.0 )
                    {
                        centerF = 128.0;
                    }
                    this.Slope = FilterMath.QToSlope( centerF, this._gainDB );
                    if ( base.ParentGraphInDesignMode )
                    {
                        this.RefreshPropertyGrid( "Slope" );
                    }
                }
                else if ( genus == FilterGenus.PARAMETRIC ||
                                genus == FilterGenus.NOTCH ||
                                    genus == FilterGenus.VARIABLE_Q )
                {
                    // Factor in size of nub and snap to nub
                    float nubD = this.IsSelected ? this._parentGraph.NubDiameterEx : this._parentGraph.NubDiameter;
                    // The diameter offset added in ComputeNubs is removed from both edges, and if
                    // no span remains (x2 >= x3) Q takes the cap of 128. Example: center at x 200,
                    // handle at 150, diameter 10: the edges become 160 and 240, and Q is
                    // CenterFreq over the frequency difference between them. A handle at 195 gives
                    // 205 >= 195, so Q is 128.
                    float x2 = X + nubD;
                    float x3 = centerX + ( centerX - X ) - nubD;
                    double q;
                    if ( x2 >= x3 )
                    {
                        q = 128.0;
                    }
                    else
                    {
                        double center, left, right;
                        center   = this.CenterFreq;
                        left     = this._parentGraph.ConvertXToFreq( x2 );
                        right    = this._parentGraph.ConvertXToFreq( x3 );
                        q = center / ( right - left );
                        if ( q > 128.0 )
                        {
                            q = 128.0;
                        }
                    }
                    this.Q = q;
                    if ( base.ParentGraphInDesignMode )
                    {
                        this.RefreshPropertyGrid( "Q" );
                    }
                }
            }
            else if ( this._selectedNub == SelectedNub.RIGHT_Q_NUB )
            {
                // Snap to right
                float centorX = this._parentGraph.ConvertFreqToX( this.CenterFreq );
                // Mirror of the left case: the right handle cannot pass the center, and its
                // reflection becomes the left edge.
                if ( X < centorX )
                {
                    X = (int)Math.Ceiling( centorX );
                }

                if ( genus == FilterGenus.SHELF )
                {
                    double q, center, left, right;
                    q = this.CenterFreq;
                    left = this._parentGraph.ConvertXToFreq( centorX - ( X - centorX ) );
                    right = this._parentGraph.ConvertXToFreq( X );
                    center = q / ( right - left );
                    if ( center > 128.0 )
                    {
                        center = 128.0;
                    }
                    this.Slope = FilterMath.QToSlope( center, this._gainDB );
                    if ( base.ParentGraphInDesignMode )
                    {
                        this.RefreshPropertyGrid( "Slope" );
                    }
                }
                else if ( genus == FilterGenus.PARAMETRIC ||
                                genus == FilterGenus.NOTCH ||
                                    genus == FilterGenus.VARIABLE_Q )
                {
                    // Factor in size of nub and snap to nub
                    float nubD = this.IsSelected ? this._parentGraph.NubDiameterEx : this._parentGraph.NubDiameter;
                    float x2 = centorX - ( X - centorX ) + nubD;
                    float x3 = X - nubD;
                    double q;
                    if ( x2 >= x3 )
                    {
                        q = 128.0;
                    }
                    else
                    {
                        double center, left, right;
                        center = this.CenterFreq;
                        left = this._parentGraph.ConvertXToFreq( x2 );
                        right = this._parentGraph.ConvertXToFreq( x3 );
                        q = center / ( right - left );
                        if ( q > 128.0 )
                        {
                            q = 128.0;
                        }
                    }
                    this.Q = q;
                    if ( base.ParentGraphInDesignMode )
                    {
                        this.RefreshPropertyGrid( "Q" );
                    }
                }
            }
        }
        #endregion ZoneControl Methods

        #region Serialization Methods

        /// <summary>
        /// The current field is passed as the default for each key. Fields are set directly, so no
        /// SV is written and coefficients are not recomputed; the curve keeps its previous sections
        /// until Attached or a setter runs ComputeCoefficients.
        /// </summary>
        public override void ReadProperties( Hashtable h )
        {
            base.ReadProperties( h );

            // Local filter type enum
            this._filterType = (FilterType)Safe.ToEnum( typeof( FilterType ), h["FilterType"], this._filterType );
            this._gainDB = Safe.ToDouble( h["Gain"], this._gainDB );
            this._centerFreq = Safe.ToDouble( h["Freq"], this._centerFreq );
            this._Q = Safe.ToDouble( h["Q"], this._Q );
            this._slope = Safe.ToDouble( h["Slope"], this._slope );
            this._active = Safe.ToBool( h["Active"], this._active );
        }

        /// <summary>
        /// Keys match ReadProperties, and the filter type is written by enum name. Hashtable.Add
        /// throws if a key is already present, so the base must not write these keys too.
        /// </summary>
        public override void WriteProperties( Hashtable h )
        {
            base.WriteProperties( h );

            // Local filter type enum
            h.Add( "FilterType",    this._filterType.ToString() );
            h.Add( "Gain",          this._gainDB.ToString() );
            h.Add( "Freq",          this._centerFreq.ToString() );
            h.Add( "Q",             this._Q.ToString() );
            h.Add( "Slope",         this._slope.ToString() );
            h.Add( "Active",        this._active.ToString() );
        }

        #endregion Serialization Methods

        /// <summary>
        /// Which handle is latched or under the pointer; NONE is both the default and the result of
        /// a missed hit test.
        /// </summary>
        public enum SelectedNub
        {
            NONE = 0,
            CENTER_NUB = 1,
            RIGHT_Q_NUB = 2,
            LEFT_Q_NUB = 3,
        }
	}
}
