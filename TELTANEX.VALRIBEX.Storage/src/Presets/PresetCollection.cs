using System.Collections;
using System.Collections.Generic;

namespace TELTANEX.VALRIBEX.Storage.Presets
{
    /// <summary>
    /// The presets of one panel, at most one per preset number, kept in number order.
    /// </summary>
    public class PresetCollection : IEnumerable<PanelPreset>
    {
        private FormId _panelId;
        private SortedList<int, PanelPreset> _presets = new SortedList<int, PanelPreset>();

        public PresetCollection(FormId panelId)
        {
            _panelId = panelId;
        }

        /// <summary>
        /// A copy of the presets of source (with their values) for the panel with panelId, as when
        /// a panel is duplicated. A null source gives an empty collection.
        /// </summary>
        public PresetCollection(PresetCollection source, FormId panelId)
            : this(panelId)
        {
            if (source != null)
            {
                foreach (PanelPreset preset in source._presets.Values)
                {
                    Add(new PanelPreset(preset, panelId));
                }
            }
        }

        /// <summary>
        /// The id of the panel the presets belong to.
        /// </summary>
        public FormId PanelId
        {
            get { return _panelId; }
        }

        public int Count
        {
            get { return _presets.Count; }
        }

        /// <summary>
        /// Adds a preset, replacing the one with the same number.
        /// </summary>
        public void Add(PanelPreset preset)
        {
            _presets[preset.Number] = preset;
        }

        /// <summary>
        /// Removes the preset with this number; false when there is none.
        /// </summary>
        public bool Remove(int presetNumber)
        {
            return _presets.Remove(presetNumber);
        }

        /// <summary>
        /// The preset with this number, or null.
        /// </summary>
        public PanelPreset GetPreset(int presetNumber)
        {
            PanelPreset preset;
            return _presets.TryGetValue(presetNumber, out preset) ? preset : null;
        }

        /// <summary>
        /// The preset with this number when it belongs to the panel with this name (any case), or
        /// null. An empty name matches any panel.
        /// </summary>
        public PanelPreset GetPreset(string panelName, int presetNumber)
        {
            PanelPreset preset = GetPreset(presetNumber);
            if (preset != null && !string.IsNullOrEmpty(panelName) &&
                !string.Equals(preset.PanelName, panelName, System.StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return preset;
        }

        public IEnumerator<PanelPreset> GetEnumerator()
        {
            return _presets.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
