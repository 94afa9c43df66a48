/*
 * Shows one state variable's level as a vertical bar whose color switches at fixed fractions of
 * the meter height. While painting, DrawFast calls CalculatePositions to read the primary state
 * variable's cached value and convert it to a relative position. It then fills the unlit top with
 * BackColor and the lit bottom with the low, mid or high color. UpdateControl only invalidates, so
 * the value is read again on every paint. OnVisibleChanged asks for all attached state variables
 * again before recomputing, and the three colors round-trip as strings through WriteProperties and
 * ReadProperties.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// The TeltaNexFastMeter is an inheritor of the TeltaNexMeterBase and implements a simple bar meter
	/// whose color changes with the level it shows. The TeltaNexMeterBase class is used
	/// to maintain all aspects of a meter that are common to any other potential designs that may be
	/// created.
	/// </summary>
	[ToolboxName("Meter - Fast")]
	[Description("Fast Meter Control")]
	[ToolboxOrder(61)]
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.FastMeter.png")]
	[TeltaNexControlAttribute]
	[Designer(typeof(TeltaNexBaseDesigner))]
    public class TeltaNexFastMeter : TeltaNexMeterBase, IDrawFastControl {
        #region Public Member Functions
        /// <summary>
        /// Constant indicating above what position above 90% the light were turn red.
        /// </summary>
        static readonly protected double _highThresh = 0.9;
        /// <summary>
        /// Constant indicating above what position above 50% the light were turn yellow.
        /// </summary>
        static readonly protected double _midThresh = 0.5;
        #endregion

        #region Protected Member Variables
        /// <summary>
        /// Relative fill level. At 0 the bar shows only BackColor, and at 1 the lit block fills all
        /// but the last row; 0.9 and above paints in the high color, and 0.5 and above in the mid
        /// color.
        /// </summary>
        protected double _position;
        /// <summary>
        /// Fill colors for the three bands. Their property setters refuse Color.Transparent.
        /// </summary>
        protected Color _highColor;
        protected Color _midColor;
        protected Color _lowColor;
        #endregion

        #region Design Counter Operations
        /// <summary>
        /// Initializes a new instance of the TeltaNexFastMeter class.
        /// </summary>
        public TeltaNexFastMeter()
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.Name = "TeltaNexFastMeter";
            this.Size = new Size(14, 160);
            this.TabStop = false;
            BackColor = Color.Black;

            // Palette and size depend on CreatingControlOnCCPanel. It is either 14 by 160 with
            // red, yellow and green built from E1 channel values, or 24 by 148 with OrangeRed,
            // Yellow and Lime, matching the DefaultValue attributes on the color properties.
            if (CreatingControlOnCCPanel) {
                _highColor = Color.FromArgb(0xE1, 0x00, 0x00);
                _midColor = Color.FromArgb(0xE1, 0xE1, 0x00);
                _lowColor = Color.FromArgb(0x00, 0xE1, 0x00);
                this.Size = new Size(14, 160);
            } else {
                _highColor = Color.OrangeRed;
                _midColor = Color.Yellow;
                _lowColor = Color.Lime;
                this.Size = new Size(24, 148);
            }

            // Flags the meter as numeric and read-only in _controlType.
            _controlType = eControlCompatibility.Numeric | eControlCompatibility.ReadOnly;
            _SupportedMorphTypes = new Type[] {
												  typeof( TELTANEX.VALRIBEX.Controls.TeltaNexGradMeter ),
                                                  typeof( TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter ),
                                                  typeof(TELTANEX.VALRIBEX.Controls.TeltaNexSegMeter2),
                                                  typeof( TELTANEX.VALRIBEX.Controls.TeltaNexSegDial ),
                                                  typeof( TELTANEX.VALRIBEX.Controls.TeltaNexLabel )															
											  };
            HelpLink = "Meter_-_Fast.htm";
		}
		#endregion
		#region Properties

        /// <summary>
        /// This is just hide the control version as well.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override double Version {
            get { return 1.0; }
        }

        /// <summary>
        /// The label used by the Happy system to identify this class.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override string HappyClassName {
            get {
                return "Meter - Fast";
            }
        }

        [DefaultValue(typeof(Size), "10,100")]
        [TeltaNexCopyPasteProperty(false)]
        public override Size ControlSize {
            // Get and set only forward to the base; the override carries the DefaultValue and
            // TeltaNexCopyPasteProperty(false) attributes.
            get { return base.ControlSize; }
            set { base.ControlSize = value; }
        }

        /// <summary>
        /// Get or set the color used on the top third of the meter.
        /// </summary>
        [PropertyOrder(110)]
        [Category("\t\t\t\tMeter")]
        [DisplayName("High Color")]
        [DefaultValue(typeof(Color), "OrangeRed")]
        [Description("The color of the uppermost section.")]
        public Color HighColor {
			set {
				// A Transparent value is dropped, keeping the old color with no redraw; any other
				// value is stored and the control invalidated. MidColor and LowColor behave the
				// same way.
				if( value != Color.Transparent ) {
					_highColor = value;
					InvalidateEx();
				}
			}
			get { return _highColor; }
		}

        /// <summary>
        /// Get or set the color of the middle third of the meter.
        /// </summary>
        [PropertyOrder(120)]
        [Category("\t\t\t\tMeter")]
        [DisplayName("Mid Color")]
        [DefaultValue(typeof(Color), "Yellow")]
        [Description("The color of the middle section.")]
        public Color MidColor {
			set {
				if( value != Color.Transparent ) {
					_midColor = value;
					InvalidateEx();
				}
			}
			get { return _midColor; }
		}

        /// <summary>
        /// Returns or sets the color of the lower third of the meter.
        /// </summary>
        [PropertyOrder(130)]
        [Category("\t\t\t\tMeter")]
        [DisplayName("Low Color")]
        [DefaultValue(typeof(Color), "Lime")]
        [Description("The color of the lower section.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color LowColor {
			set {
				if( value != Color.Transparent ) {
					_lowColor = value;
					InvalidateEx();
				}
			}
			get { return _lowColor; }
		}

		/// <summary>
		/// Extends the base class's hidden-property list with the names below. Font and ForeColor
		/// are among them, and the bar drawing here uses neither.
		/// </summary>
		public override ArrayList HiddenProperties {
			get {
				ArrayList _holder = base.HiddenProperties;
				_holder.Add("AccessibleDescription");
				_holder.Add("AccessibleName");
				_holder.Add("AccessibleRole");
				_holder.Add("RightToLeft");
				_holder.Add("AllowDrop");
				_holder.Add("ContextMenu");
				_holder.Add("Enabled");
				_holder.Add("ImeMode");
				_holder.Add("Locked");
				_holder.Add("CausesValidation");
				_holder.Add("Modifiers");
				_holder.Add("AutoScroll");
				_holder.Add("AutoScrollMargin");
				_holder.Add("AutoScrollMinSize");
				_holder.Add("Cursor");
				_holder.Add("Visible");
				_holder.Add("DynamicProperties");
				_holder.Add("Tag");
				_holder.Add("DataBindings");
				_holder.Add("Anchor");
				_holder.Add("Dock");
				_holder.Add("DockPadding");
				_holder.Add("BackgroundImage");
				_holder.Add("BackgroundImageInfo");
				_holder.Add("TabStop");
				_holder.Add("TabIndex");
				_holder.Add("TabIndexUser");
				_holder.Add("TabStopUser");
				_holder.Add("VEQSelection");
				_holder.Add("GainReduction");
				_holder.Add("Font");
				_holder.Add("ForeColor");
				return _holder;
			}
        }
        #endregion

        #region Base Class Overrides

        #region State Variable Subscription Related

        public override void StateVariableAccessChanged() {
            base.StateVariableAccessChanged();
			// After the base class updates access, the meter is greyed whenever its state variable
			// is not readable.
			Greyed = ! IsReadable;
		}

        /// <summary>
        /// Takes stateCache from the primary item, or uses 0 as the unit value when there is none.
        /// It clears that item's Tag and maps the unit value to a relative position with
        /// UnitPosToRelativePos, leaving the result in _position.
        /// </summary>
        private void CalculatePositions() {

            StateVariableItem svitm = GetPrimarySVItem();
            if (svitm != null) {
                _position = svitm.stateCache;
                svitm.Tag = false;
            } else
                _position = 0;

            _position = UnitPosToRelativePos(_position);
        }

        protected override void OnVisibleChanged(EventArgs e) {
            // Clearing Tag and calling StateVariableValueChanged for every attached item makes
            // each value be read again whenever visibility changes.
            foreach (StateVariableItem svData in _StateVariableItems) {
                svData.Tag = false;
                StateVariableValueChanged(svData.OBJ, svData.svID); // so state variables will be read
            }

            CalculatePositions();

            // A null argument refreshes the state without forwarding the event to the base class.
            if (e != null)
                base.OnVisibleChanged(e);
        }
        protected override void UpdateControl(double deltaSecs)
        {
            // Only invalidates; the new value is fetched by CalculatePositions inside DrawFast
            // during the repaint.
            InvalidateEx();
        }

		#endregion

		#region Drawing operations

        public override void Draw(Graphics gr) {
            UndoExTransparentStyle();
            // Renders into a premultiplied 32-bit offscreen bitmap and adds the highlight layer.
            // It then copies the result to the target unscaled in one step.
            Bitmap bm = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            Graphics g2 = Graphics.FromImage(bm);

            DrawFast(g2);

			DrawHighlightImage(g2, bm, ClientRectangle);

			gr.DrawImageUnscaled(bm, 0, 0, Width, Height); 
            g2.Dispose();
			bm.Dispose();
		}

        public void DrawFast(Graphics dc)
        {
			if (DesignMode)
				_position = 0.5;
			
			// Position is recomputed from the state cache on every paint.
			CalculatePositions();

            // barLength counts the unlit rows at the top. Example: Height 160 and position 0.75
            // give 160 - 120 = 40 unlit rows. The lit block then starts at y 40 and is 160 - 40 -
            // 1 = 119 rows tall, in the mid color, because 0.75 is at least 0.5 but below 0.9.
            // Positions above 1 make the subtraction negative, so barLength clamps to 0.
            int barLength = Math.Max(0,Height - (int)Math.Round(Height * _position)); 
            bool barIsEmpty = (barLength == 0);
            // When barLength reaches Height - 1 the lit block would be zero or negative in height,
            // so it is skipped. This covers position 0 and anything below it.
            bool barIsFull = (barLength >= Height - 1); 
          
            using (SolidBrush sb = new SolidBrush(this.BackColor)){
                if (!barIsEmpty) {
                    dc.FillRectangle(sb, new Rectangle(0, 0, Width, barLength));
                }
                if (!barIsFull) {
                    Color newColor;
                    // Thresholds are checked from the top: 0.9 and above is high, 0.5 and above is
                    // mid, and anything lower is low.
                    if (_position >= _highThresh)
                        newColor = _highColor;
                    else if (_position >= _midThresh)
                        newColor = _midColor;
                    else
                        newColor = _lowColor;
                    sb.Color = newColor;

                    dc.FillRectangle(sb, new Rectangle(0, barLength, Width, Height - barLength - 1));
                } 
            }

            // In the designer, unless OverrideAlert is set, an alert icon is drawn centered
            // horizontally, 2 pixels from the top. AlertIcon shows when unattached, AlertIconRed
            // when detached, and nothing otherwise.
            if (DesignMode && !OverrideAlert) { 
				if (_controlAttachMode == ControlAttachMode.Unattached)
					dc.DrawImage(AlertIcon, Width/2 - AlertIcon.Width/2, 2 );
				else if (_controlAttachMode == ControlAttachMode.Detached)
					dc.DrawImage(AlertIconRed, Width/2 - AlertIconRed.Width/2, 2 );
			}
        }

        public override void WriteProperties(Hashtable h) {
				base.WriteProperties(h);
				h.Add("Version", Version.ToString());
				// Colors are stored as strings from Safe.FromColor under LowColor, MidColor and
				// HighColor, next to Version.
				h.Add("LowColor", Safe.FromColor(LowColor));
				h.Add("MidColor", Safe.FromColor(MidColor));
				h.Add("HighColor", Safe.FromColor(HighColor));
			}

        public override void ReadProperties(Hashtable h) {
            base.ReadProperties(h);
            // Values pass through the property setters, so a stored Transparent color is dropped.
            // Each current color is given to Safe.ToColor as its second argument.
            LowColor = Safe.ToColor(h["LowColor"], LowColor);
            MidColor = Safe.ToColor(h["MidColor"], MidColor);
            HighColor = Safe.ToColor(h["HighColor"], HighColor);
        }
        #endregion
        #endregion
    }
}
