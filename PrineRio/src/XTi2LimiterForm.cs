/*
 * Lets the user edit one channel's limiter settings on a node. Threshold, attack and release
 * labels and sliders are bound to state variables 0, 1 and 2 of that channel's limiter object, and
 * a limiter curve on the graph is bound to the threshold. The threshold is shown in dB or volts
 * according to a shared setting on XTi2Utils: both buttons write that setting, and
 * UpdatedBFSOrVolts reads it. Offline, an amp model combo box is bound to amp global variable 6.
 * Online, the box is hidden and the background image is swapped.
 */
using GarveFen;
using GalveVio;
using CrownControlLibrary;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Storage;
using System;
using System.Windows.Forms;

namespace PrineRio {
	public partial class XTi2LimiterForm : MelroTo {
		/// <summary>
		/// Channel numbers start at 1. The limiter array is indexed with selChannel - 1, so channel
		/// 1 reads objLimiter[0]. CrownColors.ChannelColors takes the number unshifted.
		/// </summary>
		private byte selChannel;
		private GarveFenBase cNode;

		#region Constructors

		public XTi2LimiterForm(Node node, byte channel)
			: base(node) {
			InitializeComponent();
			XTi2Utils.InitializeXTi2Controls(Controls);

			slAttack.Increment = 0.01;
			slRelease.Increment = 0.1;
			selChannel = channel;
			// The node must be a GarveFenBase. Otherwise cNode is null and the line that reads
			// the help file name throws.
			cNode = node as GarveFenBase;
			titleText = "Limiter Settings";
			CrownUtils.SetupTitles(node, this, lblTitle, titleText, selChannel);
			// This needs selChannel and cNode assigned above, because InitSVIDs reads
			// cNode.objLimiter.
			InitSVIDs();

			helpContents = cNode.GetHelpFileName(6u);

			// This runs after InitSVIDs, so Attached() refreshes threshold controls that are
			// already bound, in the current shared unit.
			UpdatedBFSOrVolts();

			if (cNode.Online) {
				cbAmpModel.ConvertToCustomAction = ControlConvertCustom.Custom;
			}
		}

		/// <summary>
		/// Only builds the controls. cNode and selChannel are left unset, and nothing is bound to a
		/// node.
		/// </summary>
		public XTi2LimiterForm() {
			InitializeComponent();
		}

		public override void InitializeChangeHandlers() {
			base.InitializeChangeHandlers();
			// UnInitializeChangeHandlers removes the same handlers from these same variable
			// indices (1 and 6), so the two methods must be changed together.
			cNode.objStereoMono.StateVariables[(ushort)1].SvChanged += this.BridgeMonoStatusChanged;
			cNode.objAmpGlobal.StateVariables[(ushort)6].SvChanged += this.AmpModelStatusChanged;
		}

		public override void UnInitializeChangeHandlers() {
			base.UnInitializeChangeHandlers();
			// Each handler is removed only if its owning object is not null.
			if (cNode.objStereoMono != null)
				cNode.objStereoMono.StateVariables[(ushort)1].SvChanged -= this.BridgeMonoStatusChanged;
			if (cNode.objAmpGlobal != null)
				cNode.objAmpGlobal.StateVariables[(ushort)6].SvChanged -= this.AmpModelStatusChanged;
		}

		private void BridgeMonoStatusChanged(object Sender, StateVariable sv, eSvChangeType type) {
		}

		#endregion Constructors

		private void InitSVIDs() {
			TELTANEX.VALRIBEX.Storage.Object n = cNode.objLimiter[selChannel - 1];
			InitializeControl(lblSVThreshold, n, (ushort)0);

			InitializeControl(lblSVAttack, n, (ushort)1);
			InitializeControl(lblSVRelease, n, (ushort)2);

			InitializeControl(slThreshold, n, (ushort)0);
			InitializeControl(slAttack, n, (ushort)1);
			InitializeControl(slRelease, n, (ushort)2);

			// Offline, the combo box is bound to amp global variable 6, the variable whose status
			// changes AmpModelStatusChanged watches.
			if (!cNode.Online) {
				InitializeControl(cbAmpModel, cNode.objAmpGlobal, (ushort)6);
			}
			else {
				cbAmpModel.Visible = false;
				pnlBackground.BackgroundImage = XTi2Utils.ImageByName("PeakxPlus Limiter2_stripped.png");
			}

			SetupGraph();
		}

