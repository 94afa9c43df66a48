using System.Drawing;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// The screen's resolution setting, for windows that scale their layout by it.
    /// </summary>
    public static class SystemDPI
    {
        private static float ScreenDpi
        {
            get
            {
                using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
                {
                    return g.DpiX;
                }
            }
        }

        /// <summary>
        /// True at normal size (96 dots per inch).
        /// </summary>
        public static bool Is96DPI
        {
            get { return ScreenDpi == 96f; }
        }

        /// <summary>
        /// True at large size (120 dots per inch).
        /// </summary>
        public static bool Is120DPI
        {
            get { return ScreenDpi == 120f; }
        }
    }
}
