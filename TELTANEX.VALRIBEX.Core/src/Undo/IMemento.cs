namespace TELTANEX.VALRIBEX.SAEngine.Undo
{
    /// <summary>
    /// An undo action that keeps a saved state of what it changed, to put it back.
    /// </summary>
    public interface IMemento
    {
        object GetState();
        void SetState(object state);
    }
}
