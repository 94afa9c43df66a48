/*
 * Shows and edits the crossover filters of a two-channel amplifier node by binding window controls
 * to state variables of the node's two crossover objects and its amplifier-output objects. The
 * node constructor builds the designer controls and casts the node to GarveFenBase. It then sets
 * the title, and InitSVIDs attaches every control and calls SetupGraph, which binds one graph
 * curve per channel. SetVisible then reads IsBridged to lay out either a channel-1-only
 * independent panel or the linked panel with both channels, and SetChannelColors tints the
 * on-state buttons. Clicks on two hot spots swap between the overlapping linked and independent
 * panels at run time.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;
using GarveFen;
using CyriTix;
using DravoNorLibrary;
using GalveVio;

namespace PrineRio
{
    /// <summary>
    /// Crossover window for a two-channel amplifier. It offers a linked panel with one enable and
    /// one frequency, an independent panel with per-channel filters, and a graph with one curve per
    /// channel.
    /// </summary>
    public class XTi2XOverForm : MelroTo
    {
        /// <summary>
        /// Set once by the node constructor and read by every node-bound method for objXOver,
        /// objAmpOutput, objStereoMono, IsBridged and the help file name.
        /// </summary>
        GarveFenBase cNode;

        private System.ComponentModel.IContainer components;
        private TeltaNexPanel pnlBackground;
        private TeltaNexEQGraph theGraph;
        /// <summary>
        /// pnlIndependent and pnlCrossover sit at nearly the same spot inside pnlBackground, so
        /// their Visible flags alone decide which one the user sees.
        /// </summary>
        private TeltaNexPanel pnlIndependent;
        private TeltaNexSliderV slBandpass2;
        private TeltaNexPanel Channel1Panel;
        private TeltaNexOnOffButton btnEnableHP1;
        private TeltaNexComboBox cbFilterTypeHP1;
        private TeltaNexOnOffButton btnEnableLP1;
        private TeltaNexComboBox cbFilterTypeLP1;
        private TeltaNexSpinner spFreqHP1;
        private TeltaNexSpinner spFreqLP1;
        private TeltaNexSliderV slBandpass1;
        private TeltaNexPanel Channel2Panel;
        private TeltaNexOnOffButton btnEnableHP2;
        private TeltaNexComboBox cbFilterTypeHP2;
        private TeltaNexOnOffButton btnEnableLP2;
        private TeltaNexComboBox cbFilterTypeLP2;
        private TeltaNexSpinner spFreqHP2;
        private TeltaNexSpinner spFreqLP2;
        private TeltaNexPanel pnlCrossover;
        private TeltaNexOnOffButton btnXOverEnable;
        private TeltaNexSpinner spXOverFreq;
        private TeltaNexOnOffButton btnPolarity2;
        private TeltaNexOnOffButton btnPolarity1;
        private TeltaNexOnOffButton EnableHP1;

        #region Constructor, Destructor and InitializeZControls

        public XTi2XOverForm(Node node)
            :  base (node)
        {
            InitializeComponent();
			// Runs after InitializeComponent, so the helper receives a Controls collection that
			// already holds the designer-built controls.
			XTi2Utils.InitializeXTi2Controls(this.Controls);
            // node must be a GarveFenBase. Otherwise cNode is null and every call below that uses
            // it throws.
            cNode = node as GarveFenBase;

            // Kept in a field because both node-change handlers rebuild the title from it.
            titleText = "Crossover Settings";
			BraveRia.SetupTitles(node, this, lblTitle, titleText, 0);

            InitSVIDs();
            // SetVisible must run after InitSVIDs. It indexes theGraph.Channels[0].Curves[1], and
            // those curves exist only once SetupGraph has run; the designer leaves Channels empty.
            SetVisible();
			SetChannelColors();

            helpContents = cNode.GetHelpFileName(4);
        }
        public override void InitializeChangeHandlers()
        {
            base.InitializeChangeHandlers();
            // Subscribes to state variable 1 of the stereo/mono object after the base handlers are
            // set up; UnInitializeChangeHandlers removes the same handler method.
            cNode.objStereoMono.StateVariables[1].SvChanged += new SvChangeHandler(BridgeMonoStatusChanged);
        }
        public override void UnInitializeChangeHandlers()
        {
			base.UnInitializeChangeHandlers();
            if (cNode.objStereoMono != null)
            {
                // A fresh delegate still removes the earlier subscription, because delegates
                // compare equal by target and method.
                cNode.objStereoMono.StateVariables[1].SvChanged -= new SvChangeHandler(BridgeMonoStatusChanged);
            }
        }
        private void BridgeMonoStatusChanged(object Sender, StateVariable sv, eSvChangeType type)
        {
        }
        /// <summary>
        /// Must run after InitializeComponent because it attaches to controls the designer creates;
        /// it also builds the graph, so anything that indexes graph curves must come after it.
        /// </summary>
        void InitSVIDs()
		{
            // These indices are 0-based, unlike the channel argument of SetupXOverCurve.
            TELTANEX.VALRIBEX.Storage.Object Obj1 = cNode.objXOver[0];
            TELTANEX.VALRIBEX.Storage.Object Obj2 = cNode.objXOver[1];

			StateVariableItem[] svis = new StateVariableItem[4];
            // Every StateVariableItem built in this method passes 0 as its third argument; the
            // curve bindings in SetupXOverCurve pass 21 to 27 instead.
            svis[0] = new StateVariableItem(Obj1, (ushort)ParamVariable.ENABLE_HP, 0);
            svis[1] = new StateVariableItem(Obj1, (ushort)ParamVariable.ENABLE_LP, 0);

            svis[2] = new StateVariableItem(Obj2, (ushort)ParamVariable.ENABLE_HP, 0);
            svis[3] = new StateVariableItem(Obj2, (ushort)ParamVariable.ENABLE_LP, 0);
            // The linked enable button switches all four filters, high-pass and low-pass on both
            // channels, at once.
            this.btnXOverEnable.Attach(svis);

            // Assigning a fresh array leaves the one already handed to btnXOverEnable unchanged.
            svis = new StateVariableItem[2];
            svis[0] = new StateVariableItem(Obj1, (ushort)ParamVariable.FREQUENCY_LP, 0);
            // One spinner drives channel 1's low-pass and channel 2's high-pass frequency
            // together, so in linked mode both channels meet at a single crossover point.
            svis[1] = new StateVariableItem(Obj2, (ushort)ParamVariable.FREQUENCY_HP, 0);
            this.spXOverFreq.Attach(svis);


            // These independent controls bind parameters the linked controls already hold. For
            // example, Obj1's ENABLE_HP is reached through both btnXOverEnable and btnEnableHP1,
            // so both panels edit the same state.
            InitializeControl(this.btnEnableHP1, Obj1, (ushort)ParamVariable.ENABLE_HP);
            InitializeControl(this.btnEnableLP1, Obj1, (ushort)ParamVariable.ENABLE_LP);
            InitializeControl(this.cbFilterTypeHP1, Obj1, (ushort)ParamVariable.FILTER_TYPE_HP);
            InitializeControl(this.cbFilterTypeLP1, Obj1, (ushort)ParamVariable.FILTER_TYPE_LP);

            InitializeControl(this.spFreqHP1, Obj1, (ushort)ParamVariable.FREQUENCY_HP);
            InitializeControl(this.spFreqLP1, Obj1, (ushort)ParamVariable.FREQUENCY_LP);
            InitializeControl(this.slBandpass1, Obj1, (ushort)ParamVariable.BYPASS);

            InitializeControl(this.btnEnableHP2, Obj2, (ushort)ParamVariable.ENABLE_HP);
            InitializeControl(this.btnEnableLP2, Obj2, (ushort)ParamVariable.ENABLE_LP);
            InitializeControl(this.cbFilterTypeHP2, Obj2, (ushort)ParamVariable.FILTER_TYPE_HP);
            InitializeControl(this.cbFilterTypeLP2, Obj2, (ushort)ParamVariable.FILTER_TYPE_LP);

            InitializeControl(this.spFreqHP2, Obj2, (ushort)ParamVariable.FREQUENCY_HP);
            InitializeControl(this.spFreqLP2, Obj2, (ushort)ParamVariable.FREQUENCY_LP);
            InitializeControl(this.slBandpass2, Obj2, (ushort)ParamVariable.BYPASS);

            // Added channel phase to match Dm+ xovers
            InitializeControl(this.btnPolarity1, cNode.objAmpOutput[0], 1);
            // Like btnPolarity1 above, btnPolarity2 binds to parameter 1 of its channel's
            // amplifier-output object rather than the crossover object, so neither linked control
            // touches polarity.
            InitializeControl(this.btnPolarity2, cNode.objAmpOutput[1], 1);

            SetupGraph();
        }

        /// <summary>
        /// Overwrites the curve's whole StateVariableItems array with seven bindings to one
        /// channel's crossover object; the returned array wraps the same curve instance that was
        /// passed in.
        /// </summary>
        private TeltaNexEQCurve[] SetupXOverCurve(TeltaNexCrossoverCurve curve, byte channel)
        {
            // channel is 1-based. A value of 0 gives index -1 into objXOver.
            TELTANEX.VALRIBEX.Storage.Object obj = cNode.objXOver[channel - 1];

            // Array position and third argument differ. BYPASS is stored last at index 6 but
            // carries 21, the lowest of 21 to 27, while the high-pass and low-pass items carry 22
            // to 27 in order.
            StateVariableItem[] sviArray = new StateVariableItem[7];
            sviArray[0] = new StateVariableItem(obj, (ushort)ParamVariable.ENABLE_HP, 22);
            sviArray[1] = new StateVariableItem(obj, (ushort)ParamVariable.FREQUENCY_HP, 23);
            sviArray[2] = new StateVariableItem(obj, (ushort)ParamVariable.FILTER_TYPE_HP, 24);
            sviArray[3] = new StateVariableItem(obj, (ushort)ParamVariable.ENABLE_LP, 25);
            sviArray[4] = new StateVariableItem(obj, (ushort)ParamVariable.FREQUENCY_LP, 26);
            sviArray[5] = new StateVariableItem(obj, (ushort)ParamVariable.FILTER_TYPE_LP, 27);
            sviArray[6] = new StateVariableItem(obj, (ushort)ParamVariable.BYPASS, 21);
            curve.StateVariableItems = sviArray;

            TeltaNexEQCurve[] curveArray = new TeltaNexEQCurve[1];
            curveArray[0] = curve;
            return curveArray;

        }
        private void SetupGraph()
        {

            InitializeGraphDefaults15dBGain(theGraph);
            BraveRiaGraphs.SetupTeltaNexFilterGraph(theGraph, 1, 0, 2);  // set channels to 1, curves per channel to 0, and blocks per channel to 2.

            //This must be set before selecting a crossover curve to be visible
            if (theGraph.Channels[0].Curves[0] is TeltaNexCrossoverCurve)
                SetupXOverCurve(theGraph.Channels[0].Curves[0] as TeltaNexCrossoverCurve, 1);

            // Curve 1 holds channel 2's filters. This code assumes SetupTeltaNexFilterGraph created
            // at least two curves in channel 0.
            if (theGraph.Channels[0].Curves[1] is TeltaNexCrossoverCurve)
                SetupXOverCurve(theGraph.Channels[0].Curves[1] as TeltaNexCrossoverCurve, 2);

            BraveRiaGraphs.SelectDefaultFilter(theGraph, 1);

            theGraph.OverrideAlert = true;  //Make the graph revert to actual values on double clicking, and preventing alert boxes.

            // This should always be ChannelVisibility_CurrentChannelOnly in both the different and same channel modes.

            this.theGraph.ChannelVisibility = ChannelVisibility.SINGLE_VISIBLE;
            // Only curve 1 receives an explicit color here; this method does not set curve 0's
            // color.
            this.theGraph.Channels[0].Curves[1].Color = WelteNex.GetCurveColor(1);
        }

        void SetVisible()
        {
            // In bridged mode the linked panel is hidden, and only channel 1's independent
            // controls and curve remain.
            if (cNode.IsBridged) //bridged
            {
                // Only the bridged branch swaps the background image; the dual branch keeps the
                // one the designer loaded.
                this.pnlIndependent.BackgroundImage = XTi2Utils.ImageByName("Crossover Settings Panel_bridged_stripped.png");
                this.pnlCrossover.Visible = false;
                this.pnlIndependent.Visible = true;

                // btnPolarity2 and slBandpass2 are children of pnlIndependent, not of
                // Channel2Panel, so hiding the panel alone would leave them showing.
                this.Channel2Panel.Visible = false;
                this.btnPolarity2.Visible = false;
                this.slBandpass2.Visible = false;

                // Both amplifier channels are curves inside graph channel 0, so channel 2 is
                // hidden per curve rather than through ChannelVisibility.
                this.theGraph.Channels[0].Curves[1].IsVisible = false;

                // The move is relative and runs once per call, so a second call to SetVisible
                // would shift these controls by another 150 pixels.
                int shift = 150;
                // Worked example: Channel1Panel moves from x 30 to 180, btnPolarity1 from 260 to
                // 410 and slBandpass1 from 276 to 426, so their spacing relative to each other is
                // kept.
                this.Channel1Panel.Left += shift;
                this.btnPolarity1.Left += shift;
                this.slBandpass1.Left += shift;


            }
            else  //Dual
            {
                // In dual mode the window opens on the linked crossover panel.
                this.pnlIndependent.Visible = false;
                this.pnlCrossover.Visible = true;

                this.Channel2Panel.Visible = true;
                this.btnPolarity2.Visible = true;
                this.slBandpass2.Visible = true;

                this.theGraph.Channels[0].Curves[1].IsVisible = true;
            }
        }

        /// <summary>
        /// The designer gave each of these buttons a single StateIndicationItem as both
        /// OnStateIndicationItem and StateButtonIndicationItem, so each BackingColor set here
        /// changes both roles at once.
        /// </summary>
        void SetChannelColors()
        {
            this.btnEnableHP1.OnStateIndicationItem.BackingColor = Color.Blue;
            this.btnEnableLP1.OnStateIndicationItem.BackingColor = Color.Blue;
            this.btnPolarity1.OnStateIndicationItem.BackingColor = Color.Blue;

            this.btnEnableHP2.OnStateIndicationItem.BackingColor = Color.Red;
            this.btnEnableLP2.OnStateIndicationItem.BackingColor = Color.Red;
            this.btnPolarity2.OnStateIndicationItem.BackingColor = Color.Red;

            this.btnXOverEnable.OnStateIndicationItem.BackingColor = XTi2Utils.XTiBlue;
        }

        /// <summary>
        /// Both handlers ignore their arguments and rebuild the title from the form's own node
        /// field and the stored titleText.
        /// </summary>
        public override void Node_NodeNameChanged(Node nd, string oldName, string newName)
		{
			BraveRia.SetupTitles(node, this, lblTitle, titleText, 0);
		}
		public override void Node_NodeAddressChanged(Node nd)
		{
			BraveRia.SetupTitles(node, this, lblTitle, titleText, 0);
		}
		#endregion

        /// <summary>
        /// Both pnlCrossover and pnlIndependent use this handler. e.Location is relative to
        /// whichever panel was clicked, and both panels sit at almost the same spot, so one pair of
        /// hot spots serves both. A click outside both rectangles changes nothing.
        /// </summary>
        private void pnlIndependent_MouseClick(object sender, MouseEventArgs e)
        {
            // The rectangles do not overlap, so the check order never decides a click. A click at
            // x 155, in the 6-pixel gap from 151 to 156, matches neither.
            if (this.crossoverHotSpot.Contains(e.Location))
            {
                this.pnlIndependent.Visible = false;
                this.pnlCrossover.Visible = true;
            }
            else if (this.independentHotSpot.Contains(e.Location))
            {
                this.pnlCrossover.Visible = false;
                this.pnlIndependent.Visible = true;
            }
		}

		/// <summary>
		/// Worked bounds: the crossover tab covers x 61 to 150 and the independent tab covers x 157
		/// to 246, both at y 21 to 38. Rectangle.Contains excludes the right and bottom edges.
		/// </summary>
		Rectangle crossoverHotSpot = new Rectangle(61,21,90,18);   //takes into account the fact that this panel is stripped down
		Rectangle independentHotSpot = new Rectangle(157,21,90,18);

        /// <summary>
        /// This constructor leaves cNode null, so none of the node-bound methods may run on an
        /// instance built this way.
        /// </summary>
        public XTi2XOverForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // disposing is true only on an explicit Dispose call, so the components container is
            // released then and not from a finalizer; base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. pnlBackground holds the graph and both overlapping panels, and
        /// pnlIndependent holds both channel panels plus the polarity buttons and sliders. Both
        /// panels route MouseClick to pnlIndependent_MouseClick. theGraph starts with an empty
        /// Channels array that SetupGraph fills later. Each ISupportInitialize control is bracketed
        /// by BeginInit and EndInit so its property assignments are applied together.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XTi2XOverForm));
            StateIndicationItem stateIndicationItem1 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem2 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem3 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem4 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem5 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem6 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem7 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem8 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem9 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem10 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem11 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem12 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem13 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem14 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem15 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem16 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem17 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem18 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem19 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem20 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem21 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem22 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem23 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem24 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem25 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem26 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem27 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem28 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem29 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem30 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem31 = new StateIndicationItem();
            StateIndicationItem stateIndicationItem32 = new StateIndicationItem();
            this.pnlBackground = new TeltaNexPanel();
            this.pnlCrossover = new TeltaNexPanel();
            this.btnXOverEnable = new TeltaNexOnOffButton();
            this.spXOverFreq = new TeltaNexSpinner();
            this.pnlIndependent = new TeltaNexPanel();
            this.btnPolarity2 = new TeltaNexOnOffButton();
            this.btnPolarity1 = new TeltaNexOnOffButton();
            this.slBandpass2 = new TeltaNexSliderV();
            this.Channel1Panel = new TeltaNexPanel();
            this.btnEnableHP1 = new TeltaNexOnOffButton();
            this.cbFilterTypeHP1 = new TeltaNexComboBox();
            this.btnEnableLP1 = new TeltaNexOnOffButton();
            this.cbFilterTypeLP1 = new TeltaNexComboBox();
            this.spFreqHP1 = new TeltaNexSpinner();
            this.spFreqLP1 = new TeltaNexSpinner();
            this.slBandpass1 = new TeltaNexSliderV();
            this.Channel2Panel = new TeltaNexPanel();
            this.btnEnableHP2 = new TeltaNexOnOffButton();
            this.cbFilterTypeHP2 = new TeltaNexComboBox();
            this.btnEnableLP2 = new TeltaNexOnOffButton();
            this.cbFilterTypeLP2 = new TeltaNexComboBox();
            this.spFreqHP2 = new TeltaNexSpinner();
            this.spFreqLP2 = new TeltaNexSpinner();
            this.theGraph = new TeltaNexEQGraph();
            this.EnableHP1 = new TeltaNexOnOffButton();
            ((System.ComponentModel.ISupportInitialize)(this.lblTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBackground)).BeginInit();
            this.pnlBackground.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlCrossover)).BeginInit();
            this.pnlCrossover.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnXOverEnable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spXOverFreq)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlIndependent)).BeginInit();
            this.pnlIndependent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnPolarity2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPolarity1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.slBandpass2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Channel1Panel)).BeginInit();
            this.Channel1Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnableHP1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFilterTypeHP1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnableLP1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFilterTypeLP1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFreqHP1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFreqLP1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.slBandpass1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Channel2Panel)).BeginInit();
            this.Channel2Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnableHP2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFilterTypeHP2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnableLP2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFilterTypeLP2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFreqHP2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFreqLP2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.theGraph)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EnableHP1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new System.Drawing.Size(1033, 23);
            this.lblTitle.StateVariableItems = new StateVariableItem[0];
            // 
            // pnlBackground
            // 
            this.pnlBackground.BackColor = System.Drawing.Color.Black;
            this.pnlBackground.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlBackground.BackgroundImage")));
            this.pnlBackground.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlBackground.BorderDraw = false;
            this.pnlBackground.Controls.Add(this.theGraph);
            this.pnlBackground.Controls.Add(this.pnlCrossover);
            this.pnlBackground.Controls.Add(this.pnlIndependent);
            this.pnlBackground.ConvertToCustomAction = ControlConvertCustom.Convert;
            this.pnlBackground.ConvertToCustomDelegate = null;
            this.pnlBackground.GradientColorEnd = System.Drawing.Color.DarkGray;
            this.pnlBackground.GradientColorStart = System.Drawing.Color.Silver;
            this.pnlBackground.Location = new System.Drawing.Point(0, 29);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(725, 653);
            this.pnlBackground.TabIndex = 0;
            // 
            // pnlCrossover
            // 
            this.pnlCrossover.BackColor = System.Drawing.Color.Black;
            this.pnlCrossover.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlCrossover.BackgroundImage")));
            this.pnlCrossover.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlCrossover.BorderDraw = false;
            this.pnlCrossover.Controls.Add(this.btnXOverEnable);
            this.pnlCrossover.Controls.Add(this.spXOverFreq);
            this.pnlCrossover.ConvertToCustomAction = ControlConvertCustom.Convert;
            this.pnlCrossover.ConvertToCustomDelegate = null;
            this.pnlCrossover.GradientColorEnd = System.Drawing.Color.Gray;
            this.pnlCrossover.GradientColorStart = System.Drawing.Color.DarkGray;
            this.pnlCrossover.Location = new System.Drawing.Point(1, 247);
            this.pnlCrossover.Name = "pnlCrossover";
            this.pnlCrossover.Size = new System.Drawing.Size(682, 306);
            this.pnlCrossover.TabIndex = 15;
            this.pnlCrossover.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlIndependent_MouseClick);
            // 
            // btnXOverEnable
            // 
            this.btnXOverEnable.BackColor = System.Drawing.Color.Transparent;
            this.btnXOverEnable.BlinkInterval = TeltaNexOnOffButton.TimerIntervalEnum.Normal;
            this.btnXOverEnable.EnableFlashing = false;
            this.btnXOverEnable.FlashInPhase = true;
            stateIndicationItem1.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem1.BackingImage = null;
            stateIndicationItem1.LabelColor = System.Drawing.Color.White;
            stateIndicationItem1.LabelText = null;
            stateIndicationItem1.ObsoleteStateValue = "1";
            stateIndicationItem1.StateName = "Flash Off";
            this.btnXOverEnable.FlashOffStateIndicationItem = stateIndicationItem1;
            stateIndicationItem2.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem2.BackingImage = null;
            stateIndicationItem2.LabelColor = System.Drawing.Color.White;
            stateIndicationItem2.LabelText = null;
            stateIndicationItem2.ObsoleteStateValue = "1";
            stateIndicationItem2.StateName = "Flash On";
            this.btnXOverEnable.FlashOnStateIndicationItem = stateIndicationItem2;
            this.btnXOverEnable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnXOverEnable.Location = new System.Drawing.Point(263, 173);
            this.btnXOverEnable.Name = "btnXOverEnable";
            stateIndicationItem3.BackingColor = System.Drawing.Color.Transparent;
            stateIndicationItem3.BackingImage = null;
            stateIndicationItem3.LabelColor = System.Drawing.Color.White;
            stateIndicationItem3.LabelText = null;
            stateIndicationItem3.ObsoleteStateValue = "1";
            stateIndicationItem3.StateName = "Off";
            this.btnXOverEnable.OffStateIndicationItem = stateIndicationItem3;
            stateIndicationItem4.BackingColor = System.Drawing.Color.Green;
            stateIndicationItem4.BackingImage = null;
            stateIndicationItem4.LabelColor = System.Drawing.Color.White;
            stateIndicationItem4.LabelText = null;
            stateIndicationItem4.ObsoleteStateValue = "1";
            stateIndicationItem4.StateName = "On";
            this.btnXOverEnable.OnStateIndicationItem = stateIndicationItem4;
            this.btnXOverEnable.Size = new System.Drawing.Size(65, 20);
            this.btnXOverEnable.StateButtonIndicationItem = stateIndicationItem4;
            this.btnXOverEnable.StateVariableItems = new StateVariableItem[0];
            this.btnXOverEnable.TabIndex = 2;
            this.btnXOverEnable.TextOffset = new System.Drawing.Point(19, 3);
            this.btnXOverEnable.TimerInterval = 0;
            this.btnXOverEnable.ToolTipText = null;
            // 
            // spXOverFreq
            // 
            this.spXOverFreq.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.spXOverFreq.Format = "0.###";
            this.spXOverFreq.Location = new System.Drawing.Point(345, 174);
            this.spXOverFreq.Name = "spXOverFreq";
            this.spXOverFreq.RelativePos = 0.5D;
            this.spXOverFreq.Size = new System.Drawing.Size(85, 21);
            this.spXOverFreq.StateVariableItems = new StateVariableItem[0];
            this.spXOverFreq.TabIndex = 3;
            this.spXOverFreq.TabStop = false;
            this.spXOverFreq.ToolTipText = null;
            // 
            // pnlIndependent
            // 
            this.pnlIndependent.BackColor = System.Drawing.Color.Black;
            this.pnlIndependent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlIndependent.BackgroundImage")));
            this.pnlIndependent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlIndependent.BorderDraw = false;
            this.pnlIndependent.Controls.Add(this.btnPolarity2);
            this.pnlIndependent.Controls.Add(this.btnPolarity1);
            this.pnlIndependent.Controls.Add(this.slBandpass2);
            this.pnlIndependent.Controls.Add(this.Channel1Panel);
            this.pnlIndependent.Controls.Add(this.slBandpass1);
            this.pnlIndependent.Controls.Add(this.Channel2Panel);
            this.pnlIndependent.ConvertToCustomAction = ControlConvertCustom.Convert;
            this.pnlIndependent.ConvertToCustomDelegate = null;
            this.pnlIndependent.GradientColorEnd = System.Drawing.Color.Gray;
            this.pnlIndependent.GradientColorStart = System.Drawing.Color.DarkGray;
            this.pnlIndependent.Location = new System.Drawing.Point(0, 247);
            this.pnlIndependent.Name = "pnlIndependent";
            this.pnlIndependent.Size = new System.Drawing.Size(689, 334);
            this.pnlIndependent.TabIndex = 12;
            this.pnlIndependent.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlIndependent_MouseClick);
            // 
            // btnPolarity2
            // 
            this.btnPolarity2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPolarity2.BackColor = System.Drawing.Color.Black;
            this.btnPolarity2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnPolarity2.BlinkInterval = TeltaNexOnOffButton.TimerIntervalEnum.Normal;
            this.btnPolarity2.EnableFlashing = false;
            this.btnPolarity2.FlashInPhase = true;
            stateIndicationItem5.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem5.BackingImage = null;
            stateIndicationItem5.LabelColor = System.Drawing.Color.White;
            stateIndicationItem5.LabelText = null;
            stateIndicationItem5.ObsoleteStateValue = "1";
            stateIndicationItem5.StateName = "Flash Off";
            this.btnPolarity2.FlashOffStateIndicationItem = stateIndicationItem5;
            stateIndicationItem6.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem6.BackingImage = null;
            stateIndicationItem6.LabelColor = System.Drawing.Color.White;
            stateIndicationItem6.LabelText = null;
            stateIndicationItem6.ObsoleteStateValue = "1";
            stateIndicationItem6.StateName = "Flash On";
            this.btnPolarity2.FlashOnStateIndicationItem = stateIndicationItem6;
            this.btnPolarity2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPolarity2.ForeColor = System.Drawing.Color.White;
            this.btnPolarity2.Location = new System.Drawing.Point(568, 253);
            this.btnPolarity2.Name = "btnPolarity2";
            stateIndicationItem7.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem7.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem7.BackingImage")));
            stateIndicationItem7.LabelColor = System.Drawing.Color.White;
            stateIndicationItem7.LabelText = null;
            stateIndicationItem7.ObsoleteStateValue = "1";
            stateIndicationItem7.StateName = "Off";
            this.btnPolarity2.OffStateIndicationItem = stateIndicationItem7;
            stateIndicationItem8.BackingColor = System.Drawing.Color.CornflowerBlue;
            stateIndicationItem8.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem8.BackingImage")));
            stateIndicationItem8.LabelColor = System.Drawing.Color.White;
            stateIndicationItem8.LabelText = null;
            stateIndicationItem8.ObsoleteStateValue = "1";
            stateIndicationItem8.StateName = "On";
            this.btnPolarity2.OnStateIndicationItem = stateIndicationItem8;
            this.btnPolarity2.Size = new System.Drawing.Size(66, 17);
            this.btnPolarity2.StateButtonIndicationItem = stateIndicationItem8;
            this.btnPolarity2.StateVariableItems = new StateVariableItem[0];
            this.btnPolarity2.TabIndex = 8;
            this.btnPolarity2.TextOffset = new System.Drawing.Point(20, 1);
            this.btnPolarity2.TimerInterval = 0;
            this.btnPolarity2.ToolTipText = null;
            // 
            // btnPolarity1
            // 
            this.btnPolarity1.BackColor = System.Drawing.Color.Transparent;
            this.btnPolarity1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnPolarity1.BlinkInterval = TeltaNexOnOffButton.TimerIntervalEnum.Normal;
            this.btnPolarity1.EnableFlashing = false;
            this.btnPolarity1.FlashInPhase = true;
            stateIndicationItem9.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem9.BackingImage = null;
            stateIndicationItem9.LabelColor = System.Drawing.Color.White;
            stateIndicationItem9.LabelText = null;
            stateIndicationItem9.ObsoleteStateValue = "1";
            stateIndicationItem9.StateName = "Flash Off";
            this.btnPolarity1.FlashOffStateIndicationItem = stateIndicationItem9;
            stateIndicationItem10.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem10.BackingImage = null;
            stateIndicationItem10.LabelColor = System.Drawing.Color.White;
            stateIndicationItem10.LabelText = null;
            stateIndicationItem10.ObsoleteStateValue = "1";
            stateIndicationItem10.StateName = "Flash On";
            this.btnPolarity1.FlashOnStateIndicationItem = stateIndicationItem10;
            this.btnPolarity1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPolarity1.Location = new System.Drawing.Point(260, 253);
            this.btnPolarity1.Name = "btnPolarity1";
            stateIndicationItem11.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem11.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem11.BackingImage")));
            stateIndicationItem11.LabelColor = System.Drawing.Color.White;
            stateIndicationItem11.LabelText = null;
            stateIndicationItem11.ObsoleteStateValue = "1";
            stateIndicationItem11.StateName = "Off";
            this.btnPolarity1.OffStateIndicationItem = stateIndicationItem11;
            stateIndicationItem12.BackingColor = System.Drawing.Color.SkyBlue;
            stateIndicationItem12.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem12.BackingImage")));
            stateIndicationItem12.LabelColor = System.Drawing.Color.White;
            stateIndicationItem12.LabelText = null;
            stateIndicationItem12.ObsoleteStateValue = "1";
            stateIndicationItem12.StateName = "On";
            this.btnPolarity1.OnStateIndicationItem = stateIndicationItem12;
            this.btnPolarity1.Size = new System.Drawing.Size(66, 17);
            this.btnPolarity1.StateButtonIndicationItem = stateIndicationItem12;
            this.btnPolarity1.StateVariableItems = new StateVariableItem[0];
            this.btnPolarity1.TabIndex = 7;
            this.btnPolarity1.TextOffset = new System.Drawing.Point(20, 1);
            this.btnPolarity1.TimerInterval = 0;
            this.btnPolarity1.ToolTipText = null;
            // 
            // slBandpass2
            // 
            this.slBandpass2.AutoValueLocation = ((System.Drawing.PointF)(resources.GetObject("slBandpass2.AutoValueLocation")));
            this.slBandpass2.BumpDnImage = ((System.Drawing.Image)(resources.GetObject("slBandpass2.BumpDnImage")));
            this.slBandpass2.BumpDnPImage = ((System.Drawing.Image)(resources.GetObject("slBandpass2.BumpDnPImage")));
            this.slBandpass2.BumpUpImage = ((System.Drawing.Image)(resources.GetObject("slBandpass2.BumpUpImage")));
            this.slBandpass2.BumpUpPImage = ((System.Drawing.Image)(resources.GetObject("slBandpass2.BumpUpPImage")));
            this.slBandpass2.ChannelColor = System.Drawing.Color.White;
            this.slBandpass2.ChannelStyle = channelStyle.Flat;
            this.slBandpass2.DisplayPopupValue = true;
            this.slBandpass2.DisplayTicks = false;
            this.slBandpass2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.slBandpass2.KnobImage = ((System.Drawing.Image)(resources.GetObject("slBandpass2.KnobImage")));
            this.slBandpass2.KnobSize = new System.Drawing.Size(26, 26);
            this.slBandpass2.Location = new System.Drawing.Point(583, 86);
            this.slBandpass2.Name = "slBandpass2";
            this.slBandpass2.Orientation = SliderOrientation.Vertical;
            this.slBandpass2.RelativePos = 0.5D;
            this.slBandpass2.Run = 190;
            this.slBandpass2.Size = new System.Drawing.Size(20, 170);
            this.slBandpass2.Span = 24;
            this.slBandpass2.StateVariableItems = new StateVariableItem[0];
            this.slBandpass2.TabIndex = 6;
            this.slBandpass2.ToolTipText = null;
            // 
            // Channel1Panel
            // 
            this.Channel1Panel.BackColor = System.Drawing.Color.Transparent;
            this.Channel1Panel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Channel1Panel.Border3DStyle = System.Windows.Forms.Border3DStyle.Adjust;
            this.Channel1Panel.BorderDraw = false;
            this.Channel1Panel.Controls.Add(this.btnEnableHP1);
            this.Channel1Panel.Controls.Add(this.cbFilterTypeHP1);
            this.Channel1Panel.Controls.Add(this.btnEnableLP1);
            this.Channel1Panel.Controls.Add(this.cbFilterTypeLP1);
            this.Channel1Panel.Controls.Add(this.spFreqHP1);
            this.Channel1Panel.Controls.Add(this.spFreqLP1);
            this.Channel1Panel.ConvertToCustomAction = ControlConvertCustom.Convert;
            this.Channel1Panel.ConvertToCustomDelegate = null;
            this.Channel1Panel.GradientColorEnd = System.Drawing.Color.Gray;
            this.Channel1Panel.GradientColorStart = System.Drawing.Color.DarkGray;
            this.Channel1Panel.Location = new System.Drawing.Point(30, 56);
            this.Channel1Panel.Name = "Channel1Panel";
            this.Channel1Panel.Size = new System.Drawing.Size(224, 226);
            this.Channel1Panel.TabIndex = 5;
            // 
            // btnEnableHP1
            // 
            this.btnEnableHP1.BackColor = System.Drawing.Color.Transparent;
            this.btnEnableHP1.BlinkInterval = TeltaNexOnOffButton.TimerIntervalEnum.Normal;
            this.btnEnableHP1.EnableFlashing = false;
            this.btnEnableHP1.FlashInPhase = true;
            stateIndicationItem13.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem13.BackingImage = null;
            stateIndicationItem13.LabelColor = System.Drawing.Color.White;
            stateIndicationItem13.LabelText = null;
            stateIndicationItem13.ObsoleteStateValue = "1";
            stateIndicationItem13.StateName = "Flash Off";
            this.btnEnableHP1.FlashOffStateIndicationItem = stateIndicationItem13;
            stateIndicationItem14.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem14.BackingImage = null;
            stateIndicationItem14.LabelColor = System.Drawing.Color.White;
            stateIndicationItem14.LabelText = null;
            stateIndicationItem14.ObsoleteStateValue = "1";
            stateIndicationItem14.StateName = "Flash On";
            this.btnEnableHP1.FlashOnStateIndicationItem = stateIndicationItem14;
            this.btnEnableHP1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEnableHP1.Location = new System.Drawing.Point(141, 53);
            this.btnEnableHP1.Name = "btnEnableHP1";
            stateIndicationItem15.BackingColor = System.Drawing.Color.Gray;
            stateIndicationItem15.BackingImage = null;
            stateIndicationItem15.LabelColor = System.Drawing.Color.White;
            stateIndicationItem15.LabelText = "Enable";
            stateIndicationItem15.ObsoleteStateValue = "1";
            stateIndicationItem15.StateName = "Off";
            this.btnEnableHP1.OffStateIndicationItem = stateIndicationItem15;
            stateIndicationItem16.BackingColor = System.Drawing.Color.Green;
            stateIndicationItem16.BackingImage = null;
            stateIndicationItem16.LabelColor = System.Drawing.Color.White;
            stateIndicationItem16.LabelText = "Enabled";
            stateIndicationItem16.ObsoleteStateValue = "1";
            stateIndicationItem16.StateName = "On";
            this.btnEnableHP1.OnStateIndicationItem = stateIndicationItem16;
            this.btnEnableHP1.Size = new System.Drawing.Size(53, 20);
            this.btnEnableHP1.StateButtonIndicationItem = stateIndicationItem16;
            this.btnEnableHP1.StateVariableItems = new StateVariableItem[0];
            this.btnEnableHP1.TabIndex = 6;
            this.btnEnableHP1.TextOffset = new System.Drawing.Point(5, 3);
            this.btnEnableHP1.TimerInterval = 0;
            this.btnEnableHP1.ToolTipText = null;
            // 
            // cbFilterTypeHP1
            // 
            this.cbFilterTypeHP1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.cbFilterTypeHP1.ForeColor = System.Drawing.Color.Black;
            this.cbFilterTypeHP1.Location = new System.Drawing.Point(22, 80);
            this.cbFilterTypeHP1.Name = "cbFilterTypeHP1";
            this.cbFilterTypeHP1.SelectedItemColor = System.Drawing.SystemColors.Highlight;
            this.cbFilterTypeHP1.Size = new System.Drawing.Size(172, 20);
            this.cbFilterTypeHP1.StateVariableItems = new StateVariableItem[0];
            this.cbFilterTypeHP1.TabIndex = 7;
            this.cbFilterTypeHP1.ToolTipText = null;
            this.cbFilterTypeHP1.ValueArray = new DiscreteItem[0];
            // 
            // btnEnableLP1
            // 
            this.btnEnableLP1.BackColor = System.Drawing.Color.Transparent;
            this.btnEnableLP1.BlinkInterval = TeltaNexOnOffButton.TimerIntervalEnum.Normal;
            this.btnEnableLP1.EnableFlashing = false;
            this.btnEnableLP1.FlashInPhase = true;
            stateIndicationItem17.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem17.BackingImage = null;
            stateIndicationItem17.LabelColor = System.Drawing.Color.White;
            stateIndicationItem17.LabelText = null;
            stateIndicationItem17.ObsoleteStateValue = "1";
            stateIndicationItem17.StateName = "Flash Off";
            this.btnEnableLP1.FlashOffStateIndicationItem = stateIndicationItem17;
            stateIndicationItem18.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem18.BackingImage = null;
            stateIndicationItem18.LabelColor = System.Drawing.Color.White;
            stateIndicationItem18.LabelText = null;
            stateIndicationItem18.ObsoleteStateValue = "1";
            stateIndicationItem18.StateName = "Flash On";
            this.btnEnableLP1.FlashOnStateIndicationItem = stateIndicationItem18;
            this.btnEnableLP1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEnableLP1.Location = new System.Drawing.Point(141, 141);
            this.btnEnableLP1.Name = "btnEnableLP1";
            stateIndicationItem19.BackingColor = System.Drawing.Color.Gray;
            stateIndicationItem19.BackingImage = null;
            stateIndicationItem19.LabelColor = System.Drawing.Color.White;
            stateIndicationItem19.LabelText = "Enable";
            stateIndicationItem19.ObsoleteStateValue = "1";
            stateIndicationItem19.StateName = "Off";
            this.btnEnableLP1.OffStateIndicationItem = stateIndicationItem19;
            stateIndicationItem20.BackingColor = System.Drawing.Color.Green;
            stateIndicationItem20.BackingImage = null;
            stateIndicationItem20.LabelColor = System.Drawing.Color.White;
            stateIndicationItem20.LabelText = "Enabled";
            stateIndicationItem20.ObsoleteStateValue = "1";
            stateIndicationItem20.StateName = "On";
            this.btnEnableLP1.OnStateIndicationItem = stateIndicationItem20;
            this.btnEnableLP1.Size = new System.Drawing.Size(53, 20);
            this.btnEnableLP1.StateButtonIndicationItem = stateIndicationItem20;
            this.btnEnableLP1.StateVariableItems = new StateVariableItem[0];
            this.btnEnableLP1.TabIndex = 4;
            this.btnEnableLP1.TextOffset = new System.Drawing.Point(5, 3);
            this.btnEnableLP1.TimerInterval = 0;
            this.btnEnableLP1.ToolTipText = null;
            // 
            // cbFilterTypeLP1
            // 
            this.cbFilterTypeLP1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.cbFilterTypeLP1.ForeColor = System.Drawing.Color.Black;
            this.cbFilterTypeLP1.Location = new System.Drawing.Point(22, 167);
            this.cbFilterTypeLP1.Name = "cbFilterTypeLP1";
            this.cbFilterTypeLP1.SelectedItemColor = System.Drawing.SystemColors.Highlight;
            this.cbFilterTypeLP1.Size = new System.Drawing.Size(172, 20);
            this.cbFilterTypeLP1.StateVariableItems = new StateVariableItem[0];
            this.cbFilterTypeLP1.TabIndex = 5;
            this.cbFilterTypeLP1.ToolTipText = null;
            this.cbFilterTypeLP1.ValueArray = new DiscreteItem[0];
            // 
            // spFreqHP1
            // 
            this.spFreqHP1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.spFreqHP1.Format = "0.###";
            this.spFreqHP1.Location = new System.Drawing.Point(109, 104);
            this.spFreqHP1.Name = "spFreqHP1";
            this.spFreqHP1.RelativePos = 0.5D;
            this.spFreqHP1.Size = new System.Drawing.Size(85, 21);
            this.spFreqHP1.StateVariableItems = new StateVariableItem[0];
            this.spFreqHP1.TabIndex = 3;
            this.spFreqHP1.ToolTipText = null;
            // 
            // spFreqLP1
            // 
            this.spFreqLP1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.spFreqLP1.Format = "0.###";
            this.spFreqLP1.Location = new System.Drawing.Point(109, 191);
            this.spFreqLP1.Name = "spFreqLP1";
            this.spFreqLP1.RelativePos = 0.5D;
            this.spFreqLP1.Size = new System.Drawing.Size(85, 21);
            this.spFreqLP1.StateVariableItems = new StateVariableItem[0];
            this.spFreqLP1.TabIndex = 3;
            this.spFreqLP1.ToolTipText = null;
            // 
            // slBandpass1
            // 
            this.slBandpass1.AutoValueLocation = ((System.Drawing.PointF)(resources.GetObject("slBandpass1.AutoValueLocation")));
            this.slBandpass1.BumpDnImage = ((System.Drawing.Image)(resources.GetObject("slBandpass1.BumpDnImage")));
            this.slBandpass1.BumpDnPImage = ((System.Drawing.Image)(resources.GetObject("slBandpass1.BumpDnPImage")));
            this.slBandpass1.BumpUpImage = ((System.Drawing.Image)(resources.GetObject("slBandpass1.BumpUpImage")));
            this.slBandpass1.BumpUpPImage = ((System.Drawing.Image)(resources.GetObject("slBandpass1.BumpUpPImage")));
            this.slBandpass1.ChannelColor = System.Drawing.Color.White;
            this.slBandpass1.ChannelStyle = channelStyle.Flat;
            this.slBandpass1.DisplayPopupValue = true;
            this.slBandpass1.DisplayTicks = false;
            this.slBandpass1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.slBandpass1.KnobImage = ((System.Drawing.Image)(resources.GetObject("slBandpass1.KnobImage")));
            this.slBandpass1.KnobSize = new System.Drawing.Size(26, 26);
            this.slBandpass1.Location = new System.Drawing.Point(276, 86);
            this.slBandpass1.Name = "slBandpass1";
            this.slBandpass1.Orientation = SliderOrientation.Vertical;
            this.slBandpass1.OverrideAlert = true;
            this.slBandpass1.RelativePos = 0.5D;
            this.slBandpass1.Run = 190;
            this.slBandpass1.Size = new System.Drawing.Size(20, 170);
            this.slBandpass1.Span = 24;
            this.slBandpass1.StateVariableItems = new StateVariableItem[0];
            this.slBandpass1.TabIndex = 1;
            this.slBandpass1.ToolTipText = null;
            // 
            // Channel2Panel
            // 
            this.Channel2Panel.BackColor = System.Drawing.Color.Transparent;
            this.Channel2Panel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Channel2Panel.Border3DStyle = System.Windows.Forms.Border3DStyle.Adjust;
            this.Channel2Panel.BorderDraw = false;
            this.Channel2Panel.Controls.Add(this.btnEnableHP2);
            this.Channel2Panel.Controls.Add(this.cbFilterTypeHP2);
            this.Channel2Panel.Controls.Add(this.btnEnableLP2);
            this.Channel2Panel.Controls.Add(this.cbFilterTypeLP2);
            this.Channel2Panel.Controls.Add(this.spFreqHP2);
            this.Channel2Panel.Controls.Add(this.spFreqLP2);
            this.Channel2Panel.ConvertToCustomAction = ControlConvertCustom.Convert;
            this.Channel2Panel.ConvertToCustomDelegate = null;
            this.Channel2Panel.GradientColorEnd = System.Drawing.Color.Gray;
            this.Channel2Panel.GradientColorStart = System.Drawing.Color.DarkGray;
            this.Channel2Panel.Location = new System.Drawing.Point(338, 57);
            this.Channel2Panel.Name = "Channel2Panel";
            this.Channel2Panel.Size = new System.Drawing.Size(224, 225);
            this.Channel2Panel.TabIndex = 3;
            // 
            // btnEnableHP2
            // 
            this.btnEnableHP2.BackColor = System.Drawing.Color.Transparent;
            this.btnEnableHP2.BlinkInterval = TeltaNexOnOffButton.TimerIntervalEnum.Normal;
            this.btnEnableHP2.EnableFlashing = false;
            this.btnEnableHP2.FlashInPhase = true;
            stateIndicationItem21.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem21.BackingImage = null;
            stateIndicationItem21.LabelColor = System.Drawing.Color.White;
            stateIndicationItem21.LabelText = null;
            stateIndicationItem21.ObsoleteStateValue = "1";
            stateIndicationItem21.StateName = "Flash Off";
            this.btnEnableHP2.FlashOffStateIndicationItem = stateIndicationItem21;
            stateIndicationItem22.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem22.BackingImage = null;
            stateIndicationItem22.LabelColor = System.Drawing.Color.White;
            stateIndicationItem22.LabelText = null;
            stateIndicationItem22.ObsoleteStateValue = "1";
            stateIndicationItem22.StateName = "Flash On";
            this.btnEnableHP2.FlashOnStateIndicationItem = stateIndicationItem22;
            this.btnEnableHP2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEnableHP2.Location = new System.Drawing.Point(141, 52);
            this.btnEnableHP2.Name = "btnEnableHP2";
            stateIndicationItem23.BackingColor = System.Drawing.Color.Gray;
            stateIndicationItem23.BackingImage = null;
            stateIndicationItem23.LabelColor = System.Drawing.Color.White;
            stateIndicationItem23.LabelText = "Enable";
            stateIndicationItem23.ObsoleteStateValue = "1";
            stateIndicationItem23.StateName = "Off";
            this.btnEnableHP2.OffStateIndicationItem = stateIndicationItem23;
            stateIndicationItem24.BackingColor = System.Drawing.Color.Green;
            stateIndicationItem24.BackingImage = null;
            stateIndicationItem24.LabelColor = System.Drawing.Color.White;
            stateIndicationItem24.LabelText = "Enabled";
            stateIndicationItem24.ObsoleteStateValue = "1";
            stateIndicationItem24.StateName = "On";
            this.btnEnableHP2.OnStateIndicationItem = stateIndicationItem24;
            this.btnEnableHP2.Size = new System.Drawing.Size(53, 20);
            this.btnEnableHP2.StateButtonIndicationItem = stateIndicationItem24;
            this.btnEnableHP2.StateVariableItems = new StateVariableItem[0];
            this.btnEnableHP2.TabIndex = 6;
            this.btnEnableHP2.TextOffset = new System.Drawing.Point(5, 3);
            this.btnEnableHP2.TimerInterval = 0;
            this.btnEnableHP2.ToolTipText = null;
            // 
            // cbFilterTypeHP2
            // 
            this.cbFilterTypeHP2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.cbFilterTypeHP2.ForeColor = System.Drawing.Color.Black;
            this.cbFilterTypeHP2.Location = new System.Drawing.Point(22, 79);
            this.cbFilterTypeHP2.Name = "cbFilterTypeHP2";
            this.cbFilterTypeHP2.SelectedItemColor = System.Drawing.SystemColors.Highlight;
            this.cbFilterTypeHP2.Size = new System.Drawing.Size(172, 20);
            this.cbFilterTypeHP2.StateVariableItems = new StateVariableItem[0];
            this.cbFilterTypeHP2.TabIndex = 7;
            this.cbFilterTypeHP2.ToolTipText = null;
            this.cbFilterTypeHP2.ValueArray = new DiscreteItem[0];
            // 
            // btnEnableLP2
            // 
            this.btnEnableLP2.BackColor = System.Drawing.Color.Transparent;
            this.btnEnableLP2.BlinkInterval = TeltaNexOnOffButton.TimerIntervalEnum.Normal;
            this.btnEnableLP2.EnableFlashing = false;
            this.btnEnableLP2.FlashInPhase = true;
            stateIndicationItem25.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem25.BackingImage = null;
            stateIndicationItem25.LabelColor = System.Drawing.Color.White;
            stateIndicationItem25.LabelText = null;
            stateIndicationItem25.ObsoleteStateValue = "1";
            stateIndicationItem25.StateName = "Flash Off";
            this.btnEnableLP2.FlashOffStateIndicationItem = stateIndicationItem25;
            stateIndicationItem26.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem26.BackingImage = null;
            stateIndicationItem26.LabelColor = System.Drawing.Color.White;
            stateIndicationItem26.LabelText = null;
            stateIndicationItem26.ObsoleteStateValue = "1";
            stateIndicationItem26.StateName = "Flash On";
            this.btnEnableLP2.FlashOnStateIndicationItem = stateIndicationItem26;
            this.btnEnableLP2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnEnableLP2.Location = new System.Drawing.Point(141, 140);
            this.btnEnableLP2.Name = "btnEnableLP2";
            stateIndicationItem27.BackingColor = System.Drawing.Color.Gray;
            stateIndicationItem27.BackingImage = null;
            stateIndicationItem27.LabelColor = System.Drawing.Color.White;
            stateIndicationItem27.LabelText = "Enable";
            stateIndicationItem27.ObsoleteStateValue = "1";
            stateIndicationItem27.StateName = "Off";
            this.btnEnableLP2.OffStateIndicationItem = stateIndicationItem27;
            stateIndicationItem28.BackingColor = System.Drawing.Color.Green;
            stateIndicationItem28.BackingImage = null;
            stateIndicationItem28.LabelColor = System.Drawing.Color.White;
            stateIndicationItem28.LabelText = "Enabled";
            stateIndicationItem28.ObsoleteStateValue = "1";
            stateIndicationItem28.StateName = "On";
            this.btnEnableLP2.OnStateIndicationItem = stateIndicationItem28;
            this.btnEnableLP2.Size = new System.Drawing.Size(53, 20);
            this.btnEnableLP2.StateButtonIndicationItem = stateIndicationItem28;
            this.btnEnableLP2.StateVariableItems = new StateVariableItem[0];
            this.btnEnableLP2.TabIndex = 4;
            this.btnEnableLP2.TextOffset = new System.Drawing.Point(5, 3);
            this.btnEnableLP2.TimerInterval = 0;
            this.btnEnableLP2.ToolTipText = null;
            // 
            // cbFilterTypeLP2
            // 
            this.cbFilterTypeLP2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.cbFilterTypeLP2.ForeColor = System.Drawing.Color.Black;
            this.cbFilterTypeLP2.Location = new System.Drawing.Point(22, 166);
            this.cbFilterTypeLP2.Name = "cbFilterTypeLP2";
            this.cbFilterTypeLP2.SelectedItemColor = System.Drawing.SystemColors.Highlight;
            this.cbFilterTypeLP2.Size = new System.Drawing.Size(172, 20);
            this.cbFilterTypeLP2.StateVariableItems = new StateVariableItem[0];
            this.cbFilterTypeLP2.TabIndex = 5;
            this.cbFilterTypeLP2.ToolTipText = null;
            this.cbFilterTypeLP2.ValueArray = new DiscreteItem[0];
            // 
            // spFreqHP2
            // 
            this.spFreqHP2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.spFreqHP2.Format = "0.###";
            this.spFreqHP2.Location = new System.Drawing.Point(109, 103);
            this.spFreqHP2.Name = "spFreqHP2";
            this.spFreqHP2.RelativePos = 0.5D;
            this.spFreqHP2.Size = new System.Drawing.Size(85, 21);
            this.spFreqHP2.StateVariableItems = new StateVariableItem[0];
            this.spFreqHP2.TabIndex = 3;
            this.spFreqHP2.ToolTipText = null;
            // 
            // spFreqLP2
            // 
            this.spFreqLP2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.spFreqLP2.Format = "0.###";
            this.spFreqLP2.Location = new System.Drawing.Point(109, 190);
            this.spFreqLP2.Name = "spFreqLP2";
            this.spFreqLP2.RelativePos = 0.5D;
            this.spFreqLP2.Size = new System.Drawing.Size(85, 21);
            this.spFreqLP2.StateVariableItems = new StateVariableItem[0];
            this.spFreqLP2.TabIndex = 3;
            this.spFreqLP2.ToolTipText = null;
            // 
            // theGraph
            // 
            this.theGraph.BandpassInSelector = false;
            this.theGraph.BlockFont = new System.Drawing.Font("Arial", 7F);
            this.theGraph.BlockHeight = 40;
            this.theGraph.BlockWidth = 45;
            this.theGraph.BpLabelCurves = false;
            this.theGraph.Channels = new EQChannel[0];
            this.theGraph.ChannelSelectorName = null;
            this.theGraph.ChannelVisibility = ChannelVisibility.ALL_VISIBLE;
            this.theGraph.ColorScheme = CurveColorScheme.BY_INDEX;
            this.theGraph.CompositeCurveColor = System.Drawing.Color.White;
            this.theGraph.CurveColors = new System.Drawing.Color[] {
                System.Drawing.Color.FromArgb(200, 86, 86, 255),
                System.Drawing.Color.FromArgb(160, 255, 86, 86),
                System.Drawing.Color.FromArgb(127, 86, 255, 86),
                System.Drawing.Color.FromArgb(160, 255, 86, 255),
                System.Drawing.Color.FromArgb(140, 255, 255, 86),
                System.Drawing.Color.FromArgb(120, 86, 255, 255),
                System.Drawing.Color.FromArgb(100, 255, 85, 145),
                System.Drawing.Color.FromArgb(200, 145, 255, 85),
                System.Drawing.Color.FromArgb(200, 85, 145, 255)};
            this.theGraph.CurveFont = new System.Drawing.Font("Arial", 7F);
            this.theGraph.Font = new System.Drawing.Font("Times New Roman", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.theGraph.IsContainedInFormsHost = false;
            this.theGraph.IsHitTestVisible = true;
            this.theGraph.Location = new System.Drawing.Point(69, 82);
            this.theGraph.MarginHeight = 15;
            this.theGraph.MarginWidth = 15;
            this.theGraph.Name = "theGraph";
            this.theGraph.NubDiameter = 6F;
            this.theGraph.NubDiameterEx = 8F;
            this.theGraph.NubDrawBpWhen = NubDrawWhen.ALWAYS;
            this.theGraph.NubDrawBpWhich = NubDrawWhich.ALL;
            this.theGraph.NubDrawDeWhen = NubDrawWhen.ALWAYS;
            this.theGraph.NubDrawPeqWhen = NubDrawWhen.ALWAYS;
            this.theGraph.NubDrawPeqWhich = NubDrawWhich.ALL;
            this.theGraph.NubDrawStyleBpPrimary = NubDrawStyle.POINTER;
            this.theGraph.NubDrawStyleBpSecondary = NubDrawStyle.POINTER;
            this.theGraph.NubDrawStyleDePrimary = NubDrawStyle.CIRCLE;
            this.theGraph.NubDrawStylePeqPrimary = NubDrawStyle.CIRCLE;
            this.theGraph.NubDrawStylePeqSecondary = NubDrawStyle.SQUARE;
            this.theGraph.PeqFillStyle = CurveFillStyle.ZERO_FILL;
            this.theGraph.PeqLabelCurves = false;
            this.theGraph.SampleRate = 4;
            this.theGraph.SelectorPanelName = null;
            this.theGraph.ShowBlocks = true;
            this.theGraph.ShowCompositeCurve = false;
            this.theGraph.ShowSumCurves = false;
            this.theGraph.Size = new System.Drawing.Size(552, 144);
            this.theGraph.StateVariableItems = new StateVariableItem[0];
            this.theGraph.SumCurveColor = System.Drawing.Color.LightGray;
            this.theGraph.TabIndex = 13;
            this.theGraph.ToolTipText = null;
            this.theGraph.WidgetPanelBName = null;
            this.theGraph.WidgetPanelName = null;
            // 
            // EnableHP1
            // 
            this.EnableHP1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EnableHP1.BackColor = System.Drawing.Color.Black;
            this.EnableHP1.BlinkInterval = TeltaNexOnOffButton.TimerIntervalEnum.Normal;
            this.EnableHP1.EnableFlashing = false;
            this.EnableHP1.FlashInPhase = true;
            stateIndicationItem29.BackingColor = System.Drawing.Color.Black;
            stateIndicationItem29.BackingImage = null;
            stateIndicationItem29.LabelColor = System.Drawing.Color.White;
            stateIndicationItem29.LabelText = null;
            stateIndicationItem29.ObsoleteStateValue = "1";
            stateIndicationItem29.StateName = "Flash Off";
            this.EnableHP1.FlashOffStateIndicationItem = stateIndicationItem29;
            stateIndicationItem30.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem30.BackingImage = null;
            stateIndicationItem30.LabelColor = System.Drawing.Color.White;
            stateIndicationItem30.LabelText = null;
            stateIndicationItem30.ObsoleteStateValue = "1";
            stateIndicationItem30.StateName = "Flash On";
            this.EnableHP1.FlashOnStateIndicationItem = stateIndicationItem30;
            this.EnableHP1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EnableHP1.ForeColor = System.Drawing.Color.White;
            this.EnableHP1.Location = new System.Drawing.Point(141, 53);
            this.EnableHP1.Name = "EnableHP1";
            stateIndicationItem31.BackingColor = System.Drawing.Color.Gray;
            stateIndicationItem31.BackingImage = null;
            stateIndicationItem31.LabelColor = System.Drawing.Color.White;
            stateIndicationItem31.LabelText = "Enable";
            stateIndicationItem31.ObsoleteStateValue = "1";
            stateIndicationItem31.StateName = "Off";
            this.EnableHP1.OffStateIndicationItem = stateIndicationItem31;
            stateIndicationItem32.BackingColor = System.Drawing.Color.Green;
            stateIndicationItem32.BackingImage = null;
            stateIndicationItem32.LabelColor = System.Drawing.Color.White;
            stateIndicationItem32.LabelText = "Enabled";
            stateIndicationItem32.ObsoleteStateValue = "1";
            stateIndicationItem32.StateName = "On";
            this.EnableHP1.OnStateIndicationItem = stateIndicationItem32;
            this.EnableHP1.Size = new System.Drawing.Size(53, 20);
            this.EnableHP1.StateButtonIndicationItem = stateIndicationItem32;
            this.EnableHP1.StateVariableItems = new StateVariableItem[0];
            this.EnableHP1.TabIndex = 6;
            this.EnableHP1.TextOffset = new System.Drawing.Point(5, 3);
            this.EnableHP1.TimerInterval = 0;
            this.EnableHP1.ToolTipText = null;
            // 
            // XTi2XOverForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScrollMinSize = new System.Drawing.Size(440, 266);
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(1050, 673);
            this.Controls.Add(this.pnlBackground);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "XTi2XOverForm";
            this.Controls.SetChildIndex(this.pnlBackground, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            ((System.ComponentModel.ISupportInitialize)(this.lblTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBackground)).EndInit();
            this.pnlBackground.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlCrossover)).EndInit();
            this.pnlCrossover.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnXOverEnable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spXOverFreq)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlIndependent)).EndInit();
            this.pnlIndependent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnPolarity2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPolarity1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.slBandpass2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Channel1Panel)).EndInit();
            this.Channel1Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnEnableHP1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFilterTypeHP1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnableLP1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFilterTypeLP1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFreqHP1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFreqLP1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.slBandpass1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Channel2Panel)).EndInit();
            this.Channel2Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnEnableHP2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFilterTypeHP2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnEnableLP2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFilterTypeLP2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFreqHP2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFreqLP2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.theGraph)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EnableHP1)).EndInit();
            this.ResumeLayout(false);
        }
	}
}
