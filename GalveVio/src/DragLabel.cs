using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;

namespace GalveVio
{
    /// <summary>
    /// A floating copy of a preset label that follows the cursor while the preset is dragged to
    /// another slot.
    /// </summary>
    public class DragLabel : Form
    {
        /// <summary>
        /// How far right of and below the cursor the copy floats, so that it does not hide the
        /// slot under the cursor.
        /// </summary>
        public int cursorOffset = 12;

        public DragLabel(TeltaNexLabel source)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            Size = source.Size;
            Location = new Point(Cursor.Position.X + cursorOffset, Cursor.Position.Y + cursorOffset);
            Opacity = 0.8;

            Label copy = new Label();
            copy.Dock = DockStyle.Fill;
            copy.Text = source.Text;
            copy.Font = source.Font;
            copy.ForeColor = source.ForeColor;
            copy.BackColor = source.BackColor;
            copy.BackgroundImage = source.BackgroundImage;
            copy.TextAlign = ContentAlignment.MiddleLeft;
            Controls.Add(copy);
        }
    }
}
