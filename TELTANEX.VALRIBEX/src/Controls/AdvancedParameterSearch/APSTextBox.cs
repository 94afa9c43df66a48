using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Search box of the advanced parameter search. Every change of its text is checked (State:
    /// InvalidChars for characters BadCharTester refuses, WhiteSpace for blank text, Normal
    /// otherwise) and then passed on through SearchTextChanged, after StopSearch (when set) has
    /// asked a running search to end. The lists showing its results turn it red (GoRed) when a
    /// search found nothing or the text is invalid, and back (GoWhite) when results are shown.
    /// </summary>
    public class APSTextBox : TextBox
    {
        private static readonly Color RED_BACK_COLOR = Color.FromArgb(255, 192, 192);

        private TextBoxState _state = TextBoxState.None;
        private StopSearchDelegate _stopSearch;
        private bool _isRed;
        private Color _normalBackColor;

        /// <summary>
        /// Raised with the new text after every change of the text.
        /// </summary>
        public event SearchStringChangedHandler SearchTextChanged;

        /// <summary>
        /// Raised when State changes.
        /// </summary>
        public event StateChangedHandler StateChanged;

        public APSTextBox()
        {
            _normalBackColor = BackColor;
        }

        /// <summary>
        /// What the current text is: None before any text was typed, then InvalidChars,
        /// WhiteSpace or Normal; BadResults while red because a search on valid text found
        /// nothing.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TextBoxState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Called before a new search text is passed on, to end a search still running; null
        /// for none.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public StopSearchDelegate StopSearch
        {
            get { return _stopSearch; }
            set { _stopSearch = value; }
        }

        /// <summary>
        /// Shows that the text is invalid or found nothing. Valid text gets the BadResults state.
        /// </summary>
        public void GoRed()
        {
            if (!_isRed)
            {
                _isRed = true;
                base.BackColor = RED_BACK_COLOR;
            }
            if (_state == TextBoxState.Normal || _state == TextBoxState.WhiteSpace)
            {
                SetState(TextBoxState.BadResults);
            }
        }

        /// <summary>
        /// Shows the box normally again. A BadResults state goes back to what the text is.
        /// </summary>
        public void GoWhite()
        {
            if (_isRed)
            {
                _isRed = false;
                base.BackColor = _normalBackColor;
            }
            if (_state == TextBoxState.BadResults)
            {
                SetState(CheckText(Text));
            }
        }

        /// <summary>
        /// The colour the box has when it is not red; setting it while red keeps the red until
        /// GoWhite.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                _normalBackColor = value;
                if (!_isRed)
                {
                    base.BackColor = value;
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            SetState(CheckText(Text));

            if (_stopSearch != null)
            {
                _stopSearch();
            }
            if (SearchTextChanged != null)
            {
                SearchTextChanged(this, Text);
            }
        }

        private static TextBoxState CheckText(string text)
        {
            if (BadCharTester.HasDefaultBadChars(text))
            {
                return TextBoxState.InvalidChars;
            }
            if (text.Length > 0 && text.Trim().Length == 0)
            {
                return TextBoxState.WhiteSpace;
            }
            return TextBoxState.Normal;
        }

        private void SetState(TextBoxState newState)
        {
            if (_state != newState)
            {
                _state = newState;
                if (StateChanged != null)
                {
                    StateChanged(newState);
                }
            }
        }
    }
}
