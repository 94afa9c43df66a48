using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.GraphicsControls
{
    /// <summary>
    /// Designer of the line and shape controls: a drawing takes no parameter drops.
    /// </summary>
    public class LineBaseDesigner : TeltaNexBaseDesigner
    {
        public LineBaseDesigner()
        {
            this.EnableDragDrop(false);
        }
    }
}
