using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// The per-channel controls of a device's row on the monitor panel: a level meter for each
    /// input channel (Input Sig), a level meter for each output channel (Output Sig) and a mute
    /// button under it (Mute), bound to the state variables the device gives its channels.
    /// </summary>
    public partial class CustomMonitorWizard
    {
        private const int CHANNEL_METER_HEIGHT = 60;
        private const int INPUT_CHANNELS_X = 190;
        private const int OUTPUT_CHANNELS_X = 460;
        private const int CHANNEL_STEP = 32;

        private void GenerateInputControls(ControlPanelForm mdi, IDesignerHost host, Device d, int count)
        {
            if (d.DeviceFunctions.InputSignal)
            {
                GenerateMeters(host, d, count, eChannelType.Input, INPUT_CHANNELS_X);
            }
        }

        private void GenerateOutputControls(ControlPanelForm mdi, IDesignerHost host, Device d, int count)
        {
            if (d.DeviceFunctions.OutputSignal)
            {
                GenerateMeters(host, d, count, eChannelType.Output, OUTPUT_CHANNELS_X);
            }
            if (d.DeviceFunctions.Mute)
            {
                int x = OUTPUT_CHANNELS_X;
                foreach (ChannelSV channelSV in ChannelSVs(d, eChannelType.Output, eChannelSvType.MUTE))
                {
                    TeltaNexOnOffButton button = (TeltaNexOnOffButton)host.CreateComponent(typeof(TeltaNexOnOffButton));
                    button.SuspendLayout();
                    button.Location = new System.Drawing.Point(x - 4, SPACING * count + CHANNEL_METER_HEIGHT + 14);
                    button.Size = new System.Drawing.Size(CHANNEL_STEP - 4, 14);
                    button.Font = new System.Drawing.Font("Arial", 6F);
                    button.OnText = "Mute";
                    button.OffText = "Mute";
                    button.OnColor = System.Drawing.Color.Red;
                    button.AddStateVariables(new List<StateVariableItem> { GetStateVariableItem(channelSV) });
                    controls.Add(button);
                    button.ResumeLayout();
                    x += CHANNEL_STEP;
                }
            }
        }

        /// <summary>
        /// One meter a channel of the type, left to right from x in the device's row: fast meters
        /// when the user asked for them.
        /// </summary>
        private void GenerateMeters(IDesignerHost host, Device d, int count, eChannelType type, int x)
        {
            foreach (ChannelSV channelSV in ChannelSVs(d, type, eChannelSvType.VIEW))
            {
                TeltaNexMeterBase meter = (TeltaNexMeterBase)host.CreateComponent(_fastMeterCheckBox.Checked ? typeof(TeltaNexFastMeter) : typeof(TeltaNexSegMeter));
                meter.SuspendLayout();
                meter.Location = new System.Drawing.Point(x, SPACING * count + 10);
                meter.Size = new System.Drawing.Size(14, CHANNEL_METER_HEIGHT);
                meter.AddStateVariables(new List<StateVariableItem> { GetStateVariableItem(channelSV) });
                controls.Add(meter);
                meter.ResumeLayout();
                x += CHANNEL_STEP;
            }
        }

        /// <summary>
        /// The state variables of one purpose that the device's channels of a type have, in
        /// channel order.
        /// </summary>
        private List<ChannelSV> ChannelSVs(Device d, eChannelType type, eChannelSvType svType)
        {
            List<ChannelSV> channelSVs = new List<ChannelSV>();
            Node node = GetNode(d.Address);
            foreach (Channel channel in d.ChannelCollection)
            {
                ChannelSV channelSV = (channel.Type == type) ? node.NodeManager.ChannelTable.GetChannelSV(channel.Number, type, svType) : null;
                if (channelSV != null)
                {
                    channelSVs.Add(channelSV);
                }
            }
            return channelSVs;
        }
    }
}
