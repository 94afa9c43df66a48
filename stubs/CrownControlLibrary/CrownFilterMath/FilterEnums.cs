// Stand-in for CrownFilterMath: the device codes of the filter types and responses that the
// plug-ins' state variables hold.
namespace CrownFilterMath.FIR
{
    /// <summary>
    /// Device codes of a FIR filter's response.
    /// </summary>
    public enum FirTypes : byte
    {
        BrickWall = 0,
        lp24dbOct = 1,
        lp48dbOct = 2,
        Arbitrary = 3,
    }

    /// <summary>
    /// The responses a FIR filter offers.
    /// </summary>
    public enum SupportedFilterResponses
    {
        BrickWall,
        PhaseCorrected24dB,
        LinearPhase,
        Arbitrary,
    }

    /// <summary>
    /// Device codes of a filter's family; the order matches its unit texts Off, IIR, FIR.
    /// </summary>
    public enum FilterFamilies : byte
    {
        None = 0,
        IIR = 1,
        FIR = 2,
        LPIIR = 3,
    }
}

namespace CrownFilterMath.FIR.IIR
{
    /// <summary>
    /// Device codes of an EQ band's filter type.
    /// </summary>
    public enum EqFilterTypes : byte
    {
        BrickWall = 0,
        LPShelf6,
        HPShelf6,
        LPShelf,
        HPShelf,
        LPButterWorth6,
        HPButterWorth6,
        LPButterWorth,
        HPButterWorth,
        AllPass1,
        AllPass2,
    }

    /// <summary>
    /// Device codes of a high- or low-pass filter's type, in the order of its unit texts.
    /// </summary>
    public enum HpLpFilterTypes : byte
    {
        Bessel12 = 0,
        Bessel18,
        Bessel24,
        Bessel30,
        Bessel36,
        Bessel42,
        Bessel48,
        ButterWorth6,
        ButterWorth12,
        ButterWorth18,
        ButterWorth24,
        ButterWorth30,
        ButterWorth36,
        ButterWorth42,
        ButterWorth48,
        LinkWitzRiley24,
        LinkWitzRiley36,
        LinkWitzRiley48,
    }
}

namespace CrownFilterMath.FIR.IIR.Filters
{
    /// <summary>
    /// Device codes of the two-channel amplifiers' low-pass types, in the order of their unit
    /// texts.
    /// </summary>
    public enum CequelLowPassFilterTypes : byte
    {
        ButterWorth6 = 0,
        ButterWorth12,
        ButterWorth18,
        ButterWorth24,
        LinkWitzRiley24,
        LinkWitzRiley48,
        ButterWorth48,
    }

    /// <summary>
    /// Device codes of the two-channel amplifiers' high-pass types, in the order of their unit
    /// texts.
    /// </summary>
    public enum CequelHighPassFilterTypes : byte
    {
        ButterWorth6 = 0,
        ButterWorth12,
        ButterWorth18,
        ButterWorth24,
        LinkWitzRiley24,
        LinkWitzRiley48,
        ButterWorth48,
    }

    /// <summary>
    /// Device codes of a frequency response.
    /// </summary>
    public enum eqMACCoefficientResponse : byte
    {
        LPF = 0,
        APF,
        HPF,
    }
}
