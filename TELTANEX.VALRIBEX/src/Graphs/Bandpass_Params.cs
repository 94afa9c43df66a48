/*
 * Holds one item per crossover band parameter, each tagged with its CrossoverIndex in nubIdx. The
 * default constructor fills every slot with an item built from oBogus and uBogus. The copy
 * constructor takes each slot from rhs through CopyItem, together with that slot's own index.
 * PlaceBuddy replaces a slot with the item it is given and first sets that item's nubIdx, so the
 * index always matches the slot it lands in.
 */
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The parameters of one crossover (bandpass) band. A device marks its crossover parameters
    /// by their IDs, as its crossover window binds them: XOver0 and XOver1 the highpass enable
    /// and frequency, XOver5 and XOver6 the lowpass enable and frequency, XOver10 the band's gain.
    /// </summary>
    public class Bandpass_Params : GraphParamBase
    {
        /// <summary>
        /// These are public fields: callers read them directly, and PlaceBuddy replaces them with
        /// the items it is given.
        /// </summary>
        public StateVariableItem _BandpassGainSVI;
        public StateVariableItem _HighpassEnabledSVI;
        public StateVariableItem _HighpassFrequencySVI;
        /// <summary>
        /// The slope-type slots have no case in PlaceBuddy, so they keep what the constructors put
        /// there.
        /// </summary>
        public StateVariableItem _HighpassSlopeTypeSVI;
        public StateVariableItem _LowpassEnabledSVI;
        public StateVariableItem _LowpassFrequencySVI;
        public StateVariableItem _LowpassSlopeTypeSVI;

        public Bandpass_Params()
        {
            _BandpassGainSVI = new StateVariableItem(oBogus, uBogus, (ushort)CrossoverIndex.BANDPASS_GAIN);
            _HighpassEnabledSVI = new StateVariableItem(oBogus, uBogus, (ushort)CrossoverIndex.HIGHPASS_ENABLED);
            _HighpassFrequencySVI = new StateVariableItem(oBogus, uBogus, (ushort)CrossoverIndex.HIGHPASS_FREQ);
            _HighpassSlopeTypeSVI = new StateVariableItem(oBogus, uBogus, (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE);
            _LowpassEnabledSVI = new StateVariableItem(oBogus, uBogus, (ushort)CrossoverIndex.LOWPASS_ENABLED);
            _LowpassFrequencySVI = new StateVariableItem(oBogus, uBogus, (ushort)CrossoverIndex.LOWPASS_FREQ);
            _LowpassSlopeTypeSVI = new StateVariableItem(oBogus, uBogus, (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE);
        }

        public Bandpass_Params(Bandpass_Params rhs)
        {
            _BandpassGainSVI = CopyItem(rhs._BandpassGainSVI, (ushort)CrossoverIndex.BANDPASS_GAIN);
            _HighpassEnabledSVI = CopyItem(rhs._HighpassEnabledSVI, (ushort)CrossoverIndex.HIGHPASS_ENABLED);
            _HighpassFrequencySVI = CopyItem(rhs._HighpassFrequencySVI, (ushort)CrossoverIndex.HIGHPASS_FREQ);
            _HighpassSlopeTypeSVI = CopyItem(rhs._HighpassSlopeTypeSVI, (ushort)CrossoverIndex.HIGHPASS_SLOPE_TYPE);
            _LowpassEnabledSVI = CopyItem(rhs._LowpassEnabledSVI, (ushort)CrossoverIndex.LOWPASS_ENABLED);
            _LowpassFrequencySVI = CopyItem(rhs._LowpassFrequencySVI, (ushort)CrossoverIndex.LOWPASS_FREQ);
            _LowpassSlopeTypeSVI = CopyItem(rhs._LowpassSlopeTypeSVI, (ushort)CrossoverIndex.LOWPASS_SLOPE_TYPE);
        }

        /// <summary>
        /// nubIdx is written on the item it is given, so the caller's own object has its index
        /// changed as well as being stored.
        /// </summary>
        protected override void PlaceBuddy(BuddyType type, StateVariableItem svi)
        {
            // Any buddy type without a case here is ignored, and every slot stays as it was.
            switch (type)
            {
                case BuddyType.XOver0:
                    svi.nubIdx = (ushort)CrossoverIndex.HIGHPASS_ENABLED;
                    _HighpassEnabledSVI = svi;
                    break;
                case BuddyType.XOver1:
                    svi.nubIdx = (ushort)CrossoverIndex.HIGHPASS_FREQ;
                    _HighpassFrequencySVI = svi;
                    break;
                case BuddyType.XOver5:
                    svi.nubIdx = (ushort)CrossoverIndex.LOWPASS_ENABLED;
                    _LowpassEnabledSVI = svi;
                    break;
                case BuddyType.XOver6:
                    svi.nubIdx = (ushort)CrossoverIndex.LOWPASS_FREQ;
                    _LowpassFrequencySVI = svi;
                    break;
                case BuddyType.XOver10:
                // Gain is taken as well as XOver10, so a plain gain buddy fills the band gain
                // slot.
                case BuddyType.Gain:
                    svi.nubIdx = (ushort)CrossoverIndex.BANDPASS_GAIN;
                    _BandpassGainSVI = svi;
                    break;
            }
        }
    }
}
