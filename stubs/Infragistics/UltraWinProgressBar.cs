// Stand-in for the Infragistics WinForms progress bar: a plain WinForms progress bar.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinProgressBar
{
    /// <summary>
    /// A progress bar with Minimum, Maximum and Value as a WinForms ProgressBar has them; its
    /// appearance gives the bar's colours.
    /// </summary>
    public class UltraProgressBar : ProgressBar
    {
        private Appearance _appearance = new Appearance();
        private readonly List<PercentSetting> _percentSettings = new List<PercentSetting>();

        public Appearance Appearance
        {
            get { return _appearance; }
            set
            {
                _appearance = value;
                if (!value.BackColor.IsEmpty)
                {
                    BackColor = value.BackColor;
                }
                if (!value.ForeColor.IsEmpty)
                {
                    ForeColor = value.ForeColor;
                }
            }
        }

        public UIElementBorderStyle BorderStyle { get; set; }

        /// <summary>
        /// Looks the bar takes from a percentage on; kept, the plain bar draws one look.
        /// </summary>
        public List<PercentSetting> PercentSettings
        {
            get { return _percentSettings; }
        }
    }

    public class PercentSetting
    {
        public decimal Percent { get; set; }
    }
}
