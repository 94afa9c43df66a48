namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Implemented by panels that can store and recall panel presets.
    /// </summary>
    public interface IDoPanelPresets
    {
        /// <summary>
        /// True when the panel offers panel presets.
        /// </summary>
        bool DoPanelPresets { get; }
    }
}
