namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// The edit commands of a designer window (cut, copy, paste, delete, select all, undo, redo),
    /// and whether each can be given now.
    /// </summary>
    public interface IEditCommands
    {
        bool CanCut();
        bool CanCopy();
        bool CanPaste();
        bool CanDelete();
        bool CanSelectAll();
        bool CanUndo();
        bool CanRedo();
        void PasteCommand();
        void DeleteCommand();
        void SelectAllCommand();
    }
}
