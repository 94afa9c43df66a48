namespace TELTANEX.VALRIBEX.Storage.Presets
{
    /// <summary>
    /// The keeper of a kind of user-built panels (custom panels, room panels), registered in
    /// CustomPanels.Manager (by the custom panel model) or RoomPanels.Manager. Lookups by name and
    /// by id, and the panels' presets.
    /// </summary>
    public interface ICustomPanelManager
    {
        /// <summary>
        /// The id of the panel with this name, or null.
        /// </summary>
        FormId PanelIdFromName(string panelName);

        /// <summary>
        /// The name of the panel with this id, or null.
        /// </summary>
        string PanelNameFromId(FormId panelId);

        /// <summary>
        /// The names of all panels.
        /// </summary>
        string[] GetCustomPanelNames();

        /// <summary>
        /// The names of the panels that have at least one preset.
        /// </summary>
        string[] GetPresetCustomPanelNames();

        /// <summary>
        /// The presets of the panel with this id, or null when there is no such panel.
        /// </summary>
        PresetCollection GetPanelPresets(FormId panelId);
    }
}
