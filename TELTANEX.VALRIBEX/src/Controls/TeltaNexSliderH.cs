/*
 * Horizontal fader built on TeltaNexSlider. The constructor picks one of two sets of drawing
 * defaults, chosen by the static TeltaNexControl.CreatingControlOnCCPanel flag. The properties map
 * the base class's shared bump and tick location fields to and from horizontal-only enums. MorphMe
 * copies settings through the base class, adjusts margin and nudge settings for some source types,
 * then forces horizontal orientation and rebuilds the knob and channel. ResetChannel restores the
 * base channel and then pins the channel center at 0.40.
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
    [ToolboxName("Fader - Horizontal"),
    ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.SliderH.bmp"),
    TeltaNexControl,
    ToolboxOrder(41),
    Description("Horizontal Fader Control")]
    public class TeltaNexSliderH : TELTANEX.VALRIBEX.Controls.TeltaNexSlider
    {
        #region Constructors

        public TeltaNexSliderH() : base(SliderOrientation.Horizontal)
        {
            // When the flag is set, the fader is 200x48 with 6 ticks, light tick colours, a 3.0
            // channel centred at 0.4 and a slider bias of (0,1). Otherwise it is 150x40 and keeps
            // the base tick count and bias.
            if (TeltaNexControl.CreatingControlOnCCPanel)
            {
                this.Size = new Size(200, 48);
                base.m_tickCount = 6;
                m_tickLocation = TickLoc.BottomSide;
                ChannelColor = Color.DimGray;
                ChannelStyle = channelStyle.Flat;
                ChannelWidth = 3.0f;
                ChannelCenter = 0.4f;
                m_majorTickLen = 8;
                m_minorTickLen = 3;
                m_majorTickColor = Color.WhiteSmoke;
                m_minorTickColor = Color.FromArgb(210, 210, 210);
                m_sliderBias = new Point(0, 1);
            }
            else
            {
                // This size and BottomSide match the DefaultValue attributes on ControlSize and
                // TickLocationH, so the designer treats them as defaults. The 200x48 size from the
                // other branch differs from that default and is serialized.
                this.Size = new Size(150, 40);
                m_tickLocation = TickLoc.BottomSide;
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
            this._SupportedMorphTypes = new Type[] { typeof(TeltaNexPot), typeof(TeltaNexSliderV), typeof(TeltaNexMVSliderV), typeof(TeltaNexSpinner), typeof(TeltaNexTextBox) };

            this.HelpLink = "Fader_-_Horizontal.htm";

        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns the version number of the derivative controls.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public override double Version
        {
            // Fixed value, hidden from the property grid and never serialized.
            get { return 1.1; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string HappyClassName { get { return "Fader - Horizontal"; } }

        /// <summary>
        /// Size of the control.
        /// </summary>
        [TeltaNexCopyPasteProperty(false), DefaultValue(typeof(Size), "150,40")]
        public override Size ControlSize { get { return base.ControlSize; } set { base.ControlSize = value; } }

        /// <summary>
        /// The location of the 'Nudge' buttons.
        /// </summary>
        [DefaultValue(typeof(BumpLocationH), "None"),
        DisplayName("Nudge Button Location"),
        Description("The location of the 'Nudge' buttons."),
        PropertyOrder(100),
        Category("\tNudge Buttons")]
        public BumpLocationH BumpLocH
        {
            get
            {
                // Starts at None, so a shared BumpLocation with no horizontal counterpart, such as
                // Left or Right, reads back as None.
                BumpLocationH bl = BumpLocationH.None;
                switch (m_BumpLocation)
                {
                    case BumpLocation.Center:
                        bl = BumpLocationH.Center;
                        break;
                    case BumpLocation.Above:
                        bl = BumpLocationH.Above;
                        break;
                    case BumpLocation.Below:
                        bl = BumpLocationH.Below;
                        break;
                }
                return bl;
            }
            set
            {
                BumpLocationH bl = value;
                // Values outside the named members reach the default case and store None rather
                // than keeping the old location.
                switch (bl)
                {
                    case BumpLocationH.Center:
                        m_BumpLocation = BumpLocation.Center;
                        break;
                    case BumpLocationH.Above:
                        m_BumpLocation = BumpLocation.Above;
                        break;
                    case BumpLocationH.Below:
                        m_BumpLocation = BumpLocation.Below;
                        break;
                    case BumpLocationH.None:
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
        [DefaultValue(typeof(TickLocH), "BottomSide"),
        PropertyOrder(370),
        DisplayName("Tick Location"),
        Category("\t\tScale"),
        Description("The location of the tick marks relative to the fader channel.")]
        public TickLocH TickLocationH
        {
            get
            {
                // BottomSide is the fallback, so LeftSide or RightSide in the shared field reads
                // back as BottomSide.
                TickLocH tlh = TickLocH.BottomSide;
                switch (m_tickLocation)
                {
                    case TickLoc.BottomSide:
                        tlh = TickLocH.BottomSide;
                        break;
                    case TickLoc.TopSide:
                        tlh = TickLocH.TopSide;
                        break;
                    case TickLoc.BothSides:
                        tlh = TickLocH.BothSides;
                        break;
                }
                return tlh;
            }
            set
            {
                TickLocH tlh = value;
                // There is no default case here, so a value outside the three members leaves
                // m_tickLocation unchanged, yet InvalidateEx still runs.
                switch (tlh)
                {
                    case TickLocH.BottomSide:
                        m_tickLocation = TickLoc.BottomSide;
                        break;
                    case TickLocH.TopSide:
                        m_tickLocation = TickLoc.TopSide;
                        break;
                    case TickLocH.BothSides:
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
            // The base copy runs first, and the lines below overwrite parts of what it set.
            base.MorphMe(srcCtrl);

            TeltaNexMVSlider src_MVslider = srcCtrl as TeltaNexMVSlider;

            // Only multi-value sliders supply a LabelMargin, which becomes InsideMargin; other
            // sources keep what the base copy left.
            if (src_MVslider != null)
            {
                this.InsideMargin = src_MVslider.LabelMargin;
            }

            // A text box source gets the percent nudge interface with an increment of 5.
            if (srcCtrl is TeltaNexTextBox)
            {
                this.InterfaceType = BumpInterface.Percent;
                this.Increment = 5;
            }

            // Orientation is set after the copy, so a vertical source still yields a horizontal
            // fader. The knob image and size are rebuilt after that.
            this.Orientation = SliderOrientation.Horizontal;
            this.SetKnobImage();
            this.ResetKnobSize();

            // This calls the base ResetChannel directly, not the override below, so this call does
            // not apply the 0.40 center.
            base.ResetChannel();
        }

        /// <summary>
        /// Resets the channel and sets ChannelCenter for the horizontal fader.
        /// </summary>
        public override void ResetChannel()
        {
            base.ResetChannel();
            // Runs after the base reset so it overwrites the base center. The value 0.40 equals
            // the flagged constructor default, not the 0.5 of the other branch.
            this.ChannelCenter = 0.40f;
        }
        #endregion Methods
    }
}
