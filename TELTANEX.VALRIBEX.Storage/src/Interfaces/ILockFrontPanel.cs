namespace TELTANEX.VALRIBEX.Storage.Interfaces
{
    /// <summary>
    /// A device whose front panel controls can be locked against use.
    /// </summary>
    public interface ILockFrontPanel
    {
        bool FrontPanelIsLocked { get; }
        void LockFrontPanel();
        void UnlockFrontPanel();
    }
}
