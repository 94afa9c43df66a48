using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.SAEngine.Undo
{
    /// <summary>
    /// The program's undo history: actions are added after they were done; Undo takes the last
    /// one back and Redo does it again. Adding an action forgets what could be redone.
    /// </summary>
    public class Caretaker
    {
        private static readonly Caretaker _instance = new Caretaker();

        private readonly Stack<ICommand> _undo = new Stack<ICommand>();
        private readonly Stack<ICommand> _redo = new Stack<ICommand>();
        private bool _replaying;

        private Caretaker()
        {
        }

        public static Caretaker Instance
        {
            get { return _instance; }
        }

        public bool CanUndo
        {
            get { return _undo.Count > 0; }
        }

        public bool CanRedo
        {
            get { return _redo.Count > 0; }
        }

        /// <summary>
        /// Records an action that has just been done. What an undo or redo sets off itself (the
        /// change notices a designer records) is not an action of its own.
        /// </summary>
        public void Add(ICommand command)
        {
            if (_replaying)
            {
                return;
            }
            _undo.Push(command);
            _redo.Clear();
        }

        public void Undo()
        {
            if (_undo.Count > 0)
            {
                ICommand command = _undo.Pop();
                _replaying = true;
                try
                {
                    command.Unexecute();
                }
                finally
                {
                    _replaying = false;
                }
                _redo.Push(command);
            }
        }

        public void Redo()
        {
            if (_redo.Count > 0)
            {
                ICommand command = _redo.Pop();
                _replaying = true;
                try
                {
                    command.Execute();
                }
                finally
                {
                    _replaying = false;
                }
                _undo.Push(command);
            }
        }
    }
}
