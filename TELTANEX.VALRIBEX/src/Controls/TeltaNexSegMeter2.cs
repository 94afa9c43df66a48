/*
 * Renders a level meter as a row of one-pixel lines spaced two pixels apart, each coloured low,
 * mid or high by its fraction along the meter and lit only when the current value reaches it.
 * CalculatePositions turns the attached state values into a relative position.
 * PrepareControlForInvalidateEx then lets the drawn bar and the peak line fall at
 * percent-per-second rates, with an optional peak hold, while rises show at once. Draw buffers a
 * frame in a bitmap and calls DrawFast, which paints the gradient background, an optional tick
 * scale, the segments, the peak line and an alert icon. Threshold strings in value units are kept
 * as fractions of the position range and recomputed when the range changes. Settings are saved to
 * and restored from a hashtable, plus optional XML custom ticks.
 */
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System;
using System.Xml;
using System.Drawing.Drawing2D;

namespace TELTANEX.VALRIBEX.Controls
{
    [Designer(typeof(TeltaNexBaseDesigner))]
    [TeltaNexControlAttribute]
    [Description("Advanced Segmented Meter Control")]
    [ToolboxName("Meter - Segmented Advanced")]
    [ToolboxOrder(64)]
    [ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.SegMeter2.bmp")]
    public class TeltaNexSegMeter2 : TeltaNexMeterBase, ICustomScale, IDrawFastControl
    {
        /// <summary>
        /// Target position of the bar as set by CalculatePositions, after UnitPosToRelativePos and
        /// the optional gain-reduction inversion; DrawSegments compares it with segment fractions
        /// from 0 up to 1.
        /// </summary>
        protected float m_MeterPosition;
        /// <summary>
        /// Position actually drawn. It jumps up to m_MeterPosition at once but falls toward it only
        /// at m_MeterDecayRate, which gives the bar its falling motion.
        /// </summary>
        protected float m_MeterPosDisplayed;
        /// <summary>
        /// Relative position of the peak line. It is raised by CalculatePositions or
        /// PrepareControlForInvalidateEx and then falls at m_PeakDecayRate once the hold has run
        /// out.
        /// </summary>
        protected float m_PeakPos;
        protected float m_PeakHoldTime;
        /// <summary>
        /// Seconds of hold still left for the current peak. It is reset to m_PeakHoldTime whenever
        /// the peak rises and counted down by PrepareControlForInvalidateEx.
        /// </summary>
        protected float m_PeakHoldRemaining;
        protected Color m_OffColor;
        protected Color m_LowColor;
        protected Color m_MidColor;
        protected Color m_HighColor;
        protected Color m_PeakColor;
        protected bool m_DisplayScale;
        protected ScaleLoc m_ScaleLoc;
        protected TickData[] m_ScaleData;
        protected CustomScaleMode m_customScaleMode;
        private IContainer components;
        /// <summary>
        /// Fall rate of the displayed bar in percent of the meter per second: 200 means the bar can
        /// drop its full length in half a second.
        /// </summary>
        protected float m_MeterDecayRate = 200f;
        protected bool m_DrawPeak = true;
        protected float m_PeakDecayRate = 10f;
        /// <summary>
        /// Boundaries between the colour bands as fractions of the meter. A segment whose own
        /// fraction is below m_MidThreshhold is low coloured, below m_HighThreshhold mid coloured,
        /// otherwise high coloured.
        /// </summary>
        protected float m_HighThreshhold = 0.9f;
        protected float m_MidThreshhold = 0.5f;
        /// <summary>
        /// Threshold values as strings in the variable's units. They are stored with a leading "-"
        /// when gain reduction is on, and are the source from which the two fractions above are
        /// recomputed.
        /// </summary>
        private string m_HighThValue = "";
        private string m_MidThValue = "";
        /// <summary>
        /// Pixel margin kept clear around the segments on every side.
        /// </summary>
        protected int m_border = 2;
        protected Color m_BackColor1 = Color.Black;
        protected Color m_BackColor2 = Color.DimGray;
        protected Color m_BackColorScale = Color.Black;
        protected MeterOrientation m_Orientation = MeterOrientation.Bottom_to_Top;
        protected int m_TickCount = 6;
        /// <summary>
        /// Pixels taken from the meter's thickness for the scale strip when the scale is shown.
        /// </summary>
        protected int m_ScaleSpace = 20;

        public TeltaNexSegMeter2()
        {
            // InitializeComponent runs first so that the components container and AutoScaleMode
            // are set before the size and font assignments below.
            InitializeComponent();
            SetStyle(ControlStyles.ResizeRedraw, true);
            TabStop = false;
            // Controls created on the custom control panel get a softer palette, a narrower 16x160
            // size, six ticks, a smaller font and a transparent scale background; other controls
            // get the brighter named colours, 24x148 and ten ticks.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                m_OffColor = Color.Black;
                m_LowColor = Color.FromArgb(0, 225, 0);
                m_MidColor = Color.FromArgb(225, 225, 0);
                m_HighColor = Color.FromArgb(225, 0, 0);
                m_PeakColor = Color.WhiteSmoke;
                m_TickCount = 6;
                Size = new Size(16, 160);
                ForeColor = Color.WhiteSmoke;
                Font = new Font("Microsoft Sans Serif", 7f);
                BackColorScale = Color.Transparent;
            }
            else
            {
                m_OffColor = Color.Black;
                m_LowColor = Color.Lime;
                m_MidColor = Color.Yellow;
                m_HighColor = Color.OrangeRed;
                m_PeakColor = Color.White;
                m_TickCount = 10;
                Size = new Size(24, 148);
                ForeColor = Color.White;
                Font = new Font("Verdana", 8.25f);
            }
            // Marks the control as showing a numeric value that it only reads and never writes
            // back.
            _controlType = eControlCompatibility.Numeric | eControlCompatibility.ReadOnly;
            // Lists the control types this meter may be turned into in place.
            _SupportedMorphTypes = new Type[] { typeof(TeltaNexSegMeter), typeof(TeltaNexSegDial), typeof(TeltaNexGradMeter), typeof(TeltaNexFastMeter), typeof(TeltaNexLabel) };
            HelpLink = "Meter_-_Segmented_Advanced.htm";
        }

        protected override void Dispose(bool disposing)
        {
            // Only a disposing call releases the components container; a finalizer call goes
            // straight to the base class.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.None;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override double Version
        {
            // Written into the saved properties under "Version".
            get { return 1d; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string HappyClassName
        {
            get { return "Meter - Segmented Advanced"; }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [Category("\t\t\t\tMeter")]
        [PropertyOrder(5)]
        [DisplayName("Orientation")]
        [Description("The orientation of the meter, either vertical or horizontal.")]
        [DefaultValue(MeterOrientation.Bottom_to_Top)]
        public MeterOrientation Orientation
        {
            get { return m_Orientation; }
            set
            {
                // Changing between vertical and horizontal swaps Width and Height so that the long
                // side follows the new direction. For example a 148x24 control switched to
                // Bottom_to_Top becomes 24x148; a control that already has the right shape is left
                // alone.
                m_Orientation = value;
                if (m_Orientation == MeterOrientation.Bottom_to_Top || m_Orientation == MeterOrientation.Top_to_Bottom)
                {
                    if (Width > Height)
                    {
                        int temp = Width;
                        Width = Height;
                        Height = temp;
                    }
                }
                else if (Height > Width)
                {
                    int temp = Width;
                    Width = Height;
                    Height = temp;
                }
                InvalidateEx();
            }
        }

        [DefaultValue(true)]
        [Category("\t\t\t\tMeter")]
        [DisplayName("Draw Peak")]
        [PropertyOrder(10)]
        [Description("If 'True', the peak line will be displayed.")]
        public bool DrawPeak
        {
            get { return m_DrawPeak; }
            set
            {
                // DidValueChange is raised as well as the repaint request, so the peak line's
                // appearance counts as a value change for whatever watches that flag.
                m_DrawPeak = value;
                InvalidateEx();
                DidValueChange = true;
            }
        }

        [DefaultValue(10f)]
        [Description("Percent of the meter that the peak line will drop per second.")]
        [Category("\t\t\t\tMeter")]
        [DisplayName("Peak Decay Rate")]
        [PropertyOrder(20)]
        public float PeakDecayRate
        {
            get { return m_PeakDecayRate; }
            set
            {
                // Values under 5 percent per second are raised to 5, so the peak always falls
                // eventually once its hold ends.
                m_PeakDecayRate = value;
                if (m_PeakDecayRate < 5f)
                {
                    m_PeakDecayRate = 5f;
                }
            }
        }

        [Category("\t\t\t\tMeter")]
        [DefaultValue(0f)]
        [PropertyOrder(25)]
        [DisplayName("Peak Hold Time")]
        [Description("Time to hold the peak at top-value before decay -- seconds -- optional.")]
        public float PeakHoldTime
        {
            get { return m_PeakHoldTime; }
            set
            {
                // Hold time in seconds; negative input is stored as 0, which turns the hold off.
                m_PeakHoldTime = value;
                if (m_PeakHoldTime < 0f)
                {
                    m_PeakHoldTime = 0f;
                }
            }
        }

        [PropertyOrder(30)]
        [Category("\t\t\t\tMeter")]
        [DefaultValue(200f)]
        [DisplayName("Meter Decay Rate")]
        [Description("For meter filtering - Percent of the meter that the meter itself will drop per second. Must be greater than Peak Decay Rate")]
        public float MeterDecayRate
        {
            get { return m_MeterDecayRate; }
            set
            {
                // A new meter rate is accepted only when it exceeds the current peak rate; any
                // other value is ignored and the old rate stays. Because of this rule
                // ReadProperties must set the meter rate against the peak rate in effect at that
                // moment.
                if (value > m_PeakDecayRate)
                {
                    m_MeterDecayRate = value;
                    if (m_MeterDecayRate < 5f)
                    {
                        m_MeterDecayRate = 5f;
                    }
                }
            }
        }

        [Category("\t\t\t\tMeter")]
        [DefaultValue(typeof(Color), "OrangeRed")]
        [PropertyOrder(110)]
        [DisplayName("High Color")]
        [Description("The color of the uppermost section.")]
        public Color HighColor
        {
            get { return m_HighColor; }
            set
            {
                // Transparent is refused here and by the other segment, peak and background colour
                // setters, so those colours always blend against m_OffColor as opaque values.
                if (value != Color.Transparent)
                {
                    m_HighColor = value;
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
                    InvalidateEx();
                }
            }
        }

        [DefaultValue(typeof(Color), "Lime")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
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
                    InvalidateEx();
                }
            }
        }

        [Category("\t\t\t\tMeter")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Black")]
        [PropertyOrder(132)]
        [DisplayName("Off Color")]
        [Description("The color for an unlit LED.")]
        public Color OffColor
        {
            get { return m_OffColor; }
            set
            {
                // Unlike the band colours, the off colour accepts any value, Transparent included.
                m_OffColor = value;
                InvalidateEx();
            }
        }

        [DefaultValue("")]
        [Category("\t\t\t\tMeter")]
        [PropertyOrder(134)]
        [DisplayName("High Threshold")]
        [Description("The value at which the upper section ends and the mid section begins.")]
        public string HighThValue
        {
            get
            {
                // With gain reduction the stored string carries a leading "-"; it is removed for
                // display, so a stored "-6" shows as "6".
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
                    // The input is localized first, then given the "-" prefix under gain
                    // reduction, and only then validated. Entering "6" with gain reduction on
                    // stores "-6".
                    if (NeedsLocalization)
                    {
                        value = LocalizeUnitString(value);
                    }
                    if (m_GainReduction && !string.IsNullOrEmpty(value) && !value.StartsWith("-"))
                    {
                        value = "-" + value;
                    }
                    m_HighThValue = SVStringValidate(value);
                }
                catch (svException ex)
                {
                    // On a validation error the old string and fraction are kept. In design mode
                    // the user sees a message box; at run time the error goes to the event log.
                    if (DesignMode)
                    {
                        MessageBox.Show(ex.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        TeltaNexLog.Log(0, logType.Error, logCategory.Controls, logPriority.High, DateTime.Now, "GradMeter HighThresh Set Error", ex.Message);
                    }
                    return;
                }
                // The threshold is kept as a fraction of the position range. For example with
                // positions 0 to 100 and a value mapping to position 90, m_HighThreshhold becomes
                // 0.9. With an empty string or a zero or negative range, the previous fraction
                // stays.
                double range = (float)(m_MaxPosition - m_MinPosition);
                if (range > 0d && !string.IsNullOrEmpty(m_HighThValue))
                {
                    double val = SVStrToVal(m_HighThValue);
                    double pos = SVValToPos(val);
                    m_HighThreshhold = (float)((pos - m_MinPosition) / range);
                }
                InvalidateEx();
            }
        }

        [Category("\t\t\t\tMeter")]
        [DefaultValue("")]
        [PropertyOrder(136)]
        [DisplayName("Mid Threshold")]
        [Description("The value at which the mid section ends and the lower section begins.")]
        public string MidThValue
        {
            get
            {
                // Same sign handling as HighThValue: under gain reduction the stored leading "-"
                // is hidden from the property grid.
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
                    // Same order as the high threshold setter: localize, prefix "-" under gain
                    // reduction, then validate.
                    if (NeedsLocalization)
                    {
                        value = LocalizeUnitString(value);
                    }
                    if (m_GainReduction && !string.IsNullOrEmpty(value) && !value.StartsWith("-"))
                    {
                        value = "-" + value;
                    }
                    m_MidThValue = SVStringValidate(value);
                }
                catch (svException ex)
                {
                    // An invalid string leaves the old mid threshold in place.
                    if (DesignMode)
                    {
                        MessageBox.Show(ex.Message, "Error: Invalid string format", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        TeltaNexLog.Log(0, logType.Error, logCategory.Controls, logPriority.High, DateTime.Now, "GradMeter MidThresh Set Error", ex.Message);
                    }
                    return;
                }
                // Converts the mid threshold to a fraction of the position range, as HighThValue
                // does. A value at position 50 of a 0 to 100 range gives 0.5.
                double range = (float)(m_MaxPosition - m_MinPosition);
                if (range > 0d && !string.IsNullOrEmpty(m_MidThValue))
                {
                    double val = SVStrToVal(m_MidThValue);
                    double pos = SVValToPos(val);
                    m_MidThreshhold = (float)((pos - m_MinPosition) / range);
                }
                InvalidateEx();
            }
        }

        [DisplayName("Peak Color")]
        [Category("\t\t\t\tMeter")]
        [PropertyOrder(140)]
        [Description("The color of the peak line.")]
        [DefaultValue(typeof(Color), "White")]
        public Color PeakColor
        {
            get { return m_PeakColor; }
            set
            {
                if (value != Color.Transparent)
                {
                    m_PeakColor = value;
                    InvalidateEx();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TickData[] DefaultTickData
        {
            get
            {
                // Ticks are generated only when the scale is shown and a primary variable exists;
                // otherwise null is returned, and DrawFast then skips the scale.
                StateVariable sv = GetPrimarySV();
                if (m_DisplayScale && (object)sv != null)
                {
                    // When both custom min and max strings are set, the ticks span m_MinValue to
                    // m_MaxValue; otherwise they span the variable's own Min and Max converted to
                    // unit values.
                    if (!string.IsNullOrEmpty(m_svMaxStr) && !string.IsNullOrEmpty(m_svMinStr))
                    {
                        return sv.UnitTics(m_TickCount, 0, m_MinValue, m_MaxValue);
                    }
                    double min = sv.ValueToUnitValue(sv.Min);
                    double max = sv.ValueToUnitValue(sv.Max);
                    return sv.UnitTics(m_TickCount, 0, min, max);
                }
                return null;
            }
        }

        [DefaultValue(false)]
        [Category("\t\t\tScale")]
        [PropertyOrder(150)]
        [DisplayName("Display Scale")]
        [Description("Enable display of scale.")]
        public bool DisplayScale
        {
            get { return m_DisplayScale; }
            set
            {
                m_DisplayScale = value;
                // Default ticks are regenerated only when no custom scale is in use, so switching
                // the scale on or off never discards custom ticks.
                if (m_customScaleMode == CustomScaleMode.None)
                {
                    m_ScaleData = DefaultTickData;
                }
                InvalidateEx();
            }
        }

        [PropertyOrder(160)]
        [Category("\t\t\tScale")]
        [DisplayName("Font")]
        [Description("The font used for the value displayed next to major tick marks.")]
        [DefaultValue(typeof(Font), "Verdana")]
        [TypeConverter(typeof(TeltaNexFontContverter))]
        [Editor(typeof(FontEditor), typeof(UITypeEditor))]
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                InvalidateEx();
            }
        }

        [Description("Background color behind the scale.")]
        [Category("\t\t\tScale")]
        [PropertyOrder(165)]
        [DisplayName("Background Color")]
        [DefaultValue(typeof(Color), "Black")]
        public Color BackColorScale
        {
            get { return m_BackColorScale; }
            set
            {
                // The base BackColor is set as well, so the control's own background follows the
                // scale background.
                base.BackColor = value;
                m_BackColorScale = value;
                InvalidateEx();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CustomScaleMode ScaleMode
        {
            get { return m_customScaleMode; }
            // Plain assignment with no repaint and no tick regeneration. It only decides whether
            // later updates may replace m_ScaleData with default ticks.
            set { m_customScaleMode = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TickData[] TickData
        {
            get { return m_ScaleData; }
            set
            {
                // Used for custom ticks; the array is drawn as given and is not copied.
                m_ScaleData = value;
                InvalidateEx();
            }
        }

        [Category("\t\t\tScale")]
        [TypeConverter(typeof(EnumDescConverter))]
        [PropertyOrder(170)]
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

        [TypeConverter(typeof(ThisScaleConverter))]
        [Category("\t\t\tScale")]
        [PropertyOrder(172)]
        [DisplayName("Custom Ticks")]
        [Description("What custom ticks (if any) does the control use?")]
        [Editor("TELTANEX.VALRIBEX.Controls.CustomScaleEditor", typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TeltaNexSegMeter2 CustomScale
        {
            // Returns the control itself so the custom scale editor gets the whole meter to edit;
            // the setter does nothing because the editor works on the instance directly.
            get { return this; }
            set { }
        }

        [DisplayName("Scale Count")]
        [PropertyOrder(174)]
        [Category("\t\t\tScale")]
        [Description("Number of scale entries to display.")]
        [DefaultValue(10)]
        public int TickCount
        {
            get { return m_TickCount; }
            set
            {
                // Zero or negative counts are ignored. A valid count rebuilds default ticks only
                // when no custom scale is in use.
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

        [PropertyOrder(176)]
        [Category("\t\t\tScale")]
        [DisplayName("Scale Space")]
        [Description("Space to allocate for the scale.")]
        [DefaultValue(20)]
        public int ScaleSpace
        {
            get { return m_ScaleSpace; }
            set
            {
                // The space must be positive and narrower than Width; Width is the limit even for
                // horizontal meters, where the strip is taken from Height.
                if (value > 0 && value < Width)
                {
                    m_ScaleSpace = value;
                    InvalidateEx();
                }
            }
        }

        [DefaultValue(typeof(Size), "20,120")]
        [TeltaNexCopyPasteProperty(false)]
        public override Size ControlSize
        {
            get { return base.ControlSize; }
            set { base.ControlSize = value; }
        }

        [Category("\t\t\t\t\tAppearance")]
        [DefaultValue(typeof(Color), "White")]
        [PropertyOrder(210)]
        [DisplayName("Fore Color")]
        [Description("Foreground color.")]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                InvalidateEx();
            }
        }

        [DefaultValue(typeof(Color), "Black")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(220)]
        [DisplayName("Background Color1")]
        [Description("First background color used in the gradient")]
        public Color BackColor1
        {
            get { return m_BackColor1; }
            set
            {
                if (value != Color.Transparent)
                {
                    m_BackColor1 = value;
                    InvalidateEx();
                }
            }
        }

        [DisplayName("Background Color2")]
        [Category("\t\t\t\t\tAppearance")]
        [PropertyOrder(225)]
        [Description("Second background color used in the gradient")]
        [DefaultValue(typeof(Color), "DimGray")]
        public Color BackColor2
        {
            get { return m_BackColor2; }
            set
            {
                if (value != Color.Transparent)
                {
                    m_BackColor2 = value;
                    InvalidateEx();
                }
            }
        }

        [Category("\t\t\t\t\tAppearance")]
        [DisplayName("Border")]
        [DefaultValue(3)]
        [PropertyOrder(230)]
        [Description("Margin around the outside of the LEDs.")]
        public int TeltaNexBorder
        {
            get { return m_border; }
            set
            {
                // The margin must be positive and less than a third of Width; a 24-pixel-wide
                // meter accepts borders from 1 to 7.
                if (value > 0 && value < Width / 3)
                {
                    m_border = value;
                    InvalidateEx();
                }
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // On a visibility change every attached variable is re-read through
            // StateVariableValueChanged, with its Tag flag cleared first.
            foreach (StateVariableItem item in _StateVariableItems)
            {
                item.Tag = false;
                StateVariableValueChanged(item.OBJ, item.svID);
            }
            // The displayed bar and the peak are snapped to the new value, so a meter that becomes
            // visible does not animate down from stale positions.
            CalculatePositions();
            m_MeterPosDisplayed = m_MeterPosition;
            m_PeakPos = m_MeterPosition;
            // Passing a null argument refreshes the values without raising the base VisibleChanged
            // event.
            if (e != null)
            {
                base.OnVisibleChanged(e);
            }
        }

        protected override bool PrepareControlForInvalidateEx(double deltaSecs)
        {
            // The bar falls at most deltaSecs * rate / 100 per step. At 200 percent per second and
            // 0.05 s that is 0.1 of the meter, and it never drops below the target. A rising or
            // equal target is shown at once.
            if (m_MeterPosDisplayed > m_MeterPosition)
            {
                float meterDrop = (float)deltaSecs * m_MeterDecayRate * 0.01f;
                m_MeterPosDisplayed -= meterDrop;
                if (m_MeterPosDisplayed < m_MeterPosition)
                {
                    m_MeterPosDisplayed = m_MeterPosition;
                }
            }
            else
            {
                m_MeterPosDisplayed = m_MeterPosition;
            }
            // A new peak restarts the hold. The return value reports only the peak's state (risen,
            // held or falling), not the bar's decay.
            if (m_PeakPos < m_MeterPosition)
            {
                m_PeakPos = m_MeterPosition;
                m_PeakHoldRemaining = m_PeakHoldTime;
                return true;
            }
            // While more hold time remains than this step's length, the peak stays put and the
            // hold is counted down.
            if (m_PeakHoldRemaining > deltaSecs)
            {
                m_PeakHoldRemaining -= (float)deltaSecs;
                return true;
            }
            // When the hold runs out inside this step, only the overrun is used for decay. Hold
            // 0.03 s left with a 0.05 s step gives a remaining time of -0.02, so the peak falls
            // for 0.02 s.
            if (m_PeakHoldRemaining > 0f)
            {
                m_PeakHoldRemaining -= (float)deltaSecs;
                deltaSecs = -m_PeakHoldRemaining;
            }
            if (m_PeakPos > m_MeterPosition)
            {
                // The peak falls deltaSecs * m_PeakDecayRate / 100 and stops at the current bar
                // position. At 10 percent per second over 0.05 s that is 0.005 of the meter.
                float peakDrop = (float)deltaSecs * m_PeakDecayRate * 0.01f;
                m_PeakPos -= peakDrop;
                m_PeakPos = Math.Max(m_PeakPos, m_MeterPosition);
                return true;
            }
            return false;
        }

        protected override void UpdateControl(double deltaSecs)
        {
            // Each animation tick only requests a repaint; the positions were already advanced by
            // PrepareControlForInvalidateEx.
            InvalidateEx();
        }

        public override void Draw(Graphics gr)
        {
            // The frame is built in an off-screen 32-bit ARGB bitmap: the inherited background
            // first, then the meter, then the highlight overlay, and finally copied to the screen
            // unscaled. Both the bitmap and its Graphics are disposed after the copy.
            UndoExTransparentStyle();
            Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            Graphics bufferGraphics = Graphics.FromImage(bitmap);
            DrawBackground(bitmap, bufferGraphics);
            DrawFast(bufferGraphics);
            DrawHighlightImage(bufferGraphics, bitmap, ClientRectangle);
            gr.DrawImageUnscaled(bitmap, ClientRectangle);
            bufferGraphics.Dispose();
            bitmap.Dispose();
        }

        public void DrawFast(Graphics dc)
        {
            // Draws straight onto the given Graphics with no buffer of its own. Length is the axis
            // the segments advance along, and thickness is the axis each segment line spans.
            bool isVertical = m_Orientation == MeterOrientation.Bottom_to_Top || m_Orientation == MeterOrientation.Top_to_Bottom;
            DrawBackground(dc, isVertical);
            int length = isVertical ? Height : Width;
            int thickness = isVertical ? Width : Height;
            // In the designer the meter is drawn fully lit so all colour bands are visible. At run
            // time the value is recalculated and the displayed bar is raised at once if the value
            // went up.
            if (DesignMode)
            {
                m_MeterPosDisplayed = 1f;
            }
            else
            {
                CalculatePositions();
                if (m_MeterPosDisplayed < m_MeterPosition)
                {
                    m_MeterPosDisplayed = m_MeterPosition;
                    DidValueChange = true;
                }
            }
            // A NaN position, for example from a value that could not be computed, is drawn as an
            // empty meter.
            float meterPos = float.IsNaN(m_MeterPosDisplayed) ? 0f : m_MeterPosDisplayed;
            // Left and right bound each segment line across the thickness; the scale strip is cut
            // from the right or bottom side, or else from the left or top side.
            int left = m_border;
            int right = thickness - m_border - 1;
            if (m_DisplayScale)
            {
                if (m_ScaleLoc == ScaleLoc.RIGHT_OR_BOTTOM)
                {
                    right -= m_ScaleSpace;
                }
                else
                {
                    left += m_ScaleSpace;
                }
            }
            // The first segment starts at the border on the side the meter grows from. For a
            // 160-pixel Bottom_to_Top meter with border 2 it starts at pixel 157.
            int segmentCursor = 0;
            switch (m_Orientation)
            {
                case MeterOrientation.Bottom_to_Top:
                    segmentCursor = length - m_border - 1;
                    break;
                case MeterOrientation.Top_to_Bottom:
                    segmentCursor = m_border;
                    break;
                case MeterOrientation.Left_to_Right:
                    segmentCursor = m_border;
                    break;
                case MeterOrientation.Right_to_Left:
                    segmentCursor = length - m_border - 1;
                    break;
            }
            // Each segment uses two pixels, a line and a gap. With length 160 and border 2: usable
            // length 155, segments 155 / 2 + 1 = 78, each segment covering 1/78 of the meter.
            int usableLength = length - m_border * 2 - 1;
            int numSegs = usableLength / 2 + 1;
            float segFrac = 1f / numSegs;
            if (m_DisplayScale && m_ScaleData != null)
            {
                // The scale is drawn before the segments and only when tick data exists;
                // DefaultTickData yields none without a primary variable.
                ScaleHelper.DrawScale(dc, this, m_ScaleData, m_ScaleSpace, m_MaxPosition, m_MinPosition, m_Orientation, m_ScaleLoc, ForeColor);
            }
            DrawSegments(dc, meterPos, left, right, segmentCursor, numSegs, segFrac);
            // A peak at position 0 is not drawn.
            if (m_DrawPeak && m_PeakPos > 0f)
            {
                DrawPeakSeg(dc, left, right, segmentCursor, numSegs);
            }
            // The alert icon is drawn unless overridden: the normal icon for an unattached control
            // and the red one for a detached control, centred across the width near the top on
            // vertical meters, or near the left on horizontal ones.
            if (!OverrideAlert)
            {
                if (_controlAttachMode == ControlAttachMode.Unattached)
                {
                    if (isVertical)
                    {
                        dc.DrawImage(AlertIcon, Width / 2 - AlertIcon.Width / 2, 2);
                        return;
                    }
                    dc.DrawImage(AlertIcon, 2, Height / 2 - AlertIcon.Width / 2);
                    return;
                }
                if (_controlAttachMode == ControlAttachMode.Detached)
                {
                    if (isVertical)
                    {
                        dc.DrawImage(AlertIconRed, Width / 2 - AlertIconRed.Width / 2, 2);
                        return;
                    }
                    dc.DrawImage(AlertIconRed, 2, Height / 2 - AlertIconRed.Width / 2);
                }
            }
        }

        private void DrawPeakSeg(Graphics dc, int left, int right, int segmentCursor, int numSegs)
        {
            Pen pen = new Pen(m_PeakColor);
            float linePos;
            // The peak is rounded to the nearest segment and capped at the last one. Peak 0.5 with
            // 78 segments gives (int)39.5 = 39, so on a Bottom_to_Top meter starting at 157 the
            // line is at 157 - 78 = 79. Peak 1.0 gives 78, capped to 77.
            int peakSeg = (int)(m_PeakPos * numSegs + 0.5f);
            if (peakSeg > numSegs - 1)
            {
                peakSeg = numSegs - 1;
            }
            switch (m_Orientation)
            {
                case MeterOrientation.Bottom_to_Top:
                    // Segments are two pixels apart, so the line sits 2 * peakSeg pixels from the
                    // start, in the direction the meter grows.
                    linePos = segmentCursor - 2 * peakSeg;
                    dc.DrawLine(pen, left, linePos, right, linePos);
                    break;
                case MeterOrientation.Top_to_Bottom:
                    linePos = segmentCursor + 2 * peakSeg;
                    dc.DrawLine(pen, left, linePos, right, linePos);
                    break;
                case MeterOrientation.Left_to_Right:
                    linePos = segmentCursor + 2 * peakSeg;
                    dc.DrawLine(pen, linePos, left, linePos, right);
                    break;
                case MeterOrientation.Right_to_Left:
                    linePos = segmentCursor - 2 * peakSeg;
                    dc.DrawLine(pen, linePos, left, linePos, right);
                    break;
            }
            pen.Dispose();
        }

        private float DrawSegments(Graphics dc, float meterPosition, int left, int right, int segmentCursor, int numSegs, float segFrac)
        {
            // The pen is replaced only when the colour changes between segments, so long runs of
            // one colour reuse a single pen.
            Color currentColor = m_OffColor;
            Pen pen = new Pen(currentColor);
            float cursor = segmentCursor;
            for (int i = 0; i < numSegs; i++)
            {
                // A segment's fraction is its index over the segment count. Segment 39 of 78 sits
                // at 0.5 and is therefore mid coloured at the default 0.5 mid threshold.
                float segPos = (float)i / (float)numSegs;
                Color segColor;
                if (segPos < m_MidThreshhold)
                {
                    segColor = m_LowColor;
                }
                else if (segPos < m_HighThreshhold)
                {
                    segColor = m_MidColor;
                }
                else
                {
                    segColor = m_HighColor;
                }
                // A segment at or above the meter position is off. A segment that the position
                // reaches only partly is blended between its band colour and the off colour by how
                // far into the segment the position lies.
                if (meterPosition <= segPos)
                {
                    segColor = m_OffColor;
                }
                else if (!(meterPosition > segPos + segFrac))
                {
                    // Example: position 0.505 in the segment starting at 0.5 with width 1/78 gives
                    // frac about 0.39. Yellow over black then has red (int)(255 * 0.39) = 99. Each
                    // channel is clamped to 0 to 255 before the colour is built; alpha is not
                    // blended.
                    float frac = (meterPosition - segPos) / segFrac;
                    int red = (int)(segColor.R * frac + m_OffColor.R * (1d - frac));
                    if (red > 255)
                    {
                        red = 255;
                    }
                    else if (red < 0)
                    {
                        red = 0;
                    }
                    int green = (int)(segColor.G * frac + m_OffColor.G * (1d - frac));
                    if (green > 255)
                    {
                        green = 255;
                    }
                    else if (green < 0)
                    {
                        green = 0;
                    }
                    int blue = (int)(segColor.B * frac + m_OffColor.B * (1d - frac));
                    if (blue > 255)
                    {
                        blue = 255;
                    }
                    else if (blue < 0)
                    {
                        blue = 0;
                    }
                    segColor = Color.FromArgb(red, green, blue);
                }
                if (currentColor != segColor)
                {
                    pen.Dispose();
                    pen = new Pen(segColor);
                    currentColor = segColor;
                }
                // The line is drawn across the thickness at the cursor, then the cursor moves two
                // pixels along the meter's direction of growth.
                switch (m_Orientation)
                {
                    case MeterOrientation.Bottom_to_Top:
                        dc.DrawLine(pen, left, cursor, right, cursor);
                        cursor -= 2f;
                        break;
                    case MeterOrientation.Top_to_Bottom:
                        dc.DrawLine(pen, left, cursor, right, cursor);
                        cursor += 2f;
                        break;
                    case MeterOrientation.Left_to_Right:
                        dc.DrawLine(pen, cursor, left, cursor, right);
                        cursor += 2f;
                        break;
                    case MeterOrientation.Right_to_Left:
                        dc.DrawLine(pen, cursor, left, cursor, right);
                        cursor -= 2f;
                        break;
                }
            }
            pen.Dispose();
            // Returns the cursor just past the last segment drawn.
            return cursor;
        }

        private void DrawBackground(Graphics dc, bool isVertical)
        {
            // The gradient runs from BackColor1 at the edges to BackColor2 in the middle, holding
            // BackColor2 flat from 0.5 to 0.7 of the thickness.
            ColorBlend blend = new ColorBlend(4);
            blend.Colors = new Color[] { m_BackColor1, m_BackColor2, m_BackColor2, m_BackColor1 };
            blend.Positions = new float[] { 0f, 0.5f, 0.7f, 1f };
            Rectangle meterRect;
            if (m_DisplayScale)
            {
                Rectangle scaleRect;
                // RIGHT_OR_BOTTOM places the strip on the right of a vertical meter or the bottom
                // of a horizontal one; any other location places it on the left or top. The meter
                // area gets the rest.
                if (m_ScaleLoc == ScaleLoc.RIGHT_OR_BOTTOM)
                {
                    if (isVertical)
                    {
                        meterRect = new Rectangle(0, 0, Width - m_ScaleSpace, Height);
                        scaleRect = new Rectangle(Width - m_ScaleSpace, 0, m_ScaleSpace, Height);
                    }
                    else
                    {
                        meterRect = new Rectangle(0, 0, Width, Height - m_ScaleSpace);
                        scaleRect = new Rectangle(0, Height - m_ScaleSpace, Width, m_ScaleSpace);
                    }
                }
                else if (isVertical)
                {
                    meterRect = new Rectangle(m_ScaleSpace, 0, Width - m_ScaleSpace, Height);
                    scaleRect = new Rectangle(0, 0, m_ScaleSpace, Height);
                }
                else
                {
                    meterRect = new Rectangle(0, m_ScaleSpace, Width, Height - m_ScaleSpace);
                    scaleRect = new Rectangle(0, 0, Width, m_ScaleSpace);
                }
                // A Transparent scale background skips the fill, so the background already drawn
                // into the buffer by Draw shows through.
                if (m_BackColorScale != Color.Transparent)
                {
                    SolidBrush scaleBrush = new SolidBrush(m_BackColorScale);
                    dc.FillRectangle(scaleBrush, scaleRect);
                    scaleBrush.Dispose();
                }
            }
            else
            {
                meterRect = ClientRectangle;
            }
            // The brush constructor rejects a rectangle with no width or height, which happens
            // when the scale space takes the whole side, so the fill is skipped then.
            if (meterRect.Width > 0 && meterRect.Height > 0)
            {
                // A vertical meter is shaded across its width (horizontal gradient), a horizontal
                // meter across its height.
                LinearGradientMode mode = isVertical ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
                LinearGradientBrush brush = new LinearGradientBrush(meterRect, m_BackColor1, m_BackColor1, mode);
                brush.InterpolationColors = blend;
                dc.FillRectangle(brush, meterRect);
                brush.Dispose();
            }
        }

        protected void CalculatePositions()
        {
            // With no attached variables the position stays 0 and is still passed through
            // UnitPosToRelativePos.
            float pos = 0f;
            if (_StateVariableItems != null && _StateVariableItems.Count > 0)
            {
                if (m_ValueAssem != null)
                {
                    // With a value assembly, every attached variable's cached value is passed, in
                    // list order, as one double array to the assembly's method. The double it
                    // returns is mapped to a position through the primary variable; without a
                    // primary variable the result is 0.
                    double[] values = new double[_StateVariableItems.Count];
                    for (int i = 0; i < _StateVariableItems.Count; i++)
                    {
                        StateVariableItem item = _StateVariableItems[i];
                        values[i] = item.stateCache;
                        item.Tag = false;
                    }
                    object[] args = new object[] { values };
                    pos = (float)(double)m_ValueAssem._method.Invoke(m_ValueAssem._inst, args);
                    StateVariable sv = GetPrimarySV();
                    if ((object)sv != null)
                    {
                        pos = (float)sv.UnitValToPos(pos);
                    }
                    else
                    {
                        pos = 0f;
                    }
                }
                else
                {
                    // Without a value assembly, only the primary item's cached value is used
                    // directly as the position.
                    StateVariableItem primary = GetPrimarySVItem();
                    pos = primary.stateCache;
                    primary.Tag = false;
                }
            }
            pos = (float)UnitPosToRelativePos(pos);
            // Gain reduction inverts the meter, so a relative position of 0.2 is drawn as 0.8.
            if (m_GainReduction)
            {
                pos = 1f - pos;
            }
            m_MeterPosition = pos;
            // The peak is raised here too, and its hold restarted, so a new high is not missed when
            // no animation step runs before the draw.
            if (m_PeakPos < pos)
            {
                m_PeakPos = pos;
                m_PeakHoldRemaining = m_PeakHoldTime;
                DidValueChange = true;
            }
        }

        protected override void ValueUnitChanged()
        {
            // Threshold strings are converted into the primary variable's new units and format.
            // Their fractions are not recomputed here; that happens on a min/max change or when a
            // threshold is set.
            base.ValueUnitChanged();
            StateVariable sv = GetPrimarySV();
            if ((object)sv != null)
            {
                eSvUnits units = GetSVUnits(sv);
                if (!string.IsNullOrEmpty(m_MidThValue))
                {
                    m_MidThValue = sv.ConvertUnitStringTo(m_MidThValue, units, Format);
                }
                if (!string.IsNullOrEmpty(m_HighThValue))
                {
                    m_HighThValue = sv.ConvertUnitStringTo(m_HighThValue, units, Format);
                }
                // The property grid is refreshed only when designing on a custom control panel, so
                // it shows the converted strings.
                if (InCustomControlPanel && DesignMode)
                {
                    RefreshPropertyGrid("MidThValue");
                    RefreshPropertyGrid("HighThValue");
                }
            }
        }

        public override void Detach()
        {
            base.Detach();
            // A detached meter loses its custom ticks and returns to automatic scale mode.
            m_ScaleData = null;
            m_customScaleMode = CustomScaleMode.None;
        }

        public override void StateVariableMinMaxChanged(eSvChangeType type)
        {
            base.StateVariableMinMaxChanged(type);
            // A new range replaces automatic ticks but keeps custom ones.
            if (m_customScaleMode == CustomScaleMode.None)
            {
                m_ScaleData = DefaultTickData;
            }
            StateVariable sv = GetPrimarySV();
            if ((object)sv != null)
            {
                // Both stored threshold strings are turned into fractions of the new position
                // range, the same way their setters do. With no primary variable, a non-positive
                // range or an empty string, the old fractions stay.
                double range = (float)(m_MaxPosition - m_MinPosition);
                if (range > 0d)
                {
                    if (!string.IsNullOrEmpty(m_HighThValue))
                    {
                        double highVal = SVStrToVal(m_HighThValue);
                        double highPos = SVValToPos(highVal);
                        m_HighThreshhold = (float)((highPos - m_MinPosition) / range);
                    }
                    if (!string.IsNullOrEmpty(m_MidThValue))
                    {
                        double midVal = SVStrToVal(m_MidThValue);
                        double midPos = SVValToPos(midVal);
                        m_MidThreshhold = (float)((midPos - m_MinPosition) / range);
                    }
                }
            }
        }

        public override ArrayList HiddenProperties
        {
            get
            {
                // Adds this control's entries to the list returned by the base class; these
                // standard properties are hidden from the user.
                ArrayList list = base.HiddenProperties;
                list.Add("AccessibleDescription");
                list.Add("AccessibleName");
                list.Add("AccessibleRole");
                list.Add("RightToLeft");
                list.Add("AllowDrop");
                list.Add("ContextMenu");
                list.Add("Enabled");
                list.Add("ImeMode");
                list.Add("Locked");
                list.Add("CausesValidation");
                list.Add("Modifiers");
                list.Add("AutoScroll");
                list.Add("AutoScrollMargin");
                list.Add("AutoScrollMinSize");
                list.Add("Cursor");
                list.Add("Visible");
                list.Add("DynamicProperties");
                list.Add("Tag");
                list.Add("DataBindings");
                list.Add("Anchor");
                list.Add("Dock");
                list.Add("DockPadding");
                list.Add("BackgroundImage");
                list.Add("BackgroundImageInfo");
                list.Add("BackColor");
                list.Add("TabStop");
                list.Add("TabIndex");
                list.Add("TabStopUser");
                list.Add("TabIndexUser");
                return list;
            }
        }

        public override ArrayList FactoryHiddenProperties
        {
            get
            {
                // Hides BackColor and the background image, which BackColorScale and the gradient
                // colours replace, and the scale mode and editor entry properties.
                ArrayList list = base.FactoryHiddenProperties;
                list.Add("BackColor");
                list.Add("BackgroundImage");
                list.Add("BackgroundImageInfo");
                list.Add("ScaleMode");
                list.Add("CustomScale");
                return list;
            }
        }

        public override void WriteProperties(Hashtable h)
        {
            // Hashtable.Add throws on a duplicate key, so none of these keys may already be
            // written by the base class.
            base.WriteProperties(h);
            h.Add("Orientation", m_Orientation.ToString());
            h.Add("MeterDecay", m_MeterDecayRate.ToString());
            h.Add("DrawPeak", m_DrawPeak.ToString());
            h.Add("PeakDecay", m_PeakDecayRate.ToString());
            h.Add("PeakHoldTime", m_PeakHoldTime.ToString());
            h.Add("OffColor", Safe.FromColor(OffColor));
            h.Add("LowColor", Safe.FromColor(LowColor));
            h.Add("MidColor", Safe.FromColor(MidColor));
            h.Add("HighColor", Safe.FromColor(HighColor));
            h.Add("PeakColor", Safe.FromColor(PeakColor));
            h.Add("DisplayScale", m_DisplayScale.ToString());
            h.Add("CustomScaleMode", m_customScaleMode.ToString());
            h.Add("ScaleLoc", m_ScaleLoc.ToString());
            h.Add("TickCount", m_TickCount.ToString());
            h.Add("ScaleSpace", m_ScaleSpace.ToString());
            h.Add("Border", m_border.ToString());
            h.Add("BackColor1", Safe.FromColor(m_BackColor1));
            h.Add("BackColor2", Safe.FromColor(m_BackColor2));
            h.Add("BackColorScale", Safe.FromColor(m_BackColorScale));
            // The threshold strings are saved, formatted for the current locale, under the keys
            // "MidThreshhold" and "HighThreshhold", which ReadProperties must match.
            h.Add("MidThreshhold", FormatInCurrentLocale(m_MidThValue));
            h.Add("HighThreshhold", FormatInCurrentLocale(m_HighThValue));
            h.Add("Version", Version.ToString());
        }

        public override void WriteComplexProperties(XmlTextWriter w)
        {
            // Custom ticks are written only in a custom scale mode with a non-empty tick array:
            // one ComplexProperties element tagged CustomScale with a Length attribute and one
            // Tick child per tick. The base class writes its own complex properties afterwards.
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
            // The scale mode is restored before DisplayScale and TickCount, so their setters see a
            // custom mode and leave custom ticks in place instead of replacing them with defaults.
            m_customScaleMode = (CustomScaleMode)Safe.ToEnum(typeof(CustomScaleMode), h["CustomScaleMode"], m_customScaleMode);
            Orientation = (MeterOrientation)Safe.ToEnum(typeof(MeterOrientation), h["Orientation"], m_Orientation);
            // Each value falls back to the current setting when missing or unreadable. Setting the
            // meter rate before the peak rate means it is compared with the peak rate in effect
            // before loading.
            MeterDecayRate = Safe.ToFloat(h["MeterDecay"], m_MeterDecayRate);
            DrawPeak = Safe.ToBool(h["DrawPeak"], m_DrawPeak);
            PeakDecayRate = Safe.ToFloat(h["PeakDecay"], m_PeakDecayRate);
            PeakHoldTime = Safe.ToFloat(h["PeakHoldTime"], m_PeakHoldTime);
            OffColor = Safe.ToColor(h["OffColor"], OffColor);
            LowColor = Safe.ToColor(h["LowColor"], LowColor);
            MidColor = Safe.ToColor(h["MidColor"], MidColor);
            HighColor = Safe.ToColor(h["HighColor"], HighColor);
            PeakColor = Safe.ToColor(h["PeakColor"], PeakColor);
            DisplayScale = Safe.ToBool(h["DisplayScale"], m_DisplayScale);
            ScaleLocation = (ScaleLoc)Safe.ToEnum(typeof(ScaleLoc), h["ScaleLoc"], m_ScaleLoc);
            TickCount = Safe.ToInt(h["TickCount"], m_TickCount);
            ScaleSpace = Safe.ToInt(h["ScaleSpace"], m_ScaleSpace);
            TeltaNexBorder = Safe.ToInt(h["Border"], m_border);
            BackColor1 = Safe.ToColor(h["BackColor1"], m_BackColor1);
            BackColor2 = Safe.ToColor(h["BackColor2"], m_BackColor2);
            BackColorScale = Safe.ToColor(h["BackColorScale"], m_BackColor1);
            // Thresholds are assigned to the fields directly, skipping localization, the
            // gain-reduction prefix and the fraction calculation; the fractions are refreshed on
            // the next min/max change.
            m_MidThValue = Safe.ToString(h["MidThreshhold"], m_MidThValue);
            m_HighThValue = Safe.ToString(h["HighThreshhold"], m_HighThValue);
        }

        public override void ReadComplexProperties(XmlTextReader r, string tag)
        {
            if (tag == "CustomScale")
            {
                // Length caps how many ticks are kept; further Tick elements are read and ignored.
                int length = int.Parse(r.GetAttribute("Length"));
                List<TickData> ticks = new List<TickData>();
                // Reading stops at the closing ComplexProperties element; if the stream ends
                // first, the ticks read so far are kept. Other tags are passed to the base class.
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element && r.Name == "Tick")
                    {
                        if (ticks.Count < length)
                        {
                            TickData tick = new TickData();
                            tick.major = Safe.ToBool(r.GetAttribute("Major"));
                            tick.position = Safe.ToDouble(r.GetAttribute("Pos"));
                            tick.label = r.GetAttribute("Label");
                            ticks.Add(tick);
                        }
                    }
                    else if (r.NodeType == XmlNodeType.EndElement && r.Name == "ComplexProperties")
                    {
                        m_ScaleData = ticks.ToArray();
                        return;
                    }
                }
                m_ScaleData = ticks.ToArray();
                return;
            }
            base.ReadComplexProperties(r, tag);
        }
    }
}
