namespace TELTANEX.VALRIBEX.Networking
{
    /// <summary>
    /// The kind of network an interface is on, as in NetworkInfo.netType (see Router.NET_TYPE_*).
    /// </summary>
    public enum NETWORK_ID : byte
    {
        NETWORK_ID_ETHERNET = Router.NET_TYPE_TCP,
    }
}
