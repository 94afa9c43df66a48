using System.ComponentModel;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Picks a venue preset from a list of "Number : Name" entries.
    /// </summary>
    public partial class SelectVenuePresetControl : UserControl
    {
        public SelectVenuePresetControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chosen entry ("Number : Name"), or "" when none is chosen.
        /// </summary>
        [Browsable(false)]
        public string Preset
        {
            get { return (_presetComboBox.SelectedItem != null) ? _presetComboBox.SelectedItem.ToString() : ""; }
        }

        /// <summary>
        /// The number of the chosen venue preset, 0 when none is chosen.
        /// </summary>
        [Browsable(false)]
        public ushort PresetNum
        {
            get { return SystemFunction.ParseUShortFromString(Preset); }
        }

        /// <summary>
        /// Lists the venue presets and selects the one whose entry is currentPreset, or whose
        /// number is the number currentPreset starts with; otherwise the first.
        /// </summary>
        public void Populate(MasterVenueRecallCollection venueRecalls, string currentPreset)
        {
            _presetComboBox.BeginUpdate();
            _presetComboBox.Items.Clear();
            int selected = -1;
            ushort currentNumber = SystemFunction.ParseUShortFromString(currentPreset);
            if (venueRecalls != null)
            {
                foreach (MasterVenueRecall recall in venueRecalls)
                {
                    string entry = recall.ToString();
                    int index = _presetComboBox.Items.Add(entry);
                    if (selected < 0 && !string.IsNullOrEmpty(currentPreset) &&
                        (entry == currentPreset || (currentNumber > 0 && recall.Number == currentNumber)))
                    {
                        selected = index;
                    }
                }
            }
            _presetComboBox.EndUpdate();

            if (selected < 0 && _presetComboBox.Items.Count > 0)
            {
                selected = 0;
            }
            _presetComboBox.SelectedIndex = selected;
        }
    }
}
