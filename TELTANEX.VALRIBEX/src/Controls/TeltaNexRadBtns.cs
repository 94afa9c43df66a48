/*
 * Shows a group of radio buttons, one per item in m_useList, lays them out inside the control's
 * margins and maps a left click to the chosen item's Value in SVString. Any change that affects
 * layout (size, alignment, margins, diameter, text color or loaded properties) goes through
 * RefreshCtrlList. RefreshCtrlList rebuilds m_itemRects and m_state, re-derives the checked button
 * from SVString and asks for a repaint. Draw renders into an offscreen bitmap through DrawFast,
 * which indexes m_useList, m_itemRects and m_state with the same index, so all three must have the
 * same length. The nub images are static, so they are loaded once and shared by every instance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;  
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{	
	/// <summary>
	/// The designer, toolbox and help attributes register this control as the "Button - Radio"
	/// item; the class plugs into the discrete-control base and the fast-draw interface used by
	/// Draw.
	/// </summary>
	[Designer(typeof(TeltaNexBaseDesigner))]
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.RadBtns.bmp")]
	[TeltaNexControlAttribute]
	[ToolboxName("Button - Radio")]
	[ToolboxOrder(36)]
	public class TeltaNexRadBtns : TeltaNexDiscreteControl, IDrawFastControl
    {
        /// <summary>
        /// Index of the checked button, or -1 when none. Both SelectButton overloads write it, but
        /// the string overload leaves it unchanged when no item value matches.
        /// </summary>
        private int m_selectedIndex = -1;
        /// <summary>
        /// VERTICAL stacks the buttons and splits the usable height among them; HORIZONTAL splits
        /// the usable width instead.
        /// </summary>
        private RadBtnAlignment m_Alignment = RadBtnAlignment.VERTICAL;
        /// <summary>
        /// Set by the constructor according to the panel flag; DrawFast uses it unless the control
        /// is greyed.
        /// </summary>
        private Border3DStyle m_BorderStyle;
        /// <summary>
        /// The four margins are subtracted from the client area before the buttons are laid out;
        /// their setters reject negative values.
        /// </summary>
        private int m_TopMargin = 0;
        private int m_LeftMargin = 0;
        private int m_BottomMargin = 0;
        private int m_RightMargin = 0;

        /// <summary>
        /// The diameter of the radio button affordance in pixels. 
        /// </summary>
        private int m_NubDiameter = 12;
        /// <summary>
        /// NORMAL is painted with ControlPaint; every other style draws embedded bitmaps from
        /// GetNubImage.
        /// </summary>
        private RadBtnNubStyle m_NubStyle = RadBtnNubStyle.NORMAL;
        
        /// <summary>
        /// Pre-Computed array of rectangles for speed blasting.
        /// </summary>
        private Rectangle[] m_itemRects = null;    // pre-computed array of rectangles for speed blasting
        /// <summary>
        /// Pre-Computed array of button states for speed blasting.
        /// </summary>
        private ButtonState[] m_state = null;      // the "checked" state
        /// <summary>
        /// The image associated with the blue button affordance.
        /// </summary>
        public static Image nubImageBlue = null;
        /// <summary>
        /// The image associated with the red button affordance.
        /// </summary>
        public static Image nubImageRed = null;
        /// <summary>
        /// The image associated with the green button affordance.
        /// </summary>
        public static Image nubImageGreen = null;
        /// <summary>
        /// The image associated with the yellow button affordance.
        /// </summary>
        public static Image nubImageYellow = null;
        /// <summary>
        /// The image associated with the purple button affordance.
        /// </summary>
        public static Image nubImagePurple = null;
        /// <summary>
        /// The image associated with the orange button affordance.
        /// </summary>
        public static Image nubImageOrange = null;
        /// <summary>
        /// The image associated with the unchecked button affordance.
        /// </summary>
        public static Image nubImageUnchecked = null;
        #region constructor/destructor
        /// <summary>
        /// Constructor fot an TeltaNexRadBtns control.
        /// </summary>
		public TeltaNexRadBtns()
		{
            // ResizeRedraw repaints on every size change, and SupportsTransparentBackColor must be
            // set before BackColor becomes Transparent below, because WinForms rejects a
            // transparent back color otherwise.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            // Declares both the Numeric and Text compatibility flags to the base class.
            _controlType = eControlCompatibility.Numeric | eControlCompatibility.Text;
            // These are the two source types handled in MorphMe.
            _SupportedMorphTypes = new Type[] 
            { 
                typeof(TeltaNexListBox),
                typeof(TeltaNexComboBox)
            };
			
			// Matches the DefaultValue of "100,60" declared on ControlSize, so the designer does
			// not serialize an unchanged size.
			this.Size = new Size(100, 60);
			BackColor = Color.Transparent;
			// When the static panel-creation flag is set, the control gets a different border, a
			// light text color and its own font.
			if (TeltaNexControl.CreatingControlOnCCPanel)
			{
				m_BorderStyle = Border3DStyle.Adjust;
				ForeColor = Color.WhiteSmoke;
				Font = new Font("Estrangelo Edessa",9);
			}
			else
			{				
				m_BorderStyle = Border3DStyle.SunkenOuter;
				Font = new Font("Microsoft Sans Serif",8);
			}				

            // Starts with the shared empty list so m_useList is never null; RefreshCtrlList then
            // builds zero-length arrays and CtrlItemCount reports 0.
            m_userList = m_useList = TeltaNexDiscreteControl.m_emptyList;
            RefreshCtrlList();

            // Help page opened for this control type.
            HelpLink = "Button_-_Radio.htm";
 		}
        #endregion
        #region Properties
        /// <summary>
        /// Gets the version of this control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override double Version { get { return 1.1; } }
        /// <summary>
        /// The Happy Path name for this component. Can be replaced by Descendant.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string HappyClassName
        {
            get
            {
                return "Button - Radio";
            }
        }

        /// <summary>
        /// The setter accepts any integer without a range check: -1 or an index past the last
        /// button leaves every button unchecked. It changes only the drawn check states, not
        /// SVString.
        /// </summary>
        [PropertyOrderAttribute(100)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("\t\t\t\tList Box")]
        [Browsable(false)]
        [DisplayName("Selected Index")]
        [Description("Selected Index")]
        [DefaultValue(-1)]
        public override int SelectedIndex
        {
            get { return m_selectedIndex; }
            set
            {
                m_selectedIndex = value;
                SelectButton(m_selectedIndex);
            }
        }

        /// <summary>
        /// Gets the number of discrete choices in this control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override int CtrlItemCount
        {
            // Derived from the layout array rather than the list; after RefreshCtrlList both have
            // the same length.
            get
            {
                if (m_itemRects == null)
                {
                    return 0;
                }
                else
                {
                    return m_itemRects.Length;
                }
            }
        }

        /// <summary>
        /// The color of the text.
        /// </summary>
        /// <value>The color of the text.</value>
        [PropertyOrderAttribute(125)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Text Color")]
        [Description("The color of the text.")]
        [DefaultValue(typeof(Color), "Black")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                // Text color does not affect geometry, but the setter still rebuilds the layout
                // before repainting.
                base.ForeColor = value;
                RefreshCtrlList();
                InvalidateEx();
            }
        }
        
        /// <summary>
        /// The background color for the Radio Buttons.
        /// </summary>
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrderAttribute(150)]
        [DisplayName("Background Color")]
        [Description("The background color for the Radio Buttons.")]
        [DefaultValue(typeof(Color), "Transparent")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            // Overridden only to attach the designer attributes and the Transparent default.
            set { base.BackColor = value; }
        }

        /// <summary>
        /// The text font.
        /// </summary>
        [PropertyOrderAttribute(200)]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Font")]
        [Description("The text font.")]
        [DefaultValue(typeof(Font), "Microsoft Sans Serif")]
        [TypeConverter(typeof(TELTANEX.VALRIBEX.Utils.TeltaNexFontContverter))]
        [Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Font ButtonFont
        {
            // Exposes base.Font under its own name, while "Font" itself is hidden in
            // HiddenProperties. Only a repaint is needed because the button rectangles do not
            // depend on text size.
            get { return base.Font; }
            set { base.Font = value; InvalidateEx(); }
        }

        /// <summary>
        /// Size of the control.
        /// </summary>
        [DefaultValue(typeof(Size), "100,60")]
        [TeltaNexCopyPasteProperty(false)]
        public override Size ControlSize
        {
            // Overridden to carry the 100,60 default and to keep size out of copy-paste.
            get { return base.ControlSize; } 
            set { base.ControlSize = value; }
        }

		/// <summary>
		/// The alignment of the radio buttons.
        /// </summary>
		[TypeConverter(typeof(EnumDescConverter))]
		[Category("Buttons")]
        [Description("The alignment of the radio buttons.")]
        [DisplayName("Alignment")]
        [PropertyOrderAttribute(400)]
		public RadBtnAlignment Alignment
		{
			get{return m_Alignment;}
			// Flipping the axis changes every rectangle, so the layout is rebuilt at once.
			set{m_Alignment=value; RefreshCtrlList();}
		}
		/// <summary>
        /// The diameter of the radio button affordance.
        /// </summary>
		[Category("Buttons")]
        [PropertyOrderAttribute(405)]
        [DisplayName("Diameter")]
        [Description("The diameter of the radio button affordance.")]
		public int NubDiameter
		{
            get { return m_NubDiameter; }
            set
            {
                // Values of 2 or less, or not smaller than both the height and the width, are
                // ignored silently. For a 100x60 control, 60 is dropped and 59 is kept.
                if ((value > 2) && (value < base.Height) && (value < base.Width))
                {
                    m_NubDiameter = value;
                    RefreshCtrlList();
                }
            }
		}

        /// <summary>
        /// The style to paint the radio button affordance in.
        /// </summary>
        [TypeConverter(typeof(EnumDescConverter))]
        [Description("The style to paint the radio button affordance in.")]
        [DisplayName("Style")]
        [Category("Buttons")]
        [PropertyOrderAttribute(410)]
        public RadBtnNubStyle NubStyle
        {
            get { return m_NubStyle; }
            // The style changes only which images are drawn, not the layout, so a repaint is
            // enough.
            set
            {
                m_NubStyle = value;
                InvalidateEx();
            }
        }


        /// <summary>
        /// The border style.
        /// </summary>
        [DefaultValue(typeof(Border3DStyle), "SunkenOuter")]
        [DisplayName("Border Style")]
        [Description("The border style.")]
        [Category("Buttons")]
        [PropertyOrderAttribute(420)]
        public Border3DStyle Border3DStyle
		{
			get {return m_BorderStyle; }
			// Only affects the border drawn at the end of DrawFast.
			set
			{
				m_BorderStyle = value;
                InvalidateEx();
			}
        }//BorderStyle
        /// <summary>
        /// The amount of space, in pixels, at the top of the control where a label may be placed.
        /// </summary>
        [DisplayName("Top Margin")]
        [Category("Buttons")]
        [Description("The amount of space, in pixels, at the top of the control where a label may be placed.")]
        [DefaultValue(0)]
        [PropertyOrderAttribute(430)]
        public int TopMargin
        {
            get { return m_TopMargin; }
            set
            {
                // A negative margin is ignored, and the previous value stays in effect.
                if (value >= 0)
                {
                    m_TopMargin = value;
                    RefreshCtrlList();
                }
            }
        }//TopM

        /// <summary>
        /// The amount of space, in pixels, at the bottom of the control where a label may be placed.
        /// </summary>
        [DisplayName("Bottom Margin")]
        [PropertyOrderAttribute(440)]
        [Category("Buttons")]
        [Description("The amount of space, in pixels, at the bottom of the control where a label may be placed.")]
        [DefaultValue(0)]
        public int BottomMargin
        {
            get { return m_BottomMargin; }
            set
            {
                // Same rule as the other margins: negative input is dropped and a valid value
                // rebuilds the layout.
                if (value >= 0)
                {
                    m_BottomMargin = value;
                    RefreshCtrlList();
                }
            }
        }//BottomM

        /// <summary>
        /// The amount of space, in pixels, at the left of the control where a label may be placed.
        /// </summary>
        [Category("Buttons")]
        [PropertyOrderAttribute(450)]
        [DisplayName("Left Margin")]
        [Description("The amount of space, in pixels, at the left of the control where a label may be placed.")]
        [DefaultValue(0)]
        public int LeftMargin
        {
            get { return m_LeftMargin; }
            set
            {
                if (value >= 0)
                {
                    m_LeftMargin = value;
                    RefreshCtrlList();
                }
            }
        }//LeftM

        /// <summary>
        /// The amount of space, in pixels, at the right of the control where a label may be placed.
        /// </summary>
        [DisplayName("Right Margin")]
        [Category("Buttons")]
        [Description("The amount of space, in pixels, at the right of the control where a label may be placed.")]
        [PropertyOrderAttribute(460)]
        [DefaultValue(0)]
        public int RightMargin
        {
            get { return m_RightMargin; }
            set
            {
                if (value >= 0)
                {
                    m_RightMargin = value;
                    RefreshCtrlList();
                }
            }
        }//RightM

        #endregion
        #region public members

        /// <summary>
        /// Returns the image for a nub style, loading it from the assembly's embedded PNG resources
        /// on first use and caching it in the matching static field. Later calls from any instance
        /// reuse the same Image object. A style with no case returns null.
        /// </summary>
        public Image GetNubImage(RadBtnNubStyle style)
        {
            Image img = null;

            switch (style)
            {
                // The NORMAL image also serves as the unchecked nub for every fancy style in
                // DrawFast.
                case RadBtnNubStyle.NORMAL:
                    if (nubImageUnchecked == null)
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                        System.IO.Stream s = asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.RadioNormal.png");
                        nubImageUnchecked = new Bitmap(s);
                    }
                    img = nubImageUnchecked;
                    
                    break;
                case RadBtnNubStyle.FANCY_BLUE:
                    if (nubImageBlue == null)
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                        System.IO.Stream s = asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.RadioBlue.png");
                        nubImageBlue = new Bitmap(s);
                    }
                    img = nubImageBlue;
                    break;
                case RadBtnNubStyle.FANCY_RED:
                    if (nubImageRed == null)
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                        System.IO.Stream s = asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.RadioRed.png");
                        nubImageRed = new Bitmap(s);
                    }
                    img = nubImageRed;
                    break;
                case RadBtnNubStyle.FANCY_GREEN:
                    if (nubImageGreen == null)
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                        System.IO.Stream s = asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.RadioGreen.png");
                        nubImageGreen = new Bitmap(s);
                    }
                    img = nubImageGreen;
                    break;
                case RadBtnNubStyle.FANCY_YELLOW:
                    if (nubImageYellow == null)
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                        System.IO.Stream s = asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.RadioYellow.png");
                        nubImageYellow = new Bitmap(s);
                    }
                    img = nubImageYellow;
                    break;
                case RadBtnNubStyle.FANCY_PURPLE:
                    if (nubImagePurple == null)
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                        System.IO.Stream s = asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.RadioPurple.png");
                        nubImagePurple = new Bitmap(s);
                    }
                    img = nubImagePurple;
                    break;
                case RadBtnNubStyle.FANCY_ORANGE:
                    if (nubImageOrange == null)
                    {
                        System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                        System.IO.Stream s = asm.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.RadioOrange.png");
                        nubImageOrange = new Bitmap(s);
                    }
                    img = nubImageOrange;
                    break;
                // An unmatched style falls through and leaves img null.
                default:
                    break;
            }

            return img;
        }

        #endregion

        /// <summary>
        /// Rebuilds the button rectangles and states from the current list, size, margins and
        /// alignment. Example: a 100x60 control with zero margins and three items gives w=94 and
        /// h=54. Vertical layout gives buttonW=18 and rectangles at y=3, 21 and 39, each 94x18.
        /// Horizontal layout gives buttonW=31 with x=3, 34 and 65. The remainder of the integer
        /// division is left unused.
        /// </summary>
        protected override void RefreshCtrlList()
        {
            // The 6 pixels are a 3-pixel inset on each side, which matches the +3 start offsets
            // below.
            int w = base.Width - m_LeftMargin - m_RightMargin - 6;// 6 gives a small margin for buffer appearance
            int h = base.Height - m_TopMargin - m_BottomMargin - 6;
            int buttonW = 0;
            int numButtons = 0;
            // An empty or null list leaves numButtons at 0, so both arrays are created with zero
            // length and nothing is drawn or hit-tested.
            if ((m_useList != null) && (m_useList.Length > 0))
            {
                numButtons = m_useList.Length;
                buttonW = (Alignment == RadBtnAlignment.VERTICAL ? h / numButtons : w / numButtons);
            }
            
            // Rebuild member data
            m_itemRects = new Rectangle[numButtons];
            // New ButtonState entries default to Normal, so any check state is lost until
            // SelectButton restores it below.
            m_state = new ButtonState[numButtons];
            int x = m_LeftMargin + 3, y = m_TopMargin + 3;
            for (int i = 0; i < numButtons; i++)
            {
                if (Alignment == RadBtnAlignment.VERTICAL)
                {
                    m_itemRects[i] = new Rectangle(x, y, w, buttonW);
                    y += buttonW;
                }
                else // Alignment == RadBtnAlignment.HORIZONTAL
                {
                    m_itemRects[i] = new Rectangle(x, y, buttonW, h);
                    x += buttonW;
                }
            }

            // Must run after the arrays are recreated; it checks the button whose Value matches
            // SVString, comparing case-insensitively.
            SelectButton(SVString);
            InvalidateEx();
				
		}
        /// <summary>
        /// Composes the frame in a premultiplied 32-bit bitmap with background, buttons and
        /// highlight, then copies it to the target in one call, and disposes both the bitmap and
        /// its Graphics. UndoExTransparentStyle runs before any drawing.
        /// </summary>
        public override void Draw(Graphics gr)
		{
            UndoExTransparentStyle();

            Bitmap backBMP = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics g = Graphics.FromImage(backBMP);
            DrawBackground(backBMP, g);
            DrawFast(g);
            DrawHighlightImage(g, backBMP, ClientRectangle);
            gr.DrawImageUnscaled(backBMP, 0, 0, Width, Height);

            g.Dispose();
            backBMP.Dispose();
        }

        #region Draw Support

        /// <summary>
        /// Paints the buttons onto dc in this order: background (skipped in the designer), each nub
        /// and label, the border, then the alert and mixed-state icons.
        /// </summary>
        public void DrawFast(Graphics dc)
        {
            if (DesignMode == false)
            {
                if (MouseHovering)
                {
                    DrawFastBackgroundHighlighted(dc, .05f);
                }
                else
                {
                    DrawFastBackground(dc);
                }
            }
            // A control is drawn grey when it is either greyed or disabled; only Greyed changes
            // the border below.
            bool drawGrey = (Greyed == true) || (Enabled == false);
            if (IsReadable)
            {
                // Grey text is the fore color passed through the shared grey matrix.
                Color txtColor = (drawGrey ? AdjustColor(this.ForeColor, TeltaNexControl.greyMatrix) : this.ForeColor);
                SolidBrush txtBrush = new SolidBrush(txtColor);
                // Integer halving: a diameter of 12 gives 6, and 13 also gives 6, so an odd nub
                // reaches one pixel further below center.
                int radius = (int)(m_NubDiameter / 2);
                // Loops over the list but indexes the rectangle and state arrays, so
                // RefreshCtrlList must have run since the list last changed.
                for (int i = 0; i < m_useList.Length; i++)
                {
                    Rectangle r = m_itemRects[i];
                    int verticalCenter = r.Y + (r.Height / 2);
                    // The nub sits at the left edge of its rectangle and is centered vertically.
                    // For r.Y=21 and height 18, the center is 30 and the nub top is 24 with a
                    // diameter of 12.
                    Rectangle nubCircle = new Rectangle(r.X, verticalCenter - radius, m_NubDiameter, m_NubDiameter);
                    // In NORMAL style a grey control draws every nub as Inactive, which hides
                    // which one is checked.
                    if (m_NubStyle == RadBtnNubStyle.NORMAL)
                    {
                        if (!drawGrey)
                        {
                            ControlPaint.DrawRadioButton(dc, nubCircle, m_state[i]);
                        }
                        else
                        {
                            ControlPaint.DrawRadioButton(dc, nubCircle, ButtonState.Inactive);
                        }
                    }
                    else if (m_state[i] == ButtonState.Normal)
                    {
                        // Unchecked fancy nubs reuse the plain image; the grey state does not
                        // alter the fancy images.
                        dc.DrawImage(GetNubImage(RadBtnNubStyle.NORMAL), nubCircle);
                    }
                    else
                    {
                        dc.DrawImage(GetNubImage(m_NubStyle), nubCircle);
                    }
                    
                    // The label starts 3 pixels right of the nub and is centered on the same line
                    // by subtracting half its measured height.
                    dc.DrawString(m_useList[i].Label, this.Font, txtBrush, (float)r.X + m_NubDiameter + 3f, (float)verticalCenter - (float)(TeltaNexControl.MeasureString(dc, m_useList[i].Label, this.Font).Height / 2));
                }
                txtBrush.Dispose();
            }
            // Greyed forces a flat border; a control that is only disabled keeps its chosen style.
            if (Greyed == true)
            {
                ControlPaint.DrawBorder3D(dc, ClientRectangle, Border3DStyle.Flat);
            }
            else
            {
                ControlPaint.DrawBorder3D(dc, ClientRectangle, m_BorderStyle);
            }
        
        
            // Unless overridden, the top-right corner shows the normal alert icon when attached
            // and the red one when detached; other modes show no icon.
            if (OverrideAlert == false)
            {
                if (_controlAttachMode == ControlAttachMode.Attached)
                {
                    dc.DrawImage(AlertIcon, Width - AlertIcon.Width - 2, 2);
                }
                else if (_controlAttachMode == ControlAttachMode.Detached)
                {
                    dc.DrawImage(AlertIconRed, Width - AlertIconRed.Width - 2, 2);
                }
            }

            // The mixed-state icon is placed 4 pixels in from the top-right corner, with its
            // horizontal position computed from AlertIcon's width.
            if (MixedState == true) // We have a mixed state...
                dc.DrawImage(AlertIconMixed, Width - AlertIcon.Width - 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
        }

        /// <summary>
        /// Only left clicks select. The strict inequalities exclude rectangle edges, and because
        /// the rectangles do not overlap at most one matches. Clicks in the margins or the unused
        /// remainder strip select nothing.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
            {
                if (m_itemRects != null)
                {
                    for (int i = 0; i < m_itemRects.Length; i++)
                    {
                        Rectangle r = m_itemRects[i];
                        if ((e.Y > r.Y) && (e.Y < r.Y + r.Height))
                        {
                            if ((e.X > r.X) && (e.X < r.X + r.Width))
                            {
                                // Checks the button first, then writes the item's Value to
                                // SVString using the same index into m_useList.
                                SelectButton(i);
                                SVString = m_useList[i].Value;
                                InvalidateEx();
                                break;
                            }
                        } // if Y within limit                        
                    }
                }
            }
        }

        /// <summary>
        /// Sizes are derived from Width and Height, so every resize rebuilds the layout.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RefreshCtrlList();
        }

        /// <summary>
        /// Checks each button whose Value equals valStr, ignoring case, and unchecks the rest. If
        /// several values match, all of them are checked and m_selectedIndex ends on the last. If
        /// none match, m_selectedIndex keeps its old value. A null valStr matches only a null
        /// value.
        /// </summary>
        protected void SelectButton(string valStr)
        {
            if ((m_useList != null) && (m_state != null))
            {
                // Iterates the list length while writing m_state, which relies on both having the
                // same length after RefreshCtrlList.
                for (int i = 0; i < m_useList.Length; i++)
                {
                    string opt = m_useList[i].Value;
                    if (string.Compare(valStr, opt, true) == 0)
                    {
                        m_selectedIndex = i;
                        m_state[i] = ButtonState.Checked;
                    }
                    else
                        m_state[i] = ButtonState.Normal;
                }
            }
            InvalidateEx();
        }

        /// <summary>
        /// Sets the index and checks only that button. An index outside the array leaves all
        /// buttons Normal, and m_selectedIndex keeps whatever was passed.
        /// </summary>
        protected void SelectButton(int idx)
        {
            m_selectedIndex = idx;
            if (m_state != null)
            {
                for (int i = 0; i < m_state.Length; i++)
                {
                    m_state[i] = (i == idx ? ButtonState.Checked : ButtonState.Normal);
                }
            }
            InvalidateEx();
        }
     
        #endregion
        #region Hide some props
        /// <summary>
        /// List of hidden properties specific to this control.
        /// </summary>
        public override System.Collections.ArrayList HiddenProperties
        {
            // Extends the base list with standard WinForms properties to hide from the property
            // grid. "Font" is hidden because ButtonFont exposes the same value.
            get
            {
                ArrayList al = base.HiddenProperties;
                al.Add("AccessibleDescription");
                al.Add("AccessibleName");
                al.Add("AccessibleRole");
                al.Add("RightToLeft");
                al.Add("AllowDrop");
                al.Add("ContextMenu");
                al.Add("Enabled");
                al.Add("ImeMode");
                al.Add("Locked");
                al.Add("CausesValidation");
                al.Add("Modifiers");
                al.Add("AutoScroll");
                al.Add("AutoScrollMargin");
                al.Add("AutoScrollMinSize");
                al.Add("Font");
                al.Add("Cursor");
                al.Add("Visible");
                al.Add("DynamicProperties");
                al.Add("Tag");
                al.Add("DataBindings");
                al.Add("Anchor");
                al.Add("Dock");
                al.Add("DockPadding");
                al.Add("BackgroundImageInfo");
                al.Add("BackgroundImage");


                return al;
            }
        }
        /// <summary>
        /// List of hidden properties specific to this control in an attached factory control.
        /// </summary>
		public override System.Collections.ArrayList FactoryHiddenProperties
		{
			// In the attached factory context only the background image properties are hidden in
			// addition to the base list.
			get
			{
				ArrayList al = base.FactoryHiddenProperties;
				al.Add("BackgroundImage");
				al.Add("BackgroundImageInfo");
				return al;
			}
		}
        #endregion
		#region serialization
        /// <summary>
        /// Writes Control Properties in an HSS portable format.
        /// </summary>
        /// <param name="h">Hashtable to be populated.</param>
        public override void WriteProperties(System.Collections.Hashtable h)
		{
			// Every value is stored as a string. The font goes through FontConverter's invariant
			// form so it reads back the same under any culture. Hashtable.Add throws if a key
			// already exists, so the base must not write any of these keys. Version is written but
			// ReadProperties does not read it.
			base.WriteProperties(h);
			h.Add("Alignment",Alignment.ToString());
			h.Add("BorderStyle",Border3DStyle.ToString());
			h.Add("TopMargin",TopMargin.ToString());
			h.Add("BottomMargin",BottomMargin.ToString());
			h.Add("LeftMargin",LeftMargin.ToString());
			h.Add("RightMargin",RightMargin.ToString());
			h.Add("Font",new System.Drawing.FontConverter().ConvertToInvariantString(base.Font));
            h.Add("NubDiameter", NubDiameter.ToString());
            h.Add("NubStyle", NubStyle.ToString());
            h.Add("Version", Version.ToString());
        }
        /// <summary>
        /// Reads Control Properties from an HSS portable format.
        /// </summary>
        /// <param name="h">Hashtable to read from.</param>
        public override void ReadProperties(Hashtable h)
		{
            // Assigns fields directly, so the setter checks such as positive margins and the
            // diameter range are not applied to loaded values. Each Safe call receives the current
            // value as its fallback. A single RefreshCtrlList at the end rebuilds layout and
            // selection once.
            base.ReadProperties(h);

            m_Alignment = (RadBtnAlignment)Safe.ToEnum(typeof(RadBtnAlignment), h["Alignment"], m_Alignment);
            // Read under the same "BorderStyle" key that WriteProperties uses for the
            // Border3DStyle property.
            m_BorderStyle = (Border3DStyle)Safe.ToEnum(typeof(Border3DStyle), h["BorderStyle"], m_BorderStyle);
            m_TopMargin = Safe.ToInt(h["TopMargin"], m_TopMargin);
            m_BottomMargin = Safe.ToInt(h["BottomMargin"], m_BottomMargin);
            m_LeftMargin = Safe.ToInt(h["LeftMargin"], m_LeftMargin);
            m_RightMargin = Safe.ToInt(h["RightMargin"], m_RightMargin);
            base.Font = Safe.ToFont(h["Font"], base.Font);
            m_NubDiameter = Safe.ToInt(h["NubDiameter"], m_NubDiameter);
            m_NubStyle = (RadBtnNubStyle)Safe.ToEnum(typeof(RadBtnNubStyle), h["NubStyle"], m_NubStyle);

            RefreshCtrlList();
		}
		#endregion
        #region Morph
        /// <summary>
        /// Converts this control from one that supports the "SupportedMorphTypes" property into the control specified by
        /// that property value.
        /// </summary>
        /// <param name="srcCtrl"></param>
        public override void MorphMe(TeltaNexControl srcCtrl)
        {
            // The base call runs first; the branches then only cast the source to the combo box or
            // list box type declared in _SupportedMorphTypes.
            base.MorphMe(srcCtrl);
            if (srcCtrl is TeltaNexComboBox)
            {
                TeltaNexComboBox hpcb = (TeltaNexComboBox)srcCtrl;
            }
            else if (srcCtrl is TeltaNexListBox)
            {
                TeltaNexListBox hplb = (TeltaNexListBox)srcCtrl;
            }
        }
        #endregion
        #region RadBtnConverter
        /// <summary>
        /// Designer support converter for TeltaNexRadBtns control.
        /// </summary>
        public class RadBtnConverter : PropertiesTypeConverter
        {
             #region String Conversion
            /// <summary>
            /// Refuses conversion from string, so the property grid cannot edit the list as text.
            /// </summary>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                    return false;
                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                // A string that reaches this method anyway yields null instead of being parsed.
                if (value is string)
                    return null;
                return base.ConvertFrom(context, culture, value);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                // Turns the item array into a count summary such as "No Elements", "1 Element" or
                // "3 Elements". A value that is not a DiscreteItem array fails the cast.
                if (destinationType == typeof(string))
                {
                    DiscreteItem[] arr = (DiscreteItem[])value;
                    if (arr == null || arr.Length == 0)
                        return "No Elements";
                    else if (arr.Length == 1)
                        return "1 Element";
                    else
                        return arr.Length.ToString() + " Elements";
                }
                else
                {
                    // Any destination type other than string is left to the base converter.
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }
            #endregion
        }
        #endregion
    }
}
