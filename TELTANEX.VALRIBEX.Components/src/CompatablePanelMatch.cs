namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// How master panel types are matched to a set of devices: a type that supports any one of
    /// them, or only a type that supports all of them.
    /// </summary>
    public enum CompatablePanelMatch
    {
        MATCH_ONE,
        MATCH_ALL
    }
}
