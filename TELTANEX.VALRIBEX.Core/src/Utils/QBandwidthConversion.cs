namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Called when filters are to be shown as bandwidth instead of Q, or back.
    /// </summary>
    public delegate void QBandwidthConvertHandler(object sender);

    /// <summary>
    /// The application-wide choice of showing a filter's width as Q or as bandwidth. Labels and
    /// graphs that show it add a handler to QBandwidthCovertEvent; whoever changes the display
    /// calls the handlers (changing ConvertQtoBandwidth does so itself).
    /// </summary>
    public static class QBandwidthConversion
    {
        private static bool _convertQtoBandwidth;

        /// <summary>
        /// The handlers to call when the Q/bandwidth display changes. A public field rather than an
        /// event, so that code outside this class can both add handlers and call them.
        /// </summary>
        public static QBandwidthConvertHandler QBandwidthCovertEvent;

        /// <summary>
        /// True when filter widths are shown as bandwidth, false for Q. Setting a different value
        /// calls QBandwidthCovertEvent.
        /// </summary>
        public static bool ConvertQtoBandwidth
        {
            get { return _convertQtoBandwidth; }
            set
            {
                if (_convertQtoBandwidth == value)
                {
                    return;
                }
                _convertQtoBandwidth = value;
                QBandwidthConvertHandler handler = QBandwidthCovertEvent;
                if (handler != null)
                {
                    handler(null);
                }
            }
        }
    }
}
