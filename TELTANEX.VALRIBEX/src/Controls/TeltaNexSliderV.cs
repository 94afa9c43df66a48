/*
 * Vertical fader built on TeltaNexSlider, mirroring the horizontal one. The constructor chooses
 * between two default sets using the static TeltaNexControl.CreatingControlOnCCPanel flag.
 * BumpLocV and TickLocationV translate the base class's shared location fields to and from
 * vertical-only enums. MorphMe applies the base copy, adapts margin and nudge settings for
 * multi-value slider and text box sources, then forces vertical orientation before rebuilding the
 * knob and channel. ResetChannel pins the channel center at 0.25 after the base reset.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;
using TELTANEX.VALRIBEX;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
    [ToolboxName("Fader - Vertical"),
    ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.SliderV.bmp"),
    TeltaNexControl,
    Description("Vertical Fader Control"),
    ToolboxOrder(44)]
    public class TeltaNexSliderV : TELTANEX.VALRIBEX.Controls.TeltaNexSlider
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public TeltaNexSliderV()
            : base(SliderOrientation.Vertical)
        {
            // When the flag is set, the fader is 64x200 with 6 ticks on the right, light tick
            // colours, a 3.0 channel centred at 0.25 and a slider bias of (1,0). Otherwise it is
            // 40x150 with ticks on the left and the base tick count and bias.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                this.Size = new Size(64, 200);
                m_tickCount = 6;
                m_tickLocation = TickLoc.RightSide;
                ChannelColor = Color.DimGray;
                ChannelStyle = channelStyle.Flat;
                ChannelWidth = 3.0f;
                ChannelCenter = 0.25f;
                m_majorTickLen = 8;
                m_minorTickLen = 3;
                m_majorTickColor = Color.WhiteSmoke;
                m_minorTickColor = Color.FromArgb(210, 210, 210);
                m_sliderBias = new Point(1, 0);
            }
            else
            {
                // These values match the DefaultValue attributes on ControlSize (40,150) and
                // TickLocationV (LeftSide). The flagged branch's 64x200 and RightSide differ from
                // those defaults and are therefore serialized.
                this.Size = new Size(40, 150);
                m_tickLocation = TickLoc.LeftSide;
                ChannelColor = Color.FromArgb(50, 50, 50);
                ChannelStyle = channelStyle.Flat;
                ChannelWidth = 2.0f;
                ChannelCenter = 0.5f;
                m_majorTickLen = 6;
                m_minorTickLen = 3;
                m_majorTickColor = Color.Black;
                m_minorTickColor = Color.DarkBlue;
            }

            // List of supported morph types.
            this._SupportedMorphTypes = new Type[] { typeof(TeltaNexPot), typeof(TeltaNexSliderH), typeof(TeltaNexMVSliderV), typeof(TeltaNexSpinner), typeof(TeltaNexTextBox) };

            this.HelpLink = "Fader_-_Vertical.htm";
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns the version number of the derivative controls.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override double Version
        {
            // Fixed value, hidden from the property grid and excluded from designer serialization.
            get { return 1.1; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string HappyClassName { get { return "Fader - Vertical"; } }

        /// <summary>
        /// Size of the control.
        /// </summary>
        [TeltaNexCopyPasteProperty(false), DefaultValue(typeof(Size), "40,150")]
        public override Size ControlSize { get { return base.ControlSize; } set { base.ControlSize = value; } }

        /// <summary>
        /// The location of the 'Nudge' buttons.
        /// </summary>
        [DefaultValue(typeof(BumpLocationV), "None"),
        DisplayName("Nudge Button Location"),
        Description("The location of the 'Nudge' buttons."),
        PropertyOrder(100),
        Category("\tNudge Buttons")]
        public BumpLocationV BumpLocV
        {
            get
            {
                // None is the fallback, so Above or Below in the shared field reads back as None.
                BumpLocationV bl = BumpLocationV.None;
                switch (m_BumpLocation)
                {
                    case BumpLocation.Left:
                        bl = BumpLocationV.Left;
                        break;
                    case BumpLocation.Right:
                        bl = BumpLocationV.Right;
                        break;
                    case BumpLocation.Center:
                        bl = BumpLocationV.Center;
                        break;
                }
                return bl;
            }
            set
            {
                BumpLocationV bl = value;
                // Unnamed values fall through to default and store None.
                switch (bl)
                {
                    case BumpLocationV.Left:
                        m_BumpLocation = BumpLocation.Left;
                        break;
                    case BumpLocationV.Right:
                        m_BumpLocation = BumpLocation.Right;
                        break;
                    case BumpLocationV.Center:
                        m_BumpLocation = BumpLocation.Center;
                        break;
                    case BumpLocationV.None:
                    default:
                        m_BumpLocation = BumpLocation.None;
                        break;
                }
                InvalidateEx();
            }
        }

        /// <summary>
        /// The location of the tick marks relative to the fader channel.
        /// </summary>
        [DefaultValue(typeof(TickLocV), "LeftSide"),
        PropertyOrder(370),
        DisplayName("Tick Location"),
        Category("\t\tScale"),
        Description("The location of the tick marks relative to the fader channel.")]
        public TickLocV TickLocationV
        {
            get
            {
                // LeftSide is the fallback, so TopSide or BottomSide in the shared field reads
                // back as LeftSide.
                TickLocV tlv = TickLocV.LeftSide;
                switch (m_tickLocation)
                {
                    case TickLoc.RightSide:
                        tlv = TickLocV.RightSide;
                        break;
                    case TickLoc.LeftSide:
                        tlv = TickLocV.LeftSide;
                        break;
                    case TickLoc.BothSides:
                        tlv = TickLocV.BothSides;
                        break;
                }
                return tlv;
            }
            set
            {
                TickLocV tlv = value;
                // No default case: a value outside the three members leaves m_tickLocation as it
                // was, and InvalidateEx still runs.
                switch (tlv)
                {
                    case TickLocV.RightSide:
                        m_tickLocation = TickLoc.RightSide;
                        break;
                    case TickLocV.LeftSide:
                        m_tickLocation = TickLoc.LeftSide;
                        break;
                    case TickLocV.BothSides:
                        m_tickLocation = TickLoc.BothSides;
                        break;
                }
                InvalidateEx();
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Morphs itself with the parameter TeltaNexControl.
        /// </summary>
        /// <param name="srcCtrl">Control to use as an example.</param>
        public override void MorphMe(TeltaNexControl srcCtrl)
        {
            // The base copy comes first, and the steps below override parts of it.
            base.MorphMe(srcCtrl);

            TeltaNexMVSlider src_MVslider = srcCtrl as TeltaNexMVSlider;

            // A multi-value slider's LabelMargin becomes InsideMargin; any other source keeps what
            // the base copy set.
            if (src_MVslider != null)
            {
                this.InsideMargin = src_MVslider.LabelMargin;
            }

            // A text box source switches nudging to percent with an increment of 5.
            if (srcCtrl is TeltaNexTextBox)
            {
                this.InterfaceType = BumpInterface.Percent;
                this.Increment = 5;
            }

            // Forcing Vertical after the copy keeps a horizontal source from leaving this fader
            // horizontal. The knob image and size are then rebuilt.
            this.Orientation = SliderOrientation.Vertical;
            this.SetKnobImage();
            this.ResetKnobSize();

            // The explicit base call skips this class's override, so the 0.25 center is not
            // applied by this call.
            base.ResetChannel();
        }

        /// <summary>
        /// Resets the channel and sets ChannelCenter for the vertical fader.
        /// </summary>
        public override void ResetChannel()
        {
            base.ResetChannel();
            // Overwrites whatever center the base reset chose. The value 0.25 matches the flagged
            // constructor branch rather than the 0.5 of the other branch.
            this.ChannelCenter = 0.25f;
        }

        #endregion Methods
    }


}
