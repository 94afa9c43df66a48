namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Tells that the device with this node address was renamed.
    /// </summary>
    public delegate void NodeNameChangedDelegate(ushort nodeAddress, string oldName, string newName);
}
