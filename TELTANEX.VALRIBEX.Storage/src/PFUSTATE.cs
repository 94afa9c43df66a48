namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Device activity a node manager reports to its ObjectChanged listeners (the type argument,
    /// cast to ulong). The values start at 0x100 so that they stay apart from EventType.
    /// </summary>
    public enum PFUSTATE : ulong
    {
        /// <summary>
        /// The device state changed: Node.CurrentDeviceState or Node.IsLocateOn.
        /// </summary>
        PFU_ACTIVITY_DEVSTATE = 0x100,
    }
}
