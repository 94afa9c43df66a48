/*
 * Draws a dial meter as a ring of separate segments lit from the start angle clockwise up to the
 * current reading. The nested SegDialGuts holds the geometry and colors and paints the segments.
 * The control turns state-variable values into a 0..1 fraction in CalculatePositions and hands it
 * to SegDialGuts.Draw through DrawFast. The threshold strings the user types are turned into
 * fractions against the current min/max positions, and are recomputed when those limits change.
 * EndAngle is not persisted: ReadProperties rebuilds it from the start angle, segment count and
 * the two saved angles.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Collections;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{	
	/// <summary>
	/// Segmented Dial Meter based Control  
	/// </summary>
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.SegDial.bmp"),
	 ToolboxName("Meter - Segmented Dial"),
	 TeltaNexControl, Description("Segmented Dial Control"),
	 ToolboxOrder(65),
	 Designer(typeof(TeltaNexBaseDesigner))]
	public class TeltaNexSegDial:TeltaNexMeterBase, IDrawFastControl
	{
		/// <summary>
		/// Holds every geometric and color setting for the dial and renders it. It has no link to
		/// state variables and knows only the fraction passed to Draw.
		/// </summary>
		internal class SegDialGuts
		{
			private int m_height;
			private int m_width;
			/// <summary>
			/// Radii are fractions of half the smaller client side, so 1.0 reaches the edge of the
			/// largest centered circle.
			/// </summary>
			private double m_OuterRadius;
			private double m_InnerRadius;
			/// <summary>
			/// Angles are in degrees, measured clockwise with 0 straight up; SegAngle is derived
			/// from the other three and NumSegs.
			/// </summary>
			private double m_StartAngle;
			private double m_EndAngle;
			private double m_SepAngle;
			private double m_SegAngle;
			private int m_NumSegs;
			private Color m_SegBorderColor;
			/// <summary>
			/// OffColor is the configured off color and is used for partly lit segments.
			/// BaseOffColor fills fully off segments and is switched to grey while the control is
			/// unreadable.
			/// </summary>
			private Color m_OffColor;
			private Color m_BaseOffColor;
			private Color m_Sec1Color;
			private Color m_Sec2Color;
			private Color m_Sec3Color;
			/// <summary>
			/// Thresholds are fractions of the dial, 0..1, compared against each segment's starting
			/// fraction; a value of -1 turns that section off.
			/// </summary>
			private double m_Sec2Threshold = 0.5;
			private double m_Sec3Threshold = 0.75;

			public SegDialGuts()
			{
				// Two presets: one for controls created on the CC panel (26 thin segments, no
				// border) and one otherwise (12 segments with a gray border).
				if (TeltaNexMeterBase.CreatingControlOnCCPanel)
				{
					m_OuterRadius = 1.0;
					m_InnerRadius = 0.75;
					m_StartAngle = -135;
					m_EndAngle = 135;
					m_SepAngle = 4;
					m_SegAngle = 20;
					m_NumSegs = 26;
					m_SegBorderColor = Color.Transparent;
					m_OffColor = Color.Black;
					m_BaseOffColor = Color.Black;
					m_Sec1Color = Color.FromArgb(0, 225, 0);
					m_Sec2Color = Color.FromArgb(225, 225, 0);
					m_Sec3Color = Color.FromArgb(225, 0, 0);
				}
				else
				{
					m_OuterRadius = 1.0;
					m_InnerRadius = 0.6;
					m_StartAngle = -135;
					m_EndAngle = 135;
					m_SepAngle = 2;
					m_SegAngle = 20;
					m_NumSegs = 12;
					m_SegBorderColor = Color.Gray;
					m_OffColor = Color.Black;
					m_BaseOffColor = Color.Black;
					m_Sec1Color = Color.Lime;
					m_Sec2Color = Color.Yellow;
					m_Sec3Color = Color.OrangeRed;
				}
				// The literal 20 set above is replaced here, so the segments and gaps exactly fill
				// the arc. With the second preset: (270 - 11*2)/12 = 20.667 degrees.
				m_SegAngle = CalculateSegAngle(m_NumSegs, m_StartAngle, m_EndAngle, m_SepAngle);
			}

			/// <summary>
			/// Splits the arc after removing count-1 gaps. Example: span 270, 26 segments, gap 4
			/// gives (270 - 100)/26 = 6.54 degrees. A negative result means the gaps alone exceed
			/// the arc; the control's setters reject any result that is not positive.
			/// </summary>
			public double CalculateSegAngle(int count, double startAngle, double endAngle, double sepAngle)
			{
				double angle = endAngle - startAngle;
				double sep = (double)(count-1) * sepAngle;
				angle -= sep;
				double res = angle = angle / count;
				return res;
			}

			public int Height
			{
				get { return m_height; }
				set { m_height = value; }
			}

			public int Width
			{
				get { return m_width; }
				set { m_width = value; }
			}

			public double OuterRadius
			{
				get { return m_OuterRadius; }
				set { m_OuterRadius = value; }
			}

			public double InnerRadius
			{
				get { return m_InnerRadius; }
				set { m_InnerRadius = value; }
			}

			public double StartAngle
			{
				get { return m_StartAngle; }
				set { m_StartAngle = value; }
			}

			public double EndAngle
			{
				get { return m_EndAngle; }
				set { m_EndAngle = value; }
			}

			public double SepAngle
			{
				get { return m_SepAngle; }
				set { m_SepAngle = value; }
			}

			public double SegAngle
			{
				get { return m_SegAngle; }
				set { m_SegAngle = value; }
			}

			public int NumSegs
			{
				get { return m_NumSegs; }
				set { m_NumSegs = value; }
			}

			public Color SegBorderColor
			{
				get { return m_SegBorderColor; }
				set { m_SegBorderColor = value; }
			}

			public Color OffColor
			{
				get { return m_OffColor; }
				set { m_OffColor = value; }
			}

			public Color BaseOffColor
			{
				get { return m_BaseOffColor; }
				set { m_BaseOffColor = value; }
			}

			public Color Sec1Color
			{
				get { return m_Sec1Color; }
				set { m_Sec1Color = value; }
			}

			public Color Sec2Color
			{
				get { return m_Sec2Color; }
				set { m_Sec2Color = value; }
			}

			public Color Sec3Color
			{
				get { return m_Sec3Color; }
				set { m_Sec3Color = value; }
			}

			public double Sec2Threshold
			{
				get { return m_Sec2Threshold; }
				set { m_Sec2Threshold = value; }
			}

			public double Sec3Threshold
			{
				get { return m_Sec3Threshold; }
				set { m_Sec3Threshold = value; }
			}

			/// <summary>
			/// relPosition is the lit fraction, 0..1. Each segment i covers [i/NumSegs,
			/// (i+1)/NumSegs) and is drawn off, fully lit, or blended in proportion to how far the
			/// fraction reaches into it.
			/// </summary>
			public void Draw(TeltaNexControl cont, Graphics gr, double relPosition)
			{
				// A NaN reading would fail every comparison below and leave segments in the blend
				// branch, so it is treated as empty.
				if (double.IsNaN(relPosition))
				{
					relPosition = 0;
				}
				// Using the smaller side keeps the ring circular and inside the client area of a
				// non-square control.
				int wid = Math.Min(Width, Height);
				System.Drawing.Point center = new Point(Width / 2, Height / 2);

				SolidBrush blackBrush = new SolidBrush(Color.Black);
				System.Drawing.Pen blackPen = new System.Drawing.Pen(blackBrush, 1);

				SolidBrush whiteBrush = new SolidBrush(cont.AdjustColor(m_BaseOffColor, TeltaNexControl.greyMatrix));

				// The border pen uses the greyed border color only when a border is drawn;
				// otherwise it is never used.
				if (m_SegBorderColor != Color.Transparent)
				{
					blackBrush = new SolidBrush(cont.AdjustColor(m_SegBorderColor, TeltaNexControl.greyMatrix));
					blackPen = new System.Drawing.Pen(blackBrush, 1);
				}

				PointF[] point = new PointF[4];
				// The formulas subtract cos and sin from the center, so adding 90 maps angle 0 to
				// straight up and makes larger angles run clockwise. Example: start -135 gives
				// -45, i.e. x = cx - 0.707r, y = cy + 0.707r, the lower left.
				double radAngle = m_StartAngle + 90; // gonna do this from the top down...
				double conversion = 0.017453292519943295; //Math.PI / 180;
				double increment = 1.0 / m_NumSegs;
				double position = 0;
				for (int i = 0; i < m_NumSegs; ++i)
				{
					// Points 0 and 1 are the inner corners at the segment's start and end angles.
					double radius = (double)(wid / 2.0) * m_OuterRadius;
					double innerRadius = (double)(wid / 2.0) * m_InnerRadius;
					point[0].X = (float)(center.X - (innerRadius * Math.Cos(radAngle * conversion)));
					point[0].Y = (float)(center.Y - (innerRadius * Math.Sin(radAngle * conversion)));

					double radAngle2 = radAngle + m_SegAngle;
					point[1].X = (float)(center.X - (innerRadius * Math.Cos(radAngle2 * conversion)));
					point[1].Y = (float)(center.Y - (innerRadius * Math.Sin(radAngle2 * conversion)));

					// The inner chord length is found here. The outer corners are then placed so
					// the outer edge has the same chord width, which gives the segment parallel
					// sides rather than a wedge.
					double righta = point[0].X - point[1].X;
					double lefta = point[0].Y - point[1].Y;
					double hyp = Math.Sqrt((righta * righta) + (lefta * lefta));
					double opposite = hyp / 2.0;

				    // Half the inner chord over the outer radius gives the half-angle at the outer
				    // radius that spans the same width. The outer corners sit that far either side
				    // of the segment's middle angle.
				    double sideAngle = Math.Asin(opposite / radius);
					double sideDegAngle = sideAngle / conversion;

					double halfanglesegangle = m_SegAngle / 2;
					// Points 2 and 3 are ordered end side first, so 0-1-2-3 traces the
					// quadrilateral without crossing itself.
					point[2].X = (float)(center.X - (radius * Math.Cos((radAngle + halfanglesegangle + sideDegAngle) * conversion)));
					point[2].Y = (float)(center.Y - (radius * Math.Sin((radAngle + halfanglesegangle + sideDegAngle) * conversion)));
					point[3].X = (float)(center.X - (radius * Math.Cos((radAngle + halfanglesegangle - sideDegAngle) * conversion)));
					point[3].Y = (float)(center.Y - (radius * Math.Sin((radAngle + halfanglesegangle - sideDegAngle) * conversion)));

					// The color is chosen from the segment's starting fraction, with the high
					// section tested first. With 12 segments and thresholds 0.5/0.75, segments 0-5
					// use Sec1, 6-8 use Sec2 and 9-11 use Sec3, give or take rounding in the
					// running sum.
					Color low = Sec1Color;

					if (m_Sec3Threshold != -1 && position >= m_Sec3Threshold)
					{
						low = Sec3Color;
					}
					else if (m_Sec2Threshold != -1 && position >= m_Sec2Threshold) 
					{
						low = Sec2Color;
					}

					SolidBrush brush;
					// A segment is off when the reading does not pass its start, and full when the
					// reading is beyond its end. Example with 12 segments and reading 0.5: segment
					// 6 (start 0.5) is off, and segment 5 falls to the blend with ratio 1.0, so it
					// is full.
					if (relPosition <= position)
					{
						brush = new SolidBrush(m_BaseOffColor);
					}
					else if (relPosition > position + increment)
					{
						brush = new SolidBrush(low);
					}
					else
					{
						// Linear mix between the section color and OffColor; a reading of 0.45
						// gives segment 5 a ratio of (0.45-0.4167)/0.0833 = 0.4. The result is
						// opaque and uses OffColor, not the greyed BaseOffColor.
						double ratio = (relPosition - position) / (increment);
						int red = (int)(low.R * ratio + m_OffColor.R * (1 - ratio));
						int green = (int)(low.G * ratio + m_OffColor.G * (1 - ratio));
						int blue = (int)(low.B * ratio + m_OffColor.B * (1 - ratio));
						brush = new SolidBrush(Color.FromArgb(red, green, blue));
					}

					gr.FillPolygon(brush, point);
					if (m_SegBorderColor != Color.Transparent)
					{
						gr.DrawPolygon(blackPen, point);
					}
					// Moves past this segment and one gap. After the last segment the angle
					// reaches EndAngle plus one gap.
					radAngle += m_SegAngle + m_SepAngle;

					// The fraction is built by repeated addition, so it can differ slightly from
					// i/NumSegs.
					position += increment;
				}
			}
		} // End of SegDialGuts

		// Segmented Dial Meter class

		private SegDialGuts m_guts;
		/// <summary>
		/// The threshold strings keep the user's text in value units. m_MeterPosition is the
		/// relative 0..1 reading that DrawFast passes to the guts.
		/// </summary>
		private bool	m_antiAliasing = true;
		private string m_Sec2ThValue = "";
		private string m_Sec3ThValue = "";
        private double m_MeterPosition;

		public TeltaNexSegDial()
		{
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

			//Required for the form, set the bg to transparent so we can see whats
			//drawn behind.
			this.TabStop = false;
			this.BackColor = Color.Transparent;

			// Add FAST drawing control option to the meter
			_controlType = eControlCompatibility.Numeric | eControlCompatibility.ReadOnly; 

			// Types this control can be converted to by MorphMe.
			_SupportedMorphTypes = new Type[] { typeof(TeltaNexSegMeter), typeof(TeltaNexSegMeter2), typeof(TeltaNexGradMeter), typeof(TeltaNexFastMeter), typeof(TeltaNexLabel) };
			// The guts start at 100x100. Setting Size below raises OnSizeChanged whenever the size
			// differs, and that copies the real dimensions in.
			m_guts = new SegDialGuts();
			m_guts.Height = 100;
			m_guts.Width = 100;

			if (TeltaNexMeterBase.CreatingControlOnCCPanel)
				this.Size = new Size(100, 100);
    		else
        		this.Size = new System.Drawing.Size(124, 124);			

			HelpLink = "Meter_-_Segmented_Dial.htm";
		}
		
		//***********************************************************************
		//*************************  DESIGNER PROPERTIES ************************
		//***********************************************************************
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]	
		public override double Version { get { return 2.0; } }
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]	
		public override string HappyClassName 
		{   
		    get { return "Meter - Segmented Dial"; }
		}


		[TypeConverter(typeof(PercentDblConverter)), Category("\t\t\t\tMeter"), PropertyOrder(240)]		
		[DefaultValue(1.0), DisplayName("Outer Radius")]
		[Description("The Outer Radius is the radial fractional position of the outermost portion of the segments.")]			
		public Double OuterRadius 
		{
			get { return m_guts.OuterRadius; } 
			set
			{
				// An out-of-range value is ignored without any message, and the outer radius must
				// stay above the inner one. To move both from 0.6/1.0 to 0.2/0.3, set InnerRadius
				// first; otherwise 0.3 is rejected because it is below 0.6.
				if ((value > m_guts.InnerRadius) && (value <= 1))
				{
					m_guts.OuterRadius = value;
					InvalidateEx();
				}
			}
		}

		[TypeConverter(typeof(PercentDblConverter)), Category("\t\t\t\tMeter"), PropertyOrder(250)]		
		[DefaultValue(0.60), DisplayName("Inner Radius")]
		[Description("The Inner Radius is the radial fractional position of the innermost portion of the segments.")]			
		public Double InnerRadius 
		{   
			get { return m_guts.InnerRadius; } 
			set
			{
				if ((value < m_guts.OuterRadius) && (value >= 0))
				{
					m_guts.InnerRadius = value;
					InvalidateEx();
				}
			}
		}

		[DefaultValue(-135.0), Category("\t\t\t\tMeter"), PropertyOrder(260)]		
		[DisplayName("Starting Angle"), Description("The Starting Angle is the clockwise angle, in degrees, where 0 is straight up.")]
		public Double StartAngle 
		{
			get { return m_guts.StartAngle; } 
			set
			{
				// The new start angle is accepted only if the segments still get a positive angle.
				// With end 135, 12 segments and gap 2, a start of 130 gives (5 - 22)/12 < 0 and is
				// ignored.
				if ((value >= -180) && (value <= 180))
				{
					double newseg = m_guts.CalculateSegAngle(m_guts.NumSegs, value, m_guts.EndAngle, m_guts.SepAngle);
					if (newseg > 0)
					{
						m_guts.StartAngle = value;
						m_guts.SegAngle = newseg;
						InvalidateEx();
					}
				}
			}
		}

		[DefaultValue(135.0), DisplayName("Ending Angle"), Category("\t\t\t\tMeter"), PropertyOrder(265)]		
		[Description("The Starting Angle is the clockwise angle, in degrees, where 0 is straight up.")]
		public Double EndAngle 
		{
			get { return m_guts.EndAngle; } 
			set
			{
				// Same rule as StartAngle, applied to the end of the arc.
				if ((value >= -180) && (value <= 180))
				{
					double newseg = m_guts.CalculateSegAngle(m_guts.NumSegs, m_guts.StartAngle, value, m_guts.SepAngle);
					if (newseg > 0)
					{
						m_guts.EndAngle = value;
						m_guts.SegAngle = newseg;
						InvalidateEx();
					}
				}
			}
		}

		[DefaultValue(2.0), DisplayName("Separation Angle"), Category("\t\t\t\tMeter"), PropertyOrder(270)]		
		[Description("The Separation Angle is the angle, in degrees, separating each segment.")]
		public Double SeperationAngle 
		{
			get { return m_guts.SepAngle; } 
			set
			{
				// The gap must be positive, at most 45 degrees, and leave a positive segment
				// angle. SegAngle is recomputed so the arc stays fully used.
				if ((value > 0) && (value <= 45))
				{
					double newseg = m_guts.CalculateSegAngle(m_guts.NumSegs, m_guts.StartAngle, m_guts.EndAngle, value);
					if (newseg > 0)
					{
						m_guts.SepAngle = value;
						m_guts.SegAngle = newseg;
						InvalidateEx();
					}
				}
			}
		}

		[DefaultValue(12), DisplayName("Segment Count"), Category("\t\t\t\tMeter"), PropertyOrder(290)]		
		[Description("This is the number of segments in the display.")]
		public Int32 SegmentCount 
		{
			get { return m_guts.NumSegs; } 
			set
			{
				// The count is limited to 1..360 and must leave a positive segment angle once its
				// count-1 gaps are removed.
				if ((value > 0) && (value <= 360))
				{
					double newseg = m_guts.CalculateSegAngle(value, m_guts.StartAngle, m_guts.EndAngle, m_guts.SepAngle);
					if (newseg > 0)
					{
						m_guts.NumSegs = value;
						m_guts.SegAngle = newseg;
						InvalidateEx();
					}
				}
			}
		}
		
		/// <summary>
		/// Always reads black and discards writes.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Obsolete]
		public Color Section0Color
		{
			get { return Color.Black; }
			set {}
		}

		[DefaultValue(typeof(Color), "Black"), Category("\t\t\t\tMeter"), PropertyOrder(300)]		
		[DisplayName("Off Color"), Description("This is the color of 'off' Segments.")]
		public Color OffColor 
		{
			// Returns BaseOffColor, so while the control is unreadable this reports the grey set
			// in StateVariableAccessChanged. The setter updates both fields so readability can
			// later restore the chosen color.
			get { return m_guts.BaseOffColor; } 
			set
			{
				m_guts.OffColor = value;
				m_guts.BaseOffColor = value;
				InvalidateEx();
			}
		}

		[DefaultValue(typeof(Color), "Gray"), Category("\t\t\t\tMeter"), PropertyOrder(340)]		
		[DisplayName("Segment Border Color"), Description("This is the border color for each Segment.")]
		public Color SegBorderColor 
		{
			get { return m_guts.SegBorderColor; } 
			set
			{
				m_guts.SegBorderColor = value;
				InvalidateEx();
			}
		}

		[DefaultValue(typeof(Color), "Lime"), Category("\t\t\t\tMeter"), PropertyOrder(330)]		
		[DisplayName("Low Color"), Description("The color of the lower section.")]
		public Color Section1Color
		{
			get { return m_guts.Sec1Color; } 
			set
			{
				// Transparent is refused for each section color; the earlier value stays.
				if (value != Color.Transparent)
				{
					m_guts.Sec1Color = value;
					InvalidateEx();
				}
			}
		}

		[DefaultValue(typeof(Color), "Yellow"), Category("\t\t\t\tMeter"), PropertyOrder(320)]		
		[DisplayName("Mid Color"), Description("The color of the middle section.")]
		public Color Section2Color
		{
			get { return m_guts.Sec2Color; } 
			set
			{
				if (value != Color.Transparent)
				{
					m_guts.Sec2Color = value;
					InvalidateEx();
				}
			}
		}

		[DefaultValue(typeof(Color), "OrangeRed"), Category("\t\t\t\tMeter"), PropertyOrder(310)]		
		[DisplayName("High Color"), Description("The color of the uppermost section.")]
		public Color Section3Color
		{
			get { return m_guts.Sec3Color; } 
			set
			{
				if (value != Color.Transparent)
				{
					m_guts.Sec3Color = value;InvalidateEx();
				}
			}
		}

		[DefaultValue(""), Category("\t\t\t\tMeter"), PropertyOrder(360)]		
		[DisplayName("High Threshold"), Description("The value at which the upper section ends and the mid section begins.")]
		public string Sec3ThValue
		{
			get
			{
				// In gain-reduction mode the value is stored with a leading minus and shown
				// without it.
				if (m_GainReduction && !string.IsNullOrEmpty(m_Sec3ThValue) && m_Sec3ThValue.StartsWith("-"))
					return m_Sec3ThValue.Remove(0, 1);
				return m_Sec3ThValue;
			}
			set
			{
				try
				{
					// The string is localized, signed for gain reduction, then validated. If
					// validation throws svException, the stored string and fraction stay as they
					// were: a message box appears in the designer, and at runtime the error is
					// only logged.
					if (NeedsLocalization)
						value = LocalizeUnitString(value);

					if (m_GainReduction && !string.IsNullOrEmpty(value) && !value.StartsWith("-"))
						value = "-" + value;
					m_Sec3ThValue = SVStringValidate(value);
				}
				catch (svException x)
				{
					if (DesignMode == true)
					{
						MessageBox.Show(x.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					else
					{
						TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(TELTANEX.VALRIBEX.TeltaNexEventLog.logEvents.Other, TELTANEX.VALRIBEX.TeltaNexEventLog.logType.Event, TELTANEX.VALRIBEX.TeltaNexEventLog.logCategory.Library, TELTANEX.VALRIBEX.TeltaNexEventLog.logPriority.Informational, DateTime.Now, "SegMeter HighThresh Set Error", x.Message);
					}
					return;
				}

				// Turns the value into a fraction of the position range: min 0, max 100 and
				// position 75 give 0.75. With a zero range, or an empty string, the previous
				// fraction is kept.
				double range = (float)(m_MaxPosition - m_MinPosition);
				if (range > 0)
				{
					if (!string.IsNullOrEmpty(m_Sec3ThValue))
					{
						double val = SVStrToVal(m_Sec3ThValue);
						double pos = SVValToPos(val);
						m_guts.Sec3Threshold = (float)((pos - m_MinPosition) / range);
					}
				}
				InvalidateEx();
			}
		}

		[DefaultValue(""), Category("\t\t\t\tMeter"), PropertyOrder(370)]		
		[DisplayName("Mid Threshold"), Description("The value at which the mid section ends and the lower section begins.")]
		public string Sec2ThValue
		{
			get
			{
				// Mirrors Sec3ThValue: in gain-reduction mode the minus is stored and hidden on
				// read.
				if (m_GainReduction && !string.IsNullOrEmpty(m_Sec2ThValue) && m_Sec2ThValue.StartsWith("-"))
					return m_Sec2ThValue.Remove(0, 1);
				return m_Sec2ThValue;
			}
			set
			{
				try
				{
					if (NeedsLocalization)
						value = LocalizeUnitString(value);

					if (m_GainReduction && !string.IsNullOrEmpty(value) && !value.StartsWith("-"))
						value = "-" + value;

					m_Sec2ThValue = SVStringValidate(value);
				}
				catch (svException x)
				{
					if (DesignMode == true)
					{
						MessageBox.Show(x.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					else
					{
						TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(TELTANEX.VALRIBEX.TeltaNexEventLog.logEvents.Other, TELTANEX.VALRIBEX.TeltaNexEventLog.logType.Event, TELTANEX.VALRIBEX.TeltaNexEventLog.logCategory.Library, TELTANEX.VALRIBEX.TeltaNexEventLog.logPriority.Informational, DateTime.Now, "SegMeter MidThresh Set Error", x.Message);
					}
					return;
				}

				// Same conversion as the high threshold. The mid fraction is not checked against
				// the high one; Draw tests the high section first.
				double range = (float)(m_MaxPosition - m_MinPosition);
				if (range > 0)
				{
					if (!string.IsNullOrEmpty(m_Sec2ThValue))
					{
						double val = SVStrToVal(m_Sec2ThValue);
						double pos = SVValToPos(val);
						m_guts.Sec2Threshold = (float)((pos - m_MinPosition) / range);
					}
				}
				InvalidateEx();
			}
		}

		[DefaultValue(typeof(Color), "Transparent"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		 Category("\t\t\t\t\tAppearance"), PropertyOrder(200)]
		[Description("The background color for the Meter."), DisplayName("Background Color")]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		[DefaultValue(true), Category("\t\t\t\t\tAppearance"), DisplayName("Anti-Aliasing"), PropertyOrder(230)]		
		[Description("Whether or not to draw with anti-aliasing.")]
		public bool AntiAliasing
		{
			get { return m_antiAliasing; }
			set
			{
				m_antiAliasing = value;
				InvalidateEx();
			}
		}

		[TeltaNexCopyPasteProperty(false), DefaultValue(typeof(Size), "100,100")]
		public override Size ControlSize
		{
			get { return base.ControlSize; }
			set { base.ControlSize = value; }
		}


		/// <summary>
		/// // in SV normalized units
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double Position
		{
			// Any value set here is replaced on the next DrawFast, by 1 in the designer or by
			// CalculatePositions at runtime.
			get { return m_MeterPosition; }
			set
			{
				m_MeterPosition = value;
				InvalidateEx();
			}
		}

		
		/// <summary>
		/// Re-delivers each state variable's current value and recomputes the position so the dial
		/// is current when it is shown. A null argument refreshes without calling the base handler.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
            foreach (StateVariableItem svi in _StateVariableItems)
            {
                svi.Tag = false;
                StateVariableValueChanged(svi.OBJ, svi.svID);
            }

			CalculatePositions();

			if (e != null)
				base.OnVisibleChanged(e);
		}

        protected override void UpdateControl(double deltaSecs)
        {
            InvalidateEx();
        }
		
		/// <summary>
		/// Composes into an offscreen premultiplied-ARGB bitmap: background, segments and
		/// highlight, then a single copy to the target. Both the bitmap and its Graphics are
		/// disposed before returning.
		/// </summary>
		public override void Draw(Graphics gr)
		{
			UndoExTransparentStyle();
			Bitmap bmp = new Bitmap(Width, Height, PixelFormat.Format32bppPArgb);
			Graphics gr2 = Graphics.FromImage(bmp);

			DrawBackground(bmp, gr2);
			DrawFast(gr2);
			DrawHighlightImage(gr2, bmp, ClientRectangle);
			gr.DrawImageUnscaled(bmp, 0, 0, Width, Height);

			gr2.Dispose();
			bmp.Dispose();
		}

		
		public void DrawFast(Graphics dc)
		{
            // The designer shows a full-scale reading so every segment displays its section color.
            if (DesignMode)
            {
                m_MeterPosition = 1;
            }
            else
            {
                CalculatePositions();
            }
			if (AntiAliasing)
			{
				dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			}
            else
            {
                dc.SmoothingMode = SmoothingMode.Default;
            }
			// Outside the designer the fast background is drawn here; when called from Draw, the
			// bitmap already has its background.
			if (!DesignMode)
                DrawFastBackground(dc);
			m_guts.Draw(this, dc, m_MeterPosition);  
            
            // The alert icon sits in the top-right corner: the normal icon when attached, the red
            // one when detached. Both are offset by the width of the normal icon.
            if (!OverrideAlert)
            {
                if (_controlAttachMode == ControlAttachMode.Attached)
                {
                    dc.DrawImage(AlertIcon, Width - AlertIcon.Width, 0);
                }
                else if (_controlAttachMode == ControlAttachMode.Detached)
                {
                    dc.DrawImage(AlertIconRed, Width - AlertIcon.Width, 0);
                }
            }
		}
		
		/// <summary>
		/// Re-expresses both stored threshold strings in the primary state variable's current units
		/// and format. The property grid is refreshed only while designing in a custom control
		/// panel.
		/// </summary>
		protected override void ValueUnitChanged()
		{
			base.ValueUnitChanged();
			StateVariable sv = GetPrimarySV();
			if (sv != null)
			{
				eSvUnits units = GetSVUnits(sv);

				if (!string.IsNullOrEmpty(m_Sec2ThValue))
				{
					m_Sec2ThValue = sv.ConvertUnitStringTo(m_Sec2ThValue, units, this.Format);
				}

				if (!string.IsNullOrEmpty(m_Sec3ThValue))
				{
					m_Sec3ThValue = sv.ConvertUnitStringTo(m_Sec3ThValue, units, this.Format);
				}

	            if (InCustomControlPanel && this.DesignMode)
	            {
			        RefreshPropertyGrid("Sec2ThValue");
			        RefreshPropertyGrid("Sec3ThValue");
		        }
			}
		}
		
		/// <summary>
		/// Builds the reading: the value assembly's function is fed every item's cached state in
		/// list order, or else the primary item's cache is used. The result is converted to a
		/// relative fraction, and gain reduction inverts it (0.3 becomes 0.7). Each item read has
		/// its Tag cleared.
		/// </summary>
		protected void CalculatePositions()
		{
			double mValue = 0;

            if (_StateVariableItems != null && _StateVariableItems.Count > 0)
            {                
                if (m_ValueAssem != null)
                {
                    // do the function!
                    double[] params_ = new double[_StateVariableItems.Count];

                    for (int i = 0; i < _StateVariableItems.Count; i++)
                    {
                        StateVariableItem svi = (StateVariableItem)_StateVariableItems[i];
                        params_[i] = (double)svi.stateCache;
                        svi.Tag = false;
                    }
                    // The function's result is a unit value and is converted back to a position
                    // through the primary state variable, or 0 if there is none.
                    mValue = (double)m_ValueAssem._method.Invoke(m_ValueAssem._inst, new object[] { params_ });

                    StateVariable sv = GetPrimarySV();
                    if (sv != null)
                        mValue = sv.UnitValToPos(mValue);
                    else
                        mValue = 0;
                }
                else
                {
                    // just use the primary
                    StateVariableItem sviP = GetPrimarySVItem();
                    mValue = (double)sviP.stateCache;
                    sviP.Tag = false;
                }
            }
            // With no state variable items mValue is still 0 here, so the reading is
            // UnitPosToRelativePos(0).
            mValue = UnitPosToRelativePos(mValue);

			if (m_GainReduction)
				mValue = 1.0 - mValue;

			m_MeterPosition = mValue;
		}		
		
		public override void Attached()
		{	
			// Both min/max kinds are processed before the base attach, which also recomputes the
			// threshold fractions from the loaded strings.
			StateVariableMinMaxChanged(eSvChangeType.Relative);
			StateVariableMinMaxChanged(eSvChangeType.Absolute);
			base.Attached();
		}
		
		public override void StateVariableAccessChanged()
		{
			base.StateVariableAccessChanged ();
			// Unreadable controls are greyed and their off segments drawn in a fixed grey;
			// readable ones go back to the stored OffColor.
			Greyed = !IsReadable;	

			if (IsReadable)
			{
				m_guts.BaseOffColor = m_guts.OffColor;
			}
			else
			{
				m_guts.BaseOffColor = Color.FromArgb(120, 120, 120);
			}
		}
		
		public override void StateVariableMinMaxChanged(eSvChangeType type)
		{
			base.StateVariableMinMaxChanged (type);

			StateVariable sv = GetPrimarySV();
			if (sv == null)
				return;
			// Threshold fractions depend on the position range, so both are recomputed from their
			// strings with the same formula as the setters. This is also where fractions loaded by
			// ReadProperties first take effect.
			double range = (float)(m_MaxPosition - m_MinPosition);
			if (range > 0)
			{
				if (!string.IsNullOrEmpty(m_Sec3ThValue))
				{
					double val = SVStrToVal(m_Sec3ThValue);
					double pos = SVValToPos(val);
					m_guts.Sec3Threshold = (float)((pos - m_MinPosition) / range);
				}
				if (!string.IsNullOrEmpty(m_Sec2ThValue))
				{
					double val = SVStrToVal(m_Sec2ThValue);
					double pos = SVValToPos(val);
					m_guts.Sec2Threshold = (float)((pos - m_MinPosition) / range);
				}
			}
		}
		
        /// <summary>
        /// Keeps the guts' drawing size equal to the control's, since Draw centers and scales from
        /// these values.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged (e);
			m_guts.Height = Height;
			m_guts.Width = Width;
        }

		/// <summary>
		/// Hidden Properties
		/// </summary>
		public override ArrayList HiddenProperties
		{
			get
			{
				// These names are added to the list from the base class before it is returned.
				ArrayList hidden = base.HiddenProperties;

				hidden.Add("AccessibleDescription");
				hidden.Add("AccessibleName");
				hidden.Add("AccessibleRole");
				hidden.Add("RightToLeft");
				hidden.Add("AllowDrop");
				
				//needless properties for SD_ Control
				hidden.Add("ContextMenu");
				hidden.Add("Enabled");
				hidden.Add("ImeMode");
				hidden.Add("Locked");
				hidden.Add("CausesValidation");
				
				//reduces clutter of properties
				hidden.Add("Modifiers");
				hidden.Add("AutoScroll");
				hidden.Add("AutoScrollMargin");
				hidden.Add("AutoScrollMinSize");
				hidden.Add("Font");
				hidden.Add("ForeColor");

				hidden.Add("Position");
				hidden.Add("Cursor");
				hidden.Add("Visible");
				hidden.Add("DynamicProperties");
				hidden.Add("Tag");
				hidden.Add("DataBindings");
				hidden.Add("Anchor");
				hidden.Add("Dock");
				hidden.Add("DockPadding");	
				hidden.Add("BackgroundImage");
				hidden.Add("BackgroundImageInfo");
				hidden.Add("TabStop");
				hidden.Add("TabIndex");
				hidden.Add("TabStopUser");
				hidden.Add("TabIndexUser"); 
				return hidden;
			}
		}
		
		/// <summary>
		/// Hashtable.Add throws if the base class already wrote one of these keys. EndAngle is not
		/// written; ReadProperties derives it.
		/// </summary>
		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);

			h.Add("OuterRadius", m_guts.OuterRadius.ToString());
			h.Add("InnerRadius", m_guts.InnerRadius.ToString());
			h.Add("StartAngle", m_guts.StartAngle.ToString());
			h.Add("SepAngle", m_guts.SepAngle.ToString());
			h.Add("SegAngle", m_guts.SegAngle.ToString());
			h.Add("NumSegs", m_guts.NumSegs.ToString());
			h.Add("OffColor", Safe.FromColor(m_guts.OffColor));
			h.Add("SegBorder", Safe.FromColor(m_guts.SegBorderColor));
			h.Add("Sec1Color", Safe.FromColor(m_guts.Sec1Color));
			h.Add("Sec2Color", Safe.FromColor(m_guts.Sec2Color));
			h.Add("Sec3Color", Safe.FromColor(m_guts.Sec3Color));
			// Thresholds are saved as their value strings, not as the derived fractions.
			h.Add("Sec2Threshold", FormatInCurrentLocale(m_Sec2ThValue));
			h.Add("Sec3Threshold", FormatInCurrentLocale(m_Sec3ThValue));
			h.Add("AntiAliasing", m_antiAliasing.ToString());
			h.Add("Version", Version.ToString());
		}
		
		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);

			// Values are written straight into the guts, so the range and positive-angle checks in
			// the property setters are not applied.
			m_guts.OuterRadius = Safe.ToDouble(h["OuterRadius"], m_guts.OuterRadius);
			m_guts.InnerRadius = Safe.ToDouble(h["InnerRadius"], m_guts.InnerRadius);
			m_guts.StartAngle = Safe.ToDouble(h["StartAngle"], m_guts.StartAngle);
			m_guts.SepAngle = Safe.ToDouble(h["SepAngle"], m_guts.SepAngle);
			m_guts.SegAngle = Safe.ToDouble(h["SegAngle"], m_guts.SegAngle);
			m_guts.NumSegs = Safe.ToInt(h["NumSegs"], m_guts.NumSegs);
			// The end angle is not saved; it is where the saved segments and gaps end.
			m_guts.EndAngle = Math.Round(m_guts.StartAngle + m_guts.NumSegs * m_guts.SegAngle + (m_guts.NumSegs - 1) * m_guts.SepAngle, 6);
			m_guts.OffColor = Safe.ToColor(h["OffColor"], m_guts.OffColor);
			m_guts.SegBorderColor = Safe.ToColor(h["SegBorder"], m_guts.SegBorderColor);
			m_guts.Sec1Color = Safe.ToColor(h["Sec1Color"], m_guts.Sec1Color);
			m_guts.Sec2Color = Safe.ToColor(h["Sec2Color"], m_guts.Sec2Color);
			m_guts.Sec3Color = Safe.ToColor(h["Sec3Color"], m_guts.Sec3Color);
			// Only the strings are restored here; the fractions used for drawing are recomputed
			// when min/max change.
			m_Sec2ThValue = Safe.ToString(h["Sec2Threshold"], m_Sec2ThValue);
			m_Sec3ThValue = Safe.ToString(h["Sec3Threshold"], m_Sec3ThValue);
			m_antiAliasing = Safe.ToBool(h["AntiAliasing"], m_antiAliasing);
		}

		public override void MorphMe(TeltaNexControl srcCtrl)
		{
			// The base copies properties from the source control, which may include a
			// non-transparent background, so it is reset afterwards.
			base.MorphMe(srcCtrl);
			// clear the window's background color , in case the morph type color wasn't transparent
			BackColor = Color.Transparent;
		}

	} // End of TeltaNexSegDial
}
