/*
 * A static facade that controls call for node channel names, panel presets, custom and master
 * panel names, and venue recall types. Each request is forwarded to the node collection, preset
 * storage or the panel enumerator, and the panel preset dialog is shown where a choice is needed.
 * Missing nodes, panels or enumerators become null, an empty array or eAction.NONE. The panel
 * enumerator is static state that must be assigned before the master panel calls return anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

// For Presets
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Storage.Presets;
using TELTANEX.VALRIBEX.Controls.Interfaces;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Sytem Function Mediator
    /// </summary>
    public sealed class SystemFunctionMediator
    {
        /// <summary>
        /// Shared by every caller; while it is null, the master panel methods return an empty array
        /// or null.
        /// </summary>
        private static ISupportPanelEnumeration _panelEnumerator;

        public static ISupportPanelEnumeration PanelEnumerator
        {
            get { return _panelEnumerator; }
            set { _panelEnumerator = value; }
        }

        // Node stuff
        public static string[] GetNodeChannelNames(UInt16 nodeAddress)
        {
            // An unknown address gives an empty array rather than null.
            Node nodeEntry = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddress);

            if (nodeEntry != null)
            {
                // Create a list of channel names to return to the caller
                List<string> channelNames = new List<string>();

                foreach (Channel channel in nodeEntry.NodeManager.ChannelTable.Collection)
                {
                    // Only output input channels.
                    if (channel.Type == eChannelType.Input)
                    {
                        // Each name is built as the number, then " : ", then the name; a channel
                        // numbered 3 and named Mic gives "3 : Mic".
                        string name = GetNodeChannelName(channel);

                        if (!String.IsNullOrEmpty(name))
                        {
                            channelNames.Add(name);
                        }
                    }
                }

                return channelNames.ToArray();
            }

            return new string[0];
        }

        /// <summary>
        /// Gets a specific channel name for a node
        /// </summary>
        /// <param name="nodeAddress">Address of node</param>
        /// <param name="channelNum">Zero Based [0 - 63]</param>
        /// <returns></returns>
        public static string GetNodeChannelName(UInt16 nodeAddress, int channelNum)
        {
            Node nodeEntry = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddress);

            if (nodeEntry != null)
            {
                // Looks the channel up by number among the input channels only.
                Channel channel = nodeEntry.NodeManager.ChannelTable[channelNum, eChannelType.Input];

                return GetNodeChannelName(channel);
            }

            return null;
        }

        private static string GetNodeChannelName(Channel channel)
        {
            // A null channel yields null, which the list builder above leaves out.
            if (channel == null)
                return null;

            return String.Format("{0} : {1}", channel.Number, channel.Name);
        }

        // Panel Stuff
        public static string[] GetPresetPanelNames()
        {
            return TELTANEX.VALRIBEX.Storage.Presets.PanelPreset.GetPresetCustomPanelNames();
        }

        public static PresetCollection GetPanelPresets(FormId panelId)
        {
            return TELTANEX.VALRIBEX.Storage.Presets.PanelPreset.GetPanelPresetCollection(panelId);
        }

        public static PresetCollection GetPanelPresets(string panelName)
        {
            // A panel name that does not resolve to a FormId gives null.
            FormId formId = TELTANEX.VALRIBEX.Storage.Presets.PanelPreset.PanelIdFromName(panelName);

            if (formId != null)
                return TELTANEX.VALRIBEX.Storage.Presets.PanelPreset.GetPanelPresetCollection(formId);

            return null;
        }

        public static PresetDescriptor ChoosePanelPreset()
        {
            // Asks the dialog for an empty panel name and preset 0 as the starting point.
            return ChoosePanelPreset(String.Empty, 0);
        }

        public static PresetDescriptor ChoosePanelPreset(string panelName, int presetNumber)
        {
            SelectPanelPreset spp;

            string[] panels = TELTANEX.VALRIBEX.Storage.Presets.PanelPreset.GetPresetCustomPanelNames();

            TELTANEX.VALRIBEX.Storage.Presets.PanelPreset preset = TELTANEX.VALRIBEX.Storage.Presets.PanelPreset.GetPreset(panelName, presetNumber);

            // When the requested preset exists, the dialog opens with its panel and preset text
            // preselected; otherwise it lists the panels with nothing selected.
            if (preset != null)
            {
                spp = new SelectPanelPreset(panels, preset.PanelName, preset.ToString());
            }
            else
            {
                spp = new SelectPanelPreset(panels);
            }

            // After OK, the chosen panel and number are looked up again, and a descriptor is
            // returned only if that preset exists; Cancel or a missing preset returns null.
            if (DialogResult.OK == spp.ShowDialog())
            {
                preset = TELTANEX.VALRIBEX.Storage.Presets.PanelPreset.GetPreset(spp.PanelName, spp.PresetNumber);

                if (preset != null)
                {
                    PresetDescriptor presetDesc = new PresetDescriptor(spp.PanelName, spp.PresetNumber);

                    return presetDesc;
                }
            }

            return null;
        }

        public static bool AddPanelPresetToDevice(PresetDescriptor presetDescriptor, UInt16 nodeAddress)
        {
            // Returns whatever StoredPanelPresetTable reports for adding this descriptor under the
            // node address.
            return StoredPanelPresetTable.Instance.Add(presetDescriptor, nodeAddress);
        }

        public static void RecallPanelPreset(FormId panelId, int presetNumber)
        {
            TELTANEX.VALRIBEX.Storage.Presets.PanelPreset.RecallPanelPresetByName(panelId, presetNumber);
        }

        // Custom Panel Stuff
        public static string[] GetCustomPanelNames()
        {
            return CustomPanels.GetCustomPanelNames();
        }

        public static string ChooseCustomPanel()
        {
            // No dialog is shown: the first custom panel name is returned, or null when there are
            // none.
            string[] customs = CustomPanels.GetCustomPanelNames();

            if (customs != null && customs.Length > 0) return customs[0];

            return null;
        }

        // Master Panel Selectors
        public static string[] GetMasterPanelNames()
        {
            if (_panelEnumerator != null)
                return _panelEnumerator.GetMasterPanelNames().ToArray();

            return new string[0];
        }

        public static string GetMasterPanelName(FormId formId)
        {
            if (_panelEnumerator != null)
                return _panelEnumerator.GetMasterPanelName(formId);

            return null;
        }

        public static FormId GetMasterPanelFormId(string panelName)
        {
            FormId formId = null;

            if (_panelEnumerator != null)
                formId = _panelEnumerator.GetMasterPanelFormId(panelName);

            // An empty FormId from the enumerator is treated the same as no match and returned as
            // null.
            if (formId != null && !formId.IsEmpty)
                return formId;

            return null;
        }

        public static string ChooseMasterPanel()
        {
            List<string> panelNames = null;

            if (_panelEnumerator != null)
            {
                // Like ChooseCustomPanel, this picks the first master panel name without
                // prompting; the result is null when there is no enumerator or no names.
                panelNames = _panelEnumerator.GetMasterPanelNames();

                if (panelNames != null && panelNames.Count > 0) return (panelNames[0]);
            }

            return null;
        }

        // Venue Recall Commands
        public static eAction GetRecallType(UInt16 nodeAddress, UInt16 recallNumber)
        {
            // Every link from the node manager down to the venue table is checked for null. Any
            // gap, or a recall number missing from PossibleVenueActions, ends in eAction.NONE.
            if (NodeCollectionManager.Instance != null)
            {
                Node node = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddress);

                if (node != null && node.NodeManager != null && node.NodeManager.VenueTable != null)
                {
                    if (node.NodeManager.PossibleVenueActions.Contains(recallNumber))
                    {
                        // The recall number is both the Contains key and the indexer key, so the
                        // action returned is the one registered under that number.
                        TELTANEX.VALRIBEX.Storage.Action action = node.NodeManager.PossibleVenueActions[recallNumber];

                        return action.LocalAction;
                    }
                }
            }

            return eAction.NONE;
        }
    }
}
