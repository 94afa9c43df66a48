using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GarveFen;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace PrineRio
{
    /// <summary>
    /// The master panel of several XTi amplifiers: its model name, each channel's gain and mute
    /// driving every amplifier at once, and a button for each master window (made by
    /// FormFactory, a form ID's low byte naming the panel and its second byte the channel).
    /// </summary>
    public class XTi2MasterProductBase : MasterControlPanel
    {
        protected TeltaNexLabel lblModelName;
        protected TeltaNexPanel pnlBackground;

        /// <summary>
        /// For reading a saved panel; it drives no amplifiers.
        /// </summary>
        public XTi2MasterProductBase()
            : base()
        {
            InitializeComponent();
        }

        public XTi2MasterProductBase(List<PanelNode> nodes)
            : base(nodes)
        {
            InitializeComponent();
            ParameterLayout layout = new ParameterLayout(pnlBackground, 10, 10);
            for (byte ch = 1; ch <= 2; ch++)
            {
                layout.Heading("Channel " + ch);
                layout.Add("Gain " + ch, new TeltaNexSpinner(), XTi2MasterForm.ItemsOf(_NodeList, 1, 30, ch, 0));
                layout.Add("Mute " + ch, new TeltaNexOnOffButton(), XTi2MasterForm.ItemsOf(_NodeList, 1, 30, ch, 2));
            }
            layout.NextColumn();
            AddPanelButton(layout, "Input", CQPanels.INPUT_METERS, 0);
            for (byte ch = 1; ch <= 2; ch++)
            {
                AddPanelButton(layout, "Input EQ " + ch, CQPanels.INPUT_EQUALIZE, ch);
                AddPanelButton(layout, "Sub Synth " + ch, CQPanels.SUBHARMONIC_SYNTH, ch);
                AddPanelButton(layout, "Output EQ " + ch, CQPanels.OUTPUT_EQUALIZE, ch);
                AddPanelButton(layout, "Limiter " + ch, CQPanels.LIMITER, ch);
            }
            AddPanelButton(layout, "Crossover", CQPanels.CROSSOVER, 0);
            AddPanelButton(layout, "Delay", CQPanels.DELAY, 0);
            pnlBackground.Size = layout.Extent;
            ClientSize = new Size(pnlBackground.Width, pnlBackground.Bottom);
        }

        private void AddPanelButton(ParameterLayout layout, string text, CQPanels panel, byte channel)
        {
            uint id = (uint)((channel << 8) | (byte)panel);
            layout.AddButton(text, delegate
            {
                // A master panel's child window: kind 2, with the master panel's slot (the low
                // byte of its id) in bits 16 to 23, as the master panel manager maps children.
                uint slot = (FormId != null) ? (FormId.ID & 0xFF) << 16 : 0;
                FormId childId = new FormId(0, 2, slot | id);
                MasterControlPanel form = FormFactory(childId);
                if (form == null)
                {
                    return;
                }
                form.FormId = childId;
                if (TeltaNexApplication.IDisplayPanel != null)
                {
                    TeltaNexApplication.IDisplayPanel.DisplayPanel(new FormProxy(form, form.FormId, null, FormTypes.View));
                }
                else
                {
                    form.Show();
                }
            });
        }

        /// <summary>
        /// The master window of a panel and channel.
        /// </summary>
        public override MasterControlPanel FormFactory(FormId frmID)
        {
            return XTi2MasterFormManager.GetMasterFormProxy(frmID, _NodeList);
        }

        private void InitializeComponent()
        {
            this.lblModelName = new TeltaNexLabel();
            this.pnlBackground = new TeltaNexPanel();
            this.SuspendLayout();
            this.lblModelName.BackColor = XTi2Utils.XTiBlue;
            this.lblModelName.Dock = DockStyle.Top;
            this.lblModelName.Font = new Font("Verdana", 12F);
            this.lblModelName.ForeColor = Color.White;
            this.lblModelName.Name = "lblModelName";
            this.lblModelName.Size = new Size(300, 23);
            this.lblModelName.StateVariableItems = new StateVariableItem[0];
            this.lblModelName.TextAlign = ContentAlignment.MiddleLeft;
            this.pnlBackground.BackColor = Color.FromArgb(40, 40, 40);
            this.pnlBackground.Location = new Point(0, 23);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new Size(300, 200);
            this.ClientSize = new Size(300, 223);
            this.Controls.Add(this.pnlBackground);
            this.Controls.Add(this.lblModelName);
            this.Name = "XTi2MasterProductBase";
            this.ResumeLayout(false);
        }
    }
}
