namespace TELTANEX.VALRIBEX.Storage.Presets
{
    /// <summary>
    /// Finds room panels by name or id through the manager the host registers in Manager. While no
    /// manager is registered every lookup finds nothing: null ids and names, no panel names.
    /// </summary>
    public static class RoomPanels
    {
        private static ICustomPanelManager _manager;

        /// <summary>
        /// The keeper of the panels; null until the host sets it.
        /// </summary>
        public static ICustomPanelManager Manager
        {
            get { return _manager; }
            set { _manager = value; }
        }

        /// <summary>
        /// The id of the panel with this name, or null when there is none (or no name).
        /// </summary>
        public static FormId PanelIdFromName(string panelName)
        {
            if (_manager == null || string.IsNullOrEmpty(panelName))
            {
                return null;
            }
            return _manager.PanelIdFromName(panelName);
        }

        /// <summary>
        /// The name of the panel with this id, or null when there is none.
        /// </summary>
        public static string PanelNameFromId(FormId panelId)
        {
            if (_manager == null || panelId == null)
            {
                return null;
            }
            return _manager.PanelNameFromId(panelId);
        }

        /// <summary>
        /// The names of all panels; an empty array when there are none.
        /// </summary>
        public static string[] GetCustomPanelNames()
        {
            string[] names = (_manager != null) ? _manager.GetCustomPanelNames() : null;
            return (names != null) ? names : new string[0];
        }
    }
}
