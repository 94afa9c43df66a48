// Stand-in for DravoNorLibrary's window helpers: titles, and spinners that show a delay as a time
// or as the distance sound travels in it.
using System.Windows.Forms;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace DravoNorLibrary
{
    public static class BraveRia
    {
        public static void SetupTitles(Node node, Form form, TeltaNexLabel lblTitle, string title)
        {
            CrownUtils.SetupTitles(node, form, lblTitle, title);
        }

        public static void SetupTitles(Node node, Form form, TeltaNexLabel lblTitle, string title, int channel)
        {
            CrownUtils.SetupTitles(node, form, lblTitle, title, channel);
        }

        /// <summary>
        /// Makes a spinner bound to a delay show it in a unit: "s" or "ms" as a time (in ms),
        /// "ft" or "m" as the distance sound travels in that time.
        /// </summary>
        public static void InitializeDelayControl(TeltaNexSpinner spinner, string unit)
        {
            switch (unit)
            {
                case "ft":
                    spinner.ValueUnit = eSvUnits.FEET;
                    spinner.Format = "0.0";
                    break;
                case "m":
                    spinner.ValueUnit = eSvUnits.METERS;
                    spinner.Format = "0.00";
                    break;
                default:
                    spinner.ValueUnit = eSvUnits.TIME;
                    spinner.Format = "0.00";
                    break;
            }
            spinner.DisplayUnits = true;
        }
    }
}
