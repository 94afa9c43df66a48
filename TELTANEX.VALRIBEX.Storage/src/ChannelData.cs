namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Names one channel of one device: the device's node address and the channel number.
    /// </summary>
    public class ChannelData
    {
        private ushort _deviceId;
        private int _number;

        public ChannelData(ushort deviceId, int number)
        {
            _deviceId = deviceId;
            _number = number;
        }

        /// <summary>
        /// Node address of the device.
        /// </summary>
        public ushort DeviceId
        {
            get { return _deviceId; }
        }

        public int Number
        {
            get { return _number; }
        }
    }
}
