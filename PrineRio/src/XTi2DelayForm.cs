/*
 * Shows the node's two delay channels as three spinners each, labelled by unit as seconds, feet
 * and meters. The constructor first builds the controls and passes them to
 * XTi2Utils.InitializeXTi2Controls. It then binds every channel-1 spinner to cNode.objDelay[0] and
 * every channel-2 spinner to objDelay[1], and finally gives each spinner its unit string. When the
 * node is bridged, only the background image changes; all six spinners stay. The form subscribes
 * to the stereo/mono state variable, but its handler does nothing.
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

#endregion

namespace PrineRio
{
    /// <summary>
    /// The other non-control window.  This one sets and gets and displays the delays on the remote.
    /// </summary>
    public class XTi2DelayForm : MelroTo
    {
        /// <summary>
        /// Set only by the node constructor; the parameterless constructor leaves it null.
        /// </summary>
        GarveFen.GarveFenBase  cNode;

        private IContainer components;
        private TeltaNexSpinner spDelayMs1;
        private TeltaNexSpinner spDelayMeters2;
        private TeltaNexSpinner spDelayFeet2;
        private TeltaNexSpinner spDelayMs2;
        private TeltaNexSpinner spDelayMeters1;
        private TeltaNexSpinner spDelayFeet1;
        private TeltaNexPanel pnlBackground;

        #region Construction and disposal

        /// <summary>
        /// The node must be a GarveFenBase and a BradeLin; otherwise cNode is null and its first use
        /// throws.
        /// </summary>
        public XTi2DelayForm(Node node): base(node)
        {
            InitializeComponent();
            // Runs after InitializeComponent so the spinners already exist in Controls.
            XTi2Utils.InitializeXTi2Controls(Controls);
            cNode = node as GarveFen.GarveFenBase;

            // A bridged node gets a different background image. The controls themselves are not
            // changed here.
            if (cNode.IsBridged)
                pnlBackground.BackgroundImage = XTi2Utils.ImageByName("Single Delay Panel_stripped.png");

            titleText = "Delay Settings";
            BraveRia.SetupTitles(node, this, lblTitle, titleText);

            helpContents = (cNode as BradeLin).GetHelpFileName(5);
            // Binding in InitSVIDs comes before the unit setup in SetDelays.
            InitSVIDs();
            SetDelays();
        } // Constructor


        /// <summary>
        /// Builds the controls only, so no node-dependent member may run on an instance made this
        /// way.
        /// </summary>
        public XTi2DelayForm()
        {
            InitializeComponent();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion
        #region MelroTo overrides

        public override void InitializeChangeHandlers()
        {
            base.InitializeChangeHandlers();

            // Registers BridgeMonoStatusChanged, which has an empty body, so this subscription
            // triggers no form update.
            cNode.objStereoMono.StateVariables[1].SvChanged += new SvChangeHandler(BridgeMonoStatusChanged);
        }


        public override void UnInitializeChangeHandlers()
        {
            base.UnInitializeChangeHandlers();

            // Removal works with a new delegate because delegates compare equal by target and
            // method.
            if (cNode.objStereoMono != null)
                cNode.objStereoMono.StateVariables[1].SvChanged -= new SvChangeHandler(BridgeMonoStatusChanged);
        }


        void BridgeMonoStatusChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
        }
        #endregion // MelroTo overrides
        #region Initialization
        void InitSVIDs() 
        {
            // The three channel-1 spinners receive identical arguments. They differ only in the
            // unit string that SetDelays gives them.
            InitializeControl(spDelayMs1, cNode.objDelay[0], 1);
            InitializeControl(spDelayFeet1, cNode.objDelay[0], 1);
            InitializeControl(spDelayMeters1, cNode.objDelay[0], 1);

            InitializeControl(spDelayMs2, cNode.objDelay[1], 1);
            InitializeControl(spDelayFeet2, cNode.objDelay[1], 1);
            InitializeControl(spDelayMeters2, cNode.objDelay[1], 1);
        } // InitSVIDs


        void SetDelays()
        {
            // The time spinner is given "s" as its unit string.
            BraveRia.InitializeDelayControl(spDelayMs1, "s");
            BraveRia.InitializeDelayControl(spDelayFeet1, "ft");
            BraveRia.InitializeDelayControl(spDelayMeters1, "m");

            BraveRia.InitializeDelayControl(spDelayMs2, "s");
            BraveRia.InitializeDelayControl(spDelayFeet2, "ft");
            BraveRia.InitializeDelayControl(spDelayMeters2, "m");
        } // SetDelays

        #endregion
        #region Node event handlers
        
        public override void Node_NodeNameChanged(Node nd, string oldName, string newName)
        {
 	        BraveRia.SetupTitles(node, this, lblTitle, titleText);
        }


        public override void Node_NodeAddressChanged(Node nd)
        {
            BraveRia.SetupTitles(node, this, lblTitle, titleText);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Applies the shared look to every delay spinner: white text on black, 20 px high, with a
        /// RoyalBlue spin area. Only the name, position, width and tab index vary between calls.
        /// </summary>
        private static void SetupSpinner(TeltaNexSpinner spinner, string name, Point location, int width, int tabIndex)
        {
            spinner.BackColor = Color.Black;
            spinner.Border3DStyle = Border3DStyle.Flat;
            spinner.BorderColor = Color.Transparent;
            spinner.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            spinner.ForeColor = Color.White;
            spinner.InterfaceType = BumpInterface.Bump;
            spinner.Location = location;
            spinner.Name = name;
            spinner.RelativePos = 0.5;
            spinner.Size = new Size(width, 20);
            spinner.SpinnerBackground = Color.RoyalBlue;
            spinner.StateVariableItems = new StateVariableItem[0];
            spinner.TabIndex = tabIndex;
            spinner.ToolTipText = null;
        }


        /// <summary>
        /// The spinners form a grid: x 43 for channel 1 and x 199 for channel 2, with rows at y
        /// 103, 158 and 214 for time, feet and meters. Tab order runs 0 to 2 through channel 1,
        /// then 3 to 5 through channel 2.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(XTi2DelayForm));
            this.pnlBackground = new TeltaNexPanel();
            this.spDelayMeters2 = new TeltaNexSpinner();
            this.spDelayFeet2 = new TeltaNexSpinner();
            this.spDelayMs2 = new TeltaNexSpinner();
            this.spDelayMeters1 = new TeltaNexSpinner();
            this.spDelayFeet1 = new TeltaNexSpinner();
            this.spDelayMs1 = new TeltaNexSpinner();
            ((ISupportInitialize)(this.lblTitle)).BeginInit();
            ((ISupportInitialize)(this.pnlBackground)).BeginInit();
            this.pnlBackground.SuspendLayout();
            ((ISupportInitialize)(this.spDelayMeters2)).BeginInit();
            ((ISupportInitialize)(this.spDelayFeet2)).BeginInit();
            ((ISupportInitialize)(this.spDelayMs2)).BeginInit();
            ((ISupportInitialize)(this.spDelayMeters1)).BeginInit();
            ((ISupportInitialize)(this.spDelayFeet1)).BeginInit();
            ((ISupportInitialize)(this.spDelayMs1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new Size(344, 23);
            this.lblTitle.StateVariableItems = new StateVariableItem[0];
            this.lblTitle.TabIndex = 1;
            // 
            // pnlBackground
            // 
            this.pnlBackground.BackColor = Color.Black;
            this.pnlBackground.BackgroundImage = ((Image)(resources.GetObject("pnlBackground.BackgroundImage")));
            this.pnlBackground.BackgroundImageLayout = ImageLayout.None;
            this.pnlBackground.BorderDraw = false;
            this.pnlBackground.Controls.Add(this.spDelayMeters2);
            this.pnlBackground.Controls.Add(this.spDelayFeet2);
            this.pnlBackground.Controls.Add(this.spDelayMs2);
            this.pnlBackground.Controls.Add(this.spDelayMeters1);
            this.pnlBackground.Controls.Add(this.spDelayFeet1);
            this.pnlBackground.Controls.Add(this.spDelayMs1);
            this.pnlBackground.ConvertToCustomAction = default(ControlConvertCustom);
            this.pnlBackground.ConvertToCustomDelegate = null;
            this.pnlBackground.GradientColorEnd = Color.Gray;
            this.pnlBackground.GradientColorStart = Color.DarkGray;
            this.pnlBackground.Location = new Point(0, 23);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new Size(344, 267);
            this.pnlBackground.TabIndex = 0;
            // 
            // spinners
            // 
            SetupSpinner(this.spDelayMeters2, "spDelayMeters2", new Point(199, 214), 104, 5);
            SetupSpinner(this.spDelayFeet2, "spDelayFeet2", new Point(199, 158), 104, 4);
            SetupSpinner(this.spDelayMs2, "spDelayMs2", new Point(199, 103), 104, 3);
            SetupSpinner(this.spDelayMeters1, "spDelayMeters1", new Point(43, 214), 106, 2);
            SetupSpinner(this.spDelayFeet1, "spDelayFeet1", new Point(43, 158), 106, 1);
            SetupSpinner(this.spDelayMs1, "spDelayMs1", new Point(43, 103), 104, 0);
            // 
            // XTi2DelayForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScrollMinSize = new Size(1, 1);
            this.AutoSize = true;
            this.ClientSize = new Size(344, 290);
            this.Controls.Add(this.pnlBackground);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "XTi2DelayForm";
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.pnlBackground, 0);
            ((ISupportInitialize)(this.lblTitle)).EndInit();
            ((ISupportInitialize)(this.pnlBackground)).EndInit();
            this.pnlBackground.ResumeLayout(false);
            ((ISupportInitialize)(this.spDelayMeters2)).EndInit();
            ((ISupportInitialize)(this.spDelayFeet2)).EndInit();
            ((ISupportInitialize)(this.spDelayMs2)).EndInit();
            ((ISupportInitialize)(this.spDelayMeters1)).EndInit();
            ((ISupportInitialize)(this.spDelayFeet1)).EndInit();
            ((ISupportInitialize)(this.spDelayMs1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
