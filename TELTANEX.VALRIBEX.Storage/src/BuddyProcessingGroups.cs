namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The processing block a state variable belongs to together with its buddies (the other
    /// parameters of the same filter, dynamics stage or channel). Graphs and the parameter search
    /// use it to pick the curve a parameter drives. No member has the value int.MaxValue, which
    /// callers cast to this type to mean "no group".
    /// </summary>
    public enum BuddyProcessingGroups
    {
        // Device and channel grouping
        CHANNEL = 0,
        MotorControl,

        // Frequency/gain (EQ) graph curves
        PEQ,
        RATIO,
        TRANSIENTALGO,
        BANDPASS,
        DEESSER,
        FIRIIR,

        // Filter parameters
        FILTER_BUDDIES,
        FILTER_BYPASS,
        FILTER_RESPONSE,

        // Level/peak parameters
        LVL_PEAK_FREQ,
        LVL_PEAK_Q,
        LVL_PEAK_LEVEL,

        // Dynamics graph curves
        Compressor,
        Limiter,
        Gate,
        AGC,
        COMPRESSOR_LEVEL_PROCESSOR_CONTROLS,
        TAILORED_LIMITER_OPTIMIZATIONS,
        GATE_CONTROLS,
        PROGRAM_LEVEL_BASED_CONTROL,

        // Dynamics parameters
        DYN_BYPASS,
        DYN_ATTACK,
        DYN_HOLD,
        DYN_RELEASE
    }
}
