namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A host window that shows a form handed to it (the master panel presenter opens its panels
    /// through it).
    /// </summary>
    public interface ISimpleFormHost
    {
        void HostForm(FormProxy formProxy);
    }
}
