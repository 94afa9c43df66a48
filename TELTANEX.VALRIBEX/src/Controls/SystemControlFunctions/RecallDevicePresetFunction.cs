/*
 * Recalls a device's stored preset when the function runs. The node is looked up by its network
 * address and checked to be present and not busy, and only then are the address and preset number
 * passed to DevicePreset.RecallNodePreset. Copy rebuilds the function from the same address,
 * preset number and control. ToString and WriteXmlAttributes add the preset number to what the
 * base class produces.
 */
using System;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Recalls one of a device's own presets. The control the function is on is kept so copies
    /// stay tied to it.
    /// </summary>
    public class RecallDevicePresetFunction : DeviceSystemFunction
    {
        private TeltaNexControl _parentControl;

        public RecallDevicePresetFunction(ushort deviceAddress, ushort presetNumber, TeltaNexControl parentControl)
            : base(deviceAddress)
        {
            _type = SystemFunctionType.RecallDevicePreset;
            _presetNumber = presetNumber;
            _parentControl = parentControl;
        }

        public override SystemFunction Copy()
        {
            SystemFunction copy = new RecallDevicePresetFunction(_deviceAddress, _presetNumber, _parentControl);
            // The constructor does not set IsOnFunction, so it is carried over here; without this
            // the copy would lose it.
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasPresetNumber
        {
            get { return true; }
        }

        /// <summary>
        /// A missing or busy device is logged and nothing is recalled.
        /// </summary>
        public override void Execute()
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(_deviceAddress);
            if (node == null)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.HardwareNetwork, logPriority.Medium, DateTime.Now,
                    "Recall Preset Error", "Unable to find device at address " + _deviceAddress + ". ");
                return;
            }
            if (node.Busy)
            {
                TeltaNexLog.Log(_deviceAddress, logType.LogOnce, logCategory.HardwareNetwork, logPriority.Medium, DateTime.Now,
                    "Recall Preset Error", "Device at address " + _deviceAddress + " is busy. ");
                return;
            }
            Storage.Presets.DevicePreset.RecallNodePreset(_deviceAddress, _presetNumber);
        }

        /// <summary>
        /// For example "Recall Device Preset -> 3 : Amp, Preset 2".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + ", Preset " + _presetNumber;
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            // The preset number is a ushort and can't be null, so this attribute is written every
            // time, zero included, unlike the panel-name or file attributes that are skipped when
            // null.
            w.WriteAttributeString(PRESET_NUMBER_TAG, _presetNumber.ToString());
        }
    }
}
