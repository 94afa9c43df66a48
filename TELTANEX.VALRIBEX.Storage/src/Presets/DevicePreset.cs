using System;
using System.Collections;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Storage.Presets
{
    /// <summary>
    /// The presets devices keep themselves. A device's presets are the entries of its venue action
    /// table, numbered from 1; recalling one asks the device (through its node manager) to run
    /// that entry. Devices are shown as "Address : Name" and presets as "Number : Name", and the
    /// number before the text is what is read back.
    /// </summary>
    public static class DevicePreset
    {
        /// <summary>
        /// The devices of the venue that are not taken out, in address order.
        /// </summary>
        public static ArrayList GetNodeList()
        {
            ArrayList nodes = new ArrayList();
            NodeCollectionManager manager = NodeCollectionManager.Instance;
            if (manager == null)
            {
                return nodes;
            }
            foreach (ushort address in manager.AddressList)
            {
                Node node = manager.GetNodeByAddress(address);
                if (node != null && !node.IsRemoved)
                {
                    nodes.Add(node);
                }
            }
            return nodes;
        }

        /// <summary>
        /// The device with this address, or null.
        /// </summary>
        public static Node GetNode(ushort address)
        {
            NodeCollectionManager manager = NodeCollectionManager.Instance;
            return (manager != null) ? manager.GetNodeByAddress(address) : null;
        }

        /// <summary>
        /// "Address : Name", for example "3 : Amp"; "" for no device.
        /// </summary>
        public static string GetNodeString(Node node)
        {
            if (node == null)
            {
                return "";
            }
            return node.Address + " : " + node.Name;
        }

        /// <summary>
        /// Recalls the preset with this number (the number of the entry of its venue action table)
        /// in the device with this address. A device that is missing, busy or not built yet, or a
        /// number the device does not offer, is logged and nothing is recalled.
        /// </summary>
        public static void RecallNodePreset(ushort address, ushort presetNumber)
        {
            Node node = GetNode(address);
            if (node == null || node.IsRemoved)
            {
                TeltaNexLog.Log(address, logType.LogOnce, logCategory.Recall, logPriority.Medium, DateTime.Now,
                    "Recall Preset Error", "Unable to find device at address " + address + ". ");
                return;
            }
            if (node.Busy)
            {
                TeltaNexLog.Log(address, logType.LogOnce, logCategory.Recall, logPriority.Medium, DateTime.Now,
                    "Recall Preset Error", "Device at address " + address + " is busy. ");
                return;
            }
            if (node.NodeManager == null)
            {
                TeltaNexLog.Log(address, logType.LogOnce, logCategory.Recall, logPriority.Medium, DateTime.Now,
                    "Recall Preset Error", "Device at address " + address + " is not loaded. ");
                return;
            }

            // The device's venue action table says what the number stands for; a device whose
            // model lists no actions is sent a plain local recall of that number.
            byte action = (byte)eAction.LocalRecall;
            byte vdIndex = 0;
            VenueActionTable actions = node.NodeManager.PossibleVenueActions;
            if (actions != null && actions.Count > 0)
            {
                Storage.Action entry = actions[presetNumber];
                if (entry == null || entry.LocalAction == eAction.NONE)
                {
                    TeltaNexLog.Log(address, logType.LogOnce, logCategory.Recall, logPriority.Medium, DateTime.Now,
                        "Recall Preset Error", "Device " + GetNodeString(node) + " has no preset " + presetNumber + ". ");
                    return;
                }
                action = (byte)entry.LocalAction;
                vdIndex = entry.VdIndex;
            }

            try
            {
                if (!node.NodeManager.SendRecall(action, presetNumber, vdIndex))
                {
                    TeltaNexLog.Log(address, logType.Warning, logCategory.Recall, logPriority.Medium, DateTime.Now,
                        "Recall Preset Error", "Preset " + presetNumber + " of device " + GetNodeString(node) + " was not recalled.");
                }
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(ex, "Recall Preset Error");
            }
        }

        /// <summary>
        /// Recalls a preset given as texts: the device as "Address : Name" (or just the address)
        /// and the preset as "Number : Name" (or "Number Name", or just the number). Texts that do
        /// not start with a number are logged and nothing is recalled.
        /// </summary>
        public static void RecallNodePreset(string node, string preset)
        {
            ushort address = ParseLeadingNumber(node);
            ushort presetNumber = ParseLeadingNumber(preset);
            if (address == 0 || presetNumber == 0)
            {
                TeltaNexLog.Log(address, logType.LogOnce, logCategory.Recall, logPriority.Medium, DateTime.Now,
                    "Recall Preset Error", "Preset '" + preset + "' of device '" + node + "' is not a valid preset.");
                return;
            }
            RecallNodePreset(address, presetNumber);
        }

        /// <summary>
        /// The number the text starts with (spaces before it are skipped), for example 12 for
        /// "12 : Amp"; 0 when there is none or it does not fit a ushort.
        /// </summary>
        private static ushort ParseLeadingNumber(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            string trimmed = text.TrimStart();
            int length = 0;
            while (length < trimmed.Length && char.IsDigit(trimmed[length]))
            {
                length++;
            }
            ushort number;
            if (length == 0 || !ushort.TryParse(trimmed.Substring(0, length), out number))
            {
                return 0;
            }
            return number;
        }
    }
}
