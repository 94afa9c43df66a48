/*
 * Provides a check box control that binds to state variables. It paints its own box, label and
 * status icons, turns a left click into a write of one of two configured strings, and turns
 * incoming values back into a checked or unchecked look. Clicks and value updates meet in m_State:
 * OnMouseClick writes m_On or m_Off through SVString, StateVariableValueChanged compares the unit
 * string it gets back with those same strings and sets m_State, and Draw and DrawFast paint from
 * it. Attached fills blank on/off strings from the primary state variable, and ValueUnitChanged
 * reconverts them so the comparisons keep matching.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{

    [ToolboxOrder(111)]
    [ToolboxBitmap( typeof( resfinder ), "TELTANEX.VALRIBEX.Controls.Images.CheckBox.bmp" )]
    [ToolboxName( "Value - Check Box" )]
    [Designer( typeof( TeltaNexBaseDesigner ) )]
    [TELTANEX.VALRIBEX.Controls.TeltaNexControlAttribute()]
    public class TeltaNexCheckBox : TeltaNexSVControl, IDrawFastControl
    {

        #region constructor

        /// <summary>
        /// Used both as the starting label and as HappyClassName, so a new control shows the same
        /// words it is listed under.
        /// </summary>
        private const string DefaultText = "Check Box";

        /// <summary>
        /// Checked and unchecked strings that are written on click and compared against incoming
        /// values; blank until set, then filled in by Attached from the primary state variable's
        /// maximum and minimum.
        /// </summary>
        private string m_On = "";
        private string m_Off = "";

        private int m_TopMargin = 4;
        private int m_LeftMargin = 4;
        private int m_BottomMargin = 4;
        private int m_RightMargin = 4;

        /// <summary>
        /// Only ButtonState.Normal (unchecked) and ButtonState.Checked are assigned here; DrawFast
        /// passes it straight to ControlPaint or uses it to pick the nub image.
        /// </summary>
        public ButtonState m_State = ButtonState.Normal;
        private string m_Text;
        /// <summary>
        /// Side length in pixels of the square box; it is also part of the label's x offset and is
        /// subtracted from the label's width.
        /// </summary>
        private int m_CBSize = 14;
        private CheckBoxStyle m_CheckBoxStyle = CheckBoxStyle.NORMAL;
        private int m_LabSep = 4;

        /// <summary>
        /// These static fields cache nub images shared by every instance; GetNubImage loads each
        /// one the first time its style is drawn, then reuses it.
        /// </summary>
        public static Image nubImageBlue = null;
        public static Image nubImageRed = null;
        public static Image nubImageGreen = null;
        public static Image nubImageYellow = null;
        public static Image nubImagePurple = null;
        public static Image nubImageOrange = null;
        public static Image nubImageUnchecked = null;

        public TeltaNexCheckBox()
        {
            // SupportsTransparentBackColor must be set before the next line, because WinForms
            // rejects a transparent BackColor on controls without that style.
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = System.Drawing.Color.Transparent;

            _controlType = (eControlCompatibility.Numeric | eControlCompatibility.Text);

            _SupportedMorphTypes = new Type[] { typeof( TeltaNexButton ), typeof( TeltaNexBtnList ), typeof( TeltaNexOnOffButton ), typeof( TeltaNexLatchingButton ), typeof( TeltaNexMomentaryButton ), typeof( TeltaNexTextBox ) };

            Text = DefaultText;

            // Controls made on the CC panel start narrower and get their own text color and font;
            // any other control gets the 124x24 size that matches ControlSize's default.
            if (CreatingControlOnCCPanel == true)
            {
                this.Size = new Size(100, 24);
                this.ForeColor = Color.WhiteSmoke;
                this.Font = new Font("Estrangelo Edessa", 9.0f);
            }
            else
            {
                Size = new Size(124, 24);
            }

            this.HelpLink = "CheckBox" + ".htm";
            
        }

        #endregion

        #region properties

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [System.ComponentModel.Browsable( false )]
        public override double Version
        {
            get
            {
                return 1.1;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [System.ComponentModel.Browsable( false )]
        public override string HappyClassName
        {
            get
            {
                return DefaultText;
            }
        }

        /// <summary>
        /// The setter localizes the string if needed and validates it; if either step throws, m_On
        /// keeps its old value and the error is shown in design mode or logged at run time.
        /// </summary>
        [Category( "\t\t\t\t\t\tParameters" )]
        [DefaultValue( "" )]
        [Description( "The value sent when the checkbox is checked." )]
        [DisplayName( "Checked Value" )]
        [PropertyOrder( 200 )]
        public string OnString
        {
            // A value that fails validation does not reach m_On, so a click keeps writing the
            // previous checked string.
            set
            {
                try
                {
                    if (NeedsLocalization == true)
                    {
                        value = LocalizeUnitString(value);
                    }

                    m_On = SVStringValidate(value);

                }
                catch (Exception e)
                {
                    if (DesignMode == true)
                    {
                        MessageBox.Show(e.Message, "Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        /*ushort Address, logType LogType, logCategory LogCatagory, logPriority LogPriority, DateTime LogTimeStamp, string LoggingObject, string Message */
                        TeltaNexLog.Log(0, logType.UNKNOWN, logCategory.SERVER_WARN, logPriority.Low , DateTime.Now, "CheckBox On Value", "Invalid string format");
                    }
                }

            }
            get
            {
                return m_On;
            }
        }

        [Category( "\t\t\t\t\t\tParameters" )]
        [DefaultValue( "" )]
        [Description( "The value sent when the checkbox is unchecked." )]
        [DisplayName( "Unchecked Value" )]
        [PropertyOrder( 210 )]
        public string OffString
        {
            // Handled like OnString: localize, validate, then store; on failure m_Off is left as
            // it was.
            set
            {
                try
                {
                    if (NeedsLocalization == true)
                    {
                        value = LocalizeUnitString(value);
                    }

                    m_Off = SVStringValidate(value);

                }
                catch (Exception e)
                {
                    if (DesignMode == true)
                    {
                        MessageBox.Show(e.Message, "Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        /*ushort Address, logType LogType, logCategory LogCatagory, logPriority LogPriority, DateTime LogTimeStamp, string LoggingObject, string Message */
                        TeltaNexLog.Log(0, logType.UNKNOWN, logCategory.SERVER_WARN, logPriority.Low, DateTime.Now, "Checkbox On Value", "Invalid string format");
                    }
                }

            }
            get
            {
                return m_Off;
            }
        }

        [Category( "\t\t\t\t\tAppearance" )]
        [Description( "The color of the text." )]
        [DisplayName( "Text Color" )]
        [PropertyOrder( 125 )]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            // The repaint is needed because DrawFast reads ForeColor (through AdjustColor) to
            // build the label brush.
            set
            {
                base.ForeColor = value;
                this.InvalidateEx();
            }
        }

        [Category( "\t\t\t\t\tAppearance" )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [Description( "The background color for the Check Box." )]
        [DefaultValue( typeof( Color ), "Transparent" )]
        [DisplayName( "Background Color" )]
        [PropertyOrder( 150 )]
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
        /// Exposes base.Font under another name; "Font" itself appears in HiddenProperties, so the
        /// designer edits the label font only through this property.
        /// </summary>
        [Category( "\t\t\t\t\tAppearance" )]
        [DefaultValue( typeof( Font ), "Microsoft Sans Serif" )]
        [Description( "The text font." )]
        [DisplayName( "Font" )]
        [Editor( typeof( System.Drawing.Design.FontEditor ), typeof( UITypeEditor ) )]
        [TypeConverter( typeof( TeltaNexFontContverter ) )]
        [PropertyOrder( 200 )]
        public System.Drawing.Font LabelFont
        {
            set
            {
                base.Font = value;
                this.InvalidateEx();
            }
            get
            {
                return base.Font;
            }
        }

        [Category( "\t\t\t\t\tAppearance" ), Description( "The amount of space, in pixels, at the top of the control where a label may be placed." )]
        [DefaultValue( 4 )]
        [DisplayName( "Top Margin" )]
        [PropertyOrder( 530 )]
        public int TopMargin
        {
            get
            {
                return m_TopMargin;
            }
            // Negative values are ignored without any error, so the previous margin stays; the
            // same check guards the other three margins.
            set
            {
                // Top and bottom margins also set the box's y position in DrawFast: with Height 24
                // and both at 4, the box top is 24/2 - 4 - 4 = 4.
                if (value >= 0)
                {
                    m_TopMargin = value;
                    this.InvalidateEx();
                }
            }
        }

        [Category( "\t\t\t\t\tAppearance" ), Description( "The amount of space, in pixels, at the bottom of the control where a label may be placed." )]
        [DefaultValue( 4 )]
        [DisplayName( "Bottom Margin" )]
        [PropertyOrder( 540 )]
        public int BottomMargin
        {
            get
            {
                return m_BottomMargin;
            }
            set
            {
                if (value >= 0)
                {
                    m_BottomMargin = value;
                    this.InvalidateEx();
                }
            }
        }

        [Category( "\t\t\t\t\tAppearance" ), Description( "The amount of space, in pixels, at the left of the control where a label may be placed." )]
        [DefaultValue( 4 )]
        [DisplayName( "Left Margin" )]
        [PropertyOrder( 550 )]
        public int LeftMargin
        {
            get
            {
                return m_LeftMargin;
            }
            set
            {
                if (value >= 0)
                {
                    m_LeftMargin = value;
                    this.InvalidateEx();
                }
            }
        }

        [Category( "\t\t\t\t\tAppearance" ), Description( "The amount of space, in pixels, at the right of the control where a label may be placed." )]
        [DefaultValue( 4 )]
        [DisplayName( "Right Margin" )]
        [PropertyOrder( 560 )]
        public int RightMargin
        {
            get
            {
                return m_RightMargin;
            }
            set
            {
                if (value >= 0)
                {
                    m_RightMargin = value;
                    this.InvalidateEx();
                }
            }
        }

        [TeltaNexCopyPasteProperty(false)]
        [DefaultValue(typeof(Size), "124,24")]
        public override Size ControlSize
        {
            get
            {
                return base.ControlSize;
            }
            set
            {
                base.ControlSize = value;
            }
        }

        [Category("\t\t\t\tCheck Box")]
        [Description("The text on the checkbox.")]
        [DisplayName("Check Box Text")]
        [DefaultValue("Check Box")]
        [Browsable(true)]
        [PropertyOrder( 510 )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        public override string Text
        {
            set
            {
                m_Text = value;
                this.InvalidateEx();
            }
            get
            {
                return m_Text;
            }
        }

        // This property not used
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [System.Obsolete("Use the new CheckBoxStyle instead.")]
        public bool Flat
        {
            set
            {

            }
        }

        [Category("\t\t\t\tCheck Box")]
        [Description("The size of the checkbox in pixels.")]
        [DisplayName("Checkbox Size")]
        [DefaultValue(14)]
        [PropertyOrder( 570 )]
        public int CheckboxSize
        {
            // Accepts only sizes from 6 up to one less than the smaller of Height and Width; for a
            // 124x24 control that is 6 to 23. Other values are dropped without an error, but the
            // control still repaints.
            set
            {
                if (value < this.Height && value < this.Width && value > 5) m_CBSize = value;
                this.InvalidateEx();
            }
            get
            {
                return m_CBSize;
            }
        }

        [Category("\t\t\t\tCheck Box")]
        [Description("The style of the checkbox.")]
        [DisplayName("Checkbox Style")]
        [TypeConverter(typeof(EnumDescConverter))]
        [PropertyOrder( 575 )]
        public CheckBoxStyle CheckBoxStyle
        {
            set
            {
                m_CheckBoxStyle = value;
                this.InvalidateEx();
            }
            get
            {
                return m_CheckBoxStyle;
            }
        }

        /// <summary>
        /// Returns the cached image for the style and loads it from an embedded resource on first
        /// use. NORMAL gives the unchecked image; FLAT and any style without a case give null.
        /// </summary>
        public Image GetNubImage(CheckBoxStyle style)
        {
            Image item = null;
            switch (style)
            {
                case CheckBoxStyle.NORMAL:
                {
                    // The check is not locked, so two threads drawing at once could each load the
                    // same bitmap; the last assignment is the one that stays cached.
                    if(nubImageUnchecked == null) 
                    {
                        nubImageUnchecked = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.CheckOff.png"));
                    }
                    item = nubImageUnchecked;
                    break;
                }
                case CheckBoxStyle.FANCY_BLUE:
                {
                    if (nubImageBlue == null)
                    {
                        nubImageBlue = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.CheckBlue.png"));
                    }
                    item = nubImageBlue;
                    break;
                }
                case CheckBoxStyle.FANCY_RED:
                {
                    if (nubImageRed == null)
                    {
                        nubImageRed = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.CheckRed.png"));
                    }
                    item = nubImageRed;
                    break;
                }
                case CheckBoxStyle.FANCY_GREEN:
                {
                    if (nubImageGreen == null)
                    {
                        nubImageGreen = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.CheckGreen.png"));
                    }
                    item = nubImageGreen;
                    break;
                }
                case CheckBoxStyle.FANCY_YELLOW:
                {
                    if (nubImageYellow == null)
                    {
                        nubImageYellow = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.CheckYellow.png"));
                    }
                    item = nubImageYellow;
                    break;    
                }
                case CheckBoxStyle.FANCY_PURPLE:
                {
                    if (nubImagePurple == null)
                    {
                        nubImagePurple = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.CheckPurple.png"));
                    }
                    item = nubImagePurple;
                    break;
                }
                case CheckBoxStyle.FANCY_ORANGE:
                {
                    if (nubImageOrange == null)
                    {
                        nubImageOrange = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.CheckOrange.png"));
                    }
                    item = nubImageOrange;
                    break;
                }
                default:
                {
                    break;
                }
            }
            
            return item;
            
        }

        [Category("\t\t\t\tCheck Box")]
        [Description("The space, in pixels, between the checkbox and the checkbox text.")]
        [DisplayName("Label Separation")]
        [DefaultValue(4)]
        [PropertyOrder( 580 )]
        public int LabelSeparation
        {
            // Any value is accepted, including negative ones; it only moves the label's x start in
            // DrawFast.
            set
            {
                m_LabSep = value;
                this.InvalidateEx();
            }
            get
            {
                return m_LabSep;
            }
        }
        #endregion

        #region overrides

        /// <summary>
        /// Composes the frame off screen: background, then DrawFast's content, then the highlight
        /// overlay, and finally one unscaled copy to the target. This avoids drawing the layers
        /// straight onto the screen one by one.
        /// </summary>
        public override void Draw(Graphics gr)
        {
            UndoExTransparentStyle();

            // The premultiplied ARGB format keeps transparent pixels from DrawBackground, so a
            // transparent BackColor still shows what lies behind the control.
            Bitmap mBitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics dc = Graphics.FromImage(mBitmap);

            DrawBackground(mBitmap, dc);

            this.DrawFast(dc);

            this.DrawHighlightImage(dc, mBitmap, ClientRectangle);

            gr.DrawImageUnscaled(mBitmap, ClientRectangle);
            dc.Dispose();
            mBitmap.Dispose();

        }

        // Added to support mouse over highlighting
        public void DrawFast(Graphics dc)
        {
            if (this.DesignMode == false)
            {
                if (MouseHovering == true)
                {
                    DrawFastBackgroundHighlighted(dc, 0.05f);
                }
                else
                {
                    DrawFastBackground(dc);
                }
            }

            // The box is drawn only when the control may read its variable; the label, alert icons
            // and focus rectangle are drawn either way.
            if (this.IsReadable == true)
            {
                    
                Rectangle box;
                // With the defaults (Height 24, margins 4, size 14) the box is the rectangle at
                // (4, 4) measuring 14x14.
                box = new Rectangle(m_LeftMargin, this.Height / 2 - m_TopMargin - m_BottomMargin, m_CBSize, m_CBSize);

                switch (m_CheckBoxStyle)
                {
                    case CheckBoxStyle.NORMAL:
                        ControlPaint.DrawCheckBox(dc, box, m_State);
                        break;

                    case CheckBoxStyle.FLAT:
                        ControlPaint.DrawCheckBox(dc, box, m_State | System.Windows.Forms.ButtonState.Flat);
                        break;

                    // Nub styles show the colored image only when m_State is not Normal; an
                    // unchecked nub box always uses the shared NORMAL image.
                    default:
                        // now look for actually CheckBoxNub styles.

                        dc.DrawImage(m_State == System.Windows.Forms.ButtonState.Normal? GetNubImage(CheckBoxStyle.NORMAL) : GetNubImage(m_CheckBoxStyle), box);

                        break;

                }
            }

            Rectangle textRect;
            // With Width 124, Height 24 and default settings this is x = 4+14+4 = 22, y = 4, width
            // 124-4-4-14-2 = 100, height 24-4-4 = 16; the label is centred vertically inside it.
            textRect = new Rectangle(m_LeftMargin + m_CBSize + m_LabSep, m_TopMargin, this.Width - m_LeftMargin - m_RightMargin - m_CBSize - 2, this.Height - m_TopMargin - m_BottomMargin);

            // ForeColor is run through greyMatrix by AdjustColor before the brush is made, so the
            // label may be drawn in a different color than the one set.
            SolidBrush brush1 = new SolidBrush(AdjustColor(ForeColor, greyMatrix));
            StringFormat strFmt = new StringFormat();
            strFmt.Alignment = StringAlignment.Near;
            strFmt.LineAlignment = StringAlignment.Center;

            dc.DrawString(m_Text, this.Font, brush1, textRect, strFmt);

            brush1.Dispose();
            strFmt.Dispose();

            // Draw Alert icon
            if (OverrideAlert == false)
            {
                if (_controlAttachMode == ControlAttachMode.Attached)
                {
                    dc.DrawImage(AlertIcon, this.Width - AlertIcon.Width - 2, 2);
                }
                else if (_controlAttachMode == ControlAttachMode.Detached)
                {
                    dc.DrawImage(AlertIconRed, this.Width - AlertIcon.Width - 2, 2);
                }
            }

            if (MixedState == true)
            {
                dc.DrawImage(AlertIconMixed , 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
            }

            if (SeeFocus == true && this.Focused == true)
            {
                Rectangle dRect = new Rectangle(2, 2, Width - 4, Height - 4);
                ControlPaint.DrawFocusRectangle(dc, dRect);
            }

        }

        /// <summary>
        /// The focus rectangle depends on Focused, so focus changes need a repaint for it to appear
        /// or disappear.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            InvalidateEx();
            base.OnGotFocus (e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            InvalidateEx();
            base.OnLostFocus (e);
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Blank on/off strings are filled from the primary variable's ParameterMax and
        /// ParameterMin before base.Attached runs, so values that arrive right after attaching are
        /// already compared against real strings.
        /// </summary>
        public override void Attached()
        {
            StateVariable sv1 = GetPrimarySV();
            if(sv1 != null) 
            {
                if (m_On == null || m_On == "")
                {
                    m_On = sv1.ParameterMax;
                }
                if (m_Off == null || m_Off == "")
                {
                    m_Off = sv1.ParameterMin;
                }
            }

            foreach (StateVariableItem item in _StateVariableItems)
            {
                //Make sure the cache is different from our initial value
                item.stateCache = StateCacheUnused;  
            }
            base.Attached();
        }

        /// <summary>
        /// Only items whose object and id match the notification are looked at. The variable's unit
        /// string is compared with m_Off and then m_On, ignoring case, so if both strings are equal
        /// the checked result wins.
        /// </summary>
        public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
        {

            if (this.IsReadable == true)
            {
                bool hasChanged = false;

                for (int i = 0; i < _StateVariableItems.Count; i++)
                {
                    StateVariableItem item = _StateVariableItems[i];
                    if (item == null)
                        continue;

                    if (item.OBJ == obj)
                        if ((item.svID == svid) && (item.SV != null))
                        {

                            string vstr = item.SV.GetUnitString(this.GetSVUnits(item.SV), this.Format, this.DisplayUnits);

                            // Starts from the cached state, so a value that matches neither string
                            // keeps the cache as it is and causes no repaint.
                            float blit = item.stateCache;
                            if (string.Compare(vstr, m_Off, true) == 0)
                            {
                                // Here 0 and 1024 are the values of ButtonState.Normal and
                                // ButtonState.Checked, so the cast below gives an unchecked or
                                // checked box directly.
                                blit = 0;
                            }
                            if (string.Compare(vstr, m_On, true) == 0)
                            {
                                blit = 1024;
                            }
                            if (blit != item.stateCache)
                            {
                                item.stateCache = blit;
                                hasChanged = true;

                                // Only the first bound item sets the drawn state; a change in any
                                // other item still triggers a repaint.
                                if (i == 0)
                                {
                                    m_State = (ButtonState)(int)blit;
                                }
                            }
                        }
                }

                if (hasChanged == true)
                {
                    this.InvalidateEx();
                }
            }

            base.StateVariableValueChanged(obj, svid);
        }

        /// <summary>
        /// base runs first so GetSVUnits returns the new units; then m_On and m_Off are rewritten
        /// in those units, so they keep matching the strings that GetUnitString produces.
        /// </summary>
        protected override void ValueUnitChanged()
        {
            base.ValueUnitChanged();

            StateVariable sv1 = GetPrimarySV();
            if (sv1 != null)
            {
                eSvUnits svUnits = GetSVUnits(sv1);
                m_On = sv1.ConvertUnitStringTo(m_On, svUnits, Format);
                m_Off = sv1.ConvertUnitStringTo(m_Off, svUnits, Format);
            }
        }

        /// <summary>
        /// A left click writes m_Off only when the current value equals m_On, ignoring case; any
        /// other current value, including an unknown one, writes m_On. The box itself changes
        /// later, when the new value comes back through StateVariableValueChanged.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (this.IsWriteable == true && e.Button == MouseButtons.Left)
            {
                string str = this.SVString;
                if (string.Compare(str, m_On, true) == 0)
                {
                    SVString = m_Off;
                }
                else
                {
                    SVString = m_On;
                }
            }
            base.OnMouseClick(e);
        }

        /// <summary>
        /// The editor entry is added before base.SetupContextMenu, and only when the control can
        /// write to more than one parameter.
        /// </summary>
        public override void SetupContextMenu()
        {
            if (IsWriteable == true && HasMultipleParameters == true)
            {
                ToolStripMenuItem mi = new ToolStripMenuItem();
                mi.Text = "Mixed State Editor";
                mi.Click += new System.EventHandler(MixedStateEditor);
                this._contexMenuStrip.Items.Add(mi);
            }
            base.SetupContextMenu ();
        }

        /// <summary>
        /// Shows a modal editor over the same state variable items with the on/off preference, and
        /// disposes it once the dialog closes.
        /// </summary>
        private void MixedStateEditor(object sender, System.EventArgs e)
        {
            PopupMVSliders p = new PopupMVSliders();
            p.StateVariableItems = this.StateVariableItems;
            p.CallingControl = this;
            p.ControlPreferrence = PreferredControl.ON_OFF;
            p.Generate();
            p.ShowDialog();
            p.Dispose();
        }


        /// <summary>
        /// Adds this control's names to the list from base; the list is built on each get. "Font"
        /// is hidden because LabelFont stands in for it.
        /// </summary>
        public override ArrayList HiddenProperties
        {
            get
            {
                ArrayList retHash = base.HiddenProperties;

                retHash.Add("AccessibleDescription");
                retHash.Add("AccessibleName");
                retHash.Add("AccessibleRole");
                retHash.Add("RightToLeft");
                retHash.Add("AllowDrop");
                retHash.Add("ContextMenu");
                retHash.Add("Enabled");
                retHash.Add("ImeMode");
                retHash.Add("Locked");
                retHash.Add("CausesValidation");
                retHash.Add("Modifiers");
                retHash.Add("AutoScroll");
                retHash.Add("AutoScrollMargin");
                retHash.Add("AutoScrollMinSize");
                retHash.Add("Cursor");
                retHash.Add("Visible");
                retHash.Add("DynamicProperties");
                retHash.Add("Tag");
                retHash.Add("DataBindings");
                retHash.Add("Anchor");
                retHash.Add("Dock");
                retHash.Add("DockPadding");
                retHash.Add("Font");
                retHash.Add("OnValue");
                retHash.Add("OffValue");
                retHash.Add("BackgroundImage");

                return retHash;
            }
        }

        public override ArrayList FactoryHiddenProperties
        {
            get
            {
                ArrayList retHash = base.FactoryHiddenProperties;
                retHash.Add("BackgroundImageInfo");
                return retHash;
            }
        }

        /// <summary>
        /// Hashtable.Add throws on a duplicate key, so none of these keys may already have been
        /// written by base.WriteProperties. Version is stored, but ReadProperties here does not
        /// read it back.
        /// </summary>
        public override void WriteProperties(Hashtable h)
        {
            base.WriteProperties (h);
            h.Add("Label", m_Text);
            h.Add("CBSize", m_CBSize.ToString());
            h.Add("OnValue", m_On);
            h.Add("OffValue", m_Off);
            h.Add("TopMargin", m_TopMargin.ToString());
            h.Add("BottomMargin", m_BottomMargin.ToString());
            h.Add("LeftMargin", m_LeftMargin.ToString());
            h.Add("RightMargin", m_RightMargin.ToString());          
            h.Add("CheckBoxStyle", m_CheckBoxStyle.ToString());
            h.Add("LabelSep", m_LabSep.ToString());
            h.Add("Font", Safe.FromFont(base.Font));
            h.Add("Version", Version.ToString());
        }

        /// <summary>
        /// Each key falls back to the current field value when it is missing or cannot be
        /// converted. Values go straight into the fields, so the range checks in CheckboxSize and
        /// the margin setters do not apply to stored data.
        /// </summary>
        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties (h);
            m_Text = Safe.ToString(h["Label"], m_Text);
            m_CBSize = Safe.ToInt(h["CBSize"], m_CBSize);
            m_On = Safe.ToString(h["OnValue"], m_On);
            m_Off = Safe.ToString(h["OffValue"], m_Off);
            m_TopMargin = Safe.ToInt(h["TopMargin"], m_TopMargin);
            m_BottomMargin = Safe.ToInt(h["BottomMargin"], m_BottomMargin);
            m_LeftMargin = Safe.ToInt(h["LeftMargin"], m_LeftMargin);
            m_RightMargin = Safe.ToInt(h["RightMargin"], m_RightMargin);
            m_CheckBoxStyle = (CheckBoxStyle)Safe.ToEnum(typeof(CheckBoxStyle), h["CheckBoxStyle"], m_CheckBoxStyle);
            m_LabSep = Safe.ToInt(h["LabelSep"], m_LabSep);
            // The font is set last through the Font property, then one repaint covers every field
            // read above.
            this.Font = Safe.ToFont(h["Font"], this.Font);            

            InvalidateEx();
        }

        #endregion

        #region MorphMe

        /// <summary>
        /// Morph callback 
        /// </summary>
        /// <param name="srcCtrl">Control being morphed</param>
        public override void MorphMe(TeltaNexControl srcCtrl)
        {
            // base runs first; then the box size and background are reset to this control's
            // defaults whatever the source control used.
            base.MorphMe (srcCtrl);

            m_CBSize = 14;
            BackColor = System.Drawing.Color.Transparent;

            if (srcCtrl is TeltaNexButton)
            {
                TeltaNexButton hpb = (TeltaNexButton)srcCtrl;
                // A plain button has only an on value, so the unchecked string is cleared and
                // Attached will later fill it from the primary variable's minimum.
                OnString = hpb.OnString;
                OffString = "";
                Text = hpb.Text;
            }
            else if (srcCtrl is TeltaNexOnOffButton)
            {
                TeltaNexOnOffButton hpb = (TeltaNexOnOffButton)srcCtrl;
                OnString = hpb.OnValue;
                OffString = hpb.OffValue;
                // The label comes from the source's "on" state indication item.
                Text = hpb.OnStateIndicationItem.LabelText;
            }
            else if (srcCtrl is TeltaNexBtnList)
            {
                TeltaNexBtnList hpb = (TeltaNexBtnList)srcCtrl;
                StateIndicationItem[] sii = hpb.StateIndicationItems;
                if (sii != null && sii.Length > 0)
                {
                    Text = sii[0].LabelText;
                    ForeColor = sii[0].LabelColor;
                    OnString = "";
                    OffString = "";

                    // Walks the primary item's Tag, which is cast to a string array. The first two
                    // non-null, non-empty entries become the checked and unchecked strings and the
                    // rest are ignored; for example, {"", "A", null, "B", "C"} gives OnString "A"
                    // and OffString "B".
                    StateVariableItem svi = hpb.GetPrimarySVItem();
                    int idx = 0;

                    if (svi != null && svi.Tag != null)
                    {
                        string[] paramArray = (string[])svi.Tag;
                        for (int i = 0; i < paramArray.Length; i++)
                        {
                            if (paramArray[i] != null)
                            {
                                if (paramArray[i] != "")
                                {
                                    int enumIdx = idx;
                                    switch (enumIdx)
                                    {
                                        case 0:
                                            OnString = paramArray[i];
                                            break;
                                        case 1:
                                            OffString = paramArray[i];
                                            break;
                                    }
                                    idx++;
                                }
                            }

                        }
                    }
                }
                // else, its completely blow -away...

            }
        }

        #endregion
    }
}
