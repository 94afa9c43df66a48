namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The main program as the editors see it: they mark the open venue as changed through it.
    /// </summary>
    public interface ISimpleApplication
    {
        /// <summary>
        /// True when the venue holds changes that have not been saved.
        /// </summary>
        bool IsDirty { get; set; }
    }
}
