/*
 * Draws a level meter whose bar grows in one of four directions over a low, mid and high color
 * gradient, with a decaying peak line and an optional tick scale beside it. CalculatePositions
 * turns the attached state-variable items, optionally through compiled value and peak equations,
 * into fractions of the meter length in m_Position and m_PeakPos. The peak is only raised there
 * and is lowered by PrepareControlForInvalidateEx at PeakDecayRate percent per second, never below
 * the bar. DrawFast paints the layers and copies the bar from a cached full-size gradient image;
 * property setters mark that image for rebuilding through m_redrawMeterImage, and Draw wraps
 * DrawFast in an offscreen bitmap. Threshold strings stay in the variable's units and are
 * converted to 0-to-1 fractions when they or the variable's range change, and settings round-trip
 * through a hashtable, with custom scale ticks written as XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.TeltaNexEventLog;


namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// The attributes place the control in the toolbox and designer. The control is drawn either
    /// through Draw, which composes on a private offscreen bitmap, or through DrawFast, which
    /// paints straight onto a Graphics supplied by the caller.
    /// </summary>
    [ToolboxName("Meter - Gradient")]
    [ToolboxOrder(62)]
    [Description("Gradient Meter Control")]
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.GradMeter.bmp")]
    [TeltaNexControlAttribute()]
    [Designer(typeof(TeltaNexBaseDesigner))]
    public class TeltaNexGradMeter : TeltaNexMeterBase, IDrawFastControl, ICustomScale
    {
        #region Data Members

        /// <summary>
        /// When true, DrawFast skips the dark shading overlay and the 3D border, so only the
        /// background, bar, peak line, scale and alert icon are drawn.
        /// </summary>
        protected bool m_optimized;

        /// <summary>
        /// Direction in which the bar grows. It also picks the gradient angle in DrawMeterImage and
        /// the bar and peak rectangles in DrawFast, and through the Orientation setter it sets the
        /// control's long axis.
        /// </summary>
        protected   MeterOrientation    m_Orientation       = MeterOrientation.Bottom_to_Top;
        /// <summary>
        /// Both thresholds are fractions of the meter length, from 0 at the empty end to 1 at the
        /// full end, and set where the mid and high colors begin in the cached gradient. These
        /// defaults hold until MidThValue or HighThValue supplies a value string.
        /// </summary>
        protected   float               m_HighThreshhold    = .9f;
        protected   float               m_MidThreshhold     = .5f;
        /// <summary>
        /// Current bar fill and peak line as fractions of the meter length. DrawFast multiplies
        /// them by the length in pixels, and the Value and PeakValue getters map them back onto
        /// m_MinValue..m_MaxValue.
        /// </summary>
        protected double m_Position;
        protected double m_PeakPos;
        private Color m_LowColor;
        private Color m_MidColor;
        private Color m_HighColor;
        private Color m_PeakColor;

        /// <summary>
        /// Threshold values as strings in the variable's units, checked by SVStringValidate. With
        /// gain reduction they are stored with a leading minus sign that the getters hide.
        /// </summary>
        private string          m_HighThValue       = "";
        private string          m_MidThValue        = "";

        /// <summary>
        /// Full-size gradient of the whole control, rebuilt by DrawFast only when
        /// m_redrawMeterImage is set or the size no longer matches. Each frame copies just the
        /// bar's rectangle from it.
        /// </summary>
        private Bitmap          m_meterImage;
        /// <summary>
        /// Share at the top of the low and mid sections that blends into the color above. For
        /// example, 0.2 with the mid threshold at 0.5 blends low into mid over 0.4 to 0.5.
        /// </summary>
        private float           m_GradFraction      = .2f;
        protected bool m_DrawPeak = true;
        /// <summary>
        /// Percent of the meter length the peak line falls per second; the setter raises anything
        /// below 5 to 5.
        /// </summary>
        protected int m_PeakDecayRate = 10;
        protected int m_PeakWidth = 1;
        /// <summary>
        /// Preset peak equation choice. Its setter writes the matching equation text into
        /// PeakEquation, and none clears it.
        /// </summary>
        private VEQSelect m_PEQSelection = VEQSelect.none;

        /// <summary>
        /// Compiled peak equation from ValueEquationCache. When it is null, CalculatePositions
        /// takes the peak from SVPosition instead.
        /// </summary>
        private ValueEquationAssem m_PeakAssem;
        private Border3DStyle       m_borderStyle;

        /// <summary>
        /// Direction of the background and shading gradients. It is Horizontal for vertical meters
        /// and Vertical for horizontal ones, so the colors run across the bar's narrow side.
        /// </summary>
        private LinearGradientMode  m_gradientMode;
        private Color               m_backColor1;
        private Color               m_backColor2;
        private string m_PeakEquation = "";
        /// <summary>
        /// With DisplayScale on, m_ScaleSpace pixels across the narrow side are taken from the
        /// meter for labels drawn from m_ScaleData.
        /// </summary>
        protected bool m_DisplayScale = false;

        protected int m_ScaleSpace = 20;
        /// <summary>
        /// Ticks drawn by the scale. In CustomScaleMode.None they are refilled from DefaultTickData
        /// when the scale, tick count or variable range changes; otherwise they hold custom ticks
        /// from XML or from the TickData property.
        /// </summary>
        protected TickData[] m_ScaleData;
        protected ScaleLoc m_ScaleLoc;
        protected int m_TickCount;
        protected CustomScaleMode m_customScaleMode;

        #endregion Data Members

        #region Constructor

        /// <summary>
        /// Picks between two default looks: a smaller one when
        /// TeltaNexControl.CreatingControlOnCCPanel is set, and otherwise the set whose values
        /// match the DefaultValue attributes on the properties.
        /// </summary>
        public TeltaNexGradMeter() 
            : base()
        {
            // ResizeRedraw repaints the whole control on each size change, and
            // SupportsTransparentBackColor allows the Color.Transparent BackColor used in the
            // panel look.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            Name = "TeltaNexGradMeter";
            TabStop = false;

            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                m_LowColor = Color.FromArgb(0, 225, 0);
                m_MidColor = Color.FromArgb(225, 225, 0);
                m_HighColor = Color.FromArgb(225, 0, 0);
                m_PeakColor = Color.WhiteSmoke;

                m_TickCount = 6;

                m_borderStyle = Border3DStyle.Adjust;
                m_gradientMode = LinearGradientMode.Horizontal;
                m_backColor1 = Color.Black;
                m_backColor2 = Color.DimGray;

                this.Size = new Size(14, 160);
                this.ForeColor = Color.WhiteSmoke;
                this.BackColor = Color.Transparent;
                this.Font = new Font("Microsoft Sans Serif", 7f);

            }
            else
            {
                m_LowColor = Color.Lime;
                m_MidColor = Color.Yellow;
                m_HighColor = Color.OrangeRed;
                m_PeakColor = Color.White;

                m_TickCount = 10;

                m_borderStyle = Border3DStyle.SunkenOuter;
                m_gradientMode = LinearGradientMode.Horizontal;
                m_backColor1 = Color.DimGray;
                m_backColor2 = Color.WhiteSmoke;

                this.Size = new Size(24, 148);
                this.ForeColor = Color.White;
                this.BackColor = Color.Black;
                this.Font = new Font("Verdana", 8.25f);
            }
            // Marks the control as numeric and read-only for compatibility checks, and lists the
            // control types it can be morphed into.
            _controlType = eControlCompatibility.Numeric | eControlCompatibility.ReadOnly;
            _SupportedMorphTypes = new Type[] {    typeof(TeltaNexSegMeter), typeof(TeltaNexSegMeter2),typeof(TeltaNexSegDial),
                                                   typeof(TeltaNexFastMeter), typeof(TeltaNexLabel) };
            HelpLink = "Meter_-_Gradient.htm";
        }
        #endregion Constructor

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override double Version
        {
            // This number is saved under the Version key by WriteProperties.
            get { return 1.1; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string HappyClassName
        {
            get { return "Meter - Gradient"; }
        }

        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(50)]
        [DisplayName("Optimized for Speed")]
        [Description("Makes the control draw faster but it is not as nice looking.")]
        [DefaultValue(false)]
        public bool Optimized
        {
            get { return m_optimized; }
            set
            {
                m_optimized = value;
                // Optimized only changes what DrawFast paints, so a repaint is enough and the
                // cached gradient is kept.
                InvalidateEx();
            }
        }
        /// <summary>
        /// Passes straight through to the base. The override carries the attributes that leave size
        /// out of copy-paste and give it a 10 by 100 designer default.
        /// </summary>
        [TeltaNexCopyPasteProperty(false)]
        [DefaultValue(typeof(Size), "10,100")]
        public override Size ControlSize
        {
            get
            {
                return base.ControlSize;
            }
            set
            {
                base.ControlSize = value;
            }
        }

        [DisplayName("Peak Equation")]
        [PropertyOrder(2)]
        [Category("\t\t\t\t\t\tParameters")]
        [Description("When specified this equation combines the attached parameter's values and returns the peak the control will display.")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DefaultValue(VEQSelect.none)]
        public VEQSelect PEQSelection
        {
            get { return m_PEQSelection; }
            set
            {
                m_PEQSelection = value;
                // Each preset goes through the PeakEquation setter, which compiles or clears
                // m_PeakAssem. A value outside the listed cases keeps the previous equation text.
                switch (m_PEQSelection)
                {
                    case VEQSelect.none:
                        PeakEquation = "";
                        break;
                    case VEQSelect.Average:
                        PeakEquation = "Avg(P)";
                        break;
                    case VEQSelect.Maximum:
                        PeakEquation = "Max(P)";
                        break;
                    case VEQSelect.Minimum:
                        PeakEquation = "Min(P)";
                        break;
                    case VEQSelect.MaxAbsValue:
                        PeakEquation = "MaxAbsValue(P)";
                        break;
                }
            }
        }
        [DisplayName("Peak Equation")]
        [PropertyOrder(250)]
        [Category("\t\t\t\t\t\tParameters")]
        [Description("When specified this equation combines the attached parameter's values and returns the peak the control will display.")]
        [Browsable(false)]
        [DefaultValue("")]
        public string PeakEquation
        {
            get { return m_PeakEquation; }
            set
            {
                m_PeakEquation = value;
                // A null or empty equation clears m_PeakAssem, so CalculatePositions falls back to
                // SVPosition for the peak. Detach relies on this by assigning null.
                if (!string.IsNullOrEmpty(m_PeakEquation))
                {
                    m_PeakAssem = ValueEquationCache.Instance.LookupValueEquation(m_PeakEquation);
                }
                else
                {
                    m_PeakAssem = null;
                }
            }
        }

        [Category("\t\t\t\tMeter")]
        [PropertyOrder(100)]
        [DisplayName("Orientation")]
        [Description("The orientation of the meter, either vertical or horizontal.")]
        [DefaultValue(MeterOrientation.Bottom_to_Top)]
        [TypeConverter(typeof(EnumDescConverter))]
        public MeterOrientation Orientation
        {
            get { return m_Orientation; }
            set
            {
                m_Orientation = value;
                // Swaps width and height when the long side lies across the new direction; for
                // example, a 24 by 148 meter set to Left_to_Right becomes 148 by 24.
                if (m_Orientation == MeterOrientation.Bottom_to_Top || m_Orientation == MeterOrientation.Top_to_Bottom)
                {
                    if (this.Width > this.Height)
                    {
                        int temp = this.Width;
                        this.Width = this.Height;
                        this.Height = temp;
                    }
                    m_gradientMode = LinearGradientMode.Horizontal;
                }
                else
                {
                    if (this.Height > this.Width)
                    {
                        int temp = this.Width;
                        this.Width = this.Height;
                        this.Height = temp;
                    }

                    m_gradientMode = LinearGradientMode.Vertical;
                }
                // The gradient angle depends on orientation, so the cached meter image has to be
                // rebuilt.
                m_redrawMeterImage = true;
                InvalidateEx();
            }
        }
        [PropertyOrder(110)]
        [DisplayName("High Color")]
        [DefaultValue(typeof(Color), "OrangeRed")]
        [Category("\t\t\t\tMeter")]
        [Description("The color of the uppermost section.")]
        public Color HighColor
        {
            get { return m_HighColor; }
            set
            {
                // Color.Transparent is ignored and the old color kept. Any other color forces the
                // cached gradient to be rebuilt on the next DrawFast.
                if (value != Color.Transparent)
                {
                    m_HighColor = value;
                    m_redrawMeterImage = true;
                    InvalidateEx();
                }
            }
        }
        [DisplayName("Mid Color")]
        [Category("\t\t\t\tMeter")]
        [PropertyOrder(120)]
        [Description("The color of the middle section.")]
        [DefaultValue(typeof(Color), "Yellow")]
        public Color MidColor
        {
            get { return m_MidColor; }
            set
            {
                if (value != Color.Transparent)
                {
                    m_MidColor = value;
                    m_redrawMeterImage = true;
                    InvalidateEx();
                }
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Lime")]
        [Category("\t\t\t\tMeter")]
        [PropertyOrder(130)]
        [DisplayName("Low Color")]
        [Description("The color of the lower section.")]
        public Color LowColor
        {
            get { return m_LowColor; }
            set
            {
                if (value != Color.Transparent)
                {
                    m_LowColor = value;
                    m_redrawMeterImage = true;
                    InvalidateEx();
                }
            }
        }
        [PropertyOrder(134)]
        [Category("\t\t\t\tMeter")]
        [DisplayName("High Threshold")]
        [Description("The value at which the upper section ends and the mid section begins.")]
        [DefaultValue("")]
        public string HighThValue
        {
            get 
            {
                // With gain reduction the stored string carries a leading minus. The getter strips
                // it, so a stored "-6" shows as "6", and the setter adds the minus back.
                if (m_GainReduction && !string.IsNullOrEmpty(m_HighThValue) && m_HighThValue.StartsWith("-"))
                {
                    return m_HighThValue.Remove(0, 1);
                }
                return m_HighThValue; 
            }
            set
            {
                try
                {
                    // The steps run in order: localize the unit text, add the gain-reduction
                    // minus, then validate. SVStringValidate throws svException on a malformed
                    // string.
                    if (NeedsLocalization)
                    {
                        value = LocalizeUnitString(value);
                    }
                    if (m_GainReduction && !string.IsNullOrEmpty(value) && !value.StartsWith("-"))
                    {
                        value = "-" + value;
                    }

                    m_HighThValue = this.SVStringValidate(value);
                } catch (svException ex)
                {
                    // Invalid input is shown in a message box in design mode and logged at run
                    // time. The return leaves the stored string, the threshold fraction and the
                    // cached image unchanged.
                    if (DesignMode)
                    {
                        MessageBox.Show(ex.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        TeltaNexLog.Log((ushort)0, (logType)0, (logCategory)2, (logPriority)0, DateTime.Now, "GradMeter HighThresh Set Error", ex.Message);
                    }
                    return;
                }
                
                // Turns the value into a fraction of the position range. With m_MinPosition 0,
                // m_MaxPosition 100 and the value at position 90, m_HighThreshhold becomes 0.9. A
                // range that is not positive, or an empty string, keeps the old fraction.
                double totlen = (float)(m_MaxPosition - m_MinPosition);
                if (totlen > 0 && !string.IsNullOrEmpty(m_HighThValue))
                {
                    double val = SVStrToVal(m_HighThValue);                    
                    double pos = SVValToPos(val);
                    m_HighThreshhold = (float)((pos - m_MinPosition) / totlen);
                }
                m_redrawMeterImage = true;
                InvalidateEx();
            }
        }
        [DefaultValue("")]
        [Category("\t\t\t\tMeter")]
        [PropertyOrder(136)]
        [DisplayName("Mid Threshold")]
        [Description("The value at which the mid section ends and the lower section begins.")]
        public string MidThValue
        {
            get 
            {
                if (m_GainReduction && !string.IsNullOrEmpty(m_MidThValue) && m_MidThValue.StartsWith("-"))
                {
                    return m_MidThValue.Remove(0, 1);
                }
                return m_MidThValue; 
            }
            set
            {
                try
                {
                    if (NeedsLocalization)
                    {
                        value = LocalizeUnitString(value);
                    }

                    if (m_GainReduction && !string.IsNullOrEmpty(value) && !value.StartsWith("-"))
                    {
                        value = "-" + value;
                    }
                    m_MidThValue = this.SVStringValidate(value);
                }
                catch (svException ex)
                {
                    if (DesignMode)
                    {
                        MessageBox.Show(ex.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        TeltaNexLog.Log((ushort)0, (logType)0, (logCategory)2, (logPriority)0, DateTime.Now, "GradMeter MidThresh Set Error", ex.Message);
                    }
                    return;
                }

                // Same conversion as HighThValue: (position − m_MinPosition) / (m_MaxPosition −
                // m_MinPosition). The old fraction is kept when the range is not positive or the
                // string is empty.
                double totlen = (float)(m_MaxPosition - m_MinPosition);
                if (totlen > 0 && !string.IsNullOrEmpty(m_MidThValue))
                {
                    double val = SVStrToVal(m_MidThValue);                    
                    double pos = SVValToPos(val);
                    m_MidThreshhold = (float)((pos - m_MinPosition) / totlen);
                }
                m_redrawMeterImage = true;
                InvalidateEx();
            }
        }
        [PropertyOrder(140)]
        [Category("\t\t\t\tMeter")]
        [DefaultValue(typeof(Color), "White")]
        [DisplayName("Peak Color")]
        [Description("The color of the peak line.")]
        public Color PeakColor
        {
            get { return m_PeakColor; }
            set
            {
                if (value != Color.Transparent)
                {
                    m_PeakColor = value;
                    // The peak line is drawn fresh each frame, so a new peak color leaves the
                    // cached gradient alone.
                    InvalidateEx();
                }
            }
        }

        [Category("\t\t\t\tMeter")]
        [DefaultValue(.2f)]
        [PropertyOrder(145)]
        [DisplayName("Gradient Fraction")]
        [Description("Determines which portion of a meter section is gradient filled.")]
        public float GradFraction
        {
            get { return m_GradFraction; }
            set
            {
                // No range check is made here. DrawMeterImage builds its blend positions from this
                // value, and they only stay ascending for fractions from 0 to 1.
                m_GradFraction = value;
                m_redrawMeterImage = true;
                InvalidateEx();
            }
        }

        [DisplayName("Draw Peak")]
        [Category("\t\t\t\tMeter")]
        [DefaultValue(true)]
        [Description("If 'True', the peak line will be displayed.")]
        [PropertyOrder(150)]
        public bool DrawPeak
        {
            get { return m_DrawPeak; }
            set
            {
                m_DrawPeak = value;
                InvalidateEx();
            }
        }
        [Description("The thickness, in pixels, of the peak line.")]
        [Category("\t\t\t\tMeter")]
        [PropertyOrder(160)]
        [DefaultValue(1)]
        [DisplayName("Peak Thickness")]
        public int PeakWidth
        {
            get { return m_PeakWidth; }
            set 
            { 
                m_PeakWidth = value;
                InvalidateEx();
            }
        }
        [DisplayName("Peak Decay Rate")]
        [Category("\t\t\t\tMeter")]
        [Description("Percent of the meter that the peak line will drop per second.")]
        [DefaultValue(10)]
        [PropertyOrder(170)]
        public int PeakDecayRate
        {
            get { return m_PeakDecayRate; }
            set 
            { 
                m_PeakDecayRate = value;
                // Values below 5, including zero and negatives, become 5, so the peak always
                // decays; 3 turns into a fall of 5% of the meter per second. No repaint is
                // requested, and PrepareControlForInvalidateEx reads the new rate on its next
                // step.
                if (m_PeakDecayRate < 5) { m_PeakDecayRate = 5; }
            }
        }
        [Category("\t\t\t\tMeter")]
        [DisplayName("Border Style")]
        [Description("The border style to draw around the meter")]
        [DefaultValue(typeof(Border3DStyle), "SunkenOuter")]
        [PropertyOrder(172)]
        public Border3DStyle Border3DStyle
        {
            get { return m_borderStyle; }
            set
            {
                m_borderStyle = value;
                InvalidateEx();
            }
        }
        [PropertyOrder(174)]
        [DefaultValue(typeof(Color), "DimGray")]
        [Category("\t\t\t\tMeter")]
        [DisplayName("Background Color1")]
        [Description("First background color used in the gradient behind the meter itself.")]
        public Color BackColor1
        {
            get { return m_backColor1; }
            set
            {
                if (value != Color.Transparent)
                {
                    m_backColor1 = value;
                    InvalidateEx();
                }
            }
        }
        [Category("\t\t\t\tMeter")]
        [DisplayName("Background Color2")]
        [Description("Second background color used in the gradient behind the meter itself.")]
        [DefaultValue(typeof(Color), "WhiteSmoke")]
        [PropertyOrder(176)]
        public Color BackColor2
        {
            get { return m_backColor2; }
            set
            {
                if (value != Color.Transparent)
                {
                    m_backColor2 = value;
                    InvalidateEx();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public TickData[] DefaultTickData
        {
            get
            {
                StateVariable sv = GetPrimarySV();

                // Default ticks exist only with the scale on and a primary variable. Otherwise the
                // result is null, and DrawFast then draws no scale.
                if (m_DisplayScale && sv != null)
                {
                    // display all
                    if (!String.IsNullOrEmpty(m_svMaxStr) && !String.IsNullOrEmpty(m_svMinStr))
                    {
                        // When both the min and max override strings are set, ticks span
                        // m_MinValue..m_MaxValue. Otherwise the variable's own Min and Max are
                        // converted to units first. Both requests pass m_TickCount.
                        return sv.UnitTics(m_TickCount, 0, m_MinValue, m_MaxValue);
                    }
                    else
                    {
                        // use stateVariable min,max 
                        double orig_min_val = sv.ValueToUnitValue(sv.Min);
                        double orig_max_val = sv.ValueToUnitValue(sv.Max);
                        return sv.UnitTics(m_TickCount, 0, orig_min_val, orig_max_val);
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        [DefaultValue(false)]
        [PropertyOrder(200)]
        [DisplayName("Display Scale")]
        [Description("Enable display of scale.")]
        [Category("\t\t\tScale")]
        public bool DisplayScale
        {
            get { return m_DisplayScale; }
            set
            {
                m_DisplayScale = value;
                // Only the default mode regenerates ticks, so custom ticks survive toggling the
                // scale.
                if (m_customScaleMode == CustomScaleMode.None)
                {
                    m_ScaleData = DefaultTickData;
                }
                InvalidateEx();
            }
        }

        [PropertyOrder(210)]
        [TypeConverter(typeof(TeltaNexFontContverter))]
        [Editor(typeof(FontEditor), typeof(UITypeEditor))]
        [DisplayName("Font")]
        [Description("The font used for the scale labels.")]
        [DefaultValue(typeof(Font), "Verdana")]
        [Category("\t\t\tScale")]
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                InvalidateEx();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("\t\t\tScale")]
        [PropertyOrder(215)]
        [DisplayName("Background Color")]
        [Description("The background color for the scale.")]
        public Color ScaleBackColor
        {
            // Reads and writes the control's own BackColor, which HiddenProperties hides from the
            // grid. DrawBackground paints the scale strip with it.
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                InvalidateEx();
            }
        }

        [DefaultValue(typeof(Color), "White")]
        [Category("\t\t\tScale")]
        [PropertyOrder(220)]
        [DisplayName("Fore Color")]
        [Description("The text color used for the scale labels.")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                InvalidateEx();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CustomScaleMode ScaleMode
        {
            get { return m_customScaleMode; }
            set
            {
                // Setting the mode alone leaves m_ScaleData as it is. Default ticks are rebuilt on
                // the next DisplayScale, TickCount or range change.
                m_customScaleMode = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TickData[] TickData
        {
            get { return m_ScaleData; }
            set
            {
                m_ScaleData = value;
                InvalidateEx();
            }
        }

        [PropertyOrder(230)]
        [Category("\t\t\tScale")]
        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Scale Location")]
        [Description("Placement for the scale (must be enabled first).")]
        [DefaultValue(typeof(ScaleLoc), "RIGHT_OR_BOTTOM")]
        public ScaleLoc ScaleLocation
        {
            get { return m_ScaleLoc; }
            set
            {
                m_ScaleLoc = value;
                InvalidateEx();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("\t\t\tScale")]
        [PropertyOrder(240)]
        [DisplayName("Custom Ticks")]
        [Description("What custom ticks (if any) does the control use?")]
        [TypeConverter(typeof(ThisScaleConverter))]
        [Editor("TELTANEX.VALRIBEX.Controls.CustomScaleEditor", typeof(UITypeEditor))]
        public TeltaNexGradMeter CustomScale
        {
            // Returns the control itself so the custom-scale editor works on this instance;
            // assignments are ignored.
            get { return this; }
            set { }
        }

        [PropertyOrder(250)]
        [DefaultValue(10)]
        [Category("\t\t\tScale")]
        [DisplayName("Scale Count")]
        [Description("Number of scale entries to display.")]
        public int TickCount
        {
            get
            {
                return m_TickCount;
            }
            set
            {
                // Zero or negative counts are ignored and the old count kept.
                if (value > 0)
                {
                    m_TickCount = value;

                    if (m_customScaleMode == CustomScaleMode.None)
                    {
                        m_ScaleData = DefaultTickData;
                    }
                    InvalidateEx();
                }
            }
        }

        [DisplayName("Scale Space")]
        [Category("\t\t\tScale")]
        [PropertyOrder(260)]
        [Description("Space to allocate for the scale.")]
        [DefaultValue(20)]
        public int ScaleSpace
        {
            get { return m_ScaleSpace; }
            set
            {
                // Accepted only when strictly between 0 and the current Width, whatever the
                // orientation. Other values are dropped without notice.
                if (value > 0 && value < Width)
                {
                    m_ScaleSpace = value;
                    InvalidateEx();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Value
        {
            // Maps the fill fraction back to a value: with m_MinValue −60, m_MaxValue 0 and
            // m_Position 0.5 the result is −30. The setter stores SVValToPos of the given value.
            get { return (m_MaxValue - m_MinValue) * m_Position + m_MinValue; }
            set
            {
                m_Position = SVValToPos(value);
                InvalidateEx();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double PeakValue
        {
            get { return (m_MaxValue - m_MinValue) * m_PeakPos + m_MinValue; }
            set
            {
                m_PeakPos = SVValToPos(value);
                InvalidateEx();
                // Unlike the Value setter, setting the peak also raises DidValueChange.
                DidValueChange = true;
            }
        }
        #endregion Properties

        #region Public Members
        /// <summary>
        /// Refreshes each attached item from its source before recomputing the bar. It then resets
        /// the peak to the bar, so a peak left over from before the control was hidden is not
        /// shown.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            foreach (StateVariableItem argSV in _StateVariableItems)
            {
                argSV.Tag = false;
                StateVariableValueChanged(argSV.OBJ, argSV.svID);
            }
            CalculatePositions();
            m_PeakPos = m_Position;
            DidValueChange = true; 
            
            // A null argument lets callers run the refresh without passing the event on to the
            // base.
            if (e != null)
            {
                base.OnVisibleChanged(e);
            }
        }

        /// <summary>
        /// Lowers the peak by PeakDecayRate percent of the meter per elapsed second; rate 10 over
        /// 0.05 s gives 0.005. The peak is clamped at 0 and then raised to m_Position, so it never
        /// falls below the bar.
        /// </summary>
        protected override bool PrepareControlForInvalidateEx(double deltaSecs)
        {
            double decriment = System.Math.Round((deltaSecs * (float)m_PeakDecayRate) * .01, 5);

            double homePos = m_PeakPos;

            m_PeakPos -= decriment;
            if (m_PeakPos < 0) { m_PeakPos = 0; }
            if (m_PeakPos < m_Position) { m_PeakPos = m_Position; }

            // Returns true only when the peak moved at five-decimal precision, so movements under
            // 0.00001 of the meter request no repaint.
            if (System.Math.Round(m_PeakPos, 5) != System.Math.Round(homePos, 5))
            {
                return true;
            }
            return false;
        }

        protected override void UpdateControl(double deltaSecs)
        {
            InvalidateEx();
        }

        /// <summary>
        /// Composes a full frame on a 32-bit premultiplied-alpha bitmap and copies it to the target
        /// in one call. The bitmap and its Graphics are disposed after every frame.
        /// </summary>
        public override void Draw(Graphics gr) 
        {
            UndoExTransparentStyle();

            Bitmap offScreenBitmap = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics offScreenDC = Graphics.FromImage(offScreenBitmap);

            // This DrawBackground overload takes the bitmap and its Graphics. It is a different
            // method from the private DrawBackground(Graphics, bool) that DrawFast calls.
            DrawBackground(offScreenBitmap, offScreenDC);
            DrawFast(offScreenDC);
            // DrawHighlightImage runs after DrawFast, so its output lies on top of the meter.
            DrawHighlightImage(offScreenDC, offScreenBitmap, this.ClientRectangle);
            gr.DrawImageUnscaled(offScreenBitmap, 0, 0, Width, Height);

            offScreenDC.Dispose();
            offScreenBitmap.Dispose();
        }

        /// <summary>
        /// Paints the meter onto dc in layer order: background, bar slice of the cached gradient,
        /// shading, peak line, scale, alert icon and border. Later layers cover earlier ones.
        /// </summary>
        public void DrawFast(Graphics dc)
        {
            // In the designer the meter shows full, with the peak at the top, so all three colors
            // are visible. At run time the positions come from the attached variables.
            if (DesignMode)
            {
                m_Position = 1;
            }
            else
            {
                CalculatePositions();
            }
            bool isVertical = (m_Orientation == MeterOrientation.Bottom_to_Top || m_Orientation == MeterOrientation.Top_to_Bottom);
            int rsize = isVertical ? Height : Width;
            if (DesignMode) 
            {
                m_Position = m_PeakPos = 1;
            }

            // Pixel length of the bar along the meter axis, truncated; a 148-pixel meter at
            // position 0.5 gives 74.
            int length = (int)(rsize * m_Position);
            int peakPos = (int)(rsize * m_PeakPos);
            // A peak at or past the end is pulled back to rsize − 2 so the line drawn one pixel
            // beyond peakPos stays inside. For example, rsize 148 and peak 1 give 146, which is a
            // line at y = 1 for Bottom_to_Top.
            if (peakPos < 0) { peakPos = 0; }
            if (peakPos >= rsize) { peakPos = rsize - 2; }

            DrawBackground(dc, isVertical);

            // The meter image is a full-size cached gradient. It is rebuilt only when a color, a
            // threshold, the fraction, the orientation or the control size changes, and each frame
            // copies only the bar part of it.
            if (m_redrawMeterImage || m_meterImage == null || m_meterImage.Width != this.Width || m_meterImage.Height != this.Height)
            {
                m_redrawMeterImage = false;
                // The cached image has this size when it is built; a later resize makes the
                // sizes differ, so the image is built again for the new size.
                if (m_meterImage != null)
                {
                    m_meterImage.Dispose();
                }
                m_meterImage = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                Graphics g = Graphics.FromImage(m_meterImage);

                DrawMeterImage(g);

                g.Dispose();
            }

            Rectangle bar = new Rectangle();
            switch (m_Orientation)
            {
                case MeterOrientation.Bottom_to_Top:
                    // Bottom_to_Top anchors the bar at the bottom edge: Height 148 and length 74
                    // give a rectangle starting at y 74. Top_to_Bottom and Left_to_Right extend
                    // the bar one pixel past length.
                    bar = new Rectangle(0, this.Height - length, this.Width, length);
                    break;
                case MeterOrientation.Top_to_Bottom:
                    bar = new Rectangle(0, 0, this.Width, length + 1);
                    break;
                case MeterOrientation.Left_to_Right:
                    bar = new Rectangle(0, 0, length + 1, this.Height);
                    break;
                case MeterOrientation.Right_to_Left:
                    bar = new Rectangle(this.Width - length, 0, length, this.Height);
                    break;
            }

            if (m_DisplayScale)
            {
                // With a scale, the bar is narrowed across its axis to leave m_ScaleSpace pixels
                // for labels, keeping its extent along the axis.
                FitRectForScale(ref bar, isVertical);
            }

            if (IsReadable)
            {
                // Source and destination rectangles match, so each color stays at a fixed place in
                // the control and a growing bar only reveals more of the gradient.
                dc.DrawImage(m_meterImage, bar, bar, GraphicsUnit.Pixel);

                // The shading fades from black at alpha 130 to transparent across the narrow side.
                // It covers the whole meter area, not only the bar.
                if (!m_optimized)
                {
                    Rectangle backRect = new Rectangle(0, 0, this.Width, this.Height);
                    if (m_DisplayScale)
                    {
                        if (isVertical)
                        {
                            // When the scale is not at LEFT_OR_TOP, the shading starts one pixel
                            // before the offset FitRectForScale uses.
                            backRect.X = (int)ScaleLocation == (int)ScaleLoc.LEFT_OR_TOP ? 0 : m_ScaleSpace - 1;
                            backRect.Width = Width - m_ScaleSpace;
                            if (backRect.Width <= 0)
                            {
                                backRect.Width = 1;
                            }
                        }
                        else
                        {
                            backRect.Y = ScaleLocation == ScaleLoc.LEFT_OR_TOP ? 0 : m_ScaleSpace - 1;
                            backRect.Height = this.Height - m_ScaleSpace;
                            if (backRect.Height <= 0)
                            {
                                backRect.Height = 1;
                            }
                        }
                    }

                    // m_gradientMode runs the shading across the bar's narrow side, matching the
                    // background gradient.
                    LinearGradientBrush backBrush = new LinearGradientBrush(backRect, Color.FromArgb(130, Color.Black), Color.Transparent, m_gradientMode);
                    dc.FillRectangle(backBrush, backRect);
                    backBrush.Dispose();
                }
            }

            // The peak line is skipped when the peak is at zero, when the variable cannot be read,
            // or when DrawPeak is off.
            if (IsReadable && m_DrawPeak && m_PeakPos > 0)
            {
                Pen peakLine = new Pen(m_PeakColor, m_PeakWidth);
                Rectangle peakRect = new Rectangle();
                switch (m_Orientation)
                {
                    case MeterOrientation.Bottom_to_Top:
                        // peakRect holds a line, not a rectangle: (X, Y) is the start and (Width,
                        // Height) the end, as DrawLine reads them below. For Bottom_to_Top with
                        // Height 148, Width 24 and peakPos 100, the line runs from (0, 47) to (23,
                        // 47).
                        peakRect = new Rectangle(0, this.Height - peakPos - 1, this.Width - 1, this.Height - peakPos - 1);
                        break;
                    case MeterOrientation.Top_to_Bottom:
                        peakRect = new Rectangle(0, peakPos + 1, this.Width - 1, peakPos + 1);
                        break;
                    case MeterOrientation.Left_to_Right:
                        peakRect = new Rectangle(peakPos + 1, 0, peakPos + 1, this.Height - 1);
                        break;
                    case MeterOrientation.Right_to_Left:
                        peakRect = new Rectangle(this.Width - peakPos - 1, 0, this.Width - peakPos - 1, this.Height - 1);
                        break;
                }
                if (m_DisplayScale)
                {
                    // With a scale, the line's start and end across the narrow side are moved to
                    // the meter area, leaving the scale strip clear.
                    if (isVertical)
                    {
                        peakRect.X = (int)ScaleLocation == (int)ScaleLoc.LEFT_OR_TOP ? 0 : m_ScaleSpace;
                        peakRect.Width = (int)ScaleLocation == (int)ScaleLoc.LEFT_OR_TOP ? this.Width - m_ScaleSpace - 1 : this.Width - 1;
                    }
                    else
                    {
                        peakRect.Y = (int)ScaleLocation == (int)ScaleLoc.LEFT_OR_TOP ? 0 : m_ScaleSpace;
                        peakRect.Height = (int)ScaleLocation == (int)ScaleLoc.LEFT_OR_TOP ? this.Height - m_ScaleSpace - 1 : this.Height - 1;
                    }
                }
                dc.DrawLine(peakLine, peakRect.X, peakRect.Y, peakRect.Width, peakRect.Height);
                peakLine.Dispose();
            }

            // The scale is drawn over the strip that DrawBackground filled with BackColor, using
            // the same position range and orientation as the bar.
            if (m_DisplayScale && m_ScaleData != null)
            {
                ScaleHelper.DrawScale(dc, this, m_ScaleData, m_ScaleSpace, m_MaxPosition,
                    m_MinPosition, m_Orientation, m_ScaleLoc, ForeColor);
            }

            // Unless alerts are overridden, an attached control shows AlertIcon and a detached one
            // shows AlertIconRed. The icon sits two pixels in from the start edge and is centered
            // on the narrow side.
            if (!OverrideAlert)
            {
                if (_controlAttachMode == ControlAttachMode.Attached)
                {
                    if (isVertical)
                    {
                        dc.DrawImage(AlertIcon, Width / 2 - AlertIcon.Width / 2, 2);
                    }
                    else
                    {
                        dc.DrawImage(AlertIcon, 2, Height / 2 - AlertIcon.Width / 2);
                    }
                }
                else if (_controlAttachMode == ControlAttachMode.Detached)
                {
                    if (isVertical)
                    {
                        dc.DrawImage(AlertIconRed, Width / 2 - AlertIconRed.Width / 2, 2);
                    }
                    else
                    {
                        dc.DrawImage(AlertIconRed, 2, Height / 2 - AlertIconRed.Width / 2);
                    }
                }
            }

            // Optimized mode also skips the 3D border.
            if (!m_optimized)
            {
                ControlPaint.DrawBorder3D(dc, 0, 0, Width, Height, m_borderStyle);
            }
        }
        #endregion Public Members

        #region Private Members
        /// <summary>
        /// Fills the meter area with a two-color gradient, or with a solid brush when both colors
        /// match. It then fills the scale strip with BackColor, placed at Width − m_ScaleSpace for
        /// LEFT_OR_TOP and at 0 otherwise, on the opposite side from where FitRectForScale places
        /// the meter.
        /// </summary>
        private void DrawBackground(Graphics dc, bool isVertical)
        {
            Rectangle RectToFill = new Rectangle(0, 0, Width, Height);

            if (m_DisplayScale)
            {
                FitRectForScale(ref RectToFill, isVertical);
            }

            if (m_backColor1 != m_backColor2)
            {
                LinearGradientBrush bBrush = new LinearGradientBrush(RectToFill, m_backColor1, m_backColor2, m_gradientMode);
                dc.FillRectangle(bBrush, RectToFill);
                bBrush.Dispose();
            }
            else
            {
                SolidBrush bBrush = new SolidBrush(m_backColor1);
                dc.FillRectangle(bBrush, RectToFill);
                bBrush.Dispose();
            }

            // Fill the region where the scale is
            if (m_DisplayScale)
            {
                if (isVertical)
                {                    
                    RectToFill.X = (int)ScaleLocation == (int)ScaleLoc.LEFT_OR_TOP ? Width - m_ScaleSpace : 0;
                    RectToFill.Width = m_ScaleSpace;
                }
                else
                {
                    RectToFill.Y = (int)ScaleLocation == (int)ScaleLoc.LEFT_OR_TOP ? Height - m_ScaleSpace : 0;
                    RectToFill.Height = m_ScaleSpace;
                }

                SolidBrush bBrush = new SolidBrush(BackColor);
                dc.FillRectangle(bBrush, RectToFill);
                bBrush.Dispose();
            }
        }
        /// <summary>
        /// Paints the full three-color gradient into the cached image. With thresholds 0.9 and 0.5
        /// and fraction 0.2, the positions are 0, 0.4, 0.5, 0.82, 0.9 and 1: solid low to 0.4, low
        /// into mid by 0.5, solid mid to 0.82, mid into high by 0.9, then solid high.
        /// </summary>
        private void DrawMeterImage(Graphics dc)
        {
            float HpRange = m_HighThreshhold - m_GradFraction * (m_HighThreshhold - m_MidThreshhold);
            float MpRange = m_MidThreshhold - m_GradFraction * m_MidThreshhold;

            ColorBlend cBl = new ColorBlend(5);
            cBl.Colors = new Color[] { m_LowColor, m_LowColor,
                                        m_MidColor, m_MidColor,
                                        m_HighColor, m_HighColor };
            // The positions run from 0 to 1 and ascend as long as 0 ≤ mid ≤ high ≤ 1 and the
            // fraction lies between 0 and 1.
            cBl.Positions = new float[] { 0, MpRange, m_MidThreshhold, HpRange, m_HighThreshhold, 1 };

            float angle = 0;
            // The angle turns the gradient so position 0 lies at the bar's empty end: 270 points
            // it up for Bottom_to_Top and 180 leftward for Right_to_Left.
            switch (m_Orientation)
            {
                case MeterOrientation.Bottom_to_Top:
                    angle = 270;
                    break;
                case MeterOrientation.Left_to_Right:
                    angle = 0;
                    break;
                case MeterOrientation.Top_to_Bottom:
                    angle = 90;
                    break;
                case MeterOrientation.Right_to_Left:
                    angle = 180;
                    break;
            }
            LinearGradientBrush Bkg = new LinearGradientBrush(this.ClientRectangle,
                                                    cBl.Colors[0], cBl.Colors[4],
                                                     angle);
            // The interpolation colors replace the brush's two start colors, so only the blend
            // decides the result.
            Bkg.InterpolationColors = cBl;
            dc.FillRectangle(Bkg, this.ClientRectangle);

            Bkg.Dispose();
        }

        /// <summary>
        /// Narrows rect across the meter axis by m_ScaleSpace, starting at 0 for LEFT_OR_TOP and at
        /// m_ScaleSpace otherwise. A control no wider than the space still keeps a rect 1 pixel
        /// across.
        /// </summary>
        private void FitRectForScale(ref Rectangle rect, bool isVertical)
        {
            if (isVertical)
            {
                rect.X = (int)ScaleLocation == (int)ScaleLoc.LEFT_OR_TOP ? 0 : m_ScaleSpace;
                rect.Width = Width - m_ScaleSpace;
                if (rect.Width <= 0)
                {
                    rect.Width = 1;
                }
            }
            else
            {
                rect.Y = ScaleLocation == ScaleLoc.LEFT_OR_TOP ? 0 : m_ScaleSpace;
                rect.Height = Height - m_ScaleSpace;
                if (rect.Height <= 0)
                {
                    rect.Height = 1;
                }
            }
        }
        /// <summary>
        /// Recomputes m_Position and may raise m_PeakPos from the attached variables. Each item's
        /// Tag is reset to false as its value is read; with no items the bar goes to the relative
        /// position of 0.
        /// </summary>
        protected void CalculatePositions()
        {
            double val = 0;
            if (_StateVariableItems != null && _StateVariableItems.Count > 0)
            {
                // With a value equation, every item's cached state goes as one double array to the
                // compiled method through reflection. The unit result becomes a position through
                // the primary variable, or 0 without one. Otherwise the primary item's cached
                // state is taken as the position directly.
                if (m_ValueAssem != null)
                {
                    double[] stateCaches = new double[_StateVariableItems.Count];
                    for (int i = 0; i < _StateVariableItems.Count; i++)
                    {
                        StateVariableItem svItem = _StateVariableItems[i];
                        stateCaches[i] = svItem.stateCache;
                        svItem.Tag = false;
                    }
                    object[] args = new object[] { stateCaches };
                    val = (double)m_ValueAssem._method.Invoke(m_ValueAssem._inst, args);

                    StateVariable sv = GetPrimarySV();
                    if (sv != null)
                    {
                        val = sv.UnitValToPos(val);
                    }
                    else
                    {
                        val = 0.0;
                    }
                }
                else
                {
                    StateVariableItem svItem = GetPrimarySVItem();
                    val = svItem.stateCache;
                    svItem.Tag = false;
                }
            }
            // The position becomes a fraction of the meter length. Gain reduction then reverses
            // it, so 0.25 becomes 0.75 and larger values give shorter bars.
            val = UnitPosToRelativePos(val);
            if (m_GainReduction) { val = 1 - val; }

            m_Position = val;

            double peakval = 0;
            // Calculate Peak Position
            if (m_PeakAssem != null && _StateVariableItems.Count > 0)
            {
                // The peak equation reads each variable's current UnitValue rather than the cached
                // state, using 0 for an item without a variable. With no peak equation or no
                // items, the peak follows SVPosition.
                double[] pVals = new double[_StateVariableItems.Count];
                for (int i = 0; i < _StateVariableItems.Count; i++)
                {
                    StateVariableItem svItem = (StateVariableItem)_StateVariableItems[i];
                    pVals[i] = (svItem.SV != null) ? svItem.SV.UnitValue : 0.0;
                }
                object[] args = new object[] { pVals };
                peakval = (double)m_PeakAssem._method.Invoke(m_PeakAssem._inst, args);

                StateVariable sv = GetPrimarySV();
                if (sv != null)
                {
                    peakval = sv.UnitValToPos(peakval);
                }
                else
                {
                    peakval = 0.0;
                }
            }
            else
            {
                peakval = this.SVPosition;
            }
            peakval = UnitPosToRelativePos(peakval);
            if (m_GainReduction) { peakval = 1 - peakval; }

            // Here the peak only rises; falling is left to PrepareControlForInvalidateEx.
            // DidValueChange is raised only on a rise beyond five-decimal precision.
            if (System.Math.Round(peakval, 5) > System.Math.Round(m_PeakPos, 5))
            {
                m_PeakPos = peakval;
                DidValueChange = true;
            }
        }

        public override void StateVariableAccessChanged()
        {
            base.StateVariableAccessChanged();
            // The control is greyed whenever its variable cannot be read.
            Greyed = !IsReadable;
        }

        /// <summary>
        /// When the display unit changes, both threshold strings are rewritten in the new unit
        /// through the primary variable. On a custom control panel in design mode, the grid entries
        /// are refreshed.
        /// </summary>
        protected override void ValueUnitChanged()
        {
            base.ValueUnitChanged();
            StateVariable primarySV = GetPrimarySV();
            if (primarySV != null)
            {
                eSvUnits val = GetSVUnits(primarySV);
                if (!string.IsNullOrEmpty(m_MidThValue))
                {
                    m_MidThValue = primarySV.ConvertUnitStringTo(m_MidThValue, val, this.Format);
                }
                if (!string.IsNullOrEmpty(m_HighThValue))
                {
                    m_HighThValue = primarySV.ConvertUnitStringTo(m_HighThValue, val, this.Format);
                }
                if (InCustomControlPanel && DesignMode)
                {
                    RefreshPropertyGrid("MidThValue");
                    RefreshPropertyGrid("HighThValue");
                }
            }
        }
        /// <summary>
        /// StateVariableMinMaxChanged - update control if min & max values change
        /// </summary>
        public override void StateVariableMinMaxChanged(eSvChangeType type)
        {
            base.StateVariableMinMaxChanged(type);

            if (m_customScaleMode == CustomScaleMode.None)
            {
                m_ScaleData = DefaultTickData;
            }

            // The threshold fractions depend on the position range, so they are recomputed from
            // their strings here. Without a primary variable they keep their old fractions, though
            // the default ticks above are already refreshed.
            StateVariable primarySV = GetPrimarySV();
            if (primarySV == null)
            {
                return;
            }

            double totlen = (float)(m_MaxPosition - m_MinPosition);
            if (totlen > 0)
            {
                if (!string.IsNullOrEmpty(m_HighThValue))
                {
                    double val = SVStrToVal(m_HighThValue);
                    double pos = SVValToPos(val);
                    m_HighThreshhold = (float)((pos - m_MinPosition) / totlen);
                }
                if (!string.IsNullOrEmpty(m_MidThValue))
                {
                    double val = SVStrToVal(m_MidThValue);
                    double pos = SVValToPos(val);
                    m_MidThreshhold = (float)((pos - m_MinPosition) / totlen);
                }
            }
        }
        #endregion Private Members

        #region Load Save Functions
        public override void Detach()
        {
            base.Detach();
            // Clearing the equation through the property also drops the compiled peak equation;
            // PEQSelection is left as it was.
            this.PeakEquation = null;
        }


        public override ArrayList HiddenProperties
        {
            get
            {
                // Adds standard control properties to the base list so they are hidden. BackColor
                // is among them and is reached through ScaleBackColor instead.
                ArrayList hiddenProps = base.HiddenProperties;
                hiddenProps.Add("AccessibleDescription");
                hiddenProps.Add("AccessibleName");
                hiddenProps.Add("AccessibleRole");
                hiddenProps.Add("RightToLeft");
                hiddenProps.Add("AllowDrop");
                hiddenProps.Add("ContextMenu");
                hiddenProps.Add("Enabled");
                hiddenProps.Add("ImeMode");
                hiddenProps.Add("Locked");
                hiddenProps.Add("CausesValidation");
                hiddenProps.Add("Modifiers");
                hiddenProps.Add("AutoScroll");
                hiddenProps.Add("AutoScrollMargin");
                hiddenProps.Add("AutoScrollMinSize");
                hiddenProps.Add("Cursor");
                hiddenProps.Add("Visible");
                hiddenProps.Add("DynamicProperties");
                hiddenProps.Add("Tag");
                hiddenProps.Add("DataBindings");
                hiddenProps.Add("Anchor");
                hiddenProps.Add("Dock");
                hiddenProps.Add("DockPadding");
                hiddenProps.Add("BackgroundImage");
                hiddenProps.Add("BackgroundImageInfo");
                hiddenProps.Add("TabStop");
                hiddenProps.Add("TabIndex");
                hiddenProps.Add("BackColor");
                return hiddenProps;
            }
        }
        /// <summary>
        /// Writes every setting as a string under a fixed key. Hashtable.Add throws on a key that
        /// is already present, so these keys must differ from the ones the base writes.
        /// </summary>
        public override void WriteProperties(Hashtable h)
        {
            base.WriteProperties(h);
            h.Add("Optimized", m_optimized.ToString());
            h.Add("Orientation", this.Orientation.ToString());

            h.Add("LowColor", Utils.Safe.FromColor(LowColor));
            h.Add("MidColor", Utils.Safe.FromColor(MidColor));
            h.Add("HighColor", Utils.Safe.FromColor(HighColor));
            h.Add("PeakColor", Utils.Safe.FromColor(PeakColor));

            h.Add("DrawPeak", this.DrawPeak.ToString());
            h.Add("PeakWidth", this.PeakWidth.ToString());
            h.Add("PeakDecayRate", this.PeakDecayRate.ToString());

            h.Add("BorderStyle", this.m_borderStyle.ToString());
            h.Add("BackColor1", Utils.Safe.FromColor(m_backColor1));
            h.Add("BackColor2", Utils.Safe.FromColor(m_backColor2));

            // The threshold strings go through FormatInCurrentLocale under the keys MidThreshhold
            // and HighThreshhold, which ReadProperties reads back.
            h.Add("MidThreshhold", FormatInCurrentLocale(m_MidThValue));
            h.Add("HighThreshhold", FormatInCurrentLocale(m_HighThValue));
            h.Add("GradFraction", this.GradFraction.ToString());

            h.Add("DisplayScale", this.m_DisplayScale.ToString());
            h.Add("ScaleBackColor", Utils.Safe.FromColor(this.ScaleBackColor));

            h.Add("CustomScaleMode", this.m_customScaleMode.ToString());
            h.Add("ScaleLoc", this.m_ScaleLoc.ToString());
            h.Add("TickCount", this.m_TickCount.ToString());
            h.Add("ScaleSpace", this.m_ScaleSpace.ToString());

            // A chosen preset also fills PeakEquation through its setter, so both keys can be
            // written. ReadProperties prefers PEQSelect when both are present.
            if (this.m_PEQSelection != VEQSelect.none)
            {
                h.Add("PEQSelect", this.m_PEQSelection.ToString());
            }

            if (!string.IsNullOrEmpty(m_PeakEquation))
            {
                h.Add("PeakEquation", this.m_PeakEquation);
            }

            h.Add("Version", Version.ToString());
        }

        /// <summary>
        /// Custom ticks are written as a ComplexProperties element tagged CustomScale, with one
        /// Tick element per entry. This happens only in a custom mode with at least one tick, and
        /// base data follows.
        /// </summary>
        public override void WriteComplexProperties(XmlTextWriter w)
        {
            if (m_customScaleMode != CustomScaleMode.None && m_ScaleData != null && m_ScaleData.Length > 0)
            {
                w.WriteStartElement("ComplexProperties");
                w.WriteAttributeString("Tag", "CustomScale");
                w.WriteAttributeString("Length", m_ScaleData.Length.ToString());
                foreach (TickData tick in m_ScaleData)
                {
                    w.WriteStartElement("Tick");
                    w.WriteAttributeString("Major", tick.major.ToString());
                    w.WriteAttributeString("Pos", tick.position.ToString());
                    w.WriteAttributeString("Label", tick.label);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            base.WriteComplexProperties(w);
        }

        public override void ReadProperties(Hashtable h)
        {
            base.ReadProperties(h);
            // CustomScaleMode is read first so the DisplayScale and TickCount setters below know
            // whether to overwrite m_ScaleData with default ticks.
            this.m_customScaleMode = (CustomScaleMode)Safe.ToEnum(typeof(CustomScaleMode), h["CustomScaleMode"], this.m_customScaleMode);
            this.m_optimized = Safe.ToBool(h["Optimized"], this.m_optimized);
            // Orientation is restored into the field, bypassing the setter, so the saved size is
            // not swapped and the image flag is not set. The gradient mode is therefore derived
            // here.
            this.m_Orientation = (MeterOrientation)Safe.ToEnum(typeof(MeterOrientation), h["Orientation"], this.m_Orientation);
            if (this.m_Orientation == MeterOrientation.Bottom_to_Top || m_Orientation == MeterOrientation.Top_to_Bottom)
            {
                m_gradientMode = LinearGradientMode.Horizontal;
            }
            else
            {
                m_gradientMode = LinearGradientMode.Vertical;
            }

            // Colors go through their setters, so a saved Transparent is ignored and the
            // constructor's color kept.
            LowColor = Safe.ToColor(h["LowColor"], LowColor);
            MidColor = Safe.ToColor(h["MidColor"], MidColor);
            HighColor = Safe.ToColor(h["HighColor"], HighColor);
            PeakColor = Safe.ToColor(h["PeakColor"], PeakColor);

            DrawPeak = Safe.ToBool(h["DrawPeak"], DrawPeak);
            PeakWidth = Safe.ToInt(h["PeakWidth"], PeakWidth);
            PeakDecayRate = Safe.ToInt(h["PeakDecayRate"], PeakDecayRate);

            this.m_borderStyle = (Border3DStyle)Safe.ToEnum(typeof(Border3DStyle), h["BorderStyle"], this.m_borderStyle);
            this.m_backColor1 = Safe.ToColor(h["BackColor1"], this.m_backColor1);
            this.m_backColor2 = Safe.ToColor(h["BackColor2"], this.m_backColor2);

            // The threshold strings go into the fields without validation or unit conversion.
            // Their fractions are computed in StateVariableMinMaxChanged.
            this.m_MidThValue = Safe.ToString(h["MidThreshhold"], this.m_MidThValue);
            this.m_HighThValue = Safe.ToString(h["HighThreshhold"], this.m_HighThValue);

            GradFraction = Safe.ToFloat(h["GradFraction"], GradFraction);

            DisplayScale = Safe.ToBool(h["DisplayScale"], this.m_DisplayScale);
            ScaleLocation = (ScaleLoc)Safe.ToEnum(typeof(ScaleLoc), h["ScaleLoc"], this.m_ScaleLoc);
            TickCount = Safe.ToInt(h["TickCount"], this.m_TickCount);
            // ScaleSpace goes through its setter and is accepted only below the current Width.
            ScaleSpace = Safe.ToInt(h["ScaleSpace"], m_ScaleSpace);

            // The scale color falls back first to a saved BackColor entry and then to the current
            // BackColor.
            Color defScaleBackColor = Safe.ToColor(h["BackColor"], BackColor);
            ScaleBackColor = Safe.ToColor(h["ScaleBackColor"], defScaleBackColor);

            // PEQSelect wins over PeakEquation. Either path ends in the PeakEquation setter, which
            // compiles the equation.
            if (h["PEQSelect"] != null)
            {
                this.PEQSelection = (VEQSelect)Safe.ToEnum(typeof(VEQSelect), h["PEQSelect"]);
            }
            else if (h["PeakEquation"] != null)
            {
                PeakEquation = Safe.ToString(h["PeakEquation"], PeakEquation);
            }

        }

        public override void ReadComplexProperties(XmlTextReader r, string tag)
        {
            if (tag == "CustomScale")
            {
                // Reads Tick elements until the closing ComplexProperties tag and replaces
                // m_ScaleData, even with an empty array. XmlReader.GetAttribute gives null for an
                // absent Label.
                List<TickData> ticks = new List<TickData>();
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element && r.Name == "Tick")
                    {
                        TickData tick = new TickData();
                        tick.major = Safe.ToBool(r.GetAttribute("Major"));
                        tick.position = Safe.ToDouble(r.GetAttribute("Pos"));
                        tick.label = r.GetAttribute("Label");
                        ticks.Add(tick);
                    }
                    else if (r.NodeType == XmlNodeType.EndElement && r.Name == "ComplexProperties")
                    {
                        break;
                    }
                }
                m_ScaleData = ticks.ToArray();
            }
            else
            {
                // Any other tag is handed to the base reader.
                base.ReadComplexProperties(r, tag);
            }

        }
        #endregion Load Save Functions
    }
}
