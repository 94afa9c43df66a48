/*
 * Lists the checkbox visual styles, each with short display text in its Description attribute. The
 * members take implicit values 0 to 7 in declaration order, so inserting one shifts every member
 * after it.
 */
using System.Windows.Forms;
using System.ComponentModel;


namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// An enumeration of all of the different style checkboxes.  
    /// </summary>
    public enum CheckBoxStyle
    {
        [Description("Normal")]
        NORMAL,
        [Description("Flat")]
        FLAT,
        [Description("Blue")]
        FANCY_BLUE,
        [Description("Red")]
        FANCY_RED,
        [Description("Green")]
        FANCY_GREEN,
        [Description("Yellow")]
        FANCY_YELLOW,
        [Description("Purple")]
        FANCY_PURPLE,
        [Description("Orange")]
        FANCY_ORANGE
    }
}
