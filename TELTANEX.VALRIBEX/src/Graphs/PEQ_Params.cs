/*
 * Holds the six state variable items of one parametric EQ band, one slot per parameter index.
 * Whether built fresh, copied from another set or placed by buddy type, each item carries its
 * slot's ParameterIndex as nubIdx. The gain item supplies the key that identifies the band.
 */
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The parameters of one parametric EQ band. A device groups a band's parameters in a block
    /// of five, whose buddy types Index0 to Index4 stand for active, frequency, Q, gain and
    /// filter type.
    /// </summary>
    public class PEQ_Params : GraphParamBase
    {
        /// <summary>
        /// Both constructors fill all six slots; PlaceBuddy has no buddy type that reaches
        /// _SlopeSVI.
        /// </summary>
        public StateVariableItem _ActiveSVI;
        public StateVariableItem _FrequencySVI;
        public StateVariableItem _GainSVI;
        public StateVariableItem _QSVI;
        public StateVariableItem _SlopeSVI;
        public StateVariableItem _FilterTypeSVI;

        public PEQ_Params()
        {
            // Each fresh item is built from oBogus and uBogus with its slot's index, so no slot is
            // null after construction.
            _ActiveSVI = new StateVariableItem(oBogus, uBogus, (ushort)ParameterIndex.ACTIVE);
            _FrequencySVI = new StateVariableItem(oBogus, uBogus, (ushort)ParameterIndex.FREQUENCY);
            _GainSVI = new StateVariableItem(oBogus, uBogus, (ushort)ParameterIndex.GAIN);
            _QSVI = new StateVariableItem(oBogus, uBogus, (ushort)ParameterIndex.Q);
            _SlopeSVI = new StateVariableItem(oBogus, uBogus, (ushort)ParameterIndex.SLOPE);
            _FilterTypeSVI = new StateVariableItem(oBogus, uBogus, (ushort)ParameterIndex.FILTER);
        }

        /// <summary>
        /// Copies slot by slot through CopyItem, passing each source item together with the index
        /// of the slot it goes into.
        /// </summary>
        public PEQ_Params(PEQ_Params rhs)
        {
            _ActiveSVI = CopyItem(rhs._ActiveSVI, (ushort)ParameterIndex.ACTIVE);
            _FrequencySVI = CopyItem(rhs._FrequencySVI, (ushort)ParameterIndex.FREQUENCY);
            _GainSVI = CopyItem(rhs._GainSVI, (ushort)ParameterIndex.GAIN);
            _QSVI = CopyItem(rhs._QSVI, (ushort)ParameterIndex.Q);
            _SlopeSVI = CopyItem(rhs._SlopeSVI, (ushort)ParameterIndex.SLOPE);
            _FilterTypeSVI = CopyItem(rhs._FilterTypeSVI, (ushort)ParameterIndex.FILTER);
        }

        /// <summary>
        /// Sets the item's nubIdx to its slot's index before storing it, so a later regrouping by
        /// nubIdx finds it there. Index3 and Gain both fill the gain slot. Any other buddy type
        /// leaves every slot unchanged.
        /// </summary>
        protected override void PlaceBuddy(BuddyType type, StateVariableItem svi)
        {
            switch (type)
            {
                case BuddyType.Index0:
                    svi.nubIdx = (ushort)ParameterIndex.ACTIVE;
                    _ActiveSVI = svi;
                    break;
                case BuddyType.Index1:
                    svi.nubIdx = (ushort)ParameterIndex.FREQUENCY;
                    _FrequencySVI = svi;
                    break;
                case BuddyType.Index2:
                    svi.nubIdx = (ushort)ParameterIndex.Q;
                    _QSVI = svi;
                    break;
                case BuddyType.Index3:
                case BuddyType.Gain:
                    svi.nubIdx = (ushort)ParameterIndex.GAIN;
                    _GainSVI = svi;
                    break;
                case BuddyType.Index4:
                    svi.nubIdx = (ushort)ParameterIndex.FILTER;
                    _FilterTypeSVI = svi;
                    break;
            }
        }

        /// <summary>
        /// Built from the gain item's node address, object and state variable ID. Returns 0 when
        /// GoodSVI rejects that item.
        /// </summary>
        public override ulong PrimarySVKey
        {
            get
            {
                if (!GoodSVI(_GainSVI))
                {
                    return 0;
                }
                return new SVAddress(_GainSVI.NodeAddr, _GainSVI.iAddr.Obj, _GainSVI.svID).Address;
            }
        }
    }
}
