namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Tells that the administrator password of the device with this node address changed; the
    /// new password is passed as stored by the device.
    /// </summary>
    public delegate void AdminPassordChangedHandler(ushort nodeAddress, byte[] adminPassword);
}
