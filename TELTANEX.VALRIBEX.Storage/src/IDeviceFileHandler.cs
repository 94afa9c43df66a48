namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Saves and opens the files of one kind of device; a device window holds the one its
    /// device uses.
    /// </summary>
    public interface IDeviceFileHandler
    {
    }
}
