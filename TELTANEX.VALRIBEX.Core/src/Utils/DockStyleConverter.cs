using System;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Utils
{
    /// <summary>
    /// Reads a saved Dock value ("None", "Top", "Fill", ...) back into a DockStyle.
    /// </summary>
    public class DockStyleConverter
    {
        /// <summary>
        /// The DockStyle named by text (any case; the number of a style is accepted too). Text
        /// that names no style gives DockStyle.None.
        /// </summary>
        public DockStyle ConvertFromString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return DockStyle.None;
            }
            try
            {
                object value = Enum.Parse(typeof(DockStyle), text.Trim(), true);
                if (Enum.IsDefined(typeof(DockStyle), value))
                {
                    return (DockStyle)value;
                }
            }
            catch (ArgumentException)
            {
            }
            return DockStyle.None;
        }
    }
}
