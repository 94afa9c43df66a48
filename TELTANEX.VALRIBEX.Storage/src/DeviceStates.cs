using System;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// State flags a device reports about itself (Node.CurrentDeviceState). Several can be set at
    /// once; test one with (state &amp; DeviceStates.FAULT) != 0.
    /// </summary>
    [Flags]
    public enum DeviceStates
    {
        None = 0,
        /// <summary>A signal in the device is clipping.</summary>
        CLIPPING = 0x0001,
        /// <summary>The device reports a fault.</summary>
        FAULT = 0x0002,
        /// <summary>The device reports a warning.</summary>
        WARNING = 0x0004,
        /// <summary>The device's media clock is not locked.</summary>
        MEDIA_CLOCK_NOT_LOCKED = 0x0008,
        /// <summary>The device is not locked to the network's PTP clock.</summary>
        PTP_NOT_LOCKED = 0x0010,
    }
}
