/*
 * Lists the straight and curved line shapes and the brush fill styles that graphics controls
 * choose from. The line shapes carry display strings.
 */
using System.ComponentModel;

namespace TELTANEX.VALRIBEX.GraphicsControls
{
    public enum StraightLineTypes
    {
        [Description("Horizontal")]
        Horizontal = 0,
        [Description("Vertical")]
        Vertical,
        [Description("Diagonal Descending")]
        DiagonalDescending,
        [Description("Diagonal Ascending")]
        DiagonalAscending
    }
    public enum CurvedLineTypes
    {
        [Description("Lower Left Quarter Circle")]
        LowerLeftQuarterCircle = 0,
        [Description("Lower Right Quarter Circle")]
        LowerRightQuarterCircle,
        [Description("Upper Left Quarter Circle")]
        UpperLeftQuarterCircle,
        [Description("Upper Right Quarter Circle")]
        UpperRightQuarterCircle
    }
    /// <summary>
    /// Unlike fPaintStyle in Controls, this enum has no descriptions and adds EmptyBrush as value
    /// 2.
    /// </summary>
    public enum PaintStyle
    {
        SolidBrush,
        GradientBrush,
        EmptyBrush
    }
}
