namespace TELTANEX.VALRIBEX.SAEngine.Undo
{
    /// <summary>
    /// An undo action made of child actions that are done and undone together with it.
    /// </summary>
    public interface IComposite
    {
        void Add(ICommand child);
        bool CanAdd(ICommand child);
        void Remove(ICommand child);
        ICommand GetChild(int i);
    }
}
