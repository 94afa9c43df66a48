namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The kinds of curve an EQ graph channel holds.
    /// </summary>
    public enum TeltaNexCurveType
    {
        PARAMETRIC_EQ,
        CROSSOVER,
        DEESSER,
        FIR
    }

    /// <summary>
    /// The kinds of curve a dynamics graph channel holds.
    /// </summary>
    public enum TeltaNexDynProcessorCurveType
    {
        COMPRESSOR,
        LIMITER,
        GATE,
        AGC
    }

    /// <summary>
    /// The kind of band a widget panel works on for the selected curve.
    /// </summary>
    public enum WidgetCollaborationType
    {
        PEQ,
        BANDPASS,
        DE_ESSER
    }

    /// <summary>
    /// What the buttons of a selector panel pick in its graph: a band (page) or a channel.
    /// </summary>
    public enum SelectorType
    {
        PageType,
        ChannelType
    }

    /// <summary>
    /// What a mouse drag on an EQ graph moves: nothing, a curve's handle or a control block.
    /// </summary>
    public enum GraphDragType
    {
        NONE,
        CURVE,
        BLOCK
    }

    /// <summary>
    /// The units of a limiter graph's input axis.
    /// </summary>
    public enum LimiterXAxixUnits
    {
        dB,
        Volts
    }

    /// <summary>
    /// The parameters of a crossover curve that GetPrimarySVIndex looks up.
    /// </summary>
    public enum PrimarySVItemType
    {
        CrossoverFrequency,
        HighpassSlope,
        LowpassFrequency,
        LowpassSlope
    }

    /// <summary>
    /// The sides of an FIR curve in use: highpass, lowpass or both (bandpass).
    /// </summary>
    public enum FirMode
    {
        HIGHPASS,
        LOWPASS,
        BANDPASS
    }

    /// <summary>
    /// The parameters of a parametric EQ band, numbered as the band's state variable items
    /// are (their nub index).
    /// </summary>
    public enum ParameterIndex
    {
        NONE = 0,
        ACTIVE = 1,
        FREQUENCY = 2,
        GAIN = 3,
        Q = 4,
        SLOPE = 5,
        FILTER = 6
    }
}
