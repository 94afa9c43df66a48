using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// This enum describes the type of items that can be drawn in a curve block.
    /// </summary>
    public enum BlockType
    {
        /// <summary>
        /// NONE is 0, so an unset block draws no item.
        /// </summary>
        NONE,
        PEQ_CURVE,      // graphic eq curve
        HIGHPASS_CROSSOVER, // highpass crossover on the far left (well any side we choose)
        LOWPASS_CROSSOVER,  // lowpass crossover on the far right (well any side we choose)
        DEESSER_CURVE,      // deesser
        FIR_HIGHPASS_CURVE, //The rectangular FIR HIGHPASS curve model item
        FIR_LOWPASS_CURVE   //The rectangular FIR LOWPASS curve model item
    }
    /// <summary>
    /// This enum is used to describe how a curve object's main area is filled, if at all.
    /// </summary>
    public enum CurveFillStyle
    {
        /// <summary>
        /// ZERO_FILL is 0 and so the default.
        /// </summary>
        ZERO_FILL,
        BANDPASS_FILL,
        BASE_FILL
    }

    /// <summary>
    /// Because the industry uses origin-based indexing for filter bands:
    /// 
    /// Only Indexes [0-n] are valid, where n = number of bands
    /// Index [-1] is handled by firmware as HIGHPASS GROUP
    /// Index [n + 1] is handled by firmware as LOWPASS GROUP
    /// 
    /// </summary>
    public enum CrossoverIndex
    {
        [Description("<none>")]
        NONE = 0x00,
        /// <summary>
        /// BANDPASS_GAIN is 21 and the rest count up from it, so FREQUENCY_ACTIVE_TYPE is 28. That
        /// is the same number as DeEsserIndex.ACTIVE, so the two enums must not be mixed through an
        /// int.
        /// </summary>
        [Description("Bandpass Gain")]
        BANDPASS_GAIN = 21, 
        [Description("Highpass Enabled")]
        HIGHPASS_ENABLED,
        [Description("Highpass Frequency")]
        HIGHPASS_FREQ,
        [Description("Highpass Slope/Type")]
        HIGHPASS_SLOPE_TYPE,
        [Description("Lowpass Enabled")]
        LOWPASS_ENABLED,
        [Description("Lowpass Frequency")]
        LOWPASS_FREQ,
        [Description("Lowpass Slope/Type")]
        LOWPASS_SLOPE_TYPE,
        [Description("Frequency/Active Type")]
        FREQUENCY_ACTIVE_TYPE,
    }
    /// <summary>
    /// Because the industry uses origin-based indexing for filter bands:
    /// 
    /// Only Indexes [0-n] are valid, where n = number of bands
    /// Index [-1] is handled by firmware as HIGHPASS GROUP
    /// Index [n + 1] is handled by firmware as LOWPASS GROUP
    /// 
    /// </summary>
    public enum DeEsserIndex
    {
        [Description("<none>")]
        NONE = 0x00,
        /// <summary>
        /// ACTIVE is 28, then FREQUENCY 29, FILTER_TYPE 30 and Q 31.
        /// </summary>
        [Description("Active")]
        ACTIVE = 28,
        [Description("Frequency")]
        FREQUENCY,
        [Description("Filter")]
        FILTER_TYPE,
        [Description("Q")]
        Q,
    }
    public enum DynParameterIndex
    {
        [Description("<none>")]
        NONE = 0x00,
        /// <summary>
        /// ACTIVE is 1 and the rest count up by one to WINDOW at 11. NONE stays 0.
        /// </summary>
        [Description("Active")]
        ACTIVE = 1,
        [Description("Gain")]
        GAIN,
        [Description("Knee")]
        KNEE,
        [Description("Ratio")]
        RATIO,
        [Description("Threshold")]
        THRESHOLD,
        [Description("Range")]
        RANGE,
        [Description("Peak Stop Plus")]
        PEAK_STOP_PLUS,
        [Description("Overshoot")]
        OVERSHOOT,
        [Description("Target")]
        TARGET,
        [Description("Limiter Threshold")]
        LIMITER_THRESHOLD,
        [Description("Window")]
        WINDOW
    }
    /// <summary>
    /// Defines how curves should be colored / what general visibility behavior is desired (ALL or SINGLE)
    /// </summary>
    public enum CurveColorScheme
    {
        /// <summary>
        /// BY_INDEX is 0 and so the default. BY_BAND is 1 and BY_CHANNEL is 2.
        /// </summary>
        BY_INDEX = 0,
        BY_BAND,
        BY_CHANNEL
    }

    /// <summary>
    /// Desription of possible possible types of dynamics supported
    /// </summary>
    public enum DynGraphType 
    { 
        /// <summary>
        /// NONE is 0, so an unset graph type means no dynamics are drawn.
        /// </summary>
        NONE = 0, 
        COMPRESSOR, 
        LIMITER, 
        GATE, 
        AGC 
    }
    
    /// <summary>
    /// Description of current mouse dynamics start location or one end of the diagonal
    /// </summary>
    public enum DynGraphDragType 
    { 
        /// <summary>
        /// NONE is 0, the state when no drag is in progress.
        /// </summary>
        NONE = 0, 
        CURVE, 
        POINT 
    }
    /// <summary>
    /// Description of possible FIR (finite response or IIR (infinite response) filters
    /// </summary>
    public enum FIRFilterFamily : int
    {
        /// <summary>
        /// NONE is 0 and is what an unset field holds.
        /// </summary>
        NONE    = 0,    //No filter type was selected as a parameter value
        FIR     = 1,	//FIR (Finite Impulse Response) type filter
        IIR     = 2,	//IIR (Infinite Impulse Response) type filter
        LINEAR_PHASE_IIR = 3	//Linear Phase IIR, FIR type filter
    };

    /// <summary>
    /// Coefficients of a biquad filter section
    /// </summary>
    public struct BiquadCoeff
    {
        /// <summary>
        /// A value struct: assignment copies all seven fields, so editing a copy leaves the source
        /// unchanged. A default instance has every field at 0.
        /// </summary>
        public double A;
        public double B;
        public double C;
        public double D;
        public double E;
        public double F;
        public double OmegaC;
    }

    /// <summary>
    /// Handler for a changed boolean value
    /// </summary>
    public delegate void BoolDataChangeHandler(object sender, bool newValue);

    /// <summary>
    /// Handler for a changed double value
    /// </summary>
    public delegate void DoubleDataChangeHandler(object sender, double newValue);
}
