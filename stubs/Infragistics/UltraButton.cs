// Stand-in for the Infragistics WinForms button: a plain WinForms button.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraButton : Button
    {
    }
}
