/*
 * Designer control that draws a note icon and, while the mouse button is held on it, shows a
 * PopupNote with its text lines. A press shows the popup in the fixed Direction. With Auto, it
 * picks one of eight directions from the pointer's angle around the centre and moves the popup as
 * the pointer crosses sectors. Releasing the button hides the popup and resets the remembered
 * direction. The popup settings persist through the property hashtable, and the full list of lines
 * through an XML ComplexProperties block. Morphing from TeltaNexAnnotation copies its lines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;
using System.Xml;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
    [Designer(typeof(TeltaNexNoteDesigner))]
    [ToolboxName("Text - Note")]
    [ToolboxOrder(101)]
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Note.bmp")]
    /// <summary>
    /// Summary description for TeltaNexNote.
    /// </summary>
    [Description("Note Control")]
    [TeltaNexControl]
    public class TeltaNexNote: TeltaNexControl, IDrawFastControl
    {
        /// <summary>
        /// TextLines always keeps at least one line. ReadComplexProperties can still leave this
        /// array empty when a TextLines element has no Line children.
        /// </summary>
        private string[] m_Text = new string[]{"Note"};
        private int m_PopupWidth = 100;
        private int m_PopupHeight = 100;
        private PopupDirection m_Direction = PopupDirection.Right;
        private Image m_NoteImage;
        private Color m_PopupBackColor = Color.FromArgb(255, 255, 192);
        /// <summary>
        /// One popup is created in the constructor and reused for every press; it is only shown and
        /// hidden.
        /// </summary>
        PopupNote pun;
        private Point downPt = new Point();
        /// <summary>
        /// Auto here means no direction is shown yet. The sector search never returns Auto, so the
        /// first move after a press always shows the popup.
        /// </summary>
        private PopupDirection lastDir = PopupDirection.Auto;
        /// <summary>
        /// True only between press and release, so pointer moves without a held button do nothing.
        /// </summary>
        private bool MouseIsDown = false;

        public TeltaNexNote()
        {
            // SupportsTransparentBackColor has to be set before BackColor becomes Transparent
            // below; without it, that assignment throws.
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

            this._controlType = eControlCompatibility.None;
            this._SupportedMorphTypes = new Type[]{ typeof(TeltaNexAnnotation)};

            Assembly a=Assembly.GetExecutingAssembly();
            // The control takes the note image's pixel size. A missing resource gives a null
            // stream, and the Bitmap constructor then throws.
            m_NoteImage=new Bitmap(a.GetManifestResourceStream("TELTANEX.VALRIBEX.Controls.Images.Note.png"));
            this.Width = m_NoteImage.Width;
            this.Height = m_NoteImage.Height;
            this.TabStop = false;
            this.BackColor = Color.Transparent;
            this.ForeColor = Color.Black;
            ToolTipText = "Click here to see Note.";
            // The popup is created after the colours are set and takes m_PopupBackColor; the
            // PopupBackColor setter keeps it in step from then on.
            pun = new PopupNote(this);
            pun.BackColor = m_PopupBackColor;

            HelpLink = "Note.htm";
        }

        #region Friendly Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override double Version
        {
            get { return 1.1; }
        }

        /// <summary>
        /// TeltaNexStudio_UID
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string HappyClassName
        {
            get { return "Note"; }
        }
        #endregion

        #region FriendlyProperties

        [TypeConverter(typeof(StringArrayConverter))]
        [Category("Note")]
        [DisplayName("Note Text")]
        [Description("The text displayed when the note is clicked.")]
        [Browsable(true)]
        [Editor(typeof(MultiUserTextEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [PropertyOrder(200)]
        public string[] TextLines
        {
            get
            {
                return m_Text;
            }
            set
            {
                if (value != null && value.Length > 0)
                {
                    ArrayList al = new ArrayList();
                    foreach (string s in value)
                    {
                        al.Add(s);
                    }

                    // Trailing empty or null lines are trimmed from the end, but value[0] is never
                    // checked. For example, ["a","b","",""] becomes ["a","b"], and ["",""] becomes
                    // [""].
                    int i = 1;
                    while (i < value.Length && string.IsNullOrEmpty(value[value.Length - i]))
                    {
                        al.RemoveAt(al.Count - 1);
                        ++i;
                    }
                    m_Text = (string[])al.ToArray(typeof(string));
                }
                else
                {
                    // Null or empty input becomes one empty line, so Text still has a first line
                    // to return.
                    m_Text = new string[] { string.Empty };
                }
                InvalidateEx();
            }
        }

        [DefaultValue(typeof(Color), "ControlText")]
        [Category("Note")]
        [DisplayName("Text Color")]
        [Description("The color of the text in the note.")]
        [PropertyOrder(205)]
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

        [DefaultValue(typeof(Color), "Transparent")]
        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Background Color")]
        [Description("The background color for the note.")]
        [PropertyOrder(120)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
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

        [DefaultValue(typeof(Color), "255, 255, 192")]
        [Category("Note")]
        [DisplayName("Popup Background Color")]
        [Description("The background color of the note.")]
        [PropertyOrder(207)]
        public Color PopupBackColor
        {
            get
            {
                return m_PopupBackColor;
            }
            set
            {
                // Transparent is ignored and the previous colour is kept; this also applies when
                // ReadProperties loads one.
                if (value != Color.Transparent)
                {
                    m_PopupBackColor = value;
                    if (pun != null)
                    {
                        pun.BackColor = m_PopupBackColor;
                    }
                }
            }
        }

        [Description("The width of the note popup in pixels.")]
        [DefaultValue(100)]
        [DisplayName("Popup Width")]
        [Category("Note")]
        [PropertyOrder(210)]
        public int PopupWidth
        {
            get
            {
                return m_PopupWidth;
            }
            set
            {
                // Values under 20 are dropped without notice. ReadProperties and MorphMe set the
                // field directly and do not go through this check.
                if (value >= 20)
                {
                    m_PopupWidth = value;
                }
            }
        }

        [Description("The height of the note popup in pixels.")]
        [Category("Note")]
        [DisplayName("Popup Height")]
        [DefaultValue(100)]
        [PropertyOrder(220)]
        public int PopupHeight
        {
            get
            {
                return m_PopupHeight;
            }
            set
            {
                if (value >= 20)
                {
                    m_PopupHeight = value;
                }
            }
        }

        [Description("The direction in which the popup will appear when the note is clicked.  'Auto' will choose the position depending on where the user clicks.")]
        [DefaultValue(typeof(PopupDirection), "Right")]
        [DisplayName("Display Direction")]
        [Category("Note")]
        [PropertyOrder(230)]
        public PopupDirection Direction
        {
            get
            {
                return m_Direction;
            }
            set
            {
                m_Direction = value;
            }
        }

        #endregion

        [Browsable(false)]
        public override string Text
        {
            get
            {
                // Returns only the first line, while setting Text replaces all lines with that one
                // string.
                if (m_Text != null && m_Text.Length > 0)
                    return m_Text[0];
                return null;
            }
            set
            {
                m_Text = new string[] { value };
            }
        }

        public override void Draw(Graphics gr)
        {
            UndoExTransparentStyle();
            // Drawing goes into an off-screen premultiplied ARGB bitmap of the control's size,
            // background first, and is then copied to the target in a single call.
            Bitmap bmp = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics dc2 = Graphics.FromImage(bmp);
            DrawBackground(bmp, dc2);
            DrawFast(dc2);
            gr.DrawImageUnscaled(bmp, 0, 0, Width, Height);
            dc2.Dispose();
            bmp.Dispose();
        }

        public void DrawFast(Graphics dc)
        {
            // In design mode only the image is drawn. At run time DrawFastBackground paints behind
            // it first, so DrawFast is complete on its own.
            if (!DesignMode)
            {
                DrawFastBackground(dc);
            }
            // The image is drawn at its own size from the top-left corner and is not stretched to
            // the control's size.
            Rectangle rMe = new Rectangle(0, 0, m_NoteImage.Width, m_NoteImage.Height);
            DrawImageUsingDrawState(dc, m_NoteImage, rMe, .25F);
        }

        #region Mouse Down/Up/Move

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            downPt.X = e.X;
            downPt.Y = e.Y;
            MouseIsDown = true;
            // Auto hands off to OnMouseMove. There MouseIsDown is already true and lastDir is
            // Auto, so the popup appears at once in the direction of the press point.
            if (m_Direction == PopupDirection.Auto)
            {
                OnMouseMove(e);
            }
            else
            {
                pun.SetLocation(m_Text, m_Direction);
                pun.Show();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Hiding on release means the note shows only while held, and resetting lastDir lets
            // the next press show it again.
            pun.Hide();
            MouseIsDown = false;
            lastDir = PopupDirection.Auto;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (MouseIsDown)
            {
                if (m_Direction == PopupDirection.Auto)
                {
                    // For a 40 by 40 control the centre is (20, 20). A press at (35, 20) gives dx
                    // 15 and dy 0, so the angle is 90, which falls under 112.5 and selects Right.
                    Point center = new Point(Width / 2, Height / 2);
                    double angle = ToAngle(e.X - center.X, e.Y - center.Y);
                    // Eight 45-degree sectors centred on their directions: under 22.5 is Down,
                    // 22.5 to 67.5 LowerRight, 67.5 to 112.5 Right, and on round to LowerLeft
                    // under 337.5.
                    double[] angles = new double[] { 22.5, 67.5, 112.5, 157.5, 202.5, 247.5, 292.5, 337.5 };
                    PopupDirection[] dirs = new PopupDirection[8];
                    dirs[0] = PopupDirection.Down;
                    dirs[1] = PopupDirection.LowerRight;
                    dirs[2] = PopupDirection.Right;
                    dirs[3] = PopupDirection.UpperRight;
                    dirs[4] = PopupDirection.Up;
                    dirs[5] = PopupDirection.UpperLeft;
                    dirs[6] = PopupDirection.Left;
                    dirs[7] = PopupDirection.LowerLeft;
                    // Down is the fallback for 337.5 and over.
                    PopupDirection newDir = PopupDirection.Down;
                    for (int i = 0; i < angles.Length; i++)
                    {
                        if (angle < angles[i])
                        {
                            newDir = dirs[i];
                            break;
                        }
                    }
                    // The popup is hidden and shown again only when the sector changes; moves
                    // within one sector do nothing.
                    if (newDir != lastDir)
                    {
                        pun.Hide();
                        // Processes pending window messages between hiding the popup and placing
                        // it again.
                        Application.DoEvents();
                        pun.SetLocation(m_Text, newDir);
                        pun.Show();
                        lastDir = newDir;
                    }
                }
            }
        }

        private double ToAngle(double x, double y)
        {
            // Atan2 takes x first, so 0 degrees points down the screen and angles grow toward
            // positive x: right is 90, up is 180 and left is 270. Negative results get 360 added,
            // which puts every angle from 0 up to 360.
            double angle = Math.Atan2(x, y) * (180 / Math.PI);
            if (angle < 0) angle = angle + 360;
            return angle;
        }
        #endregion

        public override System.Collections.ArrayList HiddenProperties
        {
            get
            {
                // These names are added to the list the base returns. They are matched as plain
                // strings, so renaming a property means changing its entry here.
                ArrayList h = base.HiddenProperties;
                h.Add("AccessibleDescription");
                h.Add("AccessibleName");
                h.Add("AccessibleRole");
                h.Add("RightToLeft");
                h.Add("AllowDrop");
                h.Add("ContextMenu");
                h.Add("Enabled");
                h.Add("ImeMode");
                h.Add("Locked");
                h.Add("CausesValidation");
                h.Add("Modifiers");
                h.Add("AutoScroll");
                h.Add("AutoScrollMargin");
                h.Add("AutoScrollMinSize");
                h.Add("ControlSize");
                h.Add("Cursor");
                h.Add("Visible");
                h.Add("DynamicProperties");
                h.Add("Tag");
                h.Add("DataBindings");
                h.Add("Anchor");
                h.Add("Dock");
                h.Add("DockPadding");
                h.Add("BackgroundImage");
                h.Add("BackgroundImageInfo");
                h.Add("Font");
                h.Add("OnValue");
                h.Add("OffValue");
                h.Add("TabStop");
                h.Add("TabIndex");
                h.Add("TabStopUser");
                h.Add("TabIndexUser");
                h.Add("Size");
                h.Add("OverrideAlert");
                return h;
            }
        }

        public override void WriteProperties(Hashtable h)
        {
            // Hashtable.Add throws ArgumentException if the base has already added one of these
            // keys. Numbers and the enum are stored as their ToString text.
            base.WriteProperties(h);
            h.Add("PopupWidth", m_PopupWidth.ToString());
            h.Add("PopupHeight", m_PopupHeight.ToString());
            h.Add("Direction", m_Direction.ToString());
            h.Add("PopupBackColor", Safe.FromColor(m_PopupBackColor));
            h.Add("Version", this.Version.ToString());
        }

        /// <summary>
        /// Writes lines as &lt;TextLines
        /// Length="n"&gt;&lt;Line&gt;..&lt;/Line&gt;&lt;/TextLines&gt; inside a ComplexProperties
        /// element tagged TeltaNexNote, then writes the base's block.
        /// </summary>
        public override void WriteComplexProperties(XmlTextWriter w)
        {
            w.WriteStartElement("ComplexProperties");
            w.WriteAttributeString("Tag", "TeltaNexNote");

            w.WriteStartElement("TextLines");
            // The reader uses Length to decide how many Line elements to keep.
            w.WriteAttributeString("Length", m_Text.Length.ToString());
            foreach (string s in m_Text)
                w.WriteElementString("Line", s);
            w.WriteEndElement();

            w.WriteEndElement();

            base.WriteComplexProperties(w);
        }

        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);

            string newText = Safe.ToString(h["Text"]);
            // A missing or empty Text leaves the current lines as they are instead of replacing
            // them with an empty line.
            if (!string.IsNullOrEmpty(newText))
            {
                Text = newText;
            }
            m_PopupWidth = Safe.ToInt(h["PopupWidth"], m_PopupWidth);
            m_PopupHeight = Safe.ToInt(h["PopupHeight"], m_PopupHeight);
            m_Direction = (PopupDirection)Safe.ToEnum(typeof(PopupDirection), h["Direction"], m_Direction);
            // This goes through the PopupBackColor setter, so a loaded Transparent is ignored and
            // the popup's colour is updated too.
            this.PopupBackColor = Safe.ToColor(h["PopupBackColor"], this.PopupBackColor);
        }

        public override void ReadComplexProperties(XmlTextReader r, string tag)
        {
            // A block with no tag is also read as note text, as long as the element is not empty.
            // Any other tag goes to the base.
            if (tag == "TeltaNexNote" || (tag == "" && !r.IsEmptyElement))
            {
                int count = 0, j = -1;
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        switch (r.Name)
                        {
                            case "TextLines":
                                // A missing or non-numeric Length makes int.Parse throw. The array
                                // restarts empty and grows by one slot for each Line.
                                count = int.Parse(r.GetAttribute("Length"));
                                m_Text = new String[0];
                                break;
                            case "Line":
                                j++;
                                // With Length="2" and three Line elements, j reaches 2 on the
                                // third one and fails j < count. The array stays at two slots, and
                                // the check below skips that line's text.
                                if (j < count && j >= m_Text.Length)
                                {
                                    Array.Resize(ref m_Text, j + 1);
                                }
                                break;
                        }
                    }
                    else if (r.NodeType == XmlNodeType.Text)
                    {
                        // A Line with no text node leaves its slot null.
                        if (j >= 0 && j < m_Text.Length)
                        {
                            m_Text[j]=r.Value;
                        }
                    }
                    else if (r.NodeType == XmlNodeType.EndElement && r.Name == "TextLines")
                    {
                        break;
                    }
                }
                // Moves the reader past the closing TextLines tag where the loop stopped.
                r.Read();
            }
            else
            {
                base.ReadComplexProperties(r, tag);
            }
        }

        /// <summary>
        /// Performs customized morphs on a TeltaNexNote from different classes.
        /// </summary>
        /// <param name="srcCtrl">The control to morph from.</param>
        public override void MorphMe(TeltaNexControl srcCtrl)
        {
            base.MorphMe(srcCtrl);
            if (srcCtrl is TeltaNexAnnotation)
            {
                // The popup size is reset to 100 by 100, bypassing the 20-pixel check. The lines
                // pass through TextLines, so trailing empty lines are trimmed, the control is
                // redrawn, and the note gets its own copy of the array.
                TeltaNexAnnotation ha = (TeltaNexAnnotation)srcCtrl;
                this.m_PopupWidth = 100;
                this.m_PopupHeight = 100;
                this.TextLines = ha.TextLines;
            }
        }
    }
}
