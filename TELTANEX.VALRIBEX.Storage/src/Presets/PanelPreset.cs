using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Storage.Presets
{
    /// <summary>
    /// One preset of a custom (or room) panel: its number and name, and the parameter values it
    /// stored. Recalling it writes those values back to the devices. The static members find
    /// panels and their presets through CustomPanels and RoomPanels (custom panels first).
    /// </summary>
    public class PanelPreset
    {
        /// <summary>
        /// One stored parameter value: the object address, the parameter ID and the value.
        /// </summary>
        private class StoredValue
        {
            public IQNetAddress Address;
            public ushort SVID;
            public object Value;
        }

        private FormId _panelId;
        private string _panelName;
        private int _number;
        private string _name;
        private List<StoredValue> _values = new List<StoredValue>();

        public PanelPreset(FormId panelId, string panelName, int number, string name)
        {
            _panelId = panelId;
            _panelName = panelName;
            _number = number;
            _name = name;
        }

        /// <summary>
        /// A copy of source (with its values) that belongs to another panel.
        /// </summary>
        internal PanelPreset(PanelPreset source, FormId panelId)
            : this(panelId, source.PanelName, source._number, source._name)
        {
            foreach (StoredValue value in source._values)
            {
                StoredValue copy = new StoredValue();
                copy.Address = new IQNetAddress(value.Address);
                copy.SVID = value.SVID;
                copy.Value = value.Value;
                _values.Add(copy);
            }
        }

        #region properties
        public FormId PanelId
        {
            get { return _panelId; }
        }

        /// <summary>
        /// The current name of the panel the preset belongs to (looked up by PanelId, so it
        /// follows renames), or the name it was made with when the panel is not found.
        /// </summary>
        public string PanelName
        {
            get
            {
                string name = null;
                if (_panelId != null)
                {
                    name = CustomPanels.PanelNameFromId(_panelId);
                    if (string.IsNullOrEmpty(name))
                    {
                        name = RoomPanels.PanelNameFromId(_panelId);
                    }
                }
                return string.IsNullOrEmpty(name) ? _panelName : name;
            }
        }

        public int Number
        {
            get { return _number; }
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The addresses of the devices this preset has values for, each once, in the order first
        /// stored.
        /// </summary>
        public List<ushort> NodeList
        {
            get
            {
                List<ushort> nodes = new List<ushort>();
                foreach (StoredValue value in _values)
                {
                    if (!nodes.Contains(value.Address.node))
                    {
                        nodes.Add(value.Address.node);
                    }
                }
                return nodes;
            }
        }
        #endregion

        /// <summary>
        /// Stores the current value of a parameter in this preset, replacing a value already
        /// stored for the same parameter. Parameters that are not in a device object are ignored.
        /// </summary>
        public void AddValue(StateVariable sv)
        {
            Object parent = (sv != null) ? sv.Parent as Object : null;
            if (parent == null)
            {
                return;
            }
            IQNetAddress address = parent.IQAddress;
            foreach (StoredValue value in _values)
            {
                if (value.SVID == sv.ID && value.Address == address)
                {
                    value.Value = sv.Value;
                    return;
                }
            }
            StoredValue stored = new StoredValue();
            stored.Address = address;
            stored.SVID = sv.ID;
            stored.Value = sv.Value;
            _values.Add(stored);
        }

        /// <summary>
        /// Writes the stored values to the parameters. Values whose device, object or parameter is
        /// gone, or whose parameter cannot be written, are skipped and logged once.
        /// </summary>
        public void Recall()
        {
            int skipped = 0;
            foreach (StoredValue value in _values)
            {
                Node node = NodeCollectionManager.Instance.GetNodeByAddress(value.Address.node);
                Object obj = (node != null) ? node.FindObjectByAddress(value.Address) : null;
                if (obj == null || !obj.StateVariables.Contains(value.SVID))
                {
                    skipped++;
                    continue;
                }
                StateVariable sv = obj.StateVariables[value.SVID];
                if (!sv.IsWriteable)
                {
                    skipped++;
                    continue;
                }
                sv.SetValue(this, value.Value);
            }

            if (skipped > 0)
            {
                TeltaNexLog.Log(0, logType.Warning, logCategory.Application, logPriority.Low, DateTime.Now,
                    "Panel Preset", "Preset '" + ToString() + "' of panel '" + _panelName + "': " + skipped +
                    " parameter(s) could not be recalled.");
            }
        }

        /// <summary>
        /// "Number : Name", the text preset lists show and FromString reads back.
        /// </summary>
        public override string ToString()
        {
            return _number + " : " + _name;
        }

        #region static lookups
        /// <summary>
        /// Reads a preset text of the form "Number : Name" (the name may be missing) for the panel
        /// with this name. Returns null when the text has no number.
        /// </summary>
        public static PanelPreset FromString(string panelName, string presetString)
        {
            if (string.IsNullOrEmpty(presetString))
            {
                return null;
            }
            string[] parts = presetString.Split(new char[] { ':' }, 2);
            int number;
            if (!int.TryParse(parts[0].Trim(), out number))
            {
                return null;
            }
            string name = (parts.Length > 1) ? parts[1].Trim() : "";
            return new PanelPreset(PanelIdFromName(panelName), panelName, number, name);
        }

        /// <summary>
        /// The id of the custom panel with this name, else of the room panel with this name, else
        /// null.
        /// </summary>
        public static FormId PanelIdFromName(string panelName)
        {
            FormId id = CustomPanels.PanelIdFromName(panelName);
            if (id == null)
            {
                id = RoomPanels.PanelIdFromName(panelName);
            }
            return id;
        }

        /// <summary>
        /// The names of the custom panels that have presets; an empty array when there are none.
        /// </summary>
        public static string[] GetPresetCustomPanelNames()
        {
            string[] names = (CustomPanels.Manager != null) ? CustomPanels.Manager.GetPresetCustomPanelNames() : null;
            return (names != null) ? names : new string[0];
        }

        /// <summary>
        /// The presets of the custom or room panel with this id, or null.
        /// </summary>
        public static PresetCollection GetPanelPresetCollection(FormId panelId)
        {
            if (panelId == null)
            {
                return null;
            }
            PresetCollection presets = null;
            if (CustomPanels.Manager != null)
            {
                presets = CustomPanels.Manager.GetPanelPresets(panelId);
            }
            if (presets == null && RoomPanels.Manager != null)
            {
                presets = RoomPanels.Manager.GetPanelPresets(panelId);
            }
            return presets;
        }

        /// <summary>
        /// The preset with this number of the panel with this name, or null.
        /// </summary>
        public static PanelPreset GetPreset(string panelName, int presetNumber)
        {
            PresetCollection presets = GetPanelPresetCollection(PanelIdFromName(panelName));
            return (presets != null) ? presets.GetPreset(panelName, presetNumber) : null;
        }

        /// <summary>
        /// Recalls the preset with this number of the panel with this id. A panel or preset that
        /// does not exist is logged and nothing is recalled.
        /// </summary>
        public static void RecallPanelPresetByName(FormId panelId, int presetNumber)
        {
            PanelPreset preset = FindPreset(panelId, presetNumber);
            if (preset == null)
            {
                TeltaNexLog.Log(0, logType.Warning, logCategory.Application, logPriority.Low, DateTime.Now,
                    "Panel Preset", "Preset " + presetNumber + " of panel " + panelId + " was not found.");
                return;
            }
            preset.Recall();
        }

        /// <summary>
        /// The addresses of the devices the preset with this number of the panel with this id
        /// holds values for; an empty list when there is no such panel or preset.
        /// </summary>
        public static List<ushort> GetPanelPresetNodeList(FormId panelId, int presetNumber)
        {
            PanelPreset preset = FindPreset(panelId, presetNumber);
            return (preset != null) ? preset.NodeList : new List<ushort>();
        }

        private static PanelPreset FindPreset(FormId panelId, int presetNumber)
        {
            PresetCollection presets = GetPanelPresetCollection(panelId);
            return (presets != null) ? presets.GetPreset(presetNumber) : null;
        }
        #endregion
    }
}
