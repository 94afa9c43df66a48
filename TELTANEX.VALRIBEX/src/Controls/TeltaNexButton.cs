/*
 * Turns a press into a write plus a run of system functions, and paints the button for both full
 * and fast redraws. A left press arms the button only when a click could do something. _pressed is
 * the one piece of state shared by the mouse handlers and DrawFast: it sinks the face and shifts
 * the label. The click itself happens on release over the control or on Space or Enter, and always
 * goes through PerformClick. OnString travels through WriteProperties and ReadProperties as a
 * Hashtable entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// A plain push button: a click writes OnString to its parameters (when it has any) and then
	/// runs its system functions in order. It shows its Text on a raised face that sinks while
	/// pressed.
	/// </summary>
	[Designer(typeof(TeltaNexBaseDesigner))]
	public class TeltaNexButton : TeltaNexSVControl, IDrawFastControl
	{
		/// <summary>
		/// Never null, because the OnString setter turns null into an empty string; PerformClick
		/// relies on this when it reads Length.
		/// </summary>
		private string _onString = "";
		/// <summary>
		/// Never null either, because the setter swaps null for an empty list; CanClick and
		/// PerformClick read Count and iterate without checks.
		/// </summary>
		private List<SystemFunction> _systemFunctions = new List<SystemFunction>();
		/// <summary>
		/// True from an armed left press until release or loss of capture; DrawFast reads it to
		/// draw the pushed face and to move the text by one pixel.
		/// </summary>
		private bool _pressed;

		public TeltaNexButton()
		{
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			_controlType = eControlCompatibility.Numeric | eControlCompatibility.Text;
			_SupportedMorphTypes = new Type[] { typeof(TeltaNexOnOffButton), typeof(TeltaNexMomentaryButton), typeof(TeltaNexCheckBox), typeof(TeltaNexBtnList), typeof(TeltaNexOnOffSystemButton) };

			BackColor = SystemColors.Control;
			ForeColor = SystemColors.ControlText;
			Font = new Font("Microsoft Sans Serif", 8);
			Size = new Size(75, 23);
			Text = "Button";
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
			get { return "Button"; }
		}

		/// <summary>
		/// The value a click writes to the parameters.
		/// </summary>
		[DefaultValue("")]
		[Category("\t\t\t\t\t\tParameters")]
		[DisplayName("On Value")]
		[Description("The value written to the parameters when the button is clicked.")]
		public string OnString
		{
			get { return _onString; }
			set { _onString = value == null ? "" : value; }
		}

		/// <summary>
		/// The system functions a click runs, in order.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<SystemFunction> SystemFunctions
		{
			get { return _systemFunctions; }
			set { _systemFunctions = value == null ? new List<SystemFunction>() : value; }
		}

		/// <summary>
		/// The button's label.
		/// </summary>
		[Category("Text Attributes")]
		[DisplayName("Text")]
		[Description("The text on the button.")]
		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				// The label is painted by DrawFast, so a new Text needs a redraw to show.
				InvalidateEx();
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Builds the whole picture in an off-screen bitmap the size of the control (background,
		/// face and text, then highlight) and copies it unscaled in one step; the bitmap and its
		/// Graphics are disposed after the copy.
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
			// In design mode no background fill is drawn here, only the face, text and icons.
			if (!DesignMode)
			{
				if (MouseHovering)
				{
					// A hovered button gets its background drawn with a highlight amount of 0.05
					// instead of the plain fill.
					DrawFastBackgroundHighlighted(dc, 0.05f);
				}
				else
				{
					DrawFastBackground(dc);
				}
			}

			DrawButton(dc, ClientRectangle, _pressed ? ButtonState.Pushed : ButtonState.Normal);

			Rectangle textRect = ClientRectangle;
			if (_pressed)
			{
				// Moving the text one pixel right and down while pressed keeps it in step with the
				// sunk face.
				textRect.Offset(1, 1);
			}
			// The colour goes through AdjustColor with greyMatrix; the text is centred both ways
			// and wraps at word breaks, and NoPrefix makes an ampersand show as itself instead of
			// underlining the next letter.
			TextRenderer.DrawText(dc, Text, Font, textRect, AdjustColor(ForeColor, greyMatrix),
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);

			// Unless OverrideAlert is set, an attached control gets AlertIcon and a detached one
			// AlertIconRed at (2, 2); any other attach mode draws no icon.
			if (!OverrideAlert)
			{
				if (_controlAttachMode == ControlAttachMode.Attached)
				{
					dc.DrawImage(AlertIcon, 2, 2);
				}
				else if (_controlAttachMode == ControlAttachMode.Detached)
				{
					dc.DrawImage(AlertIconRed, 2, 2);
				}
			}
		}

		#endregion

		#region Clicking

		private bool CanClick
		{
			// A writable parameter counts even when OnString is empty, in which case a click
			// writes nothing. With neither a writable parameter nor any system function, the
			// button neither sinks nor reacts to keys.
			get { return (HasStateVariables && IsWriteable) || _systemFunctions.Count > 0; }
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only a left press that is not a control-left-click arms the button, and never in
			// design mode.
			if (e.Button == MouseButtons.Left && !IsControlLeftClicked() && CanClick && !DesignMode)
			{
				_pressed = true;
				InvalidateEx();
			}
		}

		/// <summary>
		/// Releasing over the button clicks it; releasing elsewhere only lets it up.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (_pressed)
			{
				_pressed = false;
				InvalidateEx();
				// e.Location is in client coordinates, so releasing after dragging off the button
				// lets it up without a click.
				if (ClientRectangle.Contains(e.Location))
				{
					PerformClick();
				}
			}
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			// Losing capture while pressed lets the button up; with _pressed cleared, a later
			// OnMouseUp cannot click.
			if (_pressed && !Capture)
			{
				_pressed = false;
				InvalidateEx();
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Space and Enter click at once through PerformClick, with no pushed frame drawn, and
			// returning true stops the key here; other keys, or any key while CanClick is false,
			// go to the base.
			if ((keyData == Keys.Space || keyData == Keys.Enter) && CanClick)
			{
				PerformClick();
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Writes OnString to the parameters, then runs the system functions; a function that
		/// fails is logged and the rest still run.
		/// </summary>
		public void PerformClick()
		{
			// An empty OnString writes nothing, so a button that has only system functions leaves
			// its parameters unchanged.
			if (HasStateVariables && IsWriteable && _onString.Length > 0)
			{
				SVString = _onString;
			}
			// Iterating a ToArray copy means the run uses the list as it was at the start, even if
			// a function changes SystemFunctions.
			foreach (SystemFunction sf in _systemFunctions.ToArray())
			{
				try
				{
					sf.Execute();
				}
				catch (Exception ex)
				{
					// The exception is logged and not passed on, so one failing function does not
					// stop the ones after it.
					TeltaNexLog.Log(ex);
				}
			}
		}

		#endregion

		#region Serialization

		public override ArrayList HiddenProperties
		{
			get
			{
				// Extends the list that comes from the base class with the names this control
				// adds.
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
				return list;
			}
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			// Only OnString and Version are added on top of what the base writes; Version goes in
			// as its string form.
			h.Add("OnString", _onString);
			h.Add("Version", Version.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			// Going through the OnString setter means a null result becomes an empty string; the
			// current value is passed as Safe.ToString's second argument.
			OnString = Safe.ToString(h["OnString"], _onString);
		}

		#endregion
	}
}
