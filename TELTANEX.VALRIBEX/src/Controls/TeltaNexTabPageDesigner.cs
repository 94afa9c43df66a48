using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Designer of a tab page: a container for controls that fills its tab panel, so it cannot be
    /// moved or sized by itself and can only sit in a TeltaNexTabControl2.
    /// </summary>
    public class TeltaNexTabPageDesigner : TeltaNexContainerDesigner
    {
        public override SelectionRules SelectionRules
        {
            get { return SelectionRules.Visible; }
        }

        public override bool CanBeParentedTo(IDesigner parentDesigner)
        {
            return parentDesigner != null && parentDesigner.Component is TeltaNexTabControl2;
        }
    }
}
