using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// The panel the application's dialogs put their controls on: it paints a soft vertical
    /// gradient from a lighter shade of BackColor at the top to BackColor at the bottom, so every
    /// dialog gets the same backdrop. Children are added and laid out as on any Panel.
    /// </summary>
    public class TeltaNexBackground : Panel
    {
        /// <summary>
        /// How much lighter the top of the gradient is than BackColor, from 0 (flat) to 1 (white).
        /// </summary>
        private const float TOP_LIGHTEN = 0.45f;

        public TeltaNexBackground()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Control;
        }

        /// <summary>
        /// The colour at the bottom of the gradient; the top is a lighter shade of it.
        /// </summary>
        [DefaultValue(typeof(Color), "Control")]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// Paints the gradient; a BackColor that is not opaque is painted plainly by the Panel.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackColor.A < 255)
            {
                base.OnPaintBackground(e);
                return;
            }
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
            {
                return;
            }

            Color top = Lighten(BackColor, TOP_LIGHTEN);
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, top, BackColor, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }

        /// <summary>
        /// Moves each channel the given fraction of the way towards white.
        /// </summary>
        private static Color Lighten(Color c, float amount)
        {
            int r = c.R + (int)((255 - c.R) * amount);
            int g = c.G + (int)((255 - c.G) * amount);
            int b = c.B + (int)((255 - c.B) * amount);
            return Color.FromArgb(c.A, r, g, b);
        }
    }
}
