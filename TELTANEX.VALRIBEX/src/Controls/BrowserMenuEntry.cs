using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// One command a control adds to the panel preset browse menu of its panel: the text shown and
    /// what to do when it is chosen.
    /// </summary>
    public class BrowserMenuEntry
    {
        private string _text;
        private VoidFunctionDelegate _command;

        public BrowserMenuEntry(string text, VoidFunctionDelegate command)
        {
            _text = text;
            _command = command;
        }

        public string Text
        {
            get { return _text; }
        }

        /// <summary>
        /// Runs the entry's command; an entry without one does nothing.
        /// </summary>
        public void Execute()
        {
            if (_command != null)
            {
                _command();
            }
        }
    }
}
