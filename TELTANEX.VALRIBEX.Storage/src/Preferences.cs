namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The user's preferences for editing devices.
    /// </summary>
    public class Preferences
    {
        private bool _applyToAllDevices;

        /// <summary>
        /// True when a device setting made on one device goes to every device.
        /// </summary>
        public bool ApplyToAllDevices
        {
            get { return _applyToAllDevices; }
            set { _applyToAllDevices = value; }
        }
    }
}
