using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Picks a device and one of its presets. Devices are listed as "Address : Name" and presets as
    /// "Number : Name", so the numbers can be read back with SystemFunction.ParseUShortFromString.
    /// The presets of a device are the preset recalls of its venue action table.
    /// </summary>
    public partial class SelectNodePresetControl : UserControl
    {
        public SelectNodePresetControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chosen device text ("Address : Name"), or "" when none is chosen. Setting it selects
        /// the device with that text, or nothing.
        /// </summary>
        [Browsable(false)]
        public string Device
        {
            get { return (_deviceComboBox.SelectedItem != null) ? _deviceComboBox.SelectedItem.ToString() : ""; }
            set { SelectItem(_deviceComboBox, value); }
        }

        /// <summary>
        /// The chosen preset text ("Number : Name"), or "" when none is chosen. Setting it selects
        /// the preset with that text of the chosen device, or nothing.
        /// </summary>
        [Browsable(false)]
        public string Preset
        {
            get { return (_presetComboBox.SelectedItem != null) ? _presetComboBox.SelectedItem.ToString() : ""; }
            set { SelectItem(_presetComboBox, value); }
        }

        /// <summary>
        /// Lists the devices (Node objects or device texts) and selects the first.
        /// </summary>
        public void Populate(ArrayList nodes)
        {
            Populate(nodes, null, null);
        }

        /// <summary>
        /// Lists the devices and selects the given device and preset; when the device is not
        /// listed the first device is selected, when the preset is not listed the first preset.
        /// </summary>
        public void Populate(ArrayList nodes, string selectedNode, string selectedPreset)
        {
            _deviceComboBox.BeginUpdate();
            _deviceComboBox.Items.Clear();
            if (nodes != null)
            {
                foreach (object item in nodes)
                {
                    Node node = item as Node;
                    if (node != null)
                    {
                        _deviceComboBox.Items.Add(node.Address + " : " + node.Name);
                    }
                    else if (item != null)
                    {
                        _deviceComboBox.Items.Add(item.ToString());
                    }
                }
            }
            _deviceComboBox.EndUpdate();

            if (!SelectItem(_deviceComboBox, selectedNode) && _deviceComboBox.Items.Count > 0)
            {
                _deviceComboBox.SelectedIndex = 0;
            }
            // Selecting the device filled the preset list.
            if (!SelectItem(_presetComboBox, selectedPreset) && _presetComboBox.Items.Count > 0)
            {
                _presetComboBox.SelectedIndex = 0;
            }
        }

        private void DeviceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillPresets(SystemFunction.ParseUShortFromString(Device));
        }

        /// <summary>
        /// Lists the local preset recalls of the device's venue action table, in number order.
        /// </summary>
        private void FillPresets(ushort nodeAddress)
        {
            _presetComboBox.BeginUpdate();
            _presetComboBox.Items.Clear();

            Node node = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddress);
            if (node != null && node.NodeManager != null && node.NodeManager.PossibleVenueActions != null)
            {
                int count = node.NodeManager.PossibleVenueActions.Count;
                int found = 0;
                // The table is keyed by recall number (from 1), not necessarily without gaps.
                for (int number = 1; number <= ushort.MaxValue && found < count; number++)
                {
                    if (node.NodeManager.PossibleVenueActions.Contains((ushort)number))
                    {
                        found++;
                        Storage.Action action = node.NodeManager.PossibleVenueActions[(ushort)number];
                        if (action.LocalAction == eAction.LocalRecall)
                        {
                            _presetComboBox.Items.Add(number + " : " + action.sLocalRecall);
                        }
                    }
                }
            }

            _presetComboBox.EndUpdate();
            if (_presetComboBox.Items.Count > 0)
            {
                _presetComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Selects the item whose text is text; selects nothing and returns false when there is
        /// none.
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
            comboBox.SelectedIndex = -1;
            return false;
        }
    }
}
