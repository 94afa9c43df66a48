using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The filter shapes an EQ band or crossover side can take. The value indexes
    /// FilterMath._filterSpecs, which gives each shape its genus, its short label and whether it
    /// takes a Q or slope. The dB figure in a name is the slope per octave of the skirt, so a
    /// 12 dB Butterworth is of second order.
    /// </summary>
    public enum FilterType
    {
        Parametric = 0,
        LowPassShelf,
        HighPassShelf,
        LowPassShelf_6db,
        HighPassShelf_6db,
        LowPass,
        HighPass,
        LowPass_6db,
        HighPass_6db,
        LowPassButterworth_12db,
        HighPassButterworth_12db,
        LowPassButterworth_18db,
        HighPassButterworth_18db,
        LowPassButterworth_24db,
        HighPassButterworth_24db,
        LowPassButterworth_30db,
        HighPassButterworth_30db,
        LowPassButterworth_36db,
        HighPassButterworth_36db,
        LowPassButterworth_42db,
        HighPassButterworth_42db,
        LowPassButterworth_48db,
        HighPassButterworth_48db,
        LowPassBessel_12db,
        HighPassBessel_12db,
        LowPassBessel_18db,
        HighPassBessel_18db,
        LowPassBessel_24db,
        HighPassBessel_24db,
        LowPassBessel_30db,
        HighPassBessel_30db,
        LowPassBessel_36db,
        HighPassBessel_36db,
        LowPassBessel_42db,
        HighPassBessel_42db,
        LowPassBessel_48db,
        HighPassBessel_48db,
        LowPassLinkwitzRiley_24db,
        HighPassLinkwitzRiley_24db,
        LowPassLinkwitzRiley_36db,
        HighPassLinkwitzRiley_36db,
        LowPassLinkwitzRiley_48db,
        HighPassLinkwitzRiley_48db,
        AllPass1,
        AllPass2,
        LPF,
        HPF,
        APF,
        HIGHPASS_FIR,
        LOWPASS_FIR,
        BANDPASS_FIR
    }

    /// <summary>
    /// The family of a filter shape, which decides the handles a curve offers: a bell or notch
    /// has a gain and a Q, a shelf a gain and a slope, a variable-Q pass filter a Q only, and the
    /// fixed alignments (Butterworth, Bessel, Linkwitz-Riley) neither.
    /// </summary>
    public enum FilterGenus
    {
        PARAMETRIC,
        NOTCH,
        SHELF,
        VARIABLE_Q,
        BUTTERWORTH,
        BESSEL,
        LINKWITZ_RILEY,
        ALLPASS,
        DEESSER,
        FIR
    }
}
