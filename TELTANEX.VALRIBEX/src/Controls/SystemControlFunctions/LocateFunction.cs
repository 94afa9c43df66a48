/*
 * Switches a device's locate indication on or off. The device is found by address through the
 * NodeCollectionManager singleton and given the stored flag through Node.Locate. An address with
 * no node is logged and nothing else happens. The flag also feeds ToString and the ON_OFF_TAG
 * attribute through the same ON_STR and OFF_STR strings, so the shown text and the stored value
 * match.
 */
using System;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Turns a device's locate indication (its display flashing) on or off.
    /// </summary>
    public class LocateFunction : DeviceSystemFunction
    {
        public LocateFunction(ushort deviceAddress, bool isLocateOn)
            : base(deviceAddress)
        {
            _type = SystemFunctionType.Locate;
            _isLocateOn = isLocateOn;
        }

        /// <summary>
        /// Rebuilds the function from address and flag and carries IsOnFunction across.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new LocateFunction(_deviceAddress, _isLocateOn);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasLocate
        {
            get { return true; }
        }

        public override void Execute()
        {
            // The node is looked up on every run rather than cached, so the function acts on
            // whatever node holds the address at that moment.
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(_deviceAddress);
            if (node == null)
            {
                TeltaNexLog.Log(0, logType.LogOnce, logCategory.HardwareNetwork, logPriority.Medium, DateTime.Now,
                    "Locate Error", "Unable to find device at address " + _deviceAddress + ". ");
                return;
            }
            node.Locate(_isLocateOn);
        }

        /// <summary>
        /// For example "Locate -> 3 : Amp On".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + " " + (_isLocateOn ? ON_STR : OFF_STR);
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            w.WriteAttributeString(ON_OFF_TAG, _isLocateOn ? ON_STR : OFF_STR);
        }
    }
}
