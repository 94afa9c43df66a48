using System;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Menu item of the designer's drop menu that creates a control without parameters (a
    /// button or panel link) which performs a system function, such as launching the dropped
    /// panels. It carries the type of the control to create and the function to give it.
    /// </summary>
    public class NonSVToolStripMenuItem : ToolStripMenuItem
    {
        private string _controlType;
        private SystemFunctionType _systemFunctionType;

        /// <param name="text">The text of the item (the control's toolbox name)</param>
        /// <param name="image">The image of the item (the control's toolbox bitmap)</param>
        /// <param name="controlType">The type name of the control to create, as Type.GetType reads it</param>
        /// <param name="systemFunctionType">The system function the new control performs</param>
        /// <param name="onClick">Called when the item is chosen</param>
        public NonSVToolStripMenuItem(string text, Image image, string controlType, SystemFunctionType systemFunctionType, EventHandler onClick)
            : base(text, image, onClick)
        {
            _controlType = controlType;
            _systemFunctionType = systemFunctionType;
        }

        /// <summary>
        /// The type name of the control the item creates.
        /// </summary>
        public string ControlType
        {
            get { return _controlType; }
        }

        /// <summary>
        /// The system function the created control performs.
        /// </summary>
        public SystemFunctionType SystemFunctionType
        {
            get { return _systemFunctionType; }
        }
    }
}
