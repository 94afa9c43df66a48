namespace TELTANEX.VALRIBEX.Graphs
{
    /// <summary>
    /// The shape of a curve's handle (nub).
    /// </summary>
    public enum NubDrawStyle
    {
        CIRCLE,
        SQUARE,
        DIAMOND,
        POINTER
    }

    /// <summary>
    /// When a curve's handles are drawn: always, only while its curve is active, only while it
    /// is selected, or never.
    /// </summary>
    public enum NubDrawWhen
    {
        ALWAYS,
        ACTIVE,
        SELECTED,
        NEVER
    }

    /// <summary>
    /// Which handles are drawn: the primary one (frequency and gain), the secondary ones (Q or
    /// slope) or all.
    /// </summary>
    public enum NubDrawWhich
    {
        ALL,
        PRIMARY,
        SECONDARY
    }
}
