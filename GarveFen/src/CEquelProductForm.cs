/*
 * The amplifier's main window. For both channels it lays out gain and mute from the output objects
 * and input/output meters from the monitor objects, plus a current-preset label with store and
 * recall buttons. The full window also adds a button per object window and one for the preset
 * manager. The number in currentPresetNr is read from the last-preset state variable at start and
 * kept current by a change handler. The store and recall helpers receive it by reference so they
 * can update it.
 */
using System;
using System.Windows.Forms;
using CrownControlLibrary;
using GalveVio;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexApp;

namespace GarveFen
{
    /// <summary>
    /// The product window of a two-channel amplifier: each channel's gain, mute and meters, the
    /// current preset with store and recall, and (in the full window) a button for each object
    /// window and the preset manager.
    /// </summary>
    public class CEquelProductForm : CEquelForm
    {
        private TeltaNexLabel lblPreset;
        private ushort currentPresetNr;

        public CEquelProductForm(Node node, FormTypes formType)
            : this(node, formType, false)
        {
        }

        /// <param name="simple">Only the channels and presets, no object windows</param>
        protected CEquelProductForm(Node node, FormTypes formType, bool simple)
            : base(node, "Amplifier", 0, 9999)
        {
            // Identifies this window by the node address with object address 0, unlike the object
            // windows opened from AddPanelButton.
            FormId = new FormId(node.Address, 0, 0);
            for (int ch = 0; ch < 2; ch++)
            {
                layout.Heading("Channel " + (ch + 1));
                layout.Add("Gain " + (ch + 1), new TeltaNexSpinner(), cNode.objAmpOutput[ch], 0);
                layout.Add("Mute " + (ch + 1), new TeltaNexOnOffButton(), cNode.objAmpOutput[ch], 2);
                layout.Add("Input " + (ch + 1), new TeltaNexGradMeter(), cNode.objAmpMonitor[ch], 2);
                layout.Add("Output " + (ch + 1), new TeltaNexGradMeter(), cNode.objAmpMonitor[ch], 3);
            }
            layout.Heading("Preset");
            // The label is bound to no state variable; its text is set only through
            // UpdateCurrentPresetName.
            lblPreset = layout.Add("Current", new TeltaNexLabel(), new StateVariableItem[0]);
            lblPreset.ForeColor = System.Drawing.Color.White;
            layout.AddButton("Store...", new EventHandler(btnStore_Click));
            layout.AddButton("Recall...", new EventHandler(btnRecall_Click));
            // The simple variant leaves out the object-window buttons and the preset manager
            // button.
            if (!simple)
            {
                layout.NextColumn();
                AddPanelButtons();
                layout.AddButton("Presets", new EventHandler(btnPresets_Click));
            }
            FinishLayout();
            // The state variable index comes from GetLastPresetSVID, and its unit value is cast to
            // ushort to give the preset number.
            currentPresetNr = (ushort)cNode.PresetObj.StateVariables[cNode.GetLastPresetSVID()].UnitValue;
            CrownUtilsPresets.UpdateCurrentPresetName(lblPreset, cNode, currentPresetNr);
        }

        /// <summary>
        /// Adds a button for each object window.
        /// </summary>
        protected virtual void AddPanelButtons()
        {
            AddPanelButton("Output Mode", cNode.objStereoMono);
            AddPanelButton("Input", cNode.objAmpInput);
            // One button per object: the channel 1 object stands for the output, crossover, delay
            // and limiter windows, which show both channels themselves.
            AddPanelButton("Output", cNode.objAmpOutput[0]);
            AddPanelButton("Input EQ 1", cNode.objInputEQ[0]);
            AddPanelButton("Input EQ 2", cNode.objInputEQ[1]);
            AddPanelButton("Crossover", cNode.objXOver[0]);
            AddPanelButton("Output EQ 1", cNode.objOutputEQ[0]);
            AddPanelButton("Output EQ 2", cNode.objOutputEQ[1]);
            AddPanelButton("Delay", cNode.objDelay[0]);
            AddPanelButton("Limiter", cNode.objLimiter[0]);
        }

        /// <summary>
        /// Adds a button that opens an object's window.
        /// </summary>
        protected void AddPanelButton(string text, TELTANEX.VALRIBEX.Storage.Object obj)
        {
            // The address is copied into a local so the button's delegate opens that object's
            // window each time it is clicked.
            uint address = obj.Address;
            layout.AddButton(text, delegate { ShowPanel(node.FormFactory(new FormId(node.Address, 0, address), FormTypes.View)); });
        }

        /// <summary>
        /// Shows a window through the program's panel display, or on its own when there is none.
        /// </summary>
        protected static void ShowPanel(FormProxy proxy)
        {
            // A missing proxy or form is skipped silently, so a click may open nothing.
            if (proxy == null || proxy.Form == null)
            {
                return;
            }
            // With a panel display installed the window is handed to it; otherwise it is shown and
            // brought to the front as a free window.
            if (TeltaNexApplication.IDisplayPanel != null)
            {
                TeltaNexApplication.IDisplayPanel.DisplayPanel(proxy);
            }
            else
            {
                proxy.Form.Show();
                proxy.Form.Activate();
            }
        }

        public override void InitializeChangeHandlers()
        {
            base.InitializeChangeHandlers();
            // Ties the label to the device's last-preset value; UnInitializeChangeHandlers
            // detaches the same handler so a closed window is no longer updated.
            cNode.PresetObj.StateVariables[cNode.GetLastPresetSVID()].SvChanged += new SvChangeHandler(LastPresetChanged);
        }

        public override void UnInitializeChangeHandlers()
        {
            base.UnInitializeChangeHandlers();
            cNode.PresetObj.StateVariables[cNode.GetLastPresetSVID()].SvChanged -= new SvChangeHandler(LastPresetChanged);
        }

        private void LastPresetChanged(object sender, StateVariable sv, eSvChangeType type)
        {
            // Keeps the cached number in step, so store and recall start from the preset the
            // device last reported.
            currentPresetNr = (ushort)sv.UnitValue;
            CrownUtilsPresets.UpdateCurrentPresetName(lblPreset, cNode, currentPresetNr);
        }

        private void btnStore_Click(object sender, EventArgs e)
        {
            // Passing currentPresetNr by reference lets the store helper change the cached number
            // as well as the label.
            CrownUtilsPresets.PresetStoreClickAction(this, cNode, ref currentPresetNr, lblPreset);
        }

        private void btnRecall_Click(object sender, EventArgs e)
        {
            CrownUtilsPresets.PresetRecallClickAction(this, cNode, ref currentPresetNr);
        }

        private void btnPresets_Click(object sender, EventArgs e)
        {
            // Each click creates and shows another preset manager window.
            new PresetManager(node).Show();
        }
    }
}
