// Stand-in for the Infragistics WPF text editor: a plain WPF TextBox with the editor's Value and
// DisplayText.
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// A text editor whose value is its text.
    /// </summary>
    public class XamTextEditor : TextBox
    {
        /// <summary>
        /// The edited value; setting it shows its text.
        /// </summary>
        public object Value
        {
            get { return Text; }
            set { Text = value == null ? "" : value.ToString(); }
        }

        /// <summary>
        /// The text as shown.
        /// </summary>
        public string DisplayText
        {
            get { return Text; }
        }
    }
}
