/*
 * Keeps four de-esser parameter items, each tagged with its DeEsserIndex in nubIdx. The
 * constructors fill all four slots, either from oBogus and uBogus or from rhs through CopyItem.
 * PlaceBuddy puts a bound item into the slot that its buddy type names.
 */
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The parameters of one de-esser band. Its block is laid out as a PEQ band's: buddy types
    /// Index0, Index1, Index2 and Index4 stand for active, frequency, Q and filter type.
    /// </summary>
    public class DeEsser_Params : GraphParamBase
    {
        public StateVariableItem _ActiveSVI;
        public StateVariableItem _FrequencySVI;
        public StateVariableItem _FilterTypeSVI;
        public StateVariableItem _QSVI;

        public DeEsser_Params()
        {
            _ActiveSVI = new StateVariableItem(oBogus, uBogus, (ushort)DeEsserIndex.ACTIVE);
            _FrequencySVI = new StateVariableItem(oBogus, uBogus, (ushort)DeEsserIndex.FREQUENCY);
            _FilterTypeSVI = new StateVariableItem(oBogus, uBogus, (ushort)DeEsserIndex.FILTER_TYPE);
            _QSVI = new StateVariableItem(oBogus, uBogus, (ushort)DeEsserIndex.Q);
        }

        public DeEsser_Params(DeEsser_Params rhs)
        {
            _ActiveSVI = CopyItem(rhs._ActiveSVI, (ushort)DeEsserIndex.ACTIVE);
            _FrequencySVI = CopyItem(rhs._FrequencySVI, (ushort)DeEsserIndex.FREQUENCY);
            _FilterTypeSVI = CopyItem(rhs._FilterTypeSVI, (ushort)DeEsserIndex.FILTER_TYPE);
            _QSVI = CopyItem(rhs._QSVI, (ushort)DeEsserIndex.Q);
        }

        /// <summary>
        /// Index3 and any other buddy type match no case and change nothing. A matched item has its
        /// nubIdx rewritten to the slot's DeEsserIndex before it is stored, so the caller's object
        /// changes too.
        /// </summary>
        protected override void PlaceBuddy(BuddyType type, StateVariableItem svi)
        {
            switch (type)
            {
                case BuddyType.Index0:
                    svi.nubIdx = (ushort)DeEsserIndex.ACTIVE;
                    _ActiveSVI = svi;
                    break;
                case BuddyType.Index1:
                    svi.nubIdx = (ushort)DeEsserIndex.FREQUENCY;
                    _FrequencySVI = svi;
                    break;
                case BuddyType.Index2:
                    svi.nubIdx = (ushort)DeEsserIndex.Q;
                    _QSVI = svi;
                    break;
                case BuddyType.Index4:
                    svi.nubIdx = (ushort)DeEsserIndex.FILTER_TYPE;
                    _FilterTypeSVI = svi;
                    break;
            }
        }
    }
}
