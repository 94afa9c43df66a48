/*
 * Applies mute, unmute or solo to one input channel of a device found by address. Execute picks
 * the node call from the stored function type. A missing node is logged, and so is a node call
 * that returns false; the second entry carries the device address and the action's base text.
 * ToString and WriteXmlAttributes add the channel number to the base output.
 */
using System;
using System.Xml;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls.SystemControlFunctions
{
    /// <summary>
    /// Mutes, unmutes or solos one input channel of a device; the function type (MuteChannel,
    /// UnmuteChannel or SoloChannel) says which. The channel number is the 1-based number the
    /// channel lists show ("Number : Name").
    /// </summary>
    public class MuteChannelFunction : DeviceSystemFunction
    {
        /// <summary>
        /// The type is stored unchecked, and any value other than SoloChannel or UnmuteChannel
        /// makes Execute mute.
        /// </summary>
        public MuteChannelFunction(ushort deviceAddress, int channelNumber, SystemFunctionType functionType)
            : base(deviceAddress)
        {
            _type = functionType;
            _channelNumber = channelNumber;
        }

        /// <summary>
        /// Passes the stored type back in, so a copy of a solo stays a solo, and carries
        /// IsOnFunction across.
        /// </summary>
        public override SystemFunction Copy()
        {
            SystemFunction copy = new MuteChannelFunction(_deviceAddress, _channelNumber, _type);
            copy.IsOnFunction = IsOnFunction;
            return copy;
        }

        public override bool HasChannelNumber
        {
            get { return true; }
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

            bool done;
            // All three calls pass eChannelType.Input, so output channels are never addressed by
            // this function.
            if (_type == SystemFunctionType.SoloChannel)
            {
                done = node.Solo(_channelNumber, eChannelType.Input);
            }
            else if (_type == SystemFunctionType.UnmuteChannel)
            {
                done = node.UnMute(_channelNumber, eChannelType.Input);
            }
            else
            {
                done = node.Mute(_channelNumber, eChannelType.Input);
            }

            // Here the device address is the log's first argument, whereas the not-found case
            // passes 0. base.ToString() keeps the ", Channel n" suffix out of the text, so for
            // channel 2 on device 3 the message ends "could not apply <base text> to channel 2."
            if (!done)
            {
                TeltaNexLog.Log(_deviceAddress, logType.LogOnce, logCategory.HardwareNetwork, logPriority.Medium, DateTime.Now,
                    "Mute Error", "Device at address " + _deviceAddress + " could not apply " + base.ToString() +
                    " to channel " + _channelNumber + ". ");
            }
        }

        /// <summary>
        /// For example "Mute Channel -> 3 : Amp, Channel 2".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + ", Channel " + _channelNumber;
        }

        protected override void WriteXmlAttributes(XmlTextWriter w)
        {
            base.WriteXmlAttributes(w);
            // The channel number is written as its plain integer text, for example 2 as "2".
            w.WriteAttributeString(CHANNEL_NUMBER_TAG, _channelNumber.ToString());
        }
    }
}
