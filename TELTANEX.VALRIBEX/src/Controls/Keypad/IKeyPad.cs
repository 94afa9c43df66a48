using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls.Keypad
{
    /// <summary>
    /// Interface for keypad forms used to enter values.
    /// </summary>
    internal interface IKeyPad
    {
        string Value { get; }
        string Units { get; }
        void Clear_Click(object sender, EventArgs e);
        void Cancel_Click(object sender, EventArgs e);
        /// <summary>
        /// Receives the pressed Button itself, so the implementer reads which key it was from the
        /// sender.
        /// </summary>
        void KeypadPressed(Button sender);
    }
}
