/*
 * Draws a fader scale of evenly spaced major ticks with optional text labels and minor ticks
 * between them, and saves and restores its settings. Most property setters store the value and
 * call InvalidateEx so the change shows on the next paint, and several of them quietly ignore
 * values outside a range taken from the control's size. Draw renders into an off-screen bitmap and
 * passes a Graphics to DrawFast. DrawFast works out the usable length and the tick spacing, then
 * calls one of three drawing routines chosen by alignment. Plain settings go through a Hashtable
 * in WriteProperties and ReadProperties, while the label array is written and read back as XML in
 * the complex-property methods.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Implements IDrawFastControl, so DrawFast can paint onto a Graphics supplied by the caller
	/// without the bitmap step in Draw.
	/// </summary>
	[TeltaNexControl()]
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.TickMarker.png")]
	[Designer(typeof(TeltaNexBaseDesigner))]
	[ToolboxName("Fader - Tick Marker"), ToolboxOrder(43)]
	public class TeltaNexTickMarker : TeltaNexControl, IDrawFastControl
	{
		/// <summary>
		/// Vertical lays the ticks down the height and Horizontal lays them across the width;
		/// changing it through MarkerOrientation also swaps the control's width and height.
		/// </summary>
		public enum TickOrientation
		{
			Horizontal,
			Vertical
		}
		
		/// <summary>
		/// Left draws against the left edge of a vertical marker or the top edge of a horizontal
		/// one, Right against the right or bottom edge, and Center puts the labels in the middle
		/// with tick halves on both sides.
		/// </summary>
		public enum TickAlignment
		{
			[Description("Left or Top")]
			Left,

			[Description("Right or Bottom")]
			Right,

			[Description("Center")]
			Center
		}

		/// <summary>
		/// Entry i labels major tick i. Entries beyond majorTickCount are never drawn, and ticks
		/// past the end of the array stay unlabeled because every drawing routine checks Length
		/// &gt; index.
		/// </summary>
		private string[] majorTickLabels;

		/// <summary>
		/// Applied only by the MajorTickCount and MinorTickCount setters; ReadProperties stores the
		/// counts without this cap.
		/// </summary>
		private const int MAXIMUM_TICKS = 200;
		private int majorTickCount;
		private int majorTickLength;
		private int minorTickCount;
		private int minorTickLength;
		private int tickThickness;
		private Color majorTickColor;
		private Color minorTickColor;
		/// <summary>
		/// highMargin and lowMargin are the top and bottom insets in both orientations, and
		/// leftMargin and rightMargin are the side insets.
		/// </summary>
		private int highMargin;
		private int lowMargin;
		private int rightMargin;
		private int leftMargin;
		private TickAlignment alignment;
		private bool displayLabels = true;
		private bool displayTicks = true;
		/// <summary>
		/// Gap in pixels between a tick's end and its label; in centered mode it is also the gap
		/// between the label column and each tick half.
		/// </summary>
		private int labelOffset = 4;
		/// <summary>
		/// Read only by DrawCenterTicks.
		/// </summary>
		private bool minorSplit = true;		
		private TickOrientation orientation = TickOrientation.Vertical;

		/// <summary>
		/// Picks one of two presets. When CreatingControlOnCCPanel is true, the control gets six
		/// left-aligned major ticks labelled 5 down to 0 on a 24x184 body with its own 7-point
		/// font. Otherwise it gets five centered ticks labelled 1 to 5 on a 24x148 body and keeps
		/// the inherited font.
		/// </summary>
		public TeltaNexTickMarker()
		{
			BackColor = Color.Transparent;
			TabStop = false;
			HelpLink = "Tick_Marker.htm";
			// ResizeRedraw is needed because every tick position is computed from ClientRectangle,
			// so a resize must repaint the whole control.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

			if(CreatingControlOnCCPanel)
			{	
				majorTickColor = Color.WhiteSmoke;
				minorTickColor = Color.WhiteSmoke;		
				alignment = TickAlignment.Left;
				
				majorTickCount = 6;
				majorTickLength = 8;
				minorTickCount = 4;
				minorTickLength = 3;
				tickThickness = 1;
				Size = new Size(24, 184);
				Font = new Font("Microsoft Sans Serif", 7);
				ForeColor = Color.WhiteSmoke;
				majorTickLabels = new string[] {"5", "4", "3", "2", "1", "0"};
			}
			else
			{
				majorTickColor = Color.Black;
				minorTickColor = Color.Blue;
				alignment = TickAlignment.Center;

				majorTickCount = 5;
				majorTickLength = 10;
				minorTickCount = 3;
				minorTickLength = 5;
				tickThickness = 1;
				Size = new Size(24, 148);
				ForeColor = Color.Black;
				majorTickLabels = new string[] {"1", "2", "3", "4", "5"};
			}
		}

		/// <summary>
		/// Assigning null through TickLabels runs that setter, which leaves a one-element array in
		/// the field and requests a repaint before base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(TickLabels != null && TickLabels.Length >= 1)
			{
				TickLabels = null;
			}
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// Reads through this property always return false and assignments are discarded; the name
		/// is also listed in HiddenProperties.
		/// </summary>
		[Browsable(false)]
		public new bool TabStop
		{
			get { return false; }
			set {}
		}

#region Properties
		#region Public Properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version
		{
			get
			{
				return (double)1;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Tick Marker"; }
		}

		[DefaultValue(typeof(Color), "Transparent")]
		[PropertyOrder(200), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("The background color for the Tick Marker.")]
		[Category("\t\t\t\t\tAppearance"), DisplayName("Background Color")]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		[TeltaNexCopyPasteProperty(false)]
		[DefaultValue(typeof(Size), "30,130")]
		public override Size ControlSize
		{
			get { return base.ControlSize; }
			set { base.ControlSize = value; }
		}

		/// <summary>
		/// The setter swaps Width and Height, so a 24x184 marker becomes 184x24. The swap runs on
		/// every assignment, including one that repeats the current value. ReadProperties writes
		/// the field directly, so loading a saved orientation does not swap the size.
		/// </summary>
		[Category("Ticks")]
		[Description("The orientation of the tick marker.")]
		[DisplayName("Orientation")]
		public TickOrientation MarkerOrientation
		{
			get { return orientation; }
			set
			{
				orientation = value;
				int tmp;
				tmp = Width;
				Width = Height;
				Height = tmp;
				InvalidateEx();
			}
		}

		[Category("Ticks")]
		[Description("Whether or not to display ticks.")]
		[DisplayName("Display Ticks")]
		public bool DisplayTicks
		{
			get
			{
				return displayTicks;
			}
			set
			{
				displayTicks = value;
				InvalidateEx();
			}
		}

		/// <summary>
		/// Values above 200 become 200. Zero and negative values are stored as given, and DrawFast
		/// then draws nothing.
		/// </summary>
		[DisplayName("Major Tick Count"), Category("Ticks")]
		[Description("The number of major ticks.")]
		public int MajorTickCount
		{
			get { return majorTickCount; }
			set
			{
				if(value > MAXIMUM_TICKS)
				{
					value = MAXIMUM_TICKS;
				}
				majorTickCount = value;
				InvalidateEx();
			}
		}

		/// <summary>
		/// Capped at 200 like the major count. Zero or a negative value means no minor ticks,
		/// because each drawing routine checks minorTickCount &gt; 0 before its minor loop.
		/// </summary>
		[Category("Ticks")]
		[Description("The number of minor ticks.")]
		[DisplayName("Minor Tick Count")]
		public int MinorTickCount
		{
			get { return minorTickCount; }
			set
			{
				if(value > MAXIMUM_TICKS)
				{
					value = MAXIMUM_TICKS;
				}
				minorTickCount = value;
				InvalidateEx();
			}
		}

		[DefaultValue(typeof(Color), "Black")]
		[DisplayName("Major Tick Color"), Category("Ticks")]
		[Description("The color of major tick marks.")]
		public Color MajorTickColor
		{
			get { return majorTickColor; }
			set
			{
				majorTickColor = value;
				InvalidateEx();
			}
		}

		[DefaultValue(typeof(Color), "Blue")]
		[DisplayName("Minor Tick Color"), Category("Ticks")]
		[Description("The color of minor tick marks.")]
		public Color MinorTickColor
		{
			get { return minorTickColor; }
			set
			{
				minorTickColor = value;
				InvalidateEx();
			}
		}

		/// <summary>
		/// Accepted only when 0 &lt;= value &lt; smaller side / 4, using integer division. On a
		/// 24x184 control the limit is 6, so 0 to 5 are allowed; other values are dropped without a
		/// repaint.
		/// </summary>
		[DisplayName("Tick Thickness"), Category("Ticks")]
		[Description("The thickness of the tick marks (in pixels).")]
		public int TickThickness
		{
			get { return tickThickness; }
			set
			{
				int lowestDimension = Height > Width ? Width : Height;
				if(value >= 0 && value < lowestDimension/4)
				{
					tickThickness = value;
					InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Accepted only when 0 &lt;= value &lt; smaller side / 2, so 0 to 11 on a 24-pixel-wide
		/// control. Unlike the other checked setters, this one repaints even when the value is
		/// rejected.
		/// </summary>
		[DisplayName("Major Tick Length")]
		[Description("The length of major tick marks.")]
		[Category("Ticks")]

		public int MajorTickLength
		{
			get { return majorTickLength; }
			set
			{
				int lowestDimension = Height > Width ? Width : Height;
				if(value >= 0 && value < lowestDimension/2)
				{
					majorTickLength = value;
				}
				InvalidateEx();
			}
		}

		/// <summary>
		/// Same bound as MajorTickLength, but this one repaints only when the value is accepted.
		/// </summary>
		[Category("Ticks"), DisplayName("Minor Tick Length")]
		[Description("The length of the minor tick marks.")]
		public int MinorTickLength
		{
			get { return minorTickLength; }
			set
			{
				int lowestDimension = Height > Width ? Width : Height;
				if(value >= 0 && value < lowestDimension/2)
				{
					minorTickLength = value;
					InvalidateEx();
				}
			}
		}

		/// <summary>
		/// Chooses which drawing routine DrawFast calls.
		/// </summary>
		[Description("Vertical justification of the ticks.")]
		[Category("Ticks"), DisplayName("Vertical Justification")]
		[TypeConverter(typeof(EnumDescConverter))]
		public TickAlignment Alignment
		{
			get { return alignment; }
			set
			{
				alignment = value;
				InvalidateEx();
			}
		}

		/// <summary>
		/// Has an effect only when Alignment is Center.
		/// </summary>
		[Category("Ticks"), DisplayName("Minor Split")]
		[Description("Whether or not to split minor ticks on a centered tick marker.")]
		public bool MinorSplit
		{
			get { return minorSplit; }
			set
			{
				minorSplit = value;
				InvalidateEx();
			}
		}

		/// <summary>
		/// A null or empty array is replaced by a one-element array, so after any assignment
		/// through this setter the field holds at least one entry.
		/// </summary>
		[Category("Tick Labels")]
		[DisplayName("Major Tick Labels")]
		[Description("The labels for the major tick marks.")]
		[TypeConverter(typeof(StringArrayConverter))]
		[Editor(typeof(MultiUserTextEditor), typeof(UITypeEditor))]
		public string[] TickLabels
		{
			get { return majorTickLabels; }
			set
			{
				majorTickLabels = value;
				if(majorTickLabels == null || majorTickLabels.Length <= 0)
				{
					majorTickLabels = new string[] {String.Empty};
				}
				InvalidateEx();
			}
		}

		[Category("Tick Labels")]
		[DisplayName("Display Labels")]
		[Description("Whether or not to display labels.")]
		public bool DisplayLabels
		{
			get
			{
				return displayLabels;
			}
			set
			{
				displayLabels = value;
				InvalidateEx();
			}
		}

		[Category("Tick Labels"), DisplayName("Label Color")]
		[Description("The color of the tick labels")]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}

		[Editor(typeof(FontEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(TeltaNexFontContverter))]
		[Category("Tick Labels")]
		[Description("The Font of the tick labels.")]
		[DisplayName("Label Font")]
		public override Font Font
		{
			get { return base.Font; }
			set {
				base.Font = value;
			}
		}

		/// <summary>
		/// There is no range check here; negative values are stored and move labels toward or past
		/// their ticks.
		/// </summary>
		[Category("Tick Labels"), DisplayName("Tick Label Offset")]
		[Description("Spacing between the tick marks and their labels.")]
		public int LabelOffset
		{
			get { return labelOffset; }
			set
			{
				labelOffset = value;
				InvalidateEx();
			}
		}

		/// <summary>
		/// HighMargin and LowMargin are each checked against Height / 2 on their own, even in
		/// horizontal orientation. For example, at height 148 each must stay below 74.
		/// </summary>
		[Category("Margins"), DisplayName("High Margin")]
		[Description("High Margin")]
		public int HighMargin
		{
			get { return highMargin; }
			set
			{
				if(value >= 0 && value < Height/2)
				{
					highMargin = value;
					InvalidateEx();
				}
			}
		}

		[Category("Margins")]
		[DisplayName("Low Margin")]
		[Description("Low Margin")]
		public int LowMargin
		{
			get { return lowMargin; }
			set
			{
				if(value >= 0 && value < Height/2)
				{
					lowMargin = value;
					InvalidateEx();
				}
			}
		}
		
		/// <summary>
		/// RightMargin and LeftMargin are each checked against Width / 2 on their own.
		/// </summary>
		[Category("Margins"), DisplayName("Right Margin")]
		[Description("Right Margin")]
		public int RightMargin
		{
			get { return rightMargin; }
			set
			{
				if(value >= 0 && value < Width/2)
				{
					rightMargin = value;
					InvalidateEx();
				}
			}
		}

		[DisplayName("Left Margin"), Category("Margins")]
		[Description("Left Margin")]
		public int LeftMargin
		{
			get { return leftMargin; }
			set
			{
				if(value >= 0 && value < Width/2)
				{
					leftMargin = value;
					InvalidateEx();
				}
			}
		}
		#endregion

		#region Protected Properties
		/// <summary>
		/// Adds this control's names to the list returned by the base property on each read and
		/// returns that same list.
		/// </summary>
		public override System.Collections.ArrayList HiddenProperties
		{
			get
			{
				System.Collections.ArrayList properties = base.HiddenProperties;

				properties.Add("AccessibleDescription");
				properties.Add("AccessibleName");
				properties.Add("AccessibleRole");
				properties.Add("ToolTipText");
				properties.Add("BackgroundImage");
				properties.Add("BackgroundImageInfo");
				properties.Add("BackgroundImageLayout");
				properties.Add("TabStop");
				properties.Add("TabIndex");
				properties.Add("TabIndexUser");
				properties.Add("TabStopUser");
				properties.Add("Cursor");
				properties.Add("RightToLeft");
				properties.Add("AllowDrop");
				properties.Add("Enabled");
				properties.Add("ImeMode");
				properties.Add("Visible");
				properties.Add("Tag");
				properties.Add("DataBindings");
				properties.Add("CausesValidation");
				properties.Add("Anchor");
				properties.Add("Dock");
				properties.Add("AutoScroll");
				properties.Add("AutoScrollMargin");
				properties.Add("AutoScrollMinSize");
				properties.Add("OverrideAlert");
				
				return properties;
			}
		}
		#endregion
#endregion

#region Overrides
		/// <summary>
		/// Paints the background and then the ticks into a 32-bit premultiplied ARGB bitmap the
		/// size of the control, then copies it unscaled to the origin of g.
		/// </summary>
		public override void Draw(Graphics g)
		{
			UndoExTransparentStyle();
			Bitmap b = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			Graphics dc = Graphics.FromImage(b);

			DrawBackground(b, dc);
			DrawFast(dc);

			g.DrawImageUnscaled(b, 0, 0, Width, Height);
			// The Graphics is released before the bitmap it draws on.
			dc.Dispose();
			b.Dispose();
		}

		/// <summary>
		/// Can be called directly with a shared Graphics. Outside design mode it first calls
		/// DrawFastBackground; in the designer, Draw has already painted the background into its
		/// bitmap.
		/// </summary>
		public void DrawFast(Graphics dc)
		{
			if(!DesignMode)
				DrawFastBackground(dc);

			float presetLength;
			float presetWidth;
			float measurementLength;
			float majorTickInterval;
			float minorTickInterval;
			float tickCenter;
			System.Drawing.Drawing2D.SmoothingMode prevSmoothingMode;

			// One FontHeight is removed because the first and last ticks sit half a font height
			// inside the margins, which keeps their labels in view. Example: height 184, no
			// margins and FontHeight 12 give L = 172; six ticks are then 34.4 apart, at y = 6
			// through 178.
			presetLength = ClientRectangle.Height - highMargin - lowMargin - FontHeight;
			// For horizontal layout, the widest label's width is reserved along the axis.
			presetWidth = ClientRectangle.Width - leftMargin - rightMargin - GetLongestTickLabel(dc);

			measurementLength = orientation == TickOrientation.Vertical ? presetLength : presetWidth;
			// Integer division gives half the cross-axis size, so a width of 24 or 25 both give
			// 12. The value is used only by centered alignment.
			tickCenter = orientation == TickOrientation.Vertical ? ClientRectangle.Width/2 : ClientRectangle.Height/2;
			
			// With N major ticks the N-1 gaps share the length L evenly. Example: L = 150, N = 5
			// gives 37.5, and the last tick sits 150 pixels from the first.
			majorTickInterval = majorTickCount == 0 ? 0 : measurementLength/majorTickCount;
			// With one major tick the interval stays L, but that tick is at index 0 and no minor
			// ticks follow the last major tick, so the interval has no effect.
			if(majorTickCount > 1)
				majorTickInterval = measurementLength/(majorTickCount - 1);

			// Example: interval 37.5 with three minor ticks gives 9.375. Minor ticks then fall
			// 9.375, 18.75 and 28.125 past each major tick, and the fourth step would land on the
			// next major tick, which is why minorTickCount + 1 is used.
			minorTickInterval = majorTickInterval/(minorTickCount + 1);

			// The previous smoothing mode is restored afterwards because dc may belong to the
			// caller.
			prevSmoothingMode = dc.SmoothingMode;
			dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			
			// Each branch skips drawing when majorTickCount is zero or negative.
			if(alignment == TickAlignment.Left)
			{
				if(majorTickCount > 0)
				{
					DrawLeftTopTicks(dc, majorTickInterval, minorTickInterval);
				}
			}
			else if(alignment == TickAlignment.Right)
			{
				if(majorTickCount > 0)
				{
					DrawRightBottomTicks(dc, majorTickInterval, minorTickInterval);
				}
			}
			else
			{
				if(majorTickCount > 0)
				{
					DrawCenterTicks(dc, majorTickInterval, minorTickInterval, tickCenter);
				}
			}

			dc.SmoothingMode = prevSmoothingMode;
		}

		// Draws tick marks and labels from the left (for vertical tick marker) or from the top (for horizontal tick marker.)
		private void DrawLeftTopTicks(Graphics dc, float majorTickInterval, float minorTickInterval)
		{
			float longestLabelWidth;

			// Starts as the average label width. In horizontal layout it stays that value and
			// shifts every tick right by half of it, so tick i sits under the middle of an
			// average-width label starting at leftMargin + i * interval.
			longestLabelWidth = AverageTickLabelWidth(dc);

			for(int majorTickIndex = 0;majorTickIndex < majorTickCount;majorTickIndex++)
			{
				if(majorTickLabels != null && majorTickLabels.Length > majorTickIndex && orientation == TickOrientation.Vertical) // offset for label location
				{
					longestLabelWidth = dc.MeasureString(majorTickLabels[majorTickIndex], Font).Width; 
				}

				// In vertical layout the tick runs right from the left inset for majorTickLength,
				// at y = i * interval + highMargin + FontHeight / 2. That is the vertical middle
				// of the label drawn at y = i * interval + highMargin. In horizontal layout the
				// tick runs down from the top inset.
				PointF majorTickBegin = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Left + leftMargin, (majorTickInterval * majorTickIndex) + highMargin + FontHeight/2) :
					new PointF((majorTickInterval * majorTickIndex) + leftMargin + longestLabelWidth/2, ClientRectangle.Top + highMargin);
				PointF majorTickEnd = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Left + leftMargin + majorTickLength, (majorTickInterval * majorTickIndex) + highMargin + FontHeight/2) :
					new PointF((majorTickInterval * majorTickIndex) + leftMargin + longestLabelWidth/2, ClientRectangle.Top + highMargin + majorTickLength);
				// The label goes labelOffset past the tick's end: to the right of a vertical tick,
				// or below a horizontal one.
				PointF labelPoint = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Left + leftMargin + majorTickLength + labelOffset, (majorTickInterval * majorTickIndex) + highMargin) :
					new PointF((majorTickInterval * majorTickIndex) + leftMargin, ClientRectangle.Top + highMargin + majorTickLength + labelOffset);
					
				// When ticks are hidden, the label's X is pulled back by tick length plus offset.
				// In vertical layout this puts the label at the left inset.
				labelPoint.X -= displayTicks ? 0 : majorTickLength + labelOffset;

				// Draw major tick
				if(displayTicks)
				{
					Pen tickPen = new Pen(majorTickColor, tickThickness);
					dc.DrawLine(tickPen, majorTickBegin, majorTickEnd);
				}

				// Draw major tick label.
				if(majorTickLabels != null && majorTickLabels.Length > majorTickIndex && displayLabels)
				{
					SolidBrush labelBrush = new SolidBrush(ForeColor);

					dc.DrawString(majorTickLabels[majorTickIndex], Font, labelBrush, labelPoint);
				}
					
				// Draw minor ticks.
				if(minorTickCount > 0)
				{
					for(int minorTickIndex = 1;minorTickIndex < minorTickCount + 1;minorTickIndex++)
					{
						// Minor ticks are drawn only between major ticks, never after the last
						// one. They are hidden together with the major ticks when displayTicks is
						// false, even though the loop still runs.
						if(majorTickIndex < majorTickCount - 1 && displayTicks)
						{
							// Each minor tick sits k * minorTickInterval past its major tick, on
							// the same edge, and is minorTickLength long.
							PointF minorTickBegin = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Left + leftMargin, (minorTickInterval * minorTickIndex) + ((majorTickInterval * majorTickIndex) + highMargin + FontHeight/2)) :
								new PointF((minorTickInterval * minorTickIndex) + (majorTickInterval * majorTickIndex + leftMargin + longestLabelWidth/2), ClientRectangle.Top + highMargin);
							PointF minorTickEnd = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Left + leftMargin + minorTickLength, (minorTickInterval * minorTickIndex) + ((majorTickInterval * majorTickIndex) + highMargin + FontHeight/2)) :
								new PointF((minorTickInterval * minorTickIndex) + (majorTickInterval * majorTickIndex + leftMargin + longestLabelWidth/2), ClientRectangle.Top + highMargin + minorTickLength);

							Pen minorTickPen = new Pen(minorTickColor, tickThickness);
							dc.DrawLine(minorTickPen, minorTickBegin, minorTickEnd);
						}
					}
				}
			}
		}

		// Draws tick marks and labels from the right (for vertical tick marker) or from the bottom (for horizontal tick marker.)
		private void DrawRightBottomTicks(Graphics dc, float majorTickInterval, float minorTickInterval)
		{
			float longestLabelWidth;

			// Same starting width as in DrawLeftTopTicks; in horizontal layout it shifts the ticks
			// along the axis.
			longestLabelWidth = AverageTickLabelWidth(dc);

			for(int majorTickIndex = 0;majorTickIndex < majorTickCount;majorTickIndex++)
			{
				// In vertical layout, each label's own width is used to right-align that label
				// against its tick.
				if(majorTickLabels != null && majorTickLabels.Length > majorTickIndex && orientation == TickOrientation.Vertical) // offset for label location
				{
					longestLabelWidth = dc.MeasureString(majorTickLabels[majorTickIndex], Font).Width; 
				}

				// Vertical ticks run left from the right inset; horizontal ticks run up from
				// Bottom - lowMargin.
				PointF majorTickBegin = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Right - rightMargin, (majorTickInterval * majorTickIndex) + highMargin + FontHeight/2) :
					new PointF((majorTickInterval * majorTickIndex) + leftMargin + longestLabelWidth/2, ClientRectangle.Bottom - lowMargin);
				PointF majorTickEnd = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Right - rightMargin - majorTickLength, (majorTickInterval * majorTickIndex) + highMargin + FontHeight/2) :
					new PointF((majorTickInterval * majorTickIndex) + leftMargin + longestLabelWidth/2,ClientRectangle.Bottom - lowMargin - majorTickLength);
				// Example for vertical layout: right edge 24, no margin, label width 10, tick
				// length 8, offset 4 give x = 2. The label spans 2 to 12 and the tick spans 16 to
				// 24. A horizontal label sits above the tick, one FontHeight plus tick length plus
				// offset above the bottom inset.
				PointF labelPoint = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Right - rightMargin - longestLabelWidth - majorTickLength - labelOffset, (majorTickInterval * majorTickIndex) + highMargin) :
					new PointF((majorTickInterval * majorTickIndex) + leftMargin, ClientRectangle.Bottom - lowMargin - FontHeight - majorTickLength - labelOffset);

				// When ticks are hidden, the label moves toward the edge by tick length plus
				// offset; in vertical layout its right edge then meets the right inset.
				labelPoint.X += displayTicks ? 0 : majorTickLength + labelOffset;

				// Draw major tick.
				if(displayTicks)
				{
					Pen tickPen = new Pen(majorTickColor, tickThickness);
					dc.DrawLine(tickPen, majorTickBegin, majorTickEnd);
				}

				// Draw major tick label.
				if(majorTickLabels != null && majorTickLabels.Length > majorTickIndex && displayLabels)
				{
					SolidBrush labelBrush = new SolidBrush(ForeColor);

					dc.DrawString(majorTickLabels[majorTickIndex], Font, labelBrush, labelPoint);
				}
					
				// Draw minor ticks.
				if(minorTickCount > 0)
				{
					for(int minorTickIndex = 1;minorTickIndex < minorTickCount + 1;minorTickIndex++)
					{
						if(majorTickIndex < majorTickCount - 1 && displayTicks)
						{
							// These mirror the left/top minor ticks, measured from the right or
							// bottom inset.
							PointF minorTickBegin = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Right - rightMargin, (minorTickInterval * minorTickIndex) + ((majorTickInterval * majorTickIndex) + highMargin) + FontHeight/2) :
								new PointF((minorTickInterval * minorTickIndex) + (majorTickInterval * majorTickIndex + leftMargin) + longestLabelWidth/2, ClientRectangle.Bottom - lowMargin);
							PointF minorTickEnd = orientation == TickOrientation.Vertical ? new PointF(ClientRectangle.Right - rightMargin - minorTickLength, (minorTickInterval * minorTickIndex) + ((majorTickInterval * majorTickIndex) + highMargin) + FontHeight/2) :
								new PointF((minorTickInterval * minorTickIndex) + (majorTickInterval * majorTickIndex + leftMargin) + longestLabelWidth/2, ClientRectangle.Bottom - lowMargin - minorTickLength);

							Pen minorTickPen = new Pen(minorTickColor, tickThickness);
							dc.DrawLine(minorTickPen, minorTickBegin, minorTickEnd);
						}
					}
				}
			}
		}

		/// <summary>
		/// Centers the labels on midPoint, shifted by leftMargin - rightMargin for vertical or
		/// highMargin - lowMargin for horizontal. Each tick is drawn as two halves on either side
		/// of the label column.
		/// </summary>
		private void DrawCenterTicks(Graphics dc, float majorTickInterval, float minorTickInterval, float midPoint)
		{
			float longestLabelWidth = 0;

			if(majorTickLabels != null)
			{
				// Vertical layout uses the widest label so the tick halves clear every label.
				// Horizontal layout uses the average, which shifts the ticks along the axis as in
				// the other routines. The width stays 0 when there is no array.
				longestLabelWidth = orientation == TickOrientation.Vertical ? GetLongestTickLabel(dc) : AverageTickLabelWidth(dc);
			}

			for(int majorTickIndex = 0;majorTickIndex < majorTickCount;majorTickIndex++)
			{
				SolidBrush labelBrush = new SolidBrush(ForeColor);

				// Draw Major Tick Label.
				if(majorTickLabels != null && majorTickLabels.Length > majorTickIndex && displayLabels)
				{
					float labelWidth = dc.MeasureString(majorTickLabels[majorTickIndex], Font).Width;
					// A vertical label is centered horizontally on the shifted midpoint, with its
					// top at i * interval + highMargin. A horizontal label starts at i * interval
					// + leftMargin and is centered vertically on the shifted midpoint.
					RectangleF labelRect = orientation == TickOrientation.Vertical ? new RectangleF(midPoint + leftMargin - rightMargin - labelWidth/2, majorTickInterval * majorTickIndex + highMargin, labelWidth, FontHeight) :
						new RectangleF(majorTickInterval * majorTickIndex + leftMargin, midPoint + highMargin - lowMargin - FontHeight/2, labelWidth, FontHeight);
					dc.DrawString(majorTickLabels[majorTickIndex], Font, labelBrush, labelRect);
				}



				// Draw Major Tick.
				if(displayTicks)
				{
					// Example for vertical layout: midPoint 30, no margins, widest label 10,
					// offset 4, tick length 10. The left half spans 16 to 21 and the right half
					// spans 39 to 44, which leaves 21 to 39 for labels. In horizontal layout the
					// halves sit above and below the label, FontHeight / 2 + offset from the
					// center line.
					PointF majorTickBeginLeft = orientation == TickOrientation.Vertical ? new PointF(midPoint + leftMargin - rightMargin - majorTickLength/2f - longestLabelWidth/2 - labelOffset, (majorTickInterval * majorTickIndex) + highMargin + FontHeight/2) :
						new PointF((majorTickInterval * majorTickIndex) + leftMargin + longestLabelWidth/2, midPoint + highMargin - lowMargin - majorTickLength/2f - labelOffset - FontHeight/2);
					PointF majorTickEndLeft = orientation == TickOrientation.Vertical ? new PointF(midPoint + leftMargin - rightMargin - longestLabelWidth/2 - labelOffset, (majorTickInterval * majorTickIndex) + highMargin + FontHeight/2) :
						new PointF((majorTickInterval * majorTickIndex) + leftMargin + longestLabelWidth/2, midPoint + highMargin - lowMargin - labelOffset - FontHeight/2);
					PointF majorTickBeginRight = orientation == TickOrientation.Vertical ? new PointF(midPoint + leftMargin - rightMargin + longestLabelWidth/2 + labelOffset, (majorTickInterval * majorTickIndex) + highMargin + FontHeight/2) :
						new PointF((majorTickInterval * majorTickIndex) + leftMargin + longestLabelWidth/2, midPoint + highMargin - lowMargin + labelOffset + FontHeight/2);
					PointF majorTickEndRight = orientation == TickOrientation.Vertical ? new PointF(midPoint + leftMargin - rightMargin + majorTickLength/2f + longestLabelWidth/2 + labelOffset, (majorTickInterval * majorTickIndex) + highMargin + FontHeight/2) :
						new PointF((majorTickInterval * majorTickIndex) + leftMargin + longestLabelWidth/2, midPoint + highMargin - lowMargin + majorTickLength/2f + labelOffset + FontHeight/2);

					Pen majorTickPen = new Pen(majorTickColor, tickThickness);
					dc.DrawLine(majorTickPen, majorTickBeginLeft, majorTickEndLeft);
					dc.DrawLine(majorTickPen, majorTickBeginRight, majorTickEndRight);
				}

				// Draw Minor Ticks.
				if(minorTickCount > 0)
				{
					int minorTickIndex;

					for(minorTickIndex = 1;minorTickIndex < minorTickCount + 1;minorTickIndex++)
					{
						// Both positions along the axis are computed, but only the one for the
						// current orientation is used.
						float minorTickX = minorTickInterval * minorTickIndex + ((majorTickInterval * majorTickIndex) + leftMargin + longestLabelWidth/2);
						float minorTickY = minorTickInterval * minorTickIndex + ((majorTickInterval * majorTickIndex) + highMargin + FontHeight/2);
							
						if(majorTickIndex < majorTickCount - 1 && displayTicks)
						{
							// Without splitting, each half is minorTickLength / 2 long and starts
							// labelOffset from the center line. With midPoint 30, offset 4 and
							// length 6, the halves span 23 to 26 and 34 to 37, inside the label
							// column.
							PointF minorTickBeginLeft = orientation == TickOrientation.Vertical ? new PointF(midPoint + leftMargin - rightMargin - minorTickLength/2f - labelOffset, minorTickY) :
								new PointF(minorTickX, midPoint + highMargin - lowMargin - minorTickLength/2f - labelOffset);
							PointF minorTickEndLeft = orientation == TickOrientation.Vertical ? new PointF(midPoint + leftMargin - rightMargin - labelOffset, minorTickY) :
								new PointF(minorTickX, midPoint + highMargin - lowMargin - labelOffset);
							PointF minorTickBeginRight = orientation == TickOrientation.Vertical ? new PointF(midPoint + leftMargin - rightMargin + labelOffset, minorTickY) :
								new PointF(minorTickX, midPoint + highMargin - lowMargin + labelOffset);
							PointF minorTickEndRight = orientation == TickOrientation.Vertical ? new PointF(midPoint + leftMargin - rightMargin + minorTickLength/2f + labelOffset, minorTickY) :
								new PointF(minorTickX, midPoint + highMargin - lowMargin + minorTickLength/2f + labelOffset);

							// Split minor tick around the labels
							if(minorSplit)
							{
								if(orientation == TickOrientation.Vertical)
								{
									float halfLongestLabelWidth = longestLabelWidth/2;

									minorTickBeginLeft.X = minorTickBeginLeft.X - halfLongestLabelWidth;
									minorTickEndLeft.X = minorTickEndLeft.X - halfLongestLabelWidth;
									minorTickBeginRight.X = minorTickBeginRight.X + halfLongestLabelWidth;
									minorTickEndRight.X = minorTickEndRight.X + halfLongestLabelWidth;
								}
								else
								{
									float halfLabelHeight = FontHeight/2;

									minorTickBeginLeft.Y = minorTickBeginLeft.Y - halfLabelHeight;
									minorTickEndLeft.Y = minorTickEndLeft.Y - halfLabelHeight;
									minorTickBeginRight.Y = minorTickBeginRight.Y + halfLabelHeight;
									minorTickEndRight.Y = minorTickEndRight.Y + halfLabelHeight;
								}
							}

							Pen minorTickPen = new Pen(minorTickColor, tickThickness);
							dc.DrawLine(minorTickPen, minorTickBeginLeft, minorTickEndLeft);
							dc.DrawLine(minorTickPen, minorTickBeginRight, minorTickEndRight);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the widest width measured with the current Font, or 0 for a null or empty array.
		/// </summary>
		private float GetLongestTickLabel(Graphics dc)
		{
			float longestLabel = 0;
			float tmp = 0;
			
			if(majorTickLabels != null && majorTickLabels.Length > 0)
			{
				for(int i = 0;i < majorTickLabels.Length;i++)
				{
					tmp = dc.MeasureString(majorTickLabels[i], Font).Width;
					if(tmp > longestLabel)
					{
						longestLabel = tmp;
					}
				}
			}

			return longestLabel;
		}

		/// <summary>
		/// Sums the measured widths and divides by the number of labels; widths 6, 6 and 8 give
		/// about 6.67.
		/// </summary>
		private float AverageTickLabelWidth(Graphics dc)
		{
			float tmp = 0;
			
			if(majorTickLabels != null && majorTickLabels.Length > 0)
			{
				for(int i = 0;i < majorTickLabels.Length;i++)
				{
					tmp = tmp + dc.MeasureString(majorTickLabels[i], Font).Width;
				}
			}

			return tmp/majorTickLabels.Length;
		}

		#region Reading and Writing
		/// <summary>
		/// Writes a ComplexProperties element tagged TeltaNexTickMarker, holding a TickLabels
		/// element with a Length attribute and one Label per entry. The element is closed before
		/// the base call, so the base output follows it. ReadComplexProperties relies on the Length
		/// attribute to size its array.
		/// </summary>
		public override void WriteComplexProperties(XmlTextWriter w)
		{
			// ComplexProperties Element
			w.WriteStartElement("ComplexProperties");
			w.WriteAttributeString("Tag", "TeltaNexTickMarker");

			// TickLabels Element
			w.WriteStartElement("TickLabels");
			w.WriteAttributeString("Length", majorTickLabels.Length.ToString());

			foreach(string s in majorTickLabels)
			{
				w.WriteElementString("Label", s);
			}
			
			w.WriteEndElement(); //TickLabels

			w.WriteEndElement(); //ComplexProperties

			base.WriteComplexProperties(w);
		}

		/// <summary>
		/// Handles only the TeltaNexTickMarker tag and passes every other tag to the base.
		/// </summary>
		public override void ReadComplexProperties(XmlTextReader r, string tag)
		{
			if(tag == "TeltaNexTickMarker")
			{
				int length = 0;
				int index = -1;
				// A TickLabels element allocates the array, each Label element advances the index
				// from -1, and each text node fills the current slot; the loop ends at the closing
				// TickLabels tag. A Label with no text leaves its slot null.
				while(r.Read())
				{
					if(r.NodeType == XmlNodeType.Element)
					{
						switch(r.Name)
						{
							case "TickLabels":
								// int.Parse throws if the Length attribute is missing or not
								// numeric.
								length = int.Parse(r.GetAttribute("Length"));
								majorTickLabels = new string[length];
								break;

							case "Label":
								index++;
								break;

							default:
								break;
						}
					}
					else if(r.NodeType == XmlNodeType.Text)
					{
						// Length must be at least the number of Label elements; otherwise this
						// store throws IndexOutOfRangeException.
						majorTickLabels[index] = r.Value;
					}
					else if(r.NodeType == XmlNodeType.EndElement)
					{
						if(r.Name == "TickLabels")
						{
							break;
						}
					}
				}

				// Steps the reader past the closing TickLabels tag before returning.
				r.Read();
			}
			else
			{
				base.ReadComplexProperties(r, tag);
			}
		}
		
		/// <summary>
		/// The base writes first. Hashtable.Add throws ArgumentException on a duplicate key, so
		/// these names must differ from the base's keys. Labels are saved by WriteComplexProperties
		/// instead of here.
		/// </summary>
		public override void WriteProperties(System.Collections.Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("MajorTickCount", majorTickCount.ToString());
			h.Add("MinorTickCount", minorTickCount.ToString());
			h.Add("MajorTickColor", Safe.FromColor(majorTickColor));
			h.Add("MinorTickColor", Safe.FromColor(minorTickColor));
			h.Add("TickThickness", tickThickness.ToString());
			h.Add("MinorTickLength", minorTickLength.ToString());
			h.Add("MajorTickLength", majorTickLength.ToString());
			h.Add("MinorSplit", minorSplit.ToString());
			h.Add("HighMargin", highMargin.ToString());
			h.Add("LowMargin", lowMargin.ToString());
			h.Add("RightMargin", rightMargin.ToString());
			h.Add("LeftMargin", leftMargin.ToString());
			h.Add("LabelOffset", labelOffset.ToString());
			h.Add("Orientation", orientation.ToString());
			h.Add("Alignment", alignment.ToString());
			h.Add("DisplayTicks", displayTicks.ToString());
			h.Add("DisplayLabels", displayLabels.ToString());
		}

		/// <summary>
		/// Assigns the fields directly. This skips the setters' range checks, the 200 cap and the
		/// width/height swap in MarkerOrientation, and requests no repaint. Each key must match the
		/// one written by WriteProperties.
		/// </summary>
		public override void ReadProperties(System.Collections.Hashtable h)
		{
			base.ReadProperties(h);
			majorTickCount = Safe.ToInt(h["MajorTickCount"]);
			minorTickCount = Safe.ToInt(h["MinorTickCount"]);
			majorTickColor = Safe.ToColor(h["MajorTickColor"]);
			minorTickColor = Safe.ToColor(h["MinorTickColor"]);
			tickThickness = Safe.ToInt(h["TickThickness"]);
			minorTickLength = Safe.ToInt(h["MinorTickLength"]);
			majorTickLength = Safe.ToInt(h["MajorTickLength"]);
			minorSplit = Safe.ToBool(h["MinorSplit"]);
			highMargin = Safe.ToInt(h["HighMargin"]);
			lowMargin = Safe.ToInt(h["LowMargin"]);
			rightMargin = Safe.ToInt(h["RightMargin"]);
			leftMargin = Safe.ToInt(h["LeftMargin"]);
			labelOffset = Safe.ToInt(h["LabelOffset"]);
			// Orientation passes Vertical as the fallback argument, while the Alignment call
			// passes no fallback.
			orientation = (TickOrientation)Safe.ToEnum(typeof(TickOrientation), h["Orientation"],TickOrientation.Vertical);
			alignment = (TickAlignment)Safe.ToEnum(typeof(TickAlignment), h["Alignment"]);
			displayTicks = Safe.ToBool(h["DisplayTicks"]);
			displayLabels = Safe.ToBool(h["DisplayLabels"]);
		}

		#endregion

#endregion
	}

}
