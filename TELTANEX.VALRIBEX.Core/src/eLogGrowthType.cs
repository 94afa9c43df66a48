/*
 * Defines three growth modes, numbered 0 to 2, stored in one byte.
 */
using System.Windows.Controls;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    public enum eLogGrowthType : byte
    {
        Append,
        NewAtStart,
        NewAtMax
    }
}
