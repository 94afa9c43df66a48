using System;
using System.Collections;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Sorts list view rows by the text of one column.
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
        private readonly int _column;

        public ListViewItemComparer(int column)
        {
            _column = column;
        }

        public int Compare(object x, object y)
        {
            return string.Compare(Text((ListViewItem)x, _column), Text((ListViewItem)y, _column), StringComparison.CurrentCulture);
        }

        internal static string Text(ListViewItem item, int column)
        {
            return column < item.SubItems.Count ? item.SubItems[column].Text : "";
        }
    }

    /// <summary>
    /// Sorts list view rows by the number in their first column; rows without a number come
    /// first.
    /// </summary>
    public class NumericListViewItemComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return Number((ListViewItem)x).CompareTo(Number((ListViewItem)y));
        }

        private static double Number(ListViewItem item)
        {
            double n;
            return double.TryParse(ListViewItemComparer.Text(item, 0), out n) ? n : double.MinValue;
        }
    }
}
