namespace BandManagerHostedControls
{
    public partial class DeviceMonitorForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceMonitorForm));
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg1 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg2 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg3 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg4 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg5 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg6 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg7 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg8 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg9 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg10 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg11 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg12 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg13 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg14 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg15 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg16 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg17 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.MinMaxImg minMaxImg18 = new TELTANEX.VALRIBEX.Controls.MinMaxImg();
            TELTANEX.VALRIBEX.Controls.StateIndicationItem stateIndicationItem1 = new TELTANEX.VALRIBEX.Controls.StateIndicationItem();
            TELTANEX.VALRIBEX.Controls.StateIndicationItem stateIndicationItem2 = new TELTANEX.VALRIBEX.Controls.StateIndicationItem();
            TELTANEX.VALRIBEX.Controls.StateIndicationItem stateIndicationItem3 = new TELTANEX.VALRIBEX.Controls.StateIndicationItem();
            TELTANEX.VALRIBEX.Controls.StateIndicationItem stateIndicationItem4 = new TELTANEX.VALRIBEX.Controls.StateIndicationItem();
            TELTANEX.VALRIBEX.Controls.StateIndicationItem stateIndicationItem5 = new TELTANEX.VALRIBEX.Controls.StateIndicationItem();
            TELTANEX.VALRIBEX.Controls.StateIndicationItem stateIndicationItem6 = new TELTANEX.VALRIBEX.Controls.StateIndicationItem();
            TELTANEX.VALRIBEX.Controls.StateIndicationItem stateIndicationItem7 = new TELTANEX.VALRIBEX.Controls.StateIndicationItem();
            TELTANEX.VALRIBEX.Controls.StateIndicationItem stateIndicationItem8 = new TELTANEX.VALRIBEX.Controls.StateIndicationItem();
            this._levelSlider1 = new TELTANEX.VALRIBEX.Controls.TeltaNexSliderH();
            this._levelSlider2 = new TELTANEX.VALRIBEX.Controls.TeltaNexSliderH();
            this._inputMeter1 = new TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter();
            this._inputMeter2 = new TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter();
            this._outputMeter2 = new TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter();
            this._outputMeter1 = new TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter();
            this._outputClip1 = new TELTANEX.VALRIBEX.Controls.TeltaNexImgList();
            this._outputClip2 = new TELTANEX.VALRIBEX.Controls.TeltaNexImgList();
            this._inputClip2 = new TELTANEX.VALRIBEX.Controls.TeltaNexImgList();
            this._inputClip1 = new TELTANEX.VALRIBEX.Controls.TeltaNexImgList();
            this._tempIndicator2 = new TELTANEX.VALRIBEX.Controls.TeltaNexImgList();
            this._tempIndicator1 = new TELTANEX.VALRIBEX.Controls.TeltaNexImgList();
            this._readyIndicator2 = new TELTANEX.VALRIBEX.Controls.TeltaNexImgList();
            this._readyIndicator1 = new TELTANEX.VALRIBEX.Controls.TeltaNexImgList();
            this._levelDisplay1 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this._levelDisplay2 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this._mute1 = new TELTANEX.VALRIBEX.Controls.TeltaNexOnOffButton();
            this._mute2 = new TELTANEX.VALRIBEX.Controls.TeltaNexOnOffButton();
            this.teltaNexLabel1 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this.teltaNexLabel2 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this.teltaNexLabel3 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this.teltaNexLabel4 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this.teltaNexLabel5 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this.teltaNexLabel6 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this.teltaNexLabel7 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this.teltaNexLabel8 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            this.teltaNexLabel9 = new TELTANEX.VALRIBEX.Controls.TeltaNexLabel();
            ((System.ComponentModel.ISupportInitialize)(this._levelSlider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._levelSlider2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._inputMeter1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._inputMeter2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._outputMeter2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._outputMeter1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._outputClip1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._outputClip2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._inputClip2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._inputClip1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tempIndicator2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._tempIndicator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._readyIndicator2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._readyIndicator1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._levelDisplay1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._levelDisplay2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._mute1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._mute2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel9)).BeginInit();
            this.SuspendLayout();
            // 
            // _levelSlider1
            // 
            this._levelSlider1.AutoValueLocation = ((System.Drawing.PointF)(resources.GetObject("_levelSlider1.AutoValueLocation")));
            this._levelSlider1.BumpDnImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider1.BumpDnImage")));
            this._levelSlider1.BumpDnPImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider1.BumpDnPImage")));
            this._levelSlider1.BumpUpImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider1.BumpUpImage")));
            this._levelSlider1.BumpUpPImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider1.BumpUpPImage")));
            this._levelSlider1.ChannelStyle = TELTANEX.VALRIBEX.Controls.channelStyle.Flat;
            this._levelSlider1.DisplayTicks = false;
            this._levelSlider1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this._levelSlider1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._levelSlider1.KnobImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider1.KnobImage")));
            this._levelSlider1.KnobSize = new System.Drawing.Size(35, 35);
            this._levelSlider1.LiveControl = true;
            this._levelSlider1.Location = new System.Drawing.Point(32, 3);
            this._levelSlider1.Name = "_levelSlider1";
            this._levelSlider1.RelativePos = 0.5D;
            this._levelSlider1.Run = 190;
            this._levelSlider1.Size = new System.Drawing.Size(164, 13);
            this._levelSlider1.Span = 24;
            this._levelSlider1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._levelSlider1.TabIndex = 17;
            this._levelSlider1.ToolTipText = null;
            // 
            // _levelSlider2
            // 
            this._levelSlider2.AutoValueLocation = ((System.Drawing.PointF)(resources.GetObject("_levelSlider2.AutoValueLocation")));
            this._levelSlider2.BumpDnImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider2.BumpDnImage")));
            this._levelSlider2.BumpDnPImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider2.BumpDnPImage")));
            this._levelSlider2.BumpUpImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider2.BumpUpImage")));
            this._levelSlider2.BumpUpPImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider2.BumpUpPImage")));
            this._levelSlider2.ChannelStyle = TELTANEX.VALRIBEX.Controls.channelStyle.Flat;
            this._levelSlider2.DisplayTicks = false;
            this._levelSlider2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this._levelSlider2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._levelSlider2.KnobImage = ((System.Drawing.Image)(resources.GetObject("_levelSlider2.KnobImage")));
            this._levelSlider2.KnobSize = new System.Drawing.Size(35, 35);
            this._levelSlider2.LiveControl = true;
            this._levelSlider2.Location = new System.Drawing.Point(32, 18);
            this._levelSlider2.Name = "_levelSlider2";
            this._levelSlider2.RelativePos = 0.5D;
            this._levelSlider2.Run = 190;
            this._levelSlider2.Size = new System.Drawing.Size(164, 13);
            this._levelSlider2.Span = 24;
            this._levelSlider2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._levelSlider2.TabIndex = 16;
            this._levelSlider2.ToolTipText = null;
            // 
            // _inputMeter1
            // 
            this._inputMeter1.BackColor = System.Drawing.Color.Transparent;
            this._inputMeter1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._inputMeter1.LiveControl = true;
            this._inputMeter1.Location = new System.Drawing.Point(269, 3);
            this._inputMeter1.MaxValue = 0;
            this._inputMeter1.MinValue = 0;
            this._inputMeter1.Name = "_inputMeter1";
            this._inputMeter1.Orientation = TELTANEX.VALRIBEX.Controls.MeterOrientation.Left_to_Right;
            this._inputMeter1.Section1Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(57)))));
            this._inputMeter1.Section2Color = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(233)))), ((int)(((byte)(5)))));
            this._inputMeter1.Section3Color = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(68)))), ((int)(((byte)(0)))));
            this._inputMeter1.SegBorder = System.Drawing.Color.Black;
            this._inputMeter1.SegmentCount = 12;
            this._inputMeter1.Size = new System.Drawing.Size(112, 12);
            this._inputMeter1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._inputMeter1.TabIndex = 15;
            this._inputMeter1.TabStop = false;
            this._inputMeter1.ToolTipText = null;
            // 
            // _inputMeter2
            // 
            this._inputMeter2.BackColor = System.Drawing.Color.Transparent;
            this._inputMeter2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._inputMeter2.LiveControl = true;
            this._inputMeter2.Location = new System.Drawing.Point(269, 20);
            this._inputMeter2.MaxValue = 0;
            this._inputMeter2.MinValue = 0;
            this._inputMeter2.Name = "_inputMeter2";
            this._inputMeter2.Orientation = TELTANEX.VALRIBEX.Controls.MeterOrientation.Left_to_Right;
            this._inputMeter2.Section1Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(57)))));
            this._inputMeter2.Section2Color = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(233)))), ((int)(((byte)(5)))));
            this._inputMeter2.Section3Color = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(68)))), ((int)(((byte)(0)))));
            this._inputMeter2.SegBorder = System.Drawing.Color.Black;
            this._inputMeter2.SegmentCount = 12;
            this._inputMeter2.Size = new System.Drawing.Size(112, 12);
            this._inputMeter2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._inputMeter2.TabIndex = 14;
            this._inputMeter2.TabStop = false;
            this._inputMeter2.ToolTipText = null;
            // 
            // _outputMeter2
            // 
            this._outputMeter2.BackColor = System.Drawing.Color.Transparent;
            this._outputMeter2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._outputMeter2.LiveControl = true;
            this._outputMeter2.Location = new System.Drawing.Point(423, 20);
            this._outputMeter2.MaxValue = 0;
            this._outputMeter2.MinValue = 0;
            this._outputMeter2.Name = "_outputMeter2";
            this._outputMeter2.Orientation = TELTANEX.VALRIBEX.Controls.MeterOrientation.Left_to_Right;
            this._outputMeter2.Section1Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(57)))));
            this._outputMeter2.Section2Color = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(233)))), ((int)(((byte)(5)))));
            this._outputMeter2.Section3Color = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(68)))), ((int)(((byte)(0)))));
            this._outputMeter2.SegBorder = System.Drawing.Color.Black;
            this._outputMeter2.SegmentCount = 12;
            this._outputMeter2.Size = new System.Drawing.Size(112, 12);
            this._outputMeter2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._outputMeter2.TabIndex = 12;
            this._outputMeter2.TabStop = false;
            this._outputMeter2.ToolTipText = null;
            // 
            // _outputMeter1
            // 
            this._outputMeter1.BackColor = System.Drawing.Color.Transparent;
            this._outputMeter1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._outputMeter1.LiveControl = true;
            this._outputMeter1.Location = new System.Drawing.Point(423, 3);
            this._outputMeter1.MaxValue = 0;
            this._outputMeter1.MinValue = 0;
            this._outputMeter1.Name = "_outputMeter1";
            this._outputMeter1.Orientation = TELTANEX.VALRIBEX.Controls.MeterOrientation.Left_to_Right;
            this._outputMeter1.Section1Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(154)))), ((int)(((byte)(57)))));
            this._outputMeter1.Section2Color = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(233)))), ((int)(((byte)(5)))));
            this._outputMeter1.Section3Color = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(68)))), ((int)(((byte)(0)))));
            this._outputMeter1.SegBorder = System.Drawing.Color.Black;
            this._outputMeter1.SegmentCount = 12;
            this._outputMeter1.Size = new System.Drawing.Size(112, 12);
            this._outputMeter1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._outputMeter1.TabIndex = 13;
            this._outputMeter1.TabStop = false;
            this._outputMeter1.ToolTipText = null;
            // 
            // _outputClip1
            // 
            this._outputClip1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._outputClip1.LiveControl = true;
            this._outputClip1.Location = new System.Drawing.Point(538, 5);
            minMaxImg1.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg1.Image")));
            minMaxImg1.MaxString = "127";
            minMaxImg1.MinString = "0";
            minMaxImg2.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg2.Image")));
            minMaxImg2.MaxString = "0";
            minMaxImg2.MinString = "-127";
            this._outputClip1.MinMaxArray = new TELTANEX.VALRIBEX.Controls.MinMaxImg[] {
        minMaxImg1,
        minMaxImg2};
            this._outputClip1.Name = "_outputClip1";
            this._outputClip1.Size = new System.Drawing.Size(8, 8);
            this._outputClip1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._outputClip1.TabIndex = 11;
            this._outputClip1.TabStop = false;
            this._outputClip1.ToolTipText = null;
            // 
            // _outputClip2
            // 
            this._outputClip2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._outputClip2.LiveControl = true;
            this._outputClip2.Location = new System.Drawing.Point(538, 22);
            minMaxImg3.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg3.Image")));
            minMaxImg3.MaxString = "127";
            minMaxImg3.MinString = "0";
            minMaxImg4.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg4.Image")));
            minMaxImg4.MaxString = "0";
            minMaxImg4.MinString = "-127";
            this._outputClip2.MinMaxArray = new TELTANEX.VALRIBEX.Controls.MinMaxImg[] {
        minMaxImg3,
        minMaxImg4};
            this._outputClip2.Name = "_outputClip2";
            this._outputClip2.Size = new System.Drawing.Size(8, 8);
            this._outputClip2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._outputClip2.TabIndex = 10;
            this._outputClip2.TabStop = false;
            this._outputClip2.ToolTipText = null;
            // 
            // _inputClip2
            // 
            this._inputClip2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._inputClip2.LiveControl = true;
            this._inputClip2.Location = new System.Drawing.Point(384, 22);
            minMaxImg5.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg5.Image")));
            minMaxImg5.MaxString = "127";
            minMaxImg5.MinString = "0";
            minMaxImg6.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg6.Image")));
            minMaxImg6.MaxString = "0";
            minMaxImg6.MinString = "-127";
            this._inputClip2.MinMaxArray = new TELTANEX.VALRIBEX.Controls.MinMaxImg[] {
        minMaxImg5,
        minMaxImg6};
            this._inputClip2.Name = "_inputClip2";
            this._inputClip2.Size = new System.Drawing.Size(8, 8);
            this._inputClip2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._inputClip2.TabIndex = 8;
            this._inputClip2.TabStop = false;
            this._inputClip2.ToolTipText = null;
            // 
            // _inputClip1
            // 
            this._inputClip1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._inputClip1.LiveControl = true;
            this._inputClip1.Location = new System.Drawing.Point(384, 5);
            minMaxImg7.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg7.Image")));
            minMaxImg7.MaxString = "127";
            minMaxImg7.MinString = "0";
            minMaxImg8.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg8.Image")));
            minMaxImg8.MaxString = "0";
            minMaxImg8.MinString = "-127";
            this._inputClip1.MinMaxArray = new TELTANEX.VALRIBEX.Controls.MinMaxImg[] {
        minMaxImg7,
        minMaxImg8};
            this._inputClip1.Name = "_inputClip1";
            this._inputClip1.Size = new System.Drawing.Size(8, 8);
            this._inputClip1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._inputClip1.TabIndex = 9;
            this._inputClip1.TabStop = false;
            this._inputClip1.ToolTipText = null;
            // 
            // _tempIndicator2
            // 
            this._tempIndicator2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._tempIndicator2.LiveControl = true;
            this._tempIndicator2.Location = new System.Drawing.Point(584, 22);
            minMaxImg9.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg9.Image")));
            minMaxImg9.MaxString = "100";
            minMaxImg9.MinString = "80";
            minMaxImg10.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg10.Image")));
            minMaxImg10.MaxString = "80";
            minMaxImg10.MinString = "60";
            minMaxImg11.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg11.Image")));
            minMaxImg11.MaxString = "60";
            minMaxImg11.MinString = "0";
            this._tempIndicator2.MinMaxArray = new TELTANEX.VALRIBEX.Controls.MinMaxImg[] {
        minMaxImg9,
        minMaxImg10,
        minMaxImg11};
            this._tempIndicator2.Name = "_tempIndicator2";
            this._tempIndicator2.Size = new System.Drawing.Size(8, 8);
            this._tempIndicator2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._tempIndicator2.TabIndex = 6;
            this._tempIndicator2.TabStop = false;
            this._tempIndicator2.ToolTipText = null;
            // 
            // _tempIndicator1
            // 
            this._tempIndicator1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._tempIndicator1.LiveControl = true;
            this._tempIndicator1.Location = new System.Drawing.Point(584, 5);
            minMaxImg12.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg12.Image")));
            minMaxImg12.MaxString = "100";
            minMaxImg12.MinString = "80";
            minMaxImg13.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg13.Image")));
            minMaxImg13.MaxString = "80";
            minMaxImg13.MinString = "60";
            minMaxImg14.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg14.Image")));
            minMaxImg14.MaxString = "60";
            minMaxImg14.MinString = "0";
            this._tempIndicator1.MinMaxArray = new TELTANEX.VALRIBEX.Controls.MinMaxImg[] {
        minMaxImg12,
        minMaxImg13,
        minMaxImg14};
            this._tempIndicator1.Name = "_tempIndicator1";
            this._tempIndicator1.Size = new System.Drawing.Size(8, 8);
            this._tempIndicator1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._tempIndicator1.TabIndex = 7;
            this._tempIndicator1.TabStop = false;
            this._tempIndicator1.ToolTipText = null;
            // 
            // _readyIndicator2
            // 
            this._readyIndicator2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._readyIndicator2.LiveControl = true;
            this._readyIndicator2.Location = new System.Drawing.Point(616, 22);
            minMaxImg15.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg15.Image")));
            minMaxImg15.MaxString = "0";
            minMaxImg15.MinString = "-127";
            minMaxImg16.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg16.Image")));
            minMaxImg16.MaxString = "127";
            minMaxImg16.MinString = "0";
            this._readyIndicator2.MinMaxArray = new TELTANEX.VALRIBEX.Controls.MinMaxImg[] {
        minMaxImg15,
        minMaxImg16};
            this._readyIndicator2.Name = "_readyIndicator2";
            this._readyIndicator2.Size = new System.Drawing.Size(8, 8);
            this._readyIndicator2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._readyIndicator2.TabIndex = 4;
            this._readyIndicator2.TabStop = false;
            this._readyIndicator2.ToolTipText = null;
            // 
            // _readyIndicator1
            // 
            this._readyIndicator1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._readyIndicator1.LiveControl = true;
            this._readyIndicator1.Location = new System.Drawing.Point(616, 5);
            minMaxImg17.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg17.Image")));
            minMaxImg17.MaxString = "0";
            minMaxImg17.MinString = "-127";
            minMaxImg18.Image = ((System.Drawing.Image)(resources.GetObject("minMaxImg18.Image")));
            minMaxImg18.MaxString = "127";
            minMaxImg18.MinString = "0";
            this._readyIndicator1.MinMaxArray = new TELTANEX.VALRIBEX.Controls.MinMaxImg[] {
        minMaxImg17,
        minMaxImg18};
            this._readyIndicator1.Name = "_readyIndicator1";
            this._readyIndicator1.Size = new System.Drawing.Size(8, 8);
            this._readyIndicator1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._readyIndicator1.TabIndex = 5;
            this._readyIndicator1.TabStop = false;
            this._readyIndicator1.ToolTipText = null;
            // 
            // _levelDisplay1
            // 
            this._levelDisplay1.BackColor = System.Drawing.Color.Gray;
            this._levelDisplay1.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this._levelDisplay1.ForeColor = System.Drawing.Color.White;
            this._levelDisplay1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._levelDisplay1.LiveControl = true;
            this._levelDisplay1.Location = new System.Drawing.Point(197, 4);
            this._levelDisplay1.Name = "_levelDisplay1";
            this._levelDisplay1.Size = new System.Drawing.Size(40, 12);
            this._levelDisplay1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._levelDisplay1.TabIndex = 3;
            this._levelDisplay1.TabStop = false;
            this._levelDisplay1.Text = "teltaNexLabel1";
            this._levelDisplay1.ToolTipText = null;
            // 
            // _levelDisplay2
            // 
            this._levelDisplay2.BackColor = System.Drawing.Color.Gray;
            this._levelDisplay2.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this._levelDisplay2.ForeColor = System.Drawing.Color.White;
            this._levelDisplay2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._levelDisplay2.LiveControl = true;
            this._levelDisplay2.Location = new System.Drawing.Point(197, 19);
            this._levelDisplay2.Name = "_levelDisplay2";
            this._levelDisplay2.Size = new System.Drawing.Size(40, 12);
            this._levelDisplay2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._levelDisplay2.TabIndex = 2;
            this._levelDisplay2.TabStop = false;
            this._levelDisplay2.Text = "teltaNexLabel2";
            this._levelDisplay2.ToolTipText = null;
            // 
            // _mute1
            // 
            this._mute1.BackColor = System.Drawing.Color.Transparent;
            this._mute1.BlinkInterval = TELTANEX.VALRIBEX.Controls.TeltaNexOnOffButton.TimerIntervalEnum.Fast;
            this._mute1.EnableFlashing = false;
            this._mute1.FlashInPhase = true;
            stateIndicationItem1.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem1.BackingImage")));
            stateIndicationItem1.LabelText = null;
            stateIndicationItem1.ObsoleteStateValue = "1";
            stateIndicationItem1.StateName = "Flash Off";
            this._mute1.FlashOffStateIndicationItem = stateIndicationItem1;
            stateIndicationItem2.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem2.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem2.BackingImage")));
            stateIndicationItem2.LabelText = null;
            stateIndicationItem2.ObsoleteStateValue = "1";
            stateIndicationItem2.StateName = "Flash On";
            this._mute1.FlashOnStateIndicationItem = stateIndicationItem2;
            this._mute1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._mute1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._mute1.LiveControl = true;
            this._mute1.Location = new System.Drawing.Point(664, 3);
            this._mute1.Name = "_mute1";
            stateIndicationItem3.BackingColor = System.Drawing.Color.Green;
            stateIndicationItem3.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem3.BackingImage")));
            stateIndicationItem3.LabelColor = System.Drawing.Color.White;
            stateIndicationItem3.LabelText = null;
            stateIndicationItem3.ObsoleteStateValue = "1";
            stateIndicationItem3.StateName = "Off";
            this._mute1.OffStateIndicationItem = stateIndicationItem3;
            stateIndicationItem4.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem4.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem4.BackingImage")));
            stateIndicationItem4.LabelColor = System.Drawing.Color.White;
            stateIndicationItem4.LabelText = null;
            stateIndicationItem4.ObsoleteStateValue = "1";
            stateIndicationItem4.StateName = "On";
            this._mute1.OnStateIndicationItem = stateIndicationItem4;
            this._mute1.Size = new System.Drawing.Size(44, 13);
            this._mute1.StateButtonIndicationItem = stateIndicationItem4;
            this._mute1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._mute1.TabIndex = 1;
            this._mute1.TextOffset = new System.Drawing.Point(22, 6);
            this._mute1.TimerInterval = 0;
            this._mute1.ToolTipText = null;
            // 
            // _mute2
            // 
            this._mute2.BackColor = System.Drawing.Color.Transparent;
            this._mute2.BlinkInterval = TELTANEX.VALRIBEX.Controls.TeltaNexOnOffButton.TimerIntervalEnum.Fast;
            this._mute2.EnableFlashing = false;
            this._mute2.FlashInPhase = true;
            stateIndicationItem5.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem5.BackingImage")));
            stateIndicationItem5.LabelText = null;
            stateIndicationItem5.ObsoleteStateValue = "1";
            stateIndicationItem5.StateName = "Flash Off";
            this._mute2.FlashOffStateIndicationItem = stateIndicationItem5;
            stateIndicationItem6.BackingColor = System.Drawing.Color.Red;
            stateIndicationItem6.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem6.BackingImage")));
            stateIndicationItem6.LabelText = null;
            stateIndicationItem6.ObsoleteStateValue = "1";
            stateIndicationItem6.StateName = "Flash On";
            this._mute2.FlashOnStateIndicationItem = stateIndicationItem6;
            this._mute2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._mute2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this._mute2.LiveControl = true;
            this._mute2.Location = new System.Drawing.Point(664, 18);
            this._mute2.Name = "_mute2";
            stateIndicationItem7.BackingColor = System.Drawing.Color.Green;
            stateIndicationItem7.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem7.BackingImage")));
            stateIndicationItem7.LabelColor = System.Drawing.Color.White;
            stateIndicationItem7.LabelText = null;
            stateIndicationItem7.ObsoleteStateValue = "1";
            stateIndicationItem7.StateName = "Off";
            this._mute2.OffStateIndicationItem = stateIndicationItem7;
            stateIndicationItem8.BackingColor = System.Drawing.Color.OrangeRed;
            stateIndicationItem8.BackingImage = ((System.Drawing.Image)(resources.GetObject("stateIndicationItem8.BackingImage")));
            stateIndicationItem8.LabelColor = System.Drawing.Color.White;
            stateIndicationItem8.LabelText = null;
            stateIndicationItem8.ObsoleteStateValue = "1";
            stateIndicationItem8.StateName = "On";
            this._mute2.OnStateIndicationItem = stateIndicationItem8;
            this._mute2.Size = new System.Drawing.Size(44, 13);
            this._mute2.StateButtonIndicationItem = stateIndicationItem8;
            this._mute2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this._mute2.TabIndex = 0;
            this._mute2.TextOffset = new System.Drawing.Point(22, 6);
            this._mute2.TimerInterval = 0;
            this._mute2.ToolTipText = null;
            // 
            // teltaNexLabel1
            // 
            this.teltaNexLabel1.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this.teltaNexLabel1.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.teltaNexLabel1.LiveControl = true;
            this.teltaNexLabel1.Location = new System.Drawing.Point(3, 14);
            this.teltaNexLabel1.Name = "teltaNexLabel1";
            this.teltaNexLabel1.OverrideAlert = true;
            this.teltaNexLabel1.Size = new System.Drawing.Size(32, 5);
            this.teltaNexLabel1.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this.teltaNexLabel1.TabIndex = 18;
            this.teltaNexLabel1.TabStop = false;
            this.teltaNexLabel1.Text = "LEVEL";
            this.teltaNexLabel1.ToolTipText = null;
            // 
            // teltaNexLabel2
            // 
            this.teltaNexLabel2.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this.teltaNexLabel2.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.teltaNexLabel2.LiveControl = true;
            this.teltaNexLabel2.Location = new System.Drawing.Point(27, 6);
            this.teltaNexLabel2.Name = "teltaNexLabel2";
            this.teltaNexLabel2.OverrideAlert = true;
            this.teltaNexLabel2.Size = new System.Drawing.Size(5, 5);
            this.teltaNexLabel2.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this.teltaNexLabel2.TabIndex = 19;
            this.teltaNexLabel2.TabStop = false;
            this.teltaNexLabel2.Text = "1";
            this.teltaNexLabel2.ToolTipText = null;
            // 
            // teltaNexLabel3
            // 
            this.teltaNexLabel3.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this.teltaNexLabel3.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.teltaNexLabel3.LiveControl = true;
            this.teltaNexLabel3.Location = new System.Drawing.Point(27, 22);
            this.teltaNexLabel3.Name = "teltaNexLabel3";
            this.teltaNexLabel3.OverrideAlert = true;
            this.teltaNexLabel3.Size = new System.Drawing.Size(5, 5);
            this.teltaNexLabel3.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this.teltaNexLabel3.TabIndex = 20;
            this.teltaNexLabel3.TabStop = false;
            this.teltaNexLabel3.Text = "2";
            this.teltaNexLabel3.ToolTipText = null;
            // 
            // teltaNexLabel4
            // 
            this.teltaNexLabel4.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this.teltaNexLabel4.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.teltaNexLabel4.LiveControl = true;
            this.teltaNexLabel4.Location = new System.Drawing.Point(267, 15);
            this.teltaNexLabel4.Name = "teltaNexLabel4";
            this.teltaNexLabel4.OverrideAlert = true;
            this.teltaNexLabel4.Size = new System.Drawing.Size(32, 5);
            this.teltaNexLabel4.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this.teltaNexLabel4.TabIndex = 21;
            this.teltaNexLabel4.TabStop = false;
            this.teltaNexLabel4.Text = "INPUT";
            this.teltaNexLabel4.ToolTipText = null;
            // 
            // teltaNexLabel5
            // 
            this.teltaNexLabel5.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this.teltaNexLabel5.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.teltaNexLabel5.LiveControl = true;
            this.teltaNexLabel5.Location = new System.Drawing.Point(372, 15);
            this.teltaNexLabel5.Name = "teltaNexLabel5";
            this.teltaNexLabel5.OverrideAlert = true;
            this.teltaNexLabel5.Size = new System.Drawing.Size(32, 5);
            this.teltaNexLabel5.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this.teltaNexLabel5.TabIndex = 22;
            this.teltaNexLabel5.TabStop = false;
            this.teltaNexLabel5.Text = "CLIP";
            this.teltaNexLabel5.ToolTipText = null;
            // 
            // teltaNexLabel6
            // 
            this.teltaNexLabel6.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this.teltaNexLabel6.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.teltaNexLabel6.LiveControl = true;
            this.teltaNexLabel6.Location = new System.Drawing.Point(525, 15);
            this.teltaNexLabel6.Name = "teltaNexLabel6";
            this.teltaNexLabel6.OverrideAlert = true;
            this.teltaNexLabel6.Size = new System.Drawing.Size(32, 5);
            this.teltaNexLabel6.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this.teltaNexLabel6.TabIndex = 24;
            this.teltaNexLabel6.TabStop = false;
            this.teltaNexLabel6.Text = "CLIP";
            this.teltaNexLabel6.ToolTipText = null;
            // 
            // teltaNexLabel7
            // 
            this.teltaNexLabel7.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this.teltaNexLabel7.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.teltaNexLabel7.LiveControl = true;
            this.teltaNexLabel7.Location = new System.Drawing.Point(420, 15);
            this.teltaNexLabel7.Name = "teltaNexLabel7";
            this.teltaNexLabel7.OverrideAlert = true;
            this.teltaNexLabel7.Size = new System.Drawing.Size(48, 5);
            this.teltaNexLabel7.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this.teltaNexLabel7.TabIndex = 23;
            this.teltaNexLabel7.TabStop = false;
            this.teltaNexLabel7.Text = "OUTPUT";
            this.teltaNexLabel7.ToolTipText = null;
            // 
            // teltaNexLabel8
            // 
            this.teltaNexLabel8.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this.teltaNexLabel8.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.teltaNexLabel8.LiveControl = true;
            this.teltaNexLabel8.Location = new System.Drawing.Point(572, 15);
            this.teltaNexLabel8.Name = "teltaNexLabel8";
            this.teltaNexLabel8.OverrideAlert = true;
            this.teltaNexLabel8.Size = new System.Drawing.Size(30, 5);
            this.teltaNexLabel8.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this.teltaNexLabel8.TabIndex = 25;
            this.teltaNexLabel8.TabStop = false;
            this.teltaNexLabel8.Text = "TEMP";
            this.teltaNexLabel8.ToolTipText = null;
            // 
            // teltaNexLabel9
            // 
            this.teltaNexLabel9.Font = new System.Drawing.Font("Crown SA Tight", 7.5F);
            this.teltaNexLabel9.GroupID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.teltaNexLabel9.LiveControl = true;
            this.teltaNexLabel9.Location = new System.Drawing.Point(600, 15);
            this.teltaNexLabel9.Name = "teltaNexLabel9";
            this.teltaNexLabel9.OverrideAlert = true;
            this.teltaNexLabel9.Size = new System.Drawing.Size(40, 5);
            this.teltaNexLabel9.StateVariableItems = new TELTANEX.VALRIBEX.Controls.StateVariableItem[0];
            this.teltaNexLabel9.TabIndex = 26;
            this.teltaNexLabel9.TabStop = false;
            this.teltaNexLabel9.Text = "READY";
            this.teltaNexLabel9.ToolTipText = null;
            // 
            // DeviceMonitorForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = false;
            this.AutoScrollMinSize = new System.Drawing.Size(273, 247);
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(725, 36);
            this.ControlBox = false;
            this.Controls.Add(this.teltaNexLabel9);
            this.Controls.Add(this.teltaNexLabel8);
            this.Controls.Add(this.teltaNexLabel6);
            this.Controls.Add(this.teltaNexLabel7);
            this.Controls.Add(this.teltaNexLabel5);
            this.Controls.Add(this.teltaNexLabel4);
            this.Controls.Add(this.teltaNexLabel3);
            this.Controls.Add(this.teltaNexLabel2);
            this.Controls.Add(this.teltaNexLabel1);
            this.Controls.Add(this._mute2);
            this.Controls.Add(this._mute1);
            this.Controls.Add(this._levelDisplay2);
            this.Controls.Add(this._levelDisplay1);
            this.Controls.Add(this._readyIndicator2);
            this.Controls.Add(this._readyIndicator1);
            this.Controls.Add(this._tempIndicator2);
            this.Controls.Add(this._tempIndicator1);
            this.Controls.Add(this._inputClip2);
            this.Controls.Add(this._inputClip1);
            this.Controls.Add(this._outputClip2);
            this.Controls.Add(this._outputClip1);
            this.Controls.Add(this._outputMeter2);
            this.Controls.Add(this._outputMeter1);
            this.Controls.Add(this._inputMeter2);
            this.Controls.Add(this._inputMeter1);
            this.Controls.Add(this._levelSlider2);
            this.Controls.Add(this._levelSlider1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DeviceMonitorForm";
            ((System.ComponentModel.ISupportInitialize)(this._levelSlider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._levelSlider2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._inputMeter1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._inputMeter2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._outputMeter2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._outputMeter1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._outputClip1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._outputClip2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._inputClip2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._inputClip1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tempIndicator2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._tempIndicator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._readyIndicator2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._readyIndicator1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._levelDisplay1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._levelDisplay2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._mute1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._mute2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teltaNexLabel9)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TELTANEX.VALRIBEX.Controls.TeltaNexSliderH _levelSlider1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexSliderH _levelSlider2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter _inputMeter1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter _inputMeter2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter _outputMeter2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter _outputMeter1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexImgList _outputClip1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexImgList _outputClip2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexImgList _inputClip2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexImgList _inputClip1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexImgList _tempIndicator2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexImgList _tempIndicator1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexImgList _readyIndicator2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexImgList _readyIndicator1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel _levelDisplay1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel _levelDisplay2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexOnOffButton _mute1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexOnOffButton _mute2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel teltaNexLabel1;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel teltaNexLabel2;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel teltaNexLabel3;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel teltaNexLabel4;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel teltaNexLabel5;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel teltaNexLabel6;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel teltaNexLabel7;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel teltaNexLabel8;
        private TELTANEX.VALRIBEX.Controls.TeltaNexLabel teltaNexLabel9;
    }
}