		/// <summary>
		/// Both axes span -40 to 0. The curve is linked to its channel and to the graph before the
		/// channel is added to the graph's Channels.
		/// </summary>
		private void SetupGraph() {
			teltaNexDynProcessorGraph.MaxInputValue = 0;
			teltaNexDynProcessorGraph.MinInputValue = -40;
			teltaNexDynProcessorGraph.MaxOutputValue = 0;
			teltaNexDynProcessorGraph.MinOutputValue = -40;

			teltaNexDynProcessorGraph.DynGraphType = TELTANEX.VALRIBEX.Graphs.DynGraphType.LIMITER;
			teltaNexDynProcessorGraph.AxisLabelColor = XTi2Utils.XTiBlue;
			teltaNexDynProcessorGraph.AxisColor = XTi2Utils.XTiBlue;
			teltaNexDynProcessorGraph.EnableLabels = true;

			teltaNexDynProcessorGraph.OverrideAlert = true;

			teltaNexDynChannel.ChannelColor = CrownColors.ChannelColors[selChannel][0];
			teltaNexDynChannel.ChannelLabel = " Ch " + selChannel;

			teltaNexDynChannel.Curves.Add(teltaNexDynLimiterCurve);
			teltaNexDynProcessorGraph.Controls.Add(teltaNexDynLimiterCurve);

			teltaNexDynChannel.ParentGraph = teltaNexDynProcessorGraph;

			((TELTANEX.VALRIBEX.Graphs.TeltaNexDynProcessorCurve)teltaNexDynLimiterCurve).ParentGraph = teltaNexDynProcessorGraph;
			((TELTANEX.VALRIBEX.Graphs.TeltaNexDynProcessorCurve)teltaNexDynLimiterCurve).ParentChannel = teltaNexDynChannel;

			teltaNexDynProcessorGraph.Channels.Add(teltaNexDynChannel);

			TELTANEX.VALRIBEX.Storage.Object n = cNode.objLimiter[selChannel - 1];
			TELTANEX.VALRIBEX.Graphs.DynProcessorGraphParams dpgParms = new TELTANEX.VALRIBEX.Graphs.DynProcessorGraphParams();
			// The curve's only state variable item is the limiter's threshold, variable 0, so the
			// curve follows that value.
			dpgParms.ThresholdSVI = new StateVariableItem(n, (ushort)0, (ushort)5);
			StateVariableItem[] sviArray = new StateVariableItem[1];
			sviArray[0] = dpgParms.ThresholdSVI;

			teltaNexDynLimiterCurve.StateVariableItems = sviArray;
			((TELTANEX.VALRIBEX.Graphs.TeltaNexDynProcessorCurve)teltaNexDynLimiterCurve).ParameterList.Add(dpgParms);
		}

		/// <summary>
		/// In dBFS the threshold uses dB units and steps by 0.1. In volts it uses voltage units and
		/// steps by 0.5. Attached() is called after each unit change so the control re-reads its
		/// value in the new unit.
		/// </summary>
		private void UpdatedBFSOrVolts() {
			if (XTi2Utils.ThresholdType == XTi2Utils.ThresholdTypes.dBFS) {
				btndBFS.BackgroundImage = XTi2Utils.onImage;
				btnVolts.BackgroundImage = XTi2Utils.offImage;

				lblSVThreshold.ValueUnit = eSvUnits.DB;
				lblSVThreshold.Attached();
				slThreshold.ValueUnit = eSvUnits.DB;
				slThreshold.Increment = 0.1;
				slThreshold.Attached();
			}
			else {
				btndBFS.BackgroundImage = XTi2Utils.offImage;
				btnVolts.BackgroundImage = XTi2Utils.onImage;

				lblSVThreshold.ValueUnit = eSvUnits.VOLTAGE;
				lblSVThreshold.Attached();
				slThreshold.ValueUnit = eSvUnits.VOLTAGE;
				slThreshold.Increment = 0.5;
				slThreshold.Attached();
			}
		}

		private void btnVolts_Click(object sender, EventArgs e) {
			XTi2Utils.ThresholdType = XTi2Utils.ThresholdTypes.Volts;
			UpdatedBFSOrVolts();
		}

		private void btndBFS_Click(object sender, EventArgs e) {
			XTi2Utils.ThresholdType = XTi2Utils.ThresholdTypes.dBFS;
			UpdatedBFSOrVolts();
		}

		private void AmpModelStatusChanged(object Sender, StateVariable sv, eSvChangeType type) {
			// Value changes are ignored here. Only a status change on the amp model causes the
			// threshold label and slider to re-attach.
			if (type == eSvChangeType.eStatusChange) {
				lblSVThreshold.Attached();
				slThreshold.Attached();
			}
		}

		#region Node Property Contributions

		/// <summary>
		/// Name and address changes both rebuild the title the same way the constructor does.
		/// </summary>
		public override void Node_NodeNameChanged(TELTANEX.VALRIBEX.Storage.Node nd, string oldName, string newName) {
			CrownUtils.SetupTitles(node, this, lblTitle, titleText, selChannel);
		}

		public override void Node_NodeAddressChanged(TELTANEX.VALRIBEX.Storage.Node nd) {
			CrownUtils.SetupTitles(node, this, lblTitle, titleText, selChannel);
		}

		#endregion Node Property Contributions
	}
}
