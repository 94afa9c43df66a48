using System.Windows.Forms.Design;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Designer of the system indicator LED. The LED sizes itself from its label, so the shared
    /// control designer is used without sizing handles; it can still be moved.
    /// </summary>
    public class TeltaNexIndicatorDesigner : TeltaNexBaseDesigner
    {
        public override SelectionRules SelectionRules
        {
            get
            {
                return base.SelectionRules & ~(SelectionRules.LeftSizeable | SelectionRules.RightSizeable | SelectionRules.TopSizeable | SelectionRules.BottomSizeable);
            }
        }
    }
}
