using System.Collections;
using Infragistics.Win.UltraWinGrid;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.APSE
{
    /// <summary>
    /// class for the sort function of device address in APSE
    /// </summary>
    class ObjectAddressSort : IComparer
    {
        /// <summary>
        /// Nothing in this class assigns sortorder, so it keeps this initial value.
        /// </summary>
        System.Windows.Forms.SortOrder sortorder = System.Windows.Forms.SortOrder.Ascending;

        public ObjectAddressSort()
        { }

        /// <summary>
        /// Implements IComparer
        /// </summary>
        public int Compare(object x, object y)
        {
            int result = 0;
            uint addressX, addressY;
            StateVariableItem stateVariableItem = new StateVariableItem();
           
            // If either argument is not an UltraGridCell, the pair compares as equal (0).
            UltraGridCell CellX = x as UltraGridCell;
            if (CellX == null)
            {
                return 0;
            }
            UltraGridCell CellY = y as UltraGridCell;
            if (CellY == null)
            {
                return 0;
            }

            // One StateVariableItem parses both texts. iAddr.Obj is read right after each
            // assignment, before the second cell's text replaces the first.
            stateVariableItem.ObjectAddrStr = CellX.Text;
            // Only the object part of the address is compared, as an unsigned number.
            addressX = stateVariableItem.iAddr.Obj;
            stateVariableItem.ObjectAddrStr = CellY.Text;
            addressY = stateVariableItem.iAddr.Obj;

            // X greater than Y
            if (addressX > addressY)
                result = 1;
            // X is less than Y.
            else if (addressX < addressY)
                result = -1;
            // X is equal to Y.
            else if (addressX == addressY)
                result = 0;
             
            // Determine whether the sort order is descending.
            if (sortorder == System.Windows.Forms.SortOrder.Descending)
                // Invert the result.
                result = -result;

            return result;
        }
    }
}
