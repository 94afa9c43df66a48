using System.Collections;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Sorts list view rows by the number in their first column (a device address), rows whose
    /// text is no number after the others.
    /// </summary>
    public class NumericListViewItemComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            long a, b;
            bool aIsNumber = long.TryParse(((ListViewItem)x).Text, out a);
            bool bIsNumber = long.TryParse(((ListViewItem)y).Text, out b);
            if (aIsNumber && bIsNumber)
            {
                return a.CompareTo(b);
            }
            if (aIsNumber != bIsNumber)
            {
                return aIsNumber ? -1 : 1;
            }
            return string.Compare(((ListViewItem)x).Text, ((ListViewItem)y).Text);
        }
    }
}
