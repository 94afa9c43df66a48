namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Why a device is brought in step with its device on the network.
    /// </summary>
    public enum SyncReasonType
    {
        LoadingFile,
    }

    /// <summary>
    /// Which stage of loading a venue file a device is added in.
    /// </summary>
    public enum FileLoadReasonSubtype
    {
        StartingLoad,
    }

    /// <summary>
    /// Bringing devices added to the venue in step with the devices on the network
    /// (NodeCollectionManager.AddNode). While Suspended, added devices stay offline.
    /// </summary>
    public class SyncRequest
    {
        private bool _suspended;

        public bool Suspended
        {
            get { return _suspended; }
            set { _suspended = value; }
        }
    }
}
