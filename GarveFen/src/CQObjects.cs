namespace GarveFen
{
    /// <summary>
    /// The object classes of the two-channel amplifiers, the middle byte of an object address.
    /// </summary>
    public enum CQObjects : byte
    {
        Input = 20,
        Output = 30,
        Monitoring = 40,
        InputFilters = 50,
        XOverFilters1 = 60,
        XOverFilters2 = 70,
        FactorySubSynth = 80,
        SubSynth = 90,
        Delay = 100,
        Limit = 110,
        OutputFilters = 200,
    }
}
