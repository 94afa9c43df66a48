using System;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage.Presets;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Picks a panel and one of its presets. Presets are listed as "Number : Name", the text
    /// PanelPreset.ToString gives, so the number is read back from the chosen entry.
    /// </summary>
    public partial class SelectPanelPreset : Form
    {
        /// <summary>
        /// Lists the panels and selects the first.
        /// </summary>
        public SelectPanelPreset(string[] panels)
            : this(panels, null, null)
        {
        }

        /// <summary>
        /// Lists the panels and selects the given panel and preset; when the panel is not listed
        /// the first panel is selected, when the preset is not listed the first preset.
        /// </summary>
        public SelectPanelPreset(string[] panels, string selectedPanel, string selectedPreset)
        {
            InitializeComponent();

            _panelComboBox.BeginUpdate();
            if (panels != null)
            {
                foreach (string panel in panels)
                {
                    if (!string.IsNullOrEmpty(panel))
                    {
                        _panelComboBox.Items.Add(panel);
                    }
                }
            }
            _panelComboBox.EndUpdate();

            if (!SelectItem(_panelComboBox, selectedPanel) && _panelComboBox.Items.Count > 0)
            {
                _panelComboBox.SelectedIndex = 0;
            }
            // Selecting the panel filled the preset list.
            if (!SelectPreset(selectedPreset) && _presetComboBox.Items.Count > 0)
            {
                _presetComboBox.SelectedIndex = 0;
            }
            _okButton.Enabled = (_presetComboBox.Items.Count > 0);
        }

        /// <summary>
        /// The chosen panel's name, or "" when none is chosen.
        /// </summary>
        public string PanelName
        {
            get { return (_panelComboBox.SelectedItem != null) ? _panelComboBox.SelectedItem.ToString() : ""; }
        }

        /// <summary>
        /// The number of the chosen preset, 0 when none is chosen.
        /// </summary>
        public int PresetNumber
        {
            get
            {
                string preset = (_presetComboBox.SelectedItem != null) ? _presetComboBox.SelectedItem.ToString() : "";
                return SystemFunction.ParseIntFromString(preset);
            }
        }

        private void PanelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _presetComboBox.BeginUpdate();
            _presetComboBox.Items.Clear();
            PresetCollection presets = PanelPreset.GetPanelPresetCollection(PanelPreset.PanelIdFromName(PanelName));
            if (presets != null)
            {
                foreach (PanelPreset preset in presets)
                {
                    _presetComboBox.Items.Add(preset.ToString());
                }
            }
            _presetComboBox.EndUpdate();

            if (_presetComboBox.Items.Count > 0)
            {
                _presetComboBox.SelectedIndex = 0;
            }
            _okButton.Enabled = (_presetComboBox.Items.Count > 0);
        }

        /// <summary>
        /// Selects the preset whose entry is presetText, else the one with the number presetText
        /// starts with. Returns false when there is none.
        /// </summary>
        private bool SelectPreset(string presetText)
        {
            if (SelectItem(_presetComboBox, presetText))
            {
                return true;
            }
            int number = SystemFunction.ParseIntFromString(presetText);
            if (number > 0)
            {
                for (int i = 0; i < _presetComboBox.Items.Count; i++)
                {
                    if (SystemFunction.ParseIntFromString(_presetComboBox.Items[i].ToString()) == number)
                    {
                        _presetComboBox.SelectedIndex = i;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Selects the item whose text is text; returns false (selecting nothing new) when there
        /// is none.
        /// </summary>
        private static bool SelectItem(ComboBox comboBox, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    if (comboBox.Items[i].ToString() == text)
                    {
                        comboBox.SelectedIndex = i;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
