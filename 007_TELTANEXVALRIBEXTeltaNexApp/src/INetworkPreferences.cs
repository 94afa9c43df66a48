namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// The network settings the host program keeps.
    /// </summary>
    public interface INetworkPreferences
    {
        /// <summary>
        /// Milliseconds between meter updates from the devices (50 to 500).
        /// </summary>
        int MeterSubscriptionRate { get; set; }
    }
}
