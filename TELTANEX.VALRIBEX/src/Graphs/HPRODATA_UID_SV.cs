using TELTANEX.VALRIBEX.Controls;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The control points (nub indexes) under which a curve keeps the parameters that its
    /// control block shows.
    /// </summary>
    public static class HPRODATA_UID_SV
    {
        public const ushort PEQ_TYPE_FREQUENCY = StateVariableItem.NubIndex.FREQUENCY;
        public const ushort PEQ_TYPE_GAIN = StateVariableItem.NubIndex.GAIN;
        public const ushort PEQ_TYPE_Q = StateVariableItem.NubIndex.Q;
        /// <summary>A band's delay: a control point after the six of a PEQ band.</summary>
        public const ushort PEQ_TYPE_DELAY = StateVariableItem.NubIndex.FILTER + 1;
        public const ushort CURVE_HIGHPASS_FREQUENCY = (ushort)CrossoverIndex.HIGHPASS_FREQ;
        public const ushort CURVE_LOWPASS_FREQUENCY = (ushort)CrossoverIndex.LOWPASS_FREQ;
    }
}
