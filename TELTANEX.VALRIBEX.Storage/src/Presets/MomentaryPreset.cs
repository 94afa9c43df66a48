using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Storage.Presets
{
    /// <summary>
    /// A temporary snapshot of a device's settings, for rules that change a device only while
    /// their condition holds: Store keeps the current value of every writeable parameter of the
    /// device, and Recall writes those values back and forgets the snapshot. Each device has at
    /// most one snapshot; storing again replaces it.
    /// </summary>
    public static class MomentaryPreset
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

        private static Dictionary<ushort, List<StoredValue>> _snapshots = new Dictionary<ushort, List<StoredValue>>();

        /// <summary>
        /// Keeps the current values of the device with this address. A device that is not found
        /// is ignored.
        /// </summary>
        public static void Store(ushort address)
        {
            Node node = DevicePreset.GetNode(address);
            if (node == null)
            {
                return;
            }

            List<StoredValue> values = new List<StoredValue>();
            foreach (VirtualDevice vd in node.VirtualDevices)
            {
                StoreObject(vd, values);
            }

            lock (_snapshots)
            {
                _snapshots[address] = values;
            }
        }

        /// <summary>
        /// Writes the values stored for the device with this address back and forgets them.
        /// Nothing happens when none are stored; values whose object or parameter is gone, or
        /// can no longer be written, are skipped and logged once.
        /// </summary>
        public static void Recall(ushort address)
        {
            List<StoredValue> values;
            lock (_snapshots)
            {
                if (!_snapshots.TryGetValue(address, out values))
                {
                    return;
                }
                _snapshots.Remove(address);
            }

            Node node = DevicePreset.GetNode(address);
            if (node == null)
            {
                TeltaNexLog.Log(address, logType.LogOnce, logCategory.Recall, logPriority.Medium, DateTime.Now,
                    "Momentary Preset", "Unable to find device at address " + address + ". ");
                return;
            }

            int skipped = 0;
            foreach (StoredValue value in values)
            {
                Object obj = FindObject(node, value.Address);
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
                sv.SetValue(typeof(MomentaryPreset), value.Value);
            }

            if (skipped > 0)
            {
                TeltaNexLog.Log(address, logType.Warning, logCategory.Recall, logPriority.Low, DateTime.Now,
                    "Momentary Preset", skipped + " parameter(s) of device " + DevicePreset.GetNodeString(node) +
                    " could not be restored.");
            }
        }

        /// <summary>
        /// Adds the writeable parameters of the object and of all objects below it.
        /// </summary>
        private static void StoreObject(Object obj, List<StoredValue> values)
        {
            IQNetAddress address = obj.IQAddress;
            foreach (StateVariable sv in obj.StateVariables)
            {
                if (sv.IsWriteable)
                {
                    StoredValue stored = new StoredValue();
                    stored.Address = address;
                    stored.SVID = sv.ID;
                    stored.Value = sv.Value;
                    values.Add(stored);
                }
            }
            foreach (Object child in obj.Objects)
            {
                StoreObject(child, values);
            }
        }

        /// <summary>
        /// The object at the address in the node: the virtual device itself for object 0, else
        /// the object below it; null when there is none.
        /// </summary>
        private static Object FindObject(Node node, IQNetAddress address)
        {
            VirtualDevice vd = node.VirtualDevices[address.vd];
            if (vd == null)
            {
                return null;
            }
            return (address.Obj == 0) ? vd : vd.FindObject(address.Obj);
        }
    }
}
