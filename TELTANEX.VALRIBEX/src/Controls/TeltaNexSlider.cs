/*
 * An abstract slider (fader) control: it lays out a channel line from fractional settings, draws
 * tick marks, labels, optional bump buttons and a knob image, and turns mouse drags into a
 * position clamped to 0..1. DrawFast recomputes the channel end points and pixel length on every
 * paint and stores the knob's top-left corner in m_sliderPos. The mouse handlers then use those
 * values from the latest paint for hit testing and for converting pixel movement into position.
 * Draw wraps DrawFast in an offscreen bitmap together with the background and highlight, then
 * copies the bitmap to the screen. During a drag the position is applied on each mouse move, or,
 * when more than eight state-variable items are attached, by a 50 ms timer that applies only the
 * newest pending movement. WriteProperties and ReadProperties move the layout and knob settings
 * through a Hashtable of strings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;   
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexApp;

#pragma warning disable 1591

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Shared base for slider controls. The Designer attribute gives design-time handling to
    /// SliderDesigner, and IDrawFastControl is met by the public DrawFast method.
    /// </summary>
    [Designer(typeof(SliderDesigner))]
    public abstract class TeltaNexSlider : TeltaNexContinuousControl, IDrawFastControl
    {
        /// <summary>
        /// Fallback cross-axis size in pixels. SliderInitialize assigns it to Height when the
        /// control is under 10 px in either dimension, and DrawFast does the same when Height is 0.
        /// </summary>
        private const int DefaultSpan = 24;
        /// <summary>
        /// Fallback size along the movement axis. It is assigned to Width in the same cases as
        /// DefaultSpan is assigned to Height.
        /// </summary>
        private const int DefaultRun = 190;

        //translations
        private int m_Run = DefaultRun;
        private int m_Span = DefaultSpan;
        /// <summary>
        /// Fraction of the usable length, counted from the left edge (horizontal) or the bottom
        /// edge (vertical), where the channel begins. DrawFast turns it into m_ChannelStartPt.
        /// </summary>
        private float m_ChannelStart;
        /// <summary>
        /// Fraction of the usable length where the channel ends. DrawFast turns it into
        /// m_ChannelEndPt, and the distance between the two points becomes m_ChanLen.
        /// </summary>
        private float m_ChannelEnd;
        /// <summary>
        /// Cross-axis fraction of the control where the channel line, the knob centre and the tick
        /// rows are placed. For example, 0.5 on a 24 px tall horizontal slider puts the line at y =
        /// 12.
        /// </summary>
        private float m_ChannelCenter;
        private SliderOrientation m_Orientation;
        /// <summary>
        /// Selects which side or sides get tick marks and labels. BothSides makes DrawFast run both
        /// tick passes.
        /// </summary>
        protected TickLoc m_tickLocation;
        /// <summary>
        /// When true, labels are drawn between the channel and the tick marks, and the tick row is
        /// pushed further out by the width of the first label.
        /// </summary>
        private bool m_labelsInside;
        private bool m_labelsVertical;
        /// <summary>
        /// Cross-axis gap, as a fraction of the control, between the channel centre and the tick
        /// row. DrawFast adds it to or subtracts it from m_ChannelCenter.
        /// </summary>
        private float m_insideMargin;

        //knob section
        private ImageInfoItem m_KnobInfo = new ImageInfoItem();
        /// <summary>
        /// The image that is actually painted and hit-tested. For a vertical slider whose knob
        /// resource is of type FILE, this is the flipped copy produced by SetKnobImage.
        /// </summary>
        private Image m_KnobImage = null;
        /// <summary>
        /// Configured knob size. A zero dimension means the image's own size is used instead;
        /// DrawFast only does this when both dimensions are zero.
        /// </summary>
        private Size m_SliderSize = new Size( 0, 0 );
        /// <summary>
        /// Top-left corner of the knob as computed by the last DrawFast. IsPointOnSlider tests
        /// mouse points against it, so hit testing follows what was last painted.
        /// </summary>
        private Point m_sliderPos = new Point( 0, 0 );
        /// <summary>
        /// Pixel offset added to the knob's computed top-left corner after the knob has been
        /// centred on the channel.
        /// </summary>
        protected Point m_sliderBias = new Point( 0,0 );

        //channel section
        private Pen m_channelPen = null;
        /// <summary>
        /// Colour of the channel line. DrawFast builds a new pen from this colour and
        /// m_channelWidth on every paint, greyed through AdjustColor when needed.
        /// </summary>
        private Color m_channelColor = Color.DimGray;
        private channelStyle m_channelStyle;
        /// <summary>
        /// Width of the channel pen in pixels.
        /// </summary>
        private float m_channelWidth = 3.0f;
        /// <summary>
        /// Channel end points recomputed on every paint. Tick placement, knob placement and the
        /// EntireSlider hit area are all derived from them.
        /// </summary>
        private Point m_ChannelStartPt = new Point();
        private Point m_ChannelEndPt = new Point();
        /// <summary>
        /// Extra margin kept clear at one end of the usable length; it is nonzero only when the
        /// bumps are centred on the channel. Horizontal layout adds it on the left, and vertical
        /// layout treats it as the top margin.
        /// </summary>
        private int m_ChanTop;
        /// <summary>
        /// Extra margin kept clear at the other end of the usable length for centred bumps.
        /// Horizontal layout subtracts it from the width, and vertical layout measures from the
        /// bottom past it.
        /// </summary>
        private int m_ChanBot;
        /// <summary>
        /// Channel length in pixels. It is the divisor that turns mouse movement into relative
        /// position, so SliderMoveCallback guards it against zero.
        /// </summary>
        private int m_ChanLen = 1;
        /// <summary>
        /// Chooses whether only the knob responds to the mouse, or the knob plus a strip covering
        /// the whole channel.
        /// </summary>
        private FaderHotSpot m_ExtendSensitivity;
        /// <summary>
        /// Latest mouse coordinate along the movement axis (X when horizontal, Y when vertical),
        /// saved by OnMouseMove and used by SliderMoveCallback.
        /// </summary>
        private int m_lastXY;

        //mouse-control variables
        private bool m_newSliderValue;
        /// <summary>
        /// Created on the first drag that needs throttling. It is reused afterwards, so the Tick
        /// handler is attached only once.
        /// </summary>
        private Timer m_sliderTimer;
        /// <summary>
        /// Once _StateVariableItems holds more entries than this, drag updates are sent through the
        /// timer instead of being applied on every mouse move.
        /// </summary>
        private readonly int m_slowThresholdCount = 8;
        /// <summary>
        /// Timer interval in milliseconds. Throttled drags update at most about 20 times a second.
        /// </summary>
        private readonly int m_sliderCounterInterval = 50;


        #region Constructors

        /// <summary>
        /// Keeps the orientation at its field default and runs the shared initialisation.
        /// </summary>
        public TeltaNexSlider()
        {
            _controlType = eControlCompatibility.Numeric;
            SliderInitialize();
        }
        
        /// <summary>
        /// The orientation is assigned before SliderInitialize, because SetKnobImage reads it when
        /// deciding whether to flip the knob image.
        /// </summary>
        public TeltaNexSlider( SliderOrientation orientation )
        {
            _controlType = eControlCompatibility.Numeric;
            m_Orientation = orientation;
            SliderInitialize();
        }

        /// <summary>
        /// Sets size, style, colour, channel, tick and knob defaults. It ends by loading a built-in
        /// knob resource, picking one of two depending on CreatingControlOnCCPanel.
        /// </summary>
        private void SliderInitialize()
        {
            // Enforces a usable size. For example, a control created 5 x 50 becomes 190 x 24. If
            // either side is below 10, both sides are replaced.
            if ( this.Width < 10 || this.Height < 10 )
            {
                this.Width = DefaultRun;
                this.Height = DefaultSpan;
            }
            // ResizeRedraw matters because all of the layout is derived from the control's size.
            // SupportsTransparentBackColor must be on before BackColor is set to Transparent,
            // since WinForms refuses a transparent back colour without this style.
            this.SetStyle( ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true );
            
            this.BackColor = Color.Transparent;
            // By default the channel covers 10% to 90% of the usable length; ResetChannel restores
            // the same fractions.
            m_ChannelStart = 0.10f;
            m_ChannelEnd = 0.90f;
            
            // Tick lengths are in pixels. DrawFast turns them negative or positive depending on
            // which way the ticks must point.
            m_majorTickLen = 8;
            m_minorTickLen = 3;
            m_majorTickColor = Color.WhiteSmoke;
            m_minorTickColor = Color.FromArgb(210, 210, 210);
            // Tick labels are measured and drawn with this Font in DrawFast, so changing it
            // changes both the label sizes and the namelen offset.
            this.Font = new Font("Microsoft Sans Serif", 7.0F);
            m_tickLabels = true;
            m_labelsInside = false;
            m_insideMargin = 0.070f;

            // The resource lookup returns an ImageInfoItem, and SetKnobImage then pulls the
            // drawable image out of it.
            ImageLibrarian lib = ImageLibrarian.Instance;
            if ( TeltaNexControl.CreatingControlOnCCPanel )
            {
                m_KnobInfo = lib.LookupResource( "TELTANEX.VALRIBEX.Controls.Images.SliderH_AH.png", ResType.THIS_DLL );
            }
            else
            {
                m_KnobInfo = lib.LookupResource( "TELTANEX.VALRIBEX.Controls.Images.SliderH.png", ResType.THIS_DLL);
            }
            // This must follow every assignment to m_KnobInfo, because m_KnobImage is resolved
            // once here and not at paint time.
            SetKnobImage();
        }
    
        /// <summary>
        /// Resolves m_KnobImage from m_KnobInfo. Only FILE-type resources are flipped for vertical
        /// sliders; all other resource types are used exactly as stored.
        /// </summary>
        protected void SetKnobImage()
        {
            if ( this.Orientation == SliderOrientation.Vertical && m_KnobInfo.ResType == ResType.FILE )
            {
                // FlipImage fills ImageFlipped on the info item, which is then used as the knob
                // image.
                this.m_KnobInfo.FlipImage();
                this.m_KnobImage = this.m_KnobInfo.ImageFlipped;
            }
            else
            {
                this.m_KnobImage = this.m_KnobInfo.Image;
            }
        }
        #endregion

        #region Translations
        /// <summary>
        /// Overridden so the colour can carry its own designer attributes, with Transparent as the
        /// default to match SliderInitialize.
        /// </summary>
        [
        Description("The background color for the slider."),
        PropertyOrder( 200 ),
        DisplayName("Background Color"),
        Category("\t\t\t\t\tAppearance"),
        DefaultValue( typeof( Color ), "Transparent" ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )
        ]   
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Stored value; setting it only triggers a repaint.
        /// </summary>
        [
        Browsable( false ),
        Description("The 'Run' dimension is the dimension parallel to the slider movement."),
        DefaultValue((string) null)
        ]
        public int Run 
        {
            get { return m_Run; }
            set 
            {          
                m_Run = value; 
                InvalidateEx();
            }
        }

        [
        DefaultValue((string) null),
        Description("The 'Span' dimension is the dimension perpendicular to the fader movement."),
        Browsable( false )
        ]
        public int Span 
        {
            get { return m_Span; }
            set { 
                m_Span = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// Changing orientation moves the whole layout on the next paint. The knob image chosen by
        /// SetKnobImage is kept as it is here.
        /// </summary>
        [
        Browsable( false ),
        Description( "The orientation specifies the direction of fader movement." ),
        DefaultValue( SliderOrientation.Horizontal )
        ]
        public SliderOrientation Orientation 
        {
            get { return m_Orientation; }
            set 
            { 
                m_Orientation = value; 
                InvalidateEx();
            }
        }

        /// <summary>
        /// This setter writes the same field DrawFast recomputes on every paint, so a value set
        /// here holds only until the next DrawFast.
        /// </summary>
        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public Point ChannelStartPoint
        {
            get { return m_ChannelStartPt; }
            set 
            { 
                m_ChannelStartPt = value; 
                InvalidateEx();
            }
        }

        /// <summary>
        /// Like ChannelStartPoint, this is overwritten by DrawFast on every paint.
        /// </summary>
        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public Point ChannelEndPoint
        {
            get { return m_ChannelEndPt; }
            set 
            { 
                m_ChannelEndPt = value; 
                InvalidateEx();
            }
        }

        /// <summary>
        /// Recomputed by DrawFast. A value set here affects drag scaling only until the next paint.
        /// </summary>
        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
        DefaultValue( 1 )
        ]
        public int ChannelLength
        {
            get { return m_ChanLen; }
            set 
            { 
                m_ChanLen = value; 
                InvalidateEx();
            }
        }

        /// <summary>
        /// Recomputed by DrawFast: 0 unless bumps are centred on the channel.
        /// </summary>
        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public int ChannelTop
        {
            get { return m_ChanTop; }
            set 
            { 
                m_ChanTop = value; 
                InvalidateEx();
            }
        }

        /// <summary>
        /// Recomputed by DrawFast alongside ChannelTop.
        /// </summary>
        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public int ChannelBottom
        {
            get { return m_ChanBot; }
            set 
            { 
                m_ChanBot = value;
                InvalidateEx(); 
            }
        }
        #endregion

        #region Fader Cap Properties

        /// <summary>
        /// Wraps a raw image in a new ImageInfoItem with handle -1. The image's resource type comes
        /// from the static _hackAndCrackResType.
        /// </summary>
        [
        PropertyOrder( 100 ),
        Category("\t\t\t\tFader Cap"),
        DisplayName( "Fader Cap Image" ),
        Description("USE ONLY in DevStudio Not in SystemArchitect, the fader cap image." ),
        EditorAttribute("TELTANEX.VALRIBEX.Controls.SliderImageEditor", typeof(System.Drawing.Design.UITypeEditor)),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )
        ]
        public Image KnobImage
        {
            get { return m_KnobImage; }
            set
            {
                // Handle -1 marks the item as having no librarian handle yet. WriteProperties and
                // MarkImages register such an image as a FILE resource later.
                m_KnobInfo = new ImageInfoItem( -1, null, value, false, _hackAndCrackResType );
                // The static is reset right after use, so any other resource type set on it
                // applies to exactly one assignment, across all slider instances.
                TeltaNexSlider._hackAndCrackResType = ResType.FILE;
                SetKnobImage();
                InvalidateEx();
            }
        }
        /// <summary>
        /// The new version with a new image content syncing methodology.  
        /// It incorporates the use of the flip bit, so we need to support the new property for the toolbox.
        /// </summary>
        [DisplayName("Fader Cap Image")]
        [PropertyOrder(105)]
        [Category("\t\t\t\tFader Cap")]
        [Description("The image that is used for the fader cap."),
        Editor("TELTANEX.VALRIBEX.Controls.SliderImageInfoEditor", typeof(System.Drawing.Design.UITypeEditor)),
        TypeConverter(typeof(ImageInfoConverter)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        TeltaNexCopyPasteProperty(true),
        TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.SliderH_AH.png")
        ]
        public ImageInfoItem KnobImageInfo
        {
            // Items with handle -1 are ignored apart from the repaint. An accepted item replaces
            // the knob, re-resolves the image and resizes the knob to the new image.
            get { return m_KnobInfo; }
            set
            {
                if (value.Handle != -1)
                {
                    m_KnobInfo = value;
                    SetKnobImage();

                    // Update KnobSize
                    PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)["KnobSize"];
                    // The size is set through the property descriptor rather than the field, so
                    // the change passes through the component model like a normal KnobSize edit.
                    // It needs a non-null m_KnobImage after SetKnobImage.
                    descriptor.SetValue(this, new Size(m_KnobImage.Width, m_KnobImage.Height));
                }

                InvalidateEx();
            }
        }

        [
        PropertyOrder( 110 ),
        Category("\t\t\t\tFader Cap"),
        DisplayName("Fader Cap Size"),
        Description("The size of the fader cap.  Set to 0,0 to reset to actual image size."),
        TeltaNexCopyPasteProperty(false)
        ]
        public Size KnobSize
        {
            // If either stored dimension is zero and an image exists, this returns the full image
            // size. For example, a stored size of (0,30) with a 20x40 image reports 20x40. With no
            // image, the stored size is returned even if it contains zeros.
            get
            {
                if ( m_SliderSize.Width == 0 || m_SliderSize.Height == 0 )
                {
                    if ( m_KnobImage != null )
                    {
                        return new Size( m_KnobImage.Width, m_KnobImage.Height );
                    }
                }
                return new Size( m_SliderSize.Width, m_SliderSize.Height );
                
            }
            set
            {
                m_SliderSize = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// Sets the size to the knob image's exact pixel size, so m_KnobImage must not be null when
        /// this is called.
        /// </summary>
        public void ResetKnobSize()
        {
            this.KnobSize = new Size( m_KnobImage.Width, m_KnobImage.Height );
            InvalidateEx();
        }

        [
        PropertyOrder( 120 ),
        DefaultValue( typeof( Point ), "0,0" ),
        Category("\t\t\t\tFader Cap"),
        DisplayName("Fader Cap Offset"),
        Description("X,Y offset for fader cap, in pixels.")
        ]
        public Point FaderCapBias
        {
            // Pixel offset applied to the knob after centring. It is also read back through
            // m_sliderPos for hit testing, so the hit area moves with it.
            get { return m_sliderBias; }
            set 
            { 
                m_sliderBias = value;
                InvalidateEx();
            }
        }

        /*
         * DefaultValue is required to keep the Property Dirty Flag
         * from being set when the control is created.
         * 
         * Hide this property because it won't work.
         * We need to figure out how to store per-instance
         * values for it. The properties only handle
         * global settings...
         */
        [
        Browsable(false),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ),
        DefaultValue(0.5),
        Category("\t\t\t\tFader Cap"),
        Description("The initial fader position represented as a number between 0.0 and 1.0.")
        ]
        public double InitialValue
        {
            // Maps to RelativePos. The setter clamps the value to 0..1: 1.7 becomes 1.0, and -0.2
            // becomes 0.0.
            get { return this.RelativePos; }
            set
            {
                this.RelativePos = Math.Max( 0.0, Math.Min( 1.0, value ) );
                InvalidateEx();
            }
        }

        [
        Category("\t\t\t\tFader Cap"),
        DefaultValue(typeof(FaderHotSpot), "FaderCap"),
        PropertyOrder(140),
        DisplayName("Hot Spot"),
        Description("Sets mouse sensitivity to the fader cap or the entire length of the fader.")
        ]   
        public FaderHotSpot ExtendedSensitivity
        {
            // Read by IsPointOnSlider on each mouse down and mouse move.
            get { return m_ExtendSensitivity; }
            set
            {
                m_ExtendSensitivity = value;
                InvalidateEx();
            }
        }

        #endregion

        #region Trough Properties

        [
        Description("The color of fader channel."),
        DisplayName("Channel Color"),
        Category("\t\t\tChannel"),
        PropertyOrder( 200 ),
        DefaultValue( typeof( Color ), "50, 50, 50" )
        ]
        public Color ChannelColor
        {
            // A new pen is built on every change, and DrawFast also rebuilds it on every paint
            // from the colour and width.
            get { return m_channelColor; }
            set{ m_channelColor = value;
                m_channelPen = new Pen( m_channelColor, m_channelWidth );
                InvalidateEx();
            }
        }

        [
        Description("The style used to draw the fader channel."),
        Category("\t\t\tChannel"),
        PropertyOrder( 210 ),
        DisplayName("Channel Style")
        ]
        public channelStyle ChannelStyle
        {
            // DrawFast draws Flat, Beveled and Perspective the same way, as a single straight
            // line. Any other value draws no channel.
            get { return m_channelStyle; }
            set 
            {
                m_channelStyle = value;
                InvalidateEx();
            }
        }
        
        [
        DisplayName("Channel Width"),
        DefaultValue(2.0f),
        Category("\t\t\tChannel"),
        PropertyOrder( 220 ),
        Description("The width of the fader channel.")
        ]
        public float ChannelWidth
        {
            // Rebuilds the pen so the width and colour stay paired.
            get { return m_channelWidth; }
            set{ m_channelWidth = value;
                m_channelPen = new Pen( m_channelColor, m_channelWidth );
                InvalidateEx();
            }
        }

        [
        PropertyOrder( 230 ),
        DefaultValue(0.1f),
        Category("\t\t\tChannel"),
        DisplayName("Channel Start"),
        Description("The distance, as a decimal fraction of length, from the bottom or left edge to where the fader channel will start.")
        ]
        public float ChannelStart
        {
            // Not clamped: values outside 0..1 place the channel start beyond the usable length.
            get { return m_ChannelStart; }
            set { 
                m_ChannelStart = value;
                InvalidateEx();
            }
        }

        [
        DefaultValue(0.9f),
        Category("\t\t\tChannel"),
        PropertyOrder( 240 ),
        DisplayName("Channel End"),
        Description("The distance, as a decimal fraction of length, from the bottom or left edge to where the fader channel will end.")
        ]
        public float ChannelEnd
        {
            // Not clamped. If ChannelEnd is below ChannelStart, the channel runs backwards, while
            // m_ChanLen stays positive because it is taken as an absolute value.
            get { return m_ChannelEnd; }
            set { 
                m_ChannelEnd = value;
                InvalidateEx();
            }
        }

        [
        DisplayName("Channel Center"),
        DefaultValue(0.5F),
        PropertyOrder( 250 ),
        Category("\t\t\tChannel"),
        Description("The distance, as a decimal fraction of width, from the bottom or left edge to where the fader channel will be located.")
        ]   
        public float ChannelCenter
        {
            // Also sets the cross-axis position of the knob and is the base from which both tick
            // rows are offset.
            get { return m_ChannelCenter; }
            set {
                m_ChannelCenter = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// Restores the channel fractions, colour, style and width through their setters.
        /// ChannelCenter keeps its current value.
        /// </summary>
        public virtual void ResetChannel()
        {
            this.ChannelStart = 0.10f;
            this.ChannelEnd = 0.90f;
            this.ChannelColor = Color.DimGray;
            this.ChannelStyle = channelStyle.Flat;
            this.ChannelWidth = 3.0f;
            this.InvalidateEx();
        }

        #endregion

        #region Tick Properties

        [
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public TickLoc TickLocation
        {
            // Changes which of DrawFast's two tick passes run.
            get { return this.m_tickLocation; }
            set{ 
                this.m_tickLocation=value;
                InvalidateEx();
            }
        }

        [
        DisplayName("Labels Inside"),
        DefaultValue(false),
        PropertyOrder( 410 ),
        Description("If 'True', labels are drawn between the tick marks and fader channel.  If 'False', tick marks are drawn between the labels and fader channel."),
        Category("\t\tScale")
        ]   
        public bool LabelsInside
        {
            // Flips both the tick direction and the tick row offset in DrawFast.
            get { return m_labelsInside; }
            set
            {
                m_labelsInside = value;
                InvalidateEx();
            }
        }

        [
        PropertyOrder( 420 ),
        Description("If 'True', labels are drawn vertically.  If 'False', labels are drawn horizontally, left to right."),
        DisplayName("Labels Vertical"),
        DefaultValue( false ),
        Category("\t\tScale")
        ]   
        public bool LabelsVertical
        {
            // Sets DirectionVertical on the label StringFormat. For a horizontal slider it also
            // measures the first label against Height instead of Width.
            get
            {
                return m_labelsVertical;
            }
            set
            {
                m_labelsVertical = value;
                InvalidateEx();
            }
        }

        [
        Description("The amount of space, as a decimal fraction of the width of the control, between the center channel and the tick marks."),
        Category("\t\tScale"),
        PropertyOrder( 430 ),
        DisplayName("Label Margin"),
        DefaultValue(0.070f)
        ]   
        public float InsideMargin
        {
            // The same margin is used on both sides: subtracted for the left or top pass and added
            // for the right or bottom pass.
            get { return m_insideMargin; }
            set 
            {
                m_insideMargin = value;
                InvalidateEx();
            }
        }

        #endregion

        #region IControl Implementation

        /// <summary>
        /// Paints into a 32bpp premultiplied-alpha bitmap of the control's size: background first,
        /// then DrawFast, then the highlight overlay. The finished bitmap is copied to the target
        /// in one call, and both the bitmap and its Graphics are disposed afterwards.
        /// </summary>
        public override void Draw( Graphics gr )
        {
           UndoExTransparentStyle();
            
           //Experimental code to make the transparency of the control
           //work at runtime as well as design time
           Bitmap bm = new Bitmap( Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb );
           Graphics bmGraphics = Graphics.FromImage( bm );

           //call draw background with the bitmap instead of the graphics
           this.DrawBackground( bm, bmGraphics );
        
           //call drawfast with the graphics generated from the bitmap
           this.DrawFast( bmGraphics );

           //experimental highlight image code.
           DrawHighlightImage( bmGraphics, bm, this.ClientRectangle );

           // DrawImageUnscaled uses only the rectangle's location, so the bitmap is copied pixel
           // for pixel at the client origin.
           gr.DrawImageUnscaled(
               bm,
               this.ClientRectangle
               );

           bmGraphics.Dispose();
           bm.Dispose();
        }

        /// <summary>
        /// Builds and paints the whole slider in a fixed order: background (at run time only), bump
        /// size, channel geometry, bump images, channel line, ticks and labels, knob, status icons,
        /// and focus rectangle. It finishes by recording the knob position. The geometry fields
        /// written here are what the mouse handlers read later, so this must have run at least once
        /// before hit testing gives meaningful results.
        /// </summary>
        public void DrawFast( Graphics dc )
        {
            // At design time the background is left to whatever painted before this call.
            if (!this.DesignMode)
            {
                DrawFastBackground(dc);
            }

            int topx = 0;
            int topy = 0;
            //set the up bump size:
            int ubx = this.m_BumpUpInfo.Image.Width;
            int uby = m_BumpUpInfo.Image.Height;
            if( ubx > 40 )
                ubx = 40;
            if( uby > 40 )
                uby = 40;

            //set down bump size
            int dbx = this.m_BumpDnInfo.Image.Width;
            int dby = m_BumpDnInfo.Image.Height;
            if( dbx > 40 )
                dbx = 40;
            if( dby > 40 )
                dby = 40;

            // Guards against a zero-sized control before the fractions are applied, using the same
            // fallback sizes as SliderInitialize.
            if( this.Width == 0 ) this.Width = DefaultRun;
            if( this.Height == 0 ) this.Height = DefaultSpan;

            if( this.Orientation == SliderOrientation.Horizontal  )
            {
                
                //determine the channel start corner points
                topy = (int)( Height * m_ChannelCenter );

                m_ChanTop = 0;
                m_ChanBot = 0;

                // Centred bumps sit on the channel line itself, so margins are cut from both ends.
                // For example, ubx 20 and separation 4 give ChanBot 22 and ChanTop 18.
                if (m_BumpLocation == BumpLocation.Center)
                {
                    m_ChanBot = ubx - 2 + m_BumpSeperation;
                    m_ChanTop = ubx - 6 + m_BumpSeperation;
                }

                // Usable length after the margins. For example, Width 190 with no margins and
                // fractions 0.1/0.9 gives start x 19, end x 171 and length 152. With margins 18+22
                // it gives add_width 150, start 33, end 153 and length 120.
                int add_width = Width - (this.m_ChanTop + this.m_ChanBot);

                int  xOffset = (int)( add_width * m_ChannelStart );
                int xStart = m_ChanTop + xOffset;
                m_ChannelStartPt = new Point( xStart, topy );

                xOffset = (int)(add_width * m_ChannelEnd);
                int xEnd = m_ChanTop + xOffset;
                m_ChannelEndPt = new Point( xEnd, topy );

                m_ChanLen = Math.Abs( m_ChannelEndPt.X - m_ChannelStartPt.X );
            }
            else
            {
                //determine the channel start corner points
                topx = (int)( Width * m_ChannelCenter );

                m_ChanTop = 0;
                m_ChanBot = 0;

                if (m_BumpLocation == BumpLocation.Center)
                {
                    // For vertical layout, both margins come from the up bump's height.
                    m_ChanBot = uby - 6 + m_BumpSeperation;
                    m_ChanTop = uby - 6 + m_BumpSeperation;
                }

                // Vertical positions are measured up from the bottom. For example, Height 200 with
                // no margins gives yStart 180 and yEnd 20 for 0.1/0.9, so the start point is the
                // lower end and the length is 160.
                int add_height = this.Height - (this.m_ChanTop + this.m_ChanBot);

                int yOffset = (int)( add_height * this.m_ChannelStart );
                int yStart = Height - (this.m_ChanBot + yOffset);
                m_ChannelStartPt = new Point( topx, yStart );

                yOffset = (int)(add_height * this.m_ChannelEnd);
                int yEnd = this.Height - (this.m_ChanBot + yOffset);
                m_ChannelEndPt = new Point( topx, yEnd );

                m_ChanLen = Math.Abs( m_ChannelEndPt.Y - m_ChannelStartPt.Y );

            }

            // Bump rectangles are saved in m_BumpUpRect and m_BumpDnRect, and OnMouseDown tests
            // clicks against them.
            if (m_BumpLocation != BumpLocation.None)
            {
                Image bumpup;
                Image bumpdown;

                // While a bump is held, its pressed image is shown. OnMouseDown sets this flag,
                // and OnMouseUp clears it.
                if (m_BumpUpDown)
                    bumpup = m_BumpUpPInfo.Image;
                else
                    bumpup = m_BumpUpInfo.Image;

                if (m_BumpDnDown)
                    bumpdown = m_BumpDnPInfo.Image;
                else
                    bumpdown = m_BumpDnInfo.Image;

                // Vertical sliders accept Right, Left and Center. Any other location leaves both
                // rectangles as they were and draws nothing.
                if (m_Orientation == SliderOrientation.Vertical)
                {
                    switch (m_BumpLocation)
                    {
                        case BumpLocation.Right:
                            // Up bump at the top edge and down bump at the bottom edge, both 15 px
                            // plus the separation to the right of the channel.
                            m_BumpUpRect = new Rectangle(topx + 15 + m_BumpSeperation, 1, ubx, uby);
                            DrawGreyedImage(dc, bumpup, this.m_BumpUpRect);

                            m_BumpDnRect = new Rectangle(topx + 15 + m_BumpSeperation, this.Height - dby - 1, dbx, dby);
                            DrawGreyedImage(dc, bumpdown, this.m_BumpDnRect);
                            break;
                        case BumpLocation.Left:
                            // Both bumps are placed left of the channel by their width plus 7 px
                            // plus the separation.
                            m_BumpUpRect = new Rectangle(topx - ubx - 7 - m_BumpSeperation, 1, ubx, uby);
                            DrawGreyedImage(dc, bumpup, this.m_BumpUpRect);

                            m_BumpDnRect = new Rectangle(topx - ubx - 7 - m_BumpSeperation, this.Height - dby - 1, dbx, dby);
                            DrawGreyedImage(dc, bumpdown, this.m_BumpDnRect);
                            break;
                        case BumpLocation.Center:
                            // Centred bumps are placed on the channel's x, at the top and bottom
                            // ends.
                            m_BumpUpRect = new Rectangle(topx - ubx / 2, 1, ubx, uby);
                            DrawGreyedImage(dc, bumpup, this.m_BumpUpRect);

                            m_BumpDnRect = new Rectangle(topx - dbx / 2, this.Height - dby - 1, dbx, dby);
                            DrawGreyedImage(dc, bumpdown, this.m_BumpDnRect);
                            break;
                    }//end of switch statement

                }
                else
                {
                    // For horizontal sliders, the down bump goes at the left end and the up bump
                    // at the right end. Above, Below and Center are accepted.
                    switch (m_BumpLocation)
                    {
                        case BumpLocation.Above:
                            // Both bumps are placed above the channel row by their height plus 14
                            // px plus the separation.
                            m_BumpUpRect = new Rectangle(this.Width - ubx - 4, topy - uby - 14 - m_BumpSeperation, ubx, uby);
                            DrawGreyedImage(dc, bumpup, this.m_BumpUpRect);

                            m_BumpDnRect = new Rectangle(1, topy - uby - 14 - m_BumpSeperation, dbx, dby);
                            DrawGreyedImage(dc, bumpdown, this.m_BumpDnRect);
                            break;
                        case BumpLocation.Below:

                            // Both bumps are placed 16 px plus the separation below the channel
                            // row.
                            m_BumpUpRect = new Rectangle(this.Width - ubx - 4, topy + 16 + m_BumpSeperation, ubx, uby);
                            DrawGreyedImage(dc, bumpup, this.m_BumpUpRect);

                            m_BumpDnRect = new Rectangle(1, topy + 16 + m_BumpSeperation, dbx, dby);
                            DrawGreyedImage(dc, bumpdown, this.m_BumpDnRect);
                            break;
                        case BumpLocation.Center:
                            // Centred bumps are placed vertically on the channel row, at the two
                            // ends of the control.
                            m_BumpDnRect = new Rectangle(1, topy - dby / 2, dbx, dby);
                            DrawGreyedImage(dc, bumpdown, this.m_BumpDnRect);

                            m_BumpUpRect = new Rectangle(this.Width - ubx - 1, topy - uby / 2, ubx, uby);
                            DrawGreyedImage(dc, bumpup, this.m_BumpUpRect);
                            break;
                    }//end of switch statement
                }

            }//end of bumps

            //draw the overall channel line
            if (!this.Greyed)
            {
                // The pen is rebuilt on every paint so the greyed state is always reflected;
                // greyed drawing passes the colour through greyMatrix.
                m_channelPen = new Pen(this.m_channelColor, this.m_channelWidth);
            }
            else
            {
                m_channelPen = new Pen(AdjustColor(this.m_channelColor, TeltaNexControl.greyMatrix), this.m_channelWidth);
            }


            // All listed styles draw the same straight line between the two computed points.
            switch (m_channelStyle)
            {
                case channelStyle.Flat:     //Straight line
                    dc.DrawLine(this.m_channelPen, this.m_ChannelStartPt, this.m_ChannelEndPt);
                    break;
                case channelStyle.Beveled:  //Straight line
                    dc.DrawLine(this.m_channelPen, this.m_ChannelStartPt, this.m_ChannelEndPt);
                    break;
                case channelStyle.Perspective:  //Straight line
                    dc.DrawLine(this.m_channelPen, this.m_ChannelStartPt, this.m_ChannelEndPt);
                    break;
                default:
                    break;
            }//end of switch statement

            //draw the tickmarks
            if ((m_dispTicks || m_tickLabels)
                && this.m_tickData != null
                && this.m_tickData.Length >= 2)
            {
                // Reached only when ticks or labels are enabled and m_tickData holds at least two
                // entries. One brush and pen are made for major ticks and labels, and another pair
                // for minor ticks, each greyed when needed.
                SolidBrush majorTickBrush;
                Pen majorTickPen;

                SolidBrush minorTickBrush;
                Pen minorTickPen;

                if (!this.Greyed)
                {
                    majorTickBrush = new SolidBrush(this.m_majorTickColor);
                }
                else
                {
                    majorTickBrush = new SolidBrush(AdjustColor(this.m_majorTickColor, TeltaNexControl.greyMatrix));
                }
                majorTickPen = new Pen(majorTickBrush, 1.0f);

                if (!this.Greyed)
                {
                    minorTickBrush = new SolidBrush(this.m_minorTickColor);
                }
                else
                {
                    minorTickBrush = new SolidBrush(AdjustColor(this.m_minorTickColor, TeltaNexControl.greyMatrix));
                }
                minorTickPen = new Pen(minorTickBrush, 1.0f);

                //get the initial size
                SizeF names = dc.MeasureString(this.m_tickData[0].label, this.Font);
                // Only the first label is measured, and its width is taken as a fraction of the
                // control. For example, a 20 px label on a 100 px wide control gives 0.2. This
                // fraction later pushes the inside-label tick row away from the channel.
                float namelen;
                if ((this.m_Orientation == SliderOrientation.Horizontal) && this.m_labelsVertical)
                {
                    namelen = names.Width / this.Height;
                }
                else
                {
                    namelen = names.Width / this.Width;
                }

                // First pass: ticks on the left (vertical) or top (horizontal) side of the
                // channel.
                if (m_tickLocation == TickLoc.LeftSide 
                    || m_tickLocation == TickLoc.TopSide 
                    || m_tickLocation == TickLoc.BothSides)
                {
                    float tickpos, ltick, stick;
                    // tickpos is a cross-axis fraction. With outside labels, centre 0.5 and margin
                    // 0.07, it is 0.43: on a 24 px control, ya = 10, and a major tick of length -8
                    // runs from 10 up to 2. With inside labels, the row moves out by namelen, and
                    // the ticks point back toward the channel.
                    if (this.m_labelsInside)
                    {
                        tickpos = (float)m_ChannelCenter - m_insideMargin - namelen;
                        ltick = this.m_majorTickLen;
                        stick = this.m_minorTickLen;
                    }
                    else
                    {
                        tickpos = (float)m_ChannelCenter - m_insideMargin;
                        ltick = -this.m_majorTickLen;
                        stick = -this.m_minorTickLen;
                    }

                    // The value range. When it is zero, every tick is placed at the channel start
                    // and no minor ticks are drawn.
                    double sp = this.m_MaxPos - this.m_MinPos;
                    StringFormat labelformat = new StringFormat();
                    for (int i = 0; i < this.m_tickData.Length; i++)
                    {
                        if( this.m_Orientation == SliderOrientation.Horizontal )
                        {
                            double tval = this.m_tickData[i].position;
                            // Maps a tick value to a pixel. For example, with Min 0, Max 10 and a
                            // tick at 5, per is 0.5, so x = 19 + 0.5 * 152 = 95.
                            double per = ( sp == 0 ) ? 0 : ( tval - m_MinPos )/sp;
                            int xa = (int)(this.m_ChannelStartPt.X + (this.m_ChanLen * per));
                            int ya = (int)((double)this.Height * (double)tickpos);

                            if (m_dispTicks)
                            {
                                // Major tick drawn perpendicular to the channel, from the tick row
                                // toward ya + ltick.
                                dc.DrawLine(majorTickPen, xa, ya, xa, ya + ltick); //Major tick mark

                                //draw minor ticks
                                if (i < this.m_tickData.Length - 1 && sp != 0)
                                {
                                    // m_minorInterval minor ticks are spaced evenly between tick i
                                    // and tick i+1. For example, ticks at 0 and 5 in a range of 10
                                    // with an interval of 4 give minperiod 0.1, which is 15.2 px
                                    // on a 152 px channel.
                                    double temp = (m_tickData[i + 1].position - m_MinPos) / sp;
                                    double temp1 = (m_tickData[i].position - m_MinPos) / sp;
                                    float mint = (float)temp - (float)temp1;
                                    float minperiod = (mint) / (this.m_minorInterval + 1);
                                    for (int m = 1; m <= this.m_minorInterval; m++)
                                    {
                                        float mp = (xa + (m * minperiod * m_ChanLen));
                                        dc.DrawLine(minorTickPen, mp, ya, mp, ya + stick);
                                    }
                                }
                            }
                            if (m_tickLabels)
                            {
                                // Horizontal labels are trimmed before they are measured and
                                // centred; the vertical-orientation branch uses labels untrimmed.
                                string lname = m_tickData[i].label.Trim();
                                SizeF size = dc.MeasureString(lname, this.Font);
                                if (m_labelsInside)
                                {
                                    if (m_labelsVertical)
                                    {
                                        // One StringFormat is shared across the loop.
                                        // DirectionVertical is set on it only in the branches that
                                        // draw vertical labels.
                                        labelformat.FormatFlags = StringFormatFlags.DirectionVertical;
                                        dc.DrawString(lname, this.Font, majorTickBrush,
                                            xa - size.Height / 2.0f + 1, ya + ltick, labelformat);
                                    }
                                    else
                                    {
                                        // The label is centred on the tick, shifted 1 px, and
                                        // starts at the tick's tip toward the channel.
                                        dc.DrawString(lname, this.Font, majorTickBrush, 
                                            xa - size.Width / 2.0f + 1, ya + ltick);
                                    }
                                }
                                else 
                                {
                                    if (m_labelsVertical)
                                    {
                                        labelformat.FormatFlags = StringFormatFlags.DirectionVertical;
                                        // An outside vertical label ends 1 px short of the tick
                                        // tip, since its measured width becomes its height when
                                        // rotated.
                                        dc.DrawString(lname, this.Font, majorTickBrush, 
                                            xa - size.Height / 2.0f + 1, ya + ltick - size.Width - 1, labelformat);
                                    }
                                    else 
                                    {
                                        // An outside horizontal label sits fully above the tick
                                        // tip, its bottom 1 px from the tip.
                                        dc.DrawString(lname, this.Font, majorTickBrush, 
                                            xa - size.Width / 2.0f + 1, ya + ltick - size.Height - 1);
                                    }
                                }
                            }
                        }
                        //Vertical orientation
                        else
                        {
                            double tval = this.m_tickData[i].position;
                            double per = ( sp == 0 ) ? 0 : ( tval - m_MinPos) / sp;
                            // Vertical positions grow upward from the start point: ya = startY -
                            // length * per.
                            int ya = (int)( m_ChannelStartPt.Y - (this.m_ChanLen * per ) );
                            int xa = (int)(this.Width * tickpos);

                            if (m_dispTicks)
                            {
                                // Horizontal tick stroke from the row column toward xa + ltick.
                                dc.DrawLine(majorTickPen, xa, ya, xa + ltick, ya); 

                                //draw minor ticks
                                if (i < this.m_tickData.Length - 1 && sp != 0)
                                {
                                    double temp = (m_tickData[i + 1].position - m_MinPos) / sp;
                                    double temp1 = (m_tickData[i].position - m_MinPos) / sp;
                                    float mint = (float)temp - (float)temp1;
                                    float minperiod = (mint) / (this.m_minorInterval + 1);
                                    for (int m = 1; m <= this.m_minorInterval; m++)
                                    {
                                        // Minor ticks step upward from the current tick.
                                        float mp = (ya - m * minperiod * m_ChanLen);
                                        dc.DrawLine(minorTickPen, xa, mp, xa + stick, mp);
                                    }
                                }
                            }
                            if (m_tickLabels)
                            {
                                string lname = m_tickData[i].label;
                                SizeF size = dc.MeasureString(lname, this.Font);
                                if (m_labelsInside)
                                {
                                    if (m_labelsVertical)
                                    {
                                        labelformat.FormatFlags = StringFormatFlags.DirectionVertical;
                                        // An inside label is placed 2 px beyond the tick tip and
                                        // vertically centred on the tick.
                                        dc.DrawString(lname, this.Font, majorTickBrush,
                                            xa + ltick + 2, ya - size.Width / 2.0f, labelformat);
                                    }
                                    else
                                    {
                                        dc.DrawString(lname, this.Font, majorTickBrush, 
                                            xa + ltick + 2, ya - size.Height / 2.0f);
                                    }
                                } 
                                else
                                {
                                    if (m_labelsVertical)
                                    {
                                        labelformat.FormatFlags = StringFormatFlags.DirectionVertical;
                                        // An outside label is right-aligned to the tick tip and
                                        // centred on the tick.
                                        dc.DrawString(lname, this.Font, majorTickBrush, 
                                            xa + ltick - size.Height, ya - size.Width/2.0f, labelformat);
                                    }
                                    else
                                    {
                                        dc.DrawString(lname, this.Font, majorTickBrush,
                                            xa + ltick - size.Width, ya - size.Height / 2.0f);
                                    }
                                }
                            }
                        }
                    }

                }

                // Second pass: ticks on the right (vertical) or bottom (horizontal) side,
                // mirroring the first pass with the offsets and tick directions reversed.
                if (m_tickLocation == TickLoc.RightSide
                    || m_tickLocation == TickLoc.BottomSide
                    || m_tickLocation == TickLoc.BothSides)
                {
                    float tickpos, ltick, stick;
                    if ((this.m_labelsInside))
                    {
                        // Inside labels push the row out by margin plus namelen, with the ticks
                        // pointing back toward the channel. For example, 0.5 + 0.07 + 0.2 gives
                        // 0.77.
                        tickpos = (float)m_ChannelCenter + m_insideMargin + namelen;
                        ltick = -this.m_majorTickLen;
                        stick = -this.m_minorTickLen;
                    }
                    else
                    {
                        // Outside labels use 0.01 less than the margin, with the ticks pointing
                        // away from the channel. With centre 0.5 and margin 0.07, this gives 0.56.
                        tickpos = (float)m_ChannelCenter + m_insideMargin - 0.01f;
                        ltick = this.m_majorTickLen;
                        stick = this.m_minorTickLen;
                    }

                    // The same range mapping as the first pass.
                    double sp = this.m_MaxPos - this.m_MinPos;
                    StringFormat labelformat = new StringFormat();
                    for (int i = 0; i < this.m_tickData.Length; i++)
                    {
                        if( this.m_Orientation == SliderOrientation.Horizontal )
                        {
                            double tval = this.m_tickData[i].position;
                            double per = ( sp == 0 ) ? 0 : ( tval - m_MinPos )/sp;
                            int xa = (int)(this.m_ChannelStartPt.X + (this.m_ChanLen * per));
                            int ya = (int)((double)this.Height * (double)tickpos);

                            if (m_dispTicks)
                            {
                                // Major tick drawn downward from the row when ltick is positive.
                                dc.DrawLine(majorTickPen, xa, ya, xa, ya + ltick); //Major tick mark

                                //draw minor ticks
                                if (i < this.m_tickData.Length - 1 && sp != 0)
                                {
                                    double temp = (m_tickData[i + 1].position - m_MinPos) / sp;
                                    double temp1 = (m_tickData[i].position - m_MinPos) / sp;
                                    float mint = (float)temp - (float)temp1;
                                    float minperiod = (mint) / (this.m_minorInterval + 1);
                                    for (int m = 1; m <= this.m_minorInterval; m++)
                                    {
                                        float mp = (xa + m * minperiod * m_ChanLen);
                                        dc.DrawLine(minorTickPen, mp, ya, mp, ya + stick);
                                    }
                                }
                            }
                            if (m_tickLabels)
                            {
                                string lname = m_tickData[i].label.Trim();
                                SizeF size = dc.MeasureString(lname, this.Font);
                                if (m_labelsInside)
                                {
                                    if (m_labelsVertical)
                                    {
                                        labelformat.FormatFlags = StringFormatFlags.DirectionVertical;
                                        // An inside label is drawn above the tick tip, toward the
                                        // channel.
                                        dc.DrawString(lname, this.Font, majorTickBrush,
                                            xa - size.Height / 2.0f + 1, ya + ltick - size.Width - 1, labelformat);
                                    }
                                    else
                                    {
                                        dc.DrawString(lname, this.Font, majorTickBrush, 
                                            xa - size.Width / 2.0f + 1, ya + ltick - size.Height - 1);
                                    }
                                }
                                else 
                                {
                                    if (m_labelsVertical)
                                    {
                                        labelformat.FormatFlags = StringFormatFlags.DirectionVertical;
                                        // An outside label starts 1 px past the tick tip.
                                        dc.DrawString(lname, this.Font, majorTickBrush,
                                            xa - size.Height / 2.0f + 1, ya + ltick + 1, labelformat);
                                    }
                                    else 
                                    {
                                        dc.DrawString(lname, this.Font, majorTickBrush,
                                            xa - size.Width / 2.0f + 1, ya + ltick + 1);
                                    }
                                }
                            }
                        }
                        //Vertical orientation
                        else
                        {
                            double tval = this.m_tickData[i].position;
                            double per = ( sp == 0 ) ? 0 : ( tval - m_MinPos )/sp;
                            // Vertical mapping, the same as the first pass.
                            int ya = (int)( m_ChannelStartPt.Y - (this.m_ChanLen * per ) );
                            int xa = (int)(this.Width * tickpos);

                            if (m_dispTicks)
                            {
                                dc.DrawLine(majorTickPen, xa, ya, xa + ltick, ya); 

                                //draw minor ticks
                                if (i < this.m_tickData.Length - 1 && sp != 0)
                                {
                                    double temp = (m_tickData[i + 1].position - m_MinPos) / sp;
                                    double temp1 = (m_tickData[i].position - m_MinPos) / sp;
                                    float mint = (float)temp - (float)temp1;
                                    float minperiod = (mint) / (this.m_minorInterval + 1);
                                    for (int m = 1; m <= this.m_minorInterval; m++)
                                    {
                                        float mp = (ya - m * minperiod * m_ChanLen);
                                        dc.DrawLine(minorTickPen, xa, mp, xa + stick, mp);
                                    }
                                }
                            }
                            if (m_tickLabels)
                            {
                                string lname = m_tickData[i].label;
                                SizeF size = dc.MeasureString(lname, this.Font);
                                if (m_labelsInside)
                                {
                                    if (m_labelsVertical)
                                    {
                                        labelformat.FormatFlags = StringFormatFlags.DirectionVertical;
                                        // An inside label is right-aligned to the tick tip, which
                                        // points back toward the channel.
                                        dc.DrawString(lname, this.Font, majorTickBrush, 
                                            xa + ltick - size.Height, ya - size.Width / 2.0f, labelformat);
                                    }
                                    else
                                    {
                                        dc.DrawString(lname, this.Font, majorTickBrush, 
                                            xa + ltick - size.Width, ya - size.Height / 2.0f);
                                    }
                                }
                                else 
                                {
                                    if (m_labelsVertical)
                                    {
                                        labelformat.FormatFlags = StringFormatFlags.DirectionVertical;
                                        // An outside label starts 2 px past the tick tip and is
                                        // vertically centred on the tick.
                                        dc.DrawString(lname, this.Font, majorTickBrush, 
                                            xa + ltick + 2, ya - size.Width / 2.0f, labelformat);
                                    }
                                    else
                                    {
                                        dc.DrawString(lname, this.Font, majorTickBrush,
                                            xa + ltick + 2, ya - size.Height / 2.0f);
                                    }
                                }
                            }
                        }
                    }   //end of tick loop

                }//endif label location checking.

            } //end drawing ticks

            // The knob is drawn only when the control is readable. Otherwise topx and topy keep
            // the values from the layout above, and those are recorded as the knob position.
            if (this.IsReadable)
            {
                //draw the slider.
                Size sz;
                // The image size is used only when both configured dimensions are zero. A size
                // with one zero dimension is drawn as given.
                if (this.m_SliderSize.Width == 0 && m_SliderSize.Height == 0 && m_KnobImage != null)
                {
                    sz = new Size( m_KnobImage.Width,
                                   m_KnobImage.Height );
                }
                else
                {
                    sz = new Size( m_SliderSize.Width, 
                                   m_SliderSize.Height ); 
                }

                // Relative position in 0..1. In DevStudio mode the design-time position is shown
                // instead.
                double pos = this.RelativePos;
                if (this.InDevStudioMode )
                {
                    pos = m_designTimePosition;
                }

                if( this.m_Orientation == SliderOrientation.Horizontal )
                {
                    // Centres the knob on its point along the channel. For example, start x 19,
                    // length 152 and pos 0.25 give x 57, and a 20 px wide knob then starts at x
                    // 47.
                    topx = this.m_ChannelStartPt.X;
                    topx += (int)((float)this.m_ChanLen * pos);
                    topx -= sz.Width/2;
                    topy = (int)( this.Height * this.m_ChannelCenter );
                    topy -= sz.Height/2;
                }
                else
                {
                    // Position 0 is at the lower, start end, and the knob rises as pos grows.
                    topy = m_ChannelStartPt.Y;
                    topy -= (int)((float)this.m_ChanLen * pos );
                    topy -= sz.Height/2;
                    topx = (int)( this.Width * this.m_ChannelCenter );
                    topx -= sz.Width/2;
                }

                // The bias is added last, so it shifts both the painted knob and the recorded hit
                // area.
                topx += m_sliderBias.X;
                topy += m_sliderBias.Y;

                Rectangle controlrect = new Rectangle( topx, topy, sz.Width, sz.Height );
            
                DrawImageUsingDrawState( dc, this.m_KnobImage, controlrect, 0.15f );

            }

            // An attach-state icon goes in the top-right corner. Which icon is drawn depends on
            // whether the control is attached or detached.
            if( !OverrideAlert )
            {
                if( this._controlAttachMode == ControlAttachMode.Attached )
                {
                    dc.DrawImage( this.AlertIcon, Width - this.AlertIcon.Width, 0 );
                }
                else if( this._controlAttachMode == ControlAttachMode.Detached )
                {
                    dc.DrawImage( this.AlertIconRed, Width - this.AlertIconRed.Width, 0 );
                }
                
            }

            // Mixed-state indicator drawn at (4,4) at its natural size.
            if( this.MixedState )
            {
                dc.DrawImage( this.AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height );
            }

            // A focus rectangle is drawn around the whole client area when focus display is on. It
            // is skipped when the entry assembly has one particular name.
            if (this.SeeFocus && this.Focused && Assembly.GetEntryAssembly().GetName().Name != "BandManager")
            {
                ControlPaint.DrawFocusRectangle(dc, this.ClientRectangle);
            }

            // Records the knob's top-left corner for IsPointOnSlider.
            m_sliderPos.X = topx;
            m_sliderPos.Y = topy;

        }

        #endregion

        #region Events

        /// <summary>
        /// Saves the press point and the current RelativePos as the drag origin. SliderMoveCallback
        /// measures movement from these, so grabbing the knob never makes it jump. A press on the
        /// knob starts control; a press on a bump starts that bump's delay timer. Focus and a
        /// repaint follow any press.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button starts an action, and only while no drag-and-drop is active.
            if( e.Button == MouseButtons.Left && !this.dragDropActive )
            {
                m_downPt.X = e.X;
                m_downPt.Y = e.Y;
                m_downPosition = this.RelativePos;

                if( this.IsWriteable )
                {

                    // The hit test uses m_sliderPos and the channel points from the last paint.
                    if( this.IsPointOnSlider( new Point( e.X, e.Y ) ) )
                    {
                        m_bControlling = true;
                        // With many state-variable items, updates are sent through the timer.
                        if (_StateVariableItems.Count > this.m_slowThresholdCount )
                        {
                            if( m_sliderTimer == null )
                            {
                                m_sliderTimer = new Timer();
                                m_sliderTimer.Interval  = this.m_sliderCounterInterval;
                                m_sliderTimer.Tick += new EventHandler( SliderMoveCallback );
                            }
                            // Clears any leftover pending move, so the first tick does not apply
                            // an old position.
                            m_newSliderValue = false;
                            m_sliderTimer.Start();
                        }

                        // The popup is created once and then only moved to the current
                        // auto-location, refreshed and shown again on later drags.
                        if (m_displayPopupValue)
                        {
                            if (m_popupValue == null)
                            {
                                m_popupValue = new PopupValue(this, m_autoValueLocation);
                            }
                            else
                            {
                                m_popupValue.PopupLocation = m_autoValueLocation;
                            }
                            m_popupValue.UpdateValue();
                            m_popupValue.Show();
                        }

                        // The resize cursor follows the movement axis for the duration of the
                        // drag.
                        if( this.m_Orientation == SliderOrientation.Vertical )
                        {
                            this.Cursor = Cursors.SizeNS;
                        }
                        else
                        {
                            this.Cursor = Cursors.SizeWE;
                        }

                    }//end of check to see if a sensitive area is clicked
                    else if (m_BumpUpRect.Contains(e.X, e.Y))//set settings for bump up.
                    {
                        // The flag swaps in the pressed bump image on the next paint. The bump
                        // timers are set up and the delay begins; repeating bumps are driven by
                        // those timers.
                        m_BumpUpDown = true;
                        InitializeBumpTimers();
                        m_BumpDelay.Start();

                    }//end of logic for m_BumpUpDown
                    else if (m_BumpDnRect.Contains(e.X, e.Y))
                    {
                        // Same as the up bump, but the release steps in the negative direction.
                        m_BumpDnDown = true;
                        InitializeBumpTimers();
                        m_BumpDelay.Start();
                    }

                }//end of check for writable property
            }//end of check if left button are clicked.

            // Every press takes focus, so keyboard input and the focus rectangle follow.
            this.Focus();
            InvalidateEx();

        }//end of OnMouseDown

        /// <summary>
        /// Ends any drag: fades the popup, releases capture, restores the cursor and stops the
        /// throttle timer. Releasing a held bump stops its timers and then applies one more step of
        /// +1 or -1.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if ((m_bControlling) && m_popupValue != null)
            {
                m_popupValue.FadeOut();
            }
            this.Capture = false;
            this.m_bControlling = false;
            this.Cursor = Cursors.Default;
            // The timer is stopped rather than disposed, so the next throttled drag can reuse it.
            if (m_sliderTimer != null)
            {
                m_sliderTimer.Stop();
            }

            if (m_BumpUpDown)
            {
                m_BumpUpDown = false;

                m_BumpDelay.Stop();
                m_BumpRepeat.Stop();
                // The release itself counts as one bump step, on top of any steps the repeat timer
                // already applied, and the value is shown briefly in the popup.
                BumpControl(1);
                this.TempDisplayPopupValue();

                
            }

            if (m_BumpDnDown)
            {
                m_BumpDnDown = false;

                m_BumpDelay.Stop();
                m_BumpRepeat.Stop();
                BumpControl(-1);
                this.TempDisplayPopupValue();
            }

            base.OnMouseUp(e);
        }//end of OnMouseUp

        /// <summary>
        /// When not dragging, updates the hover cursor over the knob. When dragging, stores the
        /// coordinate along the movement axis and marks it pending; it is applied at once for up to
        /// eight state items, and otherwise by the timer.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // A move after drag-and-drop clears that state and any control in progress, so the
            // move is not treated as a knob drag.
            if (this.dragDropActive)
            {
                dragDropActive = false;
                this.Capture = false;
                this.m_bControlling = false;
                this.Cursor = Cursors.Default;
            }
            if (!m_bControlling)
            {
                if (this.IsWriteable)
                {
                    Point mousePt = new Point(e.X, e.Y);
                    if (IsPointOnSlider(mousePt))
                    {
                        this.Cursor = Cursors.Hand;
                    }
                    else
                    {
                        this.Cursor = Cursors.Arrow;
                    }
                }
            }
            else
            {
                // Only the newest coordinate is kept. Between timer ticks, earlier coordinates are
                // replaced rather than queued.
                m_lastXY = (this.Orientation == SliderOrientation.Horizontal) ? e.X : e.Y;
                m_newSliderValue = true;
                if (_StateVariableItems.Count <= this.m_slowThresholdCount)
                {
                    // Direct call with null arguments, doing the same work as a timer tick.
                    this.SliderMoveCallback(null, null);
                }

            }
            base.OnMouseMove(e);
        }//end of OnMouseMove

        /// <summary>
        /// Adds the mouse movement since the press, divided by the channel length, to the saved
        /// start position, then clamps the result to 0..1. For example, with length 152 and a start
        /// of 0.25, moving 38 px right gives 0.5. The result is converted to units and assigned to
        /// SVPosition.
        /// </summary>
        private void SliderMoveCallback(object sender, EventArgs e)
        {
            // Timer ticks with no new movement do nothing.
            if (!m_newSliderValue)
            {
                return;
            }
            m_newSliderValue = false;
            double pos = 0.0;
            if (this.Orientation == SliderOrientation.Horizontal)
            {
                int movementX = m_lastXY - m_downPt.X;
                // A zero-length channel yields no movement instead of dividing by zero.
                double relativeMovement = (m_ChanLen > 0) ?
                    (double)movementX / (double)m_ChanLen : 0.0;
                pos = m_downPosition + relativeMovement;
                pos = Math.Max(0.0, pos);
                pos = Math.Min(1.0, pos);
            }
            else
            {
                int movementY = m_lastXY - m_downPt.Y;
                double relativeMovement = (m_ChanLen > 0) ?
                    (double)movementY / (double)m_ChanLen : 0.0;
                // Screen Y grows downward while position grows upward, so the delta is subtracted.
                // For example, 38 px up on a 152 px channel adds 0.25.
                pos = m_downPosition - relativeMovement;
                pos = Math.Max(0.0, pos);
                pos = Math.Min(1.0, pos);
            }
            // Position is set in units, not as the relative fraction.
            this.SVPosition = this.RelativePosToUnitPos(pos);
        }

        /// <summary>
        /// True when the point is in the knob rectangle recorded at the last paint. With
        /// EntireSlider, it is also true inside a channel-long strip across the knob's width or
        /// height. It is always false when there is no knob image.
        /// </summary>
        private bool IsPointOnSlider(Point pt)
        {
            if (m_KnobImage != null)
            {
                bool b = false;

                // Each dimension falls back to the image size on its own, as in the KnobSize
                // getter.
                int x1 = (this.m_SliderSize.Width == 0) ? m_KnobImage.Width : m_SliderSize.Width;
                int x2 = (this.m_SliderSize.Height == 0) ? m_KnobImage.Height : m_SliderSize.Height;
                Rectangle r = new Rectangle(m_sliderPos.X, m_sliderPos.Y, x1, x2);

                // The first test always uses the knob rectangle.
                b |= r.Contains(pt);
                
                // For any setting other than EntireSlider, r is left unchanged, and the second
                // test repeats the first.
                switch( m_ExtendSensitivity )
                {
                    case FaderHotSpot.EntireSlider:
                        if (this.m_Orientation == SliderOrientation.Vertical)
                        {
                            int swidth = (this.m_SliderSize.Width == 0) ? m_KnobImage.Width : m_SliderSize.Width;
                            // The vertical strip starts at the channel's end point, which is the
                            // upper end for a normally laid-out vertical slider, and runs down for
                            // the channel length. It is centred using the image width but sized
                            // using the configured width.
                            r = new Rectangle(m_ChannelEndPt.X - m_KnobImage.Width / 2,
                                m_ChannelEndPt.Y,
                                swidth,
                                m_ChanLen);
                        }
                        else
                        {
                            int sHeight = (this.m_SliderSize.Height == 0) ? m_KnobImage.Height : m_SliderSize.Height;
                            // The horizontal strip runs from the channel start for the channel
                            // length. It is centred vertically on the channel using the image
                            // height and sized using the configured height.
                            r = new Rectangle(m_ChannelStartPt.X,
                                m_ChannelStartPt.Y - m_KnobImage.Height / 2,
                                m_ChanLen,
                                sHeight);
                        }
                        break;
                }//end of switch statement
                b |= r.Contains(pt);
                return b;
            }

            return false;
        }//end of bool IsPointOnSlider

        #endregion

        #region Serialization Code
        /// <summary>
        /// Opens the parameter-add dialog with its fader wording and returns the user's choice.
        /// </summary>
        protected override DialogResult ShowParameterAddForm()
        {
            // create this type of dialog window for the new control
            ParameterAddForm frm = new ParameterAddForm();
            frm.UseFaderText();
            return frm.ShowDialog();
        }
        #endregion

        #region HiddenProperties Overrides
        /// <summary>
        /// Takes the base list and adds this control's own property names, including Run, Span,
        /// ChannelStyle and the raw KnobImage, which KnobImageInfo replaces.
        /// </summary>
        public override ArrayList HiddenProperties
        {
            get
            {
                ArrayList aeList = base.HiddenProperties;
                aeList.Add("AccessibleDescription");
                aeList.Add("AccessibleName");
                aeList.Add("AccessibleRole");
                aeList.Add("RightToLeft");
                aeList.Add("ForeColor");
                aeList.Add("AllowDrop");
                aeList.Add("ContextMenu");
                aeList.Add("Enabled");
                aeList.Add("ImeMode");
                aeList.Add("Locked");
                aeList.Add("CausesValidation");
                aeList.Add("Modifiers");
                aeList.Add("AutoScroll");
                aeList.Add("AutoScrollMargin");
                aeList.Add("AutoScrollMinSize");
                aeList.Add("Run");
                aeList.Add("Span");
                aeList.Add("ChannelStyle");
                aeList.Add("Anchor");
                aeList.Add("Dock");
                aeList.Add("DockPadding");
                aeList.Add("Visible");
                aeList.Add("Cursor");
                aeList.Add("Tag");
                aeList.Add("DataBindings");
                aeList.Add("DynamicProperties");
                aeList.Add("KnobImage");
                aeList.Add("BackgroundImage");
                return aeList;
            }
        }

        /// <summary>
        /// Adds the image-info properties to the base factory list.
        /// </summary>
        public override ArrayList FactoryHiddenProperties
        {
            get
            {
                ArrayList aeList = base.FactoryHiddenProperties;
                aeList.Add("KnobImageInfo");
                aeList.Add("BackgroundImageInfo");
                return aeList;
            }
        }
        #endregion

        #region Serialization Methods (obsolete)

        /// <summary>
        /// Writes each setting as a string under a fixed key. Hashtable.Add throws if a key is
        /// already present, so the base class must not use any of these keys.
        /// </summary>
        public override void WriteProperties( Hashtable h )
        {
            base.WriteProperties (h);
            h.Add( "Orientation", m_Orientation.ToString() );
            
            // The knob is stored by librarian handle, not as image data.
            if( m_KnobInfo.Handle != -1 )
            {
                h.Add( "KnobHandle", m_KnobInfo.Handle.ToString() );
            }
            else
            {
                //this occurs when the mod3 filter loaded this control.
                if( this.m_KnobImage != null )
                {
                    // A knob with no handle is registered as a FILE resource first. This replaces
                    // m_KnobInfo, so writing has a side effect on the control.
                    m_KnobInfo = ImageLibrarian.Instance.LookupResource( this.m_KnobImage, ResType.FILE );
                    h.Add( "KnobHandle", m_KnobInfo.Handle.ToString() );
                }
            }

            // Points, sizes and colours are turned into strings by the Safe helpers, and
            // ReadProperties reads them back with the matching helpers.
            h.Add( "SliderBias", Safe.FromPoint( m_sliderBias ) );
            h.Add( "SliderSize", Safe.FromSize( m_SliderSize ) );

            h.Add( "ChannelColor", Safe.FromColor( m_channelColor ) );
            h.Add( "ChannelWidth", this.m_channelWidth.ToString() );
            h.Add( "ChannelStart", this.m_ChannelStart.ToString() );
            h.Add( "ChannelEnd", this.m_ChannelEnd.ToString() );
            h.Add( "ChannelCenter", this.m_ChannelCenter.ToString() );

            h.Add( "TickLocation", this.m_tickLocation.ToString() );
            h.Add( "LabelsInside", this.m_labelsInside.ToString() );
            // Written under the key LabelVertical, which ReadProperties reads back under the same
            // name.
            h.Add( "LabelVertical", this.m_labelsVertical.ToString() );
            h.Add( "InsideMargin", this.m_insideMargin.ToString() );

            h.Add( "ExtendSensitivity", m_ExtendSensitivity.ToString() );

            // The control's Version is stored alongside the settings.
            h.Add( "Version", this.Version.ToString() );


        }//end of WriteProperties

        /// <summary>
        /// Reads each key back, passing the current field value as the fallback argument.
        /// Orientation is read first, so the knob flip decision in SetKnobImage sees the restored
        /// orientation.
        /// </summary>
        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);
            this.m_Orientation = (SliderOrientation)Safe.ToEnum(
                typeof(SliderOrientation), h["Orientation"], m_Orientation);

            // The stored handle is first passed through the librarian's forwarding table, and the
            // resulting handle is looked up.
            if (h["KnobHandle"] != null)
            {
                // A missing or unparseable handle becomes -1 before forwarding.
                int imgHandle = Safe.ToInt(h["KnobHandle"], -1);
                int knobHandle = ImageLibrarian.Instance.GetForwardingHandle( imgHandle );
                m_KnobInfo = ImageLibrarian.Instance.LookupResource( knobHandle );
                
                if ( m_KnobInfo != null )
                {
                    // The knob image is resolved right away, so the next paint uses it.
                    SetKnobImage();
                }
                else
                {
                    // If the lookup fails, the user is told, and the knob info is replaced by an
                    // empty item. m_KnobImage keeps its earlier image.
                    MessageBox.Show( "An image associated with this control could not be copied and will have to be reset.");
                    m_KnobInfo = new ImageInfoItem();
                }
            }

            this.m_sliderBias = Safe.ToPoint( h["SliderBias"], m_sliderBias );
            this.m_SliderSize = Safe.ToSize( h["SliderSize"], m_SliderSize );
            
            this.m_channelColor = Safe.ToColor( h["ChannelColor"], this.m_channelColor );
            this.m_channelWidth = Safe.ToFloat( h["ChannelWidth"], this.m_channelWidth );
            this.m_ChannelStart = Safe.ToFloat( h["ChannelStart"], this.m_ChannelStart );
            this.m_ChannelEnd = Safe.ToFloat( h["ChannelEnd"], this.m_ChannelEnd );
            this.m_ChannelCenter = Safe.ToFloat( h["ChannelCenter"], this.m_ChannelCenter );

            this.m_tickLocation = (TickLoc)Safe.ToEnum(
                typeof(TickLoc), h["TickLocation"], m_tickLocation);
            this.m_labelsInside = Safe.ToBool( h[ "LabelsInside" ], this.m_labelsInside );
            this.m_insideMargin = Safe.ToFloat( h[ "InsideMargin" ], this.m_insideMargin );
            this.m_ExtendSensitivity =
                (FaderHotSpot)Safe.ToEnum( typeof( FaderHotSpot ),
                h[ "ExtendSensitivity" ],
                this.m_ExtendSensitivity );

            
            // A failure while reading LabelVertical resets the flag to false instead of
            // propagating.
            try
            {
                this.m_labelsVertical = Safe.ToBool( h["LabelVertical"], this.m_labelsVertical );
            }
            catch (Exception)
            {
                this.m_labelsVertical = false;
            }

        }//end of ReadProperties   
        #endregion

        #region Mark Images for Image Management Purpose

        /*
         * This method will be called before a .scr is saved.
         * It causes the Image Librarian to clear all of its
         * MarkedFlags and then call MarkItem() for each image
         * the control is using. When the save completes, the
         * .scr file will only contain the resources that
         * are actually USED in the .scr. Images that are no
         * longer used by a .scr are thrown away.
         */
        public override void MarkImages()
        {
            base.MarkImages();
            // A knob image with no handle is registered as a FILE resource first, so it gets a
            // handle that can be marked.
            if ( m_KnobImage != null && m_KnobInfo.Handle == -1 )
            {
                m_KnobInfo = ImageLibrarian.Instance.LookupResource( this.m_KnobImage, ResType.FILE );
            }
            // Only knobs with a real handle are marked, which keeps their resource when the save
            // runs.
            if ( m_KnobInfo.Handle != -1 )
            {
                ImageLibrarian.Instance.MarkItem( m_KnobInfo.Handle );
            }
        }
        

        #endregion Mark Images for Image Management Purpose

        /// <summary>
        /// Here's the deal - because of a change in our resource system, we want the toolbox to add
        /// *.ico and *.png files as Embedded Resources.  The problem is, we've still got the old object model that
        /// uses strings to points to these ImageInfoItem, so we need to make sure that resource type is set to FILE when
        /// we're hooking this property from the toolbox.
        /// </summary>
        public static ResType _hackAndCrackResType = ResType.FILE;
    }//end of class
}//end of namespace
