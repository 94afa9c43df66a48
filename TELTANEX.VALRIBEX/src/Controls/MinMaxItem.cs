using System.ComponentModel;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// One value range of an LED-style control, held as unit strings of the attached parameter.
    /// A value between MinString and MaxString selects this item; the derived classes add what is
    /// shown for it (a colour or an image).
    /// </summary>
    public class MinMaxItem
    {
        private string _minString;
        private string _maxString;

        /// <summary>
        /// Creates the empty range "0" to "0".
        /// </summary>
        public MinMaxItem()
        {
            _minString = "0";
            _maxString = "0";
        }

        /// <summary>
        /// Copies the range of rhs.
        /// </summary>
        public MinMaxItem(MinMaxItem rhs)
        {
            _minString = rhs._minString;
            _maxString = rhs._maxString;
        }

        /// <summary>
        /// The lower end of the range, as a unit string of the parameter (e.g. "-127").
        /// </summary>
        [Category("Range"), DisplayName("Minimum"), Description("The lower end of the range, in the parameter's units.")]
        public string MinString
        {
            get { return _minString; }
            set { _minString = value; }
        }

        /// <summary>
        /// The upper end of the range, as a unit string of the parameter (e.g. "0").
        /// </summary>
        [Category("Range"), DisplayName("Maximum"), Description("The upper end of the range, in the parameter's units.")]
        public string MaxString
        {
            get { return _maxString; }
            set { _maxString = value; }
        }
    }
}
