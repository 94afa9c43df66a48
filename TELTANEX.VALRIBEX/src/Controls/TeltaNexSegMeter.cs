/*
 * Draws a segmented, LED-style bar meter whose lit length follows a state variable's value.
 * CalculatePositions turns the cached state, or the result of a compiled value method run over all
 * cached states, into a relative position. Under gain reduction that position is inverted. On each
 * paint DrawFast calls CalculateSpacing to size the segments, then lights, blends or darkens each
 * segment by comparing the position with that segment's starting fraction. Two threshold strings
 * are validated and turned into fractions of the position range, and these pick the section color;
 * the fractions are recomputed when the range changes. Scale ticks come either from the state
 * variable or from custom data, and everything is persisted through the hashtable and XML
 * read/write overrides.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Segmented meter control.
	/// </summary>
	[Description( "Segmented Meter Control"),
	Designer( typeof(TeltaNexBaseDesigner)),
	TeltaNexControl,
	ToolboxOrder(63),
	ToolboxName("Meter - Segmented"),
	ToolboxBitmap( typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.SegMeter.bmp")]
	public class TeltaNexSegMeter : TeltaNexMeterBase ,IDrawFastControl,ICustomScale
	{
		#region Private members

		
		/// <summary>
		/// The Orientation setter swaps Width and Height so that vertical orientations are taller
		/// than wide and horizontal ones are wider than tall.
		/// </summary>
		private MeterOrientation m_Orientation = MeterOrientation.Bottom_to_Top;
		/// <summary>
		/// Position of the meter as found by CalculatePositions. DrawFast overwrites it on every
		/// paint: it is forced to 1 in the designer and recomputed at runtime. A NaN value is drawn
		/// as 0.
		/// </summary>
		private double m_MeterPosition;	
		
		/// <summary>
		/// Segment size in pixels. CalculateSpacing recomputes both values on every draw, so values
		/// loaded by ReadProperties are replaced at the next paint.
		/// </summary>
		private int m_SegHeight;
		private int m_SegWidth;
		/// <summary>
		/// Pixel margins around the segment stack. The setters keep top and bottom in [0, Height)
		/// and left and right in [0, Width).
		/// </summary>
		private int m_TopBorder;
		private int m_BottomBorder;
		private int m_LeftBorder;
		private int m_RightBorder;
		/// <summary>
		/// Gap in pixels between neighbouring segments; its setter rejects negative values.
		/// </summary>
		private int m_SegSpacing = 2;
		/// <summary>
		/// The setter only accepts values of 2 or more. DrawFast divides 1.0 by this count to get
		/// each segment's share of the range.
		/// </summary>
		private int m_NumSegs;

		/// <summary>
		/// m_OffColor is the user's chosen off color and is the end point ModifyColor blends from.
		/// m_BaseOffColor is what fully-off segments are painted with; StateVariableAccessChanged
		/// swaps it to grey while the value is unreadable.
		/// </summary>
		private Color m_OffColor = Color.Black;
		private Color m_BaseOffColor = Color.Black;
		/// <summary>
		/// Color.Transparent means no outline is drawn and each segment is filled over its whole
		/// rectangle.
		/// </summary>
		private Color m_SegBorder;
		private Color m_Sec1Color;
		private Color m_Sec2Color;
		private Color m_Sec3Color;

		/// <summary>
		/// Fractions of the position range at which the mid and high colors begin, compared against
		/// each segment's starting fraction; -1 turns a check off. With 8 segments the starts are
		/// 0, 0.125, …, 0.875, so the defaults color segments 4–5 (0.5, 0.625) mid and segments 6–7
		/// (0.75, 0.875) high.
		/// </summary>
		private double m_Sec2Threshold = 0.5;
		private double m_Sec3Threshold = 0.75;
		/// <summary>
		/// Threshold text as validated by the setters. It carries a leading minus under gain
		/// reduction. An empty string leaves the matching fraction at its previous value.
		/// </summary>
		private String m_Sec2ThValue = "";
		private String m_Sec3ThValue = "";

		protected bool m_DisplayScale;
		protected ScaleLoc m_ScaleLoc;
		/// <summary>
		/// Tick marks for the scale. They are rebuilt from DefaultTickData only while
		/// m_customScaleMode is None, so custom ticks survive property changes.
		/// </summary>
		protected TickData[] m_ScaleData;
		protected int m_TickCount = 6;
		/// <summary>
		/// Pixels taken out of each segment's cross-axis size to make room for the scale labels
		/// (see DetermineSegmentRect).
		/// </summary>
		protected int m_ScaleSpace = 20;
		protected CustomScaleMode m_customScaleMode;
	

		#endregion //Private Members


		public TeltaNexSegMeter()
		{
			// ResizeRedraw repaints the control on every size change, which matters because
			// segment sizes are derived from Width and Height at draw time.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor,true);
			this.TabStop = false;

			// Two sets of defaults: one when the control is being created on a CC panel (thin
			// borders, 26 segments, transparent back), and one otherwise (8 segments, gray
			// outlines, black back).
			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				m_TopBorder = 1; m_BottomBorder = 1; m_LeftBorder = 1; m_RightBorder = 1;
				m_NumSegs = 26;

				m_SegBorder = Color.Transparent;
				m_Sec1Color = Color.FromArgb(0,225,0);
				m_Sec2Color = Color.FromArgb(225,225,0);
				m_Sec3Color = Color.FromArgb(225,0,0);
				
				m_TickCount = 6;

				BackColor	= Color.Transparent;
				ForeColor	= Color.WhiteSmoke;
				Font = new Font("Microsoft Sans Serif",7.0f);
			}
			else
			{
				m_TopBorder = 2; m_BottomBorder = 2; m_LeftBorder = 2; m_RightBorder = 2;
				m_NumSegs = 8;

				m_SegBorder = Color.Gray;
				m_Sec1Color = Color.Lime;
				m_Sec2Color = Color.Yellow;
				m_Sec3Color = Color.OrangeRed;
				
				m_TickCount = 10;

				BackColor	= Color.Black;
				ForeColor	= Color.White;
				Font = new Font("Verdana",8.25f);
			}

			// Marks the control as numeric and read-only for compatibility checks.
			_controlType = eControlCompatibility.Numeric | eControlCompatibility.ReadOnly;

			

			// Control types listed as supported morph types for this meter.
			_SupportedMorphTypes = new Type[]
				{
					typeof(TeltaNexSegDial),
					typeof(TeltaNexSegMeter2),
					typeof(TeltaNexGradMeter),
					typeof(TeltaNexFastMeter),
					typeof(TeltaNexLabel)
				};

            // A tall, narrow default size that suits the default Bottom_to_Top orientation.
            Height = 160;
			Width  = 16;

            HelpLink = "Meter_-_Segmented.htm"; 
        }

		#region - Style -

		/// <summary>Version Number</summary>
		[Browsable(false), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public override double Version
		{
			get
			{
				return 1.1;
			}
		}

		[Browsable(false), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get
			{
				return "Meter - Segmented";
			}
		}

		/// <summary>
		/// BackColor
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		DisplayName("Background Color"),
		Category("\t\t\t\t\tAppearance"),
		Description("The background color for the Meter."),
		PropertyOrder(200),
		DefaultValue(typeof(Color),"Black")]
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
		/// ControlSize
		/// </summary>
		[TeltaNexCopyPasteProperty( false), DefaultValue( typeof( Size), "24,150")]
		public override Size ControlSize
		{
			get { return base.ControlSize; }
			set { base.ControlSize = value; }
		}

		#endregion //Style



		#region - Behavior

		/// <summary>
		/// Hide the position equation of the MeterBase
		/// </summary>
		[Browsable( false), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public string PositionEquation
		{
			// Forwards to ValueEquation and is hidden from the grid; ReadProperties still restores
			// it under the "PositionEquation" key.
			get { return ValueEquation; }
			set { ValueEquation = value; }
		}

		#endregion //Behavior


		#region - Appearance -

		[Category("\t\t\t\tMeter"),
		Description("The orientation of the meter, either vertical or horizontal."),
		TypeConverter( typeof(EnumDescConverter)),
		DefaultValue(MeterOrientation.Bottom_to_Top),
		PropertyOrder(200),
		DisplayName("Orientation")]
		public MeterOrientation Orientation
		{
			get {return m_Orientation;}
			set
			{
				m_Orientation = value;
				// Example: a 16×160 meter switched to Left_to_Right becomes 160×16. A meter
				// already wider than tall is left unchanged.
				if (m_Orientation == MeterOrientation.Bottom_to_Top || m_Orientation == MeterOrientation.Top_to_Bottom)
				{
					if (Width > Height)
					{
						int temp = Width;
						Width = Height;
						Height = temp;
					}
				}
				else
				{
					if (Height > Width)
					{
						int temp = Width;
						Width = Height;
						Height = temp;
					}
				}
				InvalidateEx();
			}
		}

		[DisplayName("High Color"),
		DefaultValue(typeof(Color),"OrangeRed"),
		PropertyOrder(210),
		Category("\t\t\t\tMeter"), 
		Description("The color of the uppermost section.")]
		public Color Section3Color
		{
			get{return m_Sec3Color;}
			set
			{
				// Transparent is refused and the previous color is kept; the same rule holds for
				// the other two section colors.
				if (value != Color.Transparent)
				{
					m_Sec3Color = value;
					InvalidateEx();
				}
			}
		}

		[DisplayName("Mid Color"),
		DefaultValue(typeof(Color),"Yellow"),
		PropertyOrder(220),
		Category("\t\t\t\tMeter"), 
		Description("The color of the middle section.")]
		public Color Section2Color
		{
			get{return m_Sec2Color;}
			set
			{
				if (value != Color.Transparent)
				{
					m_Sec2Color = value;
					InvalidateEx();
				}
			}
		}

		[DisplayName("Low Color"),
		DefaultValue(typeof(Color),"Lime"),
		PropertyOrder(230),
		Category("\t\t\t\tMeter"), 
		Description("The color of the lower section.")]
		public Color Section1Color
		{
			get{return m_Sec1Color;}
			set
			{
				if (value != Color.Transparent)
				{
					m_Sec1Color = value;
					InvalidateEx();
				}
			}
		}
		
		[Obsolete,
		Browsable( false),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public Color Section0Color
		{
			// Reads always give Black and writes are discarded, so this property keeps no state.
			get
			{
				return Color.Black;
			}

			set
			{
			}
		}

		[DisplayName("High Threshold"),
		PropertyOrder(250),
		Category("\t\t\t\tMeter"), 
		Description("The value at which the upper section ends and the mid section begins."),
		DefaultValue("")]
		public string Sec3ThValue
		{
			get
			{
				// Under gain reduction the stored value carries a leading minus. The getter strips
				// it so the user sees the unsigned number; the setter puts it back.
				if (m_GainReduction && 
					!string.IsNullOrEmpty(m_Sec3ThValue) && 
					m_Sec3ThValue.StartsWith("-"))
				{
					return m_Sec3ThValue.Remove(0, 1);
				}
				else
				{
					return m_Sec3ThValue;
				}
			}
			set
			{
				try
				{
					// Order matters: the text is localized first, then given the gain-reduction
					// minus, then validated. If SVStringValidate throws an svException, the
					// designer shows a message box, runtime logs the error, and the method returns
					// with both the string and the fraction unchanged.
					if (NeedsLocalization) value = LocalizeUnitString(value);
					if (m_GainReduction && !string.IsNullOrEmpty(value) && 
						!value.StartsWith("-"))
					{
						value = "-" + value;
					}
					m_Sec3ThValue = SVStringValidate(value);
				}
				catch( svException ex)
				{
					if (this.DesignMode)
					{
						MessageBox.Show( ex.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						TeltaNexEventLog.TeltaNexLog.Log(TeltaNexEventLog.logMsgID.EmptyID,
												 TeltaNexEventLog.logType.Unspecified,
												 TeltaNexEventLog.logCategory.Operator,
												 TeltaNexEventLog.logPriority.Emergency,
												 DateTime.Now,
												 "SegMeter HighThresh Set Error",
												 ex.Message);
					}
					return; //Do not save anything
				}

				// Turns the threshold into a fraction of the position range. Example: min position
				// 0, max 100, threshold position 75 gives 0.75. If the range is zero or negative,
				// or the string is empty, the old fraction stays.
				float dValueRange = (float) (m_MaxPosition - m_MinPosition);
				if (dValueRange > 0)
				{
					if (!string.IsNullOrEmpty(m_Sec3ThValue))
					{
						double threshold = SVStrToVal(m_Sec3ThValue);
						double thpos = SVValToPos(threshold);
						m_Sec3Threshold = (float)((thpos - m_MinPosition)/dValueRange);
					}
				}

				InvalidateEx();
			}
		}

		[DisplayName("Mid Threshold"),
		PropertyOrder(260),
		Category("\t\t\t\tMeter"), 
		Description("The value at which the mid section ends and the lower section begins."),
		DefaultValue("")]
		public string Sec2ThValue
		{
			get
			{
				if (m_GainReduction && 
					!string.IsNullOrEmpty(m_Sec2ThValue) && 
					m_Sec2ThValue.StartsWith("-"))
				{
					return m_Sec2ThValue.Remove(0, 1);
				}
				else
				{
					return m_Sec2ThValue;
				}
			}
			set
			{
				try
				{
					if (NeedsLocalization) value = LocalizeUnitString(value);
					if (m_GainReduction && !string.IsNullOrEmpty(value) &&
						!value.StartsWith("-"))
					{
						value = "-" + value;
					}
					m_Sec2ThValue = SVStringValidate(value);
				}
				catch( svException ex)
				{
					if (this.DesignMode)
					{
						MessageBox.Show( ex.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						TeltaNexEventLog.TeltaNexLog.Log(TeltaNexEventLog.logMsgID.EmptyID,
												 TeltaNexEventLog.logType.Unspecified,
												 TeltaNexEventLog.logCategory.Operator,
												 TeltaNexEventLog.logPriority.Emergency,
												 DateTime.Now,
												 "SegMeter MidThresh Set Error",
												 ex.Message);
					}
					return; //Do not save anything
				}

				// The fraction is first taken from the value range; for example, min 0, max 10,
				// threshold 5 gives 0.5. When the position range is positive and the string is
				// non-empty, this is then replaced by the position-based fraction computed below.
				double valueRange = m_MaxValue - m_MinValue;
				if (valueRange > 0)
				{
					double threshold = SVStrToVal( m_Sec2ThValue);
					m_Sec2Threshold = (threshold - m_MinValue)/valueRange;
				}
						
				float dValueRange = (float) (m_MaxPosition - m_MinPosition);
				if (dValueRange > 0)
				{
					if (!string.IsNullOrEmpty(m_Sec2ThValue))
					{
						double threshold = SVStrToVal( m_Sec2ThValue);
						double thpos = SVValToPos(threshold);
						m_Sec2Threshold = (float)((thpos - m_MinPosition)/dValueRange);
					}
				}

				InvalidateEx();
			}
		}

		[PropertyOrder(280),
		Category("\t\t\t\tMeter"), 
		DefaultValue(typeof(Color),"Black"),
		DisplayName("Off Color"),
		Description("The color of 'off' Segments.")]
		public Color OffColor
		{
			// The getter returns the effective off color, which is grey while the value is
			// unreadable. The setter updates both the user color and the effective color.
			get{return m_BaseOffColor;}
			set
			{
				m_OffColor = value;
				m_BaseOffColor = value;
				InvalidateEx();
			}
		}

		[Category("\t\t\t\tMeter"), 
		DefaultValue(typeof(Color),"Gray"),
		PropertyOrder(285),
		DisplayName("Segment Border"),
		Description("The border color for each Segment.")]
		public Color SegBorder
		{
			get{return m_SegBorder;}
			set
			{
				m_SegBorder = value;
				InvalidateEx();
			}
		}

		[DisplayName("Segment Count"),
		Category("\t\t\t\tMeter"), 
		Description("The number of meter segments."),
		DefaultValue(8),
		PropertyOrder(290)]
		public int SegmentCount
		{
			get{return m_NumSegs;}
			set
			{
				// Values below 2 are ignored without any notice.
				if (value > 1)
				{
					m_NumSegs = value;
					InvalidateEx();
				}
			}
		}

		[PropertyOrder(300),
		DisplayName("Segment Height"),
		Description("The length of individual LEDs in the meter."),
		DefaultValue(10),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("\t\t\t\tMeter")]
		public int SegmentHeight
		{
			// Read-only; the value is whatever the last CalculateSpacing call produced.
			get{return m_SegHeight;}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Category("\t\t\t\tMeter"), 
		DisplayName("Segment Width"), 
		Description("The width of individual LEDs in the meter."),
		DefaultValue(20),
		PropertyOrder(310)]
		public int SegmentWidth
		{
			get{return m_SegWidth;}
		}


		[DefaultValue(2),
		Category("\t\t\t\tMeter"), 
		DisplayName("Top Border"), 
		Description("The distance between the top edge of the control and the top of the meter."),
		PropertyOrder(320)]
		public int TopBorder
		{
			get{return m_TopBorder;}
			set
			{
				// Borders must fit inside the current size. Out-of-range values are ignored with
				// no feedback.
				if ( value >= 0 && value < Height )
				{
					m_TopBorder = value;
					InvalidateEx();
				}
			}
		}

		[DisplayName("Bottom Border"),
		Category("\t\t\t\tMeter"), 
		Description("The distance between the bottom edge of the control and the bottom of the meter."),
		DefaultValue(2),
		PropertyOrder(330)]
		public int BottomBorder
		{
			get{return m_BottomBorder;}
			set
			{
				if ( value >= 0 && value < Height )
				{
					m_BottomBorder = value;
					InvalidateEx();
				}
			}
		}

		[Category("\t\t\t\tMeter"), 
		PropertyOrder(340),
		DisplayName("Left Border"),
		DefaultValue(2),
		Description("The distance between the left edge of the control and the left side of the meter.")]
		public int LeftBorder
		{
			get{return m_LeftBorder;}
			set
			{
				if ( value >= 0 && value < Width )
				{
					m_LeftBorder = value;
					InvalidateEx();
				}
			}
		}
		
		[DefaultValue(2),
		DisplayName("Right Border"),
		Description("The distance between the right edge of the control and the right side of the meter."),
		Category("\t\t\t\tMeter"), 
		PropertyOrder(350)]
		public int RightBorder
		{
			get{return m_RightBorder;}
			set
			{
				if ( value >= 0 && value < Width )
				{
					m_RightBorder = value;
					InvalidateEx();
				}
			}
		}

		[PropertyOrder(360),
		DisplayName("Segment Spacing"),
		Description("The distance between segments."),
		DefaultValue(2),
		Category("\t\t\t\tMeter")]
		public int SegmentSpacing
		{
			get { return m_SegSpacing;}
			set
			{
				if (value >= 0)
				{
					m_SegSpacing = value;
					InvalidateEx();
				}
			}
		}

		#endregion //Appearance


		#region - Scale -


		[Browsable( false),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public TickData[] DefaultTickData
		{
			get
			{
				// Returns null when the scale is hidden or there is no primary state variable. If
				// both range override strings are set, ticks span m_MinValue..m_MaxValue.
				// Otherwise they span the variable's full Min..Max, converted to units.
				StateVariable sv = GetPrimarySV();				
				if (m_DisplayScale && sv != null)
				{
					if(!string.IsNullOrEmpty(m_svMaxStr) && !string.IsNullOrEmpty(m_svMinStr))
					{
						return sv.UnitTics(m_TickCount,0,m_MinValue,m_MaxValue);
					}
					//the user did not override our range, use the whole range given
					double sMin = sv.ValueToUnitValue(sv.Min);
					double sMax = sv.ValueToUnitValue(sv.Max);
					return sv.UnitTics(m_TickCount,0,sMin,sMax);
				}
				else
				{
					return null;
				}
			}
		}

		[Category("\t\t\tScale"), 
		PropertyOrder(200),
		DisplayName("Display Scale"),
		Description("Enable display of scale."),
		DefaultValue(false)]
		public bool DisplayScale
		{
			get{return m_DisplayScale;}
			set
			{
				m_DisplayScale = value;
				// Default ticks are rebuilt only when no custom scale is in use, so turning the
				// scale on does not discard custom ticks.
				if (m_customScaleMode == CustomScaleMode.None)
				{
					// use default scaling
					m_ScaleData = DefaultTickData;
				}
				InvalidateEx();
				
			}
		}

		[Category("\t\t\tScale"), 
		TypeConverter( typeof(TeltaNexFontContverter)),
		Editor(typeof(FontEditor),typeof(UITypeEditor)),		
		DisplayName("Font"),
		Description("The font used for the scale labels."),
		DefaultValue(typeof(Font), "Verdana"),
		PropertyOrder(210)]
		public override Font Font
		{
			get{return base.Font;}
			set 
			{
				base.Font = value;
				InvalidateEx();
			}
		}

		[Category("\t\t\tScale"), 
		DefaultValue(typeof(Color),"White"),
		DisplayName("Fore Color"),
		Description("The text color used for the scale labels."),
		PropertyOrder(220)]
		public override Color ForeColor
		{
			get{return base.ForeColor;}
			set 
			{
				base.ForeColor = value;
				InvalidateEx();
			}
		}

		[Browsable( false),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public CustomScaleMode ScaleMode
		{
			// Changing the mode neither rebuilds ticks nor repaints; callers set TickData
			// themselves.
			get{return m_customScaleMode;}
			set { m_customScaleMode = value; }
		}

		[Browsable(false),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden)]
		public TickData[] TickData
		{
			get 
			{
				return m_ScaleData;
			}
			set 
			{
				m_ScaleData = value;
				InvalidateEx();
			}
		}

		[Category("\t\t\tScale"), 
		DefaultValue(typeof(ScaleLoc),"RIGHT_OR_BOTTOM"),
		TypeConverter( typeof(EnumDescConverter)),
		PropertyOrder(230),
		DisplayName("Scale Location"),
		Description("Placement for the scale (must be enabled first).")]
		public ScaleLoc ScaleLocation
		{
			get{return m_ScaleLoc;}
			set
			{
				m_ScaleLoc = value;
				InvalidateEx();
			}
		}

		[PropertyOrder(240),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden),
		Category("\t\t\tScale"),
		TypeConverter( typeof(ThisScaleConverter)),
		DisplayName("Custom Ticks"),
		Description("What custom ticks (if any) does the control use?"),
		Editor("TELTANEX.VALRIBEX.Controls.CustomScaleEditor",typeof(UITypeEditor))]
		public TeltaNexSegMeter CustomScale
		{
			// Returns the control itself so the custom scale editor can work on it; the setter
			// does nothing.
			get{return(this);}
			set {}
		}

		[Category("\t\t\tScale"),
		PropertyOrder(250),
		DefaultValue(10),
		DisplayName("Scale Count"),
		Description("Number of scale entries to display.")]
		public int TickCount
		{
			get
			{
				return m_TickCount;
			}
			set
			{
				// Zero or negative counts are ignored. A valid count rebuilds the default ticks
				// unless a custom scale is active.
				if (value > 0)
				{
					m_TickCount = value;
					if (m_customScaleMode == CustomScaleMode.None)
					{
						m_ScaleData = DefaultTickData;
					}
					InvalidateEx();
				}
			}
		}

		
		[Category("\t\t\tScale"),
		PropertyOrder(260),
		DisplayName("Scale Space"),
		DefaultValue(20),
		Description("Space to allocate for the scale.")]
		public int ScaleSpace
		{
			get
			{
				return m_ScaleSpace;
			}
			set
			{
				// Accepts 1 to Width−1 pixels. The same space is subtracted from segment height in
				// horizontal layouts, and the check is against Width in every orientation.
				if (value > 0 && value < Width)
				{
					m_ScaleSpace = value;
					InvalidateEx();
				}
			}
		}

		#endregion //Scale


		#region - Runtime Only -

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public double Position
		{
			get
			{
				return m_MeterPosition;
			}
			set
			{
				// At runtime DrawFast recomputes the position through CalculatePositions, so a
				// value set here only lasts until the next paint.
				m_MeterPosition = value;
				this.InvalidateEx();
			}
		}

		#endregion //Runtime Only

		#region Event Handlers

		protected override void OnVisibleChanged(EventArgs e)
		{
			// Clears each item's Tag and pushes its current value through
			// StateVariableValueChanged, then recomputes the position. The base handler runs only
			// when e is non-null, so passing null refreshes the control without raising
			// VisibleChanged.
			foreach(StateVariableItem svItem in _StateVariableItems)
			{
				svItem.Tag = false;
				StateVariableValueChanged(svItem.OBJ, svItem.svID);
			}
			CalculatePositions();

			if (e != null)
			{
				base.OnVisibleChanged(e);
			}
		}

		#endregion //Event Handlers

		#region Overrides

		/// <summary>
		/// Update Ticks and Segments
		/// </summary>
		protected override void UpdateControl(double deltaSecs)
		{
			// Only schedules a repaint; the position itself is recomputed inside DrawFast.
			InvalidateEx();
		}

		/// <summary>
		/// Draw control
		/// </summary>
		public override void Draw( Graphics gr)
		{
			UndoExTransparentStyle();

			// The background, segments and highlight are composed off-screen in a
			// premultiplied-ARGB bitmap, then copied in one call. The bitmap and its Graphics are
			// disposed only after the copy.
			Bitmap bmp = new Bitmap( Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			Graphics dc = Graphics.FromImage( bmp);
				
			DrawBackground( bmp,dc);			
			DrawFast( dc);
			DrawHighlightImage( dc, bmp, ClientRectangle);
		
			gr.DrawImageUnscaled( bmp, 0, 0, Width, Height);

			dc.Dispose();
			bmp.Dispose();
		}


		/// <summary>
		/// Draw control
		/// </summary>
		public void DrawFast( Graphics dc)
		{
			// In the designer the position is forced to 1, so every segment appears fully lit as a
			// preview. At runtime the background is drawn and the position is recomputed from
			// state.
			if (!DesignMode)
			{
				DrawFastBackground( dc);
			}

			if (DesignMode)
			{
				m_MeterPosition = 1;
			}
			else
			{
				CalculatePositions();
			}

			// NaN is drawn as 0, so all segments show as off.
			double pos = double.IsNaN(m_MeterPosition) ? 0 : m_MeterPosition; 

			// Draw position
			bool isVertical = m_Orientation == MeterOrientation.Bottom_to_Top || m_Orientation == MeterOrientation.Top_to_Bottom;
			// CalculateSpacing sets m_SegHeight and m_SegWidth, may enlarge the control, and
			// returns the length the segment stack uses along the meter's axis.
			int spacing = CalculateSpacing(isVertical);
			
			int segX = 0;
			int segY = 0;
			int vertOffset;
			int midLength;

			switch (m_Orientation)
			{
				case MeterOrientation.Bottom_to_Top: 
					segX = m_LeftBorder;
					// The stack is centered along its axis and the first segment is drawn at the
					// bottom. Example: Height 160, 8 segments, spacing 2, borders 2 give segment
					// height 17 and used length 150. That makes vertOffset 5 and segY = 160−5−17−1
					// = 137. Each next segment sits 19 higher, so the last one starts at y = 4.
					vertOffset = (this.Height - spacing)/2;
					segY = this.Height - vertOffset - m_SegHeight - 1;
					
					
					break;
				case MeterOrientation.Top_to_Bottom:
					segX = m_LeftBorder;
					// Top_to_Bottom starts at the same centering offset, measured from the top.
					midLength = (this.Height - spacing)/2;
					segY = midLength;
					break;
				case MeterOrientation.Left_to_Right: 
					int horizOffset = (this.Width - spacing)/2;
					segX = horizOffset; 
					segY = m_TopBorder;
					break;
				case MeterOrientation.Right_to_Left:
					// Mirror of Bottom_to_Top: the first segment is the rightmost one and later
					// segments move left.
					int offset = (this.Width - spacing)/2;
					segX = this.Width - offset - m_SegWidth - 1; 
					segY = m_TopBorder;
					break;
			}

			// Prepares the brushes for drawing the LEDs
			SolidBrush brush;
			Pen borderPen;
			// Black fallbacks so the brush and pen are never null when they are disposed after the
			// loop.
			brush = new SolidBrush(Color.Black);
			borderPen = new Pen(brush,1);
			SolidBrush onBrush = new SolidBrush(Color.Empty);

			// Prepares the border brush for use in drawing loop
			if (m_SegBorder != Color.Transparent)
			{
				// The outline color is passed through AdjustColor with greyMatrix before the pen
				// is built.
				brush = new SolidBrush( AdjustColor( m_SegBorder, greyMatrix));			
				borderPen = new Pen(brush,1);
			}

			// Each segment covers deltaPos of the range; segment i starts at threshold i ×
			// deltaPos, which is advanced at the end of each pass.
			double deltaPos = 1.0/m_NumSegs;
			double threshold = 0;
			for (int i = 0; i < m_NumSegs; i++)
			{
				Rectangle r = DetermineSegmentRect(segX, segY, isVertical);
				Rectangle r2;

				// Draw outer border
				if (m_SegBorder != Color.Transparent)
				{
					dc.DrawRectangle( borderPen, r);
					r2 = r;
					r2.X++;
					r2.Y++;
					r2.Width--;
					r2.Height--;
				}
				else
				{
					r2 = r;
				}

				// The section color is chosen from the segment's start fraction: high is tested
				// first, then mid, and low is used otherwise.
				Color nextColor = m_Sec1Color;
				if (m_Sec3Threshold != -1 && threshold >= m_Sec3Threshold)
				{
					nextColor = m_Sec3Color;
				}
				else if (m_Sec2Threshold != -1 && threshold >= m_Sec2Threshold)
				{
					nextColor = m_Sec2Color;
				}

				// A segment is off if pos is at or below its start and fully on if pos is past its
				// end; otherwise it is blended. Example: 8 segments, pos 0.3. Segments 0–1 are on.
				// Segment 2 (start 0.25) is blended at (0.3−0.25)/0.125 = 0.4. Segments from 3
				// onward are off.
				if (pos <= threshold)
				{
					onBrush = new SolidBrush(m_BaseOffColor);
				}
				else if (pos > (threshold + deltaPos))
				{
					onBrush = new SolidBrush(nextColor);
				}
				else
				{
					double colorPos = (pos - threshold)/deltaPos;
					onBrush = new SolidBrush(ModifyColor(nextColor, colorPos));
				}

				// When an outline was drawn, r2 is inset one pixel so the fill does not cover it.
				dc.FillRectangle(onBrush,r2);

				// Increment Segment coordinates for next LED
				switch (m_Orientation)
				{
					// Steps to the next segment by one segment length plus spacing, in the
					// direction the orientation grows.
					case MeterOrientation.Bottom_to_Top: 
						segY -= m_SegHeight + m_SegSpacing;
						break;
					case MeterOrientation.Top_to_Bottom:
						segY += m_SegHeight + m_SegSpacing;
						break;
					case MeterOrientation.Left_to_Right: 
						segX += m_SegWidth + m_SegSpacing;
						break;
					case MeterOrientation.Right_to_Left:
						segX -= m_SegWidth + m_SegSpacing;
						break;
				}

				// Draw the tick if we have one
				if (m_DisplayScale && m_ScaleData != null)
				{
					// Ticks are drawn by ScaleHelper, using the position range together with
					// orientation, location and fore color.
					ScaleHelper.DrawScale(dc, this, m_ScaleData, m_ScaleSpace, m_MaxPosition, m_MinPosition, m_Orientation, m_ScaleLoc, this.ForeColor);
				}
				threshold += deltaPos;
			}
			
			// Dispose brushes
			brush.Dispose();
			borderPen.Dispose();
			onBrush.Dispose();

			// Unless OverrideAlert is set, an attached control shows AlertIcon and a detached one
			// shows AlertIconRed. The icon is drawn top-centered on vertical meters and at the
			// left, vertically centered, on horizontal ones.
			if (!OverrideAlert)
			{
				if ( _controlAttachMode == ControlAttachMode.Attached)
				{
					if (isVertical)
					{
						dc.DrawImage(AlertIcon, Width / 2 - AlertIcon.Width / 2, 2 );
					}
					else //Horizontal
					{
						dc.DrawImage(AlertIcon, 2, Height / 2 - AlertIcon.Width / 2);
					}
				}
				else if (_controlAttachMode == ControlAttachMode.Detached)
				{
					if (isVertical)
					{
						dc.DrawImage(AlertIconRed, Width / 2 - AlertIconRed.Width / 2, 2 );
					}
					else //Horizontal
					{
						dc.DrawImage(AlertIconRed, 2, Height / 2 - AlertIconRed.Width / 2);
					}
				}
			}

			
			
		}

		#endregion

		#region Private Helper Functions

		/// <summary>
		/// Determines the rectangle of the segment at the given location, leaving room for the scale.
		/// </summary>
		/// <param name="x">The left edge of the segment</param>
		/// <param name="y">The top edge of the segment</param>
		/// <param name="isVertical">If the meter is vertical or horizontal</param>
		/// <returns>The Segment Rectangle</returns>
		private Rectangle DetermineSegmentRect( int x, int y, bool isVertical)
		{
			// With the scale on, the segment loses m_ScaleSpace across its thickness and is
			// shifted by it unless ScaleLoc is NONE. Example: a vertical meter 40 wide with
			// borders of 2 has segment width 35. With a scale space of 20 it is drawn at x+20 with
			// width 15.
			Rectangle r = new Rectangle();

			r.X = x;
			r.Y = y;
			r.Width  = m_SegWidth;
			r.Height = m_SegHeight;

			if (m_DisplayScale)
			{
				if (isVertical)
				{
					r.X = m_ScaleLoc == ScaleLoc.NONE ? x : x + m_ScaleSpace;
					r.Width -= m_ScaleSpace;
				}
				else
				{
					r.Y = m_ScaleLoc == ScaleLoc.NONE ? y : y + m_ScaleSpace;
					r.Height -= m_ScaleSpace;
				}
			}
			return r;
		}
		
		/// <summary>
		/// Given a color, modifies it such that it represents a point specified (i.e. how on should it be)
		/// </summary>
		/// <param name="baseColor">The color you want to modify</param>
		/// <param name="delta">The point position (0 &lt;= delta &lt;= 1)</param>
		/// <returns>The modified color</returns>
		private Color ModifyColor(Color baseColor, double delta)
		{
			// Do red
			int R = (int)(baseColor.R * delta + m_OffColor.R * (1-delta));
			if( R > 255 )
				R = 255;
			else if( R < 0 )
				R = 0;

			// Do green
			int G = (int)(baseColor.G * delta + m_OffColor.G * (1-delta));
			if( G > 255 )
				G = 255;
			else if( G < 0 )
				G = 0;

			// Do blue
			int B = (int)(baseColor.B * delta + m_OffColor.B * (1-delta));
			if( B > 255 )
				B = 255;
			else if( B < 0 )
				B = 0;

			return Color.FromArgb(R, G, B);
		}

		
		/// <summary>
		/// Calculates spacing, and adjusts Width and Height properties if not big enough for border
		/// </summary>
		/// <param name="isVertical">If the meter is vertical or horizontal</param>
		/// <returns>The total space used up by the segments</returns>
		private int CalculateSpacing(bool isVertical)
		{
			// Enforces a minimum of 3 pixels per segment and grows the control if it is too small.
			// The segment length is an integer division, so the leftover pixels become the
			// centering offset used in DrawFast.
			int usedLength = 0;
			if (isVertical)
			{
				// Correct our length
				int minLength = (3 * m_NumSegs) + ((m_NumSegs - 1) * m_SegSpacing) + m_TopBorder + m_BottomBorder;
				if (Height < minLength)
				{
					Height = minLength;
				}

				m_SegHeight = (Height - m_TopBorder - m_BottomBorder - ((m_NumSegs - 1) * m_SegSpacing))/m_NumSegs;
				usedLength = ((m_NumSegs - 1) * m_SegSpacing) + (m_NumSegs * m_SegHeight);

				// Correct our width
				int minWidth = 3 + m_LeftBorder + m_RightBorder;
				if (Width < minWidth)
				{
					Width = minWidth;
				}
				// The extra −1 keeps the outline inside the control, because DrawRectangle covers
				// one pixel more than the rectangle's width and height.
				m_SegWidth = Width - m_LeftBorder - m_RightBorder - 1;
			}
			else
			{
				// Correct our length
				int minLength = 3 + m_TopBorder + m_BottomBorder;
				if (Height < minLength)
				{
					Height = minLength;
				}
				// Horizontal layout mirrors the vertical one: the thickness comes from the top and
				// bottom borders, and the segments share the width.
				m_SegHeight = Height - m_TopBorder - m_BottomBorder - 1;

				// Correct our width
				int minWidth = (m_NumSegs * 3) + ((m_NumSegs - 1) * m_SegSpacing) + m_RightBorder + m_LeftBorder;
				if (Width < minWidth)
				{
					Width = minWidth;
				}

				m_SegWidth = (Width - m_RightBorder - m_LeftBorder - ((m_NumSegs - 1) * m_SegSpacing))/m_NumSegs;
				usedLength = ((m_NumSegs - 1) * m_SegSpacing) + (m_NumSegs * m_SegWidth);
			}

			return usedLength;
		}

		#endregion

		#region - DynamicValue Handlers

        /// <summary>
        /// Converts the threshold values to the current units.
        /// </summary>
		protected override void ValueUnitChanged()
		{
			// Rewrites both threshold strings into the current units and Format so the displayed
			// text matches the new unit. The fractions are not recomputed here. In the designer on
			// a custom control panel, the grid rows are refreshed.
			base.ValueUnitChanged();

			StateVariable sv = GetPrimarySV();
			if (sv != null)
			{
				eSvUnits currUnits = GetSVUnits(sv);
				
				if (!string.IsNullOrEmpty(m_Sec2ThValue))
				{
					m_Sec2ThValue = sv.ConvertUnitStringTo(m_Sec2ThValue, currUnits, Format);
				}
				if (!string.IsNullOrEmpty(m_Sec3ThValue))
				{
					m_Sec3ThValue = sv.ConvertUnitStringTo(m_Sec3ThValue, currUnits, Format);
				}
				
				if (InCustomControlPanel && DesignMode)
				{
					RefreshPropertyGrid("Sec2ThValue");
					RefreshPropertyGrid("Sec3ThValue");
				}
			}
		}

		#endregion //Dynamic Value Handler

		
		#region Position

		/// <summary>
		/// Derives position from state variable
		/// </summary>
		protected void CalculatePositions()
		{
			double res = 0f;

			if ((this._StateVariableItems != null) && (this._StateVariableItems.Count > 0) )
			{
				// With a value assembly, the cached state of each item is collected in list order
				// and passed to the compiled method. Its result is turned into a position through
				// the primary variable, or becomes 0 if there is none. Without an assembly, the
				// primary item's cache is used as is.
				if (m_ValueAssem != null)
				{
					// Build state array
					double[] state = new double[_StateVariableItems.Count];
					for (int i=0; i<_StateVariableItems.Count;i++)
					{
						StateVariableItem svItem = (StateVariableItem)_StateVariableItems[i];
						state[i] = svItem.stateCache;
						// Clearing Tag on each consumed item marks its value as used.
						svItem.Tag = false;
					}

					// Input state into method, get output
					res = (double)m_ValueAssem._method.Invoke(
						m_ValueAssem._inst, 
						new object[] {state});

					StateVariable sv = GetPrimarySV();
					if (sv != null)
					{
						res = sv.UnitValToPos( res);
					}
					else
					{
						res = 0;
					}
				}
				else
				{
					StateVariableItem svItem = GetPrimarySVItem();
					res = svItem.stateCache;
					svItem.Tag = false;
				}
			}

			// Converts to a relative position. Gain reduction then inverts it, so 0.2 becomes 0.8
			// and the meter fills from the other end.
			res = UnitPosToRelativePos(res);
			if (m_GainReduction)
			{
				res = 1-res;
			}
			this.m_MeterPosition = res;
		}
       
        /// <summary>
        /// Recalculates the default scale and the thresholds when the range has changed.
        /// </summary>
		public override void StateVariableMinMaxChanged(eSvChangeType type)
		{
			base.StateVariableMinMaxChanged(type);
			

			// Default ticks follow the new range unless a custom scale is active. Both threshold
			// fractions are then recomputed from their strings against the new position range,
			// provided a primary variable exists and the range is positive.
			if (m_customScaleMode == CustomScaleMode.None)
			{
				// use default scaling
				m_ScaleData = DefaultTickData;
			}

			StateVariable sv = GetPrimarySV();
			if (sv == null)
			{
				return;
			}

			float dValueRange = (float) (m_MaxPosition - m_MinPosition);
			if (dValueRange > 0)
			{
				if (!string.IsNullOrEmpty(m_Sec3ThValue))
				{
					double threshold = SVStrToVal(m_Sec3ThValue);
					double thpos = SVValToPos(threshold);
					m_Sec3Threshold = (float)((thpos - m_MinPosition)/dValueRange);
				}

				if (!string.IsNullOrEmpty(m_Sec2ThValue))
				{
					double threshold = SVStrToVal(m_Sec2ThValue);
					double thpos = SVValToPos(threshold);
					m_Sec2Threshold = (float)((thpos - m_MinPosition)/dValueRange);
				}
			}
		
		}

		#endregion //Position

		#region - Access Changed -

		/// <summary>
		/// Cache Off Color
		/// </summary>
		public override void StateVariableAccessChanged()
		{
			base.StateVariableAccessChanged();

			// While the value is unreadable the control is greyed and off segments use a fixed
			// grey. m_OffColor is kept, so access returning restores it; partly lit segments still
			// blend from m_OffColor.
			Greyed = !IsReadable;
			if (IsReadable)
			{
				m_BaseOffColor = m_OffColor;
			}
			else
			{
				m_BaseOffColor = Color.FromArgb(120,120,120);
			}
		}

		#endregion //Access Changed

		#region - Detach -

		/// <summary>
		/// Clear the scale upon detaching
		/// </summary>
		public override void Detach()
		{
			base.Detach();

			// Detaching discards all scale state, including custom ticks, and turns the scale off.
			m_ScaleData = null;
			m_customScaleMode = CustomScaleMode.None;
			m_DisplayScale = false;
		}

		#endregion //Detach

		#region - Serialization -

		/// <summary>
		/// Hide certain properties
		/// </summary>
		public override ArrayList HiddenProperties
		{
			get
			{
				// Extends the base list with inherited properties that this control hides from
				// editing and saving.
				ArrayList hiddenProperties = base.HiddenProperties;

				hiddenProperties.Add("AccessibleDescription");
				hiddenProperties.Add("AccessibleName");
				hiddenProperties.Add("AccessibleRole");
				hiddenProperties.Add("RightToLeft");
				hiddenProperties.Add("AllowDrop");
				hiddenProperties.Add("ContextMenu");
				hiddenProperties.Add("Enabled");
				hiddenProperties.Add("ImeMode");
				hiddenProperties.Add("Locked");
				hiddenProperties.Add("CausesValidation");
				hiddenProperties.Add("Modifiers");

				// force these hidden in case they show up in old version saved panels
				hiddenProperties.Add("AutoScroll");
				hiddenProperties.Add("AutoScrollMargin");
				hiddenProperties.Add("AutoScrollMinSize");

				hiddenProperties.Add("Position");
				hiddenProperties.Add("Cursor");
				hiddenProperties.Add("Visible");
				hiddenProperties.Add("DynamicProperties");
				hiddenProperties.Add("Tag");
				hiddenProperties.Add("DataBindings");
				hiddenProperties.Add("Anchor");
				hiddenProperties.Add("Dock");
				hiddenProperties.Add("DockPadding");
				hiddenProperties.Add("BackgroundImage");
				hiddenProperties.Add("BackgroundImageInfo");
				hiddenProperties.Add("TabStop");
				hiddenProperties.Add("TabIndex");
				hiddenProperties.Add("TabStopUser");
				hiddenProperties.Add("TabIndexUser");
				return hiddenProperties;
			}
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);

			h.Add("Orientation", m_Orientation.ToString());
			// Segment size is written out even though CalculateSpacing recomputes it on the next
			// draw.
			h.Add("SegHeight", m_SegHeight.ToString() );
			h.Add("SegWidth", m_SegWidth.ToString());
			h.Add("TopBorder", m_TopBorder.ToString());
			h.Add("BottomBorder", m_BottomBorder.ToString());
			h.Add("LeftBorder", m_LeftBorder.ToString());
			h.Add("RightBorder", m_RightBorder.ToString());
			h.Add("SegSpacing", m_SegSpacing.ToString());
			h.Add("SegmentCount", m_NumSegs.ToString());
			h.Add("OffColor", Safe.FromColor( m_OffColor));
			h.Add("SegBorder", Safe.FromColor( m_SegBorder));
			h.Add("Sec1Color", Safe.FromColor( m_Sec1Color));
			h.Add("Sec2Color", Safe.FromColor( m_Sec2Color));
			h.Add("Sec3Color", Safe.FromColor( m_Sec3Color));
			// The getters are used here, not the fields, so gain-reduction thresholds are saved
			// without the leading minus. On load the minus is put back, as the setters do.
			h.Add("Sec2Threshold", FormatInCurrentLocale(Sec2ThValue));
			h.Add("Sec3Threshold", FormatInCurrentLocale(Sec3ThValue));
			h.Add("DisplayScale", m_DisplayScale.ToString());
			h.Add("CustomScaleMode", m_customScaleMode.ToString());
			h.Add("ScaleLoc", m_ScaleLoc.ToString());
			h.Add("TickCount", m_TickCount.ToString());
			h.Add("ScaleSpace", m_ScaleSpace.ToString());
			h.Add("Version", Version.ToString());
		}

		/// <summary>
		/// Write custom scale details
		/// </summary>
		public override void WriteComplexProperties(XmlTextWriter w)
		{
			// Custom ticks are written only in a custom scale mode and only when some exist. The
			// Length attribute lets the reader size its array before reading. Base complex
			// properties follow.
			if (m_customScaleMode != CustomScaleMode.None)
			{
				if (m_ScaleData != null && m_ScaleData.Length > 0)
				{
					w.WriteStartElement( "ComplexProperties");
					w.WriteAttributeString( "Tag", "CustomScale");
					w.WriteAttributeString( "Length", m_ScaleData.Length.ToString());
					foreach(TickData d in m_ScaleData)
					{
						w.WriteStartElement( "Tick");
						w.WriteAttributeString( "Major", d.major.ToString());
						w.WriteAttributeString( "Pos", d.position.ToString());
						w.WriteAttributeString( "Label", d.label);
						w.WriteEndElement();
					}
					w.WriteEndElement();
				}
			}
			base.WriteComplexProperties(w);
		}

		
		
		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);

			// CustomScaleMode is read first because the DisplayScale and TickCount setters below
			// rebuild default ticks only when the mode is None; reading it later would let them
			// overwrite custom ticks.
			m_customScaleMode = (CustomScaleMode) Safe.ToEnum(typeof(CustomScaleMode), h["CustomScaleMode"],   m_customScaleMode);
			m_Orientation	= (MeterOrientation)Safe.ToEnum(typeof(MeterOrientation), h["Orientation"],	   m_Orientation);
			// These values are assigned straight to fields, so the setters' range checks and
			// repaint do not run.
			m_SegHeight		= Safe.ToInt(h["SegHeight"],	 m_SegHeight);
			m_SegWidth		= Safe.ToInt(h["SegWidth"],		 m_SegWidth);
			m_TopBorder		= Safe.ToInt(h["TopBorder"],	 m_TopBorder);
			m_BottomBorder	= Safe.ToInt(h["BottomBorder"],	 m_BottomBorder);
			m_LeftBorder	= Safe.ToInt(h["LeftBorder"],	 m_LeftBorder);
			m_RightBorder	= Safe.ToInt(h["RightBorder"],	 m_RightBorder);
			m_SegSpacing	= Safe.ToInt(h["SegSpacing"],	 m_SegSpacing);
			m_NumSegs		= Safe.ToInt(h["SegmentCount"],	 m_NumSegs);
			m_OffColor		= Safe.ToColor(h["OffColor"],	 m_OffColor);
			m_SegBorder		= Safe.ToColor(h["SegBorder"],	 m_SegBorder);
			m_Sec1Color		= Safe.ToColor(h["Sec1Color"],	 m_Sec1Color);
			m_Sec2Color		= Safe.ToColor(h["Sec2Color"],	 m_Sec2Color);
			m_Sec3Color		= Safe.ToColor(h["Sec3Color"],	 m_Sec3Color);
			m_Sec2ThValue	= Safe.ToString(h["Sec2Threshold"],	 m_Sec2ThValue);
			m_Sec3ThValue	= Safe.ToString(h["Sec3Threshold"],	 m_Sec3ThValue);
			// Saved thresholds carry no minus, so it is put back under gain reduction; the
			// fractions themselves are recomputed later by range changes.
			if (m_GainReduction && !string.IsNullOrEmpty(m_Sec2ThValue) && !m_Sec2ThValue.StartsWith("-")) m_Sec2ThValue = "-" + m_Sec2ThValue;
			if (m_GainReduction && !string.IsNullOrEmpty(m_Sec3ThValue) && !m_Sec3ThValue.StartsWith("-")) m_Sec3ThValue = "-" + m_Sec3ThValue;
			// Scale settings go through their setters, so they are validated and default ticks are
			// rebuilt where allowed.
			DisplayScale	= Safe.ToBool(h["DisplayScale"], m_DisplayScale);
			ScaleLocation	= (ScaleLoc) Safe.ToEnum(typeof(ScaleLoc), h["ScaleLoc"],   m_ScaleLoc);
			TickCount		= Safe.ToInt(h["TickCount"],	 m_TickCount);
			ScaleSpace		= Safe.ToInt (h["ScaleSpace"],	 m_ScaleSpace);

			// Restored through PositionEquation, which writes ValueEquation.
			PositionEquation = Safe.ToString(h[ "PositionEquation"], PositionEquation);
		}
		
		public override void ReadComplexProperties(XmlTextReader r, string tag)
		{
			if (tag == "CustomScale")
			{
				// Length must be at least the number of Tick elements, because ticks fill the
				// preallocated array in document order. Reading stops at the closing
				// ComplexProperties element.
				int length = int.Parse(r.GetAttribute("Length"));
				m_ScaleData = new TickData[length];
				int index = 0;
				while(r.Read())
				{
					if (r.NodeType == XmlNodeType.Element)
					{
						if (r.Name == "Tick")
						{
							m_ScaleData[index].major = Safe.ToBool(r.GetAttribute("Major"));
							m_ScaleData[index].position = Safe.ToDouble(r.GetAttribute("Pos"));
							m_ScaleData[index].label = r.GetAttribute("Label");
							index++;
						}
					}
					else if(r.NodeType == XmlNodeType.EndElement)
					{
						if (r.Name == "ComplexProperties")
						{
							break;
						}
					}
				}
			}
			else
			{
				// Any tag other than CustomScale is left to the base class.
				base.ReadComplexProperties(r, tag);
			}
		}

		#endregion //Serialization
	}
}
