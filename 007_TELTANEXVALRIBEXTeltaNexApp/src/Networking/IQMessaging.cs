namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The channel a device model uses to send messages to its device.
    /// </summary>
    public class IQMessaging
    {
    }
}
