/*
 * Mutes or unmutes a whole device, picked by function type, and looks the node up by address each
 * time it runs. An address with no node is logged and skipped. The class overrides neither
 * ToString nor WriteXmlAttributes, so both come from DeviceSystemFunction.
 */
using System;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Mutes or unmutes all of a device's outputs; the function type (MuteDevice or UnmuteDevice)
    /// says which.
    /// </summary>
    public class MuteDeviceFunction : DeviceSystemFunction
    {
        public MuteDeviceFunction(ushort deviceAddress, SystemFunctionType functionType)
            : base(deviceAddress)
        {
            _type = functionType;
        }

        /// <summary>
        /// Passes the stored type back in, so mute and unmute survive copying, and carries
        /// IsOnFunction across.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new MuteDeviceFunction(_deviceAddress, _type);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override void Execute()
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(_deviceAddress);
            if (node == null)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.HardwareNetwork, logPriority.Medium, DateTime.Now,
                    "Mute Error", "Unable to find device at address " + _deviceAddress + ". ");
                return;
            }

            // Every type other than UnmuteDevice, MuteDevice included, goes to node.Mute().
            if (_type == SystemFunctionType.UnmuteDevice)
            {
                node.UnMute();
            }
            else
            {
                node.Mute();
            }
        }
    }
}
