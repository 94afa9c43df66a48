// Stand-in for the Infragistics WinForms text editor: a plain WinForms text box.
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>
    /// A text box (Text, ReadOnly) that the designer code initialises like the original.
    /// </summary>
    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
