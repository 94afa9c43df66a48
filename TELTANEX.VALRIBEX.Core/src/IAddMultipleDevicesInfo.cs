using System;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// What the user chose for adding several devices of one product at once: how many, the
    /// address of the first, and the step between addresses.
    /// </summary>
    public interface IAddMultipleDevicesInfo
    {
        int DeviceCount { get; }
        UInt16 StartingAddress { get; }
        UInt16 IncrementAddress { get; }
    }
}
