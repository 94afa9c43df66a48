using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;

namespace PrineRio
{
    /// <summary>
    /// What the XTi 2 windows share: their colour, the look of their controls, their images and
    /// the unit limiter thresholds are shown in.
    /// </summary>
    public static class XTi2Utils
    {
        /// <summary>
        /// The units a limiter threshold can be shown in.
        /// </summary>
        public enum ThresholdTypes
        {
            dBFS,
            Volts,
        }

        public static readonly Color XTiBlue = Color.FromArgb(0, 120, 215);

        /// <summary>
        /// The look of a lit and an unlit unit button.
        /// </summary>
        public static readonly Image onImage = Lamp(XTiBlue);
        public static readonly Image offImage = Lamp(Color.FromArgb(60, 60, 60));

        private static ThresholdTypes thresholdType = ThresholdTypes.dBFS;

        /// <summary>
        /// The unit limiter thresholds are shown in, the same in every window.
        /// </summary>
        public static ThresholdTypes ThresholdType
        {
            get { return thresholdType; }
            set { thresholdType = value; }
        }

        /// <summary>
        /// The controls below keep their values instead of raising alert boxes (for example when
        /// a value is edited out of range).
        /// </summary>
        public static void InitializeXTi2Controls(Control.ControlCollection controls)
        {
            foreach (Control c in controls)
            {
                TeltaNexControl control = c as TeltaNexControl;
                if (control != null)
                {
                    control.OverrideAlert = true;
                }
                InitializeXTi2Controls(c.Controls);
            }
        }

        /// <summary>
        /// An image shipped with the windows, by its file name.
        /// </summary>
        public static Image ImageByName(string name)
        {
            Assembly assembly = typeof(XTi2Utils).Assembly;
            using (System.IO.Stream stream = assembly.GetManifestResourceStream("PrineRio.images." + name))
            {
                return stream == null ? null : new Bitmap(Image.FromStream(stream));
            }
        }

        private static Image Lamp(Color color)
        {
            Bitmap bmp = new Bitmap(40, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(color);
                g.DrawRectangle(Pens.Black, 0, 0, 39, 19);
            }
            return bmp;
        }
    }
}
