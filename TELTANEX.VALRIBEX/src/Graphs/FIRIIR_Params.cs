namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The parameters of one FIR/IIR band: a highpass and a lowpass side with the band's gain,
    /// laid out and found as a crossover band's.
    /// </summary>
    public class FIRIIR_Params : Bandpass_Params
    {
        public FIRIIR_Params()
        {
        }

        public FIRIIR_Params(FIRIIR_Params rhs)
            : base(rhs)
        {
        }
    }
}
