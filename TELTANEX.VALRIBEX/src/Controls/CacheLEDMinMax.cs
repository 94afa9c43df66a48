namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Holds LED value ranges so they are computed once. Each pair has its own flag, and the flags
    /// never reset, so new values replace old ones only through the setters.
    /// </summary>
    public struct CacheLEDMinMax
    {
        private bool _isLEDClampedMinMaxCached;
        private bool _isLEDUnclampedMinMaxCached;

        private double _clampedMin;
        private double _clampedMax;
        private double _unclampedMin;
        private double _unclampedMax;

        /// <summary>
        /// Gets a value indicating whether [is LED unclamped MIN max cached].  Used to determine if all color's 
        /// conditions are to be checked or only the active color's.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is LED unclamped MIN max cached]; otherwise, <c>false</c>.
        /// </value>
        public bool IsLEDUnclampedMinMaxCached
        {
            get { return _isLEDUnclampedMinMaxCached; }
        }

        /// <summary>
        /// Gets a value indicating whether [is LED clamped MIN max cached].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is LED clamped MIN max cached]; otherwise, <c>false</c>.
        /// </value>
        public bool IsLEDClampedMinMaxCached
        {
            get { return _isLEDClampedMinMaxCached; }
        }

        public double ClampedMin
        {
            get { return _clampedMin; }
        }
        public double ClampedMax
        {
            get { return _clampedMax; }
        }
        public double UnclampedMin
        {
            get { return _unclampedMin; }
        }
        public double UnclampedMax
        {
            get { return _unclampedMax; }
        }

        /// <summary>
        /// Sets the clamped MIN max.  This is the range of active colors only.
        /// </summary>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The max.</param>
        public void SetClampedMinMax(double min, double max)
        {
            _clampedMin = min;
            _clampedMax = max;
            _isLEDClampedMinMaxCached = true;
        }
        /// <summary>
        /// Sets the unclamped MIN max.  This is the range of all conditional colors.
        /// </summary>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The max.</param>
        public void SetUnclampedMinMax(double min, double max)
        {
            _unclampedMin = min;
            _unclampedMax = max;
            _isLEDUnclampedMinMaxCached = true;

        }
    }
}
