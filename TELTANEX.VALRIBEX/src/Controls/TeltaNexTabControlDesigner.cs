using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Designer of the tab panel: verbs to add and remove tab pages (the control does the work,
    /// inside a designer transaction / undo record), clicks on a tab go to the control so pages
    /// can be switched while designing, and only tab pages can be placed directly in it.
    /// </summary>
    public class TeltaNexTabControlDesigner : TeltaNexContainerDesigner
    {
        private TeltaNexTabControl2 _tabControl;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            _tabControl = component as TeltaNexTabControl2;
            if (_tabControl != null)
            {
                Verbs.Add(new DesignerVerb("Add Tab", new EventHandler(_tabControl.OnAddTabPage)));
                Verbs.Add(new DesignerVerb("Remove Tab", new EventHandler(_tabControl.OnRemoveTabPage)));
            }
        }

        /// <summary>
        /// True over a tab, so the click reaches the control and selects that page.
        /// </summary>
        protected override bool GetHitTest(Point point)
        {
            if (_tabControl != null && _tabControl.TabCount > 0)
            {
                Point client = _tabControl.PointToClient(point);
                if (_tabControl.GetIndexOfTabAtPoint(client) >= 0)
                {
                    return true;
                }
            }
            return base.GetHitTest(point);
        }

        public override bool CanParent(Control control)
        {
            return control is TeltaNexTabPage2;
        }
    }
}
