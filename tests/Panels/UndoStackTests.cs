using System.Collections.Generic;
using NUnit.Framework;
using TELTANEX.VALRIBEX.SAEngine.Undo;

namespace TELTANEX.VALRIBEX.Tests.Panels
{
    /// <summary>
    /// The program's undo history: the last action is undone first, redo does them again in the
    /// order they were undone, and a new action forgets what could be redone.
    /// </summary>
    [TestFixture]
    public class UndoStackTests
    {
        private sealed class Step : ICommand
        {
            private readonly List<string> _log;
            private readonly string _name;

            public Step(List<string> log, string name)
            {
                _log = log;
                _name = name;
            }

            public void Execute()
            {
                _log.Add("do " + _name);
            }

            public void Unexecute()
            {
                _log.Add("undo " + _name);
            }
        }

        [Test]
        public void UndoGoesBackwardsRedoForwardsAndANewActionEndsRedo()
        {
            Caretaker history = Caretaker.Instance;
            List<string> log = new List<string>();
            history.Add(new Step(log, "a"));
            history.Add(new Step(log, "b"));

            history.Undo();
            history.Undo();
            history.Redo();
            CollectionAssert.AreEqual(new[] { "undo b", "undo a", "do a" }, log);
            Assert.IsTrue(history.CanRedo);

            history.Add(new Step(log, "c"));
            Assert.IsFalse(history.CanRedo);
            history.Undo();
            history.Undo();
            CollectionAssert.AreEqual(new[] { "undo b", "undo a", "do a", "undo c", "undo a" }, log);
        }
    }
}
