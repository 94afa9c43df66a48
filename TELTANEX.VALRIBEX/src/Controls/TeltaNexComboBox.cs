/*
 * Custom-drawn combo box bound to a discrete state variable. It paints a text area (through
 * TextBoxComp), an arrow button and alert icons, and passes mouse and key input to the embedded
 * text component. Clicking the button, or anywhere in DropDownList style, opens a TeltaNexListBox
 * hosted in a SingleControlForm. In DropDown style, leaving the control matches the typed text
 * against the item labels and writes the matching value to SVString. OnSizeChanged computes
 * _buttonRect and the text box size, which drawing and hit-testing both use, and style and
 * selected-item color persist through hashtable keys.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;

using System.Drawing.Design;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
	[ToolboxName("Value - Combo Box")]
	[ToolboxOrder(112)]
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.ComboBox.bmp")]
	[TeltaNexControlAttribute()]
	[Designer(typeof(TeltaNexBaseDesigner))]	
	public class TeltaNexComboBox : TeltaNexDiscreteControl, IDrawFastControl, IHProHasTextBoxComp
	{
		/// <summary>
		/// Embedded text component that draws and edits the text area; the BackColor, Font and
		/// ForeColor setters copy their values onto it.
		/// </summary>
		private TextBoxComp _textbox;
		private System.Windows.Forms.ComboBoxStyle _comboStyle;
		/// <summary>
		/// -1 means nothing is selected; the SelectedIndex setter stores any value without a range
		/// check.
		/// </summary>
		private int _selectedIdx = -1;
		private List<string> _items = new List<string>();
		/// <summary>
		/// Stays empty until OnSizeChanged runs; DrawComboButton, the focus rectangle and the
		/// mouse-down hit test all read it.
		/// </summary>
		private Rectangle _buttonRect = Rectangle.Empty;
		
		/// <summary>
		/// Records where the left button went down, so move and up events reach the text box only
		/// when the press began in the text area.
		/// </summary>
		private MouseDownState _mouseDown;		
		/// <summary>
		/// Set by a double-click so the mouse-up that follows is not also passed to the text box.
		/// </summary>
		private bool _inDoubleMouse;
		private Timer _tearDownTimer;
		/// <summary>
		/// True from ListBoxTeardown until the next timer tick or the next mouse-down, whichever
		/// comes first.
		/// </summary>
		private bool _inTeardown;
		private Color _selectedItemColor;
		
		/// <summary>
		/// Border width given to TextBoxComp, and also the y offset used for the alert icons.
		/// </summary>
		private static readonly int TEXT_BOX_BORDER = 2;		

		public event EventHandler SelectedIndexChanged;

		private enum MouseDownState { None, Text, Button };

		public TeltaNexComboBox()
			: base()
		{			
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
			_controlType = eControlCompatibility.Text | eControlCompatibility.Numeric;
			_SupportedMorphTypes = new Type[] { typeof(TeltaNexListBox), typeof(TeltaNexRadBtns) };

			_textbox = new TextBoxComp(this, TEXT_BOX_BORDER);
			_textbox.TextAlign = HorizontalAlignment.Left;
			_textbox.Border3DStyle = Border3DStyle.Flat;

			_tearDownTimer = new Timer();
			// Tick stops the timer on its first firing, so it works as a one-shot delay that
			// clears _inTeardown.
			_tearDownTimer.Interval = 2;
			_tearDownTimer.Tick += new EventHandler(TearDownTimer_Tick);

			// The CC panel variant defaults to a black DropDownList with an orange selection;
			// otherwise it looks like a standard white DropDown combo.
			if (CreatingControlOnCCPanel)
			{
				_comboStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				Size = new Size(144, 20);
				ForeColor = Color.WhiteSmoke;
				BackColor = Color.Black;
				_selectedItemColor = Color.FromArgb(225, 112, 0);
			}
			else
			{
				_comboStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
				Size = new Size(121, 21);
				ForeColor = Color.Black;
				BackColor = Color.White;
				_selectedItemColor = SystemColors.Highlight;
			}
			Font = new Font("Microsoft Sans Serif", 8);

			// Starts with no items, so RefreshCtrlList and StateVariableValueChanged find nothing
			// until a list is assigned.
			m_useList = new DiscreteItem[0];

			HelpLink = "Combo_Box.htm";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The timer is stopped and unhooked before disposal so no Tick reaches a disposed
				// control; nulling it makes ListBoxTeardown and Tick skip it.
				if (_tearDownTimer != null)
				{
					_tearDownTimer.Stop();
					_tearDownTimer.Tick -= new EventHandler(TearDownTimer_Tick);
					_tearDownTimer.Dispose();
					_tearDownTimer = null;
				}
			}
			base.Dispose(disposing);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override double Version
		{
			get
			{
				return 1.2;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override string HappyClassName
		{
			get
			{
				return "Combo Box";
			}
		}

		[Category("\t\t\t\tCombo Box")]
		[DisplayName("Selected Index"), Description("Selected Index"), DefaultValue(-1)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), PropertyOrder(100)]
		public override int SelectedIndex
		{
			get { return _selectedIdx; }
			set
			{
				// Every assignment raises SelectChanged and SelectedIndexChanged and repaints,
				// even when the value is unchanged.
				_selectedIdx = value;
				SelectChanged(null, null);
				if (SelectedIndexChanged != null)
				{
					SelectedIndexChanged(this, new EventArgs());
				}
				InvalidateEx();
			}
		}

		#region Danger: Messy
		internal void ListBoxTeardown()
		{			
			_inTeardown = true;
			if (_tearDownTimer != null)
			{
			    _tearDownTimer.Start();
			}
		}

		private void TearDownTimer_Tick(object sender, EventArgs e)
		{
			if (_tearDownTimer != null)
			{
			    _tearDownTimer.Stop();
			}

			_inTeardown = false;
		}
		#endregion

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override int CtrlItemCount
		{
			get
			{
				return _items.Count;
			}
		}

		[Description("The background color."), DisplayName("Background Color")]
		[Category("\t\t\t\tCombo Box"), PropertyOrder(110)]
		[DefaultValue(typeof(Color), "White")]
		public override Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				_textbox.BackColor = value;
				InvalidateEx();
			}
		}

		[Description("The color of the text.")]
		[Category("\t\t\t\tCombo Box"), PropertyOrder(120)]
		[DisplayName("Text Color")]
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				if (value != Color.Transparent)
				{
					base.ForeColor = value;
					_textbox.ForeColor = AdjustColor(value, greyMatrix);
					InvalidateEx();
				}
			}
		}

		[Description("The text font."), DisplayName("Font")]
		[Category("\t\t\t\tCombo Box"), PropertyOrder(130)]
		[DefaultValue(typeof(Font), "Microsoft Sans Serif"), TypeConverter(typeof(TeltaNexFontContverter))]
		[Editor(typeof(System.Drawing.Design.FontEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				_textbox.Font = value;
				InvalidateEx();
			}
		}

		[Description("Controls the appearance and functionality of the Combo Box.")]
		[Category("\t\t\t\tCombo Box"), PropertyOrder(140)]
		[DefaultValue(typeof(ComboBoxStyle), "DropDown"), DisplayName("Style")]
		public System.Windows.Forms.ComboBoxStyle DropDownStyle
		{
			get
			{
				return _comboStyle;
			}
			set
			{
				_comboStyle = value;
				InvalidateEx();				
			}
		}

		[Description("Selected item color."),DisplayName("Selected Item Color")]
		[Category("\t\t\t\t\tCombo Box"), PropertyOrder(150)]
		public Color SelectedItemColor
		{
			get
			{
				return _selectedItemColor;				
			}
			set
			{
				_selectedItemColor = value;
				InvalidateEx();
			}
		}

		[Category("\t\t\t\t\tAppearance"), PropertyOrder(200)]
		[Description("Tool tip text which appears when a mouse hovers over the control."), DisplayName("Tool Tip Text")]
		[Browsable(true)]
		public override string ToolTipText
		{
			get
			{
				// With no explicit tooltip, the selected item's label is used instead; for
				// example, index 1 over items {"Off","On"} gives "On". An out-of-range index falls
				// through to the base text.
				if ((SelectedIndex != -1) && (String.IsNullOrEmpty(base.ToolTipText)) && _items != null && _items.Count > 0)
				{
					if (SelectedIndex < _items.Count)
					{
						return _items[SelectedIndex];
					}					
				}

				return base.ToolTipText;				
			}
			set
			{
				base.ToolTipText = value;
			}
		}

		[DefaultValue(typeof(Size), "121,21"), TeltaNexCopyPasteProperty(false)]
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

		[Browsable(false)]
		protected Size TextboxSize
		{
			get
			{
				Size size = _textbox.Size;
				// Inner size with the border removed on every side; for example, a 100x21 text box
				// with border 2 gives 96x17.
				return new Size(size.Width - (_textbox.Border * 2), _textbox.Size.Height - (_textbox.Border * 2));
			}
		}

		#region Drawing
		public override void Draw(Graphics gr)
		{
			UndoExTransparentStyle();

			// Renders into an off-screen bitmap and copies it to the target once, so partial
			// drawing is never seen.
			Bitmap drawbuffer = new Bitmap(Width, Height);
			Graphics dc = Graphics.FromImage(drawbuffer);
			DrawBackground(drawbuffer, dc);
			Rectangle r = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
			dc.DrawRectangle(SystemPens.GradientInactiveCaption, r);
			DrawFast(dc);
			DrawHighlightImage(dc, drawbuffer, ClientRectangle);
			gr.DrawImageUnscaled(drawbuffer, ClientRectangle);
			dc.Dispose();
			drawbuffer.Dispose();
		}			

		public void DrawFast(Graphics dc)
		{
			// At run time an unreadable control draws nothing beyond Draw's background; the
			// designer always draws.
			if (!IsReadable && !DesignMode)
			{
				return;
			}

			// Hover shading and the state-dependent border are drawn only at run time.
			if (!DesignMode)
			{
				Rectangle r = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
				if (MouseHovering)
				{
					DrawFastBackgroundHighlighted(dc, 0.05f);
					dc.DrawRectangle(SystemPens.GradientActiveCaption, r);					
				}
				else
				{
					DrawFastBackground(dc);
					dc.DrawRectangle(SystemPens.GradientInactiveCaption, r);
				}
			}

			if (MixedState)
			{
				dc.DrawImage(AlertIconMixed, Size.Width - 40, TEXT_BOX_BORDER, AlertIconMixed.Width, AlertIconMixed.Height);
			}

			_textbox.DrawFast(dc); //lets textbox paint itself

			// Simple style has no drop-down button.
			if (_comboStyle != System.Windows.Forms.ComboBoxStyle.Simple)
			{
				DrawComboButton(dc);
			}

			if ((_comboStyle == System.Windows.Forms.ComboBoxStyle.DropDownList) && (this.Focused))
			{
				// The focus rectangle runs from x=4 to the left edge of the button, so it never
				// overlaps the arrow.
				Rectangle r = new Rectangle(4, 4, _buttonRect.X - 4, this.Height - 8);
				System.Windows.Forms.ControlPaint.DrawFocusRectangle(dc, r);
			}

			// The attach mode selects the normal or red alert icon; both sit 40 pixels from the
			// right edge, where the mixed-state icon is also drawn.
			if (OverrideAlert == false)
			{				
				if (_controlAttachMode == ControlAttachMode.Attached)
				{
					dc.DrawImage(AlertIcon, new Point(Size.Width - 40, TEXT_BOX_BORDER));
				}
				else if (_controlAttachMode == ControlAttachMode.Detached)
				{
					dc.DrawImage(AlertIconRed, new Point(Size.Width - 40, TEXT_BOX_BORDER));
				}
			}
		}

		private void DrawComboButton(Graphics dc)
		{
			Color topcolor, bottomcolor;

			// The gradient button face is drawn only when a text box sits beside it; DropDownList
			// draws just the arrow over the control background, in ForeColor.
			if (_comboStyle != System.Windows.Forms.ComboBoxStyle.DropDownList) //there are both a combo box button and a textbox; look sharp
			{
				if (_mouseDown == MouseDownState.Button)
				{
					topcolor = SystemColors.ActiveCaption;
					bottomcolor = SystemColors.GradientActiveCaption;
				}
				else if (this.MouseHovering)
				{
					topcolor = SystemColors.InactiveCaption;
					bottomcolor = SystemColors.InactiveCaption;
				}
				else
				{
					topcolor = SystemColors.InactiveCaption;
					bottomcolor = SystemColors.GradientInactiveCaption;
				}
				
				LinearGradientBrush gradbrush = new LinearGradientBrush(_buttonRect, bottomcolor, topcolor, LinearGradientMode.Vertical);
				dc.FillRectangle(gradbrush, _buttonRect);
				gradbrush.Dispose();
			}

			Color arrowcolor;
			if (_comboStyle == System.Windows.Forms.ComboBoxStyle.DropDownList)
			{
				arrowcolor = this.ForeColor;
			}
			else
			{
				arrowcolor = SystemColors.ControlText;
			}
			
			//line points
			float width1 = (float)(_buttonRect.Width - 1);
			// The chevron is placed by fractions of the button; for a 13x17 button, width1=12
			// gives x at 3, 6 and 9 past X, and height1=16 gives y at 6.4 and 9.6 past Y with pen
			// width 2.08.
			float xleft = width1 * 0.25f + _buttonRect.X;
			float xmid = width1 * 0.5f + _buttonRect.X;
			float xright = width1 * 0.75f + _buttonRect.X;

			float height1 = (float)(_buttonRect.Height - 1);
			float ytop = height1 * 0.4f + _buttonRect.Y;
			float ybottom = height1 * 0.6f + _buttonRect.Y;
			float arrowWidth = height1 * 0.13f;

			PointF[] lines = new PointF[3];
			lines[0] = new PointF(xleft, ytop);
			lines[1] = new PointF(xmid, ybottom);
			lines[2] = new PointF(xright, ytop);

			Pen arrowPen = new Pen(arrowcolor, arrowWidth);
			arrowPen.StartCap = System.Drawing.Drawing2D.LineCap.Square;
			arrowPen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
			arrowPen.LineJoin = System.Drawing.Drawing2D.LineJoin.Miter;

			// The caller's smoothing mode is restored afterwards, so later drawing on the shared
			// Graphics is not antialiased.
			SmoothingMode save = dc.SmoothingMode;
			dc.SmoothingMode = SmoothingMode.AntiAlias;

			dc.DrawLines(arrowPen, lines);

			arrowPen.Dispose();
			dc.SmoothingMode = save;
		}

		public override void StateVariableAccessChanged()
		{
			base.StateVariableAccessChanged();

			// Passes the grey and writeable state to the text box and recomputes its text color
			// through greyMatrix, so the greyed look follows access changes.
			_textbox.Greyed = Greyed;
			_textbox.IsWriteable = IsWriteable;
			_textbox.ForeColor = AdjustColor(ForeColor, greyMatrix);			
		}

		public override void StateVariableValueChanged(Storage.Object obj, ushort svid)
		{
			base.StateVariableValueChanged(obj, svid);
			// Shows the label of the selected entry only when the index lies inside m_useList and
			// the entry is not null; otherwise the text is left as it was.
			if (IsReadable && (m_useList != null) && (SelectedIndex >= 0) && (m_useList.Length > SelectedIndex))
			{
				if (m_useList[SelectedIndex] != null)
				{
					_textbox.Text = m_useList[SelectedIndex].Label;
					_textbox.ResetIndicators();
				}
			}
		}

		protected override void RefreshCtrlList()
		{			
			// Clearing first keeps repeated calls from duplicating entries; an unreadable control
			// ends with an empty list, so CtrlItemCount is 0 and the tooltip fallback is off.
			_items.Clear();
			if (IsReadable && m_useList != null && m_useList.Length > 0)
			{
				for (int i = 0; i < m_useList.Length; i++)
				{
					_items.Add(m_useList[i].Label);
				}				
			}
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// For a 121x21 control: buttonWidth=(int)15.75-2=13 and buttonHeight=17, so the button
			// is at (106,2) and the text box is 108x21.
			int buttonWidth = (int)(this.Height * 0.75f) - 2, buttonHeight = this.Height - (2 * 2);
			_buttonRect = new Rectangle(this.Width - buttonWidth - (2), 2, buttonWidth, buttonHeight);
			_textbox.Size = new Size(this.Width - buttonWidth, this.Height);
		}

		#endregion

		#region User response
		public void UpdateStateVariable()
		{
			bool match = false;
			// Trimmed text is compared to each label ignoring case, and the first match wins; its
			// Value is written only if it differs from SVString or the control is in mixed state.
			string str = _textbox.Text.Trim();
			if (m_useList != null && m_useList.Length > 0)
			{
				for (int i = 0; i < m_useList.Length; i++)
				{
					if (String.Compare(m_useList[i].Label, str, true) == 0)
					{
						if ((SVString != m_useList[i].Value) || (MixedState))
						{							
							SVString = m_useList[i].Value;
						}
						match = true;
						break;
					}
				}
			}

			// Text that matches no label is replaced by the current state-variable string, so free
			// text never stays on screen.
			if (!match)
			{
				_textbox.Text = SVString;
				InvalidateEx();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (IsWriteable && (e.Button == MouseButtons.Left) && (!IsControlLeftClicked()))
			{
				// In DropDownList the whole control acts as the button; otherwise only presses at
				// or right of the button's left edge do.
				if ((_comboStyle == System.Windows.Forms.ComboBoxStyle.DropDownList) || (e.X >= _buttonRect.X))
				{
					// A press during teardown only clears the flag, so the click that closed the
					// popup does not open it again.
					if (!_inTeardown)
					{
						_mouseDown = MouseDownState.Button;
						SpawnDropdown();
					}
					else
					{
						_inTeardown = false;
					}
				}
				else
				{
					_mouseDown = MouseDownState.Text;
					_inDoubleMouse = false;
					_textbox.OnMouseDown(e);
				}
			}
		}

		private void SpawnDropdown()
		{
			// The popup list gets this control as owner plus the same items, values, font and
			// ValueChanged handler, so picking an entry goes through the same state variable.
			SingleControlForm form = new SingleControlForm();
			TeltaNexListBox child = new TeltaNexListBox(this);
			child.StateVariableItems = StateVariableItems;
			child.ValueArray = ValueArray;
			child.Font = Font;
			// A transparent background would leave the popup unreadable, so white is used instead.
			child.BackColor = (BackColor == Color.Transparent) ? Color.White : BackColor;
			child.ForeColor = this.ForeColor;
			child.Location = Point.Empty;
			child.Size = new Size(Width, child.IdealHeight);
			child.ValueChanged = ValueChanged;
			
			Point pos = Parent.PointToScreen(Location);
			Screen primaryScreen = Screen.PrimaryScreen;

			// Opens below the control if it fits inside the primary screen's height, otherwise
			// above; for example, screen Y 700, height 21 and list 200 give 921 ≥ 768, so the form
			// goes to Y 500.
			if ((pos.Y + Height + child.Height) < primaryScreen.Bounds.Height)
				form.Location = new Point(pos.X, pos.Y + Height);
			else
				form.Location = new Point(pos.X, pos.Y - child.Height);

			form.Controls.Add(child);
			child.Show();
			form.Show();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			// The mouse-up reaches the text box only if the press began in the text and was not
			// part of a double-click; the state then resets for the next press.
			if ((_mouseDown == MouseDownState.Text) && (!_inDoubleMouse))
			{
				_textbox.OnMouseUp(e);
			}
			_mouseDown = MouseDownState.None;
		}
		
		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			if ((_mouseDown == MouseDownState.Text) && (!_inDoubleMouse))
			{
				// Losing capture ends a text drag the same way a mouse-up would, but with no event
				// arguments.
				_textbox.OnMouseUp(null);
			}
			_mouseDown = MouseDownState.None;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_mouseDown == MouseDownState.Text)
			{
				_textbox.OnMouseMove(e);
			}
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (_comboStyle != System.Windows.Forms.ComboBoxStyle.DropDownList)
			{
				// DropDownList has no editable text, so double-clicks are passed on only in the
				// other styles.
				_inDoubleMouse = true;
				_textbox.OnMouseDoubleClick(e);
			}
		}

		private void UpdateToolDynamicTooltip()
		{
			// Re-sends the tooltip on mouse enter so the parent form shows the label of the
			// current selection, which ToolTipText may derive.
			if (IsReadable && !string.IsNullOrEmpty(ToolTipText))
			{
				TeltaNexControlForm form = ParentForm as TeltaNexControlForm;
				if (form != null)
				{
					form.SetToolTipText(this, ToolTipText);
				}
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			UpdateToolDynamicTooltip();
			base.OnMouseEnter(e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (IsWriteable)
			{
				// Up and Down move the selection one step and stop at the ends; for example, Down
				// from -1 selects 0 when items exist. Both keys are consumed even at the limits,
				// so they never move focus.
				if (keyData == Keys.Up)
				{
					if (_selectedIdx > 0)
						SelectedIndex = _selectedIdx - 1;

					return true;
				}
				else if (keyData == Keys.Down)
				{
					if (_selectedIdx < (_items.Count - 1))
						SelectedIndex = _selectedIdx + 1;

					return true;
				}

				// Other dialog keys go to the editable text box first, and to the base class only
				// if it does not handle them.
				if (_comboStyle != System.Windows.Forms.ComboBoxStyle.DropDownList)
				{
					if (_textbox.ProcessDialogKey(keyData))
						return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Typed characters edit the text only in the editable styles and only when the control
			// is writeable.
			if ((_comboStyle != System.Windows.Forms.ComboBoxStyle.DropDownList) && IsWriteable)
				_textbox.OnKeyPress(e);

			base.OnKeyPress(e);
		}
		
		protected override void OnEnter(EventArgs e)
		{
			// DropDownList has no caret, so it repaints to show its focus rectangle instead.
			if (_comboStyle != System.Windows.Forms.ComboBoxStyle.DropDownList)
				_textbox.OnEnter(e);
			else
				InvalidateEx();

			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			// Only DropDown style commits typed text on leave; the other styles repaint, which
			// removes the DropDownList focus rectangle.
			if (_comboStyle == System.Windows.Forms.ComboBoxStyle.DropDown)
			{
				_textbox.OnLeave(e);
				base.OnLeave(e);

				UpdateStateVariable();
			}
			else
			{
				base.OnLeave(e);
				InvalidateEx();
			}
		}
		#endregion

		public override void SetupContextMenu()
		{
			base.SetupContextMenu();
			// The text box adds its edit items to the menu only when an editable text area is
			// shown.
			if (_comboStyle != System.Windows.Forms.ComboBoxStyle.DropDownList)
			{
				_textbox.SetupContextMenu(_contexMenuStrip);
			}
			
		}

		public override System.Collections.ArrayList HiddenProperties
		{
			get
			{
				// Adds these property names to the list returned by the base class.
				System.Collections.ArrayList list = base.HiddenProperties;				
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

		#region Save and load
		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			// Style is saved as the enum name, which ReadProperties parses back with ToEnum.
			h.Add("Style", (_comboStyle).ToString());
			h.Add("Version", Version.ToString());			
			h.Add("SelectedItemColor", Utils.Safe.FromColor(SelectedItemColor));			
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			// The current values are passed as fallbacks; the style goes through its setter, which
			// repaints, while the color is assigned straight to the field.
			DropDownStyle = (System.Windows.Forms.ComboBoxStyle)Utils.Safe.ToEnum(typeof(System.Windows.Forms.ComboBoxStyle), h["Style"], DropDownStyle);			
			_selectedItemColor = Utils.Safe.ToColor(h["SelectedItemColor"], _selectedItemColor);
		}
		#endregion

		public override void MorphMe(TeltaNexControl srcCtrl)
		{
			base.MorphMe(srcCtrl);
			// A morphed control always ends up in DropDown style, whatever the source control
			// used.
			DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
		}
		#region IHProHasTextBoxComp Members

		/// <summary>
		/// Returns a new Graphics for this control; the caller owns it and should dispose it.
		/// </summary>
		Graphics IHProHasTextBoxComp.CreateGraphics()
		{
			return this.CreateGraphics();
		}

		#endregion
	}
}
