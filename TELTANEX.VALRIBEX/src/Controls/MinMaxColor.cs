/*
 * Extends MinMaxItem with a Color that starts as Color.Empty and is copied by the copy constructor
 * alongside the base copy constructor.
 */
using System.Drawing.Design;
using System.Drawing;

namespace TELTANEX.VALRIBEX.Controls
{
    public class MinMaxColor : MinMaxItem
    {
        private Color _color;

        public MinMaxColor() : base()
        {
            _color = Color.Empty;
        }

        public MinMaxColor(MinMaxColor rhs) : base(rhs)
        {
            _color = rhs._color;
        }

        public Color Color
        {
            get
            {
                return _color;
            }

            set
            {
                _color = value;
            }
        }
    }
}
