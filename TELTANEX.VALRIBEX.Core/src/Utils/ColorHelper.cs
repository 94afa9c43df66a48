using System;
using System.Drawing;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Colour arithmetic for drawing highlights and shadows.
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// Lightens or darkens a colour, keeping its alpha. A positive amount moves each channel
        /// that fraction of the way to white (0.35 turns 100 into 153), a negative amount that
        /// fraction of the way to black (-0.35 turns 100 into 65). Amounts beyond ±1 count as ±1.
        /// </summary>
        public static Color ModifyColor(Color color, float amount)
        {
            if (amount > 1f)
            {
                amount = 1f;
            }
            else if (amount < -1f)
            {
                amount = -1f;
            }
            return Color.FromArgb(color.A, ModifyChannel(color.R, amount), ModifyChannel(color.G, amount), ModifyChannel(color.B, amount));
        }

        private static int ModifyChannel(int channel, float amount)
        {
            float result;
            if (amount >= 0f)
            {
                result = channel + (255 - channel) * amount;
            }
            else
            {
                result = channel * (1f + amount);
            }
            int value = (int)Math.Round(result);
            return Math.Max(0, Math.Min(255, value));
        }
    }
}
