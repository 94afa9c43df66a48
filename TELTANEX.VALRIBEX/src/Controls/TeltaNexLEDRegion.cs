/*
 * Draws an LED as a user-editable polygon filled with the current LED color at a chosen
 * transparency and outlined with a border pen. The polygon is created from Width and Height the
 * first time it is needed for drawing or saving. It is edited through the region-button members,
 * where GetVertexOperation records a pending edit and DoVertexOperation applies it and records
 * undo. The vertices are persisted as XML, while transparency and border settings go into a
 * property hashtable. Morphing from an image-list control turns each of its images into that
 * image's average color.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using System.Xml.Serialization; using System.Xml;
using TELTANEX.VALRIBEX.Utils;
using System.Runtime.InteropServices;

namespace TELTANEX.VALRIBEX.Controls
{
    [ToolboxName("Region - LED")]
    [Description("LED Region Control")]
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Control - LED.bmp")]
    [Designer(typeof(TeltaNexRegionButtonDesigner))]
    [ToolboxOrder(82)]
	[TeltaNexControl]
	public class TeltaNexLEDRegion : TeltaNexLEDColor, IHProRegionButton, IDrawFastControl
	{
        /// <summary>
        /// Polygon in client coordinates, null until it is assigned, read from XML, or built by
        /// RegionControl.CreateInitialVertices in DrawFast or WriteComplexProperties.
        /// </summary>
        Point[] _vertices;

        /// <summary>
        /// Pending edit captured by GetVertexOperation and used by DoVertexOperation, so the two
        /// calls must come in that order with no vertex change between them, because _vertOpIdx
        /// indexes the array as it was when captured.
        /// </summary>
        VertexOperation _vertOp;
        Point _vertOpPnt;
        int _vertOpIdx;

        /// <summary>
        /// Percent transparency, where 0 is opaque, and the setter accepts only 0 to 90.
        /// </summary>
        float _transparency = 0.0f;
        Color _borderColor = Color.Black;
        float _borderWidth = 1.0f;

        public TeltaNexLEDRegion() : base()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            _SupportedMorphTypes = new Type[]{ 
                typeof(TeltaNexImgList),
                typeof(TeltaNexLEDColor),
            };

            _controlType = eControlCompatibility.Numeric |
                            eControlCompatibility.Text |
                            eControlCompatibility.ReadOnly;

            BackColor = Color.Transparent;

            TabStop = false;
            BorderWidth = 1.0f;
            // A control created on the panel starts at 150x150, opaque, with a transparent border,
            // and sets the first two inherited default colors to dark gray and green; otherwise it
            // starts at 48x48, 40 percent transparent, with a black border.
            if (CreatingControlOnCCPanel)
            {
                this.Size = new Size(150, 150);
                this.Transparency = 0.0f;
                this.BorderColor = Color.Transparent;

                m_defList[0].Color = Color.FromArgb(70, 70, 70);
                m_defList[1].Color = Color.FromArgb(0, 192, 0);
            }
            else
            {
                this.Size = new Size(48, 48);
                this.Transparency = 40;
                this.BorderColor = Color.Black;
            }
            this.HelpLink = "LED_Region.htm";
        }

        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override double Version
        {
            get { return 1.0; }
        }

        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
         public override string HappyClassName
        {
             get { return "Color LED"; }
        }

        /// <summary>
        /// Passes straight through to the base; only the attributes differ.
        /// </summary>
        [TeltaNexCopyPasteProperty(false)]
        [DisplayName("Size")]
        [DefaultValue(typeof(Size), "15,15")]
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

        [DisplayName("Background Color")]
        [DefaultValue(typeof(Color), "Transparent")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrderAttribute(120)]
        [Description("The background color for the note.")]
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

        [Category("\t\t\t\t\tAppearance")]
        [DefaultValue(90.0f)]
        [PropertyOrderAttribute(160)]
        [DisplayName("Transparency")]
        [Description("Percent Transparent, between 0 (opaque) and 90 (very transparent).")]
        public float Transparency
        {
            get
            {
                return this._transparency;
            }
            set
            {
                // Out-of-range values are ignored without error, so 95 keeps the old value and
                // triggers no redraw; ReadProperties goes through this check too.
                if (value >= 0.0f && value <= 90.0f)
                {
                    this._transparency = value;
                    InvalidateEx();
                }
            }
        }

        [Description("The color for the border. Set to transparent to turn off.")]
        [DefaultValue(typeof(Color), "Black")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrderAttribute(170)]
        [DisplayName("Border Color")]
        public Color BorderColor
        {
            get
            {
                return this._borderColor;
            }
            set
            {
                _borderColor = value;
                InvalidateEx();
            }
        }

        [DefaultValue(1.0f)]
        [Description("The width for the border in pixels.")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrderAttribute(180)]
        [DisplayName("Border Width")]
        public float BorderWidth
        {
            get
            {
                return _borderWidth;
            }
            set
            {
                // Same silent range check as Transparency, from 0 to 20 pixels.
                if (value >= 0.0f && value <= 20.0f)
                {
                    _borderWidth = value;
                    InvalidateEx();
                }
            }
        }

        /// <summary>
        /// Layers are built in an off-screen premultiplied-ARGB bitmap: background, then the
        /// polygon, then the highlight, and one unscaled blit to the target at the end. The order
        /// matters because each layer is drawn over the pixels already in the bitmap, which is how
        /// the translucent fill blends with the background.
        /// </summary>
        public override void Draw(Graphics gr)
        {
            UndoExTransparentStyle();   // This unfortunately brute force turns off the ExTransparent style...ugh

            // If we are ontop of something with which we have transparency we need
            // to draw the background image to a bitmap to combine the pixels so that it looks right
            Bitmap b = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics gb = System.Drawing.Graphics.FromImage(b);

            // Now draw our alpha values for each component of our image to the bitmap
            DrawBackground(b, gb);      // draws properly alpha blended background image

            // Now do the work of drawing our control onto the alpha blended backgroumd
            DrawFast(gb);

            // Next draw the highlight if desired
            DrawHighlightImage(gb, b, ClientRectangle);

            // Finally draw the resulting image to the real graphics target
            gr.DrawImageUnscaled(b, ClientRectangle);

            // Dispose
            gb.Dispose();
            b.Dispose();
        }

        public void DrawFast(Graphics dc)
        {
            // In design mode the fast background is not drawn.
            if(!DesignMode) DrawFastBackground(dc);

            // CalculateDisplay is called before m_curColor is read below.
            CalculateDisplay();

            if (_vertices == null)
                RegionControl.CreateInitialVertices(ref _vertices, Width, Height);

            // Draw Transparent Polygon
            int alpha = (int)((float)0xFF - ((float)0xFF * _transparency / (float)100.0));
            // The cap keeps a color that already has its own alpha from being made more opaque by
            // a low transparency setting.
            if (alpha > m_curColor.A) alpha = m_curColor.A;
            Color trColor = Color.FromArgb(alpha, (int)m_curColor.R, (int)m_curColor.G, (int)m_curColor.B);

            // The caller's smoothing mode is saved here and restored after the antialiased fill
            // and outline.
            SmoothingMode smMode = dc.SmoothingMode;
            dc.SmoothingMode = SmoothingMode.AntiAlias;

            SolidBrush b = new SolidBrush(trColor);
            dc.FillPolygon(b, _vertices);
            b.Dispose();

            // The border is drawn after the fill so it sits on top; a transparent border color
            // draws nothing visible.
            Pen p = new Pen(_borderColor, _borderWidth);
            dc.DrawPolygon(p, _vertices);
            p.Dispose();

            dc.SmoothingMode = smMode;

            // The attach-state icon goes in the top-right corner, and both icons are offset by
            // AlertIcon's width.
            if (!OverrideAlert)
            {
                if (_controlAttachMode == ControlAttachMode.Attached)
                    dc.DrawImage(AlertIcon, Width - AlertIcon.Width, 0);
                else if (_controlAttachMode == ControlAttachMode.Detached)
                    dc.DrawImage(AlertIconRed, Width - AlertIcon.Width, 0);
            }
            if (m_ValueAssem == null && MixedState)
                dc.DrawImage(AlertIconMixed, 4, 4, AlertIconMixed.Width, AlertIconMixed.Height);
        }

        /// <summary>
        /// Values are stored as strings after the base class has written its own entries.
        /// </summary>
        public override void WriteProperties(Hashtable h)
        {
            base.WriteProperties(h);

            h.Add("Transparency", _transparency.ToString());
            h.Add("BorderColor", Safe.FromColor(_borderColor));
            h.Add("BorderWidth", _borderWidth.ToString());
        }

        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);

            // Each value goes through its setter with the current value as the second argument of
            // the Safe call, and the setters still apply their range checks.
            Transparency = Safe.ToFloat(h["Transparency"], _transparency);
            BorderColor = Safe.ToColor(h["BorderColor"], _borderColor);
            BorderWidth = Safe.ToFloat(h["BorderWidth"], _borderWidth);
        }

        /// <summary>
        /// Writes a ComplexProperties element tagged TeltaNexLEDRegion holding a Vertices element
        /// with a Length attribute and one Vert child per point, then lets the base class write its
        /// own block. For example, a triangle gives Length="3" and three Vert elements.
        /// </summary>
        public override void WriteComplexProperties(System.Xml.XmlTextWriter w)
        {
            w.WriteStartElement("ComplexProperties");
            w.WriteAttributeString("Tag", "TeltaNexLEDRegion");
            // Building the vertices here means a control that has never been drawn still saves a
            // polygon.
            if (_vertices == null)
                RegionControl.CreateInitialVertices(ref _vertices, Width, Height);

            w.WriteStartElement("Vertices");
            w.WriteAttributeString("Length", _vertices.Length.ToString());
            foreach (Point pnt in _vertices)
            {
                w.WriteStartElement("Vert");
                w.WriteAttributeString("X", pnt.X.ToString());
                w.WriteAttributeString("Y", pnt.Y.ToString());
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.WriteEndElement();

            base.WriteComplexProperties(w);
        }

        public override void ReadComplexProperties(System.Xml.XmlTextReader r, string tag)
        {
            // An empty tag is handled here as well. Length allocates the array and each following
            // Vert fills the next slot, which matches the order in which WriteComplexProperties
            // writes them.
            if (tag == "TeltaNexLEDRegion" || tag == "")
            {
                int len = 0;
                int ptid = 0;
                while (r.Read())
                {
                    if (r.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        if (r.Name == "Vertices")
                        {
                            len = Int32.Parse(r.GetAttribute("Length"));
                            _vertices = new Point[len];
                        }
                        else if (r.Name == "Vert")
                        {
                            int x = Int32.Parse(r.GetAttribute("X"));
                            int y = Int32.Parse(r.GetAttribute("Y"));
                            _vertices[ptid++] = new Point(x, y);
                        }
                    }
                    // Reading stops at the closing Vertices element, so later content is left for
                    // the caller.
                    if (r.NodeType == System.Xml.XmlNodeType.EndElement && r.Name == "Vertices") break;
                }
            }
            else
                base.ReadComplexProperties(r, tag);
        }

        #region IHProRegionButton Members

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         TeltaNexCopyPasteProperty(false),
        Browsable(false)]
        public Point[] Vertices
        {
            get
            {
                return _vertices;
            }
            set
            {
                _vertices = value;
                InvalidateEx();
            }
        }

        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TeltaNexControl DesignerControl { get { return this; } }

        public void MakeVertexChangeUndo(Point[] origVerts, Point[] newVerts)
        {
            // Undo is recorded only outside dev studio mode.
            if (!InDevStudioMode)
                RegionControl.MakeVertexChangeUndo(this, origVerts, newVerts);
        }

        public bool HitTest(int x, int y)
        {
            return RegionControl.IsPointWithinRegion(x, y, _vertices);
        }

        public VertexOperation GetVertexOperation(Point pnt)
        {
            // The result is kept in _vertOp along with the index and point filled in through the
            // ref arguments, for the next DoVertexOperation.
            _vertOp = RegionControl.GetVertexOperation(pnt, _vertices, ref _vertOpIdx, ref _vertOpPnt);
            return _vertOp;
        }

        /// <summary>
        /// ADD inserts _vertOpPnt right after the vertex at _vertOpIdx, so with four vertices and
        /// index 1 the order becomes v0, v1, p, v2, v3. DELETE drops that index, so index 2 of four
        /// gives v0, v1, v3. A new array is always built and the old one is left untouched, so undo
        /// receives two distinct arrays.
        /// </summary>
        public void DoVertexOperation()
        {
            if (_vertOp == VertexOperation.NONE) return;

            Point[] oldVerts = _vertices;
            Point[] newVerts = null;
            if (_vertOp == VertexOperation.ADD)
            {
                newVerts = new Point[_vertices.Length + 1];
                int curtNewVert = 0;
                for (int i = 0; i < _vertices.Length; i++)
                {
                    newVerts[curtNewVert++] = _vertices[i];
                    if (i == _vertOpIdx)
                        newVerts[curtNewVert++] = _vertOpPnt;
                }
            }
            else if (_vertOp == VertexOperation.DELETE)
            {
                newVerts = new Point[_vertices.Length - 1];
                int curtNewVert = 0;
                for (int i = 0; i < _vertices.Length; i++)
                {
                    if (i != _vertOpIdx)
                        newVerts[curtNewVert++] = _vertices[i];
                }
            }
            // The setter triggers the redraw before the undo entry is made.
            Vertices = newVerts;
            MakeVertexChangeUndo(oldVerts, newVerts);
        }
        #endregion

        public override void MorphMe(TeltaNexControl srcCtrl)
        {
            base.MorphMe(srcCtrl);

            // Each MinMaxImg becomes a MinMaxColor that keeps its min and max strings and takes
            // the image's average color.
            if (srcCtrl is TeltaNexImgList)    // MINMAX
            {
                TeltaNexImgList srcBmp = (TeltaNexImgList)srcCtrl;
                int index = 0;
                int len = srcBmp.MinMaxArray.GetLength(0);
                MinMaxColor[] newMinMaxArray = new MinMaxColor[len];
                foreach (MinMaxImg mmImg in srcBmp.MinMaxArray)
                {
                    Bitmap bmp = new Bitmap(mmImg.Image);
                    Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
                    System.Drawing.Imaging.BitmapData bmpData =
                        bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite,
                        bmp.PixelFormat);
                    IntPtr ptr = bmpData.Scan0;
                    // The pixels are read as 4 bytes each in blue, green, red order, and every
                    // fourth byte is skipped.
                    int bytes = bmp.Width * bmp.Height * 4;
                    byte[] rgbValues = new byte[bytes];
                    Marshal.Copy(ptr, rgbValues, 0, bytes);
                    bmp.UnlockBits(bmpData);
                    int aR = 0;
                    int aG = 0;
                    int aB = 0;
                    for (int i = 0; i < rgbValues.Length; i += 4)
                    {
                        aB += rgbValues[i];
                        aG += rgbValues[i + 1];
                        aR += rgbValues[i + 2];
                    }
                    // The totals are divided by the pixel count, so two pixels with red 200 and
                    // 100 give 150; the clamps below keep each channel within 0 to 255.
                    aR = aR / (rgbValues.Length / 4);
                    aG = aG / (rgbValues.Length / 4);
                    aB = aB / (rgbValues.Length / 4);
                    if (aR > 255) aR = 255;
                    if (aR < 0) aR = 0;
                    if (aG > 255) aG = 255;
                    if (aG < 0) aG = 0;
                    if (aB > 255) aB = 255;
                    if (aB < 0) aB = 0;

                    Color c = Color.FromArgb(aR, aG, aB);
                    // Averages darker than brightness 0.4 are passed through
                    // ColorHelper.ModifyColor with 0.25.
                    if (c.GetBrightness() < 0.4)
                        c = ColorHelper.ModifyColor(c, 0.25f);

                    MinMaxColor mColor = new MinMaxColor();
                    mColor.MinString = mmImg.MinString;
                    mColor.MaxString = mmImg.MaxString;
                    mColor.Color = c;
                    newMinMaxArray.SetValue(mColor, index);
                    index++;
                }
                // Size and background color are also copied from the source.
                this.MinMaxArray = newMinMaxArray;
                this.Size = srcBmp.Size;
                this.BackColor = srcBmp.BackColor;
                // The current color is set to the first entry only when the source had entries; an
                // empty source leaves it unchanged.
                if (len != 0) m_curColor = m_MinMax[0].Color;
            }
        }
    }
}
