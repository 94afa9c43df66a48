/*
 * Implements a numeric spinner control: a text area plus two arrow buttons that step a bound state
 * variable, all painted by hand with GDI+. RedoLayout computes the text and button rectangles from
 * the size, margins, ArrowLocation and SpinnerPosition. Drawing and mouse hit tests both read
 * those rectangles, so every setter that changes geometry calls RedoLayout before InvalidateEx.
 * Mouse, key and focus events are forwarded to the embedded TextBoxComp. A press on an arrow calls
 * IncrementValue and starts a timer that repeats the step at a shrinking interval until release or
 * capture loss. Typed text reaches the state variable through UpdateStateVariable, incoming value
 * changes rewrite the text, and WriteProperties and ReadProperties store and restore the settings
 * through a Hashtable.
 */
namespace TELTANEX.VALRIBEX.Controls
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using TELTANEX.VALRIBEX.Utils;
	using TELTANEX.VALRIBEX.Storage;
	using TELTANEX.VALRIBEX.TeltaNexEventLog;

	/// <summary> 
	/// Summary description for Spinner.
	/// </summary>
	[ToolboxName("Value - Spinner")]
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Spinner.bmp")]
	[Designer(typeof(TeltaNexBaseDesigner))]
	[ToolboxOrder(114)]
	[TeltaNexControlAttribute()]
	public class TeltaNexSpinner : TeltaNexSubrangedControl, IDrawFastControl, IHProHasTextBoxComp
	{
		/// <summary>
		/// Pixel offset from the control's top-left corner for the attachment icons; the
		/// mixed-state icon sits 2 px further in.
		/// </summary>
		private static readonly int TEXT_BOX_BORDER				= 2;

		/// <summary>
		/// The text component is owned by this control, which positions it at m_textRect, forwards
		/// mouse, key and focus calls to it, and paints it itself through DrawFast.
		/// </summary>
		private TextBoxComp			m_textBox;

		private Border3DStyle		m_TextBorder				= Border3DStyle.Flat;
		private HorizontalAlignment	m_Alignment					= HorizontalAlignment.Left;
		private Border3DStyle		m_BorderStyle				= Border3DStyle.SunkenOuter;
		private Color				m_BorderColor				= Color.WhiteSmoke;
		private Color				m_SpinnerBackground			= Color.LightGray;
		private Color				m_SpinnerArrows				= Color.Black;
		/// <summary>
		/// Fraction of the inset area given to the arrow buttons: of the width when ArrowLocation
		/// is Right, of the height of each button when it is TopBottom. Default 0.2.
		/// </summary>
		private double				m_SpinnerPos				= 0.2;
		private int					m_TopMargin					= 0;
		private int					m_LeftMargin				= 0;
		private int					m_BottomMargin				= 0;
		private int					m_RightMargin				= 0;
		/// <summary>
		/// Half-width of each arrow triangle as a fraction of half the button width; DrawTriangles
		/// applies it.
		/// </summary>
		private double				m_ArrowRelativeFraction		= 0.59;

		/// <summary>
		/// Hit-test and drawing rectangles. Only RedoLayout writes them, so they stay stale until
		/// it runs after a change of size, margins, location or proportions.
		/// </summary>
		private Rectangle			m_upRect;
		private Rectangle			m_dnRect;
		private Rectangle			m_insetRect;
		private Rectangle			m_textRect;
		/// <summary>
		/// Which part is being pressed. OnMouseDown sets it, and OnMouseUp and
		/// OnMouseCaptureChanged reset it to None. It drives the pressed-look drawing and whether
		/// timer ticks keep stepping.
		/// </summary>
		private mseStateT			m_mseState					= mseStateT.None;
		/// <summary>
		/// Set by a double click in the text area so the following mouse up is not forwarded to the
		/// text component; the next mouse down in the text area clears it.
		/// </summary>
		private bool				m_inDoubleMouse				= false;
		/// <summary>
		/// Created on the first arrow press and reused after that; Dispose unhooks and releases it.
		/// </summary>
		private Timer				m_spinTimer					= null;
		private ArrowLoc			m_ArrowLocation				= ArrowLoc.Right;

		/// <summary>
		///  Disable mixed-state parameter editor; ie SpinBox/Slider
		/// </summary>
		protected bool m_disableMixedStateEditor = false;
		
		private enum mseStateT
		{
			None,
			upArrow,
			dnArrow,
			textBox
		}

		/// <summary>
		/// configure the spinner for the palette (Engineering) mode or run mode.
		/// </summary>
		public TeltaNexSpinner()
		{
			// ResizeRedraw repaints the whole control on every resize, so the relayout in
			// OnSizeChanged is drawn at once.
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			_controlType	= eControlCompatibility.Numeric;

			// Types listed as supported targets for morphing this control.
			_SupportedMorphTypes = new Type[] {typeof (TeltaNexPot), typeof(TeltaNexSliderH), typeof(TeltaNexSliderV), typeof(TeltaNexTextBox)};

			// The text component must exist before the Font, Alignment, ForeColor and BackColor
			// assignments below, because each of those setters writes through to m_textBox.
			m_textBox			= new TextBoxComp(this, 0);
			m_textBox.Border3DStyle	= Border3DStyle.Flat;

			Text				= "Spinner Text";
			Font				= new Font( "Microsoft Sans Serif", 8);
			Alignment			= HorizontalAlignment.Left;
			Text				= "Spinner Text";

			// Two default looks: a dark scheme when CreatingControlOnCCPanel is true, otherwise
			// the light scheme that the DefaultValue attributes describe. The border fields are
			// set directly, bypassing InvalidateEx.
			if (CreatingControlOnCCPanel)
			{
				m_BorderStyle	= Border3DStyle.Adjust;
				m_BorderColor	= Color.WhiteSmoke;

				Size			= new Size(100,20);
				ForeColor		= Color.WhiteSmoke;
				BackColor		= Color.Black;
				m_SpinnerBackground = Color.FromArgb(180,180,180);
			}
			else
			{
				m_BorderStyle	= Border3DStyle.SunkenOuter;
				m_BorderColor	= Color.LightGray;

				Size			= new Size(120,24);
				ForeColor		= Color.Black;
				BackColor		= Color.White;
			}

			HelpLink			= "Spinner.htm";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The Tick handler is detached before the timer is disposed, and the field is nulled,
			// so a later OnMouseDown would create a fresh timer.
			if ( disposing )
			{
				if (m_spinTimer != null)
				{
					m_spinTimer.Tick	-= new EventHandler(timerTick);
					m_spinTimer.Dispose();
					m_spinTimer			= null;
				}
			}
			base.Dispose( disposing );
		}

		#region Design Properties

		/// <summary> Version
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version
		{
			// WriteProperties stores this value under the "Version" key.
			get	{	return 1.2;	}
		}

		/// <summary>
		/// name of control class.  Shows up in header of file.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Spinner";}
		}

		/// <summary>
		/// border type
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(200)]
		[DisplayName("Border Style")]
		[Category("\t\t\t\t\tAppearance")]
		[Description("The border style.")]
		[DefaultValue(typeof(Border3DStyle), "SunkenOuter")]

		public System.Windows.Forms.Border3DStyle Border3DStyle
		{
			get { return m_BorderStyle; }
			set { m_BorderStyle = value; InvalidateEx();}
		}

		/// <summary>
		/// color of border
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(210)]
		[DisplayName("Border Color")]
		[Category("\t\t\t\t\tAppearance")]
		[Description("The color of the border.")]
		[DefaultValue(typeof(Color), "LightGray")]
		public Color BorderColor
		{
			get { return m_BorderColor; }
			set { m_BorderColor = value; InvalidateEx();}
		}

		[DefaultValue(0)]
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(220)]
		[DisplayName("Top Margin")]
		[Category("\t\t\t\t\tAppearance")]
		[Description("The amount of space, in pixels, at the top of the control where a label may be placed.")]
		public int TopMargin
		{
			get { return m_TopMargin; }
			// A negative value is ignored and the old margin kept. A valid one is followed by a
			// relayout, so the repaint uses the new rectangles. The other three margins follow the
			// same rule.
			set { if (value >= 0) {m_TopMargin = value; RedoLayout(); InvalidateEx();}}
		}

		[DefaultValue(0)]
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(230)]
		[DisplayName("Bottom Margin")]
		[Category("\t\t\t\t\tAppearance")]
		[Description("The amount of space, in pixels, at the bottom of the control where a label may be placed.")]
		public int BottomMargin
		{
			get { return m_BottomMargin; }
			set { if (value >= 0) {m_BottomMargin = value; RedoLayout(); InvalidateEx();}}
		}
		
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(240)]
		[DisplayName("Left Margin")]
		[Category("\t\t\t\t\tAppearance")]
		[Description("The amount of space, in pixels, at the left side of the control where a label may be placed.")]
		[DefaultValue(0)]
		public int LeftMargin
		{
			get { return m_LeftMargin; }
			set { if (value >= 0) {m_LeftMargin = value; RedoLayout(); InvalidateEx();}}
		}

		[DefaultValue(0)]
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(250)]
		[DisplayName("Right Margin")]
		[Category("\t\t\t\t\tAppearance")]
		[Description("The amount of space, in pixels, at the right side of the control where a label may be placed.")]
		public int RightMargin
		{
			get { return m_RightMargin; }
			set { if (value >= 0) {m_RightMargin = value; RedoLayout(); InvalidateEx();}}

		}

		/// <summary>
		/// Only restates the base property to attach a default that matches the light-scheme size
		/// set in the constructor.
		/// </summary>
		[TeltaNexCopyPasteProperty(false)]
		[DefaultValue(typeof(Size),"120,24")]
		public override Size	ControlSize
		{
			get { return base.ControlSize;}
			set { base.ControlSize = value;}
		}


		/// <summary>
		/// where the spinner control is 
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(100)]
		[DisplayName("Spinner Position")]
		[Category("Spinner Attributes")]
		[Description("Specifies where the up/down arrows will to be located.")]
		[DefaultValue(typeof(ArrowLoc), "Right")]
		public ArrowLoc ArrowLocation
		{
			get { return m_ArrowLocation; }
			// RedoLayout handles TopBottom explicitly and lays out any other value the same way as
			// Right.
			set { m_ArrowLocation = value; RedoLayout(); InvalidateEx();}
		}

		/// <summary>
		/// size of the up/down arrow buttons, as a fraction of width or height
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(110)]
		[DisplayName("Spinner Width")]
		[Category("Spinner Attributes")]
		[Description("Sets the size of of the up/down arrow buttons, in percent of width or height.")]
		[DefaultValue(0.2)]
		[TypeConverter(typeof(PercentDblConverter))]
		public double SpinnerPosition
		{
			get { return m_SpinnerPos; }
			// RedoLayout uses the value without clamping it. In Right layout, 1.0 gives the
			// buttons the whole inset width; DrawFast then skips the text, because its location
			// falls inside m_upRect.
			set { m_SpinnerPos = value; RedoLayout(); InvalidateEx();}
		}

		/// <summary>
		/// color of background of spinner control
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(120)]
		[DisplayName("Spinner Button Color")]
		[Category("Spinner Attributes")]
		[Description("The color of the up/down arrow buttons.")]
		[DefaultValue(typeof(Color), "LightGray")]

		public Color SpinnerBackground
		{
			get { return m_SpinnerBackground; }
			set { m_SpinnerBackground = value; InvalidateEx();}
		}

		/// <summary>
		/// color of arrow buttons of spinner control
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(130)]
		[DisplayName("Spinner Arrow Color")]
		[Category("Spinner Attributes")]
		[Description("The color of the up/down arrows.")]
		[DefaultValue(typeof(Color), "Black")]

		public Color SpinnerArrows
		{
			get { return m_SpinnerArrows; }
			set { m_SpinnerArrows = value; InvalidateEx();}
		}

		/// <summary>
		/// The width of the arrow as a fraction of the spinner button width
		/// </summary>
		[DefaultValue(0.59)]
		[TypeConverter(typeof(PercentDblConverter))]
		[Category("Spinner Attributes")]
		[DisplayName("Arrow Width")]
		[Description("The width of the arrow base as a percentage of the spinner button width.")]
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(140)]
		public double ArrowWidth
		{
			get { return m_ArrowRelativeFraction; }
			set { m_ArrowRelativeFraction = value; RedoLayout(); InvalidateEx();}
		}

		#endregion

		#region Run Time Properties

		/// <summary>
		/// Font Property
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(100)]
		[TypeConverter(typeof(TeltaNexFontContverter))]
		[Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue(typeof(Font), "Microsoft Sans Serif")]
		[Category("Text Attributes")]
		[Description("The font of the text.")]
		[DisplayName("Text Font")]
		public override Font Font
		{
			get { return base.Font; }
			set
			{ 	
				base.Font = value;
				// Mirrored into the text component, which does the actual text drawing.
				m_textBox.Font = value;
				RedoLayout();
				InvalidateEx();
			}
		}

		/// <summary>
		/// color of text
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(110)]
		[DisplayName("Text Color")]
		[Category("Text Attributes")]
		[Description("The color of the text.")]
		[DefaultValue(typeof(Color), "Black")]
		
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{ 	if (value != Color.Transparent)
				{
					base.ForeColor = value;
					m_textBox.ForeColor = AdjustColor(value, greyMatrix);
					InvalidateEx();
				}
			}
		}

		/// <summary>
		/// color of background
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(112)]
		[DisplayName("Background Color")]
		[Category("Text Attributes")]
		[Description("The background color of the text area")]
		[DefaultValue(typeof(Color), "White")]
		public override Color BackColor
		{
			get { return base.BackColor; }
			// One background color is shared by the control and the text component.
			set { base.BackColor = value; m_textBox.BackColor = value; InvalidateEx(); }
		}

		/// <summary>
		/// obsoleted in favor of BackColor
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Obsolete("please use BackColor instead")]
		public Color TextBackground
		{
			// Forwards both ways to BackColor; it is hidden from the property grid and never
			// serialized.
			get { return this.BackColor; }
			set { this.BackColor = value; }
		}

		/// <summary>
		/// value format
		/// </summary>
		[DefaultValue("0.##")]
		[Category("Text Attributes")]
		[DisplayName("Value Format")]
		[Description("The format used when displaying the value.  This is an advanced feature and must follow English conventions.")]
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(120)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Format
		{
			// Only repaints. The displayed text picks up the new format the next time
			// StateVariableValueChanged rewrites it; UpdateStateVariable also validates input
			// against it.
			set	{	base.Format = value; InvalidateEx();}
			get	{	return base.Format;}
		}

		/// <summary>
		/// horizontal alignment, Left, Right, or Center
		/// </summary>
		[DefaultValue(typeof(HorizontalAlignment), "Left")]
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(130)]
		[DisplayName("Text Alignment")]
		[Category("Text Attributes")]
		[Description("The horizontal alignment of the text")]
		public System.Windows.Forms.HorizontalAlignment Alignment
		{
			get { return m_Alignment; }
			// Kept locally for serialization and pushed to the text component's alignment.
			set { m_Alignment = value; m_textBox.TextAlign = m_Alignment; RedoLayout(); InvalidateEx();}
		}

		/// <summary>
		/// style of border 
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(150)]
		[DisplayName("Text Border Style")]
		[Category("Text Attributes")]
		[Description("The border style of the text area.")]
		[DefaultValue(typeof(Border3DStyle), "Flat")]
		public Border3DStyle TextStyle
		{
			get { return m_TextBorder; }
			// The text border belongs to the text component and does not change layout, so a
			// repaint is enough.
			set { m_TextBorder = value; m_textBox.Border3DStyle = value; InvalidateEx();}
		}

		/// <summary>
		/// disable context-menu editor 
		/// </summary>
		[TELTANEX.VALRIBEX.Utils.PropertyOrder(500)]
		[DisplayName("Disable Mixed-state Editor")]
		[Category("\t\t\t\t\t\tParameters")]
		[Description("Disable the mixed-state context menu and editor.")]
		[DefaultValue(false)]
		public bool DisableMixedStateEditor
		{
			get { return m_disableMixedStateEditor; }
			// Only SetupContextMenu reads this flag, so it affects the menu the next time that
			// method runs.
			set { m_disableMixedStateEditor = value; }
		}
		#endregion

		#region Drawing Methods
		/// <summary>
		/// Inset is 3 px per side plus the margins, then split between buttons and text. Example,
		/// Right layout, 120x24, no margins: inset (3,3,114,18); x = 3 + (int)(114*0.8) = 94;
		/// arrWid = (int)(114*0.2) = 22; height = (18-2)/2 = 8. That gives up (94,3,22,8), down
		/// (94,13,22,8) and text (3,3,90,18), leaving a 2 px gap before the buttons.
		/// </summary>
		private void RedoLayout() 
		{
			int				barWid;
			int				arrWid;
			int				height;
			int				x;

			int				xleft			= 3 + m_LeftMargin;
			int				ytop			= 3 + m_TopMargin;
			int				wid				= Width - 6 - m_LeftMargin - m_RightMargin;
			int				ht				= Height - 6 - m_TopMargin - m_BottomMargin;
			m_insetRect						= new Rectangle(xleft, ytop, wid, ht);

			switch (m_ArrowLocation)
			{
				// Full-width buttons at the top and bottom, each SpinnerPosition of the inset
				// height, with the text between them and 3 px gaps. Example with inset
				// (3,3,114,18): height = (int)(18*0.2) = 3, up (3,3,113,3), down (3,17,113,3),
				// text (3,9,114,6).
				case ArrowLoc.TopBottom:
					height					= (int)(m_insetRect.Height * m_SpinnerPos);
					arrWid					= m_insetRect.Width - 1;

					m_upRect				= new Rectangle(m_insetRect.X, m_insetRect.Y, arrWid, height);
					m_dnRect				= new Rectangle(m_insetRect.X, m_insetRect.Y + m_insetRect.Height - 1 - height, arrWid, height);
					m_textRect				= new Rectangle(m_insetRect.X, m_insetRect.Y + height + 3, m_insetRect.Width, m_insetRect.Height - height - height - 6);
					break;
				case ArrowLoc.Right:
				// Both buttons get (ht-2)/2 of the height, so a 2 px gap separates them; the down
				// button is aligned to the inset bottom.
				default:
					x						= xleft + (int)((float)wid * (1.0 - m_SpinnerPos));
					arrWid					= (int)((float)wid * m_SpinnerPos);
					height					= (ht - 2) / 2;
					m_upRect				= new Rectangle(x, m_insetRect.Y, arrWid, height);
					m_dnRect				= new Rectangle(x, m_insetRect.Y + m_insetRect.Height - height, arrWid, height);
					m_textRect				= new Rectangle(m_insetRect.X, m_insetRect.Y, m_insetRect.Width - m_upRect.Width - 2, m_insetRect.Height);
					break;
			}

			// The text component is moved and sized to m_textRect so its own hit testing and
			// drawing match the layout.
			m_textBox.Location				= m_textRect.Location;
			m_textBox.Size					= m_textRect.Size;
		}

		/// <summary> 
		/// draws the control into an offscreen image and copies it onto the given graphics
		/// </summary>
		public override void Draw(Graphics gr)
		{
			// The whole control is composed in an offscreen bitmap: background, then DrawFast,
			// then the highlight overlay, then one unscaled copy to the target. The temporary
			// Graphics and bitmap are disposed after the copy.
			UndoExTransparentStyle();
			Bitmap image					= new Bitmap(this.Width, this.Height);
			Graphics drawingContext			= Graphics.FromImage(image);
			DrawBackground(image, drawingContext);
			DrawFast(drawingContext);

			this.DrawHighlightImage(drawingContext, image, ClientRectangle);

			gr.DrawImageUnscaled(image, 0, 0, this.Width, this.Height);

			drawingContext.Dispose();
			image.Dispose();
		}
	
		/// <summary> 
		/// draws the control
		/// </summary>
		public void DrawFast(Graphics dc)
		{
			// At run time an unreadable control draws nothing; the designer still draws it.
			if (!IsReadable && !this.DesignMode)
				return;
			// The control paints its own background only at run time; hovering uses the
			// highlighted variant at 0.05.
			if (!DesignMode)
			{
				if (this.MouseHovering) 
					DrawFastBackgroundHighlighted(dc, 0.05f);

				else
					DrawFastBackground(dc);
			}

			// Flat means no outer border is drawn.
			if (m_BorderStyle != Border3DStyle.Flat)
				ColorBorder.DrawColorBorder(dc, m_BorderColor, m_BorderStyle, ClientRectangle);

			// Button shades come from m_SpinnerBackground: bsc is 0.2 darker for a pressed button,
			// hsc is 0.075 lighter for hover, and greyedSB is the AdjustColor result of hsc when
			// hovering, otherwise of the plain background.
			Color bsc	= ColorHelper.ModifyColor(m_SpinnerBackground, -0.2f);
			Color hsc	= ColorHelper.ModifyColor(m_SpinnerBackground,  0.075f);

			SolidBrush sb		= new SolidBrush(hsc);
			SolidBrush DownSB	= new SolidBrush(bsc);
			SolidBrush greyedSB;

			// Both buttons are first filled for hover or normal. When an arrow is pressed, the
			// block below repaints both buttons: the pressed one dark and the other with greyedSB.
			if (MouseHovering) 
			{
				greyedSB	= new SolidBrush(AdjustColor(hsc, greyMatrix));
				dc.FillRectangle(sb, m_upRect);
				dc.FillRectangle(sb, m_dnRect);
			}
			else
			{
				greyedSB	= new SolidBrush(AdjustColor(m_SpinnerBackground, greyMatrix));
				dc.FillRectangle(greyedSB, m_upRect);
				dc.FillRectangle(greyedSB, m_dnRect);
			}

			if (m_mseState == mseStateT.upArrow)
			{
				dc.FillRectangle(DownSB, m_upRect);
				dc.FillRectangle(greyedSB, m_dnRect);
			}
			else if (m_mseState == mseStateT.dnArrow)
			{
				dc.FillRectangle(greyedSB, m_upRect);
				dc.FillRectangle(DownSB, m_dnRect);
			}

			// Bevel lines and arrows are drawn over the fills, so they must come after them.
			DrawButtonBorder(dc);
			DrawTriangles(dc, greyedSB);
			
			// The brushes wrap GDI+ handles and are released as soon as this paint pass is done
			// with them.
			sb.Dispose();
			DownSB.Dispose();
			greyedSB.Dispose();
			
			// draw the mixed-state icon
			if (MixedState)
				dc.DrawImage(AlertIconMixed, TEXT_BOX_BORDER + 2, TEXT_BOX_BORDER + 2, AlertIconMixed.Width, AlertIconMixed.Height);

			// The text is skipped when its location lies inside m_upRect, which happens in Right
			// layout when (int)(width*(1-SpinnerPosition)) is 0, e.g. SpinnerPosition 1.0.
			if (!m_upRect.Contains(m_textBox.Location))
				m_textBox.DrawFast(dc);

			// The attachment icons are drawn last, over the text, unless OverrideAlert is set:
			// Attached draws AlertIcon, Detached draws AlertIconRed, and any other mode draws
			// nothing.
			if (!OverrideAlert)
			{
				if  (this._controlAttachMode == ControlAttachMode.Attached)
					dc.DrawImage(AlertIcon, TEXT_BOX_BORDER, TEXT_BOX_BORDER);
				else if (this._controlAttachMode == ControlAttachMode.Detached)
					dc.DrawImage(AlertIconRed, TEXT_BOX_BORDER, TEXT_BOX_BORDER);
			}
		}

		/// <summary>
		/// Both triangles are sized from the buttons: half-width (int)(m_upRect.Width/2 *
		/// ArrowWidth) with integer division first, and a 20% inset from the button ends. Example,
		/// 22x8 buttons at x 94 with down at y 13: arrWid = (int)(11*0.59) = 6 and arrHeight = 1.
		/// The down triangle has its tip at (105,20) and its base from (99,14) to (111,14); the up
		/// triangle has its tip at (105,4) and its base at y 10.
		/// </summary>
		private void DrawTriangles(Graphics dc, SolidBrush sb)
		{
			int			xarrow;
			int			xtip;
			int			ytip;
			int			h;
			int			arrHeight;
			int			arrWid;

			int			offset;
			Point[]		points			= new Point[3];
	
			arrWid						= (int)(m_upRect.Width/2 * m_ArrowRelativeFraction);
			h							= m_upRect.Height;
			arrHeight					= (int)((float)h * 0.2);

			Color		arrbc			= SpinnerArrows;
			Color		arrhc			= ColorHelper.ModifyColor(SpinnerArrows, -0.4f);
			Color		arrcC			= Color.Black;
			// The caller's smoothing mode is saved and restored at the end, so only the triangles
			// are antialiased.
			SmoothingMode sm			= dc.SmoothingMode;
			dc.SmoothingMode			= SmoothingMode.AntiAlias;

			if (!DesignMode)
			{
				if (MouseHovering) 
					AdjustColorNA(arrcC, highlightMatrix);
				else
					arrcC				= Color.Black;
			}
			// A pressed arrow is shifted 1 px right and down and drawn in arrhc, SpinnerArrows
			// darkened by 0.4, to look pushed in.
			if (m_mseState == mseStateT.dnArrow)
				offset					= 1;
			else
				offset					= 0;
			xtip						= m_dnRect.X + m_dnRect.Width/2;
			ytip						= m_dnRect.Y + m_dnRect.Height;
			// This height, taken from m_dnRect, is reused for the up triangle; both layouts give
			// the two buttons equal height.
			h							= m_dnRect.Height;
			if (m_mseState != mseStateT.dnArrow)
				arrcC					= arrbc;
			else
				arrcC					= arrhc;
			SolidBrush	cSB				= new SolidBrush(arrcC);

			// points are relative to the tip.
			int xnow					= xtip   + offset;
			int ynow					= ytip   - arrHeight + offset;
			int arrInnerHeight			= h      - 2 * arrHeight;
			int wid						= arrWid;
			points[0].X					= xnow;
			points[0].Y					= ynow;
			points[1].X					= xnow + wid;
			points[1].Y					= ynow - arrInnerHeight;
			points[2].X					= xnow - wid;
			points[2].Y					= ynow - arrInnerHeight;

			dc.FillPolygon(cSB, points);
			cSB.Dispose();

			if (m_mseState == mseStateT.upArrow)
				offset					= 1;
			else
				offset					= 0;
			xtip						= m_upRect.X + m_upRect.Width/2;
			ytip						= m_upRect.Y;
			if (m_mseState != mseStateT.upArrow)
				arrcC					= arrbc;
			else
				arrcC					= arrhc;
			SolidBrush c2SB				= new SolidBrush(arrcC);

			xnow						= xtip + offset;
			ynow						= ytip + arrHeight + offset;
			arrInnerHeight				= h - 2 * arrHeight;
			wid							= arrWid;
			points[0].X					= xnow;
			points[0].Y					= ynow;
			points[1].X					= xnow + wid;
			points[1].Y					= ynow + arrInnerHeight;
			points[2].X					= xnow - wid;
			points[2].Y					= ynow + arrInnerHeight;

			dc.FillPolygon(c2SB, points);
			c2SB.Dispose();
			dc.SmoothingMode			= sm;
		}
    
		/// <summary>
		/// Draws a 1 px bevel per button. A raised button is light (background +0.75) on top and
		/// left and dark (-0.75) on bottom and right; a pressed button swaps them. The bottom and
		/// right lines run at Y+Height and X+Width, one pixel past the filled area.
		/// </summary>
		private void DrawButtonBorder(Graphics dc)
		{
			Color		hsc					= ColorHelper.ModifyColor(m_SpinnerBackground, 0.75f);
			Color		bsc					= ColorHelper.ModifyColor(m_SpinnerBackground, -0.75f);

			SolidBrush	hlgtSB				= new SolidBrush(hsc);
			Pen			highPen				= new Pen(hlgtSB, 1f);
			SolidBrush	shadSB				= new SolidBrush(bsc);
			Pen			shadowPen			= new Pen(shadSB, 1f);

			if (m_mseState != mseStateT.upArrow)
			{
				dc.DrawLine(highPen, m_upRect.X, m_upRect.Y, m_upRect.X + m_upRect.Width, m_upRect.Y);
				dc.DrawLine(highPen, m_upRect.X, m_upRect.Y + 1, m_upRect.X, m_upRect.Y + m_upRect.Height);
			}
			else
			{
				dc.DrawLine(shadowPen, m_upRect.X, m_upRect.Y, m_upRect.X + m_upRect.Width, m_upRect.Y);
				dc.DrawLine(shadowPen, m_upRect.X, m_upRect.Y + 1, m_upRect.X, m_upRect.Y + m_upRect.Height);
			}
    
			if (m_mseState != mseStateT.dnArrow)
			{
				dc.DrawLine(highPen, m_dnRect.X, m_dnRect.Y, m_dnRect.X + m_dnRect.Width, m_dnRect.Y);
				dc.DrawLine(highPen, m_dnRect.X, m_dnRect.Y + 1, m_dnRect.X, m_dnRect.Y + m_dnRect.Height);
			}
			else
			{
				dc.DrawLine(shadowPen, m_dnRect.X, m_dnRect.Y, m_dnRect.X + m_dnRect.Width, m_dnRect.Y);
				dc.DrawLine(shadowPen, m_dnRect.X, m_dnRect.Y + 1, m_dnRect.X, m_dnRect.Y + m_dnRect.Height);
			}
    
			if (m_mseState != mseStateT.upArrow)
			{
				dc.DrawLine(shadowPen, m_upRect.X + 1, m_upRect.Y + m_upRect.Height,
					m_upRect.X + m_upRect.Width, m_upRect.Y + m_upRect.Height);	
				dc.DrawLine(shadowPen, m_upRect.X + m_upRect.Width, m_upRect.Y + 1,
					m_upRect.X + m_upRect.Width, m_upRect.Y + m_upRect.Height - 1);	
			}
			else
			{
				dc.DrawLine(highPen, m_upRect.X + 1, m_upRect.Y + m_upRect.Height,
					m_upRect.X + m_upRect.Width, m_upRect.Y + m_upRect.Height);
				dc.DrawLine(highPen, m_upRect.X + m_upRect.Width, m_upRect.Y + 1,
					m_upRect.X + m_upRect.Width, m_upRect.Y + m_upRect.Height - 1);
			}
    
			if (m_mseState != mseStateT.dnArrow)
			{
				dc.DrawLine(shadowPen, m_dnRect.X + 1, m_dnRect.Y + m_dnRect.Height, 
					m_dnRect.X + m_dnRect.Width, m_dnRect.Y + m_dnRect.Height);	
				dc.DrawLine(shadowPen, m_dnRect.X + m_upRect.Width, m_dnRect.Y + 1,
					m_dnRect.X + m_upRect.Width, m_dnRect.Y + m_dnRect.Height - 1);	
			}
			else
			{
				dc.DrawLine(highPen, m_dnRect.X + 1, m_dnRect.Y + m_dnRect.Height,
					m_dnRect.X + m_dnRect.Width, m_dnRect.Y + m_dnRect.Height);
				dc.DrawLine(highPen, m_dnRect.X + m_upRect.Width, m_dnRect.Y + 1,
					m_dnRect.X + m_upRect.Width, m_dnRect.Y + m_dnRect.Height - 1);
			}

			hlgtSB.Dispose();
			highPen.Dispose();
			shadSB.Dispose();
			shadowPen.Dispose();
		}
    
		#endregion

		#region event handlers

		/// <summary>
		/// rezises arrows and text so that everything still fits if drawing
		/// area is resized.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			// Layout runs after the base call so Width and Height already hold the new size;
			// ResizeRedraw takes care of the repaint.
			base.OnSizeChanged (e);
			RedoLayout();
		}
	
		/// <summary>
		/// handles mouse down events, rendering the pressed states for the arrows, incrementing
		/// or decrementing the value accordingly
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only left presses on a writable control are handled, and only when
			// IsControlLeftClicked is false; base.OnMouseDown runs in every case.
			if (IsWriteable && e.Button == MouseButtons.Left && !IsControlLeftClicked())
			{
				// A zero-size rectangle at the cursor is tested with
				// Rectangle.Contains(Rectangle), which also accepts the right and bottom edge
				// lines. The tests run up, down, text in that order, so the first match wins.
				Rectangle m = new Rectangle();
				m.X = e.X;
				m.Y = e.Y;

                bool setinMouseState = false;
				if (m_upRect.Contains(m))
				{
					// One step is applied immediately on press; repeats come later from the timer.
					IncrementValue(m_Increment);
					m_mseState = mseStateT.upArrow;
					m_textBox.ResetIndicators();
					setinMouseState = true;
				}
				else if (m_dnRect.Contains(m))
				{
					IncrementValue(-m_Increment);
					m_mseState = mseStateT.dnArrow;
					m_textBox.ResetIndicators();
					setinMouseState = true;
				}
				else if (m_textRect.Contains(m))
				{
					// A press in the text area is forwarded to the text component and clears the
					// double-click flag for this new click.
					m_textBox.OnMouseDown(e);
					m_mseState = mseStateT.textBox;
					m_inDoubleMouse = false;
				}

                if (setinMouseState)
                {
                    if (m_spinTimer == null)
                    {
                        m_spinTimer = new Timer();
                        m_spinTimer.Tick += new EventHandler(timerTick);
                    }
                    // The interval is reset to 500 ms on every press because timerTick shortens it
                    // while the button is held.
                    m_spinTimer.Interval = 500;
                    m_spinTimer.Start();
                }
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// increments or decrements the value of the StateVariable
		/// </summary>
		/// <param name="inc">the value by which to incremet / decrement</param>
		protected virtual void IncrementValue(double inc)
		{
			// Steps the primary state variable in one of three ways chosen by m_InterfaceType; any
			// other type, or a missing variable, does nothing. In Value mode with Min < Max, inc
			// is added and the result is clamped only on the side it moves toward. Example: range
			// 0..10, value 9.5, inc 1 gives 10.5, stored as 10.
			if (m_InterfaceType == BumpInterface.Value)
			{
				StateVariable			sv		= GetPrimarySV();
				if (sv != null)
				{
					double				setpointNew;
					if (m_MaxVal > m_MinVal)
					{
						setpointNew					= SVValue + inc;
						if (   inc > 0 && setpointNew > m_MaxVal)
							setpointNew				= m_MaxVal;
						else if (inc < 0 && setpointNew < m_MinVal)
							setpointNew				= m_MinVal;
					}
					else
					{
						// An inverted range (Max <= Min) subtracts the step so that Up moves
						// toward MaxVal. Example: Min 10, Max 0, value 0.5, inc 1 gives -0.5,
						// clamped to MaxVal 0.
						setpointNew					= SVValue - inc;
						if (   inc > 0 && setpointNew < m_MaxVal)
							setpointNew				= m_MaxVal;
						else if (inc < 0 && setpointNew > m_MinVal)
							setpointNew				= m_MinVal;
					}
					SVValue = setpointNew;
				}
			}
			else if (m_InterfaceType == BumpInterface.Bump)
			{
				StateVariable			sv		= GetPrimarySV();
				if (sv != null)
				{
					// Bump mode sends the bump only when sv.UnitBumpToUnitValue(inc) stays within
					// the limit in the step direction; otherwise the step is dropped rather than
					// clamped. An inverted range negates inc first and checks against the swapped
					// limits.
					if (m_MaxVal > m_MinVal)
					{
						if ((   inc > 0 && sv.UnitBumpToUnitValue(inc) <= m_MaxVal)
							|| (inc < 0 && sv.UnitBumpToUnitValue(inc) >= m_MinVal))
						{
							SVBump = inc;
						}
					}
					else
					{
						inc						= -inc;
						if ((   inc > 0 && sv.UnitBumpToUnitValue(inc) <= m_MinVal)
							|| (inc < 0 && sv.UnitBumpToUnitValue(inc) >= m_MaxVal))
						{
							SVBump = inc;
						}
					}
				}
			}
			else if (m_InterfaceType == BumpInterface.Percent)
			{
				StateVariable			sv		= GetPrimarySV();
				if (sv != null)
				{
				
					double				posIt;
					// Percent mode treats inc as percent of the relative position 0..1. Example:
					// relative position 0.50 with inc 5 gives 0.55; the result is clamped to [0,1]
					// and converted back to a unit position. An inverted position range subtracts
					// instead; if MaxVal is not above MinVal, this mode does nothing.
					if (m_MaxVal > m_MinVal)
					{
						if (m_MaxPos > m_MinPos)
						{
							posIt						= UnitPosToRelativePos(sv.UnitPosition);
							
							posIt						+= (double)inc/100.0;
							posIt						= Math.Max(0.0, posIt);
							posIt						= Math.Min(1.0, posIt);
							SVPosition					= RelativePosToUnitPos(posIt);
						}
						else
						{
							posIt						= UnitPosToRelativePos(sv.UnitPosition);
							posIt						-= (double)inc/100.0;
							posIt						= Math.Max(0.0, posIt);
							posIt						= Math.Min(1.0, posIt);
							SVPosition					= RelativePosToUnitPos(posIt);
						}
					}
				}
			}
		}

		/// <summary>
		/// The timer is stopped first and restarted only while an arrow is still pressed, so after
		/// a release the next tick ends the repeat. Each tick steps once and multiplies the
		/// interval by 0.83, with a 55 ms floor: 500, 415, 344, 285, 236, 195, 161, 133, 110, 91,
		/// 75, 62, then 55 from there on.
		/// </summary>
		private void timerTick (object sender, EventArgs e)
		{
			m_spinTimer.Stop();
			double mult		= 0.83;

			if (m_mseState == mseStateT.upArrow)
			{
				IncrementValue(m_Increment);
				m_spinTimer.Interval =  (int)(m_spinTimer.Interval * mult);

				if (m_spinTimer.Interval < 55)
					m_spinTimer.Interval = 55;
				m_spinTimer.Start();
			}

			if (m_mseState == mseStateT.dnArrow)
			{
				IncrementValue(-m_Increment);
				m_spinTimer.Interval =  (int)(m_spinTimer.Interval * mult);
			
				if (m_spinTimer.Interval < 55)
					m_spinTimer.Interval = 55;
				m_spinTimer.Start();
			}
		}

		/// <summary>
		/// handles releasing a mouse button; handles propagation of the mseUp.  Currently, 
		/// the up arrow is purely incremental, not incremental and decremental
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Releasing an arrow stops the repeat and repaints the button raised. A text-area
			// release is forwarded unless it ends a double click.
			if (m_mseState == mseStateT.dnArrow || m_mseState == mseStateT.upArrow)
			{
				m_spinTimer.Stop();
				this.InvalidateEx();
			}
			else if (m_mseState == mseStateT.textBox && !m_inDoubleMouse)
			{
				m_textBox.OnMouseUp(e);
			}

			// Size of the open form whose ToString contains the given name, handed to the keypad;
			// it stays Size.Empty if no such form is open, and the last match wins.
			Size si								= Size.Empty;
			foreach (Form f in Application.OpenForms)
			{
				if(f.ToString().Contains("TeltaNexDesktop.SystemArchitect"))
					si							= f.Size;
			}

			// In numeric-pad display mode, a plain click in the text area (no selection) opens a
			// keypad at the cursor's screen position, seeded with the current text and ValueUnit.
			// keypad.Value then replaces the text and is validated and written by
			// UpdateStateVariable.
			bool usingNumPad					= (TELTANEX.VALRIBEX.TeltaNexApp.TeltaNexApplication.DeviceFormDisplayMode == FormTypes.DeviceFormNum)?true:false;
			if (SV != null && usingNumPad && m_mseState == mseStateT.textBox && m_textBox.SelectionLength == 0)
			{
				// get keypad to do data entry
				TELTANEX.VALRIBEX.Controls.Keypad.TeltaNexKeyPad		keypad = new TELTANEX.VALRIBEX.Controls.Keypad.TeltaNexKeyPad(this.SV);
				keypad.CreateKeypadForm(PointToScreen(e.Location), si, m_textBox.Text, this.ValueUnit);
				// copy back value
				m_textBox.Text				= keypad.Value;
				this.UpdateStateVariable();
			}
			// The state is reset only after the keypad check, because that check reads m_mseState.
			m_mseState = mseStateT.None;
			base.OnMouseUp(e);
		}

		/// <summary>
		/// handles loss of mouse capture; stops spinning and ends any text selection
		/// </summary>
		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			// Losing capture ends an arrow press or text press just like a release. The text
			// component gets OnMouseUp(null), since there are no mouse arguments here.
			if (m_mseState == mseStateT.dnArrow || m_mseState == mseStateT.upArrow)
			{
				m_spinTimer.Stop();
				this.InvalidateEx();
			}
			else if (m_mseState == mseStateT.textBox && !m_inDoubleMouse)
			{
				m_textBox.OnMouseUp(null);
			}
			m_mseState = mseStateT.None;
			base.OnMouseCaptureChanged(e);
		}
		
		/// <summary>
		/// handles mouse move events, used for tracking resizing / repositioning, and for
		/// updating the rendering of the text box's I-beam
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove (e);
			// Moves are forwarded only while a press that began in the text area is active.
			if (m_mseState == mseStateT.textBox)
				m_textBox.OnMouseMove(e);
		}

		/// <summary>
		/// selects text 
		/// </summary>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			// A double click reaches the text component only when its press started in the text
			// area; the flag then keeps the following mouse up from being forwarded.
			if (m_mseState == mseStateT.textBox)
			{
				m_inDoubleMouse		= true;
				m_textBox.OnMouseDoubleClick(e);
			}
		}

		/// <summary>
		/// handles key commands
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// On a read-only control no keys are handled here. Otherwise Up and Down step by
			// m_Increment exactly like the arrow buttons and are consumed; other keys go to the
			// text component first, then to the base.
			if (!IsWriteable)
				return base.ProcessDialogKey(keyData);

            if (keyData == Keys.Up)
            {
                m_textBox.ResetIndicators();
                IncrementValue(m_Increment);
                return true;
            }
            else if (keyData == Keys.Down)
            {
                m_textBox.ResetIndicators();
                IncrementValue(-m_Increment);
                return true;
            }
			else if (m_textBox.ProcessDialogKey(keyData))
				return true;

			return base.ProcessDialogKey(keyData);
		}
	
		/// <summary>
		/// only called in run mode.  Validates the character entered
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Typed characters reach the text component only when writable; the base handler
			// always runs.
			if (IsWriteable)
				m_textBox.OnKeyPress(e);
			base.OnKeyPress(e);
		}

		protected override void OnEnter(EventArgs e)
		{
			m_textBox.OnEnter(e);
			base.OnEnter(e);
		}

		/// <summary>
		/// updates teh state variable when leaving the spinner
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			// Leaving commits the typed text, except in MixedState, so focus passing through does
			// not overwrite several differing values with one.
			m_textBox.OnLeave (e);
            base.OnLeave(e);

			if (!MixedState)
			{
				UpdateStateVariable();
			}
		}

		/// <summary>
		/// updates the state variable
		/// </summary>
		public void UpdateStateVariable()
		{
			// Commits the text component's text to the primary state variable if writable. Empty
			// text just restores the current SVString. Otherwise the text is normalized by
			// ValidateUnitString with the control's units and Format, converted to a number, and
			// written only if it lies between MinVal and MaxVal. Example: range 0..10 with text
			// "12" leaves the variable unchanged and restores the old text.
			StateVariable		sv		= this.GetPrimarySV();

			if (IsWriteable && sv != null)
			{
				// make sure the new value is valid ('ON', '9.4'), if so, set it, otherwise put back the old value
				string			oldString	= SVString;
				if(string.IsNullOrEmpty(m_textBox.Text))
				{
					m_textBox.Text = oldString;
					return;
				}
				try
				{
					string		newString	= sv.ValidateUnitString(m_textBox.Text, GetSVUnits(sv), this.Format);

					double		newValue	= sv.UnitStringToValueAttributed(newString, GetSVUnits(sv));

					// This range test accepts values between MinVal and MaxVal in either order, so
					// inverted ranges work too.
					if (newValue <= Math.Max(m_MaxVal, m_MinVal) && newValue >= Math.Min(m_MaxVal, m_MinVal))
					{
						SVString				= newString;
						// The text is rewritten only when normalization changed it.
						if(newString != m_textBox.Text)						
							m_textBox.Text = newString;
					}
					else
						m_textBox.Text = oldString;
				}
				catch (Exception e)
				{
					// Any exception from validation or conversion shows a message box in the
					// designer and is logged at run time; either way the old text is restored
					// below.
					if (DesignMode)
					{
						// if in design mode, it is OK to report an error 
						System.Windows.Forms.MessageBox.Show(e.Message, "Error: Invalid string format",
								System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					}
					else
					{
						// if in run mode, let it slide. record to error log
						TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(0, TeltaNexEventLog.logType.Default, logCategory.TeltaNexProcess, logPriority.ErrorLevel1,
							DateTime.Now, "Parameter Set Error", e.Message);

					}
					m_textBox.Text = oldString;
				}
			}
		}

		public override void StateVariableValueChanged(Storage.Object obj, ushort svid)
		{
			// A readable control updates its text only when the notification matches the primary
			// item's object and id; an unreadable one clears its text on any change. Both paths
			// reset the text indicators and repaint.
			if (IsReadable)
			{
				base.StateVariableValueChanged (obj, svid);
				StateVariableItem		sv			= GetPrimarySVItem();
			
				if (sv != null && sv.OBJ == obj && sv.svID == svid && sv.SV != null)
				{
					m_textBox.Text	= sv.SV.GetUnitString(GetSVUnits(sv.SV), Format, DisplayUnits);
					m_textBox.ResetIndicators();
					InvalidateEx();
				}
			}
			else
			{
				m_textBox.Text		= null;
				m_textBox.ResetIndicators();
				InvalidateEx();
			}
			base.StateVariableValueChanged (obj, svid);
		}

		public override void StateVariableAccessChanged()
		{
			// After an access change the text shows SVString or nothing, and the greyed, writable
			// and color states are pushed to the text component.
			base.StateVariableAccessChanged ();
			if (!IsReadable)
				m_textBox.Text		= "";
			else
				m_textBox.Text		= SVString;

			m_textBox.Greyed		= Greyed;
			m_textBox.IsWriteable	= IsWriteable;
			m_textBox.ForeColor		= AdjustColor(ForeColor, greyMatrix);
			InvalidateEx();		//We need to InvalidateEx even if the control is Writable to update the color and remove the icon
		}

		/// <summary>
		/// puts up a message for multiple sourced / recipient controls
		/// </summary>
		public override void SetupContextMenu()
		{
			// The mixed-state editor item is offered only for a writable control with multiple
			// parameters and the flag not set. It is added before base.SetupContextMenu and the
			// text component's items after it.
			if (IsWriteable && HasMultipleParameters && !DisableMixedStateEditor)
			{
				ToolStripMenuItem	mntmMixedStateEditor	= new ToolStripMenuItem();
				mntmMixedStateEditor.Text					= "Mixed State Editor";
				mntmMixedStateEditor.Click					+= new EventHandler(MixedStateEditor);

				_contexMenuStrip.Items.Add(mntmMixedStateEditor);
			}
			base.SetupContextMenu();
			m_textBox.SetupContextMenu(_contexMenuStrip);
		}

		private void MixedStateEditor(object sender, EventArgs e)
		{
			// Opens the multi-value editor modally over all StateVariableItems with the spinner
			// preference, and disposes it once it closes.
			PopupMVSliders		popup		= new PopupMVSliders();
			popup.StateVariableItems		= StateVariableItems;
			popup.CallingControl			= this;
			popup.ControlPreferrence		= PreferredControl.SPINNER;
			popup.Generate();
			popup.ShowDialog();
			popup.Dispose();
		}
		#endregion

		#region Serialization
		public override ArrayList HiddenProperties
		{
			get
			{
				// Adds inherited property names to the base list so they are suppressed for this
				// control.
				ArrayList	arr		= base.HiddenProperties;

				// suppress some inherited properties from appearing
				arr.Add("AccessibleDescription");
				arr.Add("AccessibleName");
				arr.Add("AccessibleRole");
				arr.Add("RightToLeft");
				arr.Add("AllowDrop");
				arr.Add("ContextMenu");
				arr.Add("Enabled");
				arr.Add("ImeMode");
				arr.Add("Locked");
				arr.Add("CausesValidation");
				arr.Add("Modifiers");
				arr.Add("AutoScroll");
				arr.Add("AutoScrollMargin");
				arr.Add("AutoScrollMinSize");
				arr.Add("Value");
				arr.Add("Visible");
				arr.Add("Cursor");
				arr.Add("Tag");
				arr.Add("DataBindings");
				arr.Add("DynamicProperties");
				arr.Add("Anchor");
				arr.Add("Dock");
				arr.Add("DockPadding");	
				arr.Add("BumpSeperation");
				arr.Add("BackgroundImage");
				arr.Add("BackgroundImageInfo");
				return arr;
			}
		}

		/// <summary>
		/// writes the control's properties into the table
		/// </summary>
		public override void WriteProperties(Hashtable h)
		{
			// Hashtable.Add throws ArgumentException on a duplicate key, so none of these keys may
			// also be written by the base class. The font is stored under "FontNew".
			base.WriteProperties (h);
			h.Add("BorderColor",			Safe.FromColor(m_BorderColor));
			h.Add("SpinnerPos",				m_SpinnerPos.ToString());
			h.Add("SpinnerBackground",		Safe.FromColor(m_SpinnerBackground));
			h.Add("SpinnerArrows",			Safe.FromColor(m_SpinnerArrows));
			h.Add("BorderStyle",			m_BorderStyle.ToString());
			h.Add("TopMargin",				m_TopMargin.ToString());
			h.Add("BottomMargin",			m_BottomMargin.ToString());
			h.Add("LeftMargin",				m_LeftMargin.ToString());
			h.Add("RightMargin",			m_RightMargin.ToString());
			h.Add("Alignment",				m_Alignment.ToString());
			h.Add("ArrowLocation",			m_ArrowLocation.ToString());
			h.Add("TextBorder",				m_TextBorder.ToString());
			h.Add("ArrowRelativeFraction",	m_ArrowRelativeFraction.ToString());
			h.Add("FontNew",				Safe.FromFont(Font));

			h.Add("DisableMixedStateEditor",m_disableMixedStateEditor.ToString());

			h.Add("Version",				Version.ToString());
		}

		/// <summary>
		/// reads the control's properties from the table
		/// </summary>
		public override void ReadProperties(Hashtable h)
		{
			// Each value is read with the current value passed as the fallback. Alignment,
			// TextStyle and Font go through their setters so the text component follows; the other
			// fields are set directly, and the single RedoLayout at the end applies the geometry.
			base.ReadProperties (h);
			m_BorderColor					= Safe.ToColor(h["BorderColor"], m_BorderColor);
			m_SpinnerPos					= Safe.ToDouble(h["SpinnerPos"], m_SpinnerPos);
			m_SpinnerBackground				= Safe.ToColor(h["SpinnerBackground"], m_SpinnerBackground);
			m_SpinnerArrows					= Safe.ToColor(h["SpinnerArrows"], m_SpinnerArrows);
			m_BorderStyle					= (Border3DStyle) Safe.ToEnum(typeof(Border3DStyle), h["BorderStyle"], m_BorderStyle);
			m_TopMargin						= Safe.ToInt(h["TopMargin"], m_TopMargin);
			m_BottomMargin					= Safe.ToInt(h["BottomMargin"], m_BottomMargin);
			m_LeftMargin					= Safe.ToInt(h["LeftMargin"], m_LeftMargin);
			m_RightMargin					= Safe.ToInt(h["RightMargin"], m_RightMargin);
			Alignment						= (HorizontalAlignment) Safe.ToEnum(typeof(HorizontalAlignment), h["Alignment"], Alignment);
			m_ArrowLocation					= (ArrowLoc) Safe.ToEnum(typeof(ArrowLoc), h["ArrowLocation"], m_ArrowLocation);
			TextStyle						= (Border3DStyle) Safe.ToEnum(typeof(Border3DStyle), h["TextBorder"], m_TextBorder);
			m_ArrowRelativeFraction			= Safe.ToDouble(h["ArrowRelativeFraction"], m_ArrowRelativeFraction);
			Font							= Safe.ToFont(h["FontNew"], Font);

			m_disableMixedStateEditor		= Safe.ToBool(h["DisableMixedStateEditor"], m_disableMixedStateEditor);

			// Increment is read only when the key is present; this class's WriteProperties does
			// not write it.
			if(h["Increment"] != null)
				m_Increment					= Safe.ToDouble(h["Increment"], m_Increment);

			RedoLayout();
		}

		public override void MorphMe(TeltaNexControl srcCtrl)
		{
			// After the base copies shared settings, the appearance is reset to the dark scheme
			// whatever CreatingControlOnCCPanel says. ForeColor and BackColor go through their
			// setters so the text component follows, and the background image is cleared.
			base.MorphMe (srcCtrl);

			m_Alignment					= HorizontalAlignment.Left;
			m_SpinnerBackground			= Color.FromArgb(180,180,180);
			m_SpinnerArrows				= Color.Black;
			ForeColor					= Color.WhiteSmoke;
			BackColor					= Color.Black;
			m_ArrowRelativeFraction		= 0.59;
			m_SpinnerPos				= 0.2;

			if (InDevStudioMode)
				base.BackgroundImage	= null;
			else
				base.BackgroundImageInfo	= new ImageInfoItem();

			// A control morphed from a text box is switched to Value mode with a step of 1.0.
			if (srcCtrl as TeltaNexTextBox != null)
			{
				m_InterfaceType			= BumpInterface.Value;
				m_Increment				= 1.0;
			}

			RedoLayout();
		}
		#endregion

		#region IHProHasTextBoxComp implementation

		/// <summary>
		/// Gives the text component a Graphics for this control; CreateGraphics returns a new
		/// object each call, which the caller must dispose.
		/// </summary>
		Graphics IHProHasTextBoxComp.CreateGraphics()
		{
			return this.CreateGraphics();
		}
		#endregion
	}
}
