namespace GarveFen
{
    /// <summary>
    /// The panels of the two-channel amplifiers, the top byte of an object address. The first
    /// models name them by their windows (Main, Global, ...), the second generation by their
    /// functions (BRIDGE, CROSSOVER, ...); both names of a panel have its number. INTERNAL,
    /// SUBHARMONIC_SYNTH, ADVANCED and BASICCONTROL hold no objects: they name help pages and
    /// master panel pages.
    /// </summary>
    public enum CQPanels : byte
    {
        Global = 0,
        Main = 1,
        Input = 2,
        InEQ = 3,
        XOver = 4,
        Delay = 5,
        Limit = 6,
        Presets = 8,
        OutEQ = 9,

        BRIDGE = 0,
        INPUT_METERS = 1,
        INTERNAL = 2,
        INPUT_EQUALIZE = 3,
        CROSSOVER = 4,
        DELAY = 5,
        LIMITER = 6,
        SUBHARMONIC_SYNTH = 7,
        PRESETS = 8,
        OUTPUT_EQUALIZE = 9,
        ADVANCED = 10,
        BASICCONTROL = 11,
    }
}
