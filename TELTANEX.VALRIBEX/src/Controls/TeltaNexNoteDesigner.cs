using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using TELTANEX.VALRIBEX;
using Microsoft.Win32;
namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The special designer class used to create TeltaNexNote.
    /// </summary>
    public class TeltaNexNoteDesigner : TeltaNexBaseDesigner
    {
        public TeltaNexNoteDesigner() : base()
        {
        }
        /// <summary>
        /// Gets sizing rules for resizing of control
        /// </summary>
        public override SelectionRules SelectionRules
        {
            get
            {
                // All four resize flags are cleared, so the control shows no sizing handles and
                // keeps only the base rules such as moving.
                return base.SelectionRules & ~(SelectionRules.LeftSizeable | SelectionRules.RightSizeable | SelectionRules.TopSizeable | SelectionRules.BottomSizeable);
            }
        }
    }
}
