using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Which panel presets have been stored into which devices (so a device can recall them by
    /// itself), kept per device address. A panel preset is named by its panel's name and its
    /// number, as a PresetDescriptor.
    /// </summary>
    public class StoredPanelPresetTable
    {
        private static StoredPanelPresetTable _instance = new StoredPanelPresetTable();

        private SortedList<ushort, List<PresetDescriptor>> _table = new SortedList<ushort, List<PresetDescriptor>>();

        private StoredPanelPresetTable()
        {
        }

        /// <summary>
        /// The one table of the program.
        /// </summary>
        public static StoredPanelPresetTable Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Records that the panel preset is stored in the device with this address. Returns false
        /// (and records nothing) for no preset, or when the device already has it.
        /// </summary>
        public bool Add(PresetDescriptor presetDescriptor, ushort nodeAddress)
        {
            if (presetDescriptor == null)
            {
                return false;
            }
            lock (_table)
            {
                List<PresetDescriptor> presets;
                if (!_table.TryGetValue(nodeAddress, out presets))
                {
                    presets = new List<PresetDescriptor>();
                    _table.Add(nodeAddress, presets);
                }
                if (IndexOf(presets, presetDescriptor.PanelName, presetDescriptor.PresetNumber) >= 0)
                {
                    return false;
                }
                presets.Add(presetDescriptor);
                return true;
            }
        }

        /// <summary>
        /// Forgets the given panel presets in every device, as when their panel is deleted.
        /// Devices left with no stored preset are dropped from the table.
        /// </summary>
        public void RemovePresets(PresetCollection presets)
        {
            if (presets == null)
            {
                return;
            }
            lock (_table)
            {
                foreach (PanelPreset preset in presets)
                {
                    foreach (List<PresetDescriptor> stored in _table.Values)
                    {
                        int index;
                        while ((index = IndexOf(stored, preset.PanelName, preset.Number)) >= 0)
                        {
                            stored.RemoveAt(index);
                        }
                    }
                }

                List<ushort> empty = new List<ushort>();
                foreach (KeyValuePair<ushort, List<PresetDescriptor>> entry in _table)
                {
                    if (entry.Value.Count == 0)
                    {
                        empty.Add(entry.Key);
                    }
                }
                foreach (ushort address in empty)
                {
                    _table.Remove(address);
                }
            }
        }

        /// <summary>
        /// The index of the preset with this panel name (any case) and number, or -1.
        /// </summary>
        private static int IndexOf(List<PresetDescriptor> presets, string panelName, int presetNumber)
        {
            for (int i = 0; i < presets.Count; i++)
            {
                if (presets[i].PresetNumber == presetNumber &&
                    string.Equals(presets[i].PanelName, panelName, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
