namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// One side (highpass or lowpass) of a band as its control block shows it: the filter's
    /// family, its short type label and the band's gain.
    /// </summary>
    public interface IFIRCurve
    {
        FilterGenus CurveGenus { get; }
        string TypeLabel { get; }
        double BandpassGain { get; set; }
        int Width { get; set; }
    }
}
