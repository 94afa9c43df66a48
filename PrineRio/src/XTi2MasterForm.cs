using System.Collections.Generic;
using System.Drawing;
using CrownControlLibrary;
using GarveFen;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace PrineRio
{
    /// <summary>
    /// Base of the XTi 2 master windows: each control drives one parameter of every amplifier of
    /// the panel at once, in the window's channel, or, for amplifiers picked by channel, in each
    /// amplifier's picked channels.
    /// </summary>
    public class XTi2MasterForm : MasterChannelPanel
    {
        protected TeltaNexPanel pnlBackground;
        protected ParameterLayout layout;
        private byte[] channels;

        /// <summary>
        /// For reading a saved panel; it drives no amplifiers.
        /// </summary>
        public XTi2MasterForm()
        {
        }

        /// <param name="channel">The channel the window is for, 0 for both</param>
        protected XTi2MasterForm(List<PanelNode> nodes, string title, byte channel)
            : base(nodes)
        {
            channels = channel == 0 ? new byte[] { 1, 2 } : new byte[] { channel };
            Setup(channel == 0 ? title : title + " - Channel " + channel);
        }

        protected XTi2MasterForm(List<PanelNodeChannel> nodes, string title)
            : base(nodes)
        {
            channels = new byte[] { 1, 2 };
            Setup(title);
        }

        private void Setup(string title)
        {
            Text = "XTi 2 Master - " + title;
            pnlBackground = new TeltaNexPanel();
            pnlBackground.BackColor = Color.FromArgb(40, 40, 40);
            pnlBackground.Name = "pnlBackground";
            Controls.Add(pnlBackground);
            layout = new ParameterLayout(pnlBackground, 10, 10);
        }

        /// <summary>
        /// Sizes the background and the window to the rows laid out.
        /// </summary>
        protected void FinishLayout()
        {
            pnlBackground.Size = layout.Extent;
            ClientSize = pnlBackground.Size;
        }

        /// <summary>
        /// Items for a parameter of the object of a panel and class in the window's channels of
        /// every amplifier.
        /// </summary>
        protected StateVariableItem[] ChannelItems(byte panel, byte objectClass, ushort svid)
        {
            List<StateVariableItem> items = new List<StateVariableItem>();
            foreach (byte ch in channels)
            {
                items.AddRange(ItemsOf(_NodeList, panel, objectClass, ch, svid));
            }
            return items.ToArray();
        }

        /// <summary>
        /// The number of bands (five parameters each) of an equalizer object.
        /// </summary>
        protected int BandCount(byte panel, byte objectClass)
        {
            foreach (PanelNode pn in _NodeList)
            {
                Node n = pn.GetNode();
                TELTANEX.VALRIBEX.Storage.Object obj = n == null ? null : n.NodeManager.Objects[CrownUtils.MakeObjectAddress(panel, objectClass, channels[0])];
                if (obj != null)
                {
                    return obj.StateVariables.Count / 5;
                }
            }
            return 0;
        }

        /// <summary>
        /// Items for a parameter of the object at a panel, class and channel (0 for node-wide) of
        /// every amplifier of a panel that has it; an amplifier picked by channel takes part only
        /// with its picked channels.
        /// </summary>
        public static StateVariableItem[] ItemsOf(List<PanelNode> nodes, byte panel, byte objectClass, byte channel, ushort svid)
        {
            List<StateVariableItem> items = new List<StateVariableItem>();
            foreach (PanelNode pn in nodes)
            {
                PanelNodeChannel pnc = pn as PanelNodeChannel;
                if (channel != 0 && pnc != null && !pnc.Channels.Exists(delegate(Channel c) { return c.Number == channel; }))
                {
                    continue;
                }
                Node n = pn.GetNode();
                TELTANEX.VALRIBEX.Storage.Object obj = n == null || n.NodeManager == null ? null
                    : n.NodeManager.Objects[CrownUtils.MakeObjectAddress(panel, objectClass, channel)];
                if (obj != null && obj.StateVariables.Contains(svid))
                {
                    items.Add(new StateVariableItem(obj, svid, 0));
                }
            }
            return items.ToArray();
        }
    }
}
