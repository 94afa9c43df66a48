/*
 * Draws a small round status light whose on or off state comes from a DeviceStateLogic object that
 * watches linked device nodes. The light can carry an optional caption, and when both state texts
 * are set it becomes a framed text box instead. The logic object is created in the constructor,
 * replaced through the DeviceStateLogic property and loaded from XML in ReadComplexProperties;
 * each time, it is registered with the control link manager and attachment is re-assessed. At run
 * time OnParentChanged evaluates and activates the logic, and DeviceStateChanged re-evaluates
 * m_state and repaints. Painting runs Draw, then DrawFast, then DrawLabel, DrawButton and
 * DrawAlerts, and DrawLabel may resize the control and move the LED rectangles it hands on. The
 * rest builds a per-node context menu, persists appearance settings in a hashtable and rewrites
 * node strings when device addresses are remapped or bumped.
 */
namespace TELTANEX.VALRIBEX.Controls
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Xml;
    using System.Collections.Generic;
    using TELTANEX.VALRIBEX.Utils;
    using TELTANEX.VALRIBEX.Storage;
    using TELTANEX.VALRIBEX.SAEngine;
    using TELTANEX.VALRIBEX.TeltaNexApp;
    using System.Xml.Linq;
    using TELTANEX.VALRIBEX.TeltaNexEventLog;
 
    /// <summary>
    /// Summary for TeltaNexSystemLed
    /// </summary>
    [TeltaNexControlAttribute()]
    [Description("System LED Control"),
     Designer(typeof(TeltaNexIndicatorDesigner)),
     ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.SystemIndicator.png"),
     ToolboxName("LED - System Indicator"),
     ToolboxOrder(54)
    ]
    public class TeltaNexSystemLed : TeltaNexControl, IObjectChangedControl, IDrawFastControl, IHProReaddressable, IDeviceStateLogicSupport, IHProAddressBumpable
    {
        #region Private Fields
        /// <summary>
        /// Current lit state. It is taken from the logic's Evaluate when a live control gets a
        /// parent and again on each DeviceStateChanged callback, and DrawButton picks the on or off
        /// fill from it.
        /// </summary>
        private bool m_state;
        /// <summary>
        /// Size of the LED square, shared by all instances. The label and text layouts grow the
        /// control from this base and later reset it back to it.
        /// </summary>
        private static int m_DefaultHeight = 16;
        private static int m_DefaultWidth = 16;
        /// <summary>
        /// Face image drawn over the colored disc. A Handle of -1 means it has no ImageLibrarian
        /// handle yet, which MarkImages and WriteProperties check before using it.
        /// </summary>
        private ImageInfoItem m_ImageInfo = new ImageInfoItem();
        private Color m_onColor;
        private Color m_offColor;
        private bool m_showLabel;
        private string m_label = "";
        private Color m_labelColor;
        private Font m_labelFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
        private LabelPosition m_labelPosition = TELTANEX.VALRIBEX.Controls.LabelPosition.Right;
        /// <summary>
        /// Alert text for a control with no linked nodes, set by the constructor and restored by
        /// AssessControlAttachMode.
        /// </summary>
        private static string s_unattachedString = "State indication not setup";
        /// <summary>
        /// Supplies the on/off state, the state texts and the sound settings, and most state
        /// properties forward to it. It stays non-null from construction until Dispose clears it.
        /// </summary>
        private DeviceStateLogic _devStateLogic;
        #endregion

        #region Constructor

        /// <summary>
        /// Chooses colors and the LED face by where the control is created: orange on black with
        /// the empty LED image on a CC panel, green on dark gray with the alpha LED image
        /// elsewhere, and a matching label color in each case.
        /// </summary>
        public TeltaNexSystemLed()
        {
            // ResizeRedraw repaints after each size change, which matters because DrawLabel and
            // DrawButton set Size while drawing. The transparent style lets the Transparent
            // BackColor set below be accepted.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            _controlType = eControlCompatibility.None;
            
            ImageLibrarian lib = ImageLibrarian.Instance;
            this.BackColor = Color.Transparent;          

            // Created up front so the forwarding properties and the drawing code have a logic
            // object before any is assigned or loaded.
            _devStateLogic = new DeviceStateLogic(); 

            m_state = false;

            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                m_onColor = Color.FromArgb(225, 112, 0);
                m_offColor = Color.Black;
                m_ImageInfo = lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.EmptyLED.png", ResType.THIS_DLL);
                m_labelColor = Color.WhiteSmoke;
            }
            else
            {
                m_onColor = Color.Green;
                m_offColor = Color.DarkGray;
                m_ImageInfo = lib.LookupResource("TELTANEX.VALRIBEX.Controls.Images.LedAlpha.png", ResType.THIS_DLL);
                m_labelColor = Color.Black;
            }

            // Starts at 16x16. DrawLabel and DrawButton enlarge the control when a caption or
            // state text must fit.
            this.Size = new Size(m_DefaultWidth, m_DefaultHeight); 

            HelpLink = "System_Indicator.htm";
            // A new control has no nodes, so it opens in the unattached alert state that
            // AssessControlAttachMode would also choose.
            AlertString = s_unattachedString;
        }

        /// <summary>
        /// When disposing, releases the logic object, removes this control from the link manager,
        /// turns sound off, unhooks the state handler and deactivates the logic. It then nulls the
        /// field, so DeviceStateChanged and OnParentChanged skip it afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Clean up any
            // resources being used.
            if (disposing && _devStateLogic != null)
            {
                _devStateLogic.Dispose();
                _devStateLogic.RemoveFromControlLinkManager(this);
                _devStateLogic.EnableSound = false;
                _devStateLogic.DeviceStateChanged -= DeviceStateChanged;
                _devStateLogic.Deactivate();
                _devStateLogic = null;
            }
            
            base.Dispose(disposing);

        }

        #endregion

        #region MarkImages
        /// <summary>
        /// A face image without a handle is first registered as a file resource so it gets one.
        /// Then its handle is marked with the ImageLibrarian. An image still at handle -1 is not
        /// marked.
        /// </summary>
        public override void MarkImages()
        {
            base.MarkImages();
            if (m_ImageInfo.Image != null && m_ImageInfo.Handle == -1)
                m_ImageInfo = ImageLibrarian.Instance.LookupResource(m_ImageInfo.Image, ResType.FILE);

            if (m_ImageInfo.Handle != -1)
                ImageLibrarian.Instance.MarkItem(m_ImageInfo.Handle);
        }
        #endregion

        #region Properties

        #region Overridden

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ] 
        public override double Version
        {
            get { return 1.0; }
        }

        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public override string HappyClassName
        {
            get { return "System LED"; }
        }

        [
        DefaultValue(typeof(Size), "16,16"),
        TeltaNexCopyPasteProperty(false)
        ]
        public override System.Drawing.Size ControlSize
        {
            // Passes straight through to the base. The override attaches a 16,16 default value and
            // keeps the size out of copy/paste.
            get { return base.ControlSize; }
            set { base.ControlSize = value; }
        }
        #endregion

        [
        Category("\t\t\t\t\t\tState Indication"),
        PropertyOrder(102),
        DisplayName("On State Logic"),
        Description("This object allows you to link device state to the control."),
        TypeConverterAttribute(typeof(DeviceStateLogicConverter)),
        Editor("TELTANEX.VALRIBEX.Controls.DeviceStateLogicEditor", typeof(System.Drawing.Design.UITypeEditor))
        ]
        public DeviceStateLogic DeviceStateLogic
        {
            get
            {
                return _devStateLogic;
            }
            // Unregisters the old logic and stores the new one, or a fresh empty one for null. It
            // shrinks back to 16x16 when text mode is off, then re-assesses attachment and
            // registers the result. Example: assigning null leaves a logic with no nodes, so the
            // control becomes Unattached with the setup alert.
            set
            {
                if (_devStateLogic != null)
                {
                    _devStateLogic.RemoveFromControlLinkManager(this);
                }

                _devStateLogic = value;
                if (value == null)
                {
                    _devStateLogic = new DeviceStateLogic();
                }
                else
                {
                    // DynamicHiddenProperties reads EnableText and EnableSound from the logic, so
                    // the rows the grid shows can change with the new object.
                    RefreshPropertyGrid();
                }

                // Without state text the control goes back to 16x16, and the next paint regrows it
                // if a caption is shown.
                if (DeviceStateLogic.EnableText == false)
                    Size = new Size(m_DefaultWidth, m_DefaultHeight);

                AssessControlAttachMode();
                _devStateLogic.AddToControlLinkManager(this);
            }
        }

        [Category("\t\t\t\t\t\tState Indication"),
        Browsable(false),
        PropertyOrder(110),
        DisplayName("Audio Enabled"),
        Description("Whether or not audio is enabled.")
        ]
        public bool AudioEnabled
        {
            // Forwards to the logic object. It is kept out of the grid, and
            // DynamicHiddenProperties also lists it while sound is off.
            get
            {
                return _devStateLogic.EnableSound;
            }
            set
            {
                _devStateLogic.EnableSound = value;
            }
        }

        [Category("\t\t\t\t\t\tState Indication"),
        PropertyOrder(115),        
        DisplayName("Sound File"),
        Description("The sound file to use for audio."),
        Browsable(false)
        ]
        public string SoundFileName
        {
            // Read-only view of the logic's sound file, hidden together with AudioEnabled while
            // sound is off.
            get
            {
                return _devStateLogic.SoundFile;
            }
        }

        [Category("\t\t\t\t\t\tState Indication"),
        PropertyOrder(120),
        DisplayName("Text Enabled"),
        Description("Whether or not text is enabled."),
        Browsable(false)
        ]
        public bool EnableText
        {
            // Drawing does not read this flag, because DrawLabel and DrawButton choose their mode
            // from whether OnText and OffText are empty. The flag affects property hiding and the
            // size reset in the DeviceStateLogic setter.
            get
            {
                return _devStateLogic.EnableText;
            }
            set
            {
                _devStateLogic.EnableText = value;
            }
        }

        [Category("\t\t\t\t\t\tState Indication"),
        PropertyOrder(130),
        DisplayName("On Text"),
        Description("The text to display in the on state."),
        Browsable(false)
        ]
        public string OnTextProp
        {
            // Read-only view of the logic's on text for the property grid. DrawButton uses the
            // same text when both texts are set.
            get
            {
                return _devStateLogic.OnText;
            }
        }

        [Category("\t\t\t\t\t\tState Indication"),
        PropertyOrder(140),
        DisplayName("Off Text"),
        Description("The text to display in the off state."),
        Browsable(false)
        ]
        public string OffTextProp
        {
            get
            {
                return _devStateLogic.OffText;
            }
        }


        [Category("\t\t\t\t\tAppearance"),
         PropertyOrder(450),
         DisplayName("On Color"),
         Description("The color of the button in the on state.")
        ]
        public Color OnColor
        {
            // Fills the LED disc, or the inner box in text mode, while m_state is true. Context
            // menu icons for nodes with any true state use it too.
            get
            {
                return m_onColor;
            }
            set
            {
                m_onColor = value;
                InvalidateEx();
            }
        }

        [Category("\t\t\t\t\tAppearance"),
         PropertyOrder(460),
         DisplayName("Off Color"),
         Description("The color of the button in the off state.")
        ]
        public Color OffColor
        {
            // Fill used while m_state is false, and for context menu icons of nodes with no true
            // state.
            get
            {
                return m_offColor;
            }
            set
            {
                m_offColor = value;
                InvalidateEx();
            }
        }

        [Category("\t\t\t\t\tAppearance"),
        PropertyOrder(470),
        DisplayName("Show Label"),
        Description("Determines if the label will be drawn with the indicator.")
        ]
        public bool ShowLabel
        {
            get
            {
                return m_showLabel;
            }
            // Resets to 16x16 so the next DrawLabel regrows the control for the new layout, and
            // turning the caption off shrinks it back. In design mode the grid is refreshed
            // because the four caption properties are shown or hidden by this flag.
            set
            {
                m_showLabel = value;
                Size = new Size(m_DefaultWidth, m_DefaultHeight);
                if (DesignMode)
                    RefreshPropertyGrid();
                InvalidateEx();
            }
        }

        [Category("\t\t\t\t\tAppearance"),
         PropertyOrder(472),
         DisplayName("Label Text"),
         Description("The text on the label.")
        ]
        public string LabelText
        {
            get 
            {
                return m_label;
            }
            set
            {
                // Only repaints; DrawLabel measures the new text and grows the control on the next
                // paint.
                m_label = value;
                InvalidateEx();
            }
        }

        [Category("\t\t\t\t\tAppearance"),
         PropertyOrder(474),
         DisplayName("Label Color"),
         Description("The color of the text on the label.")
        ]
        public Color LabelColor
        {
            get
            {
                return m_labelColor;
            }
            set
            {
                m_labelColor = value;
                InvalidateEx();
            }
        }

        [Category("\t\t\t\t\tAppearance"),
        PropertyOrder(476),
        DisplayName("Font"),
        Description("The font for the text on the label."),
        TypeConverterAttribute(typeof(TeltaNexFontContverter)),
        Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))
        ]
        public Font LabelFont
        {
            get
            {
                return m_labelFont;
            }
            set
            {
                m_labelFont = value;
                InvalidateEx();
            }
        }

        [Category("\t\t\t\t\tAppearance"),
        PropertyOrder(478),
        DisplayName("Label Position"),
        Description("The position relative to the LED that the label will be placed.")
        ]
        public LabelPosition LabelPosition
        {
            get
            {
                return m_labelPosition;
            }
            set
            {
                // The new position takes effect on repaint, when DrawLabel lays out the caption
                // and LED for it.
                m_labelPosition = value;
                InvalidateEx();
            }
        }

        #endregion

        /// <summary>
        /// Once a live control has a parent at run time, the initial state is taken from the logic
        /// before it is activated. The first paint then shows the current state instead of the
        /// constructor's false.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            if (!DesignMode && LiveControl)
            {
                // now that we have a parent, we can handle activation
                if (_devStateLogic != null && Parent != null)
                {
                    m_state = _devStateLogic.Evaluate();
                    _devStateLogic.GoActive();
                }
            }        
        }

        #region HiddenProperties

        /// <summary>
        /// Adds properties the grid never shows for this control. Size and ControlSize are among
        /// them, since the caption and text layouts set the size while painting.
        /// </summary>
        public override ArrayList HiddenProperties
        {
            get
            {
                ArrayList alist = base.HiddenProperties;
                // These properties are always hidden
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
                alist.Add("ControlSize");
                alist.Add("Size");
                alist.Add("Cursor");
                alist.Add("Visible");
                alist.Add("DynamicProperties");
                alist.Add("Tag");
                alist.Add("DataBindings");
                alist.Add("Anchor");
                alist.Add("Dock");
                alist.Add("DockPadding");
                alist.Add("BackgroundImage");
                alist.Add("BackgroundImageInfo");
                alist.Add("Font");
                alist.Add("OnValue");
                alist.Add("OffValue");
                alist.Add("TabStop");
                alist.Add("TabIndex");
                alist.Add("TabStopUser");
                alist.Add("TabIndexUser");
                alist.Add("ForeColor");
                alist.Add("BackColor");
                alist.Add("ToolTipText");
                alist.Add("OverrideAlert");

                return alist;
            }
        }

        /// <summary>
        /// Recomputed on each read. Caption properties are hidden while ShowLabel is off,
        /// ShowLabel, LabelText and LabelPosition also while state text is enabled, and the sound
        /// properties while sound is off. A name can appear twice, e.g. LabelText when the caption
        /// is off and text is enabled.
        /// </summary>
        public override ArrayList DynamicHiddenProperties
        {
            get
            {
                ArrayList alist = base.DynamicHiddenProperties;
                if (m_showLabel == false)
                {
                    alist.Add("LabelText");
                    alist.Add("LabelColor");
                    alist.Add("LabelFont");
                    alist.Add("LabelPosition");
                }
                
                if (_devStateLogic != null)
                {
                    if (_devStateLogic.EnableText)
                    {
                        alist.Add("ShowLabel");
                        alist.Add("LabelText");
                        alist.Add("LabelPosition");
                        
                    }

                    if (_devStateLogic.EnableSound == false)
                    {
                        alist.Add("AudioEnabled");
                        alist.Add("SoundFileName");
                    }
                }

                return alist;
            }
        }
        #endregion

        #region Operational Methods

        /// <summary>
        /// Paints background, content and highlight into an off-screen bitmap the size of the
        /// control. It then copies the result to the target in one DrawImageUnscaled call and
        /// disposes the bitmap and its Graphics.
        /// </summary>
        public override void Draw(Graphics gr)
        {
            UndoExTransparentStyle();
            Bitmap img = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(img);

            DrawBackground(img, g);
            DrawFast(g);
            DrawHighlightImage(g, img, ClientRectangle);
            gr.DrawImageUnscaled(img, 0, 0, Width, Height);
            g.Dispose();
            img.Dispose();
        }

        /// <summary>
        /// Starts with the LED in the top-left 16x16 square and its disc inset 2 pixels on every
        /// side, a 12x12 circle at 2,2. DrawLabel may move both before DrawButton uses them.
        /// </summary>
        public void DrawFast(Graphics dc)
        {
            Rectangle ledRect = new Rectangle(0, 0, m_DefaultWidth, m_DefaultHeight);
            Rectangle cirRect = new Rectangle(2, 2, m_DefaultWidth - 4, m_DefaultHeight - 4);

            // The fast background is skipped in design mode. In Draw the bitmap already has its
            // background from DrawBackground.
            if (!DesignMode)
                DrawFastBackground(dc);
            DrawLabel(dc, ref ledRect, ref cirRect);
            DrawButton(dc, ledRect, cirRect);
            DrawAlerts(dc);
        }

        /// <summary>
        /// 
        /// this is a little bit flawed as the Width and Height grow to accomodate the text but never shrinkings.
        /// if the deviceStateLogic on and off texts are both empty, and the label is positioned top and bottom,
        /// then the original width of the control will go unused.  However, the indicator to label relationship will
        /// move around if the text is changed from a long string to an empty string in logic test, because we will 
        /// have expanded height and width when we need it.  Basically if a 16x16 control with an on logic of
        /// "on" and off logic of "off" is expanded to fit those texts, and the text labels are then changed at 
        /// runtime to empty strings, then the label is going to move away from the led because the height and 
        /// width can't shrink.  The only solution would be to reset to the smallest default dimensions every 
        /// time the DrawLabel method is hit.
        /// 
        /// </summary>
        private void DrawLabel(Graphics dc, ref Rectangle ledRect, ref Rectangle cirRect)
        {
            if (m_showLabel)
            {
                // The caption is drawn only in LED mode, when at least one state text is empty.
                // When both are set, DrawButton draws a text box and no caption appears.
                if (string.IsNullOrEmpty(_devStateLogic.OnText) || string.IsNullOrEmpty(_devStateLogic.OffText))
                {
                    #region Label Drawing Block
                    SolidBrush brush = new System.Drawing.SolidBrush(m_labelColor);
                    // Appending a "B" before measuring adds about one character of width and keeps
                    // the height of a non-empty line, so an empty label still gets a measurable
                    // box. DrawButton pads the same way.
                    SizeF measureSize = TeltaNexControl.MeasureString(dc, m_label + "B", m_labelFont);
                    Rectangle labelPosRect;
                    StringFormat format = new StringFormat();
                    int width = 0;
                    int halfWidth = 0;

                    switch (m_labelPosition)
                    {
                        // Caption at x=0 with the LED to its right. Example: a 40x13 caption makes
                        // Width 56 and Height 16, the larger of 13 and 16. The LED moves to x=40
                        // and its disc to 42,2.
                        case LabelPosition.Left:
                            format.Alignment = StringAlignment.Far;
                            format.LineAlignment = StringAlignment.Far;

                            labelPosRect = new Rectangle(0, 0, (int)measureSize.Width, (int)measureSize.Height);
                            if (Width != m_DefaultWidth + (int)measureSize.Width)
                            {
                                Width = m_DefaultWidth + (int)measureSize.Width;
                                Height = (int)measureSize.Height;
                            }

                            if ((int)measureSize.Height < m_DefaultHeight)
                            {
                                Height = m_DefaultHeight;
                            }
                            else
                            {
                                Height = (int)measureSize.Height;
                            }

                            ledRect = new Rectangle((int)measureSize.Width, 0, m_DefaultWidth, m_DefaultHeight);
                            cirRect = new Rectangle((int)measureSize.Width + 2, 2, m_DefaultWidth - 4, m_DefaultHeight - 4);
                            break;
                        // The LED stays at 0,0 and the caption starts at x=16. Width becomes 16
                        // plus the caption width and Height the larger of the caption height and
                        // 16, e.g. a 40x13 caption gives 56x16.
                        case LabelPosition.Right:
                            format.Alignment = StringAlignment.Near;
                            format.LineAlignment = StringAlignment.Far;
                            labelPosRect = new Rectangle(m_DefaultWidth, 0, (int)measureSize.Width, (int)measureSize.Height);
                            if (Width != m_DefaultWidth + (int)measureSize.Width)
                            {
                                Width = m_DefaultWidth + (int)measureSize.Width;
                            }

                            if ((int)measureSize.Height < m_DefaultHeight)
                            {
                                Height = m_DefaultHeight;
                            }
                            else
                            {
                                Height = (int)measureSize.Height;
                            }
                            break;
                        // Height becomes 16 plus the caption height. A caption wider than the
                        // control widens it. Example: a 40x13 caption on a 16-wide control gives
                        // Width 40, Height 29 and caption box 0,16,40,13, and halfWidth 12 centers
                        // the LED at x=12.
                        case LabelPosition.Bottom:
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Far;
                            if (Height != m_DefaultHeight + (int)measureSize.Height)
                            {
                                Height = m_DefaultHeight + (int)measureSize.Height;
                            }

                            width = (int)measureSize.Width;
                            if (width > Width)
                            {
                                Width = width;                                
                            }
                            else if (width != Width)
                            {
                                if (Width != m_DefaultWidth)
                                {
                                    Width = m_DefaultWidth;
                                }

                                width = Width;
                            }

                            labelPosRect = new Rectangle(0, m_DefaultHeight, width, (int)measureSize.Height);

                            halfWidth = (width/2) - (m_DefaultWidth/2);
                            ledRect = new Rectangle(halfWidth, 0, m_DefaultWidth, m_DefaultHeight);
                            cirRect = new Rectangle(halfWidth + 2, 2, m_DefaultWidth - 4, m_DefaultHeight - 4);
                            break;
                        // Mirror of Bottom with the caption box on top and the LED pushed down by
                        // the caption height. A 40x13 caption puts the LED at 12,13 and its disc
                        // at 14,15.
                        case LabelPosition.Top:
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Near;
                            if (Height != m_DefaultHeight + (int)measureSize.Height)
                            {
                                Height = m_DefaultHeight + (int)measureSize.Height;
                            }

                            width = (int)measureSize.Width;
                            if (width > this.Width)
                            {
                                this.Width = width;
                            }
                            else if (width != this.Width)
                            {
                                if (this.Width != m_DefaultWidth)
                                {
                                    this.Width = m_DefaultWidth;
                                }

                                width = this.Width;
                            }

                            labelPosRect = new Rectangle(0, 0, width, (int)measureSize.Height);
                            halfWidth = (width / 2) - (m_DefaultWidth / 2);
                            ledRect = new Rectangle(halfWidth, (int)measureSize.Height, m_DefaultWidth, m_DefaultHeight);
                            cirRect = new Rectangle(halfWidth + 2, (int)measureSize.Height + 2, m_DefaultWidth - 4, m_DefaultHeight - 4);
                            break;
                        // An unknown position draws into an empty rectangle and leaves the LED
                        // rectangles where DrawFast put them.
                        default:
                            labelPosRect = new Rectangle();
                            break;
                    }

                    dc.DrawString(m_label, m_labelFont, brush, labelPosRect, format);
                    #endregion
                }
            }
        }

        /// <summary>
        /// LED mode fills the disc with the state color and lays the face image over it. Text mode,
        /// chosen when both state texts are non-empty, draws a framed box sized to the longer text
        /// and centers the active text in it.
        /// </summary>
        private void DrawButton(Graphics dc, Rectangle ledRect, Rectangle cirRect)
        {
            if (string.IsNullOrEmpty(_devStateLogic.OnText) || string.IsNullOrEmpty(_devStateLogic.OffText))
            {
                #region Non-IdText System Imager Drawing Block
                if (m_state)
                {
                    dc.FillEllipse(new System.Drawing.SolidBrush(m_onColor), cirRect);
                }
                else
                {
                    dc.FillEllipse(new System.Drawing.SolidBrush(m_offColor), cirRect);
                }

                if (m_ImageInfo.Image != null) // firm up foreground image
                {
                    dc.DrawImage(m_ImageInfo.Image, ledRect);
                }
                #endregion
            }
            else
            {
                #region IdText System Imager Drawing Block

                SolidBrush textBrush = new System.Drawing.SolidBrush(this.ForeColor);
                SizeF onTextSize;
                SizeF offTextSize;

                // The box is sized from the text with more characters, with ties going to OffText.
                // Example: a measured size of 30x13 makes the control 45x28, giving 15 pixels of
                // margin on each axis.
                if (DeviceStateLogic.OnText.Length > DeviceStateLogic.OffText.Length)
                {
                    onTextSize = TeltaNexControl.MeasureString(dc, DeviceStateLogic.OnText + "B", m_labelFont);
                    if (Size.Width != ((int)onTextSize.Width + 15) || Size.Height != ((int)onTextSize.Height + 15))
                    {
                        Size = new Size((int)onTextSize.Width + 15, (int)onTextSize.Height + 15);
                    }
                }
                else
                {
                    offTextSize = TeltaNexControl.MeasureString(dc, DeviceStateLogic.OffText + "B", m_labelFont);
                    if (Size.Width != ((int)offTextSize.Width + 15) || Size.Height != ((int)offTextSize.Height + 15))
                    {
                        Size = new Size((int)offTextSize.Width + 15, (int)offTextSize.Height + 15);
                    }
                }

                Pen blackPen = new Pen(Color.Black, 1.0F);

                // Outer and inner frames sit 2 pixels inside the control's right and bottom edges.
                // For 45x28 they are 0,0,43,26 and 2,2,39,22, and the inner one matches the filled
                // area below.
                Rectangle[] rects = new Rectangle[2]
                        {
                            new Rectangle(0, 0, Size.Width - 2, Size.Height - 2),
                            new Rectangle(2, 2, Size.Width - 6, Size.Height - 6)
                        };

                dc.DrawRectangles(blackPen, rects);

                SizeF s;
                if (m_state)
                {
                    s = TeltaNexControl.MeasureString(dc, DeviceStateLogic.OnText + "B", m_labelFont);
                    dc.FillRectangle(new SolidBrush(m_onColor), new Rectangle(2, 2, Size.Width - 6, Size.Height - 6));
                }
                else
                {
                    s = TeltaNexControl.MeasureString(dc, DeviceStateLogic.OffText + "B", m_labelFont);
                    dc.FillRectangle(new SolidBrush(m_offColor), new Rectangle(2, 2, Size.Width - 6, Size.Height - 6));
                }

                // Centers the active text: x is half the spare width, and y is half the box height
                // minus half the text height, with 3 pixels added to the layout height. Example:
                // text 30x13 in a 45x28 box gives rectangle 7,8,30,16.
                Rectangle drawTextRect = new Rectangle((Size.Width - (int)s.Width)/2, (Size.Height/2) - ((int)s.Height/2),
                                             (int)s.Width,
                                             (int)s.Height + 3);

                if (m_state)
                    dc.DrawString(DeviceStateLogic.OnText, m_labelFont, textBrush, drawTextRect);
                else
                    dc.DrawString(DeviceStateLogic.OffText, m_labelFont, textBrush, drawTextRect);

                #endregion
            }
        }

        /// <summary>
        /// Unless OverrideAlert is set, draws AlertIcon near the top right for Unattached and
        /// AlertIconRed 2 pixels lower for Detached. Attached draws no icon.
        /// </summary>
        private void DrawAlerts(Graphics dc)
        {
            if (OverrideAlert == false)
            {
                switch (_controlAttachMode)
                {
                    case ControlAttachMode.Unattached:
                        dc.DrawImage(AlertIcon, this.Width - AlertIcon.Width - 2, 0);
                        break;
                    case ControlAttachMode.Detached:
                        dc.DrawImage(AlertIconRed, this.Width - AlertIcon.Width - 2, 2);
                        break;
                }
            }
        }
        #endregion

        #region IAttachmentMode Methods

        /// <summary>
        /// Runs after the base. No logic or no nodes gives Unattached with the setup alert, and any
        /// missing node gives Detached with an address alert. Otherwise the control is Attached
        /// with an empty alert string, and DrawAlerts paints according to the result.
        /// </summary>
        public override void AssessControlAttachMode()
        {
            base.AssessControlAttachMode();
            if (_devStateLogic == null || _devStateLogic.Nodes.Count == 0)
            {
                _controlAttachMode = ControlAttachMode.Unattached;
                AlertString = s_unattachedString;
            }
            else if (_devStateLogic.IsAnyNodeMissing())
            {
                _controlAttachMode = ControlAttachMode.Detached;
                AlertString = "Invalid Device Address";
            }
            else
            {
                _controlAttachMode = ControlAttachMode.Attached;
                AlertString = "";                
            }
        }


        #endregion

        #region Context Menu Handling 

        /// <summary>
        /// Adds one item per linked node, with a 16x16 LED icon and the text "node - events".
        /// GotoDevice depends on that " - " separator to recover the node name from the item text.
        /// </summary>
        public override void SetupContextMenu()
        {
            foreach (string node in _devStateLogic.Nodes)
            {
                #region Draw Button
                Bitmap button = new Bitmap(m_DefaultWidth, m_DefaultHeight);
                Graphics dc = Graphics.FromImage(button);

                Rectangle ledRect = new Rectangle(0, 0, m_DefaultWidth, m_DefaultHeight);
                Rectangle cirRect = new Rectangle(2, 2, m_DefaultWidth - 4, m_DefaultHeight - 4);

                string eventString = null;
                int counter = 0;

                // Get list of ALL states
                List<DeviceStateLogic.DeviceState> states = _devStateLogic.GetDeviceState(node);

                // Counts true states and joins event names with " or ". Example: events A and B
                // give "A or B". If no state has an event, eventString stays null and the item
                // text ends in " - ".
                for (int i = 0; i < states.Count; i++)
                {
                    if (states[i].State == true)
                    {
                        counter++;
                    }

                    if (states[i].Event != null)
                    {
                        eventString += states[i].Event;
                        if (i != (states.Count - 1))
                        {
                            eventString += " or ";
                        }
                    }
                }

                // A single true state among the node's states is enough to light the icon.
                if (counter > 0)
                {
                    dc.FillEllipse(new System.Drawing.SolidBrush(m_onColor), cirRect);
                }
                else
                {
                    dc.FillEllipse(new System.Drawing.SolidBrush(m_offColor), cirRect);
                }

                if (m_ImageInfo.Image != null) // firm up foreground image
                {
                    dc.DrawImage(m_ImageInfo.Image, ledRect);
                }
                #endregion

                #region Add to Context Menu
                _contexMenuStrip.Items.Add(node + " - " + eventString, button, new EventHandler(GotoDevice));
                #endregion
            }

            base.SetupContextMenu();
        }

        /// <summary>
        /// Shows a wait cursor, takes the item text before " -" as the node name and opens that
        /// device's form in the display panel. When the node's form factory returns null, it builds
        /// a control-type form from a default editor over the first virtual device. The earlier
        /// cursor is restored at the end.
        /// </summary>
        public void GotoDevice(object sender, EventArgs e)
        {
            Cursor curr = (Cursor.Current);
            Cursor.Current = Cursors.WaitCursor;

            ToolStripDropDownItem s = (ToolStripDropDownItem)sender;

            // index of string for " - ", we only need first part of string for the device name
            int end = s.Text.IndexOf(" -");
            string deviceString = s.Text.Substring(0, end);

            Node dev = _devStateLogic.GetNode(deviceString);

            if (dev != null)
            {
                FormId formid = new FormId(dev.Address, 0, 0);

                // Display mode comes from the application-wide setting and is passed to the node's
                // form factory.
                FormTypes formDisplayMode = (FormTypes)TeltaNexApplication.DeviceFormDisplayMode;
                FormProxy form = dev.FormFactory(formid, formDisplayMode);

                if (form == null)
                {
                    // Make a form from the form editor
                    DefaultObjectEditor formEditor = new DefaultObjectEditor(dev.VirtualDevices[0]);
                    FormsAvailable forms = new FormsAvailable(1);
                    FormTypes formType = new FormTypes();
                    formType = FormTypes.Control;
                    form = new FormProxy(formEditor, formid, forms, formType);
                }

                TeltaNexApplication.IDisplayPanel.DisplayPanel(form);
            }

            Cursor.Current = curr;
        }
        #endregion   //context menu handling

        #region Persistence

        /// <summary>
        /// Writes a ComplexProperties element tagged "TeltaNexSystemLed" that wraps the logic XML.
        /// ReadComplexProperties matches on that tag and element name.
        /// </summary>
        public override void WriteComplexProperties(XmlTextWriter w)
        {
            w.WriteStartElement("ComplexProperties");
            w.WriteAttributeString("Tag", "TeltaNexSystemLed");

            w.WriteStartElement("TeltaNexSystemLedData");
            // The logic serializes itself as an XElement written inside the data element.
            this._devStateLogic.ToXml().WriteTo(w);
            w.WriteEndElement();

            w.WriteEndElement();

            // The base writes its own complex properties after this control's block has closed.
            base.WriteComplexProperties(w);
        }

        /// <summary>
        /// For this control's tag, reads until the closing ComplexProperties element, loads logic
        /// XML from the data element and re-registers the logic. Other tags go to the base reader.
        /// </summary>
        public override void ReadComplexProperties(XmlTextReader r, string tag)
        {
            if (tag == "TeltaNexSystemLed")
            {
                while (r.Read())                // read until we reach the end of the complex elements
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        switch (r.Name)
                        {
                            case "TeltaNexSystemLedData":
                                // ReadFrom consumes the whole element and leaves the reader on the
                                // node after it. The end check below runs in the same pass, so it
                                // sees that node, which is the closing ComplexProperties when
                                // nothing else follows.
                                XElement x = XNode.ReadFrom(r) as XElement;
                                this._devStateLogic.FromXml(x);
                                this._devStateLogic.AddToControlLinkManager(this);                                
                                break;
                        }
                    }

                    if (r.NodeType == XmlNodeType.EndElement && r.Name == "ComplexProperties")
                    {
                        break;
                    }
                }

                // Attachment is re-assessed once after loading. At run time the state handler is
                // subscribed here, so device changes re-evaluate m_state and repaint.
                AssessControlAttachMode();
                if (!DesignMode)
                {
                    _devStateLogic.DeviceStateChanged += DeviceStateChanged;
                }
            }
            else
            {
                base.ReadComplexProperties(r, tag);
            }
        }

        /// <summary>
        /// Stores colors, caption settings and font as strings through the Safe helpers. The face
        /// image is stored by handle, and an image without one is first registered as a file
        /// resource.
        /// </summary>
        public override void WriteProperties(Hashtable h)
        {
            base.WriteProperties(h);

            h.Add("OnColor", TELTANEX.VALRIBEX.Utils.Safe.FromColor(this.m_onColor));
            h.Add("OffColor", TELTANEX.VALRIBEX.Utils.Safe.FromColor(this.m_offColor));
            h.Add("ShowLabel", this.m_showLabel.ToString());
            h.Add("Label", this.m_label);
            h.Add("LabelColor", TELTANEX.VALRIBEX.Utils.Safe.FromColor(this.m_labelColor));
            h.Add("LabelPosition", this.m_labelPosition.ToString());
            h.Add("LabelFont", TELTANEX.VALRIBEX.Utils.Safe.FromFont(this.m_labelFont));

            if (m_ImageInfo.Handle != -1)
                h.Add("ImageHandle", m_ImageInfo.Handle.ToString());
            else
            {
                if (m_ImageInfo.Image != null)
                {
                    m_ImageInfo = ImageLibrarian.Instance.LookupResource(m_ImageInfo.Image, ResType.FILE);
                    h.Add("ImageHandle", m_ImageInfo.Handle.ToString() );
                }
            }
        }

        /// <summary>
        /// Each Safe call gets the current field as its fallback, so values set by the constructor
        /// remain when the hashtable lacks a key. The image handle goes through GetForwardingHandle
        /// before lookup.
        /// </summary>
        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);

            int handle;
            if (h["ImageHandle"] != null)
            {
                // -1 is passed as the fallback, the same no-handle value used elsewhere in this
                // control.
                handle = TELTANEX.VALRIBEX.Utils.Safe.ToInt(h["ImageHandle"], -1);
                handle = ImageLibrarian.Instance.GetForwardingHandle(handle);
                m_ImageInfo = ImageLibrarian.Instance.LookupResource(handle);
            }

            this.m_onColor = TELTANEX.VALRIBEX.Utils.Safe.ToColor(h["OnColor"], this.m_onColor);
            this.m_offColor = TELTANEX.VALRIBEX.Utils.Safe.ToColor(h["OffColor"], this.m_offColor);
            this.m_showLabel = TELTANEX.VALRIBEX.Utils.Safe.ToBool(h["ShowLabel"], this.m_showLabel);
            this.m_label = TELTANEX.VALRIBEX.Utils.Safe.ToString(h["Label"], this.m_label);
            this.m_labelColor = TELTANEX.VALRIBEX.Utils.Safe.ToColor(h["LabelColor"], this.m_labelColor);
            this.m_labelPosition = (LabelPosition)TELTANEX.VALRIBEX.Utils.Safe.ToEnum(typeof(LabelPosition), h["LabelPosition"], this.m_labelPosition);
            this.m_labelFont = TELTANEX.VALRIBEX.Utils.Safe.ToFont(h["LabelFont"], this.m_labelFont);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Re-checks attachment and repaints so the alert icon and AlertString follow the new mode.
        /// </summary>
        public virtual void ObjectChanged(object Sender, TELTANEX.VALRIBEX.Storage.Object obj, ulong type)
        {
            AssessControlAttachMode();
            InvalidateEx();
        }

        /// <summary>
        /// Called by the logic object after ReadComplexProperties has subscribed it at run time.
        /// The null check covers calls made after Dispose cleared the field.
        /// </summary>
        private void DeviceStateChanged()
        {
            if (_devStateLogic != null)
            {
                m_state = _devStateLogic.Evaluate();
                InvalidateEx();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // In design mode each size change is reported to the component change service,
            // including changes DrawLabel or DrawButton make while painting.
            if (DesignMode)
            {
                IComponentChangeService changeservice;
                changeservice = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
                changeservice.OnComponentChanged(this, null, null, null);
            }
        }

        #endregion

        //No dragging and dropping on this control.
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            // Overrides whatever effect the base set, so nothing can be dropped on the control.
            e.Effect = DragDropEffects.None;
        }
        #region IHProReaddressable Members

        /// <summary>
        /// Collects the distinct non-zero addresses of the linked nodes in node order. A node whose
        /// string yields address 0 is left out.
        /// </summary>
        public List<ushort> GetReaddressableDeviceAddrs()
        {
            List<ushort> addrs = new List<ushort>();
            foreach (string node in DeviceStateLogic.Nodes)
            {
                ushort nodeAddr = DeviceStateLogic.GetAddressFromNodeString(node);
                if (nodeAddr != 0 && !addrs.Contains(nodeAddr))
                {
                    addrs.Add(nodeAddr);
                }
            }

            return addrs;
        }

        public bool IsLooseReaddressable()
        {
            // Delegates to the logic's check on whether its device states are standard.
            return this.DeviceStateLogic.AreDeviceStatesStandard();
        }

        /// <summary>
        /// Returns the class ID of the first node with the given address, or 0 when no node
        /// matches.
        /// </summary>
        public ushort GetClassIDFromAddress(ushort addr)
        {
            foreach (string node in DeviceStateLogic.Nodes)
            {
                ushort nodeAddr = DeviceStateLogic.GetAddressFromNodeString(node);
                if (nodeAddr == addr)
                {
                    return DeviceStateLogic.GetClassIDFromNodeString(node);
                }
            }

            return 0;
        }

        /// <summary>
        /// Rewrites each node whose address is a key of the map to the string of the device now at
        /// the mapped address. A node whose new address has no device is left unchanged. Example:
        /// map 5 to 9 turns a node at 5 into device 9's string, if that device exists.
        /// </summary>
        public void Readdress(Dictionary<ushort, ushort> addressMap)
        {
            for (int i = 0; i < DeviceStateLogic.Nodes.Count; ++i )
            {
                string node = DeviceStateLogic.Nodes[i];
                ushort nodeAddr = DeviceStateLogic.GetAddressFromNodeString(node);
                if ( addressMap.ContainsKey(nodeAddr) )
                {
                    ushort newAddr = addressMap[nodeAddr];
                    Node dev = NodeCollectionManager.Instance.GetNodeByAddress(newAddr);
                    if (dev != null)
                    {
                        string newNodeString = DeviceStateLogic.GetNodeString(dev);
                        DeviceStateLogic.Nodes[i] = newNodeString;
                    }
                }
            }
        }

        #endregion

        #region IHProAddressBumpable Members

        /// <summary>
        /// Builds a new node list with each node shifted by bumpAmount, and drops any node with no
        /// device at the shifted address. One log entry is written for the first dropped node.
        /// Example: nodes at 10 and 11 bumped by 2 become devices 12 and 13.
        /// </summary>
        public void BumpAddress(int bumpAmount, BumpType type)
        {
            List<string> newNodeList = new List<string>();
            bool didLogBumpError = false;
            for (int i = 0; i < this._devStateLogic.Nodes.Count; i++)
            {
                Node newDevice = GetNewBumpedNode(this._devStateLogic.Nodes[i], bumpAmount);
                
                if (newDevice != null)
                {
                    string newNodeString = DeviceStateLogic.GetNodeString(newDevice);
                    newNodeList.Add(newNodeString);
                }
                else if (didLogBumpError == false)
                {
                    didLogBumpError = true;
                    TeltaNexLog.Log(0, logType.Application, logCategory.Fatal, logPriority.Normal, DateTime.Now,
                        "Custom Control Panel", "Duplicate was unable to assign the incremented/decremented parameter, " +
                        "because it does not exist or is invalid.  Check your Parameter Indexing increment/decrement " +
                        "values.  ");
                }
            }

            // Replaces the whole list in one assignment after all nodes are processed, so the loop
            // never edits the list it walks.
            this._devStateLogic.Nodes = new List<string>(newNodeList);
        }

        /// <summary>
        /// Adds in int, so a negative bump cannot wrap around the ushort range. Any result below 1
        /// or at 65535 and above returns null before lookup. Example: address 3 bumped by -5 gives
        /// -2 and returns null.
        /// </summary>
        private Node GetNewBumpedNode(string nodeName, int bumpAmount)
        {
            ushort nodeAddr = DeviceStateLogic.GetAddressFromNodeString(nodeName);
            int newNodeAddr = nodeAddr + bumpAmount;

            bool validAddress = (newNodeAddr > 0 && newNodeAddr < 65535);
            if (!validAddress)
            {
                return null;
            }

            return NodeCollectionManager.Instance.GetNodeByAddress((ushort)newNodeAddr); 
        }

        #endregion
    }
}
