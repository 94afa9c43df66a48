using System.Drawing;
using CrownControlLibrary;
using GalveVio;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// Base of the two-channel amplifiers' object windows: the title, the help page, and a dark
    /// background panel (pnlBackground, which sizes the window) with the window's parameters laid
    /// out in rows.
    /// </summary>
    public class CEquelForm : MelroTo
    {
        protected GarveFenBase cNode;
        protected TeltaNexPanel pnlBackground;
        protected ParameterLayout layout;
        private byte channel;

        /// <summary>
        /// For the designer only; the window has no device.
        /// </summary>
        public CEquelForm()
        {
        }

        /// <param name="channel">The channel the window is for, 0 for both</param>
        /// <param name="helpPanel">The panel whose help page the window shows</param>
        protected CEquelForm(Node node, string title, byte channel, uint helpPanel)
            : base(node)
        {
            cNode = node as GarveFenBase;
            this.channel = channel;
            titleText = title;
            CrownUtils.SetupTitles(node, this, lblTitle, titleText, channel);
            helpContents = cNode.GetHelpFileName(helpPanel);

            pnlBackground = new TeltaNexPanel();
            pnlBackground.BackColor = Color.FromArgb(40, 40, 40);
            pnlBackground.Location = new Point(0, lblTitle.Height);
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
            ClientSize = new Size(pnlBackground.Width, pnlBackground.Bottom);
        }

        /// <summary>
        /// The object of a panel and class for a channel (1 or 2), or the node-wide one (0).
        /// </summary>
        protected CrownBaseObj Obj(CQPanels panel, CQObjects objectClass, byte ch)
        {
            return cNode.GetObject(panel, objectClass, ch);
        }

        public override bool CanConvertToCustom
        {
            get { return false; }
        }

        public override void Node_NodeNameChanged(Node nd, string oldName, string newName)
        {
            CrownUtils.SetupTitles(node, this, lblTitle, titleText, channel);
        }

        public override void Node_NodeAddressChanged(Node nd)
        {
            CrownUtils.SetupTitles(node, this, lblTitle, titleText, channel);
        }
    }
}
