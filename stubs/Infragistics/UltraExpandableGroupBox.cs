// Stand-in for the Infragistics expandable group box: its content panel is a plain WinForms panel.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// The panel that holds an expandable group box's controls.
    /// </summary>
    public class UltraExpandableGroupBoxPanel : Panel
    {
    }
}
