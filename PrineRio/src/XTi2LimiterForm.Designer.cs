using TELTANEX.VALRIBEX.Controls;

namespace PrineRio {
	partial class XTi2LimiterForm {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XTi2LimiterForm));
			this.pnlBackground = new TELTANEX.VALRIBEX.Controls.TeltaNexPanel();
			this.cbAmpModel = new TELTANEX.VALRIBEX.Controls.TeltaNexComboBox();
			this.teltaNexDynProcessorGraph = new TELTANEX.VALRIBEX.Graphs.TeltaNexDynProcessorGraph();
			this.btnVolts = new System.Windows.Forms.Button();
			this.btndBFS = new System.Windows.Forms.Button();
			this.lblSVRelease = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
			this.lblSVAttack = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
			this.lblSVThreshold = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
			this.slRelease = new TELTANEX.VALRIBEX.Controls.TeltaNexSliderH();
			this.slAttack = new TELTANEX.VALRIBEX.Controls.TeltaNexSliderH();
			this.slThreshold = new TELTANEX.VALRIBEX.Controls.TeltaNexSliderH();
			this.teltaNexDynChannel = new TELTANEX.VALRIBEX.Graphs.TeltaNexDynChannel();
			this.teltaNexDynLimiterCurve = new TELTANEX.VALRIBEX.Graphs.TeltaNexDynLimiterCurve();
			((System.ComponentModel.ISupportInitialize)(this.lblTitle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlBackground)).BeginInit();
			this.pnlBackground.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbAmpModel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.teltaNexDynProcessorGraph)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblSVRelease)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblSVAttack)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblSVThreshold)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.slRelease)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.slAttack)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.slThreshold)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.teltaNexDynChannel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.teltaNexDynLimiterCurve)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Size = new System.Drawing.Size(761, 23);
			this.lblTitle.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.lblTitle.TabIndex = 0;
			// 
			// pnlBackground
			// 
			this.pnlBackground.BackColor = System.Drawing.Color.Black;
			this.pnlBackground.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlBackground.BackgroundImage")));
			this.pnlBackground.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pnlBackground.BorderDraw = false;
			this.pnlBackground.Controls.Add(this.cbAmpModel);
			this.pnlBackground.Controls.Add(this.teltaNexDynProcessorGraph);
			this.pnlBackground.Controls.Add(this.btnVolts);
			this.pnlBackground.Controls.Add(this.btndBFS);
			this.pnlBackground.Controls.Add(this.lblSVRelease);
			this.pnlBackground.Controls.Add(this.lblSVAttack);
			this.pnlBackground.Controls.Add(this.lblSVThreshold);
			this.pnlBackground.Controls.Add(this.slRelease);
			this.pnlBackground.Controls.Add(this.slAttack);
			this.pnlBackground.Controls.Add(this.slThreshold);
			this.pnlBackground.ConvertToCustomAction = TELTANEX.VALRIBEX.Controls.ControlConvertCustom.Convert;
			this.pnlBackground.ConvertToCustomDelegate = null;
			this.pnlBackground.GradientColorEnd = System.Drawing.Color.Gray;
			this.pnlBackground.GradientColorStart = System.Drawing.Color.DarkGray;
			this.pnlBackground.Location = new System.Drawing.Point(0, 24);
			this.pnlBackground.Name = "pnlBackground";
			this.pnlBackground.Size = new System.Drawing.Size(739, 324);
			this.pnlBackground.TabIndex = 1;
			// 
			// cbAmpModel
			// 
			this.cbAmpModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.cbAmpModel.ForeColor = System.Drawing.Color.Black;
			this.cbAmpModel.Location = new System.Drawing.Point(603, 148);
			this.cbAmpModel.Name = "cbAmpModel";
			this.cbAmpModel.SelectedItemColor = System.Drawing.SystemColors.Highlight;
			this.cbAmpModel.Size = new System.Drawing.Size(67, 24);
			this.cbAmpModel.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.cbAmpModel.TabIndex = 13;
			this.cbAmpModel.ToolTipText = null;
			this.cbAmpModel.ValueArray = new TELTANEX.VALRIBEX.Controls.DiscreteItem[0];
			// 
			// teltaNexDynProcessorGraph
			// 
			this.teltaNexDynProcessorGraph.AxisLabelColor = System.Drawing.Color.Yellow;
			this.teltaNexDynProcessorGraph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(9)))), ((int)(((byte)(42)))));
			this.teltaNexDynProcessorGraph.ChannelColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(222)))), ((int)(((byte)(225)))));
			this.teltaNexDynProcessorGraph.ChannelSelectorName = null;
			this.teltaNexDynProcessorGraph.ChannelVisibility = TELTANEX.VALRIBEX.Graphs.ChannelVisibility.ALL_VISIBLE;
			this.teltaNexDynProcessorGraph.ControlPointDrawDPGWhen = TELTANEX.VALRIBEX.Graphs.NubDrawWhen.ALWAYS;
			this.teltaNexDynProcessorGraph.ControlPointDrawDPGWhich = TELTANEX.VALRIBEX.Graphs.NubDrawWhich.ALL;
			this.teltaNexDynProcessorGraph.ControlPointDrawStyleDPGPrimary = TELTANEX.VALRIBEX.Graphs.NubDrawStyle.SQUARE;
			this.teltaNexDynProcessorGraph.EnableGraphTypeLabel = false;
			this.teltaNexDynProcessorGraph.EnableLabels = false;
			this.teltaNexDynProcessorGraph.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.teltaNexDynProcessorGraph.FontLabel = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.teltaNexDynProcessorGraph.GuideLineWidth = 1;
			this.teltaNexDynProcessorGraph.Location = new System.Drawing.Point(54, 77);
			this.teltaNexDynProcessorGraph.Name = "teltaNexDynProcessorGraph";
			this.teltaNexDynProcessorGraph.Size = new System.Drawing.Size(216, 186);
			this.teltaNexDynProcessorGraph.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.teltaNexDynProcessorGraph.TabIndex = 1;
			this.teltaNexDynProcessorGraph.ToolTipText = null;
			this.teltaNexDynProcessorGraph.WidgetPanelName = null;
			// 
			// btnVolts
			// 
			this.btnVolts.BackColor = System.Drawing.Color.Black;
			this.btnVolts.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnVolts.Location = new System.Drawing.Point(640, 82);
			this.btnVolts.Name = "btnVolts";
			this.btnVolts.Size = new System.Drawing.Size(27, 14);
			this.btnVolts.TabIndex = 3;
			this.btnVolts.UseVisualStyleBackColor = false;
			this.btnVolts.Click += new System.EventHandler(this.btnVolts_Click);
			// 
			// btndBFS
			// 
			this.btndBFS.BackColor = System.Drawing.Color.Black;
			this.btndBFS.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btndBFS.Location = new System.Drawing.Point(603, 82);
			this.btndBFS.Name = "btndBFS";
			this.btndBFS.Size = new System.Drawing.Size(27, 14);
			this.btndBFS.TabIndex = 2;
			this.btndBFS.UseVisualStyleBackColor = false;
			this.btndBFS.Click += new System.EventHandler(this.btndBFS_Click);
			// 
			// lblSVRelease
			// 
			this.lblSVRelease.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSVRelease.ForeColor = System.Drawing.Color.White;
			this.lblSVRelease.Location = new System.Drawing.Point(599, 244);
			this.lblSVRelease.Name = "lblSVRelease";
			this.lblSVRelease.Size = new System.Drawing.Size(71, 30);
			this.lblSVRelease.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.lblSVRelease.TabIndex = 0;
			this.lblSVRelease.TabStop = false;
			this.lblSVRelease.Text = "teltaNexLabel3";
			this.lblSVRelease.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblSVRelease.ToolTipText = null;
			// 
			// lblSVAttack
			// 
			this.lblSVAttack.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSVAttack.ForeColor = System.Drawing.Color.White;
			this.lblSVAttack.Location = new System.Drawing.Point(599, 195);
			this.lblSVAttack.Name = "lblSVAttack";
			this.lblSVAttack.Size = new System.Drawing.Size(71, 30);
			this.lblSVAttack.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.lblSVAttack.TabIndex = 7;
			this.lblSVAttack.TabStop = false;
			this.lblSVAttack.Text = "teltaNexLabel2";
			this.lblSVAttack.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblSVAttack.ToolTipText = null;
			// 
			// lblSVThreshold
			// 
			this.lblSVThreshold.BackColor = System.Drawing.Color.Black;
			this.lblSVThreshold.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSVThreshold.ForeColor = System.Drawing.Color.White;
			this.lblSVThreshold.Location = new System.Drawing.Point(599, 104);
			this.lblSVThreshold.Name = "lblSVThreshold";
			this.lblSVThreshold.Size = new System.Drawing.Size(71, 30);
			this.lblSVThreshold.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.lblSVThreshold.TabIndex = 5;
			this.lblSVThreshold.TabStop = false;
			this.lblSVThreshold.Text = "teltaNexLabel1";
			this.lblSVThreshold.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblSVThreshold.ToolTipText = null;
			// 
			// slRelease
			// 
			this.slRelease.AutoValueLocation = ((System.Drawing.PointF)(resources.GetObject("slRelease.AutoValueLocation")));
			this.slRelease.BumpDnImage = ((System.Drawing.Image)(resources.GetObject("slRelease.BumpDnImage")));
			this.slRelease.BumpDnPImage = ((System.Drawing.Image)(resources.GetObject("slRelease.BumpDnPImage")));
			this.slRelease.BumpLocH = TELTANEX.VALRIBEX.Controls.BumpLocationH.None;
			this.slRelease.BumpUpImage = ((System.Drawing.Image)(resources.GetObject("slRelease.BumpUpImage")));
			this.slRelease.BumpUpPImage = ((System.Drawing.Image)(resources.GetObject("slRelease.BumpUpPImage")));
			this.slRelease.ChannelColor = System.Drawing.Color.White;
			this.slRelease.ChannelStyle = TELTANEX.VALRIBEX.Controls.channelStyle.Flat;
			this.slRelease.DisplayTicks = false;
			this.slRelease.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.slRelease.Increment = 0.1;
			this.slRelease.InterfaceType = TELTANEX.VALRIBEX.Controls.BumpInterface.Value;
			this.slRelease.KnobImage = ((System.Drawing.Image)(resources.GetObject("slRelease.KnobImage")));
			this.slRelease.KnobSize = new System.Drawing.Size(29, 26);
			this.slRelease.Location = new System.Drawing.Point(309, 245);
			this.slRelease.Name = "slRelease";
			this.slRelease.RelativePos = 0.5D;
			this.slRelease.Run = 190;
			this.slRelease.Size = new System.Drawing.Size(283, 30);
			this.slRelease.Span = 24;
			this.slRelease.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.slRelease.TabIndex = 8;
			this.slRelease.ToolTipText = null;
			// 
			// slAttack
			// 
			this.slAttack.AutoValueLocation = ((System.Drawing.PointF)(resources.GetObject("slAttack.AutoValueLocation")));
			this.slAttack.BumpDnImage = ((System.Drawing.Image)(resources.GetObject("slAttack.BumpDnImage")));
			this.slAttack.BumpDnPImage = ((System.Drawing.Image)(resources.GetObject("slAttack.BumpDnPImage")));
			this.slAttack.BumpLocH = TELTANEX.VALRIBEX.Controls.BumpLocationH.None;
			this.slAttack.BumpUpImage = ((System.Drawing.Image)(resources.GetObject("slAttack.BumpUpImage")));
			this.slAttack.BumpUpPImage = ((System.Drawing.Image)(resources.GetObject("slAttack.BumpUpPImage")));
			this.slAttack.ChannelColor = System.Drawing.Color.White;
			this.slAttack.ChannelStyle = TELTANEX.VALRIBEX.Controls.channelStyle.Flat;
			this.slAttack.DisplayTicks = false;
			this.slAttack.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.slAttack.Increment = 0.01;
			this.slAttack.InterfaceType = TELTANEX.VALRIBEX.Controls.BumpInterface.Value;
			this.slAttack.KnobImage = ((System.Drawing.Image)(resources.GetObject("slAttack.KnobImage")));
			this.slAttack.KnobSize = new System.Drawing.Size(29, 26);
			this.slAttack.Location = new System.Drawing.Point(309, 196);
			this.slAttack.Name = "slAttack";
			this.slAttack.RelativePos = 0.5D;
			this.slAttack.Run = 190;
			this.slAttack.Size = new System.Drawing.Size(283, 30);
			this.slAttack.Span = 24;
			this.slAttack.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.slAttack.TabIndex = 6;
			this.slAttack.ToolTipText = null;
			// 
			// slThreshold
			// 
			this.slThreshold.AutoValueLocation = ((System.Drawing.PointF)(resources.GetObject("slThreshold.AutoValueLocation")));
			this.slThreshold.BumpDnImage = ((System.Drawing.Image)(resources.GetObject("slThreshold.BumpDnImage")));
			this.slThreshold.BumpDnPImage = ((System.Drawing.Image)(resources.GetObject("slThreshold.BumpDnPImage")));
			this.slThreshold.BumpLocH = TELTANEX.VALRIBEX.Controls.BumpLocationH.None;
			this.slThreshold.BumpUpImage = ((System.Drawing.Image)(resources.GetObject("slThreshold.BumpUpImage")));
			this.slThreshold.BumpUpPImage = ((System.Drawing.Image)(resources.GetObject("slThreshold.BumpUpPImage")));
			this.slThreshold.ChannelColor = System.Drawing.Color.White;
			this.slThreshold.ChannelStyle = TELTANEX.VALRIBEX.Controls.channelStyle.Flat;
			this.slThreshold.DisplayTicks = false;
			this.slThreshold.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.slThreshold.Format = "0.00";
			this.slThreshold.Increment = 0.1;
			this.slThreshold.InterfaceType = TELTANEX.VALRIBEX.Controls.BumpInterface.Value;
			this.slThreshold.KnobImage = ((System.Drawing.Image)(resources.GetObject("slThreshold.KnobImage")));
			this.slThreshold.KnobSize = new System.Drawing.Size(29, 26);
			this.slThreshold.Location = new System.Drawing.Point(309, 105);
			this.slThreshold.Name = "slThreshold";
			this.slThreshold.RelativePos = 0.5D;
			this.slThreshold.Run = 190;
			this.slThreshold.Size = new System.Drawing.Size(283, 30);
			this.slThreshold.Span = 24;
			this.slThreshold.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.slThreshold.TabIndex = 4;
			this.slThreshold.ToolTipText = null;
			// 
			// teltaNexDynChannel
			// 
			this.teltaNexDynChannel.Active = true;
			this.teltaNexDynChannel.ChannelColor = System.Drawing.Color.WhiteSmoke;
			this.teltaNexDynChannel.ChannelLabel = "Ch. 0";
			this.teltaNexDynChannel.ChannelLabelPos = ((System.Drawing.PointF)(resources.GetObject("teltaNexDynChannel.ChannelLabelPos")));
			this.teltaNexDynChannel.ChannelNumber = ((byte)(0));
			this.teltaNexDynChannel.Location = new System.Drawing.Point(0, 0);
			this.teltaNexDynChannel.Name = "teltaNexDynChannel";
			this.teltaNexDynChannel.ParentGraph = null;
			this.teltaNexDynChannel.Size = new System.Drawing.Size(150, 150);
			this.teltaNexDynChannel.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.teltaNexDynChannel.TabIndex = 24;
			this.teltaNexDynChannel.ToolTipText = null;
			// 
			// teltaNexDynLimiterCurve
			// 
			this.teltaNexDynLimiterCurve.Gain = 0;
			this.teltaNexDynLimiterCurve.IsSelected = false;
			this.teltaNexDynLimiterCurve.IsValidated = false;
			this.teltaNexDynLimiterCurve.Location = new System.Drawing.Point(0, 0);
			this.teltaNexDynLimiterCurve.Name = "teltaNexDynLimiterCurve";
			this.teltaNexDynLimiterCurve.Overshoot = 0;
			this.teltaNexDynLimiterCurve.ParentChannel = null;
			this.teltaNexDynLimiterCurve.ParentGraph = null;
			this.teltaNexDynLimiterCurve.PeakStopPlus = false;
			this.teltaNexDynLimiterCurve.Size = new System.Drawing.Size(150, 150);
			this.teltaNexDynLimiterCurve.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
			this.teltaNexDynLimiterCurve.TabIndex = 25;
			this.teltaNexDynLimiterCurve.Threshold = 0;
			this.teltaNexDynLimiterCurve.ToolTipText = null;
			// 
			// XTi2LimiterForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScrollMinSize = new System.Drawing.Size(1, 1);
			this.ClientSize = new System.Drawing.Size(761, 379);
			this.Controls.Add(this.pnlBackground);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "XTi2LimiterForm";
			this.Controls.SetChildIndex(this.pnlBackground, 0);
			this.Controls.SetChildIndex(this.lblTitle, 0);
			((System.ComponentModel.ISupportInitialize)(this.lblTitle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pnlBackground)).EndInit();
			this.pnlBackground.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cbAmpModel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.teltaNexDynProcessorGraph)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblSVRelease)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblSVAttack)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblSVThreshold)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.slRelease)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.slAttack)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.slThreshold)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.teltaNexDynChannel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.teltaNexDynLimiterCurve)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private TeltaNexPanel pnlBackground;
		private TeltaNexLabel lblSVRelease;
		private TeltaNexLabel lblSVAttack;
		private TeltaNexLabel lblSVThreshold;
		private TeltaNexSliderH slRelease;
		private TeltaNexSliderH slAttack;
		private TeltaNexSliderH slThreshold;
		private System.Windows.Forms.Button btnVolts;
		private System.Windows.Forms.Button btndBFS;
		private TELTANEX.VALRIBEX.Graphs.TeltaNexDynLimiterCurve teltaNexDynLimiterCurve;
		private TELTANEX.VALRIBEX.Graphs.TeltaNexDynChannel teltaNexDynChannel;
		private TELTANEX.VALRIBEX.Graphs.TeltaNexDynProcessorGraph teltaNexDynProcessorGraph;
		private TELTANEX.VALRIBEX.Controls.TeltaNexComboBox cbAmpModel;
	}
}
