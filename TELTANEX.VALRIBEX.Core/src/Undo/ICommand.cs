namespace TELTANEX.VALRIBEX.SAEngine.Undo
{
    /// <summary>
    /// An action the user can undo and redo.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Does (or redoes) the action.
        /// </summary>
        void Execute();

        /// <summary>
        /// Takes the action back.
        /// </summary>
        void Unexecute();
    }
}
