/*
 * Draws a rotary knob inside a ring of LED-style meter segments and binds the knob and the ring to
 * state variables kept as rotary/meter item pairs. Value notifications arrive in
 * StateVariableValueChanged, which caches each item's unit position and copies the primary rotary
 * and meter positions into fields. DrawFast and DrawMeter turn those fields into a ring rotation
 * and into per-segment colors, chosen by the encoder mode or supplied by the meter variable
 * itself. Mouse drags, the wheel, arrow keys and typed numbers write back to the rotary variables
 * through OnMouseMove, Bump and SetSVValue, each clamped to the rotary limits. Those limits start
 * as strings that StateVariableMinMaxChanged resolves into values and positions after Attach, and
 * that Detach clears. WriteProperties and ReadProperties persist the limits together with the
 * geometry and the knob image handles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

using ToolboxName = TELTANEX.VALRIBEX.Controls.TeltaNexControlConstants.ToolboxName;
using ToolboxOrder = TELTANEX.VALRIBEX.Controls.TeltaNexControlConstants.ToolboxOrder;
using ImageEditor = TELTANEX.VALRIBEX.Controls.ImageInfoEditor;
using TELTANEX.VALRIBEX.TeltaNexApp;
using System.Drawing.Design;
using Object = System.Object;
using System.Drawing.Drawing2D;

namespace TELTANEX.VALRIBEX.Controls
{
	[Designer(typeof(TeltaNexBaseDesigner)), TeltaNexControl()]
	[Description("Rotary Encoder Control"),
	TELTANEX.VALRIBEX.Controls.ToolboxName("Rotary - Encoder")]
	[TELTANEX.VALRIBEX.Controls.ToolboxOrder(92), ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.RotaryEncoder.bmp")]
    public class TeltaNexRotaryEncoder : TeltaNexSVControl, TELTANEX.VALRIBEX.Controls.IDrawFastControl
    {

        /// <summary>
        /// Sentinel kept in stateCache for an item whose value has not been seen yet. Attached
        /// resets every item to it, and MixedStateHelp skips it when choosing a reference value.
        /// </summary>
        protected const float m_stateCacheUnused = -1f;

        #region Designer Generated Vars

        #region Backing Circle

        /// <summary>
        /// Fraction of the smaller control side. DrawFast uses the product as the circle's
        /// diameter, not its radius, so 0.99 on a 75x75 control gives a circle 74.25 pixels across.
        /// </summary>
        protected double m_BackingCircleRadius = 0.99;
        /// <summary>
        /// When Transparent, DrawFast skips filling the circle instead of painting it invisibly.
        /// </summary>
        protected Color m_BackingCircleColor = Color.DarkSlateGray;
        /// <summary>
        /// Outline pen width in pixels. The property setter accepts only 0 to 20.
        /// </summary>
        protected float m_BackingCircleBorderWidth = 2.0f;
        /// <summary>
        /// When Transparent, DrawFast skips drawing the outline.
        /// </summary>
        protected Color m_BackingCircleBorderColor = Color.Black;

        #endregion

        #region Rotary

        /// <summary>
        /// Holds the knob base image and its library handle, and is drawn without rotation. A
        /// handle of -1 marks a raw image not yet registered; WriteProperties and MarkImages
        /// register such an image before they use its handle.
        /// </summary>
        protected ImageInfoItem m_KnobBaseInfo = new ImageInfoItem();
        /// <summary>
        /// Ring image drawn over the base and rotated by 360 degrees times m_RotaryDispPosition, so
        /// it is the part that shows the knob's position.
        /// </summary>
        protected ImageInfoItem m_KnobRingInfo = new ImageInfoItem();
        /// <summary>
        /// Fraction of the smaller control side used as the knob image's width; IsInInterior and
        /// the interior drag math scale by it too. The setter keeps it in [inner radius / 2, inner
        /// radius).
        /// </summary>
        protected double m_KnobRadius = 0.5;
        /// <summary>
        /// Multiplies drag offsets in OnMouseMove and divides the displayed rotation in
        /// StateVariableValueChanged. The two cancel, so a drag turns the ring by the same amount
        /// whatever the multiplier, while the value moves that many times as far. The setter
        /// accepts 0.05 to 20.
        /// </summary>
        protected double m_RotaryMultiplier = 1;

        /// <summary>
        /// Unit position of the primary rotary variable as last reported by
        /// StateVariableValueChanged. OnMouseMove compares a new drag position with it and skips
        /// the write when they are equal.
        /// </summary>
        protected double m_RotaryPosition = 0;
        /// <summary>
        /// Equals (position - minimum position) / range / multiplier and is refreshed on each
        /// primary rotary notification. DrawFast turns the ring by 360 times this value, so at
        /// multiplier 1 a full sweep from minimum to maximum is one full turn.
        /// </summary>
        protected double m_RotaryDispPosition = 0;
        /// <summary>
        /// Rotary limits as unit positions and as values in the variable's units.
        /// StateVariableMinMaxChanged derives both from the limit strings, or from the variable's
        /// ends when no string applies.
        /// </summary>
        protected double m_RotaryMaxPos = 1;
        protected double m_RotaryMaxVal = 1;
        /// <summary>
        /// True once the user has set the rotary maximum. With it set, StateVariableMinMaxChanged
        /// honors the string inside a custom control panel, WriteProperties saves the string, and
        /// the StateVariableItems setter reapplies it after re-binding.
        /// </summary>
        protected bool m_RotaryMaxOverride = false;
        /// <summary>
        /// Formatted maximum string. StateVariableMinMaxChanged rewrites it in the variable's
        /// canonical format each time it parses it, and Detach sets it to null.
        /// </summary>
        protected string m_RotaryMaxValStr;
        protected bool m_RotaryMinOverride = false;
        protected double m_RotaryMinPos = 0;
        protected double m_RotaryMinVal = 0;
        protected string m_RotaryMinValStr;
        /// <summary>
        /// Decides how Bump reads m_RotaryBumpIncrement: as a percent of the position scale, as a
        /// step defined by the variable, or as a plain value step.
        /// </summary>
        protected BumpInterface m_RotaryBumpType = BumpInterface.Percent;
        protected double m_RotaryBumpIncrement = 5;
		/// <summary>
		/// Per-part access flags recomputed by StateVariableAccessChanged. The readable flag
		/// decides whether DrawFast draws the knob, and the writable flag gates mouse control and
		/// cursor changes.
		/// </summary>
		protected bool m_RotaryIsReadable = true;
		protected bool m_RotaryIsWritable = true;

		/// <summary>
		/// Rotary unit position captured at mouse down. Each drag event computes its new position
		/// as this value plus an offset, so rounding does not build up across mouse-move events.
		/// </summary>
		protected double m_downPosition;
		/// <summary>
		/// True from a left-button press on a writable rotary with a bound variable until the
		/// button is released or a drag-drop starts.
		/// </summary>
		protected bool m_Controlling = false;
        /// <summary>
        /// Set at mouse down by IsInInterior. When true, the drag is read as a linear horizontal or
        /// vertical distance rather than as an angle.
        /// </summary>
        protected bool m_InteriorDownPoint = false;
        /// <summary>
        /// Pointer angle at mouse down, taken from ToAngle; edge drags measure their turn from it.
        /// </summary>
        protected double m_downAngle = 0;
        /// <summary>
        /// Last unwrapped pointer angle. DetectZeroCrossings compares the next raw angle with it to
        /// spot a jump across the 0/360 boundary.
        /// </summary>
        protected double m_prevAngularPosition = 0;
        /// <summary>
        /// Whole turns, as a multiple of 360, added to raw angles so the pointer angle stays
        /// continuous over several turns. Reset to 0 on each mouse down.
        /// </summary>
        protected double m_fullRotation = 0;
        /// <summary>
        /// Pointer location at mouse down, used only by interior drags.
        /// </summary>
        protected Point m_DownPoint;

        #endregion

        #region Meter

        /// <summary>
        /// Meter ring radii are fractions of half the smaller control side, unlike the backing
        /// circle, which is a fraction of the full side. Each segment runs from the inner radius
        /// out to the outer radius.
        /// </summary>
        private double m_MeterOuterRadius = 1;
        private double m_MeterInnerRadius = 0.6;
        /// <summary>
        /// Degrees clockwise from straight up, as the property descriptions state. DrawMeter adds
        /// 90 and subtracts the cosine and sine offsets from the center so that the angles land
        /// there on screen.
        /// </summary>
        private double m_MeterStartAngle = -135;
        private double m_MeterEndAngle = 135;
        /// <summary>
        /// Gap between neighbouring segments, in degrees.
        /// </summary>
        private double m_MeterSepAngle = 2;
        /// <summary>
        /// Derived width of each segment in degrees. CalculateSegAngle recomputes it whenever the
        /// count, start, end or gap changes, and ReadProperties loads it directly.
        /// </summary>
        private double m_MeterSegAngle = 20;
        /// <summary>
        /// Segment count, and also the length m_MeterSegColors must have; DrawMeter reallocates
        /// that array when the two differ.
        /// </summary>
        private int m_MeterNumSegs = 21;
        private Color m_MeterOnColor = Color.Lime;
        private Color m_MeterOffColor = Color.Black;
        /// <summary>
        /// Off color actually painted by the reset and mode routines. It equals m_MeterOffColor
        /// while the meter is readable and is a fixed grey otherwise (see
        /// StateVariableAccessChanged).
        /// </summary>
        private Color m_MeterBaseOffColor = Color.Black;
        private Color m_MeterSegBorderColor = Color.Gray;

        /// <summary>
        /// Unit position of the primary meter variable. In design mode DrawFast overwrites it with
        /// m_MeterMaxPos so that every segment shows.
        /// </summary>
        protected double m_MeterPosition = 0;
        /// <summary>
        /// Meter limits, derived the same way as the rotary limits but from their own strings and
        /// override flags.
        /// </summary>
        protected double m_MeterMaxPos = 1;
        protected double m_MeterMaxVal = 1;
        protected bool m_MeterMaxOverride = false;
        protected string m_MeterMaxValStr;
        protected bool m_MeterMinOverride = false;
        protected double m_MeterMinPos = 0;
        protected double m_MeterMinVal = 0;
        protected string m_MeterMinValStr;
        protected bool m_MeterIsReadable = true;

        #endregion
        #region Display

        /// <summary>
        /// When true, DrawFast switches the Graphics to anti-aliased smoothing, and it restores the
        /// previous mode when done.
        /// </summary>
        protected bool m_antiAliasing = true;
        /// <summary>
        /// Selects the coloring routine in CalculateSegColors. It is not consulted when the meter
        /// variable implements IHProEncoderDisplay.
        /// </summary>
        protected EncoderMode m_encoderMode = EncoderMode.CLOCKWISE;
        /// <summary>
        /// One color per segment, filled by the coloring routines and read by DrawMeter.
        /// </summary>
        protected Color[] m_MeterSegColors;
        /// <summary>
        /// Text drawn centered near the bottom of the control; null or empty draws nothing.
        /// </summary>
        protected string m_modeString = "Mode";

		#endregion
		#endregion
		#region Static members

		/// <summary>
		/// Twist cursor shown while the pointer is over the outer area of a writable knob. Shared
		/// by every instance.
		/// </summary>
		protected static Cursor m_twistCursor;

		/// <summary>
		/// Loads the twist cursor from an embedded resource once, before any instance is built.
		/// </summary>
		static TeltaNexRotaryEncoder()
		{
			TELTANEX.VALRIBEX.Controls.ResCursor cursFncs = new TELTANEX.VALRIBEX.Controls.ResCursor("TELTANEX.VALRIBEX.Controls.Resources.Twisty3.cur");
			m_twistCursor = cursFncs.Cursor;
		}
		#endregion

		/// <summary>
		/// Cursor that was current when the pointer entered, put back when the pointer leaves.
		/// </summary>
		protected Cursor m_currentCursor = null; //direct on drag/drop

		#region Constructor
		/// <summary>
		/// Chooses one of two default looks. Normally it uses a dark backing circle with
		/// grey-bordered lime segments; when CreatingControlOnCCPanel is set, it uses a transparent
		/// circle, borderless orange segments and a different knob image pair. Both branches finish
		/// by fitting the segment angle.
		/// </summary>
		public TeltaNexRotaryEncoder()
        {
            // SupportsTransparentBackColor must be on before BackColor is set to Color.Transparent
            // below, because Windows Forms rejects a transparent back color otherwise.
            // ResizeRedraw repaints on every resize, since all geometry scales with the control
            // size.
            this.SetStyle(ControlStyles.ResizeRedraw
				| ControlStyles.SupportsTransparentBackColor, true);

			// Marks the control as numeric for the base class's compatibility checks.
			_controlType = eControlCompatibility.Numeric;

            ImageLibrarian imgLibrarian = ImageLibrarian.Instance;

            BackColor = Color.Transparent;

            // set up the defaults for the two different looks for the rotary control

            m_KnobRadius = 0.5;

            // Both branches set m_MeterSegAngle to a placeholder, and the fit after the branch
            // replaces it.
            if (!CreatingControlOnCCPanel)
            {
                // set up the defaults that match the original control

                m_BackingCircleRadius = 0.99;
                m_BackingCircleColor = Color.DarkSlateGray;
                m_BackingCircleBorderWidth = 2.0f;
                m_BackingCircleBorderColor = Color.Black;

                m_MeterInnerRadius = 0.6;
                m_MeterStartAngle = -135;
                m_MeterEndAngle = 135;
                m_MeterSepAngle = 2;
                m_MeterSegAngle = 20;
                m_MeterNumSegs = 21;
                m_MeterOnColor = Color.Lime;
                m_MeterOffColor = Color.Black;
                m_MeterBaseOffColor = Color.Black;
                m_MeterSegBorderColor = Color.Gray;

                m_modeString = "Mode";

                Size = new Size(75,75);
                ForeColor = Color.Black;
                this.Font = new Font("Microsoft Sans Serif", 7.0f);

                m_MeterOuterRadius = 0.9;
                m_MeterInnerRadius = 0.6;

                m_KnobBaseInfo = imgLibrarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.KnobBaseX.png", ResType.THIS_DLL);
                m_KnobRingInfo = imgLibrarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.KnobRingX1.png", ResType.THIS_DLL);
            }
            else
            {
                // set up the defaults that match the touch panel styling

                m_BackingCircleRadius = 1;
                m_BackingCircleColor = Color.Transparent;
                m_BackingCircleBorderWidth = 2.0f;
                m_BackingCircleBorderColor = Color.Transparent;

                m_MeterStartAngle = -135;
                m_MeterEndAngle = 135;
                m_MeterSepAngle = 4;
                m_MeterSegAngle = 20;
                m_MeterNumSegs = 26;
                m_MeterOnColor = Color.FromArgb(255, 128, 0);
                m_MeterOffColor = Color.Black;
                m_MeterBaseOffColor = Color.Black;
                m_MeterSegBorderColor = Color.Transparent;

                m_modeString = " ";

                Size = new Size(80, 80);
                ForeColor = Color.WhiteSmoke;
                this.Font = new Font("Estrangelo Edessa", 11.0f);

                m_MeterOuterRadius = 1;
                m_MeterInnerRadius = 0.75;

                m_KnobBaseInfo = imgLibrarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryEncoderBase_AH.png", ResType.THIS_DLL);
                m_KnobRingInfo = imgLibrarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryEncoderRing_AH.png", ResType.THIS_DLL);
            }

            // setup seg angle so the display doesn't get corrupted
            double segAngle = CalculateSegAngle(m_MeterNumSegs, m_MeterStartAngle, m_MeterEndAngle, m_MeterSepAngle);
            // Replaces the placeholder with the real fit. In the default look, 21 segments over
            // -135..135 with 2-degree gaps give (270 - 40) / 21 ≈ 10.95 degrees. In the panel
            // look, 26 segments with 4-degree gaps give (270 - 100) / 26 ≈ 6.54 degrees.
            m_MeterSegAngle = segAngle;

			HelpLink = "Rotary_Encoder.htm";
		}

		#endregion
		#region Properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version
		{
			// WriteProperties writes this number under the key "Version".
			get { return 2.0; }
		}
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get
			{
				return "Rotary Encoder";
			}
		}
		#region BackingCircle

		#region RadiusVar
		[PropertyOrder(100)]
		[Category("					Backing Circle"),
		Description("Radius for the backing circle as fraction of control size (0..1)."),
		DefaultValue(0.99),
		DisplayName("Radius")]
        public double BackingCircleRadius
        {
            get { return m_BackingCircleRadius; }
            set
            {
                // Values outside 0..1 are ignored without error, and the old radius stays.
                if ((value >= 0) && (value <= 1))
                {
                    m_BackingCircleRadius = value;
					InvalidateEx();
				}
            }
        }
		#endregion

		#region BackingCircleColorVar
		[PropertyOrder(110)]
		[Category("					Backing Circle"),
		Description("Color for the backing circle, use transparent to disable."),
		DefaultValue(typeof(System.Drawing.Color), "DarkSlateGray"),
		DisplayName("Color")]
        public Color BackingCircleColor
        {
            get { return m_BackingCircleColor; }
            set
            {
				m_BackingCircleColor = value;
				InvalidateEx();
			}
        }
		#endregion

		#region BackingCircleBorderWidthVar
		[PropertyOrder(120)]
		[Category("					Backing Circle"),
		Description("Width for the border of the backing circle in pixels (less than 20)."),
        DefaultValue(2.0f),
		DisplayName("Border Width")]
        public Single BackingCircleBorderWidth
        {
            get { return m_BackingCircleBorderWidth; }
            set
            {
                // Widths outside 0..20 are likewise ignored without error.
                if ((value >= 0) && (value <= 20))
                {
                    m_BackingCircleBorderWidth = value;
					InvalidateEx();
				}
            }
        }
		#endregion

		#region BackingCircleBorderColorVar
		[PropertyOrder(130)]
		[Category("					Backing Circle"),
		Description("Color for the border of the backing circle, use transparent to disable."),
		DefaultValue(typeof(System.Drawing.Color), "Black"),
		DisplayName("Border Color")]
        public Color BackingCircleBorderColor
        {
            get { return m_BackingCircleBorderColor; }
            set
            {
                m_BackingCircleBorderColor = value;
				InvalidateEx();
			}
        }
		#endregion

        #endregion
		#region Rotary

		#region RotaryMultiplierVar
		[PropertyOrder(50)]
		[Category("					Rotary"), Description("The amount that the turn of the rotary is multiplied to tune sensitivity (1/20..20)."),
		DefaultValue(1.0),
		DisplayName("Encoder Multiplier")]
        public double RotaryMultiplier
        {
            get { return m_RotaryMultiplier; }
            set 
			{
				// Out-of-range multipliers are dropped without error. ReadProperties sets the
				// field directly and does not go through this check.
				if ((value >= 0.05)&&(value <= 20))
					m_RotaryMultiplier = value;
			}
        }

		#endregion
		#region Knob Image

		#region Non-XMLable

		[PropertyOrder(100)]
		[Category("					Rotary")]
		[DisplayName("BaseImage")]
		[Description("USE ONLY in DevStudio Not in SystemArchitect.")]
		[Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Image BaseImage
		{
			get { return m_KnobBaseInfo.Image; }
			set 
			{ 
				// Wraps the raw image with handle -1 and file type. WriteProperties and MarkImages
				// later register it with the image library to get a handle.
				m_KnobBaseInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE);
				InvalidateEx();
			}
		}
		
		#endregion

		// This is the image editor version
		[PropertyOrder(105)]
		[Category("					Rotary"),
		Description("The base image of the knob."),
		TypeConverter(typeof(ImageInfoConverter)),
		TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.RotaryEncoderBase_AH.png"),
		Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor",typeof(UITypeEditor)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DisplayName("Base Image")]
        public ImageInfoItem BaseImageInfo
        {
            get { return m_KnobBaseInfo; }
            set
            { 
                // Only items registered in the library (handle not -1) are stored, but the repaint
                // happens either way.
                if (value.Handle != -1)
                    m_KnobBaseInfo = value;
				InvalidateEx();
			}
        }

		[PropertyOrder(110)]
		[Category("					Rotary")]
		[DisplayName("RingImage")]
		[Description("USE ONLY in DevStudio Not in SystemArchitect.")]
		[Editor("TELTANEX.VALRIBEX.Controls.ImageEditor", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Image KnobRing
		{
			get { return m_KnobRingInfo.Image; }
			set 
			{ 
				// Same wrapping as BaseImage, for the ring image.
				m_KnobRingInfo = new ImageInfoItem(-1, null, value, false, ResType.FILE);
				InvalidateEx();
			}
		}

		// This is the image editor version
		[PropertyOrder(115)]
		[Category("					Rotary"),
		Description("The image that displays the knob's position."),
		TypeConverter(typeof(ImageInfoConverter)),
		TeltaNexDefaultValueString("TELTANEX.VALRIBEX.Controls.Images.RotaryEncoderRing_AH.png"),
		Editor("TELTANEX.VALRIBEX.Controls.ImageInfoEditor",typeof(UITypeEditor)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		DisplayName("Ring Image")]
        public ImageInfoItem KnobRingInfo
        {
            get { return m_KnobRingInfo; }
            set
            { 
                if (value.Handle != -1) 
                    m_KnobRingInfo = value;
				InvalidateEx();
			}
        }
		#endregion

		#region KnobRadiusVar
		[PropertyOrder(200)]
		[Category("					Rotary"),
		Description("The radius of the rotary knob as percent of control size. Must be less than meter inner radius but greater than half of the meter innner radius."),
		DefaultValue(0.5),
		TypeConverter(typeof(PercentDblConverter)),
		DisplayName("Knob Radius")]
        public double KnobRadius
        {
            get { return m_KnobRadius; }
            set 
			{ 
				// Accepted only in [inner / 2, inner). With an inner radius of 0.6 that is 0.3 up
				// to but not including 0.6, so the default 0.5 fits.
				if (value < m_MeterInnerRadius && value >= m_MeterInnerRadius/2)
				{
					m_KnobRadius = value;
					InvalidateEx();
				}
			}
        }
		#endregion

		#region RotaryJogVar
		[PropertyOrder(300)]
		[Category("					Rotary"),
		Description("Together with 'Nudge Type', determines the amount the control will increment/decrement when using the mouse wheel or arrow keys."),
		DefaultValue(5.0),
		DisplayName("Nudge Amount")]
        public double RotaryBumpIncrement
		{
			get { return m_RotaryBumpIncrement; }
			// Zero and negative increments are ignored.
			set { if (value>0) m_RotaryBumpIncrement = value; }
		}
		#endregion

		#region RotaryJogTypeVar
		[PropertyOrder(310)]
		[Category("					Rotary"),
		Description("Together with 'Nudge Amount', determines the amount the control will increment/decrement when using the mouse wheel or arrow keys."),
		DefaultValue(typeof(BumpInterface), "Percent"),
		DisplayName("Nudge Type")]
		public BumpInterface RotaryBumpType
		{
			get { return m_RotaryBumpType; }
			set { m_RotaryBumpType = value; }
		}
		#endregion

		#endregion

		#region Meter

		#region Getters/Setters

		[Category("				Meter"),
		PropertyOrder(220),
		Description("The display mode for the LED elements"),
		DefaultValue(EncoderMode.CLOCKWISE),
		DisplayName("Encoder Mode")]
		public EncoderMode EncoderDisplayMode
		{
			get { return m_encoderMode; }
			set { m_encoderMode = value; }
		}

        [Category("				Meter"),
        PropertyOrder(240),
        Description("The Outer Radius is the radial fractional position of the outermost portion of the segments -- greater than meter inner radius and less than 1."),
        DefaultValue(0.9),
		TypeConverter(typeof(PercentDblConverter)),
		DisplayName("Outer Radius")]
        public double OuterRadius
		{
			set 
			{ 
				// Accepted only when above the current inner radius and at most 1.
				if (value > m_MeterInnerRadius && value <= 1)
				{
					m_MeterOuterRadius = value;
					InvalidateEx();
				}
			}
			get {return m_MeterOuterRadius;}
		}

		[Category("				Meter"),
		PropertyOrder(250),
		Description("The Inner Radius is the radial fractional position of the innermost portion of the segments -- less than meter outer radius."),
		DefaultValue(0.6),
		TypeConverter(typeof(PercentDblConverter)),
		DisplayName("Inner Radius")]
		public double InnerRadius
		{
			set 
			{ 
				// Accepted only from 0 up to, but not including, the current outer radius.
				if (value < m_MeterOuterRadius && value >= 0)
				{
					m_MeterInnerRadius = value;
					InvalidateEx();
				}
			}

			get {return m_MeterInnerRadius;}
		}

		[Category("				Meter"),
		PropertyOrder(260),
		Description("The Starting Angle is the clockwise angle, in degrees, where 0 is straight up (-180..180)."),
		DefaultValue(-135.0),
		DisplayName("Starting Angle")]
		public double StartAngle
		{
			set 
			{
				// A new start angle must still leave a positive segment angle. With end 135, 21
				// segments and 2-degree gaps, a start of 100 gives (35 - 40) / 21 < 0, so it is
				// rejected and every field stays unchanged.
				if (value >= -180 && value <= 180)
				{
					double segAngleDeg = CalculateSegAngle(m_MeterNumSegs, value, m_MeterEndAngle, m_MeterSepAngle);
					if(segAngleDeg > 0)
					{
						m_MeterStartAngle = value;
						m_MeterSegAngle = segAngleDeg;
						InvalidateEx();
					}
				}
			}
			get {return m_MeterStartAngle;}
		}

		[Category("				Meter"),
		PropertyOrder(265),
		Description("The Starting Angle is the clockwise angle, in degrees, where 0 is straight up (-180..180)."),
		DefaultValue(135.0),
		DisplayName("Ending Angle")]
		public double EndAngle
		{
			set 
			{ 
				if (value >= -180 && value <= 180)
				{
					// Same positive-segment-angle test, run with the new end angle.
					double segAngleDeg = CalculateSegAngle(m_MeterNumSegs, m_MeterStartAngle, value, m_MeterSepAngle);
					if(segAngleDeg > 0)
					{
						m_MeterEndAngle = value;
						m_MeterSegAngle = segAngleDeg;
						InvalidateEx();
					}
				}
			}
			get {return m_MeterEndAngle;}
		}

		[Category("				Meter"),
		PropertyOrder(270),
		Description("The Separation Angle is the angle, in degrees, separating each segment (0..45)."),
		DefaultValue(2.0),
		DisplayName("Separation Angle")]
		public double SeperationAngle
		{
			set 
			{ 
				// Gaps must lie in (0, 45] and still leave a positive segment angle. With 21
				// segments over 270 degrees, only gaps below 13.5 degrees pass.
				if (value > 0 && value <= 45)
				{
					double segAngleDeg = CalculateSegAngle(m_MeterNumSegs, m_MeterStartAngle, m_MeterEndAngle, value);
					if(segAngleDeg > 0)
					{
						m_MeterSepAngle = value;
						m_MeterSegAngle = segAngleDeg;
						InvalidateEx();
					}
				}
			}
			get{return m_MeterSepAngle;}
		}

		/// <summary>
		/// Shares what is left of the span, after the count - 1 gaps, among the segments: (end -
		/// start - (count - 1) * sep) / count. The result is zero or negative when the gaps use up
		/// the span, and the property setters treat that as invalid.
		/// </summary>
		public double CalculateSegAngle(int count, double startAngle, double endAngle, double sepAngle)
		{
			double spanAngle = endAngle - startAngle;
			double totalSepAngle = (count - 1) * sepAngle;
			spanAngle -= totalSepAngle;
			double segAngle = spanAngle /= count;
			return segAngle;
		}


		[Category("				Meter"),
		PropertyOrder(290),
		Description("This is the number of segments in the display."),
		DefaultValue(21),
		DisplayName("Segment Count (1..360)")]
		public int SegmentCount
		{
			set 
			{
				// When the meter variable implements IHProEncoderDisplay, the count must equal
				// that variable's own count, and any other value returns with no change. Attached
				// relies on this to pin the count.
				StateVariable sv = GetPrimarySV(METR_IDX);
				
				if(sv != null && sv is IHProEncoderDisplay)
				{
					IHProEncoderDisplay led = (IHProEncoderDisplay)sv;
					if(value != led.NumSegments)
						return;
				}


				// Allows 1 to 360 segments, and only if they still fit between the angles together
				// with their gaps.
				if(value > 0 && value <= 360)
				{
					double segAngleDeg = CalculateSegAngle(value, m_MeterStartAngle, m_MeterEndAngle, m_MeterSepAngle);
					if(segAngleDeg > 0)
					{
						m_MeterNumSegs = value;
						m_MeterSegAngle = segAngleDeg;
						InvalidateEx();
					}
				}
			}
			get {return m_MeterNumSegs;}
		}

		[Category("				Meter"),
		PropertyOrder(300),
		Description("This is the color of 'off' Segments."),
		DefaultValue(typeof(Color), "Black"),
		DisplayName("Off Color")]
		public Color OffColor
		{
			set 
			{ 
				// Sets both fields so the new color shows at once. StateVariableAccessChanged
				// swaps the base color back to grey if the meter becomes unreadable.
				m_MeterOffColor = value;
				// if it was already unreadable, update to be the new off color
				m_MeterBaseOffColor = value;	
				InvalidateEx();
			}
			// Returns the painted off color, so while the meter variable is unreadable the
			// property reads as the grey rather than the chosen color.
			get {return m_MeterBaseOffColor;}
		}

		[Category("				Meter"),
		PropertyOrder(310),
		Description("This is the color of 'on' Segments."),
		DefaultValue(typeof(Color), "Lime"),
		DisplayName("On Color")]
		public Color OnColor
		{
			set 
			{
				m_MeterOnColor = value;
				InvalidateEx();
			}
			get {return m_MeterOnColor;}
		}

		[Category("				Meter"),
		PropertyOrder(340),
		Description("This is the border color for each Segment."),
		DefaultValue(typeof(Color), "Gray"),
		DisplayName("Segment Border Color")]
		public Color SegBorderColor
		{
			set 
			{
				m_MeterSegBorderColor = value;
				InvalidateEx();
			}
			get {return m_MeterSegBorderColor;}
		}

		#region Defaults
        /// The max value must be a value,not a statevar attribute. One or the other.
		[PropertyOrder(200)]
		[Category("						Parameters"),
		Description("The maximum value that a rotary control may be set to."),
		DisplayName("Rotary Maximum")]
        public string RotaryMaxValStr
        {
			get { return m_RotaryMaxValStr; }
			// Localizes the text first. With a rotary variable bound, the new maximum is kept only
			// if it parses above the current minimum; it is then normalized by ValidateUnitString,
			// marked as an override, and resolved into m_RotaryMaxVal and m_RotaryMaxPos by
			// StateVariableMinMaxChanged. A maximum at or below the minimum is dropped without
			// notice. With nothing bound, the text is stored as typed and resolved later.
			set 
			{ 
				try
				{
					if (NeedsLocalization)
					{
						value = LocalizeUnitString(value);
					}
					StateVariable sv = GetPrimarySV(RTRY_IDX);
					bool overrideMax = false;

					if (sv != null)
					{
						double v = sv.UnitStringToValueAttributed(value, GetSVUnits(sv));
						double min = sv.UnitStringToValueAttributed(m_RotaryMinValStr, GetSVUnits(sv));
						if (v > min)
							overrideMax = true;
					}
					else
					{
						m_RotaryMaxValStr = value;
						m_RotaryMaxOverride = true;
					}

					if(overrideMax)
					{
						m_RotaryMaxValStr = sv.ValidateUnitString(value, GetSVUnits(sv), Format);
						m_RotaryMaxOverride = true;
						StateVariableMinMaxChanged(eSvChangeType.DefaultMaxChanged);
						InvalidateEx();
					}
				}
				catch(Exception x)
				{
					// A parse failure is logged at run time and shown in a message box in the
					// designer; the previous limit stays either way.
					if (DesignMode == false)
					{
						TeltaNexLog.Log((ushort)0, logType.General, logCategory.SV_ERROR, logPriority.Low, DateTime.Now, "Parameter Rotary Max set error.", x.Message);
					}
					else
					{
						MessageBox.Show(x.Message, "Parameter Rotary Max set error.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
        }

        // The min value must be a value,not a statevar attribute. One or the other.
		[PropertyOrder(210)]
		[Category("						Parameters"),
		Description("The minimum value that a rotary control may be set to."),
		DisplayName("Rotary Minimum")]
		public string RotaryMinValStr
        {
			get { return m_RotaryMinValStr; }
			// Mirrors RotaryMaxValStr: a bound minimum is accepted only when the current maximum
			// parses above it. With a maximum of 10, a minimum of 5 is accepted and 12 is dropped.
			set 
			{ 
				try
				{
					if (NeedsLocalization)
					{
						value = LocalizeUnitString(value);
					}
					bool OverrideMin = false;
					StateVariable sv = GetPrimarySV(RTRY_IDX);

					if (sv != null)
					{
						double v = sv.UnitStringToValueAttributed(value, GetSVUnits(sv));
						double max = sv.UnitStringToValueAttributed(m_RotaryMaxValStr, GetSVUnits(sv));
						if (max > v)
							OverrideMin = true;
					}
					else
					{
						m_RotaryMinValStr = value;
						m_RotaryMinOverride = true;
					}

					if(OverrideMin)
					{
						m_RotaryMinValStr = sv.ValidateUnitString(value, GetSVUnits(sv), Format);
						m_RotaryMinOverride = true;
						StateVariableMinMaxChanged(eSvChangeType.DefaultMinChanged);
						InvalidateEx();
					}
				}
				catch(Exception x)
				{
					if (DesignMode == false)
					{
						TeltaNexLog.Log((ushort)0, logType.General, logCategory.SV_ERROR, logPriority.Low, DateTime.Now, "Parameter Rotary Min set error.", x.Message);
					}
					else
					{
						MessageBox.Show(x.Message, "Parameter Rotary Min set error.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}

		// The max value must be a value,not a statevar attribute. One or the other.
		[PropertyOrder(220)]
		[Category("						Parameters"),
		Description("The maximum value that a rotary control may be set to."),
		DisplayName("Meter Maximum")]
        public string MeterMaxValStr
        {
            get { return m_MeterMaxValStr; }
			// Same rules as the rotary limits, applied to the primary meter variable and the
			// meter's own minimum.
			set 
			{ 
				try
				{
					if (NeedsLocalization)
					{
						value = LocalizeUnitString(value);
					}
					bool OverrideMax = false;
					StateVariable sv = GetPrimarySV(METR_IDX);
					
					if (sv != null)
					{
						double v = sv.UnitStringToValueAttributed(value, GetSVUnits(sv));
						double min = sv.UnitStringToValueAttributed(m_MeterMinValStr, GetSVUnits(sv));
						if (v > min)
							OverrideMax = true;
					}
					else
					{
						m_MeterMaxValStr = value;
						m_MeterMaxOverride = true;
					}

					if(OverrideMax)
					{
						m_MeterMaxValStr = sv.ValidateUnitString(value, GetSVUnits(sv), Format);
						m_MeterMaxOverride = true;
						StateVariableMinMaxChanged(eSvChangeType.DefaultMaxChanged);
						InvalidateEx();
					}
				}
				catch(Exception x)
				{
					if (DesignMode == false)
					{
						TeltaNexLog.Log((ushort)0, logType.General, logCategory.SV_ERROR, logPriority.Low, DateTime.Now, "Parameter Meter Max set error.", x.Message);
					}
					else
					{
						MessageBox.Show(x.Message, "Parameter Meter Max set error.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
        }

        // The min value must be a value,not a statevar attribute. One or the other.
		[PropertyOrder(230)]
		[Category("						Parameters"),
		Description("The minimum value that a rotary control may be set to."),
		DisplayName("Meter Minimum")]
		public string MeterMinValStr
        {
            get { return m_MeterMinValStr; }
			// Same as MeterMaxValStr, but requires the current meter maximum to be greater than
			// the new value.
			set 
			{ 
				try
				{
					if (NeedsLocalization)
					{
						value = LocalizeUnitString(value);
					}
					bool OverrideMin = false;
					StateVariable sv = GetPrimarySV(METR_IDX);

					if (sv != null)
					{
						double v = sv.UnitStringToValueAttributed(value, GetSVUnits(sv));
						double max = sv.UnitStringToValueAttributed(m_MeterMaxValStr, GetSVUnits(sv));
						if (max > v)
							OverrideMin = true;
					}
					else
					{
						m_MeterMinValStr = value;
						m_MeterMinOverride = true;
					}

					if(OverrideMin)
					{
						m_MeterMinValStr = sv.ValidateUnitString(value, GetSVUnits(sv), Format);
						m_MeterMinOverride = true;
						StateVariableMinMaxChanged(eSvChangeType.DefaultMinChanged);
						InvalidateEx();
					}
				}
				catch(Exception x)
				{
					if (DesignMode == false)
					{
						TeltaNexLog.Log((ushort)0, logType.General, logCategory.SV_ERROR, logPriority.Low, DateTime.Now, "Parameter Meter Min set error.", x.Message);
					}
					else
					{
						MessageBox.Show(x.Message, "Parameter Meter Min set error.", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
		}
		#endregion

		#endregion

		#endregion

		#region Appearance

		[Category("					Appearance"),
		PropertyOrder(200),
		Description("The background color for the Rotary Encoder."),
		DefaultValue(typeof(Color), "Transparent"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DisplayName("Background Color")]
		public override Color BackColor
		{
			// These overrides only attach designer attributes; the values pass straight to the
			// base control.
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
			}
		}

		[Category("					Appearance"),
		PropertyOrder(200),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Description("The foreground color for the control."),
		DisplayName("Foreground Color")]
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}

		[PropertyOrder(210),
		Category("					Appearance"),
		Description("The font used for the Mode String."),
		DefaultValue(typeof(Font), "Microsoft Sans Serif"),
		TypeConverter(typeof(TeltaNexFontContverter)),
		Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor)),
		DisplayName("Font")]
		public override Font Font
		{
			get { return base.Font; }
			set
			{
				base.Font = value;
				// Repaints because the mode string is measured and drawn with this font.
				InvalidateEx();
			}
		}

		[Category("					Appearance")]
		[PropertyOrder(220)]
		[DefaultValue(null)]
		[Description("User settable description of the mode.")]
        [DisplayName("Mode String")]
		public string ModeString
		{
			set { m_modeString = value; InvalidateEx();}
			get { return m_modeString;}
		}

		[Category("					Appearance"),
		PropertyOrder(230),
		DefaultValue(true),
		Description("Whether or not to draw with anti-aliasing."),
		DisplayName("Anti-Aliasing")]
        public bool AntiAliasing
        {
            get { return m_antiAliasing; }
            set { m_antiAliasing = value; InvalidateEx(); }
        }
		#endregion

		#region Parameters
		#region Addresses editor
		[Editor("TELTANEX.VALRIBEX.Controls.RotaryEncoderEditor", typeof(System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(100)]
		[TypeConverter(typeof(ThisRotaryEncoderConverter))]
		[Category("						Parameters"),
		Description("The addresses for the parameters attached to the rotary encoder."),
		DisplayName("Addresses"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		TeltaNexRefreshPropertyGridOnChanged]
		public TeltaNexRotaryEncoder ThisRotaryEncoder
		{
			// Returns the control itself so the addresses editor and converter named in the
			// attributes work on the whole encoder; assigning does nothing.
			get { return this; }
			set { }
		}
		#endregion

		#region MixedState parameter editor

		[PropertyOrder(100)]
		[Category("						Parameters"),
		Description("The addresses for the parameters attached to the rotary encoder."),
		DisplayName("Addresses"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RotEncParams[] ThisRotEncPrams
		{
			get
			{
				// Presents the item list as rotary/meter pairs, assuming the layout Attach
				// produces: rotary at each even index and its meter at the next odd index. An odd
				// count drops the last item, so 5 items give 2 pairs. A null or empty list gives
				// null.
				if(_StateVariableItems == null || _StateVariableItems.Count == 0)
					return null;
				int count = (_StateVariableItems.Count) / 2;
				RotEncParams[] r = new RotEncParams[count];
				for (int i = 0; i < count; i++)
				{
					r[i] = new RotEncParams();
					r[i].iAddr		= _StateVariableItems[i*2].iAddr;
					r[i].Rotary_Param   = _StateVariableItems[i*2].svID;
					r[i].Meter_Param  = _StateVariableItems[i*2+1].svID;
				}
				return r;
			}
			set 
			{
				if(value != null && value.Length > 0)
				{
					// Rebuilds the interleaved layout with nub 1 for the rotary and nub 2 for the
					// meter. It assigns through StateVariableItems so that user limit overrides
					// are reapplied. Null or empty arrays are ignored.
					StateVariableItem[] svs = new StateVariableItem[value.Length * 2];
					for (int i = 0; i < value.Length; i++)
					{
						svs[i*2] = new StateVariableItem(value[i].iAddr, value[i].Rotary_Param, 1);
						svs[i*2+1] = new StateVariableItem(value[i].iAddr, value[i].Meter_Param, 2);
					}
					StateVariableItems = svs;
				}
			}
		}

		#endregion

		#endregion
		#endregion
		#region StateVariable Overrides

		#region Properties

		[DefaultValue(typeof(Size), "75,75"),
		TeltaNexCopyPasteProperty(false)]
		public override Size ControlSize
		{
			// Defaults to 75x75 and is excluded from copy-paste.
			set { base.ControlSize = value; }
			get { return base.ControlSize; }
		}

		[Browsable(false)]
		protected override float StateCacheUnused { get { return m_stateCacheUnused; } }

		/// <summary>
		/// Reports, separately for nub 1 and nub 2, whether the bound items disagree. The first
		/// cached value other than the sentinel becomes the reference, and any later item that
		/// differs from it sets the flag. For example, caches 0.5, 0.5, 0.7 on nub 1 flag the
		/// rotary. An item still at the sentinel after a reference exists also counts as different,
		/// but sentinels met before any reference are skipped.
		/// </summary>
		private void MixedStateHelp(out bool rotatyMixedState, out bool meterMixedState)
		{
			rotatyMixedState = false;
			meterMixedState = false;
			if (_StateVariableItems == null || _StateVariableItems.Count == 0)
				return;

			// Both references start at the sentinel, which the first branch tests to mean that no
			// reference has been found yet.
			float rot_cache = -1f;
			float meter_cache = -1f;
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi == null) continue;
				switch (svi.NubID)
				{
					case 1:
						if (svi.stateCache != m_stateCacheUnused && rot_cache == m_stateCacheUnused)
							rot_cache = svi.stateCache;
						else if (svi.stateCache != rot_cache)
							rotatyMixedState = true;
						break;
					case 2:
						if (svi.stateCache != m_stateCacheUnused && meter_cache == m_stateCacheUnused)
							meter_cache = svi.stateCache;
						else if (svi.stateCache != meter_cache)
							meterMixedState = true;
						break;
				}
			}
		}

		[Browsable(false)]
		public override bool MixedState
		{
			get
			{
				bool rotatyMixedState;
				bool meterMixedState;
				MixedStateHelp(out rotatyMixedState, out meterMixedState);
				// Disagreement in either part puts the whole control in mixed state, which
				// DrawFast marks with an icon.
				return rotatyMixedState || meterMixedState;
			}
		}

		[PropertyOrder(100)]
		[Category("						Parameters"),
		DisplayName("State Variable Items")]
		public override StateVariableItem[] StateVariableItems
		{
			get
			{
				return base.StateVariableItems;
			}
			set
			{
				// Saves each limit's override flag and string before the base setter re-binds the
				// items, then replays them through the public setters. That way they are validated
				// and resolved against the new variables. Limits without an override are left to
				// the re-binding and to StateVariableMinMaxChanged.
				bool overrideRotMax = m_RotaryMaxOverride;
				bool overrideRotMin = m_RotaryMinOverride;
				bool overrideMeterMax = m_MeterMaxOverride;
				bool overrideMeterMin = m_MeterMinOverride;
				string rotaryMaxStr = m_RotaryMaxValStr;
				string rotaryMinStr = m_RotaryMinValStr;
				string meterMaxStr = m_MeterMaxValStr;
				string meterMinStr = m_MeterMinValStr;
				base.StateVariableItems = value;
				if (overrideRotMax)
					RotaryMaxValStr = rotaryMaxStr;
				if (overrideRotMin)
					RotaryMinValStr = rotaryMinStr;
				if (overrideMeterMax)
					MeterMaxValStr = meterMaxStr;
				if (overrideMeterMin)
					MeterMinValStr = meterMinStr;
			}
		}

		#endregion

		public override void Attach(List<StateVariableItem> svs)
		{
			// Makes every address end up as a rotary item followed by a meter item, the layout
			// ThisRotEncPrams reads. A list with both nubs passes through unchanged. A rotary-only
			// list gets a meter copy after each item, and a meter-only list gets a rotary copy
			// before each item. With neither nub, each item is retagged as rotary in place and
			// followed by a meter copy, so [A] becomes [A as rotary, copy of A as meter].
			bool hasRotary = false, hasMeter = false;
			foreach (StateVariableItem svi in svs)
			{
				if (svi.NubID == RTRY_IDX) hasRotary = true;
				else if (svi.NubID == METR_IDX) hasMeter = true;
			}

			if (hasRotary && hasMeter)
				base.Attach(svs);
			else if (hasRotary)
			{
				List<StateVariableItem> newSVS = new List<StateVariableItem>();
				foreach (StateVariableItem svi in svs)
				{
					newSVS.Add(svi);
					StateVariableItem nsvi = new StateVariableItem(svi);
					nsvi.NubID = METR_IDX;
					newSVS.Add(nsvi);
				}
				base.Attach(newSVS);
			}
			else if (hasMeter)
			{
				List<StateVariableItem> newSVS = new List<StateVariableItem>();
				foreach (StateVariableItem svi in svs)
				{
					StateVariableItem nsvi = new StateVariableItem(svi);
					nsvi.NubID = RTRY_IDX;
					newSVS.Add(nsvi);
					newSVS.Add(svi);
				}
				base.Attach(newSVS);
			}
			else
			{
				List<StateVariableItem> newSVS = new List<StateVariableItem>();
				foreach (StateVariableItem svi in svs)
				{
					svi.NubID = RTRY_IDX;
					newSVS.Add(svi);
					StateVariableItem nsvi = new StateVariableItem(svi);
					nsvi.NubID = METR_IDX;
					newSVS.Add(nsvi);
				}
				base.Attach(newSVS);
			}
		}

        public override void Attached()
        {
            // Resolves both limits from the newly bound variables.
            StateVariableMinMaxChanged(eSvChangeType.DefaultMinChanged);
            StateVariableMinMaxChanged(eSvChangeType.DefaultMaxChanged);
			// Resetting every cache to the sentinel makes StateVariableValueChanged accept each
			// item's next value, because it skips values equal to the cache.
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				svi.stateCache = StateCacheUnused;
			}
			base.Attached();
			//this is a special case, we want to force the segment count to match the count that the meter has.
			StateVariable sv = GetPrimarySV(METR_IDX);
			if (sv != null)
			{
				if (sv is IHProEncoderDisplay)
				{
					IHProEncoderDisplay led = (IHProEncoderDisplay)sv;
					// The SegmentCount setter accepts this value because it equals the variable's
					// own count.
					if (m_MeterNumSegs != led.NumSegments)
						SegmentCount = led.NumSegments;
				}
			}

		}

		public override void Detach()
		{
			base.Detach();

			// Make sure State Variable DSU does not persist, so that reattach works correctly
			m_RotaryMaxValStr = null;
			m_RotaryMinValStr = null;
			m_RotaryMaxOverride = false;
			m_RotaryMinOverride = false;

			m_MeterMaxValStr = null;
			m_MeterMinValStr = null;
			m_MeterMaxOverride = false;
			m_MeterMinOverride = false;
		}

		// State Var access only applies to the ring nubs, rotary and meter
        public override void StateVariableAccessChanged()
        {
			// Starts every flag at true and ANDs in each bound item's access, so a single
			// unreadable or unwritable item is enough to clear a flag.
			IsWriteable = true;
			IsReadable = true;
			
			m_RotaryIsReadable = true;
			m_RotaryIsWritable = true;
			m_MeterIsReadable = true;
			StateVariable sv;
			foreach (StateVariableItem item in _StateVariableItems)
			{
				if (item.SV != null)
				{
					sv = item.SV;
					// Inside a custom control panel the developer access flags apply. Rotary
					// writability needs both developer read and write access, and rotary
					// readability is not reduced in the designer. Meter items are skipped entirely
					// in the designer; the continue moves on to the next item.
					if (InCustomControlPanel)
						switch (item.nubIdx)
						{
							case RTRY_IDX:
								if(!DesignMode)
								{
									IsReadable = IsReadable && sv.DeveloperIsReadable;
									m_RotaryIsReadable = m_RotaryIsReadable && sv.DeveloperIsReadable;
								}
								IsWriteable = IsWriteable && (sv.DeveloperIsReadable && sv.DeveloperIsWritable);
								m_RotaryIsWritable = m_RotaryIsWritable && sv.DeveloperIsReadable && sv.DeveloperIsWritable;
								break;
							case METR_IDX:
								if(DesignMode)
									continue;
								IsReadable = IsReadable && sv.DeveloperIsReadable;
								m_MeterIsReadable = m_MeterIsReadable && sv.DeveloperIsReadable;
								break;
						}
					else
						switch (item.nubIdx)
						{
							// Outside a custom control panel each variable's own flags are used
							// directly, and meter items affect only readability.
							case RTRY_IDX:
								IsReadable = IsReadable && sv.IsReadable;
								IsWriteable = IsWriteable && sv.IsWriteable;
								m_RotaryIsReadable = m_RotaryIsReadable && sv.IsReadable;
								m_RotaryIsWritable = m_RotaryIsWritable && sv.IsWriteable;
								break;
							case METR_IDX:
								IsReadable = IsReadable && sv.IsReadable;
								m_MeterIsReadable = m_MeterIsReadable && sv.IsReadable;
								break;
						}
				}
			}

			// Greyed whenever any bound part is unreadable or any rotary variable is unwritable.
			Greyed = !IsReadable || !IsWriteable;

			// we need to update the off colors with the new readability
			if(m_MeterIsReadable)
				m_MeterBaseOffColor = m_MeterOffColor;
			else
				m_MeterBaseOffColor = Color.FromArgb(120, 120, 120);
        }

        public override void StateVariableMinMaxChanged(eSvChangeType type)
        {
            // For each part with a primary variable, updates only the limit named by type. A
            // stored string is parsed into a value and a position, then rewritten in canonical
            // format. When the string is empty, or when the control sits in a custom control panel
            // without an override, the limit falls back to the variable's end: unit position 1.0
            // for the maximum and 0.0 for the minimum.
            base.StateVariableMinMaxChanged(type);
			StateVariable sv;
			
			// Rotary Part
			sv = GetPrimarySV(RTRY_IDX);
			
			if (sv != null)
			{
				// update the maxes?
				if (type == eSvChangeType.DefaultMaxChanged)
				{
					// For example, inside a custom control panel a saved maximum whose override
					// flag is false is replaced by the top of the variable's range.
					if (!string.IsNullOrEmpty(m_RotaryMaxValStr) && (!InCustomControlPanel || m_RotaryMaxOverride))
					{
						m_RotaryMaxVal = sv.UnitStringToValueAttributed(m_RotaryMaxValStr, GetSVUnits(sv));						
						m_RotaryMaxPos = sv.UnitValToPos(m_RotaryMaxVal);
						m_RotaryMaxValStr = sv.ValueToUnitStringAttributed(m_RotaryMaxVal, GetSVUnits(sv),
																								Format, DisplayUnits);
					}
					else
					{
						m_RotaryMaxVal = sv.UnitPosToVal(1.0);
						m_RotaryMaxPos = sv.UnitValToPos(m_RotaryMaxVal);
						m_RotaryMaxValStr = sv.ValueToUnitStringAttributed(m_RotaryMaxVal, GetSVUnits(sv),
																								Format, DisplayUnits);
					}
				}

				// update the mins?

				if (type == eSvChangeType.DefaultMinChanged)
				{
					if (!string.IsNullOrEmpty(m_RotaryMinValStr) && (!InCustomControlPanel || m_RotaryMinOverride))
					{
						m_RotaryMinVal = sv.UnitStringToValueAttributed(m_RotaryMinValStr, GetSVUnits(sv));
						m_RotaryMinPos = sv.UnitValToPos(m_RotaryMinVal);
						m_RotaryMinValStr = sv.ValueToUnitStringAttributed(m_RotaryMinVal, GetSVUnits(sv),
																								Format, DisplayUnits);
					}
					else
					{
						m_RotaryMinVal = sv.UnitPosToVal(0.0);
						m_RotaryMinPos = sv.UnitValToPos(m_RotaryMinVal);
						m_RotaryMinValStr = sv.ValueToUnitStringAttributed(m_RotaryMinVal, GetSVUnits(sv),
																								Format, DisplayUnits);
					}
				}
			}

			// Meter Part
			sv = GetPrimarySV(METR_IDX);
			
			if (sv != null)
			{
				// update the maxes?
				if (type == eSvChangeType.DefaultMaxChanged)
				{
					if (!string.IsNullOrEmpty(m_MeterMaxValStr) && (!InCustomControlPanel || m_MeterMaxOverride))
					{
						m_MeterMaxVal = sv.UnitStringToValueAttributed(m_MeterMaxValStr, GetSVUnits(sv));						
						m_MeterMaxPos = sv.UnitValToPos(m_MeterMaxVal);
						m_MeterMaxValStr = sv.ValueToUnitStringAttributed(m_MeterMaxVal, GetSVUnits(sv),
																								Format, DisplayUnits);
					}
					else
					{
						m_MeterMaxVal = sv.UnitPosToVal(1.0);
						m_MeterMaxPos = sv.UnitValToPos(m_MeterMaxVal);
						m_MeterMaxValStr = sv.ValueToUnitStringAttributed(m_MeterMaxVal, GetSVUnits(sv),
																								Format, DisplayUnits);
					}
				}

				// update the mins?

				if (type == eSvChangeType.DefaultMinChanged)
				{
					if (!string.IsNullOrEmpty(m_MeterMinValStr) && (!InCustomControlPanel || m_MeterMinOverride))
					{
						m_MeterMinVal = sv.UnitStringToValueAttributed(m_MeterMinValStr, GetSVUnits(sv));
						m_MeterMinPos = sv.UnitValToPos(m_MeterMinVal);
						m_MeterMinValStr = sv.ValueToUnitStringAttributed(m_MeterMinVal, GetSVUnits(sv),
																								Format, DisplayUnits);
					}
					else
					{
						m_MeterMinVal = sv.UnitPosToVal(0.0);
						m_MeterMinPos = sv.UnitValToPos(m_MeterMinVal);
						m_MeterMinValStr = sv.ValueToUnitStringAttributed(m_MeterMinVal, GetSVUnits(sv),
																								Format, DisplayUnits);
					}
				}
			}
		}

        public override void StateVariableValueChanged(Storage.Object obj, ushort svid)
        {
			// find the display and rotary params
			StateVariableItem rotaryItem = null, displayItem = null;
			// First pass: the first non-null item of each nub is the primary item, whose value
			// drives the drawn knob and meter. Other items only feed the mixed-state check through
			// their caches.
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi == null) continue;
				switch (svi.NubID)
				{
					case RTRY_IDX:
						if (rotaryItem != null) continue;
						rotaryItem = svi;
						break;
					case METR_IDX:
						if (displayItem == null) displayItem = svi;
						break;
				}
			}

			foreach (StateVariableItem svi in _StateVariableItems)
			{
				// Second pass: every item bound to the changed object and variable updates its
				// cache. A value equal to the cache is skipped without a repaint.
				if (svi.OBJ == obj && svi.svID == svid && svi.SV != null)
				{
					switch (svi.nubIdx)
					{
						case RTRY_IDX:
							float rotaryVal = (float)svi.SV.UnitPosition;
							if (svi.stateCache == rotaryVal)
								continue;
							svi.stateCache = rotaryVal;
							InvalidateEx();
							if (svi != rotaryItem) continue;	// perform local update only on primary attach
							m_RotaryPosition = rotaryVal;
							double range = m_RotaryMaxPos - m_RotaryMinPos;
							// Example: minimum position 0.2, maximum 0.8, new position 0.5 and
							// multiplier 1 give (0.5 - 0.2) / 0.6 = 0.5, half a turn of the ring.
							// A multiplier of 2 halves that to a quarter turn.
							m_RotaryDispPosition = (rotaryVal - m_RotaryMinPos) / range / m_RotaryMultiplier;
							break;
						case METR_IDX:
							float meterVal = (float)svi.SV.UnitPosition;
							if (svi.stateCache != meterVal)
							{
								svi.stateCache = meterVal;
								InvalidateEx();
								if (svi == displayItem)	// perform local update only on primary attach
									m_MeterPosition = meterVal;
							}
							break;
					}
				}
			}

			base.StateVariableValueChanged(obj, svid);
		}

        protected override void ValueUnitChanged()
        {
            // After a units change the four limit strings are re-expressed in the new units, so
            // later parses in StateVariableMinMaxChanged read them in those units.
            base.ValueUnitChanged();
            StateVariable sv;

			sv = GetPrimarySV(RTRY_IDX);
			
			if (sv != null)
			{
				eSvUnits svUnits = GetSVUnits(sv);
				m_RotaryMaxValStr = sv.ConvertUnitStringTo(m_RotaryMaxValStr, svUnits, Format);
				m_RotaryMinValStr = sv.ConvertUnitStringTo(m_RotaryMinValStr, svUnits, Format);
			}
			sv = GetPrimarySV(METR_IDX);
				
			if (sv != null)
			{
				eSvUnits svUnits = GetSVUnits(sv);
				m_MeterMaxValStr = sv.ConvertUnitStringTo(m_MeterMaxValStr, svUnits, Format);
				m_MeterMinValStr = sv.ConvertUnitStringTo(m_MeterMinValStr, svUnits, Format);
			}
		}
		#endregion
		#region Drawing Stuff

		public override void Draw(Graphics gr)
		{
			UndoExTransparentStyle();

			// create bitmap
			Bitmap bm = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			// get graphics pointer
			Graphics dc = Graphics.FromImage(bm);
            
			// Everything is composed on an off-screen premultiplied-ARGB bitmap and copied to the
			// target in one call. The background is drawn first, then the circle, meter, knob and
			// text, then the highlight on top.
			DrawBackground(bm, dc);
			DrawFast(dc);
			DrawHighlightImage(dc, bm, ClientRectangle);

			gr.DrawImageUnscaled(bm, ClientRectangle);
			// The Graphics and bitmap are disposed only after the copy, since the copy reads from
			// the bitmap.
			dc.Dispose();
			bm.Dispose();

		}

		public void DrawFast(Graphics dc)
        {
			if (!DesignMode) DrawFastBackground(dc);

			// Force update of max ring position in design mode
			if (DesignMode) m_MeterPosition = m_MeterMaxPos;

			// Draw the background circle 

			#region Set Non Changing Values
			// temp: set anti aliasing
			SmoothingMode oldSmooth = dc.SmoothingMode;
			if (AntiAliasing == true)
			{
				dc.SmoothingMode = SmoothingMode.AntiAlias;
			}


            // All geometry is centered and scaled by the smaller side, so a non-square control
            // still draws a centered circle.
            int min = Math.Min(Width, Height);
			int x = Width / 2;
			int y = Height / 2;
			PointF cc = new PointF(x, y);

			float c_inner;
			float c_width;

            c_inner = (float)(min * m_BackingCircleRadius);
            c_width = (float)c_inner;

			// Centers a square of side c_width on the control center; the circle is inscribed in
			// it.
			float cx = (float)(x - c_width / 2);
			float cy = (float)(y - c_width / 2);
			RectangleF rectangle2 = new RectangleF(cx, cy, c_width, c_width);
			#endregion

			if (m_BackingCircleColor != Color.Transparent)
			{

				SolidBrush bBrush = new SolidBrush(m_BackingCircleColor);
				dc.FillEllipse(bBrush, rectangle2);
			}


            if (m_BackingCircleBorderColor != Color.Transparent)
            {
                Pen borderPen = new Pen(m_BackingCircleBorderColor);
                borderPen.Width = m_BackingCircleBorderWidth;
                dc.DrawEllipse(borderPen, rectangle2);
            }

			if(m_MeterIsReadable)
			{
				// Maps the meter position into 0..1 between its limits, so limits 0.2 and 0.8 with
				// a position of 0.5 light half the ring. Equal limits divide by zero here; when
				// the result is NaN, DrawMeter treats it as 0.
				double range = m_MeterMaxPos - m_MeterMinPos;
				double disp = (m_MeterPosition - m_MeterMinPos) / range;
				DrawMeter(dc, disp);
			}

			// The knob is hidden while the rotary variable can't be read.
			if(m_RotaryIsReadable)
			{
				// The knob square is min * KnobRadius wide, so 0.5 on a 75-pixel control gives
				// 37.5 pixels.
				float d_width = (float)(min * m_KnobRadius);
				SizeF rectSize = new SizeF(d_width, d_width);

				float nx = (float)(cc.X - rectSize.Width / 2);
				float ny = (float)(cc.Y - rectSize.Height / 2);
				RectangleF rectangle = new RectangleF(nx, ny, rectSize.Width, rectSize.Height);

                // draw the actual image
                DrawImageUsingDrawState(dc, m_KnobBaseInfo.Image, rectangle, 0.15f);

                // Rotates about the control center by translating there, rotating and translating
                // back. The saved state is restored afterwards so the text and icons drawn later
                // stay upright. On screen, positive GDI+ angles turn clockwise.
                GraphicsState gState = dc.Save();
				dc.TranslateTransform(cc.X, cc.Y);			// rotate about the origin
				double angle = 360 * m_RotaryDispPosition;
				dc.RotateTransform((float)angle);
				dc.TranslateTransform(-cc.X, -cc.Y);		// back to original place;

                //draw the rotating image
				dc.InterpolationMode = InterpolationMode.HighQualityBicubic;
                DrawImageUsingDrawState(dc, m_KnobRingInfo.Image, rectangle, 0.15f);
				dc.Restore(gState);
			}

			#region Placed Mode Text on Screen
			if (!string.IsNullOrEmpty(m_modeString))
			{
				SizeF size = TELTANEX.VALRIBEX.Controls.TeltaNexControl.MeasureString(dc, m_modeString, Font);
				// Centered horizontally, with the text's top 1.5 text heights above the bottom
				// edge.
				float textX = (Width - size.Width) / 2;
				float textY = Height - size.Height*1.5F;
				SolidBrush fore = new SolidBrush(ForeColor);
				dc.DrawString(m_modeString, Font, fore, textX, textY);
			}
			#endregion

			// Draws the attach-state icon in the top right corner unless alerts are overridden.
			// The red icon is positioned using the normal icon's width.
			if(!OverrideAlert )
			{
                if (_controlAttachMode == ControlAttachMode.Attached)
				{
					dc.DrawImage(AlertIcon, Width - AlertIcon.Width - 2, 2);
				}
                else if (_controlAttachMode == ControlAttachMode.Detached)
				{
					dc.DrawImage(AlertIconRed, Width - AlertIcon.Width - 2, 2);
				}
			}
			// The mixed-state icon goes in the top left corner.
			if(MixedState == true)
				dc.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);

			if(SeeFocus && Focused)
				ControlPaint.DrawFocusRectangle(dc, ClientRectangle);
			// Restores the smoothing mode that the Graphics had on entry.
			dc.SmoothingMode = oldSmooth;
		}

		public void DrawMeter(Graphics gr, double relPosition)
		{
			// NaN from an empty limit range is shown as an empty meter.
			if (Double.IsNaN(relPosition))
				relPosition = 0;

			if (m_MeterSegColors == null || m_MeterSegColors.Length != m_MeterNumSegs)
				m_MeterSegColors = new Color[m_MeterNumSegs];

			// try to update SV if has interface
			StateVariable sv = GetPrimarySV(METR_IDX);
			// A meter variable that implements IHProEncoderDisplay supplies its own per-segment
			// fractions; otherwise the encoder mode decides the colors from relPosition.
			if(sv != null && sv is IHProEncoderDisplay)
			{
				IHProEncoderDisplay psv = (IHProEncoderDisplay)sv;
				IHProEncoderDisplay_CalculateSegColors(psv);
			}
			else
			{
				CalculateSegColors(relPosition);
			}


			int min = Math.Min(Width, Height);
			Point cc = new Point(Width / 2, Height / 2);


			SolidBrush offSegBrush = new SolidBrush(Color.Black);
			Pen     segOutline = new Pen(offSegBrush, 1);

			SolidBrush whitebgBrush = new SolidBrush(AdjustColor(m_MeterBaseOffColor, greyMatrix));

			// color of segments
			PointF[] polygon = new PointF[4];
			// The border brush and pen are rebuilt from the border color, passed through
			// AdjustColor, only when there is a border to draw.
			if( m_MeterSegBorderColor != Color.Transparent)
			{
				offSegBrush = new SolidBrush(AdjustColor(m_MeterSegBorderColor, greyMatrix));
				segOutline = new Pen(offSegBrush, 1);
			}

			// Adding 90 and subtracting the cosine and sine offsets from the center turns "degrees
			// clockwise from up" into screen points: 0 lands directly above the center and 90
			// directly to its right.
			double currAngle = m_MeterStartAngle + 90;
			double multi = Math.PI / 180;	// amount to convert degrees to radians

			// draw all segements pointing to left
			for (int i = 0; i < m_MeterNumSegs; i++)
			{
				double radiusOuter = (min / 2.0) * m_MeterOuterRadius;
				double radiusInner = (min / 2.0) * m_MeterInnerRadius;
				// The two inner corners sit on the inner radius at the segment's start and end
				// angles.
				polygon[0].X = (float)(cc.X - (radiusInner * Math.Cos(currAngle * multi)));
				polygon[0].Y = (float)(cc.Y - (radiusInner * Math.Sin(currAngle * multi)));

				double nextAngle = currAngle + m_MeterSegAngle;
				polygon[1].X = (float)(cc.X - (radiusInner * Math.Cos(nextAngle * multi)));
				polygon[1].Y = (float)(cc.Y - (radiusInner * Math.Sin(nextAngle * multi)));

				double dx = polygon[0].X - polygon[1].X; 
				double dy = polygon[0].Y - polygon[1].Y;
				double length = Math.Sqrt((dx*dx + dy*dy));
				// Each segment is drawn as a rectangle pointing outward. The outer corners sit at
				// the segment's mid-angle plus and minus asin(half chord / outer radius), which
				// makes the outer edge exactly as long as the inner chord. The asin argument stays
				// within 1 while the inner radius is below the outer one, because the chord is at
				// most twice the inner radius.
				double sin = (length / 2) / radiusOuter;
				double arcSin = Math.Asin(sin);
				double arcSinAsDegrees = arcSin / multi;
				double rearNormalAngle = m_MeterSegAngle / 2;
				polygon[2].X = (float)(cc.X - (radiusOuter * Math.Cos((currAngle + rearNormalAngle + arcSinAsDegrees) * multi)));
				polygon[2].Y = (float)(cc.Y - (radiusOuter * Math.Sin((currAngle + rearNormalAngle + arcSinAsDegrees) * multi)));
				polygon[3].X = (float)(cc.X - (radiusOuter * Math.Cos((currAngle + rearNormalAngle - arcSinAsDegrees) * multi)));
				polygon[3].Y = (float)(cc.Y - (radiusOuter * Math.Sin((currAngle + rearNormalAngle - arcSinAsDegrees) * multi)));

				SolidBrush onSegBrush = new SolidBrush(m_MeterSegColors[i]);
                gr.FillPolygon(onSegBrush, polygon);

				if( m_MeterSegBorderColor != Color.Transparent)
				{
					gr.DrawPolygon(segOutline, polygon);
				}

				// Moves on to the next segment's start: one segment width plus one gap.
				currAngle += (m_MeterSegAngle + m_MeterSepAngle); 
			}
		}

        #region Meter Colorization

        // this will break if the encoder display doesn't have enough segments

        protected void IHProEncoderDisplay_CalculateSegColors(IHProEncoderDisplay psv)
        {
			// Fractions come from the variable, with 0 fully off and 1 fully on. Each channel is
			// blended linearly and clamped to 0..255, so 0.5 between Lime and Black gives (0, 127,
			// 0).
			float[] fraction = new float[m_MeterNumSegs];

            psv.CalculateSegColors(ref fraction);

			for(int i = 0; i < m_MeterNumSegs; i++)
			{
				float on = fraction[i];
				float off = 1 - on;
				
				// Calculate the colors
				// calculate the colors for each seg 
				int R = (int)(m_MeterOnColor.R * on + m_MeterOffColor.R*off);
				if (R > 255)
					R = 255;
				else if (R < 0)
					R = 0;
				
				int G = (int)(m_MeterOnColor.G * on + m_MeterOffColor.G*off);
				if (G > 255)
					G = 255;
				else if (G < 0)
					G = 0;

				int B = (int)(m_MeterOnColor.B * on + m_MeterOffColor.B*off);
				if (B > 255)
					B = 255;
				else if (B < 0)
					B = 0;

				m_MeterSegColors[i] = Color.FromArgb(R, G, B);
			}
        }

        protected void CalculateSegColors(double relPosition)
        {
            switch (m_encoderMode)
            {
                case EncoderMode.SINGLE_DOT:
                    CalculateSegColors_SingleDot(relPosition);
                    break;
                case EncoderMode.CLOCKWISE:
                    CalculateSegColors_Clockwise(relPosition);
                    break;
                case EncoderMode.COUNTER_CLOCKWISE: // same as Clockwise, but backwards
                    CalculateSegColors_Clockwise(relPosition);
                    // Counter-clockwise lights from the end angle back. The clockwise result is
                    // reversed in place by swapping index i with n - 1 - i over the first half;
                    // with 21 segments, index 10 stays put.
                    for (int i = 0; i < m_MeterNumSegs / 2; i++)
                    {
                        Color temp = m_MeterSegColors[i];
                        m_MeterSegColors[i] = m_MeterSegColors[m_MeterNumSegs - i - 1];
                        m_MeterSegColors[m_MeterNumSegs - i - 1] = temp;
                    }
                    break;
                case EncoderMode.CENTER_SPREAD:
                    CalculateSegColors_CenterSpread(relPosition);
                    break;
                case EncoderMode.CENTER_OUT:
                    CalculateSegColors_CenterOut(relPosition);
                    break;
                case EncoderMode.BINARY:
                    CalculateSegColors_Binary(relPosition);
                    break;
                case EncoderMode.LCR_DEPTH:
                    CalculateSegColors_LCRDepth(relPosition);
                    break;
                case EncoderMode.NONE:
                default:
                    // NONE and any unknown mode paint every segment with the base off color.
                    for (int i = 0; i < m_MeterNumSegs; i++)
                    {
                        m_MeterSegColors[i] = m_MeterBaseOffColor;
                    }   
                    break;
            }
        }

        protected void CalculateSegColors_SingleDot(double relPosition)
        {
            // Lights one segment only: floor(position * count), clamped into range. A position of
            // 0.5 with 21 segments lights index 10, and a position of 1.0 gives 21, which is
            // clamped to 20.
            ResetDots(0, m_MeterNumSegs - 1);

            int dotIndex = (int)Math.Floor(relPosition * m_MeterNumSegs);
            dotIndex = CheckDotIndex(dotIndex);

            m_MeterSegColors[dotIndex] = m_MeterOnColor;
        }

        protected void CalculateSegColors_Clockwise(double relPosition)
        {
            // Segment i covers [i / n, (i + 1) / n) of the position. With 4 segments and position
            // 0.6, segments 0 and 1 are on, segment 2 is 40% on ((0.6 - 0.5) / 0.25), and segment
            // 3 is off.
            double segmentFraction = 1.0 / m_MeterNumSegs;
            double currentDisplacement = 0;

            for (int i = 0; i < m_MeterNumSegs; i++)
            {
                m_MeterSegColors[i] = GetMeterColor(relPosition, currentDisplacement, segmentFraction, m_MeterOnColor, m_MeterOffColor);
                currentDisplacement += segmentFraction;
            }
        }

        protected void CalculateSegColors_CenterSpread(double relPosition)
        {
            // Fills the right half from the middle outward, then mirrors it onto the left half, so
            // lit segments spread symmetrically from the center. Between them the two halves set
            // every index, so no reset is needed first.
            GetRightSideDots(relPosition);

            int middle = m_MeterNumSegs/2;
            for(int i = 0; i < middle; i++)
            {
                m_MeterSegColors[i] = m_MeterSegColors[m_MeterNumSegs - i - 1];
            }
            
        }

        protected void CalculateSegColors_CenterOut(double relPosition)
        {
            ResetDots(0, m_MeterNumSegs - 1);

            int middle = m_MeterNumSegs / 2;

            // Above 0.5 only the right half lights, scaled so that 0.75 fills half of it.
            if (relPosition > .5)
            {
                double rightPosition = 2 * (relPosition - .5);
                GetRightSideDots(rightPosition);
            }
            else if (relPosition < .5)
            {
                // Below 0.5 the right half is computed for the mirrored amount (0.25 gives 0.5),
                // then moved to the matching left indexes while the right ones are turned off.
                // With an odd count the middle index keeps its computed color.
                double leftPosition = 1 - 2 * relPosition;
                GetRightSideDots(leftPosition);

                for (int i = 0; i < middle; i++)
                {
                    m_MeterSegColors[i] = m_MeterSegColors[m_MeterNumSegs - i - 1];
                    m_MeterSegColors[m_MeterNumSegs - i - 1] = m_MeterBaseOffColor;
                }
            }
            else
            {
                // Exactly 0.5 lights only the middle segment.
                m_MeterSegColors[middle] = m_MeterOnColor;
            }
        }

        protected void CalculateSegColors_Binary(double relPosition)
        {
            if (relPosition < .5)
            {
                ResetDots(0, m_MeterNumSegs - 1);
                // Below the halfway point, two fixed dots at 19% and 81% of the ring are lit. With
                // 21 segments these are (int)3.99 = 3 and (int)17.01 = 17.
                int leftDot = (int)(.19 * m_MeterNumSegs);
                int rightDot = (int)(.81 * m_MeterNumSegs);
                m_MeterSegColors[leftDot] = m_MeterSegColors[rightDot] = m_MeterOnColor;
            }
            else if (relPosition >= .5) // turn on all dots above the halfway point
            {
                for (int i = 0; i < m_MeterNumSegs; i++)
                {
                    m_MeterSegColors[i] = m_MeterOnColor;
                }
            }
        }

        protected void CalculateSegColors_LCRDepth(double relPosition)
        {
            // Computes the left half from index 0 to the middle and copies each result onto its
            // mirror index. Up to 0.5, segments light from both ends inward. Above 0.5, the
            // position minus 0.5 is used with the on and off colors swapped, so lit segments go
            // dark from the ends inward.
            double segmentFraction = 1.0 / m_MeterNumSegs;
            double currentDisplacement = 0;
            int middle = m_MeterNumSegs / 2;

            if (m_MeterNumSegs % 2 == 1) // odd number of segments
            {
                // With an odd count the middle segment straddles the center, so displacements
                // start half a segment early. With 21 segments the first covers [-1/42, 1/42), and
                // the middle index 10 ends exactly at 0.5.
                currentDisplacement -= segmentFraction/2.0;
            }

            for (int i = 0; i <= middle; i++)
            {
                if (relPosition <= .5)
                {
                    m_MeterSegColors[i] = GetMeterColor(relPosition, currentDisplacement, segmentFraction, m_MeterOnColor, m_MeterOffColor);
                }
                else
                {
                    m_MeterSegColors[i] = GetMeterColor(relPosition - .5f, currentDisplacement, segmentFraction, m_MeterOffColor, m_MeterOnColor);
                }

                m_MeterSegColors[m_MeterNumSegs - i - 1] = m_MeterSegColors[i]; // symmetry

                currentDisplacement += segmentFraction;
            }

            // Forces the outermost pair on near the bottom of the range and the middle segment on
            // near the top, so both extremes show a fully lit segment.
            if (relPosition <= segmentFraction)
            {
                m_MeterSegColors[0] = m_MeterSegColors[m_MeterNumSegs - 1] = m_MeterOnColor;
            }
            else if (relPosition >= 1 - segmentFraction)
            {
                m_MeterSegColors[middle] = m_MeterOnColor;
            }
        }

        /// <summary>
        /// Clamps an index into 0..n-1.
        /// </summary>
        protected int CheckDotIndex(int dotIndex)
        {
            if (dotIndex < 0)
                dotIndex = 0;
            else if (dotIndex >= m_MeterNumSegs)
                dotIndex = m_MeterNumSegs - 1;

            return dotIndex;
        }

        protected void ResetDots(int firstDot, int lastDot)
        {
            // Both ends are clamped, then indexes 0 through lastDot are painted with the base off
            // color. Every call here passes the full range 0..n-1.
            firstDot = CheckDotIndex(firstDot);
            lastDot = CheckDotIndex(lastDot);

            for (int i = 0; i <= lastDot; i++)
            {
                m_MeterSegColors[i] = m_MeterBaseOffColor;
            }
        }

        protected void GetRightSideDots(double relPosition)
        {
            // Each right-side segment covers 2 / n of the position, because half the segments
            // share the whole 0..1 range. With 20 segments, indexes 10..19 cover 0.1 each. With an
            // odd count the middle segment starts half a segment below 0.
            double segmentFraction = 2.0/m_MeterNumSegs;
            double currentDisplacement = 0;

            if(m_MeterNumSegs%2 == 1)
            {
                currentDisplacement -= segmentFraction/2.0;
            }

            int middle = m_MeterNumSegs/2;
            for(int i = middle; i < m_MeterNumSegs; i++)
            {
                m_MeterSegColors[i] = GetMeterColor(relPosition, currentDisplacement, segmentFraction, m_MeterOnColor, m_MeterOffColor);
                currentDisplacement += segmentFraction;
            }
        }

        /// <summary>
        /// Given the relative position, calculates the color of a given segment.
        /// </summary>
        /// <param name="relPosition">The relative position of the meter</param>
        /// <param name="curDisp">The relative displacement corresponding to the beginning of the segment</param>
        /// <param name="segmentFraction">The relative width of a segment</param>
        /// <returns>The Color.</returns>
        protected Color GetMeterColor(double relPosition, double curDisp, double segmentFraction, Color onColor, Color offColor)
        {
            // Example: position 0.3, segment start 0.25 and width 0.25 give percentOn 0.2, a color
            // one fifth of the way from off to on. The result is always fully opaque.
            if (relPosition <= curDisp) // segment is off
                return offColor;
            else if (relPosition > curDisp + segmentFraction) // segment is on
                return onColor;
            else
            {
                double percentOn = (relPosition - curDisp) / segmentFraction;
                int r = (int)(onColor.R * percentOn + offColor.R * (1 - percentOn));
                int g = (int)(onColor.G * percentOn + offColor.G * (1 - percentOn));
                int b = (int)(onColor.B * percentOn + offColor.B * (1 - percentOn));
                return Color.FromArgb(r, g, b);
            }

        }


        #endregion
        #endregion

        #region Events
		protected override void OnParentChanged(EventArgs e)
		{
			// When a designer host owns the control, adds a "Reset Image" verb to its designer.
			// The scan for an existing verb stops repeated parent changes from adding it twice.
			IDesignerHost host = this.Container as IDesignerHost;

			if (host != null)
			{
				IDesigner designer = host.GetDesigner(this);
				if (designer != null)
				{
					bool verbExists = false;

                    foreach (DesignerVerb dv in designer.Verbs)
					{
						if (dv.Text == "Reset Image")
							verbExists = true;
					}
					
					if (verbExists == false)
						designer.Verbs.Add(new DesignerVerb("Reset Image", new EventHandler(ResetKnobImage)));
				}
			}

			base.OnParentChanged (e);
		}

        private void ResetKnobImage(Object sender, EventArgs e)
        {
            // Restores the knob image pair used by the custom-panel look, whichever look the
            // constructor chose, and refreshes both property grid entries.
            ImageLibrarian imgLibrarian = ImageLibrarian.Instance;
            m_KnobBaseInfo = imgLibrarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryEncoderBase_AH.png", ResType.THIS_DLL);
            m_KnobRingInfo = imgLibrarian.LookupResource("TELTANEX.VALRIBEX.Controls.Images.RotaryEncoderRing_AH.png", ResType.THIS_DLL);
			InvalidateEx();
            RefreshPropertyGrid("KnobBaseInfo");
            RefreshPropertyGrid("KnobRingInfo");
        }

        protected double ToAngle(double x, double y)
        {
            // Atan2 with x and y swapped measures from straight down toward the right: below the
            // center is 0, right is 90, above is 180 and left is 270, once negatives are shifted
            // up. The angle therefore grows counter-clockwise on screen, and a clockwise drag
            // lowers it.
            double angle = System.Math.Atan2(x, y);

            double degrees = (angle * 180.0) / System.Math.PI;

            if (degrees < 0)
            {
                degrees += 360;
            }

            return degrees;
        }

        private bool IsInInterior(MouseEventArgs e)
        {
            Point cp = new Point(this.Width / 2, this.Height / 2);

            double deltaX = e.X - cp.X;
            double deltaY = e.Y - cp.Y;
            double pointRad = System.Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
            int min = Math.Min(this.Width, this.Height);

            // With a 75-pixel control and a knob radius of 0.5, the interior is a circle of radius
            // 11.25 pixels around the center.
            return pointRad < ((this.m_KnobRadius * min) * 0.5 * 0.6);  // since our image is larger than the radius
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

			// A drag starts only outside the designer, on a writable rotary, with the left button,
			// while no drag-drop is active, and with a bound primary rotary variable.
			if (!this.DesignMode && m_RotaryIsWritable)
			{
				if (e.Button == MouseButtons.Left)
				{
					if (!dragDropActive)
					{
						StateVariableItem primarySVItem = GetPrimarySVItem(RTRY_IDX);

						if (primarySVItem != null && primarySVItem.SV != null)
						{
							//capture the mouse only in the case of a left button down
							this.Capture = true;
							m_Controlling = true;

							m_downPosition = primarySVItem.SV.UnitPosition;

							Point cc = new Point(this.Width / 2, this.Height / 2);
							m_downAngle = ToAngle(e.X - cc.X, e.Y - cc.Y);
							m_prevAngularPosition = m_downAngle;
							m_fullRotation = 0;
							m_InteriorDownPoint = IsInInterior(e);

							if (m_InteriorDownPoint == true)
							{
								m_DownPoint = new Point(e.X, e.Y);
							}
							if(m_InteriorDownPoint)
								Cursor.Current = Cursors.SizeAll;
							else
								Cursor.Current = m_twistCursor;
						}
					}
				}
			}
		}

        private double DetectZeroCrossings(double thisAngle)
        {
            // Keeps the pointer angle continuous. When the previous unwrapped angle sat just above
            // a whole turn and the raw angle is just below 360, one turn is subtracted; the
            // opposite jump adds one. Example: previous 10 with raw 350 returns -10, then previous
            // -10 with raw 5 returns 5 again. The checked bands are each 30 degrees wide and cover
            // previous angles from -390 to 750.
            if (m_prevAngularPosition >= 0 && m_prevAngularPosition < 30 && thisAngle < 360 && thisAngle > 330)
            {
                m_fullRotation -= 360;
            }
            else if (m_prevAngularPosition < 360 && m_prevAngularPosition > 330 && thisAngle >= 0 && thisAngle < 30)
            {
                m_fullRotation += 360;
            }
            else if (m_prevAngularPosition < 0 && m_prevAngularPosition > -30 && thisAngle >= 0 && thisAngle < 30) 
            {
                m_fullRotation += 360;
            }
            else if (m_prevAngularPosition >= 360 && m_prevAngularPosition < 390 && thisAngle < 360 && thisAngle > 330)
            {
                m_fullRotation -= 360;
            }
            else if (m_prevAngularPosition >= -360 && m_prevAngularPosition < -330 && thisAngle < 360 && thisAngle > 330)
            {
                m_fullRotation -= 360;
            }
            else if (m_prevAngularPosition < 720 && m_prevAngularPosition > 690 && thisAngle >= 0 && thisAngle < 30)
            {
                m_fullRotation += 360;
            }
            else if (m_prevAngularPosition < -360 && m_prevAngularPosition > -390 && thisAngle >= 0 && thisAngle < 30)
            {
                m_fullRotation += 360;
            }
            else if (m_prevAngularPosition >= 720 && m_prevAngularPosition < 750 && thisAngle < 360 && thisAngle > 330)
            {
                m_fullRotation -= 360;
            }
            
            thisAngle = thisAngle + m_fullRotation;
            return thisAngle;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
			// A drag-drop that has started cancels any knob drag, releases capture and resets the
			// cursor.
			if(dragDropActive)
			{
				dragDropActive = false;
				this.Capture = false;
				m_Controlling = false;
				this.Cursor = Cursors.Default;
			}
            if (m_Controlling == true)		// if the mouse button is down
            {
                StateVariableItem svi = GetPrimarySVItem(RTRY_IDX);


                double deltaPercent = 0.0;

                if (m_InteriorDownPoint == false)
                {
                    // Edge drag: the angle turned since mouse down, taken as a fraction of the
                    // meter's sweep. With the default 270-degree sweep, turning 27 degrees
                    // clockwise lowers the angle by 27 and gives +0.1 of the limit range.
                    double curAngle = ToAngle(e.X - this.Width / 2, e.Y - this.Height / 2);

                    double newAngle = DetectZeroCrossings(curAngle);
                    m_prevAngularPosition = newAngle;

                    double y = m_downAngle - newAngle;

                    deltaPercent = y / (m_MeterEndAngle - m_MeterStartAngle);
                }
                else
                {
                    // Interior drag: the larger axis wins, with right or up counting as positive.
                    // The scale is min * KnobRadius * pi * 1.25, about 147 pixels on a 75-pixel
                    // control with radius 0.5, so a 147-pixel drag covers the whole range at
                    // multiplier 1.
                    int min = Math.Min(this.Width, this.Height);
                    // 1.25 is the factor for percent calc for interior motion
                    double totalWidthInPix = min * m_KnobRadius * Math.PI * 1.25;

                    double deltaX = e.X - m_DownPoint.X;
                    double deltaXPercent = deltaX / totalWidthInPix;

                    double deltaY = m_DownPoint.Y - e.Y;
                    double deltaYPercent = deltaY / totalWidthInPix;

                    if(Math.Abs(deltaXPercent) > Math.Abs(deltaYPercent))
                        deltaPercent = deltaXPercent;
                    else
                        deltaPercent = deltaYPercent;
                }

                double range = m_RotaryMaxPos - m_RotaryMinPos;

                // Offset from the mouse-down position, scaled by the limit range and the
                // multiplier, then clamped to the rotary limit positions.
                double newPos = m_downPosition + (deltaPercent * range * m_RotaryMultiplier);

                if (newPos > m_RotaryMaxPos)
                    newPos = m_RotaryMaxPos;
                else if (newPos < m_RotaryMinPos)
                    newPos = m_RotaryMinPos;


                if (newPos != m_RotaryPosition)
                {
                    // Every rotary item gets the same position and a change notification, so all
                    // linked variables move together. m_RotaryPosition and the drawn angle change
                    // only when StateVariableValueChanged reports the new value.
                    foreach (StateVariableItem item in _StateVariableItems)
                    {
                        if (item.nubIdx == RTRY_IDX && item.SV != null)
                        {
                            item.SV.UnitPosition = newPos;
                            item.SV.FireChangeNotification(this, eSvChangeType.ValueChanged);
                        }
                    }
                }

				InvalidateEx();
            }
			else if(!this.DesignMode && m_RotaryIsWritable)
			{
				// When not dragging, the cursor shows which kind of drag a press would start.
				if(IsInInterior(e))
					Cursor.Current = Cursors.SizeAll;
				else
					Cursor.Current = m_twistCursor;
			}

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // release the mouse capture on the left button up,
            // the capture will not have been captured if it was someone else's up

            if (!this.DesignMode)
            {
                // Capture is released and control ends on any button up outside the designer.
                this.Capture = false;

                m_Controlling = false;
            }

            base.OnMouseUp(e);
        }

        protected void Bump(double bump)
        {
            // Does nothing unless a primary rotary variable is bound.
            StateVariableItem primarySVItem = GetPrimarySVItem(RTRY_IDX);

            if (primarySVItem == null || primarySVItem.SV == null)
                return;

            // Percent: adds the increment as a percent of the position scale per step, so 5 from
            // 0.40 one step up gives 0.45. The result is clamped to the limit positions.
            if (m_RotaryBumpType == BumpInterface.Percent)
            {
                double val = primarySVItem.SV.UnitPosition;

                val = val + (m_RotaryBumpIncrement / 100) * bump;

                if (val > m_RotaryMaxPos)
                    val = m_RotaryMaxPos;
                else if (val < m_RotaryMinPos)
                    val = m_RotaryMinPos;

                primarySVItem.SV.UnitPosition  = val;
				UpdateShadowSVs(primarySVItem);
            }
            else if (m_RotaryBumpType == BumpInterface.Bump)
            {
                // Bump: the variable turns one signed increment into a resulting value through
                // UnitBumpToUnitValue, and that value is clamped to the limit values.
                double b = Math.Sign(bump) * m_RotaryBumpIncrement;

                // we use the metric bump even in US units
                double val = primarySVItem.SV.UnitBumpToUnitValue(b);

                if (val > m_RotaryMaxVal)
                    val = m_RotaryMaxVal;
                if (val < m_RotaryMinVal)
                    val = m_RotaryMinVal;

                primarySVItem.SV.UnitValue = val;
				UpdateShadowSVs(primarySVItem);
			}
			else if (m_RotaryBumpType == BumpInterface.Value)
			{
				double b = Math.Sign(bump) * m_RotaryBumpIncrement;

				// here I am using the value of the bump in the UNIT (metric or US) units
				double val = primarySVItem.SV.UnitValue;

				// Value: adds the increment in the variable's units, or subtracts it when the
				// limits are inverted (maximum not above minimum), so an upward step moves toward
				// the maximum.
				if (m_RotaryMaxVal > m_RotaryMinVal)
					val += b;
				else
					val -= b;

				if (val > m_RotaryMaxVal)
					val = m_RotaryMaxVal;
				if (val < m_RotaryMinVal)
					val = m_RotaryMinVal;

				primarySVItem.SV.UnitValue = val;
				// After each of the three kinds of write, UpdateShadowSVs is called with the
				// primary item.
				UpdateShadowSVs(primarySVItem);
			}
		}

        protected override void OnMouseWheel(MouseEventArgs e)
        {
			if (IsWriteable)
			{
				// Both operands are int, so the quotient is truncated: one standard notch of 120
				// gives ±1, and two notches reported together give ±2.
				double bump = e.Delta / 120; // pos is +, neg is -

				Bump(bump);

				InvalidateEx();
			}

			base.OnMouseWheel(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
			if (IsWriteable)
			{
				double bump = 0;
				bool doBump = false;

				// Up and Right step by +1, Down and Left by -1. Returning true marks the key as
				// handled, so the base dialog-key processing does not see it.
				if ((keyData == Keys.Up) || (keyData == Keys.Right))
				{
					bump = 1;
					doBump = true;
				}
				if ((keyData == Keys.Down) || (keyData == Keys.Left))
				{
					bump = -1;
					doBump = true;
				}

				if (doBump == true)
				{
					Bump(bump);
					InvalidateEx();
					return true;
				}
			}
			return base.ProcessDialogKey(keyData);
        }
        //==========================================================================================
        protected override void OnMouseEnter(EventArgs e)
        {
            // Remembers the cursor on entry so that leaving can restore it after the twist or move
            // cursor was shown.
            if(!this.DesignMode && m_RotaryIsWritable)
				m_currentCursor = Cursor.Current;

            base.OnMouseEnter(e);
        }
        //==========================================================================================
        protected override void OnMouseLeave(EventArgs e)
        {
            if(!this.DesignMode && m_RotaryIsWritable)
			{
				Cursor.Current = m_currentCursor;
				m_currentCursor = null;
			}
			base.OnMouseLeave(e);
		}

        protected override void OnGotFocus(EventArgs e)
        {
			// Repaints on focus changes because DrawFast draws a focus rectangle only while
			// focused.
			InvalidateEx();
			base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
			InvalidateEx();
			base.OnLostFocus(e);
		}
		#region SetupContextMenu/PopupTextStuff
		public override void SetupContextMenu()
		{
			// Adds one editor entry for each part whose bound items currently disagree, but only
			// while writable; the base menu setup runs afterwards.
			if(IsWriteable)
			{
				bool rotatyMixedState;
				bool meterMixedState;
				MixedStateHelp(out rotatyMixedState, out meterMixedState);

				if (rotatyMixedState)
				{
					System.Windows.Forms.ToolStripMenuItem _MixedStateEditor = new System.Windows.Forms.ToolStripMenuItem();
					_MixedStateEditor.Text = "Rotary Mixed State Editor";
					_MixedStateEditor.Click += new System.EventHandler(RotaryMixedStateEditor);
					_contexMenuStrip.Items.Add(_MixedStateEditor);
				}

				if (meterMixedState)
				{
					System.Windows.Forms.ToolStripMenuItem _MixedStateEditor = new System.Windows.Forms.ToolStripMenuItem();
					_MixedStateEditor.Text = "Meter Mixed State Editor";
					_MixedStateEditor.Click += new System.EventHandler(MeterMixedStateEditor);
					_contexMenuStrip.Items.Add(_MixedStateEditor);
				}
			}


			base.SetupContextMenu ();
		}

		void RotaryMixedStateEditor(Object sender, EventArgs e)
		{
			// Collects the rotary items in two passes, one to size the array and one to fill it.
			// They are shown as faders in a modal popup, which is disposed once it closes.
			PopupMVSliders mvp = new PopupMVSliders();
			int count = 0;
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi == null) continue;
				if (svi.NubID == RTRY_IDX)
					count++;
			}
			StateVariableItem[] svis = new StateVariableItem[count];
			count = 0;
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi == null) continue;
				if (svi.NubID == RTRY_IDX)
					svis[count++] = svi;
			}

			mvp.StateVariableItems =svis ;
			mvp.CallingControl = this;
			mvp.ControlPreferrence = PreferredControl.FADER;
			mvp.Generate();
			mvp.ShowDialog();
			mvp.Dispose();
		}

		void MeterMixedStateEditor(Object sender, EventArgs e)
		{
			// Same as the rotary editor, for the meter items, shown as meters.
			PopupMVSliders mvp = new PopupMVSliders();
			int count = 0;
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi == null) continue;
				if (svi.NubID == METR_IDX)
					count++;
			}
			StateVariableItem[] svis = new StateVariableItem[count];
			count = 0;
			foreach (StateVariableItem svi in _StateVariableItems)
			{
				if (svi == null) continue;
				if (svi.NubID == METR_IDX)
					svis[count++] = svi;
			}

			mvp.StateVariableItems =svis ;
			mvp.CallingControl = this;
			mvp.ControlPreferrence = PreferredControl.METER;
			mvp.Generate();
			mvp.ShowDialog();
			mvp.Dispose();
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!IsWriteable)
				return;
			// A numeric key opens the text popup seeded with that character. A '.' is seeded as
			// "0." so the entry starts as a number.
			if (CharIsNumeric(e.KeyChar))
			{
				string s = e.KeyChar == '.' ? "0." : e.KeyChar.ToString();
				PopupText pt = new PopupText(this, s);
				pt.ShowDialog();
			}
		}

		public override void SetSVValue	(string sVal)
		{
			try
			{
				// Parses the text once per rotary item and clamps it to the rotary limit values
				// before writing, inverted limits included. With maximum 10 and minimum 20, 25
				// becomes 20 and 5 becomes 10.
				foreach (StateVariableItem svi in _StateVariableItems)
				{
					if (svi == null) continue;
					if (svi.SV != null && svi.NubID == RTRY_IDX)
					{
						double temp = svi.SV.UnitStringToValueAttributed(sVal, GetSVUnits(svi.SV));
						// verify in range
						if (m_RotaryMaxVal > m_RotaryMinVal)
						{
							if (temp > m_RotaryMaxVal)
								temp = m_RotaryMaxVal;
							else if (temp < m_RotaryMinVal)
								temp = m_RotaryMinVal;
						}
						else
						{
							if (temp > m_RotaryMinVal)
								temp = m_RotaryMinVal;
							else if (temp < m_RotaryMaxVal)
								temp = m_RotaryMaxVal;
						}
						svi.SV.UnitValue = temp;
						svi.SV.FireChangeNotification (this, eSvChangeType.ValueChanged);
					}
				}
			}
			catch(svException x)
			{
				// Only svException is caught here; it is logged and ExceptionThrown is set, while
				// other exceptions propagate.
				TeltaNexLog.Log(0, logType.General, logCategory.SV_ERROR, logPriority.Medium, DateTime.Now, "Parameter Set Error", x.Message);
				ExceptionThrown =  true;
			}
		}
		#endregion

		#endregion

        #region Serialization

        public override ArrayList HiddenProperties
        {
            get
            {
                // Adds inherited property names, the raw Image-typed knob properties and the
                // address lists to the base list.
                ArrayList alist = base.HiddenProperties;

                alist.Add("AccessibleDescription");
                alist.Add("AccessibleName");
                alist.Add("AccessibleRole");
                alist.Add("RightToLeft");

                alist.Add("AllowDrop");
                alist.Add("ContextMenu");
                alist.Add("Enabled");
                alist.Add("ImeMode");
                alist.Add("Locked");

                alist.Add("CausesValidation");
                alist.Add("Modifiers");
                alist.Add("AutoScroll");
                alist.Add("AutoScrollMargin");
                alist.Add("AutoScrollMinSize");
                alist.Add("Position");

                alist.Add("Cursor");
                alist.Add("Visible");
                alist.Add("DynamicProperties");
                alist.Add("Tag");

                alist.Add("DataBindings");
                alist.Add("Anchor");
                alist.Add("Dock");
                alist.Add("DockPadding");

                alist.Add("BaseImage");
                alist.Add("KnobRing");
                alist.Add("BackgroundImage");
                alist.Add("ThisSVObject");

                alist.Add("StateVariableItems");
				alist.Add("ThisRotEncPrams");

				alist.Add("ValueUnit");

                return alist;
            }
        }

        public override ArrayList FactoryHiddenProperties
        {
            get
            {
                // Lists the ImageInfoItem knob properties and the addresses editor, whose
                // raw-image and array counterparts are in HiddenProperties; ValueUnit appears in
                // both lists.
                ArrayList alist = base.FactoryHiddenProperties;

                alist.Add("BaseImageInfo");
                alist.Add("KnobRingInfo");
                alist.Add("BackgroundImageInfo");
                alist.Add("ThisRotaryEncoder");
				
				alist.Add("ValueUnit");

				return alist;
            }
        }

        public override void WriteProperties(Hashtable h)
        {
            base.WriteProperties(h);

            h.Add("BackingCircleRadius", this.m_BackingCircleRadius.ToString());
            h.Add("BackingCircleColor", Safe.FromColor(this.m_BackingCircleColor));
            h.Add("BackingCircleBorderWidth", this.m_BackingCircleBorderWidth.ToString());
            h.Add("BackingCircleBorderColor", Safe.FromColor(this.m_BackingCircleBorderColor));

            // Images are saved as library handles. A registered item writes its handle, and a raw
            // image is registered first, replacing the field. When there is no image, no key is
            // written.
            if (m_KnobBaseInfo.Handle != -1)
            {
                h.Add("BaseHandle", m_KnobBaseInfo.Handle.ToString());
            }
            else if (m_KnobBaseInfo.Image != null)
            {
                m_KnobBaseInfo = ImageLibrarian.Instance.LookupResource(m_KnobBaseInfo.Image, ResType.FILE);
                h.Add("BaseHandle", m_KnobBaseInfo.Handle.ToString());
            }

            if (m_KnobRingInfo.Handle != -1)
            {
                h.Add("RingHandle", m_KnobRingInfo.Handle.ToString());
            }
            else if (m_KnobRingInfo.Image != null)
            {
                m_KnobRingInfo = ImageLibrarian.Instance.LookupResource(m_KnobRingInfo.Image, ResType.FILE);
                h.Add("RingHandle", m_KnobRingInfo.Handle.ToString());
            }

            h.Add("KnobRadius", this.m_KnobRadius.ToString());

            // Limit strings are saved only when overridden; limits without an override are rebuilt
            // from the variable after loading.
            h.Add("RotaryMaxOverride", this.m_RotaryMaxOverride.ToString());
            if (m_RotaryMaxOverride)
                h.Add("RotaryMaxValue", FormatInCurrentLocale(m_RotaryMaxValStr));

            h.Add("RotaryMinOverride", this.m_RotaryMinOverride.ToString());
            if (m_RotaryMinOverride)
                h.Add("RotaryMinValue", FormatInCurrentLocale(m_RotaryMinValStr));

            h.Add("RotaryMultiplier", this.m_RotaryMultiplier.ToString());
            h.Add("RotaryBumpType", this.m_RotaryBumpType.ToString());
            h.Add("RotaryBumpInc", this.m_RotaryBumpIncrement.ToString());

            h.Add("EncoderMode", this.m_encoderMode.ToString());

            h.Add("OuterRadius", this.m_MeterOuterRadius.ToString());
            h.Add("InnerRadius", this.m_MeterInnerRadius.ToString());
            h.Add("StartAngle", this.m_MeterStartAngle.ToString());
            h.Add("SepAngle", this.m_MeterSepAngle.ToString());
            // The segment angle is saved but the end angle is not; ReadProperties rebuilds it from
            // the start, count, segment angle and gap.
            h.Add("SegAngle", this.m_MeterSegAngle.ToString());
            h.Add("NumSegs", this.m_MeterNumSegs.ToString());

            h.Add("OnColor", Safe.FromColor(this.m_MeterOnColor));
            h.Add("OffColor", Safe.FromColor(this.m_MeterOffColor));
            h.Add("SegBorder", Safe.FromColor(this.m_MeterSegBorderColor));

            h.Add("MeterMaxOverride", this.m_MeterMaxOverride.ToString());
            if (m_MeterMaxOverride)
                h.Add("MeterMaxValue", FormatInCurrentLocale(m_MeterMaxValStr));

            h.Add("MeterMinOverride", this.m_MeterMinOverride.ToString());
            if (m_MeterMinOverride)
                h.Add("MeterMinValue", FormatInCurrentLocale(m_MeterMinValStr));

            h.Add("AntiAliasing", this.m_antiAliasing.ToString());

            // An empty mode string writes no key, and ReadProperties then loads null, so no text
            // is drawn.
            if (!string.IsNullOrEmpty(m_modeString))
                h.Add("ModeString", m_modeString);

            h.Add("Version", Version.ToString());
        }

        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);

            // These reads pass the current field as the fallback argument, so a missing key leaves
            // the constructor's default.
            this.m_BackingCircleRadius = Safe.ToDouble(h["BackingCircleRadius"], this.m_BackingCircleRadius);
            this.m_BackingCircleColor = Safe.ToColor(h["BackingCircleColor"], this.m_BackingCircleColor);
            this.m_BackingCircleBorderWidth = Safe.ToFloat(h["BackingCircleBorderWidth"], this.m_BackingCircleBorderWidth);
            this.m_BackingCircleBorderColor = Safe.ToColor(h["BackingCircleBorderColor"], this.m_BackingCircleBorderColor);

            if (h["BaseHandle"] != null)
            {
                // A saved handle goes through GetForwardingHandle before the lookup.
                int baseHandle = ImageLibrarian.Instance.GetForwardingHandle(Safe.ToInt(h["BaseHandle"], -1));

                m_KnobBaseInfo = ImageLibrarian.Instance.LookupResource(baseHandle);
            }

            if (h["RingHandle"] != null)
            {
                int ringHandle = ImageLibrarian.Instance.GetForwardingHandle(Safe.ToInt(h["RingHandle"], -1));

                m_KnobRingInfo = ImageLibrarian.Instance.LookupResource(ringHandle);
            }

            this.m_KnobRadius = Safe.ToDouble(h["KnobRadius"], this.m_KnobRadius);

            this.m_RotaryMaxValStr = Safe.ToString(h["RotaryMaxValue"], this.m_RotaryMaxValStr);
            this.m_RotaryMinValStr = Safe.ToString(h["RotaryMinValue"], this.m_RotaryMinValStr);
            // When NeedsLocalization is set, the loaded limit strings are passed through
            // FormatInCurrentLocale.
            if (NeedsLocalization)
            {
                m_RotaryMaxValStr = FormatInCurrentLocale(m_RotaryMaxValStr);
                m_RotaryMinValStr = FormatInCurrentLocale(m_RotaryMinValStr);
            }
            this.m_RotaryMaxOverride = Safe.ToBool(h["RotaryMaxOverride"], this.m_RotaryMaxOverride);
            this.m_RotaryMinOverride = Safe.ToBool(h["RotaryMinOverride"], this.m_RotaryMinOverride);

            this.m_RotaryMultiplier = Safe.ToDouble(h["RotaryMultiplier"], this.m_RotaryMultiplier);

            this.m_RotaryBumpType = (BumpInterface)Safe.ToEnum(typeof(BumpInterface), h["RotaryBumpType"], m_RotaryBumpType);
            this.m_RotaryBumpIncrement = Safe.ToDouble(h["RotaryBumpInc"], this.m_RotaryBumpIncrement);

            try
            {
                // An unreadable encoder mode falls back to clockwise.
                this.m_encoderMode = (EncoderMode)Safe.ToEnum(typeof(EncoderMode), h["EncoderMode"], EncoderMode.CLOCKWISE);
            }
            catch (Exception)
            {
                this.m_encoderMode = EncoderMode.CLOCKWISE;	//Default if not defined in TPL file
            }
            // Meter geometry and colors use the one-argument Safe overloads with no current value
            // as fallback, and they skip the property setters' range checks.
            this.m_MeterOuterRadius = Safe.ToDouble(h["OuterRadius"]);
            this.m_MeterInnerRadius = Safe.ToDouble(h["InnerRadius"]);
            this.m_MeterStartAngle = Safe.ToDouble(h["StartAngle"]);
            this.m_MeterSepAngle = Safe.ToDouble(h["SepAngle"]);
            this.m_MeterSegAngle = Safe.ToDouble(h["SegAngle"]);
            this.m_MeterNumSegs = Safe.ToInt(h["NumSegs"]);
            // The end angle is not saved; it is where the saved segments and gaps end.
            this.m_MeterEndAngle = Math.Round(this.m_MeterStartAngle + this.m_MeterNumSegs * this.m_MeterSegAngle + (this.m_MeterNumSegs - 1) * this.m_MeterSepAngle, 6);
            this.m_MeterOnColor = Safe.ToColor(h["OnColor"]);
            this.m_MeterOffColor = Safe.ToColor(h["OffColor"]);
            this.m_MeterSegBorderColor = Safe.ToColor(h["SegBorder"]);

            this.m_MeterMaxValStr = Safe.ToString(h["MeterMaxValue"], this.m_MeterMaxValStr);
            this.m_MeterMinValStr = Safe.ToString(h["MeterMinValue"], this.m_MeterMinValStr);
            if (NeedsLocalization)
            {
                m_MeterMaxValStr = FormatInCurrentLocale(m_MeterMaxValStr);
                m_MeterMinValStr = FormatInCurrentLocale(m_MeterMinValStr);
            }
            this.m_MeterMaxOverride = Safe.ToBool(h["MeterMaxOverride"], this.m_MeterMaxOverride);
            this.m_MeterMinOverride = Safe.ToBool(h["MeterMinOverride"], this.m_MeterMinOverride);

            m_antiAliasing = Safe.ToBool(h["AntiAliasing"], m_antiAliasing);
            // A missing mode string becomes null rather than keeping the constructor's default.
            m_modeString = Safe.ToString(h["ModeString"], null);
        }

        #endregion

        #region Image Management

        public override void MarkImages()
        {
            // Raw images are registered first so they have a handle to mark. An item with neither
            // an image nor a handle is not marked.
            base.MarkImages();

            if (m_KnobBaseInfo.Image != null && m_KnobBaseInfo.Handle == -1)
            {
                m_KnobBaseInfo = ImageLibrarian.Instance.LookupResource(m_KnobBaseInfo.Image, ResType.FILE);
            }
            if (m_KnobBaseInfo.Handle != -1)
            {
                ImageLibrarian.Instance.MarkItem(m_KnobBaseInfo.Handle);
            }

            if (m_KnobRingInfo.Image != null && m_KnobRingInfo.Handle == -1)
            {
                m_KnobRingInfo = ImageLibrarian.Instance.LookupResource(m_KnobRingInfo.Image, ResType.FILE);
            }
            if (m_KnobRingInfo.Handle != -1)
            {
                ImageLibrarian.Instance.MarkItem(m_KnobRingInfo.Handle);
            }
        }

        #endregion
    }
}
