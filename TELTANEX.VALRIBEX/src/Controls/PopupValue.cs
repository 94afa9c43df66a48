using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// A small borderless window that shows a control's value while the user drags it (the
	/// knob's and fader's "popup value"). It is placed at PopupLocation relative to the control,
	/// follows the value while it is shown, and fades away when FadeOut is called.
	/// </summary>
	public partial class PopupValue : Form
	{
		/// <summary>Opacity taken off per fade step (one timer tick).</summary>
		private const double FADE_STEP = 0.15;
		/// <summary>Ticks the value stays fully shown after FadeOut before it starts to fade.</summary>
		private const int FADE_HOLD_TICKS = 8;
		/// <summary>Space in pixels between the window edge and the text.</summary>
		private const int TEXT_MARGIN = 3;

		private TeltaNexSVControl _control;
		private PointF _popupLocation;
		private bool _fading;
		private int _holdTicks;

		public PopupValue()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Creates the popup for a control, placed at location (see PopupLocation).
		/// </summary>
		public PopupValue(TeltaNexSVControl control, PointF location)
			: this()
		{
			_control = control;
			_popupLocation = location;
			if (_control != null)
			{
				Font = _control.Font;
				_control.Disposed += new EventHandler(Control_Disposed);
			}
		}

		/// <summary>
		/// Where the popup's top-left corner goes, relative to the control's top-left corner and
		/// in units of the control's width and height: (0, 0) is the control's own corner,
		/// (1, 0) its top-right corner, (0, 1) just below it, (0.5, -0.5) above its middle.
		/// </summary>
		public PointF PopupLocation
		{
			get { return _popupLocation; }
			set { _popupLocation = value; }
		}

		/// <summary>
		/// The popup never takes the focus from the control being dragged.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		/// <summary>
		/// Shows the control's current value.
		/// </summary>
		public void UpdateValue()
		{
			UpdateValue(_control != null ? _control.SVString : "");
		}

		/// <summary>
		/// Shows the given text and sizes the window to it.
		/// </summary>
		private void UpdateValue(string text)
		{
			string shown = text == null ? "" : text;
			if (_valueLabel.Text != shown)
			{
				_valueLabel.Text = shown;
				Size textSize = TextRenderer.MeasureText(shown.Length == 0 ? " " : shown, Font);
				ClientSize = new Size(textSize.Width + 2 * TEXT_MARGIN, textSize.Height + 2 * TEXT_MARGIN);
				if (Visible)
				{
					PlaceByControl();
				}
			}
		}

		/// <summary>
		/// Shows the popup at full opacity beside the control, stopping any fade under way.
		/// </summary>
		public new void Show()
		{
			_fading = false;
			PlaceByControl();
			try
			{
				Opacity = 1.0;
			}
			catch (Exception)
			{
				// Opacity is not supported on every platform; the popup then simply hides.
			}
			if (!Visible)
			{
				base.Show();
			}
			_timer.Start();
		}

		/// <summary>
		/// Leaves the value up for a moment, then fades the popup out over a few hundred
		/// milliseconds and hides it.
		/// </summary>
		public void FadeOut()
		{
			if (Visible)
			{
				_fading = true;
				_holdTicks = FADE_HOLD_TICKS;
				_timer.Start();
			}
		}

		private void PlaceByControl()
		{
			if (_control == null || _control.IsDisposed)
			{
				return;
			}
			Point corner = _control.PointToScreen(Point.Empty);
			int x = corner.X + (int)Math.Round(_popupLocation.X * _control.Width);
			int y = corner.Y + (int)Math.Round(_popupLocation.Y * _control.Height);
			Rectangle screen = Screen.FromPoint(corner).WorkingArea;
			x = Math.Max(screen.Left, Math.Min(x, screen.Right - Width));
			y = Math.Max(screen.Top, Math.Min(y, screen.Bottom - Height));
			Location = new Point(x, y);
		}

		/// <summary>
		/// While shown, keeps the text up to date; while fading, lowers the opacity until the
		/// popup hides.
		/// </summary>
		private void Timer_Tick(object sender, EventArgs e)
		{
			if (_control == null || _control.IsDisposed)
			{
				_timer.Stop();
				Hide();
				return;
			}
			if (_fading && _holdTicks > 0)
			{
				_holdTicks--;
				UpdateValue();
				return;
			}
			if (_fading)
			{
				double opacity = Opacity - FADE_STEP;
				if (opacity <= 0.0)
				{
					_fading = false;
					_timer.Stop();
					Hide();
					return;
				}
				try
				{
					Opacity = opacity;
				}
				catch (Exception)
				{
					_fading = false;
					_timer.Stop();
					Hide();
				}
				return;
			}
			UpdateValue();
		}

		private void Control_Disposed(object sender, EventArgs e)
		{
			_control.Disposed -= new EventHandler(Control_Disposed);
			_timer.Stop();
			_control = null;
			Dispose();
		}
	}
}
