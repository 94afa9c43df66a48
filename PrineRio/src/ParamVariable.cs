namespace PrineRio
{
    /// <summary>
    /// State variable IDs of a crossover object: a high-pass and a low-pass filter, each with
    /// its enable, frequency and type, and the bypass of the whole band.
    /// </summary>
    public enum ParamVariable : ushort
    {
        ENABLE_HP = 0,
        FREQUENCY_HP = 1,
        FILTER_TYPE_HP = 2,
        ENABLE_LP = 5,
        FREQUENCY_LP = 6,
        FILTER_TYPE_LP = 7,
        BYPASS = 10,
    }
}
