using System;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Utils
{
    public static class Utilities
    {
        /// <summary>
        /// Whether the two-channel amplifier at this address runs its outputs bridged (mono): state
        /// variable 1 of its output mode object (object address byte 1 = 120) is 1. Null when no
        /// device is known at the address or it has no output mode object.
        /// </summary>
        public static bool? DeviceIsBridgeMono(ushort address)
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(address);
            if (node == null)
                return null;

            FourByte fb = new FourByte();
            fb.b1 = 120;
            Storage.Object outputMode = node.FindObjectByAddress(new IQNetAddress(address, 0, fb.uval));
            if (outputMode == null)
                return null;
            return Convert.ToInt32(outputMode.StateVariables[1].Value) == 1;
        }
    }
}
