/*
 * Paints a one- or two-pixel border onto a supplied Graphics, choosing the pen pattern from a
 * Border3DStyle. It builds four pens: the border color itself, plus three variants made by
 * ColorHelper.ModifyColor with factors 0.35, -0.35 and -0.45. Each 3D style places these pens on
 * the outer and inner top-left and bottom-right edges. Only the rectangle's Width and Height are
 * used, and drawing always starts at 0,0 of the Graphics.
 */
using System.Windows.Forms;
using System.Drawing;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// This class encapsulate the code needed to draw a border and add a highlight effect to a control
    /// </summary>
    public static class ColorBorder
    {
        public static void DrawColorBorder(Graphics dc, Color borderColor,Border3DStyle borderStyle, Rectangle control)
        {
            Pen p = new Pen(borderColor);
            Pen p2 = new Pen(ColorHelper.ModifyColor(borderColor, 0.35f));
            Pen p3 = new Pen(ColorHelper.ModifyColor(borderColor, -0.35f));
            Pen p4 = new Pen(ColorHelper.ModifyColor(borderColor, -0.45f));
            // A transparent border color, or a width or height of 1 or less, draws nothing.
            if (borderColor == Color.Transparent || control.Width <= 1 || control.Height <= 1)
                return;

            switch (borderStyle)
            {
                case Border3DStyle.Adjust:
                case Border3DStyle.Etched:
                    // Width and Height are reduced by one because DrawRectangle with a one-pixel
                    // pen covers Width+1 by Height+1 pixels. For a 75 by 23 area, the rectangle
                    // 0,0,74,22 touches pixels 0 to 74 across and 0 to 22 down.
                    dc.DrawRectangle(p, new Rectangle(0, 0, control.Width - 1, control.Height - 1));
                    break;
                case Border3DStyle.Bump:

                    // Bump draws the +0.35 rectangle one pixel short, puts the -0.35 pen on the
                    // outer right and bottom edges, and puts the -0.45 pen on the inner top and
                    // left edges.
                    dc.DrawRectangle(p2, new Rectangle(0, 0, control.Width - 2, control.Height - 2));
                    dc.DrawLine(p3, control.Width - 1, 0, control.Width - 1, control.Height - 1);
                    dc.DrawLine(p3, 0, control.Height - 1, control.Width - 1, control.Height - 1);
                    dc.DrawLine(p4, 1, 1, control.Width - 3, 1);
                    dc.DrawLine(p4, 1, 1, 1, control.Height - 3);
                    break;

                case Border3DStyle.Raised:
                case Border3DStyle.RaisedInner:
                case Border3DStyle.RaisedOuter:
                    // Raised puts +0.35 on the outer top and left, -0.45 just inside them, the
                    // base color on the outer bottom and right, and -0.35 just inside those.
                    dc.DrawLine(p2, 0, 0, control.Width - 2, 0);
                    dc.DrawLine(p2, 0, 0, 0, control.Height - 2);
                    dc.DrawLine(p4, 1, 1, control.Width - 3, 1);
                    dc.DrawLine(p4, 1, 1, 1, control.Height - 3);
                    dc.DrawLine(p, control.Width - 1, control.Height - 1, 0, control.Height - 1);
                    dc.DrawLine(p, control.Width - 1, control.Height - 1, control.Width - 1, 0);
                    dc.DrawLine(p3, control.Width - 2, control.Height - 2, 1, control.Height - 2);
                    dc.DrawLine(p3, control.Width - 2, control.Height - 2, control.Width - 2, 1);
                    break;

                case Border3DStyle.Sunken:
                case Border3DStyle.SunkenInner:
                case Border3DStyle.SunkenOuter:
                    // Sunken uses the base color for both outer edge pairs, -0.45 on the inner top
                    // and left, and +0.35 on the inner bottom and right.
                    dc.DrawLine(p, 0, 0, control.Width - 2, 0);
                    dc.DrawLine(p, 0, 0, 0, control.Height - 2);
                    dc.DrawLine(p4, 1, 1, control.Width - 3, 1);
                    dc.DrawLine(p4, 1, 1, 1, control.Height - 3);
                    dc.DrawLine(p, control.Width - 1, control.Height - 1, 0, control.Height - 1);
                    dc.DrawLine(p, control.Width - 1, control.Height - 1, control.Width - 1, 0);
                    dc.DrawLine(p2, control.Width - 2, control.Height - 2, 1, control.Height - 2);
                    dc.DrawLine(p2, control.Width - 2, control.Height - 2, control.Width - 2, 1);
                    break;
                // Flat and any other style draw nothing.
                default:
                    break;
            }

        }
    }
}
