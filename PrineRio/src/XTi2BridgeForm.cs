/*
 * Shows whether the node's amplifier output is dual or bridged mono, and lets the user switch it
 * through two radio buttons and an Apply button. The selection starts from cNode.IsBridged, and
 * Apply is enabled only while the selection differs from that flag. Apply writes 1 (bridged) or 0
 * (dual) into state variable 1 of cNode.objStereoMono and raises a Local change notification. A
 * handler on that same state variable re-syncs the radio buttons when another Local change
 * arrives. The localChange flag makes that handler skip notifications raised during the form's own
 * write.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GalveVio;
using DravoNorLibrary;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using GarveFen;
#endregion

namespace PrineRio
{
    /// <summary>
    /// This form lets you select whether the amplifier runs in dual (stereo) or bridged mono output mode.
    /// </summary>
    public class XTi2BridgeForm : MelroTo
    {
        /// <summary>
        /// True only while SetAmpBridged writes and notifies, so BridgeMonoStatusChanged skips
        /// notifications raised in that window.
        /// </summary>
        bool  localChange;
        /// <summary>
        /// The node viewed as a GarveFenBase.
        /// </summary>
        GarveFenBase     cNode;

        private IContainer components;
        private TeltaNexPanel pnlBackground;
        private Panel pnlRadioButtons;
        private RadioButton rbBridgeMono;
        private RadioButton rbDual;
        private Button btnApply;

        #region Construction and disposal

        public XTi2BridgeForm(Node node): base(node)
        {
            // Builds the controls first; rbDual is checked here before the node state is known.
            InitializeComponent();

            // The node must be a GarveFenBase; otherwise cNode is null and the first member access
            // throws.
            cNode = node as GarveFenBase;

            titleText = "Output Mode Settings";
            BraveRia.SetupTitles(node, this, lblTitle, titleText);

            // Must run after cNode is assigned because it reads IsBridged. Setting a radio button
            // fires CheckboxCheckedChanged, which already computes false, since the selection now
            // matches the node.
            InitSVIDs();

            // Forces Apply off so the form opens with nothing pending, whatever the CheckedChanged
            // events left behind.
            btnApply.Enabled = false;

            // The node must also be a BradeLin for the help lookup.
            helpContents = (node as BradeLin).GetHelpFileName(0);
        } // Constructor


        /// <summary>
        /// Builds the controls only and leaves cNode null, so no node-dependent member may run on
        /// an instance made this way.
        /// </summary>
        public XTi2BridgeForm()
        {
            InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }


        /// <summary>
        ///   Required code to set that this object cannot be changed to a custom layout
        /// </summary>
        public override bool CanConvertToCustom
        {
            get { return false; }
        }

        #endregion
        #region Change handlers
        /// <summary>
        /// This is a callback from the state variable when the output mode has changed.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="sv"></param>
        /// <param name="type"></param>
        void BridgeMonoStatusChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
            // Reacts only to Local changes the form did not make itself. It copies the node's mode
            // into the radio buttons and clears Apply, because the selection then matches the
            // node.
            if (!localChange && type == eSvChangeType.Local)
            {
                // There may be conditions where this form is open while an upload or delta upload occurs,
                // like a Hub-does-the-upload operation.  In which case, the radio group should be updated correctly.
                if (cNode.IsBridged)
                    rbBridgeMono.Checked = true;
                else
                    rbDual.Checked = true;

                btnApply.Enabled = false;
            }
        }
        #endregion
        #region MelroTo overrides

        public override void InitializeChangeHandlers()
        {
            base.InitializeChangeHandlers();

            // Listens on the same state variable that SetAmpBridged writes.
            cNode.objStereoMono.StateVariables[1].SvChanged += new SvChangeHandler(BridgeMonoStatusChanged);
        }


        public override void UnInitializeChangeHandlers()
        {
            base.UnInitializeChangeHandlers();

            // The delegate removal matches the earlier subscription because delegates compare
            // equal by target and method.
            if (cNode.objStereoMono != null)
                cNode.objStereoMono.StateVariables[1].SvChanged -= new SvChangeHandler(BridgeMonoStatusChanged);
        }
        #endregion // MelroTo overrides
        #region Private code
        void InitSVIDs()
        {
            if (cNode.IsBridged)
                rbBridgeMono.Checked = true;
            else
                rbDual.Checked = true;
        } // InitSVIDs


        void SetAmpBridged(bool ampBridged)
        {
            localChange = true;
            // Example: Apply with Bridge Mono selected gives ampBridged true, which stores 1; Dual
            // stores 0.
            cNode.objStereoMono.StateVariables[1].Value = ampBridged ? (int)1 : (int)0;
            // Sent as a Local change so other listeners see it. This form's own handler skips it
            // while localChange is true.
            cNode.objStereoMono.StateVariables[1].FireChangeNotification(null, eSvChangeType.Local);
            localChange = false;
        }
        #endregion // Private code
        #region Event Handlers

        /// <summary>
        /// This method changes the enabled status of the Apply button according to whether the stereo/mono setting
        /// has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CheckboxCheckedChanged(object sender, EventArgs e)
        {
            // Example: the node is dual (IsBridged false) and the user picks Bridge Mono, so the
            // second term is true and Apply enables. Picking Dual again makes both terms false.
            // Both buttons raise CheckedChanged on a switch, and each call yields the same result.
            btnApply.Enabled = (rbDual.Checked && cNode.IsBridged) || (rbBridgeMono.Checked && !cNode.IsBridged);
        }


        void btnApply_Click(object sender, EventArgs e)
        {
            SetAmpBridged(rbBridgeMono.Checked);
            // Clears Apply until the user changes the selection again.
            btnApply.Enabled = false;
        }
        #endregion // Event handlers

        #region Node event handlers

        public override void  Node_NodeNameChanged(Node nd, string oldName, string newName)
        {
 	        // Uses the base field node, not nd, to rebuild the title with the stored titleText.
 	        BraveRia.SetupTitles(node, this, lblTitle, titleText);
        }


        public override  void  Node_NodeAddressChanged(Node nd)
        {
 	        BraveRia.SetupTitles(node, this, lblTitle, titleText);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Both radio buttons sit in pnlRadioButtons, so WinForms keeps them mutually exclusive.
        /// Each one's CheckedChanged is wired to CheckboxCheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(XTi2BridgeForm));
            this.pnlBackground = new TeltaNexPanel();
            this.pnlRadioButtons = new Panel();
            this.rbBridgeMono = new RadioButton();
            this.rbDual = new RadioButton();
            this.btnApply = new Button();
            ((ISupportInitialize)(this.lblTitle)).BeginInit();
            ((ISupportInitialize)(this.pnlBackground)).BeginInit();
            this.pnlBackground.SuspendLayout();
            this.pnlRadioButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new Size(209, 23);
            this.lblTitle.StateVariableItems = new StateVariableItem[0];
            this.lblTitle.TabIndex = 0;
            // 
            // pnlBackground
            // 
            this.pnlBackground.BackColor = Color.Black;
            this.pnlBackground.BackgroundImage = ((Image)(resources.GetObject("pnlBackground.BackgroundImage")));
            this.pnlBackground.BackgroundImageLayout = ImageLayout.None;
            this.pnlBackground.BorderDraw = false;
            this.pnlBackground.Controls.Add(this.pnlRadioButtons);
            this.pnlBackground.Controls.Add(this.btnApply);
            this.pnlBackground.ConvertToCustomAction = default(ControlConvertCustom);
            this.pnlBackground.ConvertToCustomDelegate = null;
            this.pnlBackground.GradientColorEnd = Color.Gray;
            this.pnlBackground.GradientColorStart = Color.DarkGray;
            this.pnlBackground.Location = new Point(0, 0);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new Size(209, 215);
            this.pnlBackground.TabIndex = 1;
            // 
            // pnlRadioButtons
            // 
            this.pnlRadioButtons.BackColor = Color.Transparent;
            this.pnlRadioButtons.Controls.Add(this.rbBridgeMono);
            this.pnlRadioButtons.Controls.Add(this.rbDual);
            this.pnlRadioButtons.ForeColor = Color.Black;
            this.pnlRadioButtons.Location = new Point(48, 64);
            this.pnlRadioButtons.Name = "pnlRadioButtons";
            this.pnlRadioButtons.Size = new Size(108, 42);
            this.pnlRadioButtons.TabIndex = 4;
            // 
            // rbBridgeMono
            // 
            this.rbBridgeMono.Dock = DockStyle.Bottom;
            this.rbBridgeMono.Location = new Point(0, 21);
            this.rbBridgeMono.Name = "rbBridgeMono";
            this.rbBridgeMono.Size = new Size(108, 21);
            this.rbBridgeMono.TabIndex = 1;
            this.rbBridgeMono.UseVisualStyleBackColor = true;
            this.rbBridgeMono.CheckedChanged += new EventHandler(this.CheckboxCheckedChanged);
            // 
            // rbDual
            // 
            this.rbDual.BackColor = Color.Transparent;
            this.rbDual.Checked = true;
            this.rbDual.Dock = DockStyle.Top;
            this.rbDual.Location = new Point(0, 0);
            this.rbDual.Name = "rbDual";
            this.rbDual.Size = new Size(108, 21);
            this.rbDual.TabIndex = 0;
            this.rbDual.TabStop = true;
            this.rbDual.UseVisualStyleBackColor = false;
            this.rbDual.CheckedChanged += new EventHandler(this.CheckboxCheckedChanged);
            // 
            // btnApply
            // 
            this.btnApply.BackgroundImage = ((Image)(resources.GetObject("btnApply.BackgroundImage")));
            this.btnApply.BackgroundImageLayout = ImageLayout.None;
            this.btnApply.Enabled = false;
            this.btnApply.ForeColor = Color.Black;
            this.btnApply.Location = new Point(75, 169);
            this.btnApply.Margin = new Padding(0);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(59, 27);
            this.btnApply.TabIndex = 3;
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            // 
            // XTi2BridgeForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScrollMinSize = new Size(1, 1);
            this.AutoSize = true;
            this.ClientSize = new Size(209, 215);
            this.Controls.Add(this.pnlBackground);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "XTi2BridgeForm";
            this.Controls.SetChildIndex(this.pnlBackground, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            ((ISupportInitialize)(this.lblTitle)).EndInit();
            ((ISupportInitialize)(this.pnlBackground)).EndInit();
            this.pnlBackground.ResumeLayout(false);
            this.pnlRadioButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
