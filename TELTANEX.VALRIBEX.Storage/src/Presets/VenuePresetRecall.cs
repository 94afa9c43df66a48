using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Storage.Presets
{
    /// <summary>
    /// Recalls venue presets: a venue preset names, for each device, the entry of the device's
    /// venue action table to run, and recalling it runs all of them. The venue presets of the open
    /// venue are the ones the host puts in VenueRecalls (when it loads a venue file).
    /// </summary>
    public static class VenuePresetRecall
    {
        private static MasterVenueRecallCollection _venueRecalls;

        /// <summary>
        /// The venue presets of the open venue; null while no venue is open.
        /// </summary>
        public static MasterVenueRecallCollection VenueRecalls
        {
            get { return _venueRecalls; }
            set { _venueRecalls = value; }
        }

        /// <summary>
        /// Runs, on every device of the venue preset with this number, its venue action. Devices
        /// that are missing or busy are logged and skipped; the others are still recalled. An
        /// unknown number is logged and nothing is recalled.
        /// </summary>
        public static void RecallVenuePreset(ushort presetNumber)
        {
            MasterVenueRecall recall = FindRecall(presetNumber);
            if (recall == null)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.Recall, logPriority.Medium, DateTime.Now,
                    "Venue Recall Error", "Venue preset " + presetNumber + " was not found.");
                return;
            }

            // A copy, so the venue preset may change while the devices are recalled.
            List<KeyValuePair<ushort, ushort>> nodeRecalls = new List<KeyValuePair<ushort, ushort>>(recall.NodeRecalls);
            foreach (KeyValuePair<ushort, ushort> nodeRecall in nodeRecalls)
            {
                // Action 0 means the device does nothing for this venue preset.
                if (nodeRecall.Value > 0)
                {
                    DevicePreset.RecallNodePreset(nodeRecall.Key, nodeRecall.Value);
                }
            }
        }

        private static MasterVenueRecall FindRecall(ushort presetNumber)
        {
            MasterVenueRecallCollection recalls = _venueRecalls;
            if (recalls == null || presetNumber == 0)
            {
                return null;
            }
            foreach (MasterVenueRecall recall in recalls)
            {
                if (recall.Number == presetNumber)
                {
                    return recall;
                }
            }
            return null;
        }
    }
}
