namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The program as its windows see it: they mark the venue changed (unsaved).
    /// </summary>
    public interface ISimpleApplication
    {
        bool IsDirty { get; set; }
    }
}
