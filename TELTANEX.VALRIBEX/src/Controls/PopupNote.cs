using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// The borderless window a TeltaNexNote shows while its icon is pressed: the note's text lines
	/// on the note's popup colour, PopupWidth by PopupHeight, placed beside the icon in the
	/// direction asked for and kept on the screen.
	/// </summary>
	public partial class PopupNote : Form
	{
		/// <summary>Space in pixels between the window edge and the text.</summary>
		private const int TEXT_MARGIN = 4;

		private TeltaNexNote _note;
		private string[] _lines = new string[0];

		public PopupNote()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Creates the popup for a note; it is disposed together with the note.
		/// </summary>
		public PopupNote(TeltaNexNote note)
			: this()
		{
			_note = note;
			if (_note != null)
			{
				_note.Disposed += new EventHandler(Note_Disposed);
			}
		}

		/// <summary>
		/// The popup never takes the focus from the panel.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		/// <summary>
		/// Takes the lines to show, sizes the window to the note's popup size and places it
		/// beside the note's icon: Right, Left, Up and Down are centred on that side, the four
		/// corner directions touch the icon's corner, and Auto is taken as Right.
		/// </summary>
		public void SetLocation(string[] lines, PopupDirection dir)
		{
			_lines = lines == null ? new string[0] : lines;
			if (_note == null)
			{
				return;
			}

			Size = new Size(_note.PopupWidth, _note.PopupHeight);
			Rectangle icon = _note.Parent != null
				? _note.Parent.RectangleToScreen(_note.Bounds)
				: _note.RectangleToScreen(_note.ClientRectangle);

			int w = Width;
			int h = Height;
			int centreX = icon.Left + (icon.Width - w) / 2;
			int centreY = icon.Top + (icon.Height - h) / 2;
			Point p;
			switch (dir)
			{
				case PopupDirection.Left:
					p = new Point(icon.Left - w, centreY);
					break;
				case PopupDirection.Up:
					p = new Point(centreX, icon.Top - h);
					break;
				case PopupDirection.Down:
					p = new Point(centreX, icon.Bottom);
					break;
				case PopupDirection.UpperLeft:
					p = new Point(icon.Left - w, icon.Top - h);
					break;
				case PopupDirection.UpperRight:
					p = new Point(icon.Right, icon.Top - h);
					break;
				case PopupDirection.LowerLeft:
					p = new Point(icon.Left - w, icon.Bottom);
					break;
				case PopupDirection.LowerRight:
					p = new Point(icon.Right, icon.Bottom);
					break;
				default:
					p = new Point(icon.Right, centreY);
					break;
			}

			// Keep the whole window on the screen the icon is on.
			Rectangle screen = Screen.FromRectangle(icon).WorkingArea;
			p.X = Math.Max(screen.Left, Math.Min(p.X, screen.Right - w));
			p.Y = Math.Max(screen.Top, Math.Min(p.Y, screen.Bottom - h));
			Location = p;
			Invalidate();
		}

		/// <summary>
		/// Draws the lines, wrapped to the width, in the note's font and text colour, inside a
		/// thin frame.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			Rectangle frame = new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
			g.DrawRectangle(SystemPens.ControlDarkDark, frame);

			Font font = _note != null ? _note.Font : Font;
			Color color = _note != null ? _note.ForeColor : ForeColor;
			Rectangle textArea = new Rectangle(TEXT_MARGIN, TEXT_MARGIN,
				ClientSize.Width - 2 * TEXT_MARGIN, ClientSize.Height - 2 * TEXT_MARGIN);
			string text = string.Join(Environment.NewLine, _lines);
			TextRenderer.DrawText(g, text, font, textArea, color,
				TextFormatFlags.Left | TextFormatFlags.Top | TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
		}

		private void Note_Disposed(object sender, EventArgs e)
		{
			_note.Disposed -= new EventHandler(Note_Disposed);
			_note = null;
			Dispose();
		}
	}
}
