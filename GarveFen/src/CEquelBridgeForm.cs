/*
 * A window that switches the amplifier between dual and bridged-mono output. The two radio buttons
 * mirror the node's IsBridged, and Apply is enabled only while the choice differs from it. A
 * change handler on the stereo/mono object redraws the choice whenever the mode changes, whether
 * from this window or elsewhere.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace GarveFen
{
    /// <summary>
    /// The output mode window: dual (stereo) or bridged mono, applied with a button.
    /// </summary>
    public class CEquelBridgeForm : CEquelForm
    {
        private RadioButton rbDual;
        private RadioButton rbBridgeMono;
        private Button btnApply;

        public CEquelBridgeForm(Node node)
            : base(node, "Output Mode", 0, (uint)CQPanels.Global)
        {
            // Both choices sit on the same panel, so checking one unchecks the other.
            rbDual = AddChoice("Dual", 10);
            rbBridgeMono = AddChoice("Bridge Mono", 36);
            btnApply = new Button();
            btnApply.BackColor = SystemColors.Control;
            btnApply.Location = new Point(10, 66);
            btnApply.Name = "btnApply";
            btnApply.Size = new Size(80, 23);
            btnApply.Text = "Apply";
            btnApply.Click += new EventHandler(btnApply_Click);
            pnlBackground.Controls.Add(btnApply);
            pnlBackground.Size = new Size(200, 100);
            // The client area is sized to the panel's bottom edge, so the panel fills the window.
            ClientSize = new Size(pnlBackground.Width, pnlBackground.Bottom);
            // The radio buttons start matching the node before the user can touch them.
            ShowMode();
        }

        private RadioButton AddChoice(string text, int y)
        {
            RadioButton rb = new RadioButton();
            rb.ForeColor = Color.White;
            rb.Location = new Point(10, y);
            rb.Name = "rb" + text.Replace(" ", "");
            rb.Size = new Size(180, 22);
            rb.Text = text;
            rb.CheckedChanged += new EventHandler(Choice_CheckedChanged);
            pnlBackground.Controls.Add(rb);
            return rb;
        }

        public override void InitializeChangeHandlers()
        {
            base.InitializeChangeHandlers();
            // Listens on state variable 1 of the stereo/mono object. UnInitializeChangeHandlers
            // removes the same handler, because delegates to the same method and target compare
            // equal.
            cNode.objStereoMono.StateVariables[1].SvChanged += new SvChangeHandler(BridgeMonoStatusChanged);
        }

        public override void UnInitializeChangeHandlers()
        {
            base.UnInitializeChangeHandlers();
            cNode.objStereoMono.StateVariables[1].SvChanged -= new SvChangeHandler(BridgeMonoStatusChanged);
        }

        /// <summary>
        /// The choice follows the mode whoever changed it.
        /// </summary>
        private void BridgeMonoStatusChanged(object sender, StateVariable sv, eSvChangeType type)
        {
            // A change can arrive after the window is closed, and touching its controls then would
            // fail.
            if (!IsDisposed)
            {
                ShowMode();
            }
        }

        private void ShowMode()
        {
            rbBridgeMono.Checked = cNode.IsBridged;
            rbDual.Checked = !cNode.IsBridged;
            // Apply is disabled after the choices are synced, whatever the CheckedChanged events
            // set while the buttons were toggled.
            btnApply.Enabled = false;
        }

        private void Choice_CheckedChanged(object sender, EventArgs e)
        {
            // Example: the node is bridged and Dual is picked, so true != false enables Apply;
            // picking Bridge Mono again disables it.
            btnApply.Enabled = rbBridgeMono.Checked != cNode.IsBridged;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Writing IsBridged changes the mode on the node. The IsDisposed check is needed
            // because the window may be gone once the change handlers have run.
            cNode.IsBridged = rbBridgeMono.Checked;
            if (!IsDisposed)
            {
                btnApply.Enabled = false;
            }
        }
    }
}
