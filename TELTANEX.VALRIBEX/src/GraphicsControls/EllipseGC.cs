/*
 * Draws an ellipse graphic control: an outline in ForeColor at the given thickness, with no fill,
 * a solid fill or a linear-gradient fill. Every property setter stores its value and calls
 * InvalidateEx to repaint. WriteProperties and ReadProperties round-trip the gradient colours,
 * gradient mode and paint style as strings in a Hashtable; on read, each value uses the current
 * one as its fallback. Draw renders off-screen into a premultiplied-ARGB bitmap with
 * DrawBackground followed by DrawFast, then copies the bitmap out; DrawFast alone paints straight
 * onto whatever Graphics it is given.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using TELTANEX.VALRIBEX.Utils;
using System.Drawing.Design;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace TELTANEX.VALRIBEX.GraphicsControls
{
    [TeltaNexGraphic,
    ToolboxName("Ellipse"),
    ToolboxOrder(5),
    Designer(typeof(LineBaseDesigner)),
    ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Ellipse.bmp")]
    public class EllipseGC : LineBase, IDrawControl, IDrawFastControl
    {
        private Color colorStart;
        private Color colorEnd;
        private PaintStyle fillPaintStyle = PaintStyle.EmptyBrush;

        private LinearGradientMode gradientMode;

        public EllipseGC()
        {
            this.Name = "Ellipse";
            // An ellipse created on a panel gets a 64x64 size, a WhiteSmoke outline and a vertical
            // DimGray-to-Gainsboro gradient; otherwise it starts with a horizontal white-to-black
            // gradient and keeps the base size and colour.
            if (TELTANEX.VALRIBEX.Controls.TeltaNexControl.CreatingControlOnCCPanel)
            {
                this.Size = new Size(64, 64);
                this.ForeColor = Color.WhiteSmoke;

                colorStart = Color.DimGray;
                colorEnd = Color.Gainsboro;
                gradientMode = LinearGradientMode.Vertical;
            }
            else
            {
                colorStart = Color.White;
                colorEnd = Color.Black;
                gradientMode = LinearGradientMode.Horizontal;
            }
            // Names the help page associated with this control.
            HelpLink = "Ellipse.htm";
        }
        /// <summary>
        /// WriteProperties stores this value as the "Version" entry.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override double Version
        {
            get
            {
                return 1.1;
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string HappyClassName
        {
            get
            {
                return "Ellipse";
            }
        }

        /// <summary>
        /// DrawFast uses this colour for both the solid fill and the start of the gradient.
        /// </summary>
        [DisplayName("Gradient Color Start"),
        Category("\t\t\t\t\tAppearance"),
        PropertyOrder(200),
        Description("The starting color of a gradient fill or the color of a solid fill")]
        public Color GradientColorStart
        {
            get
            {
                return colorStart;
            }
            set
            {
                colorStart = value;
                InvalidateEx();
            }
        }

        [Description("The ending color of a gradient fill, not used for solid fill"),
        Category("\t\t\t\t\tAppearance"),
        PropertyOrder(210),
        DisplayName("Gradient Color End")]
        public Color GradientColorEnd
        {
            get
            {
                return colorEnd;
            }
            set
            {
                colorEnd = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// The DefaultValue of Horizontal only matches the constructor's non-panel path, so the
        /// grid shows Vertical as a changed value on an ellipse created on a panel.
        /// </summary>
        [DisplayName("Gradient Mode"),
        DefaultValue(typeof(LinearGradientMode), "Horizontal"),
        Category("\t\t\t\t\tAppearance"),
        PropertyOrder(220),
        Description("The direction a color gradient fill will flow.")]
        public LinearGradientMode GradientMode
        {
            get
            {
                return gradientMode;
            }
            set
            {
                gradientMode = value;
                InvalidateEx();
            }
        }

        /// <summary>
        /// The field starts at EmptyBrush, matching DefaultValue, so the designer treats
        /// EmptyBrush as the unmodified value.
        /// </summary>
        [Description("The type of background fill."),
        DisplayName("Paint Style"),
        DefaultValue(typeof(PaintStyle), "EmptyBrush"),
        Category("\t\t\t\t\tAppearance"),
        PropertyOrder(230)]
        public PaintStyle PaintStyle
        {
            get { return fillPaintStyle; }
            set
            {
                fillPaintStyle = value;
                InvalidateEx();
            }
        }

        //********
        //* METHODS
        //********
        public override void WriteProperties(Hashtable h)
        {
            // The base entries are written first; Hashtable.Add throws ArgumentException on a
            // duplicate key, so the base must not also write any of the keys added here.
            base.WriteProperties(h);

            h.Add("Version", this.Version.ToString());

            h.Add("GradientColorStart", Safe.FromColor(this.GradientColorStart));
            h.Add("GradientColorEnd", Safe.FromColor(this.GradientColorEnd));
            h.Add("GradientMode", GradientMode.ToString());

            h.Add("PaintStyle", this.PaintStyle.ToString());
        }
        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);

            // Each call passes the current value as the fallback argument; because every setter
            // calls InvalidateEx, reading the properties triggers four invalidations.
            this.GradientColorStart = Safe.ToColor(h["GradientColorStart"], this.GradientColorStart);
            this.GradientColorEnd = Safe.ToColor(h["GradientColorEnd"], this.GradientColorEnd);
            this.GradientMode = (LinearGradientMode)Safe.ToEnum(typeof(LinearGradientMode), h["GradientMode"], this.GradientMode);

            this.PaintStyle = (PaintStyle)Safe.ToEnum(typeof(PaintStyle), h["PaintStyle"], this.PaintStyle);
        }
        public override void Draw(Graphics gr)
        {
            this.UndoExTransparentStyle();

            // The buffer is exactly the control's size; the Bitmap constructor throws
            // ArgumentException when Width or Height is zero.
            Bitmap buffer = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics bufferGr = Graphics.FromImage(buffer);

            this.DrawBackground(buffer, bufferGr);
            // DrawFast paints over the background already in the buffer, so the fill and outline
            // end up on top of it.
            this.DrawFast(bufferGr);

            // Copied at the client rectangle's origin with no scaling, one buffer pixel per screen
            // pixel.
            gr.DrawImageUnscaled(buffer, this.ClientRectangle);

            bufferGr.Dispose();
            buffer.Dispose();
        }
        public void DrawFast(Graphics dc)
        {
            Pen p = new Pen(this.ForeColor, (float)this.Thickness);
            dc.SmoothingMode = this.AntiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None;

            // This offset and the shrunk size keep the centred pen stroke inside the control. For
            // example, with Thickness 4 on a 64x40 control: off = 2 and off2 = 4, which gives the
            // rectangle (2, 2, 60, 36). A Thickness of 0 still shrinks each side by 1.
            int off = (int)(this.Thickness / 2.0);
            int off2 = this.Thickness == 0 ? 1 : this.Thickness;
            // When the control is no larger than the pen thickness, the size clamps to 1 so the
            // rectangle never has zero or negative width or height.
            int rw = this.Width  - off2 <= 0 ? 1 : this.Width - off2;
            int rh = this.Height - off2 <= 0 ? 1 : this.Height - off2;

            Rectangle r = new Rectangle(off, off, rw, rh);

            // Any PaintStyle other than SolidBrush or GradientBrush, EmptyBrush included, skips
            // the fill and leaves only the outline.
            if (fillPaintStyle == PaintStyle.SolidBrush)
            {
                SolidBrush sb = new SolidBrush(this.GradientColorStart);
                dc.FillEllipse(sb, r);
                sb.Dispose();
            }
            else if (fillPaintStyle == PaintStyle.GradientBrush)
            {
                // The gradient runs across the ellipse's bounding rectangle, whose width and
                // height are at least 1 thanks to the clamping above; LinearGradientBrush rejects
                // a rectangle with zero width or height.
                LinearGradientBrush lgb = new LinearGradientBrush(r,
                    this.GradientColorStart, this.GradientColorEnd, this.GradientMode);
                dc.FillEllipse(lgb, r);
                lgb.Dispose();
            }
            // The outline is drawn after the fill so the stroke sits on top of the fill's edge.
            dc.DrawEllipse(p, r);
        }

        //*******************
        //* IDrawControl Impl
        //*******************
        int IDrawControl.Left
        {
            // These explicit IDrawControl members forward straight to the control's own Left, Top,
            // Width and Height, so setting them moves or resizes the control.
            get
            {
                return this.Left;
            }
            set
            {
                this.Left = value;
            }
        }
        int IDrawControl.Top
        {
            get
            {
                return this.Top;
            }
            set
            {
                this.Top = value;
            }
        }
        int IDrawControl.Width
        {
            get
            {
                return this.Width;
            }
            set
            {
                this.Width = value;
            }
        }
        int IDrawControl.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }
    }
}
