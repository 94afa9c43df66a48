/*
 * Draws a label of one or more text lines over a solid or gradient background, with an optional
 * outline and 3D border, and persists its settings. Draw builds the whole image offscreen:
 * DrawBackground paints the parent behind any colour that is not fully opaque and then the fill,
 * DrawFast adds border and text, and the highlight goes on top before one copy to the target. Each
 * appearance setter stores its field and calls InvalidateEx, so the next paint reflects the
 * change. With DisplayQBandwidth on, the control subscribes to the static QBandwidthCovertEvent
 * and keeps the first text line set to "Q" or "BW" from the global ConvertQtoBandwidth flag. In
 * the designer it adds "Fit to Text" and "Edit Text" verbs, and its Write/Read methods save text
 * lines as XML and the other settings in a hashtable.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;

using TELTANEX.VALRIBEX;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Controls
{
    [ToolboxOrder(104)]
    [Designer(typeof(TeltaNexBaseDesigner))]
    [ToolboxName("Text - Text Label")]
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Control - Comment.png")]
    [TELTANEX.VALRIBEX.Controls.TeltaNexControlAttribute]
    public class TeltaNexAnnotation : TeltaNexControl, IDrawFastControl
    {
        #region instance variables
        /// <summary>
        /// GradientBrush selects the two-colour fill from LeftColor/RightColor in both background
        /// methods. Any other value fills solidly with BackColor.
        /// </summary>
        private fPaintStyle _paintStyle;
        private LinearGradientMode _linearGradientMode;
        private ContentAlignment _Alignment;
        /// <summary>
        /// Holds one entry per drawn line. DrawFast lays out a single entry differently from
        /// several, and element 0 is overwritten whenever the Q/Bandwidth display is active.
        /// </summary>
        string[] _Text = new string[] { "Text Label" };
        Color _leftColor = Color.Transparent;
        Color _rightColor = Color.Transparent;
        Border3DStyle _BorderStyle = Border3DStyle.Flat;
        Color _BorderColor = Color.Transparent;
        /// <summary>
        /// When true, the setter, ConvertingQBandwidth and every run-time DrawFast replace _Text[0]
        /// with "Q" or "BW".
        /// </summary>
        bool _displayQBandwidth = false;
        #endregion

        public TeltaNexAnnotation()
        {
            // ResizeRedraw makes a resize repaint the whole label, which matters because text
            // position is computed from the client height. SupportsTransparentBackColor is
            // required before the Transparent BackColor on the next line can be accepted.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;

            TabStop = false;
            // The static base-class flag is read here to pick defaults once, at construction. The
            // panel case gives a compact 100x12, middle-left, light-coloured label; otherwise the
            // label is 100x23, centred and black.
            if (TELTANEX.VALRIBEX.Controls.TeltaNexControl.CreatingControlOnCCPanel)
            {
                _Alignment = ContentAlignment.MiddleLeft;
                this.Size = new Size(100, 12);
                this.ForeColor = Color.WhiteSmoke;
                this.Font = new Font("Estrangelo Edessa", (float)9);
            }
            else
            {
                _Alignment = ContentAlignment.MiddleCenter;
                this.Size = new Size(100, 23);
                this.ForeColor = Color.Black;
            }
            // A label can be morphed from a TeltaNexNote; MorphMe copies its text lines.
            _SupportedMorphTypes = new Type[] { typeof(TeltaNexNote) };
            HelpLink = "Text_Label.htm";
        }

        protected override void Dispose( bool disposing )
        {
            // Delegate subtraction matches on target and method, so this new delegate removes the
            // handler added by DisplayQBandwidth. Without it the static event would keep a
            // reference to the disposed control.
            if(TELTANEX.VALRIBEX.Utils.QBandwidthConversion.QBandwidthCovertEvent != null)
                TELTANEX.VALRIBEX.Utils.QBandwidthConversion.QBandwidthCovertEvent = TELTANEX.VALRIBEX.Utils.QBandwidthConversion.QBandwidthCovertEvent-new TELTANEX.VALRIBEX.Utils.QBandwidthConvertHandler(ConvertingQBandwidth);
            base.Dispose( disposing );
        }

        #region TeltanexControl mandatory overrides
        /// <summary>
        /// This value is also stored under "Version" by WriteProperties.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override double Version { get { return 1.0;} }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string HappyClassName { get { return "Text Label"; } }
        #endregion

        #region Text DisplayProperties
        /// <summary>
        /// The setter keeps the given array reference itself rather than a copy. The caller and
        /// this control therefore share the same array, including the "Q"/"BW" writes into element
        /// 0.
        /// </summary>
        [DisplayName("Text Lines")]
        [Category("\tText Attributes")]
        [PropertyOrder(100)]
        [TypeConverter(typeof(StringArrayConverter))]
        [Description("The text on the label.")]
        [Browsable(true)]
        [EditorAttribute(typeof(MultiUserTextEditor), typeof(UITypeEditor))]
        public string[] TextLines
        {
            get{return _Text;}
            set
            { _Text = value;
                InvalidateEx();}
        }

        /// <summary>
        /// Overridden so a font change repaints. DrawFast and Autosize both measure row height from
        /// this font.
        /// </summary>
        [Editor(typeof(FontEditor), typeof(UITypeEditor))]
        [Category("\tText Attributes")]
        [PropertyOrder(102)]
        [DefaultValue(typeof(Font), "Microsoft Sans Serif")]
        [DisplayName("Text Font")]
        [Description("The text font.")]
        [TypeConverter(typeof(TeltaNexFontContverter))]
        public override Font Font
        {
            get {return base.Font;}
            set
            {
                base.Font = value;
                InvalidateEx();
            }
        }

        [Category("\tText Attributes")]
        [PropertyOrder(105)]
        [DefaultValue(typeof(Color), "Black")]
        [DisplayName("Text Color")]
        [Description("The color of the text.")]
        public override Color ForeColor
        {
            get {return base.ForeColor;}
            set
            {
                base.ForeColor = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// Decides both the horizontal StringAlignment and the vertical start used in DrawFast. It
        /// also decides which edge or centre Autosize keeps fixed through TranslateTextPosition.
        /// </summary>
        [Category("\tText Attributes")]
        [PropertyOrder(107)]
        [DefaultValue(typeof(ContentAlignment), "TopLeft")]
        [DisplayName("Text Alignment")]
        [Description("The position of the text within the label.")]
        public ContentAlignment TextAlign
        {
            get{return _Alignment;}
            set
            { _Alignment = value;
                InvalidateEx();}
        }

        #endregion

        #region background display properties
        /// <summary>
        /// This colour is used only when PaintStyle is not GradientBrush. An alpha below 255 makes
        /// DrawBackground paint the parent first.
        /// </summary>
        [PropertyOrder(120)]
        [Category("\t\t\t\t\tAppearance")]
        [DefaultValue(typeof(Color), "Transparent")]
        [Description("The background color for the label.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DisplayName("Background Color")]
        public override Color BackColor
        {
            get {return base.BackColor;}
            set {base.BackColor = value;}
        }

        [DefaultValue(typeof(fPaintStyle), "SolidBrush")]
        [PropertyOrder(200)]
        [Description("The type of background fill.")]
        [DisplayName("Paint Style")]
        [Category("\t\t\t\t\tAppearance")]
        public fPaintStyle PaintStyle
        {
            get {return _paintStyle;}
            set
            {
                _paintStyle = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// Used only with GradientBrush. The gradient is skipped only when both end colours equal
        /// Color.Transparent, and either colour having alpha below 255 makes DrawBackground paint
        /// the parent underneath.
        /// </summary>
        [Description("The starting color of a gradient fill.")]
        [DefaultValue(typeof(Color), "Transparent")]
        [PropertyOrder(210)]
        [DisplayName("Gradient Color Start")]
        [Category("\t\t\t\t\tAppearance")]
        public Color LeftColor
        {
            get{return _leftColor; }
            set
            {
                _leftColor = value;
                InvalidateEx();
            }
        }

        [Description("The ending color of a gradient fill.")]
        [DisplayName("Gradient Color End")]
        [DefaultValue(typeof(Color), "Transparent")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(220)]
        public Color RightColor
        {
            get {return _rightColor;}
            set
            {
                _rightColor = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// Passed unchanged to LinearGradientBrush to set the gradient's direction across
        /// ClientRectangle.
        /// </summary>
        [DisplayName("Gradient Mode")]
        [Description("The direction a color gradient will flow.")]
        [DefaultValue(typeof(LinearGradientMode), "Horizontal")]
        [PropertyOrder(230)]
        [Category("\t\t\t\t\tAppearance")]
        public LinearGradientMode GradientMode
        {
            get {return _linearGradientMode;}
            set
            {
                _linearGradientMode = value;
                InvalidateEx();
            }
        }
        #endregion

        #region border display properties
        /// <summary>
        /// Transparent means no outline. Any other colour gets a 1-pixel outline in DrawFast, and
        /// the drawing area then shrinks by one pixel per side before the 3D border.
        /// </summary>
        [DisplayName("Border Color")]
        [Category("\t\t\t\t\tAppearance")]
        [Description("The border color.")]
        [DefaultValue(typeof(Color), "Transparent")]
        [PropertyOrder(240)]
        public Color BorderColor
        {
            get {return _BorderColor;}
            set
            {
                _BorderColor = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// Flat is the "no 3D border" value; every other style is drawn inside the outline by
        /// ControlPaint.DrawBorder3D.
        /// </summary>
        [PropertyOrder(250)]
        [Category("\t\t\t\t\tAppearance")]
        [Description("The border style.")]
        [DefaultValue(typeof(Border3DStyle), "Flat")]
        [DisplayName("Border Style")]
        public Border3DStyle Border3DStyle
        {
            get {return _BorderStyle;}
            set
            {
                _BorderStyle = value;
                InvalidateEx();
            }
        }
        #endregion

        #region size and positions properties
        /// <summary>
        /// The DefaultValue of 100,23 matches the size the constructor gives outside the panel
        /// case.
        /// </summary>
        [TeltaNexCopyPasteProperty(false)]
        [DefaultValue(typeof(Size), "100,23")]
        public override Size ControlSize
        {
            get {return base.ControlSize;}
            set {base.ControlSize=value;}
        }
        #endregion

        /// <summary>
        /// Hidden from the grid, but still saved and restored through
        /// WriteProperties/ReadProperties.
        /// </summary>
        [PropertyOrder(260)]
        [DisplayName("Display Q/Bandwidth")]
        [Description("This will force the label to display \"Q\" or \"Bandwidth\" depending on the Q/Bandwidth setting found in the Options menu.")]
        [Category("\t\t\t\t\tQ\\Bandwidth")]
        [DefaultValue(typeof(bool), "false")]
        [Browsable(false)]
        public bool DisplayQBandwidth
        {
            get { return _displayQBandwidth; }
            set
            {
                _displayQBandwidth = value;
                // Enabling writes the current label into element 0 at once. It then subscribes, so
                // later changes to the option rewrite that element.
                if (_displayQBandwidth)
                {
                    if (TELTANEX.VALRIBEX.Utils.QBandwidthConversion.ConvertQtoBandwidth)
                        _Text.SetValue("BW",0);
                    else
                        _Text.SetValue("Q",0);

                    TELTANEX.VALRIBEX.Utils.QBandwidthConversion.QBandwidthCovertEvent += new TELTANEX.VALRIBEX.Utils.QBandwidthConvertHandler(ConvertingQBandwidth);
                }
                else
                {
                    // Disabling unsubscribes, then restores "Text Label" only if the first line
                    // still looks like the placeholder. It must contain "Q" or "BW" and be at most
                    // 2 characters long. For example, "Q", "BW" and "Q1" are reset, but "Qty" is
                    // kept.
                    if (TELTANEX.VALRIBEX.Utils.QBandwidthConversion.QBandwidthCovertEvent != null)
                    {
                        TELTANEX.VALRIBEX.Utils.QBandwidthConversion.QBandwidthCovertEvent = TELTANEX.VALRIBEX.Utils.QBandwidthConversion.QBandwidthCovertEvent - new TELTANEX.VALRIBEX.Utils.QBandwidthConvertHandler(ConvertingQBandwidth);
                    }

                    if(_Text != null &&_Text.Length > 0 && _Text[0] != null)
                    {
                        if(_Text[0].Contains("Q") || _Text[0].Contains("BW"))
                        {
                            if(_Text[0].Length<=2)
                            {
                                _Text.SetValue("Text Label",0);
                            }
                        }
                    }
                }
                InvalidateEx();
            }
        }

        /// <summary>
        /// Handler for the static conversion event. It ignores sender, rereads the global
        /// ConvertQtoBandwidth flag to choose "BW" or "Q", and repaints.
        /// </summary>
        private void ConvertingQBandwidth(object sender)
        {
            //the event in TELTANEX.VALRIBEX.Utils.QBandwidthConversion occured
            if (TELTANEX.VALRIBEX.Utils.QBandwidthConversion.ConvertQtoBandwidth)
                _Text.SetValue("BW",0);
            else
                _Text.SetValue("Q",0);
            InvalidateEx();
        }

        #region Generic TeltaNexControl overrides
        /// <summary>
        /// Overridden only to hide the property from the grid; get and set pass straight through to
        /// the base.
        /// </summary>
        [Browsable(false)]
        public override bool OverrideAlert
        {
            get
            {
                return base.OverrideAlert;
            }
            set
            {
                base.OverrideAlert=value;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Redraws Highlight Rectangle.
        /// </summary>
        /// <param name="gr"></param>
        public override void Draw(System.Drawing.Graphics gr)
        {
            // UndoExTransparentStyle runs before any drawing. Everything is then composed in a
            // Width x Height premultiplied-ARGB bitmap, so the target receives one finished image
            // through a single DrawImageUnscaled.
            UndoExTransparentStyle();
            Bitmap b = new Bitmap(Width,Height, PixelFormat.Format32bppPArgb);
            Graphics gr2 = Graphics.FromImage(b);
            DrawBackground(gr2,b);
            DrawFast(gr2);
            DrawHighlightImage(gr2, b, ClientRectangle);
            gr.DrawImageUnscaled(b,ClientRectangle);
            gr2.Dispose();
            b.Dispose();
        }

        #region IDrawFastControl Members
        /// <summary>
        /// Fills the offscreen bitmap in layers: first the parent background wherever the fill is
        /// not fully opaque, then the fill, then the stretched BackgroundImage. Color.Transparent
        /// has alpha 0, so it always triggers the parent paint but skips the fill. For example, a
        /// 50% red BackColor paints the parent and then blends red over it.
        /// </summary>
        public void DrawBackground(Graphics dc, Bitmap bm)
        {
            Rectangle rect = this.ClientRectangle;
            switch (_paintStyle)
            {
                case fPaintStyle.GradientBrush:
                {
                    // The parent is painted if either end colour is translucent. The gradient
                    // itself is drawn unless both ends are exactly Transparent.
                    if ((_leftColor.A < 255) || (_rightColor.A < 255))
                        DrawParentBackground(bm, dc);
                    if ( !(_leftColor == Color.Transparent) || !(_rightColor == Color.Transparent))
                    {
                        LinearGradientBrush fillBrush = new LinearGradientBrush(ClientRectangle, _leftColor, _rightColor, _linearGradientMode);
                        dc.FillRectangle(fillBrush, ClientRectangle);
                        fillBrush.Dispose();
                    }
                    break;
                }
                default:
                {
                    if (this.BackColor.A < 255)
                        DrawParentBackground(bm, dc);
                    if (BackColor != Color.Transparent)
                    {
                        SolidBrush brush = new SolidBrush(BackColor);
                        dc.FillRectangle(brush, ClientRectangle);
                        brush.Dispose();
                    }
                    break;
                }
            }

            // The image is stretched to ClientRectangle and drawn over whatever fill was applied.
            if (BackgroundImage != null)
            {
                dc.DrawImage(BackgroundImage, ClientRectangle);
            }
        }

        /// <summary>
        /// Highly optimized drawing method. Does not draw the parent background.
        /// </summary>
        /// <param name="dc"></param>
        public void DrawFast(Graphics dc)
        {
            // At run time the fill is drawn here again, without the parent, so DrawFast alone
            // yields a complete label on dc. In design mode only the border and text are drawn.
            if (!this.DesignMode)
            {
                DrawBackgroundFast(dc);
            }

            // ok, we are ready for the overlays and border.
            Rectangle rect = ClientRectangle;

            if (_BorderColor != Color.Transparent)
            {
                // DrawRectangle with a 1-pixel pen covers width+1 by height+1 pixels, so one is
                // subtracted from each dimension to keep the outline inside the client area. For a
                // 100x23 label, the outline spans x 0..99 and y 0..22.
                Rectangle rect2 = new Rectangle(0, 0, rect.Width - 1, rect.Height - 1);
                Pen p2 = new Pen(AdjustColor(_BorderColor, TeltaNexControl.greyMatrix), 1.0f);
                dc.DrawRectangle(p2, rect2);
                p2.Dispose();
                Size shrink = new Size(-1, -1);
                // Inflating by -1 shrinks every side by one pixel. A 100x23 rectangle at 0,0
                // becomes 98x21 at 1,1, so the 3D border sits inside the outline.
                rect.Inflate(shrink);
            }

            if (_BorderStyle != Border3DStyle.Flat)
            {
                ControlPaint.DrawBorder3D(dc, rect, _BorderStyle);
            }

            #region Text
            StringFormat sf = new StringFormat();
            // The height of "Sample", rounded up, is the fixed row pitch for multi-line layout.
            // Autosize measures the same string, so its computed height matches what is drawn
            // here.
            SizeF size = dc.MeasureString("Sample", Font);
            int height = (int)Math.Ceiling(size.Height);
            int clientHeight = ClientRectangle.Height;

            // lineAlignment stays Center for the Middle cases. yPos matters only when there is
            // more than one line.
            int yPos = 0;
            StringAlignment lineAlignment = StringAlignment.Center;
            switch (_Alignment)
            {
                case ContentAlignment.TopLeft:
                {
                    yPos = 0;
                    sf.Alignment = StringAlignment.Near;
                    lineAlignment = StringAlignment.Near;
                    break;
                }
                case ContentAlignment.MiddleLeft:
                {
                    // The text block is centred with integer division. For example, with
                    // clientHeight 23, height 15 and 2 lines: 23/2 = 11, minus 15*2/2 = 15, gives
                    // yPos -4. The block then overflows top and bottom equally.
                    yPos = (clientHeight / 2 - (height * _Text.Length / 2));
                    sf.Alignment = StringAlignment.Near;
                    break;
                }
                case ContentAlignment.BottomLeft:
                {
                    // The block ends at the bottom edge. With clientHeight 23, height 15 and 2
                    // lines, yPos is -7, so the first row starts above the top and is clipped.
                    yPos = clientHeight - height * _Text.Length;
                    sf.Alignment = StringAlignment.Near;
                    lineAlignment = StringAlignment.Far;
                    break;
                }
                case ContentAlignment.TopCenter:
                {
                    yPos = 0;
                    sf.Alignment = StringAlignment.Center;
                    lineAlignment = StringAlignment.Near;
                    break;
                }
                case ContentAlignment.MiddleCenter:
                {
                    yPos = (clientHeight / 2 - (height * _Text.Length / 2));
                    sf.Alignment = StringAlignment.Center;
                    break;
                }
                case ContentAlignment.BottomCenter:
                {
                    yPos = clientHeight - height * _Text.Length;
                    sf.Alignment = StringAlignment.Center;
                    lineAlignment = StringAlignment.Far;
                    break;
                }
                case ContentAlignment.TopRight:
                {
                    yPos = 0;
                    sf.Alignment = StringAlignment.Far;
                    lineAlignment = StringAlignment.Near;
                    break;
                }
                case ContentAlignment.MiddleRight:
                {
                    yPos = (clientHeight/2 - (height*_Text.Length/2));
                    sf.Alignment = StringAlignment.Far;
                    break;
                }
                case ContentAlignment.BottomRight:
                {
                    yPos = clientHeight - height * _Text.Length;
                    sf.Alignment = StringAlignment.Far;
                    lineAlignment = StringAlignment.Far;
                    break;
                }
            }
            // The text colour goes through AdjustColor with greyMatrix, the same treatment as the
            // outline colour.
            SolidBrush fontBrush = new SolidBrush(AdjustColor(ForeColor, TeltaNexControl.greyMatrix));

            // At run time element 0 is refreshed from the global flag on every paint. In design
            // mode the stored text is shown as is.
            if (_displayQBandwidth && (!this.DesignMode))
            {
                if (TELTANEX.VALRIBEX.Utils.QBandwidthConversion.ConvertQtoBandwidth)
                    _Text.SetValue("BW",0);
                else
                    _Text.SetValue("Q",0);
            }

            // A single line is drawn into the full ClientRectangle with both alignments from the
            // switch. GDI+ then wraps it and places it vertically, and yPos is unused.
            if (_Text.Length == 1)
            {
                sf.LineAlignment = lineAlignment;
                dc.DrawString(_Text[0], Font, fontBrush, ClientRectangle, sf);
            }
            else
            {
                // Each line gets its own band starting at yPos, and yPos advances by the row
                // pitch. NoWrap keeps each entry to exactly one row. lineAlignment is not applied
                // on this path, so text sits at the top of its band.
                int width = ClientRectangle.Width;
                foreach (string s in _Text)
                {
                    sf.FormatFlags = StringFormatFlags.NoWrap;
                    Rectangle tempRect = new Rectangle(0, yPos, width, clientHeight);
                    dc.DrawString(s, Font, fontBrush, tempRect, sf);
                    yPos += height;
                }
            }
            #endregion
            fontBrush.Dispose();
            sf.Dispose();
        }

        /// <summary>
        /// Highly optimized drawing method. Does not draw the parent background.
        /// </summary>
        /// <param name="dc"></param>
        public void DrawBackgroundFast(Graphics dc)
        {
            // Applies the same fill rules as DrawBackground but never paints the parent.
            // Translucent colours therefore blend with whatever dc already holds.
            switch (_paintStyle)
            {
                case fPaintStyle.GradientBrush:
                {
                    if (!(_leftColor == Color.Transparent) || !(_rightColor == Color.Transparent))
                    {
                        LinearGradientBrush fillBrush = new LinearGradientBrush(ClientRectangle, _leftColor, _rightColor, _linearGradientMode);
                        dc.FillRectangle(fillBrush, ClientRectangle);
                        fillBrush.Dispose();
                    }
                    break;
                }
                default:
                {
                    if (BackColor != Color.Transparent)
                    {
                        SolidBrush brush = new SolidBrush(BackColor);
                        dc.FillRectangle(brush, ClientRectangle);
                        brush.Dispose();
                    }
                    break;
                }
            }

            if (BackgroundImage != null)
            {
                dc.DrawImage(BackgroundImage, ClientRectangle);
            }
        }
        #endregion IDrawFast->DrawBackground,DrawFast
        #endregion Overridden Drawing methods

        /// <summary>
        /// Verbs are added only when the control is sited in a designer host. Matching on the verb
        /// text keeps repeated parent changes from adding duplicates; finding either name skips
        /// adding both.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            IDesignerHost host = Container as IDesignerHost;
            if(host != null)
            {
                IDesigner designer = host.GetDesigner(this);
                if(designer != null)
                {
                    bool verbFound = false;
                    foreach (DesignerVerb verb in designer.Verbs)
                    {
                        if(verb.Text == "Fit to Text" || verb.Text == "Edit Text")
                        {
                            verbFound = true;
                            break;
                        }
                    }
                    if(!verbFound)
                    {
                        designer.Verbs.Add(new DesignerVerb("Fit to Text", new EventHandler(Autosize)));
                        designer.Verbs.Add(new DesignerVerb("Edit Text", new EventHandler(EditText)));
                    }
                }
            }
            base.OnParentChanged(e);
        }

        /// <summary>
        /// DesignerVerb event handler, opens the text editor for the label's lines
        /// </summary>
        private void EditText(object sender, EventArgs e)
        {
            try
            {
                // The current lines are handed to the editor, and _Text is replaced only if OK was
                // clicked. The repaint and grid refresh run either way, and any exception is
                // logged rather than rethrown.
                TextEntryWPF te = new TextEntryWPF();
                te.TextLines = _Text;
                te.ShowDialog();
                if (te.OkClicked)
                {
                    _Text = te.TextLines;
                }
                InvalidateEx();
                RefreshPropertyGrid("TextLines");
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(0, logType.Error, logCategory.Debug, logPriority.High, DateTime.Now, "EditText", ex.ToString());
            }
        }

        /// <summary>
        /// DesignerVerb event handler, Autosizes control to fit text string
        /// </summary>
        private void Autosize(object sender, EventArgs e)
        {
            // Null or empty text leaves the size unchanged. Height is row pitch times line count,
            // the same pitch DrawFast uses, and width is the widest measured line rounded up. For
            // example, lines measuring 31.2 and 58.6 at pitch 15 give a 59x30 control. The size
            // does not allow for the border.
            if (_Text != null && _Text.Length > 0)
            {
                Graphics gr = this.CreateGraphics();
                // find height
                SizeF size = gr.MeasureString("Sample", Font);
                int height = (int)Math.Ceiling(size.Height);
                int newHeight = height * _Text.Length;

                // find width
                int newWidth = 0;
                foreach (string s in _Text)
                {
                    int width = (int)Math.Ceiling(gr.MeasureString(s, Font).Width);
                    newWidth = (width > newWidth) ? width : newWidth;
                }

                // take into account constraints in TextAlignment
                Size oldSize = Size;
                this.Size = new Size(newWidth, newHeight);

                Point oldLocation = Location;
                Point newLocation = TranslateTextPosition(oldSize, this.Size);
                this.Location = newLocation;

                // The Size and Location changes are recorded as one undo action holding both old
                // and new values, so a single undo reverts both.
                IDesignerHost host = this.Container as IDesignerHost;
                IUndoControl undoC = host.GetService(typeof(IUndoControl)) as IUndoControl;
                undoC.CreatePropertiesChangedAction(this, new PropertyChangedItem[] {
                    new PropertyChangedItem("Size", oldSize, this.Size),
                    new PropertyChangedItem("Location",oldLocation, newLocation)});

                gr.Dispose();

                InvalidateEx();
            }
        }

        /// <summary>
        /// This repositions the Text field upon Autosizing if alignment has changed
        /// </summary>
        /// <param name="oldSize">Control's old size</param>
        /// <param name="newSize">Control's newsize</param>
        /// <returns></returns>
        private Point TranslateTextPosition(Size oldSize, Size newSize)
        {
            // Left and top edges stay put. Centred axes shift by the difference of the half sizes,
            // and right and bottom edges shift by the full difference. For example, MiddleCenter
            // at 10,10 going from 100x23 to 59x30 gives X = 10+(50-29) = 31 and Y = 10+(11-15) =
            // 6. TopLeft falls to the default and keeps Location.
            switch (_Alignment)
            {
                case ContentAlignment.MiddleCenter:
                    return new Point(
                        Location.X + ((oldSize.Width / 2) - (newSize.Width / 2)),
                        Location.Y + ((oldSize.Height / 2) - (newSize.Height / 2)));
                case ContentAlignment.TopCenter:
                    return new Point(
                        Location.X + ((oldSize.Width / 2) - (newSize.Width / 2)),
                        Location.Y);
                case ContentAlignment.BottomCenter:
                    return new Point(
                        Location.X + ((oldSize.Width / 2) - (newSize.Width / 2)),
                        Location.Y + (oldSize.Height - newSize.Height));
                case ContentAlignment.MiddleLeft:
                    return new Point(
                        Location.X,
                        Location.Y + ((oldSize.Height / 2) - (newSize.Height / 2)));
                case ContentAlignment.BottomLeft:
                    return new Point(
                        Location.X,
                        Location.Y + (oldSize.Height - newSize.Height));
                case ContentAlignment.TopRight:
                    return new Point(
                        Location.X + (oldSize.Width - newSize.Width),
                        Location.Y);
                case ContentAlignment.BottomRight:
                    return new Point(
                        Location.X + (oldSize.Width - newSize.Width),
                        Location.Y + (oldSize.Height - newSize.Height));
                case ContentAlignment.MiddleRight:
                    return new Point(
                        Location.X + (oldSize.Width - newSize.Width),
                        Location.Y + ((oldSize.Height / 2) - (newSize.Height / 2)));
                default:
                    return Location;
            }
        }

        /// <summary>
        /// Returns the base list with this control's own property names appended.
        /// </summary>
        public override System.Collections.ArrayList HiddenProperties
        {
            get
            {
                ArrayList props = base.HiddenProperties;
                props.Add("AccessibleDescription");
                props.Add("AccessibleName");
                props.Add("AccessibleRole");
                props.Add("RightToLeft");
                props.Add("AllowDrop");
                props.Add("ContextMenu");
                props.Add("Enabled");
                props.Add("ImeMode");
                props.Add("Locked");
                props.Add("CausesValidation");
                props.Add("Modifiers");
                props.Add("AutoScroll");
                props.Add("AutoScrollMargin");
                props.Add("AutoScrollMinSize");
                props.Add("Value");
                props.Add("Visible");
                props.Add("Cursor");
                props.Add("Tag");
                props.Add("DataBindings");
                props.Add("DynamicProperties");
                props.Add("Anchor");
                props.Add("Dock");
                props.Add("DockPadding");
                props.Add("TabStop");
                props.Add("TabIndex");
                props.Add("TabStopUser");
                props.Add("TabIndexUser");
                props.Add("OverrideAlert");
                props.Add("ToolTipText");
                props.Add("BackgroundImage");
                props.Add("ResetParamString");
                return props;
            }
        }

        /// <summary>
        /// Returns the base factory list with BackgroundImageInfo appended.
        /// </summary>
        public override ArrayList FactoryHiddenProperties
        {
            get
            {
                ArrayList fprops = base.FactoryHiddenProperties;
                fprops.Add("BackgroundImageInfo");
                return fprops;
            }
        }

        #region Writing / Reading
        /// <summary>
        /// Writes a ComplexProperties element tagged TeltaNexAnnotation, holding a TextLines
        /// element with a Length attribute and one Line child per entry. That element is closed
        /// before the base writes its own data. ReadComplexProperties relies on Length arriving
        /// before the Line elements.
        /// </summary>
        public override void WriteComplexProperties(XmlTextWriter w)
        {
            w.WriteStartElement("ComplexProperties");
            w.WriteAttributeString("Tag", "TeltaNexAnnotation");

            w.WriteStartElement("TextLines");
            w.WriteAttributeString("Length", _Text.Length.ToString());
            foreach (string s in _Text)
            {
                w.WriteElementString("Line", s);
            }
            w.WriteEndElement();   //end text

            w.WriteEndElement();   //end TeltaNexAnnotation
            base.WriteComplexProperties (w);
        }
        /// <summary>
        /// Handles the tag TeltaNexAnnotation or an empty tag and passes any other tag to the base.
        /// TextLines allocates the array from Length, each Line element advances the index, each
        /// text node fills the current slot, and an empty Line element becomes String.Empty. For
        /// example, Length 2 with lines "Gain" and an empty Line gives ["Gain", ""].
        /// </summary>
        public override void ReadComplexProperties(XmlTextReader r, string tag)
        {
            if( tag == "TeltaNexAnnotation" || tag == "")
            {
                int strLength = 0;
                int strCount = -1;
                while(r.Read())
                {
                    if( r.NodeType == XmlNodeType.Element)
                    {
                        switch( r.Name)
                        {
                            case "TextLines":
                            {
                                strLength = int.Parse(r.GetAttribute("Length"));
                                this._Text = new string[strLength];
                                break;
                            }
                            case "Line":
                            {
                                strCount++;
                                if( r.IsEmptyElement)
                                    this._Text[strCount]= String.Empty;
                                break;
                            }
                        }
                    }
                    else if (r.NodeType == XmlNodeType.Text)
                    {
                        this._Text[strCount] = r.Value;
                    }
                    else if (r.NodeType == XmlNodeType.EndElement && r.Name == "ComplexProperties")
                    {
                        break;
                    }
                }
                // Advances past the closing ComplexProperties element, so reading continues at the
                // node after it.
                r.Read();
            }
            else
            {
                base.ReadComplexProperties (r, tag);
            }
        }

        /// <summary>
        /// The base writes first. Hashtable.Add throws on a duplicate key, so these key names must
        /// not also be added by the base.
        /// </summary>
        public override void WriteProperties(System.Collections.Hashtable h)
        {
            base.WriteProperties(h);
            h.Add("Border",_BorderStyle.ToString());
            h.Add("BorderColor",Safe.FromColor(_BorderColor));
            h.Add("Alignment",_Alignment.ToString());
            h.Add("PaintStyle",_paintStyle.ToString());
            h.Add("LeftColor",Safe.FromColor(_leftColor));
            h.Add("RightColor",Safe.FromColor(_rightColor));
            h.Add("GradientMode",_linearGradientMode.ToString());
            h.Add("DisplayQBandwidth",_displayQBandwidth.ToString());
            h.Add("Version",Version.ToString());
        }

        /// <summary>
        /// Each lookup hands the Safe helper the stored entry and the current field value. Fields
        /// are assigned directly without a repaint, and Version is written but never read back.
        /// </summary>
        public override void ReadProperties(System.Collections.Hashtable h)
        {
            base.ReadProperties(h);
            _paintStyle = (fPaintStyle)(Safe.ToEnum(typeof(fPaintStyle), h["PaintStyle"], this._paintStyle));
            _leftColor = Safe.ToColor(h["LeftColor"], this._leftColor);
            _rightColor = Safe.ToColor(h["RightColor"], this._rightColor);
            _linearGradientMode = (LinearGradientMode)(Safe.ToEnum(typeof(LinearGradientMode), h["GradientMode"], this._linearGradientMode));
            // Goes through the property setter rather than the field, so a restored true
            // subscribes to the event and rewrites the first line.
            DisplayQBandwidth = Safe.ToBool(h["DisplayQBandwidth"], this._displayQBandwidth);
            _BorderStyle = (Border3DStyle)(Safe.ToEnum(typeof(Border3DStyle), h["Border"], this._BorderStyle));
            _BorderColor = Safe.ToColor(h["BorderColor"], this._BorderColor);
            _Alignment = (ContentAlignment)(Safe.ToEnum(typeof(ContentAlignment), h["Alignment"], this._Alignment));
        }
        #endregion

        /// <summary>
        /// After the base copy, a TeltaNexNote source gives a transparent background and its text
        /// lines. The TextLines setter shares the note's array and repaints.
        /// </summary>
        public override void MorphMe(TeltaNexControl srcCtrl)
        {
            base.MorphMe (srcCtrl);

            if( srcCtrl is TeltaNexNote)
            {
                TeltaNexNote note = (TeltaNexNote)srcCtrl;

                this.BackColor = Color.Transparent;
                this.TextLines = note.TextLines;
            }
        }
    }
}
