using System;
using System.Globalization;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Saves and restores a control's dock padding as text: "Left,Top,Right,Bottom" in whole
    /// pixels, for example "2,4,2,4".
    /// </summary>
    public static class DockPaddingConverter
    {
        /// <summary>
        /// The four edges as "Left,Top,Right,Bottom"; an empty string for no padding object.
        /// </summary>
        public static string ConvertToString(ScrollableControl.DockPaddingEdges padding)
        {
            if (padding == null)
            {
                return "";
            }
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
                padding.Left, padding.Top, padding.Right, padding.Bottom);
        }

        /// <summary>
        /// Sets the edges of padding from text written by ConvertToString. A single number sets all
        /// four edges. Text that cannot be read leaves padding as it was.
        /// </summary>
        public static void ConvertFromString(string text, ScrollableControl.DockPaddingEdges padding)
        {
            if (padding == null || string.IsNullOrEmpty(text))
            {
                return;
            }
            string[] parts = text.Split(new char[] { ',', ';' });
            int[] values = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i]) || values[i] < 0)
                {
                    return;
                }
            }
            if (values.Length == 1)
            {
                padding.All = values[0];
            }
            else if (values.Length == 4)
            {
                padding.Left = values[0];
                padding.Top = values[1];
                padding.Right = values[2];
                padding.Bottom = values[3];
            }
        }
    }
}
