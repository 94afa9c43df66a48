namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The role a state variable plays within its processing block (see BuddyProcessingGroups):
    /// which parameter of a filter, crossover, limiter, compressor, gate or AGC stage it is.
    /// Device models set it when they group their variables; graphs read it to put each
    /// variable in its slot of a curve.
    /// </summary>
    public enum BuddyType
    {
        /// <summary>No role; the variable is not part of a block.</summary>
        None = 0,

        // Position of a variable within a block of five equal parameter sets
        Index0,
        Index1,
        Index2,
        Index3,
        Index4,

        /// <summary>A variable that applies to every variable of its block.</summary>
        SetAll,

        // Crossover parameters, named after their parameter IDs
        XOver0,
        XOver1,
        XOver5,
        XOver6,
        XOver10,

        // Filter and channel parameters
        Gain,
        /// <summary>The output of a channel, which stands for the whole channel.</summary>
        OUTPUT,
        Processor,
        TypeOfProcessor,
        Ratio,

        // Limiter parameters
        LimiterATXGlobal,
        LimiterRelease,
        LimiterHoldTime,
        LimiterHigh,
        LimiterLow,
        LimiterKneeWidth,
        LimiterOvershootPercent,
        LimiterPeakStopPlus,
        LimiterWindowDone,

        // Compressor parameters
        CompKneeWidth,

        // Gate parameters
        GateAttack,
        GateHold,
        GateRange,
        GateRatio,
        GateRelease,
        GateThreshold,

        // AGC parameters
        AGCLimitMax,
        AGCTarget,
        AGCThreshold,
        AGCWindow,
    }
}
