/*
 * Draws a grid cell as one of three images (on, off, disabled) and lets a click toggle it between
 * on and off. The state is not stored separately. It is read back by comparing the current image
 * reference with the three loaded bitmaps. Setting the state from code and clicking both swap the
 * current image and ask the owning grid to repaint the cell. Painting then draws that image over
 * the standard cell background.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RenvaTra
{
    public class DataGridViewChannelCell : DataGridViewCell
    {
        public enum CellStates
        {
            OFF,
            ON,
            DISABLED
        };

        private readonly Image _offImage;
        private readonly Image _onImage;
        private readonly Image _disabledImage;
        private Image _curImage;

        public DataGridViewChannelCell()
        {
            // Each cell loads its own copies of the three embedded images, and a new cell starts
            // disabled.
            _onImage = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenvaTra.Images.GridOn.png"));
            _offImage = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenvaTra.Images.GridOff.png"));
            _disabledImage = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("RenvaTra.Images.GridGrey.png"));
            _curImage = _disabledImage;
        }

        public CellStates CellState
        {
            get
            {
                // This is a reference comparison, and disabled is checked first. Any image other
                // than the on image reads as off.
                if (_curImage == _disabledImage) return CellStates.DISABLED;
                return _curImage == _onImage ? CellStates.ON : CellStates.OFF;
            }
            set
            {
                switch (value)
                {
                    case CellStates.OFF:
                        _curImage = _offImage;
                        break;
                    case CellStates.ON:
                        _curImage = _onImage;
                        break;
                    case CellStates.DISABLED:
                        _curImage = _disabledImage;
                        break;
                }
                // The cell must be attached to a grid, because DataGridView is dereferenced here
                // to request the repaint.
                DataGridView.InvalidateCell(this);
            }
        }

        public override Type FormattedValueType
        {
            get { return typeof (string); }
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Disabled cells ignore clicks. Otherwise on becomes off and off becomes on.
            if (_curImage == _disabledImage) return;
            _curImage = _curImage == _onImage ? _offImage : _onImage;
            DataGridView.InvalidateCell(this);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds,
            int rowIndex, DataGridViewElementStates CellStates, object value,
            object formattedValue,
            string errorText, DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // An empty formatted value is passed so the base draws the background and borders
            // without text. The current image is then stretched over the full cell bounds and
            // outlined in black.
            base.Paint(graphics, clipBounds, cellBounds,
                rowIndex, CellStates, value, "", errorText,
                cellStyle, advancedBorderStyle, paintParts);
            graphics.DrawImage(_curImage, cellBounds);
            graphics.DrawRectangle(Pens.Black, cellBounds);
        }
    }
}
