// Stand-in for the Infragistics WinForms label: a plain WinForms label.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraLabel : Label
    {
    }
}
