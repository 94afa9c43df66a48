using System;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Changes a node manager tells its NetNotification listeners of, as bits.
    /// </summary>
    [Flags]
    public enum eNetNotification : ulong
    {
        GroupChanged = 0x01
    }

    public delegate void NetNotificationHandler(object sender, ulong notification);
}
