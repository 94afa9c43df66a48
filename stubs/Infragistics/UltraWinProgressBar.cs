// Stand-in for the Infragistics WinForms progress bar: a plain WinForms progress bar.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinProgressBar
{
    /// <summary>
    /// A progress bar with Minimum, Maximum and Value as a WinForms ProgressBar has them.
    /// </summary>
    public class UltraProgressBar : ProgressBar
    {
    }
}
