// Stand-in for the common Infragistics.Win types the WinForms controls take: how a control looks
// (colours), its border and a three-way default/true/false setting.
using System.Drawing;

namespace Infragistics.Win
{
    /// <summary>
    /// The colours of a control: back colour (and a second one for a gradient) and text colour.
    /// </summary>
    public class Appearance
    {
        private Color _backColor = Color.Empty;
        private Color _backColor2 = Color.Empty;
        private Color _foreColor = Color.Empty;

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public Color BackColor2
        {
            get { return _backColor2; }
            set { _backColor2 = value; }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }
    }

    /// <summary>
    /// The border drawn around a control.
    /// </summary>
    public enum UIElementBorderStyle
    {
        Default,
        None,
        Solid,
        Raised
    }

    /// <summary>
    /// A setting that is on, off or left to the control's default.
    /// </summary>
    public enum DefaultableBoolean
    {
        Default,
        True,
        False
    }
}
