using System;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// A small text entry that opens under a control when the user starts typing a value on it
	/// (the rotary encoder opens it on a numeric key). Enter gives the typed text to the control
	/// through SetSVValue, which checks and writes it; Escape, or clicking elsewhere, closes it
	/// without a change.
	/// </summary>
	public partial class PopupText : Form
	{
		private TeltaNexSVControl _control;

		public PopupText()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Creates the entry for a control, starting with initialText (the key already typed) and
		/// the caret after it.
		/// </summary>
		public PopupText(TeltaNexSVControl control, string initialText)
			: this()
		{
			_control = control;
			_textBox.Text = initialText == null ? "" : initialText;
			if (_control != null)
			{
				_textBox.Font = _control.Font;
				ClientSize = new Size(Math.Max(ClientSize.Width, _control.Width), _textBox.PreferredHeight);
			}
		}

		/// <summary>
		/// Places the entry just under the control, on screen, with the caret at the end.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (_control != null && !_control.IsDisposed)
			{
				Point p = _control.PointToScreen(new Point(0, _control.Height));
				Rectangle screen = Screen.FromPoint(p).WorkingArea;
				p.X = Math.Max(screen.Left, Math.Min(p.X, screen.Right - Width));
				if (p.Y + Height > screen.Bottom)
				{
					p.Y = _control.PointToScreen(Point.Empty).Y - Height;
				}
				Location = p;
			}
			_textBox.SelectionStart = _textBox.Text.Length;
			_textBox.SelectionLength = 0;
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				Commit();
			}
			else if (e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Gives the text to the control and closes; empty text changes nothing.
		/// </summary>
		private void Commit()
		{
			string text = _textBox.Text.Trim();
			if (text.Length > 0 && _control != null && !_control.IsDisposed)
			{
				try
				{
					_control.SetSVValue(text);
				}
				catch (Exception ex)
				{
					// A text that is no value leaves the parameter as it was.
					TeltaNexLog.Log(ex);
				}
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Clicking elsewhere closes the entry without a change.
		/// </summary>
		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (Visible && DialogResult == DialogResult.None)
			{
				DialogResult = DialogResult.Cancel;
			}
		}
	}
}
