// Stand-in for the Infragistics WinForms grid: a cell is a plain WinForms DataGridView cell.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// One cell of a grid, wrapping a DataGridView cell.
    /// </summary>
    public class UltraGridCell
    {
        private readonly DataGridViewCell _cell;

        public UltraGridCell(DataGridViewCell cell)
        {
            _cell = cell;
        }

        /// <summary>
        /// The cell's text as shown ("" for an empty cell).
        /// </summary>
        public string Text
        {
            get
            {
                object shown = _cell.FormattedValue;
                return shown == null ? "" : shown.ToString();
            }
        }
    }
}
