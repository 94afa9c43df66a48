/*
 * Compares list view rows by the text of one column, for use as a sort comparer. A row without
 * that column compares as empty text, so it sorts first in ascending order.
 */
using System.Collections;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Sorts list view rows by the text of one column.
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        private int _column;

        public ListViewItemComparer(int column)
        {
            _column = column;
        }

        public int Compare(object x, object y)
        {
            return string.Compare(ColumnText((ListViewItem)x), ColumnText((ListViewItem)y));
        }

        private string ColumnText(ListViewItem item)
        {
            return _column < item.SubItems.Count ? item.SubItems[_column].Text : string.Empty;
        }
    }
}
