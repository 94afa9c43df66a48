namespace TELTANEX.VALRIBEX.TeltaNexEventLog
{
    /// <summary>
    /// Message ids passed as the first argument of TeltaNexLog.Log.
    /// </summary>
    public static class logMsgID
    {
        /// <summary>No particular message.</summary>
        public const ushort EmptyID = 0;
    }

    /// <summary>
    /// Event ids passed as the first argument of TeltaNexLog.Log.
    /// </summary>
    public static class logEvents
    {
        /// <summary>Any other event.</summary>
        public const ushort Other = 0;
    }
}
