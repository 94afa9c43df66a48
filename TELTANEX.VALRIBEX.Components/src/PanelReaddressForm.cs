/*
 * Builds a dialog with one row per device assignment of the wizard, showing its current and new
 * device text, and keeps one row "shown" at a time. When the selection moves, the device picked in
 * the selector for the previously shown row is written back to the wizard. After that, the new
 * row's controls are selected and the selector is refilled for it. OK does the same write-back for
 * the row still shown, so the last pick is not lost.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// The readdress dialog of the panel designer: it lists the devices the panel's controls use
    /// and, for the device picked, the devices it can be moved to. Picking a device row selects
    /// its controls on the panel; picking a new device records it with the wizard, which
    /// readdresses the controls when the dialog is accepted.
    /// </summary>
    public class PanelReaddressForm : Form
    {
        private PanelReaddressWizard _wizard;
        private ListView deviceList;
        private DeviceListSelector deviceSelector;
        private Button okButton;
        private Button cancelButton;
        /// <summary>
        /// -1 until a row has been shown; KeepNewDevice does nothing while it is -1, so the first
        /// selection records nothing.
        /// </summary>
        private int _shownIndex = -1;

        public PanelReaddressForm(PanelReaddressWizard wizard)
        {
            _wizard = wizard;
            InitializeComponent();
            for (int i = 0; i < _wizard.DeviceAssignmentCount; i++)
            {
                deviceList.Items.Add(new ListViewItem(new string[] { _wizard.GetCurrentDeviceText(i, true), _wizard.GetNewDeviceText(i) }));
            }
            if (deviceList.Items.Count > 0)
            {
                // Selecting the first row raises SelectedIndexChanged, which selects its controls
                // and fills the selector for row 0.
                deviceList.Items[0].Selected = true;
            }
        }

        private void InitializeComponent()
        {
            this.deviceList = new ListView();
            this.deviceSelector = new DeviceListSelector();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();

            this.deviceList.View = View.Details;
            this.deviceList.FullRowSelect = true;
            this.deviceList.HideSelection = false;
            this.deviceList.MultiSelect = false;
            this.deviceList.Columns.Add("Current device", 230);
            this.deviceList.Columns.Add("New device", 230);
            this.deviceList.Location = new Point(12, 12);
            this.deviceList.Size = new Size(470, 150);
            this.deviceList.SelectedIndexChanged += new EventHandler(this.deviceList_SelectedIndexChanged);

            this.deviceSelector.AllowMultipleSelected = false;
            this.deviceSelector.Location = new Point(12, 172);
            this.deviceSelector.Size = new Size(470, 150);

            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(326, 332);
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(407, 332);

            this.Controls.Add(this.deviceList);
            this.Controls.Add(this.deviceSelector);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(494, 367);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Readdress Controls";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Records the device picked for the row shown so far, then shows the picked row.
        /// </summary>
        private void deviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected there is no row to show; _shownIndex is left as it is, so the
            // next pick still records the device for the row shown before.
            if (deviceList.SelectedIndices.Count == 0)
            {
                return;
            }
            // Must run before _shownIndex changes, because it reads the selector as it was filled
            // for the old row.
            KeepNewDevice();
            _shownIndex = deviceList.SelectedIndices[0];
            _wizard.SelectControls(_shownIndex);
            _wizard.SetDeviceSelector(_shownIndex, deviceSelector);
        }

        private void KeepNewDevice()
        {
            if (_shownIndex < 0)
            {
                return;
            }
            List<Node> picked = deviceSelector.GetSelectedNodes();
            // Only the first picked node is used (the selector allows one); with nothing picked,
            // the row keeps its earlier new device.
            if (picked.Count > 0)
            {
                _wizard.SetNewSelection(_shownIndex, picked[0].Address);
                deviceList.Items[_shownIndex].SubItems[1].Text = _wizard.GetNewDeviceText(_shownIndex);
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The button's DialogResult closes the dialog; this records the pick for the row still
            // shown, which no selection change has recorded yet.
            KeepNewDevice();
        }
    }
}
