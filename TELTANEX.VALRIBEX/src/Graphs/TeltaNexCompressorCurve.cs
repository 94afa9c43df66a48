/*
 * Draws and edits a compressor transfer curve on a parent graph, with each curve value held in
 * device state variables. AssignParameters turns the parameter list into state variable items. The
 * property setters write values into the primary item of each kind and copy them to its shadow
 * items. StateVariableValueChanged reads changed values back and uses each item's stateCache to
 * skip redraws when nothing moved; Attached resets those caches. Draw runs DrawCurve, which
 * computes the overshoot nub position, before DrawControlPoints. PointOnNubs hit-tests and latches
 * a control point, which Drag then turns back into curve values through the same setters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// Summary description for TeltaNexCompressorCurve.
    /// </summary>
    public class TeltaNexCompressorCurve: TeltaNexDynProcessorCurve
    {
        #region Constants...
        /// <summary>
        /// Each marker is the stateCache value meaning "no value cached yet" for one parameter
        /// kind. Attached writes them into the items, and GetCacheUnused and CacheState read them
        /// back. Because a cache holding a marker never equals a real state, the next
        /// StateVariableValueChanged always counts as a change and redraws.
        /// </summary>
        protected const float _activeStateCacheUnused = -1.0f;
        protected const float _attackStateCacheUnused = -1.0f;
        protected const float _gainStateCacheUnused = -1.0f;
        protected const float _holdStateCacheUnused = -1.0f;
        protected const float _kneeStateCacheUnused = -1.0f;
        protected const float _ratioStateCacheUnused = -1.0f;
        protected const float _releaseStateCacheUnused = -1.0f;
        protected const float _thresholdStateCacheUnused = -1.0f;
        protected const float _peakStopPlusStateCacheUnused = -1.0f;
        protected const float _overshootStateCacheUnused = -1.0f;
        #endregion

        #region Enums...
        /// <summary>
        /// Curve values that can be modified by the user
        /// </summary>
        public enum CurveModifier
        {
            /// <summary>
            /// Threshold value
            /// </summary>
            THRESHOLD,

            /// <summary>
            /// Ratio value
            /// </summary>
            RATIO,

            /// <summary>
            /// Gain value
            /// </summary>
            GAIN,

            /// <summary>
            /// Knee value
            /// </summary>
            KNEE,
            
            /// <summary>
            /// Overshoot value
            /// </summary>
            OVERSHOOT
        };

        /// <summary>
        /// Identifies the control point being dragged (_selectedCP, set by PointOnNubs only when
        /// latching) and the one under the cursor (_hoverOverCP, set on every hit test). Drag acts
        /// only on the latched point, and SetTheCursor picks a cursor from the hovered one.
        /// </summary>
        public enum SelectedCP
        {
            /// <summary>
            /// No Active CurvePoint
            /// </summary>
            NONE,

            /// <summary>
            /// Threshold CurvePoint
            /// </summary>
            THRESHOLD,

            /// <summary>
            /// Ratio CurvePoint
            /// </summary>
            RATIO,

            /// <summary>
            /// Range CurvePoint
            /// </summary>
            RANGE,

            /// <summary>
            /// Overshoot CurvePoint
            /// </summary>
            OVERSHOOT,

            /// <summary>
            /// Knee CurvePoint
            /// </summary>
            KNEE
        };
        #endregion

        #region Member Variables...
        /// <summary>
        /// Local copies of the curve values. Rendering and hit testing read these fields directly.
        /// The setters below overwrite them with whatever the bound state variable reports back
        /// after a write, and StateVariableValueChanged refreshes them when the device side
        /// changes.
        /// </summary>
        protected double _attack;
        protected double _gain;
        protected double _hold = 4;
        protected int _knee;
        protected double _ratio = 1;
        protected double _release = 4;
        protected double _threshold;
        protected bool _peakStopPlus;
        protected double _overshoot;
        /// <summary>
        /// Pixel position of the overshoot nub. DrawCurve computes it, and DrawControlPoints and
        /// PointOnNubs then reuse it, so both see the position from the last paint.
        /// </summary>
        private float _OvershootX;
        private float _OvershootY;
        private SelectedCP _selectedCP;  // Active control point if we are dragging.
        private SelectedCP _hoverOverCP; // Control point thatws under the cursor.
        /// <summary>
        /// Pixel positions of the threshold and knee nubs, refreshed by DrawControlPoints.
        /// DrawKneePoint reads _thresholdControlPoint as the target of its guide line, so the
        /// threshold point must be updated before the knee point is drawn.
        /// </summary>
        protected System.Drawing.PointF _thresholdControlPoint = new System.Drawing.PointF();
        protected System.Drawing.PointF _kneeControlPoint = new System.Drawing.PointF();

        /// <summary>
        /// Each entry holds the state variable items for one block of compressor parameters.
        /// AssignParameters flattens every valid item of every entry into StateVariableItems.
        /// </summary>
        protected List<DynProcessorGraphParams> _parameterList = new List<DynProcessorGraphParams>();
        /// <summary>
        /// Shared lookup tables for knee shapes 1 to 10, indexed by knee minus one. CalculateKnee,
        /// DrawCurve, DrawControlPoints and CalculateRatio all read them.
        /// </summary>
        protected KneeDefinition _kneeDefinition = new KneeDefinition();
        /// <summary>
        /// Selected Boolean is to be used in subclasses. This curve will turn red
        /// If TRUE.
        /// </summary>
        public bool _curveSelected = false;
        #endregion

        #region Construction/Destruction...
        public TeltaNexCompressorCurve()
        {
        }

        /// <summary>
        /// The curve here is the source curve that we later assign to this
        /// new one.
        /// </summary>
        /// <param name="curve">A curve that will have its parameters transferred to this new curve.</param>
        public TeltaNexCompressorCurve( TeltaNexCompressorCurve curve )
        {
            // Copies each parameter block with the DynProcessorGraphParams copy constructor, so
            // the two curves do not share block objects. The parent graph and channel are shared
            // by reference. Threshold, gain, ratio and the other values keep this class's field
            // defaults until state variables are assigned.
            List<DynProcessorGraphParams> nuParamList = new List<DynProcessorGraphParams>();
            foreach( DynProcessorGraphParams param in curve.ParameterList )
            {
                DynProcessorGraphParams nuParam = new DynProcessorGraphParams( param );
                nuParamList.Add( nuParam );
            }
            this._parameterList = nuParamList;
            this._parentGraph = curve._parentGraph;
            this._parentChannel = curve._parentChannel;
        }

        public TeltaNexCompressorCurve( List<DynProcessorGraphParams> graphParamList, ICurveMath mathCurve )
        {
        }

        /// <summary>
        /// When disposing, the parameter list and knee tables are released before the base class
        /// disposes its own resources.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                this._parameterList = null;
                this._kneeDefinition = null;
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Properties...
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override string HappyClassName
        {
            get
            {
                return "Dynamic Processor Compressor Curve";
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public override double Version
        {
            get
            {
                return 1.1;
            }
        }

        
        #region Active...

        /// <summary>
        /// Set whether the active toggle is active.
        /// </summary>
        [PropertyOrder( 150 )]
        [Category( "Filter Values" )]
        [DisplayName( "Active" )]
        [Description( "Is this Dynamic Curve enabled?" )]
        [DefaultValue( true )]
        public override bool Active
        {
            get
            {
                return this._active;
            }
            set
            {
                // The field is set first so that it holds the new value even with no parent graph
                // or no bound state variable. The state variable write further down runs only
                // while the curve sits in a graph.
                this._active = value;

                if ( this._parentGraph != null )
                {
                    // Only an item whose state variable implements IHProActiveSV can carry the
                    // toggle. The primary item is written and notified first, and then every other
                    // item with the same nubIdx gets the same value and its own change
                    // notification, so all channels bound to this parameter stay in step.
                    StateVariableItem svi = this.GetPrimarySVItem( (ushort) DynParameterIndex.ACTIVE );
                    if ( svi != null && svi.SV != null )
                    {
                        if ( svi.SV is IHProActiveSV )
                        {
                            IHProActiveSV iff = (IHProActiveSV) svi.SV;
                            iff.Active = value;
                            this._active = value;
                            svi.SV.FireChangeNotification( this, eSvChangeType.All );
                            foreach ( StateVariableItem item2 in this._StateVariableItems )
                            {
                                if ( ( ( item2.nubIdx == svi.nubIdx ) && ( item2 != svi ) ) && ( ( item2.SV != null ) && ( item2.SV is IHProActiveSV ) ) )
                                {
                                    IHProActiveSV iff2 = (IHProActiveSV) item2.SV;
                                    iff2.Active = value;
                                    item2.SV.FireChangeNotification( this, eSvChangeType.All );
                                }
                            }
                        }
                    }
                }
                // The redraw happens in every case, even when no state variable was written.
                this.InvalidateHelper();
            }
        }
        #endregion

        #region Threshold...
        [PropertyOrder( 100 )]
        [Category( "Threshold Value" )]
        [DisplayName( "Threshold" )]
        [Description( "The Dynamic Processor Graph threshold is dB." )]
        [DefaultValue( 0 )]
        public override double Threshold
        {
            get
            {
                return this._threshold;
            }
            set
            {
                // Unlike Active, this setter does not check for a parent graph. It writes straight
                // into the primary threshold state variable and then reads UnitValue back, so the
                // field ends up holding the value the state variable reports rather than the raw
                // input. UpdateShadowSVs is then given the primary item.
                this._threshold = value;
                StateVariableItem svi = this.GetPrimarySVItem( (ushort) DynParameterIndex.THRESHOLD );
                if ( svi != null && svi.SV != null )
                {
                    svi.SV.UnitValue = value;
                    this._threshold = svi.SV.UnitValue;
                    this.UpdateShadowSVs( svi );
                }
                this.InvalidateHelper();
            }
        }
        #endregion

        #region Ratio...
        [PropertyOrder( 110 )]
        [Category( "Ratio Value" )]
        [DisplayName( "Ratio" )]
        [Description( "This Dynamic Processor Graph gain in dB." )]
        [DefaultValue( 10 )]
        public override double Ratio
        {
            get
            {
                return this._ratio;
            }
            set
            {
                // Same write-then-read-back pattern as Threshold. Drag and ResetCurve assign
                // Double.PositiveInfinity here, so the state variable receives infinity as a unit
                // value.
                this._ratio = value;

                StateVariableItem item = this.GetPrimarySVItem( (ushort) DynParameterIndex.RATIO );
                if ( item != null && item.SV != null )
                {
                    item.SV.UnitValue = value;
                    this._ratio = item.SV.UnitValue;
                    this.UpdateShadowSVs( item );
                }
                this.InvalidateHelper();
            }
        }
        #endregion
       
        #region Gain...
        [PropertyOrder( 120 )]
        [Category( "Gain Value" )]
        [DisplayName( "Gain" )]
        [Description( "This Dynamic Processor Graph gain in dB." )]
        [DefaultValue( 0 )]
        public override double Gain
        {
            get
            {
                return this._gain;
            }
            set
            {
                // Same write-then-read-back pattern as Threshold. Mouse wheel steps and gain-node
                // drags arrive here too.
                this._gain = value;
                StateVariableItem item = this.GetPrimarySVItem( (ushort) DynParameterIndex.GAIN );
                if ( item != null && item.SV != null )
                {
                    item.SV.UnitValue = value;
                    this._gain = item.SV.UnitValue;
                    this.UpdateShadowSVs( item );
                }
                this.InvalidateHelper();
            }
        }
        #endregion
        
        #region Knee...
        [PropertyOrder( 130 )]
        [Category( "Knee Value" )]
        [DisplayName( "Knee" )]
        [Description( "The Dynamic Processor Graph Knee." )]
        [DefaultValue( 0 )]
        public override int Knee
        {
            get
            {
                return this._knee;
            }
            set
            {
                // The value read back from the state variable is truncated to an int, for example
                // 3.7 becomes 3. Elsewhere the knee selects table rows only while it is between 1
                // and 10, and 0 means a hard corner.
                this._knee = value;
                StateVariableItem item = this.GetPrimarySVItem( (ushort) DynParameterIndex.KNEE );
                if ( item != null && item.SV != null )
                {
                    item.SV.UnitValue = value;
                    this._knee = (int) item.SV.UnitValue;
                    this.UpdateShadowSVs( item );
                }
                this.InvalidateHelper();
            }
        }
        #endregion

        #region PeakStopPlus...

        /// <summary>
        /// Set whether the peakstop plus toggle is active.
        /// </summary>
        [PropertyOrder( 150 )]
        [Category( "PeakStopPlus Value" )]
        [DisplayName( "PeakStopPlus" )]
        [Description( "Is this PeakStopPlus enabled?" )]
        [DefaultValue( true )]
        public bool PeakStopPlus
        {
            get
            {
                return this._peakStopPlus;
            }
            set
            {
                // Mirrors the Active setter: the value goes to the primary IHProActiveSV item and
                // to every shadow item with the same nubIdx, but only while a parent graph exists.
                this._peakStopPlus = value;

                if ( this._parentGraph != null )
                {
                    StateVariableItem svi = this.GetPrimarySVItem( (ushort) DynParameterIndex.PEAK_STOP_PLUS );
                    if ( svi != null && svi.SV != null )
                    {
                        if ( svi.SV is IHProActiveSV )
                        {
                            IHProActiveSV iff = (IHProActiveSV) svi.SV;
                            iff.Active = value;
                            this._peakStopPlus = value;
                            svi.SV.FireChangeNotification( this, eSvChangeType.All );

                            foreach ( StateVariableItem item2 in this._StateVariableItems )
                            {
                                if ( ( ( item2.nubIdx == svi.nubIdx ) && ( item2 != svi ) ) && ( ( item2.SV != null ) && ( item2.SV is IHProActiveSV ) ) )
                                {
                                    IHProActiveSV iff2 = (IHProActiveSV) item2.SV;
                                    iff2.Active = value;
                                    item2.SV.FireChangeNotification( this, eSvChangeType.All );
                                }
                            }
                        }
                    }
                }
                this.InvalidateHelper();
            }
        }
        #endregion
        #region Overshoot...

        [PropertyOrder( 100 )]
        [Category( "Overshoot Value" )]
        [DisplayName( "Overshoot" )]
        [Description( "The Dynamic Processor Graph Overshoot is dB." )]
        [DefaultValue( 0 )]
        public double Overshoot
        {
            get
            {
                return this._overshoot;
            }
            set
            {
                // The overshoot is measured in dB relative to the threshold. DrawCurve places its
                // nub at threshold plus overshoot on both axes.
                this._overshoot = value;
                StateVariableItem item = this.GetPrimarySVItem( (ushort) DynParameterIndex.OVERSHOOT );
                if ( item != null && item.SV != null )
                {
                    item.SV.UnitValue = value;
                    this._overshoot = item.SV.UnitValue;
                    this.UpdateShadowSVs( item );
                }
                this.InvalidateHelper();
            }
        }
        #endregion

        #region Gain Reduction Meter...

        [PropertyOrder( 130 )]
        [Category( "Gain Reduction Meter Value" )]
        [DisplayName( "Gain Reduction Meter" )]
        [Description( "The Dynamic Processor Graph Gain Reduction Meter." )]
        [DefaultValue( 0 )]
        public override double GainReductionMeter
        {
            // The three meter properties always return zero here.
            get
            {
                return 0.0;
            }
        }
        #endregion

        #region Input Meter...

        [PropertyOrder( 130 )]
        [Category( "Input Meter Value" )]
        [DisplayName( "Input Meter" )]
        [Description( "The Dynamic Processor Graph Input Meter." )]
        [DefaultValue( 0 )]
        public override double InputMeter
        {
            get
            {
                return 0.0;
            }
        }
        #endregion

        #region Output Meter...

        [PropertyOrder( 130 )]
        [Category( "Output Meter Value" )]
        [DisplayName( "Output Meter" )]
        [Description( "The Dynamic Processor Graph Output Meter." )]
        [DefaultValue( 0 )]
        public override double OutputMeter
        {
            get
            {
                return 0;
            }
        }
        #endregion

        #region ParameterList...

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        public override List<DynProcessorGraphParams> ParameterList
        {
            get
            {
                return this._parameterList;
            }
            set
            {
                this._parameterList = value;
            }
        }

        /// <summary>
        /// Take the parameter list that is directed to us by the TFDB file,
        /// assign the appropriate parameters to each of the functions in our
        /// curve by calling getParam on the dsp lib. 
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        public override void AssignParameters()
        {
            // With no parameter blocks, the items are set to null. Through the StateVariableItems
            // setter this still makes the parent graph reassess its attach mode.
            if ( this._parameterList == null || this._parameterList.Count == 0 )
            {
                this.StateVariableItems = null;
                return;
            }

            // First, find out how many parameters exist, to spare an array.
            int idx3 = 0;
            // First pass: counts the items that exist and do not carry the 0xffff ParamID, so the
            // array is allocated at the right size. The ten conditions must match the second pass
            // exactly, or the fill overruns or leaves null slots.
            for ( int i = 0; i < this._parameterList.Count; i++ )
            {
                DynProcessorGraphParams paramst = this._parameterList[i];
                if ( paramst.ActiveSVI != null && paramst.ActiveSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
                if ( paramst.AttackSVI != null && paramst.AttackSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
                if ( paramst.GainSVI != null && paramst.GainSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
                if ( paramst.HoldSVI != null && paramst.HoldSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
                if ( paramst.KneeSVI != null && paramst.KneeSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
                if ( paramst.RatioSVI != null && paramst.RatioSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
                if ( paramst.ReleaseSVI != null && paramst.ReleaseSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
                if ( paramst.ThresholdSVI != null && paramst.ThresholdSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
                if ( paramst.PeakStopPlusSVI != null && paramst.PeakStopPlusSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
                if ( paramst.OvershootSVI != null && paramst.OvershootSVI.ParamID != 0xffff )
                {
                    idx3++;
                }
            }
            // The counter is reused as the write index for the second pass.
            StateVariableItem[] itemArray = new StateVariableItem[ idx3 ];
            idx3 = 0;
            // Second pass: fills the array in block order, and inside each block in the fixed
            // order active, attack, gain, hold, knee, ratio, release, threshold, peak stop plus,
            // overshoot. For example, two blocks that each have only gain and threshold give
            // [block0 gain, block0 threshold, block1 gain, block1 threshold]. GetPrimarySVItem and
            // the first-match loops in StateVariableValueChanged therefore see the earlier block's
            // item first.
            for ( int i = 0; i < this._parameterList.Count; i++ )
            {
                DynProcessorGraphParams paramst2 = this._parameterList[i];
                if ( paramst2.ActiveSVI != null && paramst2.ActiveSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.ActiveSVI;
                }
                if ( paramst2.AttackSVI != null && paramst2.AttackSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.AttackSVI;
                }
                if ( paramst2.GainSVI != null && paramst2.GainSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.GainSVI;
                }
                if ( paramst2.HoldSVI != null && paramst2.HoldSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.HoldSVI;
                }
                if ( paramst2.KneeSVI != null && paramst2.KneeSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.KneeSVI;
                }
                if ( paramst2.RatioSVI != null && paramst2.RatioSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.RatioSVI;
                }
                if ( paramst2.ReleaseSVI != null && paramst2.ReleaseSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.ReleaseSVI;
                }
                if ( paramst2.ThresholdSVI != null && paramst2.ThresholdSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.ThresholdSVI;
                }

                if ( paramst2.PeakStopPlusSVI != null && paramst2.PeakStopPlusSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.PeakStopPlusSVI;
                }

                if ( paramst2.OvershootSVI != null && paramst2.OvershootSVI.ParamID != 0xffff )
                {
                    itemArray[idx3++] = paramst2.OvershootSVI;
                }
            }

            // When this loop runs, idx3 equals the array length, so every collected item is
            // initialised before the array is published.
            for ( int i = 0; i < idx3; i++ )
            {
                this.InitStateVariableItem( itemArray[i] );
            }

            // Assigning through the property also triggers the parent graph's
            // AssessControlAttachMode. The curve counts as validated only when at least one item
            // survived the filtering.
            this.StateVariableItems = itemArray;
            if ( StateVariableItems.Length > 0 )
                IsValidated = true;
            else
                IsValidated = false;
        }

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        public override bool HaveParams
        {
            get
            {
                // False both for a null list and for an empty one.
                return ( _parameterList != null ) && ( _parameterList.Count > 0 );
            }
        }

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        private int ParamsCount
        {
            get
            {
                if ( _parameterList == null )
                    return 0;
                return _parameterList.Count;
            }
        }
        #endregion

        #region HoverOverControlPoint...

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [Browsable( false )]
        public SelectedCP HoverOverControlPoint
        {
            get
            {
                return _hoverOverCP;
            }
        }
        #endregion

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        [Browsable( false )]
        public override StateVariableItem[] StateVariableItems
        {
            set
            {
                // The base stores the items first, so the parent's reassessment sees the new set.
                base.StateVariableItems = value;

                if ( _parentGraph != null )
                {
                    _parentGraph.AssessControlAttachMode();
                }
            }
            get
            {
                return base.StateVariableItems;
            }
        }
        #endregion

        #region OVERRIDES...
        public override void Attached()
        {
            // During initialisation the caches are left alone and the base Attached is not called.
            if ( this._inInitialization )
            {
                return;
            }
            // Resets the cache of every known parameter kind to its marker, so the next
            // StateVariableValueChanged treats each current value as new. Items with other nubIdx
            // values, such as attack, hold or release, keep their caches.
            foreach ( StateVariableItem item in this._StateVariableItems )
            {
                if ( item != null )
                {
                    switch ( item.nubIdx )
                    {
                        // Active.
                        case (ushort) DynParameterIndex.ACTIVE:
                            item.stateCache = _activeStateCacheUnused;
                            break;

                        // Gain.
                        case (ushort) DynParameterIndex.GAIN:
                            item.stateCache = _gainStateCacheUnused;
                            break;

                        // Knee.
                        case (ushort) DynParameterIndex.KNEE:
                            item.stateCache = _kneeStateCacheUnused;
                            break;

                        // Ratio
                        case (ushort) DynParameterIndex.RATIO:
                            item.stateCache = _ratioStateCacheUnused;
                            break;

                        // Threshold.
                        case (ushort) DynParameterIndex.THRESHOLD:
                            item.stateCache = _thresholdStateCacheUnused;
                            break;

                        // PeakStopPlus.
                        case (ushort) DynParameterIndex.PEAK_STOP_PLUS:
                            item.stateCache = _peakStopPlusStateCacheUnused;
                            break;

                        // Overshoot.
                        case (ushort) DynParameterIndex.OVERSHOOT:
                            item.stateCache = _overshootStateCacheUnused;
                            break;
                    }
                }
            }
            // The base Attached runs after the caches are reset, and the redraw runs after that.
            base.Attached();
            InvalidateHelper();
        }

        /// <summary>
        /// Another state variable changed value.
        /// 
        /// We want to use it, so update the display.
        /// </summary>
        public override void StateVariableValueChanged( Storage.Object obj, UInt16 svid )
        {
            // Cant use mixed state as it's evaluated elsewhere.
            StateVariableItem svi_thresh = null;
            // These hold the first item found for each parameter kind. Only a change on that item
            // updates a field. A change on a shadow item still refreshes its cache and triggers a
            // redraw, but it leaves the field alone.
            StateVariableItem svi_gain = null;
            StateVariableItem svi_knee = null;
            StateVariableItem svi_ratio = null;
            StateVariableItem svi_active = null;
            StateVariableItem svi_peakstopplus = null;
            StateVariableItem svi_overshoot = null;

            float currentState = 0.0f;
            bool needRedraw = false;

            // Find the appropriate items.
            foreach ( StateVariableItem i in _StateVariableItems )
            {
                if ( i != null )
                {
                    // The cases pair each NubID with its item variable: 1 active, 2 gain, 3 knee,
                    // 4 ratio, 5 threshold, 7 peak stop plus, 8 overshoot. ResetCurve's index
                    // comments use the same numbering.
                    switch ( i.NubID )
                    {
                        case 1:
                            if ( svi_active == null ) svi_active = i;
                            break;
                        case 2:
                            if ( svi_gain == null ) svi_gain = i;
                            break;
                        case 3:
                            if ( svi_knee == null ) svi_knee = i;
                            break;
                        case 4:
                            if ( svi_ratio == null ) svi_ratio = i;
                            break;
                        case 5:
                            if ( svi_thresh == null ) svi_thresh = i;
                            break;
                        case 7:
                            if ( svi_peakstopplus == null ) svi_peakstopplus = i;
                            break;
                        case 8:
                            if ( svi_overshoot == null ) svi_overshoot = i;
                            break;
                    }
                }
            }

            // Check the cached value of each item; if it has
            // changed, do stuff that has to be done.
            foreach ( StateVariableItem i in _StateVariableItems )
            {
                // Only items bound to the object and state variable ID that raised the event are
                // examined, and only if their state variable is present.
                if ( i != null && i.OBJ == obj && i.svID == svid && i.SV != null )
                {
                    switch ( i.NubID )
                    {
                        case 1:
                            if ( i.SV is IHProActiveSV )
                            {
                                IHProActiveSV iff = (IHProActiveSV) i.SV;
                                bool anActive = iff.Active;
                                currentState = anActive ? 1.0f : 0.0f;
                                // Toggles are cached as 1.0 or 0.0, and the continuous values
                                // below as their UnitPosition. A change is detected by comparing
                                // against the cache alone, so repeated events with the same value
                                // do not redraw.
                                if ( i.stateCache != currentState )
                                {
                                    i.stateCache = currentState;
                                    needRedraw = true;
                                    if ( i == svi_active )
                                        this._active = anActive;
                                }
                            }
                            break;
                        case 4:
                            currentState = (float) i.SV.UnitPosition;
                            if ( i.stateCache != currentState )
                            {
                                i.stateCache = currentState;
                                needRedraw = true;
                                if ( i == svi_ratio )
                                    this._ratio = i.SV.UnitValue;
                            }
                            break;
                        case 3:
                            currentState = (float) i.SV.UnitPosition;
                            if ( i.stateCache != currentState )
                            {
                                i.stateCache = currentState;
                                needRedraw = true;
                                // Here the knee is derived from the position, not the unit value:
                                // a UnitPosition of 0.35 gives (int)3.5 = 3.
                                if ( i == svi_knee )
                                    this._knee = (int) ( i.SV.UnitPosition * 10.0 );
                            }
                            break;
                        case 2:
                            currentState = (float) i.SV.UnitPosition;
                            if ( i.stateCache != currentState )
                            {
                                i.stateCache = currentState;
                                needRedraw = true;
                                if ( i == svi_gain )
                                    this._gain = i.SV.UnitValue;
                            }
                            break;
                        case 5:
                            currentState = (float) i.SV.UnitPosition;
                            if ( i.stateCache != currentState )
                            {
                                i.stateCache = currentState;
                                needRedraw = true;
                                if ( i == svi_thresh )
                                    this._threshold = i.SV.UnitValue;
                            }
                            break;
                        case 7:
                            if ( i.SV is IHProActiveSV )
                            {
                                IHProActiveSV iff = (IHProActiveSV) i.SV;
                                bool anActive = iff.Active;
                                currentState = anActive ? 1.0f : 0.0f;
                                if ( i.stateCache != currentState )
                                {
                                    i.stateCache = currentState;
                                    needRedraw = true;
                                    if ( i == svi_peakstopplus )
                                        this._peakStopPlus = anActive;
                                }
                            }
                            break;

                        case 8:
                            currentState = (float) i.SV.UnitPosition;
                            if ( i.stateCache != currentState )
                            {
                                i.stateCache = currentState;
                                needRedraw = true;
                                if ( i == svi_overshoot )
                                    this._overshoot = i.SV.UnitValue;
                            }
                            break;
                    }
                }
            }
            // The curve is repainted at most once per event, and only if some cache changed.
            if ( needRedraw )
                this.InvalidateHelper();
        }

        /// <summary>
        /// The Accessibility of one of our endpoint state variable 
        /// objects has changed - 
        /// we have to recalculate the accessibility of this curve
        /// as a whole.
        /// </summary>
        public override void StateVariableAccessChanged()
        {
            // Readable and writable are reset to true, then each relevant state variable is passed
            // to CheckSVAccess. The result therefore depends only on the items present now and not
            // on earlier calls.
            this.IsReadable = true;
            this.IsWriteable = true;

            foreach ( StateVariableItem item in this._StateVariableItems )
            {
                StateVariable sv = item.SV;
                if ( sv != null )
                {
                    // Attack, hold and release items are not checked, so they never affect this
                    // curve's access.
                    if ( item.NubID == (ushort) DynParameterIndex.ACTIVE ||
                            item.NubID == (ushort) DynParameterIndex.THRESHOLD ||
                            item.NubID == (ushort) DynParameterIndex.RATIO ||
                            item.NubID == (ushort) DynParameterIndex.GAIN ||
                            item.NubID == (ushort) DynParameterIndex.KNEE ||
                            item.NubID == (ushort) DynParameterIndex.PEAK_STOP_PLUS ||
                            item.NubID == (ushort) DynParameterIndex.OVERSHOOT )
                    {
                        this.CheckSVAccess( sv );
                    }
                }
            }

            // Now, the parent channel needs to get the same access:
            if ( this.ParentChannel != null )
            {
                // The parent channel's readability follows this curve's. Its writability is not
                // touched.
                if ( !this.IsReadable )
                    ParentChannel.IsReadable = false;
                else
                    ParentChannel.IsReadable = true;
            }
            InvalidateHelper();
        }

        public override void ResetCurve( bool active, bool selected )
        {
            StateVariable sv = this.GetPrimarySV( (ushort) DynParameterIndex.ACTIVE );

            // Each value is written through its public setter, so the state variable default also
            // reaches the device and the shadow items. A fixed fallback is used when the primary
            // state variable is missing.
            sv = this.GetPrimarySV( (ushort) DynParameterIndex.THRESHOLD ); // index #5 - shared state variable
            if ( sv != null )
                this.Threshold = sv.ValueToUnitValue( sv.DefaultValue );
            else
                this.Threshold = 0;

            sv = this.GetPrimarySV( (ushort) DynParameterIndex.GAIN ); // index #2 - shared state variable
            if ( sv != null )
                this.Gain = sv.ValueToUnitValue( sv.DefaultValue );
            else
                this.Gain = 0;

            // A limiter curve always gets an infinite ratio. Other curves take the ratio state
            // variable's default, or 30 when it is missing.
            if ( this is TeltaNexDynLimiterCurve )
                this.Ratio = Double.PositiveInfinity;
            else
            {
                sv = this.GetPrimarySV( (ushort) DynParameterIndex.RATIO );  // index #4 - chan specific state variable
                if ( sv != null )
                    this.Ratio = sv.ValueToUnitValue( sv.DefaultValue );
                else
                    this.Ratio = 30;
            }

            sv = this.GetPrimarySV( (ushort) DynParameterIndex.KNEE );   // index #3 - chan specific state variable
            if ( sv != null )
                this.Knee = (int) sv.ValueToUnitValue( sv.DefaultValue );
            else
                this.Knee = 0;

            // Peak stop plus is switched on whenever its state variable exists, whatever that
            // variable's default is.
            sv = this.GetPrimarySV( (ushort) DynParameterIndex.PEAK_STOP_PLUS );  // index #7 - chan specific state variable
            if ( sv != null )
                this.PeakStopPlus = true;
            else
                this.PeakStopPlus = false;

            sv = this.GetPrimarySV( (ushort) DynParameterIndex.OVERSHOOT );  // index #8 - chan specific state variable
            if ( sv != null )
                this.Overshoot = sv.ValueToUnitValue( sv.DefaultValue );
            else
                this.Overshoot = 0;

            // Active and selection are applied last. The Active setter propagates only while a
            // parent graph exists.
            Active = active;
            IsSelected = selected;
        }

        private void FormatAlertAttachMessage( string which, string what )
        {
            // Appends to a static builder shared by all controls, with a line break between
            // messages. A curve whose channel has no label and a ChannelNumber of 2 adds
            // "Compressor gain param on channel 3 is no longer valid." ChannelNumber counts from
            // zero.
            if ( TeltaNexSVControl.s_alertBuilder.Length > 0 ) 
                TeltaNexSVControl.s_alertBuilder.AppendLine();
            TeltaNexSVControl.s_alertBuilder.Append( "Compressor " );
            TeltaNexSVControl.s_alertBuilder.Append( which );
            TeltaNexSVControl.s_alertBuilder.Append( " param on channel " );
            if ( this.ParentChannel.ChannelLabel != null )
                TeltaNexSVControl.s_alertBuilder.Append( this.ParentChannel.ChannelLabel.ToString() );
            else
                TeltaNexSVControl.s_alertBuilder.Append( (this.ParentChannel.ChannelNumber + 1).ToString() );
            TeltaNexSVControl.s_alertBuilder.Append( " is " );
            TeltaNexSVControl.s_alertBuilder.Append( what );
            TeltaNexSVControl.s_alertBuilder.Append( "." );
        }

        /// <summary>
        /// A verification that all of the state variable ID's exist and are valid.
        /// 
        /// You would think that we could check the fileattachmode in the HiQnetStorage for that, but no - because the 
        /// HiQnet File isnt written until the end of the application, and this constantly gets called to see if there are errors
        /// because attached files arent valid. :)
        /// </summary>
        public override void AssessControlAttachMode()
        {
            // The mode starts as Attached, and each check below can only change it to Unattached
            // or Detached. A valid item never restores Attached once a check has changed it.
            ControlAttachMode olde = ControlAttachMode.Attached;

            // In dev studio mode, only the presence of items decides the mode. No alerts are
            // written and no state variables are checked.
            if ( this.InDevStudioMode )
            {
                if ( this._StateVariableItems == null || this._StateVariableItems.Count == 0 )
                    olde = ControlAttachMode.Unattached;
                else
                    olde = ControlAttachMode.Attached;
                this._controlAttachMode = olde;
                return;
            }
            this._controlAttachMode = olde;
            // With no parameter blocks or no items, the curve is Unattached and no alert is
            // queued.
            if ( this._parameterList == null || this._parameterList.Count == 0 || this._StateVariableItems.Count == 0 )
            {
                if ( this._controlAttachMode != ControlAttachMode.Detached )
                    this._controlAttachMode = ControlAttachMode.Unattached;
                return;
            }

            // A missing primary threshold queues an alert, but the per-item checks below still run
            // and can change the mode to Detached.
            if ( this.GetPrimarySVItem( (ushort) DynParameterIndex.THRESHOLD ) == null )
            {
                FormatAlertAttachMessage( "threshold", "unattached" );
                this._controlAttachMode = ControlAttachMode.Unattached;
            }

            // A missing state variable in any item marks the mode detached. A valid item does not
            // clear an earlier detached or unattached mode.
            foreach ( StateVariableItem iteme in this._StateVariableItems )
            {
                // Each item without a state variable queues an alert named after its kind. Items
                // of kinds not listed in the switch change the mode to Detached without an alert.
                if ( iteme.SV == null )
                {
                    this._controlAttachMode = ControlAttachMode.Detached;
                    switch ( iteme.nubIdx )
                    {
                        case (ushort) DynParameterIndex.GAIN:
                            FormatAlertAttachMessage( "gain", "no longer valid" );
                            break;
                        case (ushort) DynParameterIndex.KNEE:
                            FormatAlertAttachMessage( "knee", "no longer valid" );
                            break;
                        case (ushort) DynParameterIndex.RATIO:
                            FormatAlertAttachMessage( "ratio", "no longer valid" );
                            break;
                        case (ushort) DynParameterIndex.THRESHOLD:
                            FormatAlertAttachMessage( "threshold", "no longer valid" );
                            break;
                        case (ushort) DynParameterIndex.ACTIVE:
                            FormatAlertAttachMessage( "active", "no longer valid" );
                            break;
                        case (ushort) DynParameterIndex.PEAK_STOP_PLUS:
                            FormatAlertAttachMessage( "peak stop plus", "no longer valid" );
                            break;
                        case (ushort) DynParameterIndex.OVERSHOOT:
                            FormatAlertAttachMessage( "overshoot", "no longer valid" );
                            break;
                    }
                }
                else
                {
                    // Every valid item sets the parent graph's mode to Attached, whatever this
                    // curve's own mode is.
                    if ( this._parentGraph != null )
                        this._parentGraph.ControlAttachMode = ControlAttachMode.Attached;
                }
            }
            if ( ( this._parameterList != null ) && ( this._parameterList.Count != 0 ) && ( this._StateVariableItems.Count == 0 ) )
                this._controlAttachMode = ControlAttachMode.Detached;
        }

        public override bool MixedState
        {
            get
            {
                // With zero or one item, mixed state is not possible.
                if ( _StateVariableItems == null || _StateVariableItems.Count <= 1 )
                    return false;

                // CacheState records the first real cached value seen for each kind. Any later
                // item of that kind whose cache differs, including one still holding the marker,
                // makes the curve mixed. For example, threshold caches 0.5 and 0.5 give false,
                // while 0.5 and 0.7 give true.
                CacheState cache = new CacheState();

                foreach ( StateVariableItem item in _StateVariableItems )
                {
                    ushort nubidx = item.nubIdx;
                    // For kinds outside the switch, GetCacheUnused and Get both return 0 and Set
                    // ignores them, so those items never produce a mixed result.
                    if ( item.stateCache != GetCacheUnused( nubidx ) && cache.Get( nubidx ) == GetCacheUnused( nubidx ) )
                        cache.Set( nubidx, item.stateCache );
                    else if ( item.stateCache != cache.Get( nubidx ) )
                        return true;
                }
                return false;
            }
        }
        #endregion

        #region INTERNAL METHODS...
        // Returns the cache value that marks the given parameter
        // as not yet cached.
        private float GetCacheUnused( ushort dynParamIndex )
        {
            // Kinds without a marker return 0.0, which keeps MixedState neutral for them.
            switch ( dynParamIndex )
            {
                // Active.
                case (ushort) DynParameterIndex.ACTIVE:
                    return _activeStateCacheUnused;
                case (ushort) DynParameterIndex.GAIN:
                    return _gainStateCacheUnused;
                case (ushort) DynParameterIndex.KNEE:
                    return _kneeStateCacheUnused;
                case (ushort) DynParameterIndex.RATIO:
                    return _ratioStateCacheUnused;
                case (ushort) DynParameterIndex.THRESHOLD:
                    return _thresholdStateCacheUnused;
                case (ushort) DynParameterIndex.PEAK_STOP_PLUS:
                    return _peakStopPlusStateCacheUnused;
                case (ushort) DynParameterIndex.OVERSHOOT:
                    return _overshootStateCacheUnused;
                default:
                    return 0.0f;
            }
        }

        #region CacheState
        /// <summary>
        /// Scratch record used by MixedState: one float per parameter kind, starting at that kind's
        /// marker so that "not yet seen" can be told apart from a real value.
        /// </summary>
        internal class CacheState
        {
            private float _activeState;
            private float _gainState;
            private float _kneeState;
            private float _ratioState;
            private float _thresholdState;
            private float _peakStopPlusState;
            private float _overshootState;

            /// <summary>
            /// Every slot starts at its marker. MixedState relies on Get returning the marker until
            /// the first Set for that kind.
            /// </summary>
            public CacheState()
            {
                this._activeState = _activeStateCacheUnused;
                this._gainState = _gainStateCacheUnused;
                this._kneeState = _kneeStateCacheUnused;
                this._ratioState = _ratioStateCacheUnused;
                this._thresholdState = _thresholdStateCacheUnused;
                this._peakStopPlusState = _peakStopPlusStateCacheUnused;
                this._overshootState = _overshootStateCacheUnused;
            }

            /// <summary>
            /// Kinds without a slot read as 0.0, matching GetCacheUnused's default, and Set ignores
            /// them.
            /// </summary>
            public float Get( ushort dynParamIndex )
            {
                switch ( dynParamIndex )
                {
                    // Active.
                    case (ushort) DynParameterIndex.ACTIVE:
                        return _activeState;
                    case (ushort) DynParameterIndex.GAIN:
                        return _gainState;
                    case (ushort) DynParameterIndex.KNEE:
                        return _kneeState;
                    case (ushort) DynParameterIndex.RATIO:
                        return _ratioState;
                    case (ushort) DynParameterIndex.THRESHOLD:
                        return _thresholdState;
                    case (ushort) DynParameterIndex.PEAK_STOP_PLUS:
                        return _peakStopPlusState;
                    case (ushort) DynParameterIndex.OVERSHOOT:
                        return _overshootState;

                    default:
                        return 0.0f;
                }
            }

            public void Set( ushort dynParamIndex, float value )
            {
                switch ( dynParamIndex )
                {
                    // Active.
                    case (ushort) DynParameterIndex.ACTIVE:
                        this._activeState = value;
                        break;
                    case (ushort) DynParameterIndex.GAIN:
                        this._gainState = value;
                        break;
                    case (ushort) DynParameterIndex.KNEE:
                        this._kneeState = value;
                        break;
                    case (ushort) DynParameterIndex.RATIO:
                        this._ratioState = value;
                        break;
                    case (ushort) DynParameterIndex.THRESHOLD:
                        this._thresholdState = value;
                        break;
                    case (ushort) DynParameterIndex.PEAK_STOP_PLUS:
                        this._peakStopPlusState = value;
                        break;
                    case (ushort) DynParameterIndex.OVERSHOOT:
                        this._overshootState = value;
                        break;
                }
            }
        }
        #endregion
        #endregion

        #region RENDERING...
        public override void Draw( Graphics g )
        {
            // Nothing is painted without a graph to convert coordinates or while any checked state
            // variable is unreadable.
            if ( _parentGraph == null || !this.IsReadable )
            {
                return;
            }

            //Draw the curve.
            this.DrawCurve( g );

            // Draw the control Points.
            this.DrawControlPoints( g );
        }

        protected bool ShouldDrawNubs()
        {
            if ( this._parentGraph == null )
                return false;
            bool ret = true;
            // The graph's setting decides nub visibility: never, only while this curve is
            // selected, only while it is active, or always. If the setting matches none of these
            // cases, nubs are shown.
            switch ( this._parentGraph.ControlPointDrawDPGWhen )
            {
                case NubDrawWhen.NEVER:
                    ret = false;
                    break;
                case NubDrawWhen.SELECTED:
                    ret = this.IsSelected;
                    break;
                case NubDrawWhen.ACTIVE:
                    ret = this.Active;
                    break;
                case NubDrawWhen.ALWAYS:
                    ret = true;
                    break;
            }
            return ret;
        }

        protected override void DrawControlPoints( Graphics g )
        {
            if ( !this.ShouldDrawNubs() )
                return;

            // Primary: controlpoints for threshold and knee
            if ( _parentGraph.ControlPointDrawDPGWhich == NubDrawWhich.ALL ||
                _parentGraph.ControlPointDrawDPGWhich == NubDrawWhich.PRIMARY )
            {
                // The threshold nub sits where the input equals the threshold and the output
                // equals threshold plus gain. It is stored in the field so that DrawKneePoint can
                // aim its guide line at it.
                _thresholdControlPoint.X = _parentGraph.ConvertInputToX( this._threshold );
                _thresholdControlPoint.Y = _parentGraph.ConvertOutputToY( this._threshold + this._gain );
                DrawPoints( _thresholdControlPoint, this._parentGraph.ControlPointDrawStyleDPGPrimary, g );

                // The knee nub is placed diagonally from the threshold nub by the knee value in
                // dB. For example, threshold -20, gain 0 and knee 5 give input -15 and output -25.
                _kneeControlPoint.X = _parentGraph.ConvertInputToX( this._threshold + this._knee );
                _kneeControlPoint.Y = _parentGraph.ConvertOutputToY( this._threshold + this._gain - this._knee );

                // The knee nub needs at least one block with a bound knee state variable. It is
                // also hidden at ratio 1, where the curve has no bend.
                bool haveKnee = false;
                foreach ( DynProcessorGraphParams param in this.ParameterList )
                {
                    if ( param.KneeSVI.SV != null )
                        haveKnee = true;
                }

                if ( haveKnee && this._ratio != 1.0f )
                {
                    PointF pntf = new PointF( _kneeControlPoint.X, _kneeControlPoint.Y );
                    DrawKneePoint( pntf, g );
                }
            }

            // Secondary: controlpoint for ratio
            if ( _parentGraph.ControlPointDrawDPGWhich == NubDrawWhich.ALL ||
                _parentGraph.ControlPointDrawDPGWhich == NubDrawWhich.SECONDARY )
            {
                // The knee zone spans from threshold plus the start offset to threshold plus the
                // end offset of the current knee row. The start offsets are negative and the end
                // offsets positive, so the zone straddles the threshold. At knee 0 or above 10,
                // both limits collapse onto the threshold.
                float inThresholdDrawStart = (float) this._threshold;
                if ( _knee > 0 && _knee < 11 )
                    inThresholdDrawStart += _kneeDefinition.StartOffset[ _knee - 1 ];
                float outThresholdDrawStart = (float) this._threshold;
                if ( _knee > 0 && _knee < 11 )
                    outThresholdDrawStart += _kneeDefinition.EndOffset[ _knee - 1 ];

                // The ratio nub sits where the curve meets the maximum input. If that output would
                // lie above the graph, the nub is moved left by the overshoot and pinned to the
                // top edge. For example, max input and output 20, threshold 10, ratio 1 and gain
                // 15 give kneeY 35, so the nub moves to input 5 and output 20.
                double kneeY = CalculateKnee( _parentGraph.MaxInputValue, inThresholdDrawStart, outThresholdDrawStart ) + this._gain;
                PointF ratioCenterPoint = new PointF( _parentGraph.ConvertInputToX( _parentGraph.MaxInputValue ), _parentGraph.ConvertOutputToY( kneeY ) );
                if ( kneeY > _parentGraph.MaxOutputValue )
                {
                    ratioCenterPoint = new PointF( _parentGraph.ConvertInputToX( _parentGraph.MaxInputValue - ( kneeY - _parentGraph.MaxOutputValue ) ), _parentGraph.ConvertOutputToY( _parentGraph.MaxOutputValue ) );
                }
                // The ratio nub is positioned for any graph type but drawn only on compressor
                // graphs.
                if ( _parentGraph.DynGraphType == DynGraphType.COMPRESSOR )
                    DrawPoints( ratioCenterPoint, this._parentGraph.ControlPointDrawStyleDPGPrimary, g );
            }

            // Overshoot controlpoint, only while peak stop plus is on
            if ( this.PeakStopPlus )
            {
                // The overshoot nub uses the pixel position from the last DrawCurve, which Draw
                // always runs just before this method.
                if ( _parentGraph.ControlPointDrawDPGWhich == NubDrawWhich.ALL ||
                        _parentGraph.ControlPointDrawDPGWhich == NubDrawWhich.PRIMARY )
                {
                    PointF pntf = new PointF( _OvershootX, _OvershootY );
                    this.DrawPoints( pntf, this._parentGraph.ControlPointDrawStyleDPGPrimary, g );
                }
            }
        }

        /// <summary>
        /// Repeats the ratio nub placement from DrawControlPoints so that PointOnNubs can hit-test
        /// it without drawing.
        /// </summary>
        private PointF CalculateRatio()
        {
            float inThresholdDrawStart = (float) this._threshold;
            if ( _knee > 0 && _knee < 11 )
                inThresholdDrawStart += _kneeDefinition.StartOffset[ _knee - 1 ];
            float outThresholdDrawStart = (float) this._threshold;
            if ( _knee > 0 && _knee < 11 )
                outThresholdDrawStart += _kneeDefinition.EndOffset[ _knee - 1 ];

            double kneeY = CalculateKnee( _parentGraph.MaxInputValue, inThresholdDrawStart, outThresholdDrawStart ) + this._gain;
            PointF ratioCenterPoint = new PointF( _parentGraph.ConvertInputToX( _parentGraph.MaxInputValue ), _parentGraph.ConvertOutputToY( kneeY ) );
            if ( kneeY > _parentGraph.MaxOutputValue )
            {
                ratioCenterPoint = new PointF( _parentGraph.ConvertInputToX( _parentGraph.MaxInputValue - ( kneeY - _parentGraph.MaxOutputValue ) ), _parentGraph.ConvertOutputToY( _parentGraph.MaxOutputValue ) );
            }

            return ratioCenterPoint;
        }

        protected double CalculateKnee( double inputGain, double inThreshold, double outThreshold )
        {
            // Below the start of the knee zone, the output equals the input, which is the unity
            // part of the curve.
            if ( inputGain < inThreshold )
            {
                return inputGain;
            }
            // Above the threshold, the output is the threshold plus the excess divided by the
            // ratio. For example, threshold -20, ratio 4 and input -8 give -20 + 12/4 = -17. An
            // infinite ratio gives a flat line at the threshold.
            double kneeOutputGain = (float) _threshold + ( ( inputGain - (float) _threshold ) / (float) _ratio );
            // Inside the knee zone, a quadratic in the distance from the threshold (P1 x² + P2 x +
            // P3 of the current row) is added. It is scaled by 1 - 1/ratio, so the bend vanishes
            // at ratio 1 and is full at an infinite ratio. The _knee != 0 test keeps the row index
            // from becoming -1.
            if ( inputGain < outThreshold && _knee != 0 )
            {
                double x = inputGain - _threshold;
                double kneeOffset = ( _kneeDefinition.P1[ _knee - 1 ] * x * x + _kneeDefinition.P2[ _knee - 1 ] * x + _kneeDefinition.P3[ _knee - 1 ] );
                kneeOutputGain = kneeOutputGain + kneeOffset * ( 1 - ( 1 / _ratio ) );
            }
            return kneeOutputGain;
        }

        protected override void DrawCurve( Graphics g )
        {
            // Guide line pen.
            Color lineColor = _parentGraph.GuideLineColor;
            Pen guidePen = new Pen( Color.FromArgb( (int) lineColor.A, (int) _parentGraph.GuideLineColor.R, (int) _parentGraph.GuideLineColor.G, (int) _parentGraph.GuideLineColor.B ) );

            Pen myPen;
            if ( this._active == true )
            {
                myPen = new Pen( this.ParentChannel.ChannelColor, 2.0F );
                SolidBrush myBrush = new SolidBrush( this.ParentChannel.ChannelColor );
            }
            else
            {
                // An inactive curve uses the channel color at alpha 100 out of 255, so it draws
                // faded behind active ones.
                myPen = new Pen( Color.FromArgb( 100, (int) this.ParentChannel.ChannelColor.R, (int) this.ParentChannel.ChannelColor.G, (int) this.ParentChannel.ChannelColor.B ), 2.0F );
                SolidBrush myBrush = new SolidBrush( Color.FromArgb( 100, (int) this.ParentChannel.ChannelColor.R, (int) this.ParentChannel.ChannelColor.G, (int) this.ParentChannel.ChannelColor.B ) );
            }

            // The curve starts where the unity line shifted by gain crosses the bottom edge, at
            // input min output minus gain. If that lies left of the graph, it starts on the left
            // edge instead. For example, minimum input and output of -60 with gain 10 give -70, so
            // the start becomes input -60, output -50.
            PointF startPoint = new PointF( _parentGraph.ConvertInputToX( _parentGraph.MinOutputValue - _gain ), _parentGraph.ConvertOutputToY( _parentGraph.MinOutputValue ) );
            if ( _parentGraph.MinOutputValue - _gain <= _parentGraph.MinInputValue )
            {
                startPoint = new PointF( _parentGraph.ConvertInputToX( _parentGraph.MinInputValue ), _parentGraph.ConvertOutputToY( _parentGraph.MinInputValue + _gain ) );
            }

            // Same knee zone limits as in DrawControlPoints, recomputed so that the curve and nubs
            // agree for the current values.
            float inThresholdDrawStart = (float) this._threshold;
            if ( _knee > 0 && _knee < 11 )
                inThresholdDrawStart += _kneeDefinition.StartOffset[ _knee - 1 ];
            float outThresholdDrawStart = (float) this._threshold;
            if ( _knee > 0 && _knee < 11 )
                outThresholdDrawStart += _kneeDefinition.EndOffset[ _knee - 1 ];

            PointF kneeStartPoint = new PointF( startPoint.X, startPoint.Y );
            // The knee start is the curve's own start point. The knee end is the curve value at
            // the end of the knee zone, with gain added.
            PointF kneeEndPoint = new PointF( _parentGraph.ConvertInputToX( outThresholdDrawStart ), _parentGraph.ConvertOutputToY( CalculateKnee( outThresholdDrawStart, inThresholdDrawStart, outThresholdDrawStart ) + (float) _gain ) );
            // Same top-edge clamping of the ratio point as in DrawControlPoints and
            // CalculateRatio.
            double kneeY = CalculateKnee( _parentGraph.MaxInputValue, inThresholdDrawStart, outThresholdDrawStart ) + _gain;
            PointF ratioCenterPoint = new PointF( _parentGraph.ConvertInputToX( _parentGraph.MaxInputValue ), _parentGraph.ConvertOutputToY( kneeY ) );
            if ( kneeY > _parentGraph.MaxOutputValue )
            {
                ratioCenterPoint = new PointF( _parentGraph.ConvertInputToX( _parentGraph.MaxInputValue - ( kneeY - _parentGraph.MaxOutputValue ) ), _parentGraph.ConvertOutputToY( _parentGraph.MaxOutputValue ) );
            }

            // Peakstopplus point
            _OvershootX = _parentGraph.ConvertInputToX( this._threshold + this._overshoot );
            // Together with the X line above, this places the overshoot nub on the unity diagonal
            // at threshold plus overshoot on both axes. The fields are read later by
            // DrawControlPoints and PointOnNubs.
            _OvershootY = _parentGraph.ConvertOutputToY( this._threshold + this._overshoot );

            //************************** Draw The meat of the graph *************************

            // Draw the left flat line.
            // WHEN THE RATIO IS > 35, the FLAT LINE can overlap the real line.

            if ( kneeEndPoint.X >= ratioCenterPoint.X )
                g.DrawLine( myPen, ratioCenterPoint.X + _parentGraph.MarginWidthOffset, ratioCenterPoint.Y + _parentGraph.MarginHeightOffset, ratioCenterPoint.X + _parentGraph.MarginWidthOffset, ratioCenterPoint.Y + _parentGraph.MarginHeightOffset );
            else
                g.DrawLine( myPen, kneeEndPoint.X + _parentGraph.MarginWidthOffset, kneeEndPoint.Y + _parentGraph.MarginHeightOffset, ratioCenterPoint.X + _parentGraph.MarginWidthOffset, ratioCenterPoint.Y + _parentGraph.MarginHeightOffset ); // Draw Slope or threshold Line

            // Guide lines are one pixel wide and dash-dotted. nubPoint is the threshold nub with
            // the margin offsets already added, so it is not offset again below.
            guidePen.DashStyle = DashStyle.DashDot;
            guidePen.Width = 1.0F;
            PointF nubPoint = new PointF( _parentGraph.ConvertInputToX( (float) _threshold ) + this._parentGraph.MarginWidthOffset, _parentGraph.ConvertOutputToY( (float) ( _threshold + _gain ) ) + this._parentGraph.MarginHeightOffset );
            
            if ( _parentGraph.ShowGuideLines )
            {
                // The diagonal guides through the threshold nub are drawn only for a real knee row
                // and a ratio other than 1. They go from the curve start to the nub and from the
                // nub to the knee end, or to the ratio point when the knee end lies at the maximum
                // input.
                if ( _knee > 0 && _knee < 11 && _ratio != 1.0f )
                {
                    if ( kneeStartPoint.X > _parentGraph.ConvertInputToX( _parentGraph.MinInputValue ) && kneeStartPoint.Y < _parentGraph.ConvertOutputToY( _parentGraph.MinOutputValue ) )
                        g.DrawLine( guidePen, kneeStartPoint.X + this._parentGraph.MarginWidthOffset, kneeStartPoint.Y + this._parentGraph.MarginHeightOffset, nubPoint.X, nubPoint.Y );
                    else
                        g.DrawLine( guidePen, startPoint.X + this._parentGraph.MarginWidthOffset, startPoint.Y + this._parentGraph.MarginHeightOffset, nubPoint.X, nubPoint.Y );

                    if ( this._parentGraph.ConvertInputToX( this._parentGraph.MaxInputValue ) != kneeEndPoint.X )
                        g.DrawLine( guidePen, nubPoint.X, nubPoint.Y, kneeEndPoint.X + _parentGraph.MarginWidthOffset, kneeEndPoint.Y + this._parentGraph.MarginHeightOffset );
                    else
                        g.DrawLine( guidePen, nubPoint.X, nubPoint.Y, ratioCenterPoint.X + this._parentGraph.MarginWidthOffset, ratioCenterPoint.Y + this._parentGraph.MarginHeightOffset );
                }
                // Horizontal and vertical guides run from the left edge and the bottom edge to the
                // threshold nub and to the ratio point.
                g.DrawLine( guidePen, 0 + this._parentGraph.MarginWidthOffset, nubPoint.Y, (float) Math.Round( nubPoint.X ), nubPoint.Y );
                g.DrawLine( guidePen, nubPoint.X, nubPoint.Y, (float) Math.Round( nubPoint.X ), _parentGraph.ConvertOutputToY( _parentGraph.MinOutputValue ) + this._parentGraph.MarginHeightOffset );
                g.DrawLine( guidePen, 0 + this._parentGraph.MarginWidthOffset, ratioCenterPoint.Y + this._parentGraph.MarginHeightOffset, (float) Math.Round( ratioCenterPoint.X ) + this._parentGraph.MarginWidthOffset, ratioCenterPoint.Y + this._parentGraph.MarginHeightOffset );
                g.DrawLine( guidePen, ratioCenterPoint.X + this._parentGraph.MarginWidthOffset, ratioCenterPoint.Y + this._parentGraph.MarginHeightOffset, (float) Math.Round( ratioCenterPoint.X ) + this._parentGraph.MarginWidthOffset, _parentGraph.ConvertOutputToY( _parentGraph.MinOutputValue ) + this._parentGraph.MarginHeightOffset );
            }

            myPen.Width = 2.0F;

            // Draw the curved part.
            if ( _knee < 11 && kneeEndPoint.X > kneeStartPoint.X )
            {
                // One point is plotted per pixel column from the curve start to the knee end. For
                // example, a start at X 40.7 and an end at X 120.2 give 120 - 40 + 1 = 81 points.
                // Because the start is the curve's left end, this covers the unity part as well as
                // the bend. Graphics.DrawCurve needs at least two points, hence the length test.
                PointF[] kneePointArray = new PointF[ (int) kneeEndPoint.X - (int) kneeStartPoint.X + 1 ];
                if ( kneePointArray.Length > 1 )
                {
                    for ( int i = 0; i < kneePointArray.Length; i++ )
                    {
                        // Each pixel column is converted back to an input level, passed through
                        // CalculateKnee, raised by gain and converted back to Y, so the drawn
                        // shape follows the same math as the nubs.
                        kneePointArray[ i ] = new PointF( kneeStartPoint.X + i + this._parentGraph.MarginWidthOffset, _parentGraph.ConvertOutputToY( CalculateKnee( _parentGraph.ConvertXToInput( kneeStartPoint.X + i ), inThresholdDrawStart, outThresholdDrawStart ) + _gain ) + this._parentGraph.MarginHeightOffset );
                    }
                    g.DrawCurve( myPen, kneePointArray );
                }
            }

            // Draw PeakStopPlus if its on
            if ( this._peakStopPlus == true )
            {
                // With peak stop plus on, two lines are added: from the curve start up to the
                // overshoot point, then horizontally at that height out to the ratio point's X.
                PointF pnt1 = new PointF( kneeStartPoint.X + this._parentGraph.MarginWidthOffset, _parentGraph.ConvertOutputToY( CalculateKnee( _parentGraph.ConvertXToInput( kneeStartPoint.X ), inThresholdDrawStart, outThresholdDrawStart ) + _gain ) + this._parentGraph.MarginHeightOffset );
                PointF pnt2 = new PointF( _OvershootX + this._parentGraph.MarginWidthOffset, _OvershootY + this._parentGraph.MarginHeightOffset );
                PointF pnt3 = new PointF( ratioCenterPoint.X + this._parentGraph.MarginWidthOffset, _OvershootY + this._parentGraph.MarginHeightOffset );

                g.DrawLine( myPen, pnt1, pnt2 );
                g.DrawLine( myPen, pnt2, pnt3 );
            }

            // Label
            SizeF sizear = g.MeasureString( this._parentChannel.ChannelLabel, this.Font );
            // The channel label spot is 5 pixels right of the ratio point, centred vertically on
            // the label text. It is stored on the channel, and the mixed-state icon is drawn there
            // when the bound state variables disagree.
            PointF where = new PointF( ( ratioCenterPoint.X + this.ParentGraph.MarginWidthOffset + 5 ), ( ratioCenterPoint.Y + ( this.ParentGraph.MarginHeightOffset - ( sizear.Height / 2 ) ) ) );

            this.ParentChannel.ChannelLabelPos = where;

            if ( MixedState )
                g.DrawImage( AlertIconMixed, (int) ( where.X ), (int) ( where.Y ), AlertIconMixed.Width, AlertIconMixed.Height );
        }

        /// <summary>
        /// Draw the fancy knee cp dobby
        /// </summary>
        protected void DrawKneePoint( PointF point, Graphics graphGr )
        {
            // Get Color
            Color color;
            // The polygon pen uses the fixed control point color. The guide line copies the
            // graph's guide color with its alpha.
            GetControlPointColor( out color );
            Pen controlPointPen = new Pen( color, 1.0F );

            // Guide line
            Color lcolor = _parentGraph.GuideLineColor;
            Pen guidePen = new Pen( Color.FromArgb( (int) lcolor.A, (int) _parentGraph.GuideLineColor.R, (int) _parentGraph.GuideLineColor.G, (int) _parentGraph.GuideLineColor.B ) );

            // Offset values when there is no margin
            int offsetX = _parentGraph != null ? _parentGraph.MarginWidthOffset : 0;
            int offsetY = _parentGraph != null ? _parentGraph.MarginHeightOffset : 0;

            // Calculate the size of the polygon
            float cpWidth;
            if ( IsSelected == true )
                cpWidth = _parentGraph.ControlPointDiameterEx;
            else
                cpWidth = _parentGraph.ControlPointDiameter;
            // The triangle grows by a quarter of the nub diameter, which is larger while the curve
            // is selected.
            float cpWidthQuarter = cpWidth / 4.0F;

            // Populate the polygon (based on the hql value/center x/y) 
            //  - these are hardcoded to provide a polygon that can be used 
            // as a pattern
            PointF[] apt = new PointF[ 3 ];
            // The triangle is placed below and right of the knee point, about 2 to 7 pixels across
            // and 9 to 13 down. PointOnNubs shifts its knee hit test by +5 and +10 to match.
            apt[ 0 ].X = point.X + offsetX + 2.0F - cpWidthQuarter;
            apt[ 0 ].Y = point.Y + offsetY + 10.0F + cpWidthQuarter;
            apt[ 1 ].X = point.X + offsetX + 6.0F + cpWidthQuarter;
            apt[ 1 ].Y = point.Y + offsetY + 13.0F + cpWidthQuarter;
            apt[ 2 ].X = point.X + offsetX + 7.0F + cpWidthQuarter;
            apt[ 2 ].Y = point.Y + offsetY + 9.0F - cpWidthQuarter;

            // calculate the center point (find the center of the A -> B -> C line )
            // aka COM ( center of mass )
            float x = ( apt[ 0 ].X + apt[ 2 ].X ) / 2;
            // The guide line ends at the midpoint between the first and third vertices, not at the
            // true centroid of the triangle.
            float y = ( apt[ 0 ].Y + apt[ 2 ].Y ) / 2;

            // save this value for reference
            PointF center = new PointF( x, y );

            // updated target to include Threshold offset
            PointF target = new PointF( this._thresholdControlPoint.X + offsetX, this._thresholdControlPoint.Y + offsetY );

            // draw the guide line from the display point to the center of the polygon
            graphGr.DrawLine( guidePen, target, center );

            // draw the custom CP
            graphGr.DrawPolygon( controlPointPen, apt );

            // Clean up
            controlPointPen.Dispose();
            // Both pens are created for each call and released here.
            guidePen.Dispose();
        }


        protected void DrawPoints( PointF point, NubDrawStyle controlPointStyle, Graphics graphGr )
        {
            // Point coordinates are in graph space. The margin offsets are added to every vertex,
            // and zero is used when there is no parent graph.
            float centerX = point.X;
            float centerY = point.Y;

            int offsetX = _parentGraph != null ? _parentGraph.MarginWidthOffset : 0;
            int offsetY = _parentGraph != null ? _parentGraph.MarginHeightOffset : 0;

            // Calculate new thing based on a pen fill from the state color.
            Color color;
            GetControlPointColor( out color );

            Color shadeColor;
            GetControlPointShadowColor( out shadeColor );

            Pen controlPointPen = new Pen( color, 1.0F );
            Pen controlPointShadePen = new Pen( shadeColor, 3.0F );
            float cpWidth;

            // Calculate the size of the control point depending on whether it's selected or not
            if ( IsSelected == true )
                cpWidth = _parentGraph.ControlPointDiameterEx;
            else
                cpWidth = _parentGraph.ControlPointDiameter;
            // Half the nub diameter gives the distance from the centre to each edge. The diameter
            // is larger while the curve is selected.
            float cpWidthHalved = cpWidth / 2.0F;

            // Each shape is drawn twice: first with the 3-pixel shadow pen, then with the 1-pixel
            // pen on top. The shadow therefore shows as a border around a thin line.
            switch ( controlPointStyle )
            {
                case NubDrawStyle.CIRCLE:
                    graphGr.DrawEllipse( controlPointShadePen, centerX - cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY, cpWidth, cpWidth );
                    graphGr.DrawEllipse( controlPointPen, centerX - cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY, cpWidth, cpWidth );
                    break;

                case NubDrawStyle.SQUARE:
                    // one shadow side at a time makes the whole thing look properly... 
                    // can wrap this up at the hqrq level
                    graphGr.DrawLine( controlPointShadePen, centerX - cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY, centerX + cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointShadePen, centerX + cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY, centerX + cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointShadePen, centerX + cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY, centerX - cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointShadePen, centerX - cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY, centerX - cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY );

                    graphGr.DrawLine( controlPointPen, centerX - cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY, centerX + cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointPen, centerX + cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY, centerX + cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointPen, centerX + cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY, centerX - cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointPen, centerX - cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY, centerX - cpWidthHalved + offsetX, centerY - cpWidthHalved + offsetY );
                    break;

                case NubDrawStyle.DIAMOND:
                    // one shadow side at a time makes the whole thing look properly... can wrap this up at the hqrq level
                    graphGr.DrawLine( controlPointShadePen, centerX + offsetX, centerY - cpWidthHalved + offsetY, centerX + cpWidthHalved + offsetX, centerY + offsetY );
                    graphGr.DrawLine( controlPointShadePen, centerX + cpWidthHalved + offsetX, centerY + offsetY, centerX + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointShadePen, centerX + offsetX, centerY + cpWidthHalved + offsetY, centerX - cpWidthHalved + offsetX, centerY + offsetY );
                    graphGr.DrawLine( controlPointShadePen, centerX - cpWidthHalved + offsetX, centerY + offsetY, centerX + offsetX, centerY - cpWidthHalved + offsetY );

                    graphGr.DrawLine( controlPointPen, centerX + offsetX, centerY - cpWidthHalved + offsetY, centerX + cpWidthHalved + offsetX, centerY + offsetY );
                    graphGr.DrawLine( controlPointPen, centerX + cpWidthHalved + offsetX, centerY + offsetY, centerX + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointPen, centerX + offsetX, centerY + cpWidthHalved + offsetY, centerX - cpWidthHalved + offsetX, centerY + offsetY );
                    graphGr.DrawLine( controlPointPen, centerX - cpWidthHalved + offsetX, centerY + offsetY, centerX + offsetX, centerY - cpWidthHalved + offsetY );
                    break;

                // The pointer is a triangle with its apex half a diameter above the centre and its
                // base half a diameter below.
                case NubDrawStyle.POINTER:
                    // one shadow side at a time makes the whole thing look properly... can wrap this up at the hqrq level
                    graphGr.DrawLine( controlPointShadePen, centerX + offsetX, centerY - cpWidthHalved + offsetY, centerX + cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointShadePen, centerX + cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY, centerX - cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointShadePen, centerX - cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY, centerX + offsetX, centerY - cpWidthHalved + offsetY );

                    graphGr.DrawLine( controlPointPen, centerX + offsetX, centerY - cpWidthHalved + offsetY, centerX + cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointPen, centerX + cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY, centerX - cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY );
                    graphGr.DrawLine( controlPointPen, centerX - cpWidthHalved + offsetX, centerY + cpWidthHalved + offsetY, centerX + offsetX, centerY - cpWidthHalved + offsetY );
                    break;
            }
        }

        /// <summary>
        /// The control point color is one fixed ARGB value, whether or not the curve is selected.
        /// </summary>
        private void GetControlPointColor( out Color color )
        {
            if ( IsSelected == true )
            {
                color = Color.FromArgb( 190, 170, 208, 157 );
            }
            else
            {
                color = Color.FromArgb( 190, 170, 208, 157 );
            }
        }

        /// <summary>
        /// The shadow color copies the graph's ControlPointColor, including its alpha.
        /// </summary>
        private void GetControlPointShadowColor( out Color shade )
        {
            if ( IsSelected == true )
            {
                shade = Color.FromArgb( 
                    (int) _parentGraph.ControlPointColor.A,
                    (int) _parentGraph.ControlPointColor.R, 
                    (int) _parentGraph.ControlPointColor.G, 
                    (int) _parentGraph.ControlPointColor.B );
            }
            else
            {
                shade = Color.FromArgb(
                    (int) _parentGraph.ControlPointColor.A,
                    (int) _parentGraph.ControlPointColor.R, 
                    (int) _parentGraph.ControlPointColor.G, 
                    (int) _parentGraph.ControlPointColor.B );
            }
        }
        #endregion

        #region CONTROL POINTS...
        /// <summary>
        /// Hit-tests the nubs in order threshold, knee, ratio, overshoot, and the first match wins.
        /// The radius is always half the enlarged diameter, so the hit area does not shrink when
        /// the curve is unselected. Squared distances are compared, which avoids a square root.
        /// </summary>
        public override bool PointOnNubs( int x, int y, bool latch )
        {
            if ( !this.ShouldDrawNubs() )
                return false;

            float cpDiameter = _parentGraph.ControlPointDiameterEx;
            float cpDiameterHalved = cpDiameter / 2.0F;
            float cpDiameterHalvedSquared = ( cpDiameterHalved * cpDiameterHalved );

            if ( _parentGraph.ControlPointDrawDPGWhich == NubDrawWhich.ALL ||
                _parentGraph.ControlPointDrawDPGWhich == NubDrawWhich.PRIMARY ||
                _parentGraph.ControlPointDrawDPGWhich == NubDrawWhich.SECONDARY )
            {

                // The threshold hit test uses the same placement as DrawControlPoints: threshold
                // on X, threshold plus gain on Y.
                float dist_x = _parentGraph.ConvertInputToX( (float) _threshold ) - x;
                float dist_y = _parentGraph.ConvertOutputToY( (float) this._threshold + (float) this._gain ) - y;
                if ( ( dist_x * dist_x ) + ( dist_y * dist_y ) < cpDiameterHalvedSquared )
                {
                    if ( latch )
                        _selectedCP = SelectedCP.THRESHOLD;

                    _hoverOverCP = SelectedCP.THRESHOLD;
                    return true;
                }
                float curveKneeX = _parentGraph.ConvertXToInput( this._kneeControlPoint.X );
                float curveKneeY = _parentGraph.ConvertYToOutput( this._kneeControlPoint.Y );

                // The +5 and +10 move the target onto the triangle that DrawKneePoint draws beside
                // the knee point. The distance is zero when the cursor is 5 pixels right of and 10
                // pixels below the knee position.
                dist_x = _parentGraph.ConvertInputToX( (float) this._threshold + this._knee ) - x + 5;
                dist_y = _parentGraph.ConvertOutputToY( (float) this._threshold + (float) this._gain - this._knee ) - y + 10;

                if ( ( dist_x * dist_x ) + ( dist_y * dist_y ) < cpDiameterHalvedSquared )
                {
                    if ( latch )
                        this._selectedCP = SelectedCP.KNEE;
                    _hoverOverCP = SelectedCP.KNEE;
                    return true;
                }

                // The ratio point is computed the same way as when drawn, including the top-edge
                // clamp.
                PointF ratioCenterPoint = CalculateRatio();

                dist_x = ratioCenterPoint.X - x;
                dist_y = ratioCenterPoint.Y - y;

                if ( ( dist_x * dist_x ) + ( dist_y * dist_y ) < cpDiameterHalvedSquared )
                {
                    if ( latch )
                        this._selectedCP = SelectedCP.RATIO;

                    _hoverOverCP = SelectedCP.RATIO;
                    return true;
                }
                // The overshoot test uses the pixel position from the last paint.
                PointF pnt = new PointF( _OvershootX, _OvershootY );
                dist_x = pnt.X - x;
                dist_y = pnt.Y - y;

                if ( ( dist_x * dist_x ) + ( dist_y * dist_y ) < cpDiameterHalvedSquared )
                {
                    if ( latch )
                        this._selectedCP = SelectedCP.OVERSHOOT;

                    _hoverOverCP = SelectedCP.OVERSHOOT;
                    return true;
                }
            }
            // On a miss, the hover state is cleared, and the latched selection is cleared too when
            // latching, so a click on empty space ends any drag.
            if ( latch )
                _selectedCP = SelectedCP.NONE;
            _hoverOverCP = SelectedCP.NONE;
            return false;
        }

        public override void Wheel( int delta )
        {
            // The high bit of GetAsyncKeyState is set while the key is down, so retVal is 32768
            // exactly when left Shift is held.
            int retVal = TeltaNexControl.GetAsyncKeyState( (int) System.Windows.Forms.Keys.LShiftKey ) & 0x8000;

            if ( this._active )
            {
                // Only an active curve reacts to the wheel. Shift+wheel changes the knee; a plain
                // wheel changes the gain, provided every block allows writing the affected state
                // variable.
                if ( retVal == 32768 && CanOperateSV( CurveModifier.KNEE ) )
                {
                    // Integer division turns wheel deltas into steps: a delta of 120 gives 1 knee
                    // step, and 120/60 gives 2 dB of gain. A delta below 65 or 60 changes nothing.
                    this.Knee += delta / 65;
                    RefreshPropertyGrid( "Knee" );
                }
                else if ( CanOperateSV( CurveModifier.GAIN ) )
                {
                    this.Gain += delta / 60;
                    RefreshPropertyGrid( "Gain" );
                }
            }
        }

        /// <summary>
        /// Called when the curve needs the cursor updated.
        /// </summary>
        public override void SetTheCursor()
        {
            // The cursor shows the drag direction: horizontal for threshold, vertical for ratio,
            // diagonal for knee. Hovering over overshoot falls through to the default case and
            // leaves the cursor as it is.
            switch ( this.HoverOverControlPoint )
            {
                case SelectedCP.NONE:
                    System.Windows.Forms.Cursor.Current = Cursors.Default;
                    break;

                case SelectedCP.THRESHOLD:
                    System.Windows.Forms.Cursor.Current = Cursors.SizeWE;
                    break;

                case SelectedCP.RATIO:
                    System.Windows.Forms.Cursor.Current = Cursors.SizeNS;
                    break;

                case SelectedCP.KNEE:
                    System.Windows.Forms.Cursor.Current = Cursors.SizeNWSE;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true only if the relevant state variable of every block is present and readable
        /// and writable at developer level. An empty block list gives true.
        /// </summary>
        private bool CanOperateSV( CurveModifier curveMod )
        {
            foreach ( DynProcessorGraphParams param in _parameterList )
            {
                switch ( curveMod )
                {
                    case CurveModifier.THRESHOLD:
                        if ( CanOperateSV( param.ThresholdSVI.SV ) == false )
                            return false;
                        break;
                    case CurveModifier.RATIO:
                        if ( CanOperateSV( param.RatioSVI.SV ) == false )
                            return false;
                        break;
                    case CurveModifier.GAIN:
                        if ( CanOperateSV( param.GainSVI.SV ) == false )
                            return false;
                        break;
                    case CurveModifier.KNEE:
                        if ( CanOperateSV( param.KneeSVI.SV ) == false )
                            return false;
                        break;
                    case CurveModifier.OVERSHOOT:
                        if ( CanOperateSV( param.OvershootSVI.SV ) == false )
                            return false;
                        break;
                }
            }
            return true;
        }
        /// <summary>
        /// A missing state variable counts as not operable.
        /// </summary>
        private static bool CanOperateSV( TELTANEX.VALRIBEX.Storage.StateVariable sv )
        {
            return sv != null && sv.DeveloperIsReadable && sv.DeveloperIsWritable;
        }

        public override void Drag( int X, int Y )
        {
            // Nothing is dragged without a graph for coordinate conversion or while the curve is
            // not writable.
            if ( this._parentGraph == null ) return;
            if ( !this.IsWriteable ) return;

            // Threshold Independent point
            if ( _selectedCP == SelectedCP.THRESHOLD && CanOperateSV( CurveModifier.THRESHOLD ) )
            {
                // The threshold follows the mouse X only and is capped at the graph's maximum
                // output level. Going through the setter pushes the result to the state variables.
                this._threshold = _parentGraph.ConvertXToInput( X );
                if ( this._threshold > _parentGraph.MaxOutputValue ) this._threshold = _parentGraph.MaxOutputValue;
                this.Threshold = this._threshold;
                if ( !ParentGraphInDesignMode )
                    RefreshPropertyGrid( "Threshold" );
            }

            // Ratio
            if ( _selectedCP == SelectedCP.RATIO && CanOperateSV( CurveModifier.RATIO ) )
            {
                // The mouse is converted to input and output levels. The ratio is the input excess
                // over the threshold divided by the output excess over threshold plus gain.
                float graphX = _parentGraph.ConvertXToInput( X );
                float graphY = _parentGraph.ConvertYToOutput( Y );

                // Positions left of the threshold are ignored, which leaves the ratio unchanged.
                float x = graphX - (float) this._threshold;
                if ( x < 0 )
                    return;

                float y = graphY - (float) this._threshold - (float) this._gain;

                //prevent divide by 0 error
                if ( y > 0 )
                    this._ratio = x / y;
                else
                    this._ratio = Double.PositiveInfinity;
                // For example, threshold -20, gain 0 and a mouse at input -4 and output -16 give
                // 16/4 = 4. A mouse at or below threshold plus gain gives an infinite ratio, and
                // results below 1, such as 4/8, are raised to 1.
                if ( this._ratio < 1 )
                    this._ratio = 1;

                this.Ratio = this._ratio;
                if ( !ParentGraphInDesignMode )
                    RefreshPropertyGrid( "Ratio" );
            }

            float xx, yy;
            //Knee
            if ( _selectedCP == SelectedCP.KNEE && CanOperateSV( CurveModifier.KNEE ) )
            {
                float graphX = _parentGraph.ConvertXToInput( X );
                float graphY = _parentGraph.ConvertYToOutput( Y );

                // The distances from the threshold nub are taken with a 3 dB nudge and clamped so
                // that the horizontal one is not negative and the vertical one is not positive.
                xx = graphX - (float) this._threshold - 3; //the -3 is just a little offset for more accurate calculations
                if ( xx < 0 ) xx = 0;

                yy = graphY - (float) this._threshold - (float) this._gain + 3; //the +3 is just a little offset for more accurate calculations
                if ( yy > 0 ) yy = 0;

                // After the clamps, the knee changes only while the horizontal distance is below
                // 35 and the vertical one is above -35.
                if ( xx > -2 && xx < 35 && yy < 2 && yy > -35 )
                {
                    // The sum of both distances is truncated before the integer halving. For
                    // example, threshold -20, gain 0 and a mouse at input -10 and output -28 give
                    // xx 7 and yy -5, so the knee becomes 12/2 = 6.
                    this._knee = (int) ( Math.Abs( yy ) + Math.Abs( xx ) ) / 2;
                }
                // The setter runs even when the window test failed, so the stored knee is re-sent
                // through the state variable and read back.
                this.Knee = this._knee;
                if ( !ParentGraphInDesignMode )
                    RefreshPropertyGrid( "Knee" );
            }


            // Overshoot
            if ( _selectedCP == SelectedCP.OVERSHOOT && CanOperateSV( CurveModifier.OVERSHOOT ) )
            {
                // The overshoot is the mouse output level minus the threshold. For example,
                // threshold -20 and a mouse at -12 give 8. Only Y is used.
                this._overshoot = _parentGraph.ConvertYToOutput( Y ) - this._threshold;
                this.Overshoot = this._overshoot;
                if ( !ParentGraphInDesignMode )
                    RefreshPropertyGrid( "Overshoot" );
            }
        }

        #region KneeDefinition
        /// <summary>
        /// Five parallel tables of ten entries, one column per knee setting 1 to 10. StartOffset
        /// and EndOffset bound the knee zone around the threshold, and P1 to P3 are the quadratic
        /// coefficients used by CalculateKnee.
        /// </summary>
        public class KneeDefinition
        {
            private readonly float[] _kneeStartOffset = { -3.5737F, -7.1473F, -10.7210F, -14.2946F, -17.8683F, -21.4420F, -25.0156F, -28.5893F, -32.1629F, -35.7366F };
            private readonly float[] _kneeEndOffset = { 3.5737F, 7.1473F, 10.7210F, 14.2946F, 17.8683F, 21.4420F, 25.0156F, 28.5893F, 32.1629F, 35.7366F };
            private readonly float[] _kneeP1 = { -0.0700F, -0.0350F, -0.0233F, -0.0175F, -0.0140F, -0.0117F, -0.0100F, -0.0087F, -0.0078F, -0.0070F };
            private readonly float[] _kneeP2 = { 0.5000F, 0.5000F, 0.5000F, 0.5000F, 0.5000F, 0.5000F, 0.5000F, 0.5000F, 0.5000F, 0.5000F };
            private readonly float[] _kneeP3 = { -0.8934F, -1.7868F, -2.6802F, -3.5737F, -4.4671F, -5.3605F, -6.2539F, -7.1473F, -8.0407F, -8.9342F };

            /// <summary>
            /// Each property returns the table's own array instance, so all readers share the same
            /// data.
            /// </summary>
            public float[] StartOffset
            {
                get { return _kneeStartOffset; }
            }

            public float[] EndOffset
            {
                get { return _kneeEndOffset; }
            }

            public float[] P1
            {
                get { return _kneeP1; }
            }

            public float[] P2
            {
                get { return _kneeP2; }
            }

            public float[] P3
            {
                get { return _kneeP3; }
            }
        }
        #endregion
        #endregion

        #region XML/serialization...
        public override void WriteProperties( System.Collections.Hashtable h )
        {
            // The base writes its entries first. Hashtable.Add throws if a key already exists, so
            // these key names must stay distinct from the base's keys.
            base.WriteProperties( h );
            // Values are stored as ToString text, including attack, hold and release, which this
            // class otherwise only carries.
            h.Add( "Active", this._active.ToString() );
            h.Add( "Attack", this._attack.ToString() );
            h.Add( "Gain", this._gain.ToString() );
            h.Add( "Hold", this._hold.ToString() );
            h.Add( "Knee", this._knee.ToString() );
            h.Add( "Ratio", this._ratio.ToString() );
            h.Add( "Release", this._release.ToString() );
            h.Add( "Threshold", this._threshold.ToString() );
            h.Add( "PeakStopPlus", this._peakStopPlus.ToString() );
            h.Add( "Overshoot", this._overshoot.ToString() );
        }

        [SuppressMessage( "Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly" )]
        public override void ReadProperties( System.Collections.Hashtable h )
        {
            // The fields are assigned directly, bypassing the setters, so loading writes to no
            // state variable and triggers no redraw. Each Safe conversion is given the current
            // field value as its second argument.
            base.ReadProperties( h );
            this._active = TELTANEX.VALRIBEX.Utils.Safe.ToBool( h[ "Active" ], this._active );
            this._attack = TELTANEX.VALRIBEX.Utils.Safe.ToDouble( h[ "Attack" ], this._attack );
            this._gain = TELTANEX.VALRIBEX.Utils.Safe.ToDouble( h[ "Gain" ], this._gain );
            this._hold = TELTANEX.VALRIBEX.Utils.Safe.ToDouble( h[ "Hold" ], this._hold );
            this._knee = TELTANEX.VALRIBEX.Utils.Safe.ToInt( h[ "Knee" ], this._knee );
            this._ratio = TELTANEX.VALRIBEX.Utils.Safe.ToDouble( h[ "Ratio" ], this._ratio );
            this._release = TELTANEX.VALRIBEX.Utils.Safe.ToDouble( h[ "Release" ], this._release );
            this._threshold = TELTANEX.VALRIBEX.Utils.Safe.ToDouble( h[ "Threshold" ], this._threshold );
            this._peakStopPlus = TELTANEX.VALRIBEX.Utils.Safe.ToBool( h[ "PeakStopPlus" ], this._peakStopPlus );
            this._overshoot = TELTANEX.VALRIBEX.Utils.Safe.ToDouble( h[ "Overshoot" ], this._overshoot );
        }

        public override void WriteComplexProperties( System.Xml.XmlTextWriter w )
        {
            // Writes a ComplexProperties element tagged ParameterList, with the block count as
            // Length, and one ParameterList child per block filled by the block's ToXml. Nothing
            // is written for an empty list.
            if ( this._parameterList != null && this._parameterList.Count > 0 )
            {
                w.WriteStartElement( "ComplexProperties" );
                w.WriteAttributeString( "Tag", "ParameterList" );
                int count = this._parameterList.Count;
                w.WriteAttributeString( "Length", count.ToString() );
                foreach ( DynProcessorGraphParams item in this._parameterList )
                {
                    w.WriteStartElement( "ParameterList" );
                    item.ToXml( w );
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            // The base complex properties are written after this class's, whether or not a list
            // was written.
            base.WriteComplexProperties( w );
        }

        public override void ReadComplexProperties( System.Xml.XmlTextReader r, string tag )
        {
            // When the tag names the parameter list, the reader first moves past the current node
            // onto the list content.
            if ( tag == "ParameterList" )
                r.Read();

            // Reads until the closing ComplexProperties element and adds one block for each
            // Parameter element met. Blocks are appended to the current list, so reading twice
            // doubles them.
            if ( r.Name == "ParameterList" )
            {
                while ( r.Read() )
                {
                    if ( r.NodeType == System.Xml.XmlNodeType.Element )
                    {
                        if ( r.Name == "Parameter" )
                        {
                            DynProcessorGraphParams param = new DynProcessorGraphParams();
                            param.FromXml( r );
                            this._parameterList.Add( param );
                        }
                    }
                    else if ( r.NodeType == XmlNodeType.EndElement && r.Name == "ComplexProperties" ) break;
                }
                // Steps past the closing element so the caller resumes after this block. The base
                // reader is not called in this case.
                r.Read();
                return;
            }

            base.ReadComplexProperties( r, tag );
        }
        #endregion

        public override void BumpAddress( int bumpAmount, BumpType type )
        {
            foreach ( DynProcessorGraphParams param in this._parameterList )
            {
                param.BumpAddress( bumpAmount, type );
            }
            // After every block's addresses are shifted, the items are rebuilt from the updated
            // blocks. The StateVariableItems setter then makes the parent graph reassess its
            // attach mode.
            this.AssignParameters();
        }
    }
}
