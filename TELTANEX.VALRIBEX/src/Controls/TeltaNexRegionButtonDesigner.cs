using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Designer of the polygon controls (region button, region LED). On top of the shared control
    /// designer it edits the polygon: over an edge the cursor becomes a cross and a double-click
    /// adds a vertex there; over a vertex the cursor shows "no" and a double-click deletes it. The
    /// control records each change for undo.
    /// </summary>
    public class TeltaNexRegionButtonDesigner : TeltaNexBaseDesigner
    {
        private IHProRegionButton _region;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            _region = component as IHProRegionButton;
        }

        /// <summary>
        /// The vertex operation at the mouse position, or NONE when the shape cannot be edited.
        /// </summary>
        private VertexOperation OperationAtMouse()
        {
            if (_region == null || _region.Vertices == null)
            {
                return VertexOperation.NONE;
            }
            TeltaNexControl ctrl = _region.DesignerControl;
            if (ctrl == null || ctrl.TeltaNexLocked)
            {
                return VertexOperation.NONE;
            }
            Point pnt = ctrl.PointToClient(Control.MousePosition);
            return _region.GetVertexOperation(pnt);
        }

        protected override void OnSetCursor()
        {
            switch (OperationAtMouse())
            {
                case VertexOperation.ADD:
                    Cursor.Current = Cursors.Cross;
                    break;
                case VertexOperation.DELETE:
                    Cursor.Current = Cursors.No;
                    break;
                default:
                    base.OnSetCursor();
                    break;
            }
        }

        /// <summary>
        /// A double-click on an edge or vertex edits the polygon; elsewhere it does what it does
        /// for any control.
        /// </summary>
        public override void DoDefaultAction()
        {
            if (OperationAtMouse() != VertexOperation.NONE)
            {
                // GetVertexOperation (in OperationAtMouse) has just cached the operation that
                // DoVertexOperation applies.
                _region.DoVertexOperation();
                _region.DesignerControl.Invalidate();
                return;
            }
            base.DoDefaultAction();
        }
    }
}
