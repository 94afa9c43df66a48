/*
 * Shows and edits a parameter's value through a TextBoxComp that this control owns and forwards
 * almost everything to. The property setters copy font, colours, border and alignment onto the
 * component, the mouse, key and focus handlers pass events to it, and DrawFast has it paint
 * itself. Values come in through StateVariableValueChanged, which formats the primary parameter's
 * value into the component. They go out through UpdateStateVariable, which OnLeave calls. The
 * component's text is the shared state: it holds the parameter's value when a parameter is bound,
 * and the control's own Text when none is.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Shows a parameter's value as text and lets the user type a new one. The text is edited in
	/// place (TextBoxComp) and written on Enter or when the focus leaves; a text the parameter
	/// cannot take is replaced by the current value. Unbound, it shows its Text.
	/// </summary>
	[Designer(typeof(TeltaNexBaseDesigner))]
	public class TeltaNexTextBox : TeltaNexSVControl, IDrawFastControl, IHProHasTextBoxComp
	{
		/// <summary>
		/// The inset in pixels given to the TextBoxComp and used to place the alert icons inside
		/// its border.
		/// </summary>
		private static readonly int TEXT_BOX_BORDER = 2;

		/// <summary>
		/// Created in the constructor and never replaced, so the setters and handlers use it
		/// without a null check.
		/// </summary>
		private TextBoxComp _textBox;
		private Border3DStyle _borderStyle = Border3DStyle.SunkenOuter;
		private HorizontalAlignment _textAlign = HorizontalAlignment.Left;
		/// <summary>
		/// Set by a left press and cleared on release or loss of capture; only while it is set are
		/// moves and the release passed on to the component.
		/// </summary>
		private bool _mouseInText;
		/// <summary>
		/// Set by a double-click so that the release ending it is not passed on as a plain
		/// mouse-up; the next press resets it.
		/// </summary>
		private bool _inDoubleMouse;

		public TeltaNexTextBox()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			_controlType = eControlCompatibility.Numeric | eControlCompatibility.Text;
			_SupportedMorphTypes = new Type[] { typeof(TeltaNexSpinner), typeof(TeltaNexSliderH), typeof(TeltaNexSliderV), typeof(TeltaNexPot) };

			// The component must exist before ForeColor, BackColor, Font and Text are set below,
			// because those overridden setters push their values into it.
			_textBox = new TextBoxComp(this, TEXT_BOX_BORDER);
			_textBox.Border3DStyle = _borderStyle;
			_textBox.TextAlign = _textAlign;

			// On a CCPanel the defaults are WhiteSmoke text on black; elsewhere they are black on
			// white.
			if (CreatingControlOnCCPanel)
			{
				ForeColor = Color.WhiteSmoke;
				BackColor = Color.Black;
			}
			else
			{
				ForeColor = Color.Black;
				BackColor = Color.White;
			}
			Font = new Font("Microsoft Sans Serif", 8);
			Size = new Size(100, 20);
			Text = "Text Box";
		}

		#region Properties

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version
		{
			get { return 1.0; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string HappyClassName
		{
			get { return "Text Box"; }
		}

		/// <summary>
		/// The text shown while no parameter is bound.
		/// </summary>
		[Category("Text Attributes")]
		[DisplayName("Text")]
		[Description("The text shown while no parameter is attached.")]
		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				// Only an unbound control shows Text in the component; a bound one keeps the
				// parameter's value there.
				if (GetPrimarySV() == null)
				{
					_textBox.Text = value;
				}
				InvalidateEx();
			}
		}

		/// <summary>
		/// Border drawn round the text.
		/// </summary>
		[DefaultValue(typeof(Border3DStyle), "SunkenOuter")]
		[Category("Text Attributes")]
		[DisplayName("Border Style")]
		[Description("The border style of the text area.")]
		public Border3DStyle Border3DStyle
		{
			get { return _borderStyle; }
			set
			{
				_borderStyle = value;
				_textBox.Border3DStyle = value;
				InvalidateEx();
			}
		}

		/// <summary>
		/// Horizontal alignment of the text.
		/// </summary>
		[DefaultValue(typeof(HorizontalAlignment), "Left")]
		[Category("Text Attributes")]
		[DisplayName("Text Alignment")]
		[Description("The horizontal alignment of the text.")]
		public HorizontalAlignment TextAlign
		{
			get { return _textAlign; }
			set
			{
				_textAlign = value;
				_textBox.TextAlign = value;
				InvalidateEx();
			}
		}

		[Category("Text Attributes")]
		[DisplayName("Text Font")]
		[Description("The font of the text.")]
		[TypeConverter(typeof(TeltaNexFontContverter))]
		public override Font Font
		{
			get { return base.Font; }
			set
			{
				base.Font = value;
				_textBox.Font = value;
				InvalidateEx();
			}
		}

		[Category("Text Attributes")]
		[DisplayName("Text Color")]
		[Description("The color of the text.")]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				// Color.Transparent is ignored and the old colour stays; an accepted colour
				// reaches the component through AdjustColor with greyMatrix.
				if (value != Color.Transparent)
				{
					base.ForeColor = value;
					_textBox.ForeColor = AdjustColor(value, greyMatrix);
					InvalidateEx();
				}
			}
		}

		[Category("Text Attributes")]
		[DisplayName("Background Color")]
		[Description("The background color of the text area.")]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				_textBox.BackColor = value;
				InvalidateEx();
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Uses the same off-screen composition as the button: paint into a bitmap, then copy it in
		/// one step.
		/// </summary>
		public override void Draw(Graphics gr)
		{
			UndoExTransparentStyle();
			Bitmap image = new Bitmap(Width, Height);
			Graphics dc = Graphics.FromImage(image);
			DrawBackground(image, dc);
			DrawFast(dc);
			DrawHighlightImage(dc, image, ClientRectangle);
			gr.DrawImageUnscaled(image, 0, 0, Width, Height);
			dc.Dispose();
			image.Dispose();
		}

		public void DrawFast(Graphics dc)
		{
			// At run time an unreadable parameter draws nothing at all, not even the background;
			// design mode always draws.
			if (!IsReadable && !DesignMode)
			{
				return;
			}
			if (!DesignMode)
			{
				if (MouseHovering)
				{
					DrawFastBackgroundHighlighted(dc, 0.05f);
				}
				else
				{
					DrawFastBackground(dc);
				}
			}

			// The component paints the text and its border, and the icons below are drawn over it.
			_textBox.DrawFast(dc);

			if (MixedState)
			{
				// The mixed-state icon sits at the top right, TEXT_BOX_BORDER in from the edges:
				// with a width of 100 and an icon 16 wide, it starts at x = 100 - 16 - 2 = 82.
				dc.DrawImage(AlertIconMixed, Width - AlertIconMixed.Width - TEXT_BOX_BORDER, TEXT_BOX_BORDER, AlertIconMixed.Width, AlertIconMixed.Height);
			}
			if (!OverrideAlert)
			{
				if (_controlAttachMode == ControlAttachMode.Attached)
				{
					dc.DrawImage(AlertIcon, TEXT_BOX_BORDER, TEXT_BOX_BORDER);
				}
				else if (_controlAttachMode == ControlAttachMode.Detached)
				{
					dc.DrawImage(AlertIconRed, TEXT_BOX_BORDER, TEXT_BOX_BORDER);
				}
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The component always covers the whole control, so its size follows the control's.
			_textBox.Location = Point.Empty;
			_textBox.Size = Size;
		}

		#endregion

		#region Value

		/// <summary>
		/// Writes the typed text to the parameters when it differs from the current value. A text
		/// the parameter cannot take puts the current value back.
		/// </summary>
		public void UpdateStateVariable()
		{
			// With no bound parameter, or one that is not writable, the typed text is left as it
			// is and nothing is written.
			StateVariable sv = GetPrimarySV();
			if (!IsWriteable || sv == null)
			{
				return;
			}
			string current = SVString;
			// Surrounding spaces are dropped before the comparison, so " 5 " against a current "5"
			// counts as no change.
			string typed = _textBox.Text.Trim();
			// An empty or unchanged entry puts back the current value text instead of writing.
			if (typed.Length == 0 || typed == current)
			{
				_textBox.Text = current;
				InvalidateEx();
				return;
			}
			try
			{
				// A text parameter takes the text as it is; any other is checked and formatted.
				string newString = sv.DataType == eSvValueTypes.SV_DT_STRING ? typed : SVStringValidate(typed);
				// If SVStringValidate or the write throws svException, the catch logs it and
				// restores the previous text; other exception types are not caught here.
				SVString = newString;
				// The text is refilled from SVString after the write, not from newString, so it
				// shows the value as the parameter reports it.
				_textBox.Text = SVString;
			}
			catch (svException ex)
			{
				TeltaNexLog.Log(0, logType.General, logCategory.SV_ERROR, logPriority.Low, DateTime.Now, "Parameter Set Error", ex.Message);
				_textBox.Text = current;
			}
			InvalidateEx();
		}

		public override void StateVariableValueChanged(TELTANEX.VALRIBEX.Storage.Object obj, ushort svid)
		{
			// An unreadable parameter blanks the text.
			base.StateVariableValueChanged(obj, svid);
			if (!IsReadable)
			{
				_textBox.Text = "";
			}
			else
			{
				StateVariableItem svi = GetPrimarySVItem();
				// Only a change to the primary item's object and ID updates the text; changes to
				// other parameters still reset the indicators and redraw.
				if (svi != null && svi.SV != null && svi.OBJ == obj && svi.svID == svid)
				{
					// The text is formatted with the parameter's units, Format and DisplayUnits,
					// and this formatted text is what the user then edits.
					_textBox.Text = svi.SV.GetUnitString(GetSVUnits(svi.SV), Format, DisplayUnits);
				}
			}
			_textBox.ResetIndicators();
			InvalidateEx();
		}

		public override void StateVariableAccessChanged()
		{
			base.StateVariableAccessChanged();
			_textBox.Greyed = Greyed;
			_textBox.IsWriteable = IsWriteable;
			// The text colour is recomputed through AdjustColor after the access change, along
			// with Greyed and IsWriteable.
			_textBox.ForeColor = AdjustColor(ForeColor, greyMatrix);
			InvalidateEx();
		}

		/// <summary>
		/// Unbound again, the control shows its Text.
		/// </summary>
		public override void Detach()
		{
			base.Detach();
			// The component is touched only while the control is not disposed.
			if (!IsDisposed)
			{
				_textBox.Text = Text;
			}
		}

		public override void SetupContextMenu()
		{
			base.SetupContextMenu();
			// The menu set up by the base is handed to the component through _contexMenuStrip.
			_textBox.SetupContextMenu(_contexMenuStrip);
		}

		#endregion

		#region Mouse, keys and focus

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// A control-left-click is not passed on; it neither starts a text selection nor sets
			// _mouseInText.
			if (e.Button == MouseButtons.Left && !IsControlLeftClicked())
			{
				_mouseInText = true;
				_inDoubleMouse = false;
				_textBox.OnMouseDown(e);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_mouseInText)
			{
				_textBox.OnMouseMove(e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_mouseInText && !_inDoubleMouse)
			{
				_textBox.OnMouseUp(e);
			}
			// Cleared in every case, so later moves are not forwarded.
			_mouseInText = false;
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			if (_mouseInText && !_inDoubleMouse)
			{
				// Losing capture mid-drag ends the component's mouse handling as a release with
				// null event data.
				_textBox.OnMouseUp(null);
			}
			_mouseInText = false;
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			// Marks the double-click so that the mouse-up after it is not forwarded.
			_inDoubleMouse = true;
			_textBox.OnMouseDoubleClick(e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// The component gets the dialog key first; keys it does not handle go to the base.
			if (_textBox.ProcessDialogKey(keyData))
			{
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Typed characters reach the component only when the parameter is writable; the base
			// still gets every key press.
			if (IsWriteable)
			{
				_textBox.OnKeyPress(e);
			}
			base.OnKeyPress(e);
		}

		protected override void OnEnter(EventArgs e)
		{
			// The component hears of focus before the base raises Enter.
			_textBox.OnEnter(e);
			base.OnEnter(e);
		}

		/// <summary>
		/// Leaving writes the typed text, except in a mixed state, where one text would overwrite
		/// every parameter.
		/// </summary>
		protected override void OnLeave(EventArgs e)
		{
			_textBox.OnLeave(e);
			base.OnLeave(e);
			if (!MixedState)
			{
				UpdateStateVariable();
			}
		}

		#endregion

		#region Serialization

		public override ArrayList HiddenProperties
		{
			get
			{
				// These are the button's hidden names plus the two background-image entries.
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
				return list;
			}
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			// Enum values are stored by name through ToString, and ReadProperties turns them back
			// with Safe.ToEnum.
			h.Add("BorderStyle", _borderStyle.ToString());
			h.Add("TextAlign", _textAlign.ToString());
			h.Add("Version", Version.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			// Reading through the properties rather than the fields also pushes the values into
			// the component and redraws; the current values are passed as Safe.ToEnum's third
			// argument.
			Border3DStyle = (Border3DStyle)Safe.ToEnum(typeof(Border3DStyle), h["BorderStyle"], _borderStyle);
			TextAlign = (HorizontalAlignment)Safe.ToEnum(typeof(HorizontalAlignment), h["TextAlign"], _textAlign);
		}

		#endregion
	}
}
