/*
 * Keeps one state-variable binding per dynamics-processor parameter and moves those bindings
 * between device buddy lists, panel duplication, the designer and an XML file. AttachBuddies sends
 * each buddy state variable, by its processing group, to one of four Attach methods, which put it
 * in a slot and stamp that slot's NubID. BumpAddress shifts the slot DefaultSVI returns to another
 * node or object, and on failure calls InitializeSVs to reset every slot. ToXml writes eleven of
 * the fourteen slots as attributes of one Parameter element, and FromXml reads them back slot by
 * slot, rebuilding each address and looking up its device object. The int *_Param and *_ParamNub
 * pairs expose svID and NubID to designer serialization and create a slot the first time one is
 * written.
 */
using System;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Networking;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// Holds one state-variable binding per dynamics-processor parameter. Compressor, limiter, gate
    /// and automatic gain control share these slots, so a given processor fills only the slots its
    /// buddy types map to.
    /// </summary>
    public class DynProcessorGraphParams : GraphParamBase
    {
        #region member variables

        /// <summary>
        /// Filled from the TypeOfProcessor buddy by all four Attach methods, with NubID 1.
        /// PrimarySVKey builds its key from this slot alone.
        /// </summary>
        private StateVariableItem _activeSVI;
        /// <summary>
        /// Filled by AGCThreshold, by GateThreshold, and by the Processor buddy type in the limiter
        /// and compressor groups, with NubID 5 each time. DefaultSVI tests it first, so BumpAddress
        /// and IsValidated act on it.
        /// </summary>
        private StateVariableItem _thresholdSVI;
        /// <summary>
        /// Filled by GateRatio and by the compressor's Ratio buddy, with NubID 4. The limiter and
        /// automatic gain control groups leave it alone.
        /// </summary>
        private StateVariableItem _ratioSVI;
        /// <summary>
        /// Filled by the Gain buddy in the automatic gain control, gate and compressor groups, with
        /// NubID 2. The limiter group has no gain case.
        /// </summary>
        private StateVariableItem _gainSVI;
        /// <summary>
        /// No Attach method assigns this slot, and ToXml and FromXml skip it. It changes only
        /// through AttackSVI, its designer properties, the copy constructor and InitializeSVs.
        /// </summary>
        private StateVariableItem _attackSVI;
        /// <summary>
        /// Like attack, hold is never filled by an Attach method and is not part of the XML written
        /// by ToXml.
        /// </summary>
        private StateVariableItem _holdSVI;
        /// <summary>
        /// Like attack and hold, release gets no Attach case and no XML attributes.
        /// </summary>
        private StateVariableItem _releaseSVI;
        /// <summary>
        /// Shared by LimiterKneeWidth and CompKneeWidth, both with NubID 3, so whichever group runs
        /// last for a buddy list decides the slot.
        /// </summary>
        private StateVariableItem _kneeSVI;
        /// <summary>
        /// Filled only by the gate group's GateRange buddy, with NubID 6.
        /// </summary>
        private StateVariableItem _rangeSVI;
        /// <summary>
        /// Filled only by the limiter group's LimiterPeakStopPlus buddy, with NubID 7.
        /// </summary>
        private StateVariableItem _peakStopPlusSVI;
        /// <summary>
        /// Filled only by the limiter group's LimiterOvershootPercent buddy, with NubID 8.
        /// </summary>
        private StateVariableItem _overshootSVI;
        /// <summary>
        /// Filled only by the automatic gain control group's AGCTarget buddy, with NubID 9.
        /// </summary>
        private StateVariableItem _targetSVI;
        /// <summary>
        /// Filled only by AGCWindow, with NubID 11, the highest NubID any slot uses.
        /// </summary>
        private StateVariableItem _windowSVI;
        /// <summary>
        /// Only the automatic gain control group writes this slot. The limiter group's Attach
        /// method never reaches it, despite the name.
        /// </summary>
        private StateVariableItem _limiterThresholdSVI;
        /// <summary>
        /// Read and written only through the ControlAttachMode property in this class. Nothing here
        /// branches on its value.
        /// </summary>
        protected ControlAttachMode _controlAttachMode;

        #endregion

        #region constructors

        /// <summary>
        /// Starts every slot unbound and gives each one a fixed NubID. InitializeSVs and the Attach
        /// methods use the same numbers. Attack, hold and release all get 0.
        /// </summary>
        public DynProcessorGraphParams( )
        {
            // The third argument is the NubID. Changing a value here without changing
            // InitializeSVs and the matching Attach case leaves a slot with one NubID after
            // construction and another after a reset or an attach.
            _activeSVI            = new StateVariableItem( oBogus, uBogus, 1 );
            // Attack, hold and release share NubID 0, so a NubID alone cannot tell those three
            // slots apart.
            _attackSVI            = new StateVariableItem( oBogus, uBogus, 0 );
            _gainSVI              = new StateVariableItem( oBogus, uBogus, 2 );
            _holdSVI              = new StateVariableItem( oBogus, uBogus, 0 );
            _kneeSVI              = new StateVariableItem( oBogus, uBogus, 3 );
            _ratioSVI             = new StateVariableItem( oBogus, uBogus, 4 );
            _releaseSVI           = new StateVariableItem( oBogus, uBogus, 0 );
            _thresholdSVI         = new StateVariableItem( oBogus, uBogus, 5 );
            _rangeSVI             = new StateVariableItem( oBogus, uBogus, 6 );
            _peakStopPlusSVI      = new StateVariableItem( oBogus, uBogus, 7 );
            _overshootSVI         = new StateVariableItem( oBogus, uBogus, 8 );
            _targetSVI            = new StateVariableItem( oBogus, uBogus, 9 );
            // Window takes 11 and limiter threshold takes 10, so the NubIDs do not follow the
            // order of the fields.
            _windowSVI            = new StateVariableItem( oBogus, uBogus, 11 );
            _limiterThresholdSVI  = new StateVariableItem( oBogus, uBogus, 10 );
        }

        /// <summary>
        /// Copies each parameter into a new StateVariableItem built from the source. A null source
        /// parameter becomes an unbound item, and that item's NubID is not the fixed per-slot
        /// number.
        /// </summary>
        public DynProcessorGraphParams( DynProcessorGraphParams dynProcessorParams )
        {
            // Active
            if( dynProcessorParams._activeSVI != null )
            {
                // A new StateVariableItem is built for every slot, so the copy and the source
                // never hold the same StateVariableItem instance, and setting NubID or an address
                // on one leaves the other's item untouched.
                _activeSVI = new StateVariableItem( dynProcessorParams._activeSVI );
            }
            else
            {
                // Every slot is given an item on one branch or the other, so no field is null when
                // this constructor returns. InitializeSVs and ToXml depend on that.
                _activeSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Threshold
            if( dynProcessorParams._thresholdSVI != null )
            {
                // Threshold is the slot DefaultSVI returns, so this copy decides what a later
                // BumpAddress on the new object shifts.
                _thresholdSVI = new StateVariableItem( dynProcessorParams._thresholdSVI );
            }
            else
            {
                _thresholdSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Ratio
            if( dynProcessorParams._ratioSVI != null )
            {
                _ratioSVI = new StateVariableItem( dynProcessorParams._ratioSVI );
            }
            else
            {
                _ratioSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Gain
            if( dynProcessorParams._gainSVI != null )
            {
                // Gain is also assigned again after hold. The later assignment is built from the
                // same source slot and is the one the new object keeps.
                _gainSVI = new StateVariableItem( dynProcessorParams._gainSVI );
            }
            else
            {
                _gainSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Attack
            if( dynProcessorParams._attackSVI != null )
            {
                // Attack, hold and release are copied even though no Attach method fills them, so
                // values set through their properties or designer pairs carry over to the copy.
                _attackSVI = new StateVariableItem( dynProcessorParams._attackSVI );
            }
            else
            {
                _attackSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Hold
            if( dynProcessorParams._holdSVI != null )
            {
                _holdSVI = new StateVariableItem( dynProcessorParams._holdSVI );
            }
            else
            {
                _holdSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }
            
            // Gain
            if( dynProcessorParams._gainSVI != null )
            {
                // This replaces the gain item built a few steps earlier. Both come from the same
                // source slot, so the result is a fresh copy of the source's gain.
                _gainSVI = new StateVariableItem( dynProcessorParams._gainSVI );
            }
            else
            {
                _gainSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Release
            if( dynProcessorParams._releaseSVI != null )
            {
                // Release is copied the same way. A null source slot gives an unbound item here
                // too.
                _releaseSVI = new StateVariableItem( dynProcessorParams._releaseSVI );
            }
            else
            {
                _releaseSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Knee
            if( dynProcessorParams._kneeSVI != null )
            {
                _kneeSVI = new StateVariableItem( dynProcessorParams._kneeSVI );
            }
            else
            {
                _kneeSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Range
            if( dynProcessorParams._rangeSVI != null )
            {
                // Range, like peak stop plus and overshoot below, keeps the source's NubID when
                // copied, not the fixed value from the default constructor.
                _rangeSVI = new StateVariableItem( dynProcessorParams._rangeSVI );
            }
            else
            {
                _rangeSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // PeakStopPlus
            if( dynProcessorParams._peakStopPlusSVI != null )
            {
                _peakStopPlusSVI = new StateVariableItem( dynProcessorParams._peakStopPlusSVI );
            }
            else
            {
                _peakStopPlusSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Overshoot
            if( dynProcessorParams._overshootSVI != null )
            {
                _overshootSVI = new StateVariableItem( dynProcessorParams._overshootSVI );
            }
            else
            {
                _overshootSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Target
            if( dynProcessorParams._targetSVI != null )
            {
                _targetSVI = new StateVariableItem( dynProcessorParams._targetSVI );
            }
            else
            {
                _targetSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }

            // Window
            if( dynProcessorParams.WindowSVI != null )
            {
                // The null test reads the WindowSVI property, which returns the same field the
                // copy then reads.
                _windowSVI = new StateVariableItem( dynProcessorParams._windowSVI );
            }
            else
            {
                _windowSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }
            
            // LimiterThreshold
            if( dynProcessorParams.LimiterThresholdSVI != null )
            {
                // As with window, the property used in the test returns _limiterThresholdSVI
                // itself.
                _limiterThresholdSVI = new StateVariableItem( dynProcessorParams._limiterThresholdSVI );
            }
            else
            {
                _limiterThresholdSVI = new StateVariableItem( oBogus, uBogus, uBogus );
            }
        }
        #endregion

        #region Validation and Get methods

        /// <summary>
        /// Validity depends only on DefaultSVI, the first non-null parameter. Other parameters may
        /// still be unbound.
        /// </summary>
        public bool IsValidated
        {
            get
            {
                // The || stops at a null DefaultSVI, so OBJ is read only on a real item. Both
                // calls return the same slot, because nothing changes between them.
                if( DefaultSVI( ) == null || ( DefaultSVI( ).OBJ == null ) )
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// The order here fixes which parameter BumpAddress shifts and IsValidated checks. After
        /// either constructor every field is non-null, so this returns the threshold parameter.
        /// </summary>
        public StateVariableItem DefaultSVI( )
        {
            // Later lines matter only after callers have nulled earlier slots through the setters.
            // Example: with ThresholdSVI and RatioSVI both set to null, the gain slot is returned,
            // and BumpAddress then shifts gain.
            if( _thresholdSVI != null )         { return _thresholdSVI; }
            if( _ratioSVI != null )             { return _ratioSVI; }
            if( _gainSVI != null )              { return _gainSVI; }
            if( _kneeSVI != null )              { return _kneeSVI; }
            if( _holdSVI != null )              { return _holdSVI; }
            if( _releaseSVI != null )           { return _releaseSVI; }
            // Active sits seventh here, so the slot PrimarySVKey uses is not the one IsValidated
            // checks unless the six slots before it are null.
            if( _activeSVI != null )            { return _activeSVI; }
            if( _attackSVI != null )            { return _attackSVI; }
            if( _rangeSVI != null )             { return _rangeSVI; }
            if( _peakStopPlusSVI != null )      { return _peakStopPlusSVI; }
            if( _overshootSVI != null )         { return _overshootSVI; }
            if( _targetSVI != null )            { return _targetSVI; }
            if( _windowSVI != null )            { return _windowSVI; }
            if( _limiterThresholdSVI != null )  { return _limiterThresholdSVI; }
            
            // Returns null only when every field has been set to null through the public setters.
            return null;
        }

        /// <summary>
        /// This is kept out of the designer and the property grid. Only the *_Param and *_ParamNub
        /// pairs below are designer-serialized.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public ControlAttachMode ControlAttachMode
        {
            get
            {
                return _controlAttachMode;
            }
            set
            {
                // The value is stored as given, with no check and no side effect on the parameter
                // slots.
                _controlAttachMode = value;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// These setters store whatever they are given, including null. A null slot makes its
        /// *_Param and *_ParamNub getters return ushort.MaxValue, and ToXml, FromXml and
        /// InitializeSVs read the slot without testing it for null.
        /// </summary>
        public StateVariableItem ActiveSVI
        {
            get
            {
                return _activeSVI;
            }
            // The Attach methods assign through this setter and then write NubID on the stored
            // item, so the item from CreateSVIFromSVID itself gets the slot's NubID.
            set
            {
                _activeSVI = value;
            }
        }

        /// <summary>
        /// Apart from this setter, attack is set only by the constructors, InitializeSVs and its
        /// two designer properties.
        /// </summary>
        public StateVariableItem AttackSVI
        {
            get
            {
                return _attackSVI;
            }
            set
            {
                _attackSVI = value;
            }
        }

        public StateVariableItem GainSVI
        {
            get
            {
                return _gainSVI;
            }
            set
            {
                _gainSVI = value;
            }
        }

        public StateVariableItem HoldSVI
        {
            get
            {
                return _holdSVI;
            }
            set
            {
                _holdSVI = value;
            }
        }

        public StateVariableItem KneeSVI
        {
            get
            {
                return _kneeSVI;
            }
            set
            {
                _kneeSVI = value;
            }
        }

        public StateVariableItem RatioSVI
        {
            get
            {
                return _ratioSVI;
            }
            set
            {
                _ratioSVI = value;
            }
        }

        public StateVariableItem ReleaseSVI
        {
            get
            {
                return _releaseSVI;
            }
            set
            {
                _releaseSVI = value;
            }
        }

        /// <summary>
        /// Replacing this slot changes what DefaultSVI returns while it is non-null, and so what
        /// IsValidated tests and what BumpAddress shifts.
        /// </summary>
        public StateVariableItem ThresholdSVI
        {
            get
            {
                return _thresholdSVI;
            }
            set
            {
                _thresholdSVI = value;
            }
        }

        public StateVariableItem RangeSVI
        {
            get
            {
                return _rangeSVI;
            }
            set
            {
                _rangeSVI = value;
            }
        }

        public StateVariableItem PeakStopPlusSVI
        {
            get
            {
                return _peakStopPlusSVI;
            }
            set
            {
                _peakStopPlusSVI = value;
            }
        }

        public StateVariableItem OvershootSVI
        {
            get
            {
                return _overshootSVI;
            }
            set
            {
                _overshootSVI = value;
            }
        }

        public StateVariableItem TargetSVI
        {
            get
            {
                return _targetSVI;
            }
            set
            {
                _targetSVI = value;
            }
        }
        
        /// <summary>
        /// Only AttachAGC calls this setter inside the class.
        /// </summary>
        public StateVariableItem WindowSVI
        {
            get
            {
                return _windowSVI;
            }
            set
            {
                _windowSVI = value;
            }
        }

        /// <summary>
        /// AttachAGC uses this setter for the AGCLimitMax buddy. No other Attach method does.
        /// </summary>
        public StateVariableItem LimiterThresholdSVI
        {
            get
            {
                return _limiterThresholdSVI;
            }
            set
            {
                _limiterThresholdSVI = value;
            }
        }
        #endregion

        #region Private properties for serialization

        /// <summary>
        /// The designer serializes svID and NubID as int. ushort.MaxValue stands for a missing
        /// parameter.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int ActiveSVI_Param
        {
            // svID is a ushort, so a slot whose svID is ushort.MaxValue reads back the same as a
            // missing slot.
            get
            {
                if( _activeSVI != null )
                {
                    return _activeSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _activeSVI == null )
                {
                    // Setting the value creates the parameter on first use, so designer load order
                    // does not matter.
                    _activeSVI = new StateVariableItem( );
                }
                // The cast keeps only the low 16 bits of the int. Example: 65536 is stored as 0.
                _activeSVI.svID = ( ushort ) value;
            }
        }

        /// <summary>
        /// The designer may write the Nub and Param members of a pair in either order. Whichever
        /// setter runs first creates the item, and the second writes into it.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int ActiveSVI_ParamNub
        {
            get
            {
                if( _activeSVI != null )
                {
                    return _activeSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _activeSVI == null )
                {
                    // An item created here by the no-argument constructor gets its other fields
                    // from that constructor, not from oBogus and uBogus as in the default
                    // constructor.
                    _activeSVI = new StateVariableItem( );
                }
                _activeSVI.NubID = ( ushort ) value;
            }
        }


        /// <summary>
        /// FromXml later overwrites this svID only when the Threshold attribute parses to something
        /// other than ushort.MaxValue.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int ThresholdSVI_Param
        {
            get
            {
                if( _thresholdSVI != null )
                {
                    return _thresholdSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _thresholdSVI == null )
                {
                    _thresholdSVI = new StateVariableItem( );
                }
                _thresholdSVI.svID = ( ushort ) value;
            }
        }

        /// <summary>
        /// A designer-written NubID can differ from the fixed value 5. AttachBuddies overwrites it
        /// only if a threshold buddy is found.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int ThresholdSVI_ParamNub
        {
            get
            {
                if( _thresholdSVI != null )
                {
                    return _thresholdSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _thresholdSVI == null )
                {
                    _thresholdSVI = new StateVariableItem( );
                }
                _thresholdSVI.NubID = ( ushort ) value;
            }
        }

        /// <summary>
        /// Each pair below follows the same pattern. The getter reports ushort.MaxValue for a null
        /// slot, and the setter creates the slot if needed and narrows the int to ushort.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int RatioSVI_Param
        {
            get
            {
                if( _ratioSVI != null )
                {
                    return _ratioSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _ratioSVI == null )
                {
                    _ratioSVI = new StateVariableItem( );
                }
                _ratioSVI.svID = ( ushort ) value;
            }
        }
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int RatioSVI_ParamNub
        {
            get
            {
                if( _ratioSVI != null )
                {
                    return _ratioSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _ratioSVI == null )
                {
                    _ratioSVI = new StateVariableItem( );
                }
                _ratioSVI.NubID = ( ushort ) value;
            }
        }

        /// <summary>
        /// A designer svID written here is replaced by AttachBuddies whenever a gain buddy is found
        /// in the automatic gain control, gate or compressor group.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int GainSVI_Param
        {
            get
            {
                if( _gainSVI != null )
                {
                    return _gainSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _gainSVI == null )
                {
                    _gainSVI = new StateVariableItem( );
                }
                _gainSVI.svID = ( ushort ) value;
            }
        }
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int GainSVI_ParamNub
        {
            get
            {
                if( _gainSVI != null )
                {
                    return _gainSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _gainSVI == null )
                {
                    _gainSVI = new StateVariableItem( );
                }
                _gainSVI.NubID = ( ushort ) value;
            }
        }


        /// <summary>
        /// ToXml and FromXml skip attack, hold and release, so in this class these designer pairs
        /// are the only stored form those three slots get.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int AttackSVI_Param
        {
            get
            {
                if( _attackSVI != null )
                {
                    return _attackSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _attackSVI == null )
                {
                    _attackSVI = new StateVariableItem( );
                }
                _attackSVI.svID = ( ushort ) value;
            }
        }

        /// <summary>
        /// Attack's designer NubID can be any value. Nothing in this class resets it except
        /// InitializeSVs, which puts back 0.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int AttackSVI_ParamNub
        {
            get
            {
                if( _attackSVI != null )
                {
                    return _attackSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _attackSVI == null )
                {
                    _attackSVI = new StateVariableItem( );
                }
                _attackSVI.NubID = ( ushort ) value;
            }
        }


        /// <summary>
        /// Hold follows the same designer pattern as attack and keeps its value through
        /// AttachBuddies, because no Attach case touches it.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int HoldSVI_Param
        {
            get
            {
                if( _holdSVI != null )
                {
                    return _holdSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _holdSVI == null )
                {
                    _holdSVI = new StateVariableItem( );
                }
                _holdSVI.svID = ( ushort ) value;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int HoldSVI_ParamNub
        {
            get
            {
                if( _holdSVI != null )
                {
                    return _holdSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _holdSVI == null )
                {
                    _holdSVI = new StateVariableItem( );
                }
                _holdSVI.NubID = ( ushort ) value;
            }
        }

        /// <summary>
        /// Release is the last of the three slots with no Attach case and no XML attributes.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int ReleaseSVI_Param
        {
            get
            {
                if( _releaseSVI != null )
                {
                    return _releaseSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _releaseSVI == null )
                {
                    _releaseSVI = new StateVariableItem( );
                }
                _releaseSVI.svID = ( ushort ) value;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int ReleaseSVI_ParamNub
        {
            get
            {
                if( _releaseSVI != null )
                {
                    return _releaseSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _releaseSVI == null )
                {
                    _releaseSVI = new StateVariableItem( );
                }
                _releaseSVI.NubID = ( ushort ) value;
            }
        }
        

        /// <summary>
        /// The double underscore in this name, also used for range, peak stop plus, overshoot,
        /// target, window and limiter threshold, is part of the designer-serialized name. Renaming
        /// it changes what existing designer code binds to.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int KneeSVI__Param
        {
            get
            {
                if( _kneeSVI != null )
                {
                    return _kneeSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _kneeSVI == null )
                {
                    _kneeSVI = new StateVariableItem( );
                }
                _kneeSVI.svID = ( ushort ) value;
            }
        }
        /// <summary>
        /// The Nub partner keeps a single underscore. For knee and the six slots after it, the two
        /// names in a pair differ by more than their suffix.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int KneeSVI_ParamNub
        {
            get
            {
                if( _kneeSVI != null )
                {
                    return _kneeSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _kneeSVI == null )
                {
                    _kneeSVI = new StateVariableItem( );
                }
                _kneeSVI.NubID = ( ushort ) value;
            }
        }


        /// <summary>
        /// Range is filled by AttachGate only, so for other processor groups this designer svID
        /// stays in place until FromXml or a setter changes it.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int RangeSVI__Param
        {
            get
            {
                if( _rangeSVI != null )
                {
                    return _rangeSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _rangeSVI == null )
                {
                    _rangeSVI = new StateVariableItem( );
                }
                _rangeSVI.svID = ( ushort ) value;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int RangeSVI_ParamNub
        {
            get
            {
                if( _rangeSVI != null )
                {
                    return _rangeSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _rangeSVI == null )
                {
                    _rangeSVI = new StateVariableItem( );
                }
                _rangeSVI.NubID = ( ushort ) value;
            }
        }
        

        /// <summary>
        /// Peak stop plus follows the same designer pattern. Only AttachLimiter overwrites it.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int PeakStopPlusSVI__Param
        {
            get
            {
                if( _peakStopPlusSVI != null )
                {
                    return _peakStopPlusSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _peakStopPlusSVI == null )
                {
                    _peakStopPlusSVI = new StateVariableItem( );
                }
                _peakStopPlusSVI.svID = ( ushort ) value;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int PeakStopPlusSVI_ParamNub
        {
            get
            {
                if( _peakStopPlusSVI != null )
                {
                    return _peakStopPlusSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _peakStopPlusSVI == null )
                {
                    _peakStopPlusSVI = new StateVariableItem( );
                }
                _peakStopPlusSVI.NubID = ( ushort ) value;
            }
        }
        

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int OvershootSVI__Param
        {
            get
            {
                if( _overshootSVI != null )
                {
                    return _overshootSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _overshootSVI == null )
                {
                    _overshootSVI = new StateVariableItem( );
                }
                _overshootSVI.svID = ( ushort ) value;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int OvershootSVI_ParamNub
        {
            get
            {
                if( _overshootSVI != null )
                {
                    return _overshootSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _overshootSVI == null )
                {
                    _overshootSVI = new StateVariableItem( );
                }
                _overshootSVI.NubID = ( ushort ) value;
            }
        }
        

        /// <summary>
        /// Target is overwritten only by AttachAGC when an AGCTarget buddy is present.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int TargetSVI__Param
        {
            get
            {
                if( _targetSVI != null )
                {
                    return _targetSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _targetSVI == null )
                {
                    _targetSVI = new StateVariableItem( );
                }
                _targetSVI.svID = ( ushort ) value;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int TargetSVI_ParamNub
        {
            get
            {
                if( _targetSVI != null )
                {
                    return _targetSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _targetSVI == null )
                {
                    _targetSVI = new StateVariableItem( );
                }
                _targetSVI.NubID = ( ushort ) value;
            }
        }
        

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int WindowSVI__Param
        {
            get
            {
                if( _windowSVI != null )
                {
                    return _windowSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _windowSVI == null )
                {
                    _windowSVI = new StateVariableItem( );
                }
                _windowSVI.svID = ( ushort ) value;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int WindowSVI_ParamNub
        {
            get
            {
                if( _windowSVI != null )
                {
                    return _windowSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _windowSVI == null )
                {
                    _windowSVI = new StateVariableItem( );
                }
                _windowSVI.NubID = ( ushort ) value;
            }
        }

        
        /// <summary>
        /// The designer name keeps the double underscore. The XML attribute for this slot is simply
        /// LimiterThreshold.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int LimiterThresholdSVI__Param
        {
            get
            {
                if( _limiterThresholdSVI != null )
                {
                    return _limiterThresholdSVI.svID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _limiterThresholdSVI == null )
                {
                    _limiterThresholdSVI = new StateVariableItem( );
                }
                _limiterThresholdSVI.svID = ( ushort ) value;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public int LimiterThresholdSVI_ParamNub
        {
            get
            {
                if( _limiterThresholdSVI != null )
                {
                    return _limiterThresholdSVI.NubID;
                }
                return ushort.MaxValue;
            }
            set
            {
                if( _limiterThresholdSVI == null )
                {
                    _limiterThresholdSVI = new StateVariableItem( );
                }
                _limiterThresholdSVI.NubID = ( ushort ) value;
            }
        }
        #endregion

        #region Additional Methods

        /// <summary>
        /// A parameter gets a device address on load only when all three hold: the object address
        /// string is non-empty, its svID is not the ushort.MaxValue marker, and the node address is
        /// not 0. Node address 0 is also the fallback FromXml uses when the attribute is missing or
        /// unreadable.
        /// </summary>
        private bool ValidateSVI( StateVariableItem svi, ushort nodeAddr, string value )
        {
            // The order matters: the length test runs first, and value must not be null. FromXml
            // passes the result of Safe.ToString here.
            return ( ( value.Length > 0 ) && ( svi.svID != ushort.MaxValue ) && ( nodeAddr != 0 ) );
        }

        /// <summary>
        /// Moves this parameter set to another device when a panel is duplicated. Only the
        /// DefaultSVI parameter is shifted and resolved. On success, AssignObj is handed this
        /// instance together with the new address and object. On any failure, every parameter is
        /// reset to its unbound default and a log entry is written.
        /// </summary>
        public void BumpAddress( int bumpAmount, BumpType bumptype )
        {
            // Each branch below takes exactly one path, so fail ends as 0 or 1 and the reset runs
            // at most once per call.
            int fail = 0;
            // DefaultSVI returns the first non-null parameter, and it is the same instance stored
            // in the field. Changing its address below therefore changes that stored parameter
            // directly.
            StateVariableItem svi = this.DefaultSVI( );

            if( bumptype == BumpType.Node )
            {
                // After either constructor svi is non-null, so this runs only when every slot has
                // been set to null. The new item is then not stored in any field.
                if( svi == null )
                {
                    svi = new StateVariableItem( );
                }
                // The sum is computed as int before the ushort cast, so a negative bump that would
                // reach 0 or below is rejected instead of wrapping. Example: node 3 with bump -3
                // gives 0, so this counts as a failure.
                if( ( svi.iAddr.node + bumpAmount ) > 0 )
                {
                    // The ushort cast keeps only the low 16 bits. A negative bump that passed the
                    // check still subtracts correctly. Example: 5 + (ushort)(-2) wraps to 3.
                    svi.iAddr.node += ( ushort ) bumpAmount;
                    // ResolveAddressChange must run before OBJ is tested, because the test below
                    // uses OBJ to decide whether the new address exists.
                    ResolveAddressChange( svi );

                    if( svi.OBJ != null )
                    {
                        AssignObj( this, svi.iAddr, svi.OBJ );
                    }
                    else
                    {
                        // The address has been shifted but no object was resolved. The failure
                        // path below clears the shifted address and resets all slots.
                        fail++;
                    }
                }
                else
                {
                    // Example: node 2 with bump -5 gives -3, so the node is left as it was and the
                    // reset below runs.
                    fail++;
                }
            }
            else if( bumptype == BumpType.Object )
            {
                if( svi == null )
                {
                    svi = new StateVariableItem( );
                }
                // The sum is widened to long so that a uint object address plus a negative bump
                // cannot wrap before the sign is tested.
                if( ( ( long ) svi.iAddr.Obj + ( long ) bumpAmount ) > 0 )
                {
                    // As with the node, a negative bump cast to uint wraps and so subtracts.
                    // Example: Obj 10 with bump -4 adds 4294967292, which wraps to 6.
                    svi.iAddr.Obj += ( uint ) bumpAmount;
                    // This resolves the same way as the node branch, so the OBJ test below checks
                    // the shifted object address.
                    ResolveAddressChange( svi );

                    if( svi.OBJ != null )
                    {
                        AssignObj( this, svi.iAddr, svi.OBJ );
                    }
                    else
                    {
                        fail++;
                    }
                }
                else
                {
                    // Example: Obj 3 with bump -3 gives 0 as a long, which is not greater than 0,
                    // so the object address is left unchanged and counted as a failure.
                    fail++;
                }
            }

            // A BumpType other than Node or Object leaves fail at 0, so nothing is changed and
            // nothing is logged.
            if( fail > 0 )
            {
                // The address is cleared on the same parameter instance that InitializeSVs
                // detaches and replaces next.
                svi.iAddr = new IQNetAddress( );

                // Detaches every current parameter and puts back the same per-parameter NubIDs the
                // default constructor uses. Each field must be non-null here, or Detach throws.
                this.InitializeSVs( );

                // One entry is written per failed call. The message does not say which parameter
                // or address failed, only that the shifted device could not be found.
                TeltaNexLog.Log(
                    0,
                    logType.System,
                    logCategory.Framework,
                    logPriority.Low,
                    DateTime.Now,
                    "Custom Control Panel",
                    "Duplicate was unable to assign the incremented/decremented device, because it does not exist or is invalid.  Check your device Indexing increment/decrement values.  "
                );
            }
        }

        /// <summary>
        /// The NubIDs below must match both the default constructor and the Attach methods. For
        /// example, threshold is always 5 and window is always 11.
        /// </summary>
        private void InitializeSVs( )
        {
            // Detach runs on the old item before the field is overwritten. After the overwrite,
            // this class holds no reference to the old item.
            _activeSVI.Detach( );
            // Active goes back to NubID 1, matching the TypeOfProcessor case in every Attach
            // method.
            _activeSVI = new StateVariableItem( oBogus, uBogus, 1 );

            _attackSVI.Detach( );
            // Attack, hold and release return to the shared NubID 0, the same as in the default
            // constructor.
            _attackSVI = new StateVariableItem( oBogus, uBogus, 0 );

            _gainSVI.Detach( );
            _gainSVI = new StateVariableItem( oBogus, uBogus, 2 );

            _holdSVI.Detach( );
            _holdSVI = new StateVariableItem( oBogus, uBogus, 0 );

            _kneeSVI.Detach( );
            _kneeSVI = new StateVariableItem( oBogus, uBogus, 3 );

            _ratioSVI.Detach( );
            _ratioSVI = new StateVariableItem( oBogus, uBogus, 4 );

            _releaseSVI.Detach( );
            _releaseSVI = new StateVariableItem( oBogus, uBogus, 0 );

            _thresholdSVI.Detach( );
            // Threshold is rebuilt as well, so after a failed bump DefaultSVI returns this fresh
            // item and IsValidated follows its OBJ.
            _thresholdSVI = new StateVariableItem( oBogus, uBogus, 5 );

            _rangeSVI.Detach( );
            _rangeSVI = new StateVariableItem( oBogus, uBogus, 6 );

            _peakStopPlusSVI.Detach( );
            _peakStopPlusSVI = new StateVariableItem( oBogus, uBogus, 7 );

            _overshootSVI.Detach( );
            _overshootSVI = new StateVariableItem( oBogus, uBogus, 8 );

            _targetSVI.Detach( );
            _targetSVI = new StateVariableItem( oBogus, uBogus, 9 );

            _windowSVI.Detach( );
            // Window returns to 11 and limiter threshold to 10. Swapping them would make a reset
            // disagree with AttachAGC.
            _windowSVI = new StateVariableItem( oBogus, uBogus, 11 );

            _limiterThresholdSVI.Detach( );
            _limiterThresholdSVI = new StateVariableItem( oBogus, uBogus, 10 );
        }
        #endregion

        #region Buddies and Attach methods

        /// <summary>
        /// Fills the parameter slots from the state variables listed as buddies of baseBuddies.
        /// Each state variable is routed by its processing group to the matching Attach method,
        /// which picks a slot from its buddy type. Buddies whose group matches none of the four
        /// groups are skipped.
        /// </summary>
        public override void AttachBuddies( ISVBuddiesBase baseBuddies, TELTANEX.VALRIBEX.Storage.Object obj )
        {
            // The "as" cast yields null if baseBuddies does not implement ISVBuddies, and the loop
            // below then throws.
            ISVBuddies mybuddies = baseBuddies as ISVBuddies;
            // Each pass reassigns sviTemp, and a slot stores whatever instance that pass produced,
            // so no later pass changes an earlier slot's item.
            StateVariableItem sviTemp;

            // in case some Params are visible only at certain circumstances, this loop will only attach available Svs
            foreach( int i in mybuddies.MySVBuddies )
            {
                // The loop attaches only the state variables that are present in the buddy list.
                // Parameters that are visible only in some cases keep their previous slot
                // contents.
                sviTemp = CreateSVIFromSVID( obj, ( ushort ) i );

                // The same cast is repeated for each buddy's state variable. That state variable
                // must implement ISVBuddies for its group and type to be read.
                ISVBuddies myBuddy = sviTemp.SV as ISVBuddies;
                // The groups are tested in a fixed else-if chain, so at most one Attach method
                // runs for each buddy.
                if( myBuddy.MyBuddyGroup == BuddyProcessingGroups.COMPRESSOR_LEVEL_PROCESSOR_CONTROLS )
                {
                    // Within a group, a later buddy of the same type replaces an earlier one, so
                    // the last matching entry in MySVBuddies decides the slot.
                    AttachCompressor( sviTemp, myBuddy );
                }
                else if( myBuddy.MyBuddyGroup == BuddyProcessingGroups.TAILORED_LIMITER_OPTIMIZATIONS )
                {
                    AttachLimiter( sviTemp, myBuddy );
                }
                else if( myBuddy.MyBuddyGroup == BuddyProcessingGroups.GATE_CONTROLS )
                {
                    AttachGate( sviTemp, myBuddy );
                }
                else if( myBuddy.MyBuddyGroup == BuddyProcessingGroups.PROGRAM_LEVEL_BASED_CONTROL )
                {
                    // Automatic gain control is the only group that fills the target, window and
                    // limiter-threshold slots.
                    AttachAGC( sviTemp, myBuddy );
                }

            }
        }

        /// <summary>
        /// The NubID set here for each slot must equal the one the constructor gives that slot.
        /// Other code reads a parameter's NubID together with the parameter.
        /// </summary>
        private void AttachAGC( StateVariableItem tempSVI, ISVBuddies myBuddy )
        {
            // Each case stores tempSVI through the public setter and then writes NubID on that
            // stored item, which is tempSVI itself.
            switch( myBuddy.MyBuddyType )
            {
                case BuddyType.TypeOfProcessor:
                    ActiveSVI = tempSVI;
                    ActiveSVI.NubID = 1;
                    break;

                case BuddyType.AGCTarget:
                    // Target gets NubID 9, the same number the constructor and InitializeSVs give
                    // this slot.
                    TargetSVI = tempSVI;
                    TargetSVI.NubID = 9;
                    break;

                case BuddyType.AGCWindow:
                    WindowSVI = tempSVI;
                    WindowSVI.NubID = 11;
                    break;

                // Gain uses NubID 2 here, in the gate group and in the compressor group.
                case BuddyType.Gain:
                    GainSVI = tempSVI;
                    GainSVI.NubID = 2;
                    break;

                // AGCThreshold shares the threshold slot with the gate and compressor thresholds,
                // so a single slot serves all three groups.
                case BuddyType.AGCThreshold:
                    ThresholdSVI = tempSVI;
                    ThresholdSVI.NubID = 5;
                    break;

                // In the automatic gain control group, the maximum limit is stored in the
                // limiter-threshold slot with NubID 10.
                case BuddyType.AGCLimitMax:
                    LimiterThresholdSVI = tempSVI;
                    LimiterThresholdSVI.NubID = 10;
                    break;

                // These limiter buddy types are listed only to show that they are deliberately not
                // bound in the automatic gain control group.
                case BuddyType.LimiterHigh:
                case BuddyType.LimiterLow:
                case BuddyType.LimiterWindowDone:
                // Any other buddy type, including values not named in this switch, leaves every
                // slot unchanged.
                default:
                    break;
            }
        }

        private void AttachGate( StateVariableItem tempSVI, ISVBuddies myBuddy )
        {
            // The gate group fills only active, threshold, ratio, gain and range.
            switch( myBuddy.MyBuddyType )
            {
                case BuddyType.TypeOfProcessor:
                    ActiveSVI = tempSVI;
                    ActiveSVI.NubID = 1;
                    break;

                case BuddyType.GateThreshold:
                    ThresholdSVI = tempSVI;
                    ThresholdSVI.NubID = 5;
                    break;

                case BuddyType.GateRatio:
                    RatioSVI = tempSVI;
                    RatioSVI.NubID = 4;
                    break;

                case BuddyType.Gain:
                    GainSVI = tempSVI;
                    GainSVI.NubID = 2;
                    break;

                // Range is filled only here, with NubID 6.
                case BuddyType.GateRange:
                    RangeSVI = tempSVI;
                    RangeSVI.NubID = 6;
                    break;

                // Gate attack, hold and release are not bound, so those slots keep whatever they
                // held before.
                case BuddyType.GateAttack:
                case BuddyType.GateHold:
                case BuddyType.GateRelease:
                // Unlisted buddy types also land here and change nothing.
                default:
                    break;

            }
        }

        private void AttachLimiter( StateVariableItem tempSVI, ISVBuddies myBuddy )
        {
            // The limiter group fills only active, threshold, knee, peak stop plus and overshoot,
            // and leaves ratio, gain, range, target, window and limiter threshold as they were.
            switch( myBuddy.MyBuddyType )
            {
                case BuddyType.TypeOfProcessor:
                    ActiveSVI = tempSVI;
                    ActiveSVI.NubID = 1;
                    break;

                // Both the limiter and the compressor put the buddy typed Processor into the
                // threshold slot.
                case BuddyType.Processor:
                    ThresholdSVI = tempSVI;
                    ThresholdSVI.NubID = 5;
                    break;

                // The limiter knee width shares the knee slot and its NubID 3 with the compressor
                // knee width.
                case BuddyType.LimiterKneeWidth:
                    KneeSVI = tempSVI;
                    KneeSVI.NubID = 3;
                    break;

                case BuddyType.LimiterPeakStopPlus:
                    PeakStopPlusSVI = tempSVI;
                    PeakStopPlusSVI.NubID = 7;
                    break;

                case BuddyType.LimiterOvershootPercent:
                    OvershootSVI = tempSVI;
                    OvershootSVI.NubID = 8;
                    break;

                // Unlisted limiter buddy types change nothing.
                default:
                    break;
            }
        }

        /// <summary>
        /// There is no default case, so buddy types not listed here leave every slot unchanged.
        /// </summary>
        private void AttachCompressor( StateVariableItem tempSVI, ISVBuddies myBuddy )
        {
            // The compressor group fills five slots: active, threshold, ratio, gain and knee.
            switch( myBuddy.MyBuddyType )
            {
                case BuddyType.TypeOfProcessor:
                    ActiveSVI = tempSVI;
                    ActiveSVI.NubID = 1;
                    break;

                case BuddyType.Processor:
                    ThresholdSVI = tempSVI;
                    ThresholdSVI.NubID = 5;
                    break;

                case BuddyType.Ratio:
                    RatioSVI = tempSVI;
                    RatioSVI.NubID = 4;
                    break;

                case BuddyType.Gain:
                    GainSVI = tempSVI;
                    GainSVI.NubID = 2;
                    break;

                case BuddyType.CompKneeWidth:
                    KneeSVI = tempSVI;
                    KneeSVI.NubID = 3;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// The key is built from the active parameter's node, object and svID. It is 0 whenever
        /// GoodSVI rejects the active parameter.
        /// </summary>
        public override ulong PrimarySVKey
        {
            get
            {
                // The key ignores NubID and VDAddr. Two params objects whose active slots share
                // node, object and svID produce the same key.
                if( this.GoodSVI( ActiveSVI ) )
                {
                    SVAddress svadr = new SVAddress( ActiveSVI.NodeAddr, ActiveSVI.iAddr.obj, ActiveSVI.svID );
                    return svadr.Address;
                }
                return 0;
            }
        }

        #region Public methods

        /// <summary>
        /// Writes one Parameter element holding five attributes per parameter. Every parameter
        /// property must be non-null here.
        /// </summary>
        public void ToXml( XmlTextWriter w )
        {
            // FromXml looks attributes up by name, so their order here affects only the file
            // layout. Attack, hold and release get no attributes.
            w.WriteStartElement( "Parameter" );

            // Whatever svID holds is written. If it is ushort.MaxValue, FromXml skips this slot
            // when reading the file back.
            w.WriteAttributeString( "Active", this.ActiveSVI.svID.ToString( ) );
            w.WriteAttributeString( "ActiveVDAddr", this.ActiveSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "ActiveNodeAddr", this.ActiveSVI.NodeAddr.ToString( ) );
            // ObjectAddrStr is written as it is. On reload, FromXml parses it with
            // ConvertStringToUint, which needs at least three dot-separated fields.
            w.WriteAttributeString( "ActiveObjAddr", this.ActiveSVI.ObjectAddrStr );
            w.WriteAttributeString( "ActiveNodeClassID", this.ActiveSVI.nodeClassID.ToString( ) );

            w.WriteAttributeString( "Threshold", this.ThresholdSVI.svID.ToString( ) );
            w.WriteAttributeString( "ThresholdVDAddr", this.ThresholdSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "ThresholdNodeAddr", this.ThresholdSVI.NodeAddr.ToString( ) );
            // Calling ToString on a string returns the same text, so this writes the same value as
            // the plain form used for active and the last four slots.
            w.WriteAttributeString( "ThresholdObjAddr", this.ThresholdSVI.ObjectAddrStr.ToString( ) );
            w.WriteAttributeString( "ThresholdNodeClassID", this.ThresholdSVI.nodeClassID.ToString( ) );

            w.WriteAttributeString( "Gain", this.GainSVI.svID.ToString( ) );
            w.WriteAttributeString( "GainVDAddr", this.GainSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "GainNodeAddr", this.GainSVI.NodeAddr.ToString( ) );
            w.WriteAttributeString( "GainObjAddr", this.GainSVI.ObjectAddrStr.ToString( ) );
            w.WriteAttributeString( "GainNodeClassID", this.GainSVI.nodeClassID.ToString( ) );

            w.WriteAttributeString( "Ratio", this.RatioSVI.svID.ToString( ) );
            w.WriteAttributeString( "RatioVDAddr", this.RatioSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "RatioNodeAddr", this.RatioSVI.NodeAddr.ToString( ) );
            w.WriteAttributeString( "RatioObjAddr", this.RatioSVI.ObjectAddrStr.ToString( ) );
            w.WriteAttributeString( "RatioNodeClassID", this.RatioSVI.nodeClassID.ToString( ) );

            w.WriteAttributeString( "Knee", this.KneeSVI.svID.ToString( ) );
            w.WriteAttributeString( "KneeVDAddr", this.KneeSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "KneeNodeAddr", this.KneeSVI.NodeAddr.ToString( ) );
            w.WriteAttributeString( "KneeObjAddr", this.KneeSVI.ObjectAddrStr.ToString( ) );
            w.WriteAttributeString( "KneeNodeClassID", this.KneeSVI.nodeClassID.ToString( ) );

            w.WriteAttributeString( "Range", this.RangeSVI.svID.ToString( ) );
            w.WriteAttributeString( "RangeVDAddr", this.RangeSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "RangeNodeAddr", this.RangeSVI.NodeAddr.ToString( ) );
            w.WriteAttributeString( "RangeObjAddr", this.RangeSVI.ObjectAddrStr.ToString( ) );
            w.WriteAttributeString( "RangeNodeClassID", this.RangeSVI.nodeClassID.ToString( ) );

            w.WriteAttributeString( "PeakStopPlus", this.PeakStopPlusSVI.svID.ToString( ) );
            w.WriteAttributeString( "PeakStopPlusVDAddr", this.PeakStopPlusSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "PeakStopPlusNodeAddr", this.PeakStopPlusSVI.NodeAddr.ToString( ) );
            w.WriteAttributeString( "PeakStopPlusObjAddr", this.PeakStopPlusSVI.ObjectAddrStr );
            // Unlike the other class-ID attributes, this name drops StopPlus. A rename here must
            // be matched in FromXml.
            w.WriteAttributeString( "PeakNodeClassID", this.PeakStopPlusSVI.nodeClassID.ToString( ) );

            w.WriteAttributeString( "Overshoot", this.OvershootSVI.svID.ToString( ) );
            w.WriteAttributeString( "OvershootVDAddr", this.OvershootSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "OvershootNodeAddr", this.OvershootSVI.NodeAddr.ToString( ) );
            w.WriteAttributeString( "OvershootObjAddr", this.OvershootSVI.ObjectAddrStr );
            w.WriteAttributeString( "OvershootNodeClassID", this.OvershootSVI.nodeClassID.ToString( ) );
            
            w.WriteAttributeString( "Target", this.TargetSVI.svID.ToString( ) );
            w.WriteAttributeString( "TargetVDAddr", this.TargetSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "TargetNodeAddr", this.TargetSVI.NodeAddr.ToString( ) );
            w.WriteAttributeString( "TargetObjAddr", this.TargetSVI.ObjectAddrStr );
            w.WriteAttributeString( "TargetNodeClassID", this.TargetSVI.nodeClassID.ToString( ) );
            
            w.WriteAttributeString( "Window", this.WindowSVI.svID.ToString( ) );
            w.WriteAttributeString( "WindowVDAddr", this.WindowSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "WindowNodeAddr", this.WindowSVI.NodeAddr.ToString( ) );
            w.WriteAttributeString( "WindowObjAddr", this.WindowSVI.ObjectAddrStr );
            w.WriteAttributeString( "WindowNodeClassID", this.WindowSVI.nodeClassID.ToString( ) );

            w.WriteAttributeString( "LimiterThreshold", this.LimiterThresholdSVI.svID.ToString( ) );
            w.WriteAttributeString( "LimiterThresholdVDAddr", this.LimiterThresholdSVI.VDAddr.ToString( ) );
            w.WriteAttributeString( "LimiterThresholdNodeAddr", this.LimiterThresholdSVI.NodeAddr.ToString( ) );
            w.WriteAttributeString( "LimiterThresholdObjAddr", this.LimiterThresholdSVI.ObjectAddrStr );
            // The limiter threshold's class ID is likewise written under the shorter name
            // LimiterNodeClassID.
            w.WriteAttributeString( "LimiterNodeClassID", this.LimiterThresholdSVI.nodeClassID.ToString( ) );

            // This method writes one element per call. The caller owns the enclosing document and
            // any surrounding elements.
            w.WriteEndElement( );
        }

        /// <summary>
        /// Reads a dotted object address string such as "1.2.3". The first three fields go into b2,
        /// b1 and b0 of a FourByte that starts from 0, and the combined uval is returned. Any field
        /// after the third is ignored.
        /// </summary>
        private uint ConvertStringToUint( string str )
        {
            // Split keeps empty fields, so "1..3" gives an empty middle field, which byte.Parse
            // rejects.
            string[ ] octets = str.Split( '.' );
            // Starting from 0 keeps any part of uval not set below at zero.
            FourByte fb = new FourByte( 0x0000 );

            // byte.Parse throws on a field that is not a number from 0 to 255. Fewer than three
            // fields makes the octets index throw. Either exception leaves FromXml partly applied.
            fb.b2 = byte.Parse( octets[ 0 ] );
            fb.b1 = byte.Parse( octets[ 1 ] );
            fb.b0 = byte.Parse( octets[ 2 ] );

            return fb.uval;
        }

        /// <summary>
        /// Rebuilds each parameter from the attributes written by ToXml. A parameter is touched
        /// only when its svID attribute parses to something other than ushort.MaxValue, so a
        /// missing or unparsable svID leaves that parameter exactly as it was before the call.
        /// </summary>
        public virtual void FromXml( XmlTextReader r )
        {
            // Safe.ToUShort is given ushort.MaxValue as the fallback, which is the same "unset"
            // marker the *_Param getters return.
            ushort svID = Safe.ToUShort( r.GetAttribute( "Active" ), ushort.MaxValue );

            // Example: Active="12", ActiveNodeAddr="3", ActiveObjAddr="0.0.5". svID becomes 12,
            // all three ValidateSVI checks pass, and iAddr is rebuilt from node 3 and the parsed
            // object address.
            if( svID != ushort.MaxValue )
            {
                // svID is written before validation, so a slot whose address fails the checks
                // still takes the new svID but keeps its old address and object.
                ActiveSVI.svID = svID;

                // The fallback node 0 is what ValidateSVI rejects, so a missing or unreadable node
                // attribute leaves the old address in place.
                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "ActiveNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "ActiveObjAddr" ) );
                // The class ID is stored even when the address fails validation below.
                ActiveSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "ActiveNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( ActiveSVI, nodeAddr, objectAddr ) )
                {
                    // Conversion runs only after validation, so an empty address string never
                    // reaches ConvertStringToUint.
                    uint objAddr = ConvertStringToUint( objectAddr );

                    // A new IQNetAddress replaces iAddr as a whole, unlike BumpAddress, which
                    // edits the node or object field in place.
                    ActiveSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    // Here VDAddr goes through byte.Parse, which throws on a missing attribute.
                    // Most other parameters read VDAddr through Safe.ToInt instead.
                    ActiveSVI.VDAddr = byte.Parse( r.GetAttribute( "ActiveVDAddr" ) );
                    // The device object is looked up again from the rebuilt address rather than
                    // read from the file.
                    ActiveSVI.OBJ = ControlLinkManager.Instance.Object( ActiveSVI.iAddr );
                }
            }

            // The same steps repeat for the ten remaining slots, each with its own attribute
            // names. Slots already read above are not rolled back if a later one throws.
            svID = Safe.ToUShort( r.GetAttribute( "Threshold" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                ThresholdSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "ThresholdNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "ThresholdObjAddr" ) );
                ThresholdSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "ThresholdNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( ThresholdSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    ThresholdSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    // The value is narrowed with a byte cast, which keeps only the low 8 bits.
                    // Example: 300 is stored as 44.
                    ThresholdSVI.VDAddr = ( byte ) Safe.ToInt( r.GetAttribute( "ThresholdVDAddr" ) );
                    ThresholdSVI.OBJ = ControlLinkManager.Instance.Object( ThresholdSVI.iAddr );
                }
            }

            svID = Safe.ToUShort( r.GetAttribute( "Ratio" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                RatioSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "RatioNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "RatioObjAddr" ) );
                RatioSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "RatioNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( RatioSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    RatioSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    // Like the active slot, ratio reads VDAddr with byte.Parse, so this attribute
                    // must be present and hold a number from 0 to 255.
                    RatioSVI.VDAddr = byte.Parse( r.GetAttribute( "RatioVDAddr" ) );
                    RatioSVI.OBJ = ControlLinkManager.Instance.Object( RatioSVI.iAddr );
                }
            }

            svID = Safe.ToUShort( r.GetAttribute( "Gain" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                GainSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "GainNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "GainObjAddr" ) );
                GainSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "GainNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( GainSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    GainSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    // Gain follows the threshold pattern: Safe.ToInt then a byte cast, so
                    // out-of-range values wrap instead of throwing.
                    GainSVI.VDAddr = ( byte ) Safe.ToInt( r.GetAttribute( "GainVDAddr" ) );
                    GainSVI.OBJ = ControlLinkManager.Instance.Object( GainSVI.iAddr );
                }
            }

            svID = Safe.ToUShort( r.GetAttribute( "Knee" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                KneeSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "KneeNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "KneeObjAddr" ) );
                KneeSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "KneeNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( KneeSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    KneeSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    KneeSVI.VDAddr = ( byte ) Safe.ToInt( r.GetAttribute( "KneeVDAddr" ) );
                    KneeSVI.OBJ = ControlLinkManager.Instance.Object( KneeSVI.iAddr );
                }
            }

            svID = Safe.ToUShort( r.GetAttribute( "Range" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                RangeSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "RangeNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "RangeObjAddr" ) );
                RangeSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "RangeNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( RangeSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    RangeSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    // Range is restored here for any processor group, even though only the gate
                    // group's Attach method fills it.
                    RangeSVI.VDAddr = ( byte ) Safe.ToInt( r.GetAttribute( "RangeVDAddr" ) );
                    RangeSVI.OBJ = ControlLinkManager.Instance.Object( RangeSVI.iAddr );
                }
            }

            svID = Safe.ToUShort( r.GetAttribute( "PeakStopPlus" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                PeakStopPlusSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "PeakStopPlusNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "PeakStopPlusObjAddr" ) );
                // This reads "PeakNodeClassID", the same name ToXml writes.
                PeakStopPlusSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "PeakNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( PeakStopPlusSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    PeakStopPlusSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    PeakStopPlusSVI.VDAddr = ( byte ) Safe.ToInt( r.GetAttribute( "PeakStopPlusVDAddr" ) );
                    PeakStopPlusSVI.OBJ = ControlLinkManager.Instance.Object( PeakStopPlusSVI.iAddr );
                }
            }

            svID = Safe.ToUShort( r.GetAttribute( "Overshoot" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                OvershootSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "OvershootNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "OvershootObjAddr" ) );
                OvershootSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "OvershootNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( OvershootSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    OvershootSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    OvershootSVI.VDAddr = ( byte ) Safe.ToInt( r.GetAttribute( "OvershootVDAddr" ) );
                    OvershootSVI.OBJ = ControlLinkManager.Instance.Object( OvershootSVI.iAddr );
                }
            }

            svID = Safe.ToUShort( r.GetAttribute( "Target" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                TargetSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "TargetNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "TargetObjAddr" ) );
                TargetSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "TargetNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( TargetSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    TargetSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    TargetSVI.VDAddr = ( byte ) Safe.ToInt( r.GetAttribute( "TargetVDAddr" ) );
                    TargetSVI.OBJ = ControlLinkManager.Instance.Object( TargetSVI.iAddr );
                }
            }

            svID = Safe.ToUShort( r.GetAttribute( "Window" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                // Window and target are filled only by AttachAGC, but FromXml restores them for
                // any processor whose file holds their attributes.
                WindowSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "WindowNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "WindowObjAddr" ) );
                WindowSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "WindowNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( WindowSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    WindowSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    WindowSVI.VDAddr = ( byte ) Safe.ToInt( r.GetAttribute( "WindowVDAddr" ) );
                    WindowSVI.OBJ = ControlLinkManager.Instance.Object( WindowSVI.iAddr );
                }
            }

            svID = Safe.ToUShort( r.GetAttribute( "LimiterThreshold" ), ushort.MaxValue );

            if( svID != ushort.MaxValue )
            {
                // Limiter threshold is the last slot read. Attack, hold and release have no
                // attributes and keep their current items.
                LimiterThresholdSVI.svID = svID;

                ushort nodeAddr = Safe.ToUShort( r.GetAttribute( "LimiterThresholdNodeAddr" ), ( ushort ) 0 );
                string objectAddr = Safe.ToString( r.GetAttribute( "LimiterThresholdObjAddr" ) );
                // This reads "LimiterNodeClassID", the same name ToXml writes.
                LimiterThresholdSVI.nodeClassID = Safe.ToUShort( r.GetAttribute( "LimiterNodeClassID" ), ( ushort ) 0 );

                if( ValidateSVI( LimiterThresholdSVI, nodeAddr, objectAddr ) )
                {
                    uint objAddr = ConvertStringToUint( objectAddr );

                    LimiterThresholdSVI.iAddr = new IQNetAddress( nodeAddr, objAddr );
                    LimiterThresholdSVI.VDAddr = ( byte ) Safe.ToInt( r.GetAttribute( "LimiterThresholdVDAddr" ) );
                    // OBJ takes whatever the lookup returns for the rebuilt address. IsValidated
                    // tests OBJ only on the slot DefaultSVI returns, normally threshold.
                    LimiterThresholdSVI.OBJ = ControlLinkManager.Instance.Object( LimiterThresholdSVI.iAddr );
                }
            }
        }
        #endregion

    } //  class DynProcessorGraphParams
} //  namespace TELTANEX.VALRIBEX.Graphs
