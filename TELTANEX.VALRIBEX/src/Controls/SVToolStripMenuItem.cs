using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Menu item of the designer's drop menu that creates a parameter control for the dropped
    /// state variables. Its Tag holds the toolbox item of the control to create; IsMultipleControl
    /// says whether one control is made per state variable or a single control for all of them.
    /// </summary>
    public class SVToolStripMenuItem : ToolStripMenuItem
    {
        private bool _isMultipleControl;

        /// <param name="text">The text of the item (the control's toolbox name)</param>
        /// <param name="image">The image of the item (the control's toolbox bitmap)</param>
        /// <param name="isMultipleControl">True to make one control per state variable</param>
        /// <param name="onClick">Called when the item is chosen</param>
        public SVToolStripMenuItem(string text, Image image, bool isMultipleControl, EventHandler onClick)
            : base(text, image, onClick)
        {
            _isMultipleControl = isMultipleControl;
        }

        /// <summary>
        /// True when choosing the item makes one control per state variable, false when it makes
        /// a single control bound to all of them.
        /// </summary>
        public bool IsMultipleControl
        {
            get { return _isMultipleControl; }
        }
    }
}
