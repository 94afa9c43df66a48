// Stand-in for CrownControlLibrary's colours and preset colour swatches.
using System.Drawing;
using System.Windows.Forms;

namespace CrownControlLibrary
{
    public static class CrownColors
    {
        public static readonly Color CrownBlue = Color.FromArgb(0, 82, 155);

        /// <summary>
        /// The colours of a channel's curves and controls, by 1-based channel number (entry 0 is
        /// for the whole device), lightest last.
        /// </summary>
        public static readonly Color[][] ChannelColors = new Color[][]
        {
            new Color[] { CrownBlue, Color.LightSteelBlue },
            new Color[] { Color.Blue, Color.LightBlue },
            new Color[] { Color.Red, Color.LightPink },
        };
    }

    /// <summary>
    /// The colours a preset can be marked with, by the number its colour byte holds.
    /// </summary>
    public enum PresetColors : byte
    {
        Blue = 0,
        DarkGrey,
        Red,
        Green,
        Violet,
        Gold,
        Aqua,
        Orange,
    }

    /// <summary>
    /// The eight colour swatches of a preset window, in the order of PresetColors.
    /// </summary>
    public class PresetColorLabels
    {
        private Label[] _labels;

        public PresetColorLabels(Label blue, Label darkGrey, Label red, Label green, Label violet, Label gold, Label aqua, Label orange)
        {
            _labels = new Label[] { blue, darkGrey, red, green, violet, gold, aqua, orange };
        }

        /// <summary>
        /// The swatch of a colour.
        /// </summary>
        public Label this[PresetColors color]
        {
            get { return _labels[(int)color]; }
        }

        public int Count
        {
            get { return _labels.Length; }
        }
    }
}
