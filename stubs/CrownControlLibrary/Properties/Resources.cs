// Stand-in for CrownControlLibrary's images: the preset colour backgrounds (a display-like strip
// and a small square per colour), drawn in their colour.
using System.Drawing;

namespace CrownControlLibrary.Properties
{
    public static class Resources
    {
        private static readonly Color Blue = Color.FromArgb(40, 90, 200);
        private static readonly Color DarkGrey = Color.FromArgb(90, 90, 90);
        private static readonly Color Red = Color.FromArgb(200, 40, 40);
        private static readonly Color Green = Color.FromArgb(40, 160, 60);
        private static readonly Color Violet = Color.FromArgb(140, 60, 190);
        private static readonly Color Gold = Color.FromArgb(210, 170, 40);
        private static readonly Color Aqua = Color.FromArgb(40, 180, 190);
        private static readonly Color Orange = Color.FromArgb(230, 120, 30);

        /// <summary>
        /// Every get draws a new bitmap in a plain colour, where the library's generated Resources
        /// class would read a stored image from its assembly's resources.
        /// </summary>
        public static Image ModernLCD_Blue_120x20 { get { return Lcd(Blue); } }
        public static Image ModernLCD_DarkGrey_120x20 { get { return Lcd(DarkGrey); } }
        public static Image ModernLCD_Red_120x20 { get { return Lcd(Red); } }
        public static Image ModernLCD_Green_120x20 { get { return Lcd(Green); } }
        public static Image ModernLCD_Violet_120x20 { get { return Lcd(Violet); } }
        public static Image ModernLCD_Gold_120x20 { get { return Lcd(Gold); } }
        public static Image ModernLCD_Aqua_120x20 { get { return Lcd(Aqua); } }
        public static Image ModernLCD_Orange_120x20 { get { return Lcd(Orange); } }

        public static Image Square_Blue { get { return Square(Blue); } }
        public static Image Square_DarkGrey { get { return Square(DarkGrey); } }
        public static Image Square_Red { get { return Square(Red); } }
        public static Image Square_Green { get { return Square(Green); } }
        public static Image Square_Violet { get { return Square(Violet); } }
        public static Image Square_Gold { get { return Square(Gold); } }
        public static Image Square_Aqua { get { return Square(Aqua); } }
        public static Image Square_Orange { get { return Square(Orange); } }

        /// <summary>
        /// A 120 by 20 strip in the colour, darker towards the bottom like a display.
        /// </summary>
        private static Image Lcd(Color color)
        {
            Bitmap bmp = new Bitmap(120, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(color);
                using (Brush shade = new SolidBrush(Color.FromArgb(60, Color.Black)))
                {
                    g.FillRectangle(shade, 0, 12, 120, 8);
                }
            }
            return bmp;
        }

        private static Image Square(Color color)
        {
            Bitmap bmp = new Bitmap(12, 12);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(color);
                g.DrawRectangle(Pens.Black, 0, 0, 11, 11);
            }
            return bmp;
        }
    }
}
