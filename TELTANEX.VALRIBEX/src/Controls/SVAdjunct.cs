/*
 * Holds a colour, two label strings and six doubles with no behaviour; the constructor starts with
 * a transparent colour, empty labels and pos at 0.5.
 */
using System.Drawing;

namespace TELTANEX.VALRIBEX.Controls
{
    public class SVAdjunct
    {
        public Color col;
        public string maxStr;
        public string minStr;
        public double pos;
        public double downUnitValue;
        public double excurseUnitValue;
        public double downPosition;
        public double excursePosition;

        public SVAdjunct()
        {
            col = Color.Transparent;
            maxStr = "";
            minStr = "";
            pos = 0.5;
        }
    }
}
