using System;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// A single-line text editor that lives inside another control and is drawn by it. The owner
	/// places it (Location, Size), passes on its mouse, key and focus events, and calls DrawFast
	/// from its own drawing, so the editor needs no window of its own. It keeps a caret and a
	/// selection, edits the text on typing, Backspace, Delete and the clipboard keys, scrolls
	/// long text so the caret stays in view, and on Enter asks the owner to commit the text
	/// (owner.UpdateStateVariable, which validates it and sets SVString). Escape puts back the
	/// text the owner last set.
	/// </summary>
	public class TextBoxComp
	{
		/// <summary>Space in pixels between the inner edge of the border and the text.</summary>
		private const int TEXT_PADDING = 1;

		private IHProHasTextBoxComp _owner;
		private int _border;

		private string _text = "";
		private string _ownerText = "";
		private int _caret;
		private int _anchor;
		private int _scrollX;
		private bool _focused;
		private bool _mouseSelecting;

		private HorizontalAlignment _textAlign = HorizontalAlignment.Left;
		private Border3DStyle _border3DStyle = Border3DStyle.Flat;
		private Color _backColor = Color.White;
		private Color _foreColor = Color.Black;
		private Font _font = Control.DefaultFont;
		private Point _location = Point.Empty;
		private Size _size = new Size(100, 20);
		private bool _greyed;
		private bool _isWriteable = true;

		/// <summary>
		/// Creates the editor for an owner; border is the inset, in pixels, between the editor's
		/// outer rectangle and its text area.
		/// </summary>
		public TextBoxComp(IHProHasTextBoxComp owner, int border)
		{
			_owner = owner;
			_border = Math.Max(0, border);
		}

		#region Properties

		/// <summary>
		/// Horizontal alignment of text that fits; longer text always starts at the left and
		/// scrolls.
		/// </summary>
		public HorizontalAlignment TextAlign
		{
			get { return _textAlign; }
			set { _textAlign = value; }
		}

		/// <summary>
		/// Border drawn round the editor; Flat draws none.
		/// </summary>
		public Border3DStyle Border3DStyle
		{
			get { return _border3DStyle; }
			set { _border3DStyle = value; }
		}

		/// <summary>
		/// Fill of the editor; Transparent leaves what the owner drew underneath.
		/// </summary>
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		public Color ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}

		public Font Font
		{
			get { return _font; }
			set { _font = value == null ? Control.DefaultFont : value; }
		}

		/// <summary>
		/// Top-left corner of the editor in the owner's client coordinates.
		/// </summary>
		public Point Location
		{
			get { return _location; }
			set { _location = value; }
		}

		/// <summary>
		/// Outer size of the editor, border included.
		/// </summary>
		public Size Size
		{
			get { return _size; }
			set { _size = value; }
		}

		/// <summary>
		/// The inset, in pixels, between the outer rectangle and the text area.
		/// </summary>
		public int Border
		{
			get { return _border; }
		}

		/// <summary>
		/// The text. Setting it (the owner showing a value) drops any selection, puts the caret at
		/// the end and remembers the text for Escape.
		/// </summary>
		public string Text
		{
			get { return _text; }
			set
			{
				_text = value == null ? "" : value;
				_ownerText = _text;
				_caret = _text.Length;
				_anchor = _caret;
				_scrollX = 0;
			}
		}

		/// <summary>
		/// Number of selected characters.
		/// </summary>
		public int SelectionLength
		{
			get { return Math.Abs(_caret - _anchor); }
		}

		/// <summary>
		/// While greyed, no caret or selection is drawn and the text cannot be edited.
		/// </summary>
		public bool Greyed
		{
			get { return _greyed; }
			set { _greyed = value; }
		}

		/// <summary>
		/// Whether the text may be edited; the owner's own IsWriteable must allow it as well.
		/// </summary>
		public bool IsWriteable
		{
			get { return _isWriteable; }
			set { _isWriteable = value; }
		}

		private bool CanEdit
		{
			get { return _isWriteable && !_greyed && _owner.IsWriteable; }
		}

		private int SelectionStart
		{
			get { return Math.Min(_caret, _anchor); }
		}

		/// <summary>
		/// The area the text is drawn in: the outer rectangle less the border.
		/// </summary>
		private Rectangle TextRectangle
		{
			get
			{
				Rectangle r = new Rectangle(_location, _size);
				r.Inflate(-_border, -_border);
				return r;
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws the editor into the owner's graphics: fill, border, text, selection and, while
		/// focused, the caret.
		/// </summary>
		public void DrawFast(Graphics g)
		{
			Rectangle outer = new Rectangle(_location, _size);
			if (outer.Width <= 0 || outer.Height <= 0)
			{
				return;
			}

			if (_backColor.A > 0)
			{
				using (SolidBrush back = new SolidBrush(_backColor))
				{
					g.FillRectangle(back, outer);
				}
			}
			if (_border3DStyle != Border3DStyle.Flat)
			{
				ControlPaint.DrawBorder3D(g, outer, _border3DStyle);
			}

			Rectangle inner = TextRectangle;
			if (inner.Width <= 0 || inner.Height <= 0)
			{
				return;
			}

			Region oldClip = g.Clip;
			g.SetClip(inner, System.Drawing.Drawing2D.CombineMode.Intersect);
			using (StringFormat format = CreateFormat())
			{
				float x = TextOriginX(g, format);
				float y = inner.Top + (inner.Height - _font.GetHeight(g)) / 2f;

				using (SolidBrush fore = new SolidBrush(_foreColor))
				{
					g.DrawString(_text, _font, fore, x, y, format);
				}

				bool showEditing = _focused && !_greyed;
				if (showEditing && SelectionLength > 0)
				{
					int start = SelectionStart;
					string selected = _text.Substring(start, SelectionLength);
					float x0 = x + MeasureWidth(g, _text.Substring(0, start), format);
					float x1 = x0 + MeasureWidth(g, selected, format);
					RectangleF selRect = new RectangleF(x0, inner.Top + 1, x1 - x0, inner.Height - 2);
					g.FillRectangle(SystemBrushes.Highlight, selRect);
					g.DrawString(selected, _font, SystemBrushes.HighlightText, x0, y, format);
				}
				else if (showEditing && CanEdit)
				{
					float cx = x + MeasureWidth(g, _text.Substring(0, _caret), format);
					using (Pen caretPen = new Pen(_foreColor))
					{
						g.DrawLine(caretPen, cx, inner.Top + 2, cx, inner.Bottom - 3);
					}
				}
			}
			g.Clip = oldClip;
			oldClip.Dispose();
		}

		/// <summary>
		/// Typographic format with trailing spaces measured, so measured and drawn widths agree.
		/// </summary>
		private static StringFormat CreateFormat()
		{
			StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			return format;
		}

		private float MeasureWidth(Graphics g, string s, StringFormat format)
		{
			if (string.IsNullOrEmpty(s))
			{
				return 0f;
			}
			return g.MeasureString(s, _font, PointF.Empty, format).Width;
		}

		/// <summary>
		/// Left edge of the text: aligned when the text fits, otherwise scrolled so the caret
		/// stays inside the text area.
		/// </summary>
		private float TextOriginX(Graphics g, StringFormat format)
		{
			Rectangle inner = TextRectangle;
			int room = inner.Width - 2 * TEXT_PADDING;
			float textWidth = MeasureWidth(g, _text, format);

			if (textWidth <= room)
			{
				_scrollX = 0;
				switch (_textAlign)
				{
					case HorizontalAlignment.Right:
						return inner.Right - TEXT_PADDING - textWidth;
					case HorizontalAlignment.Center:
						return inner.Left + (inner.Width - textWidth) / 2f;
					default:
						return inner.Left + TEXT_PADDING;
				}
			}

			float caretX = MeasureWidth(g, _text.Substring(0, _caret), format);
			if (caretX - _scrollX > room)
			{
				_scrollX = (int)Math.Ceiling(caretX - room);
			}
			else if (caretX - _scrollX < 0)
			{
				_scrollX = (int)caretX;
			}
			_scrollX = Math.Max(0, Math.Min(_scrollX, (int)Math.Ceiling(textWidth - room)));
			return inner.Left + TEXT_PADDING - _scrollX;
		}

		/// <summary>
		/// The character boundary nearest to an x position in the owner's client coordinates.
		/// </summary>
		private int IndexFromX(int x)
		{
			Graphics g = null;
			try
			{
				g = _owner.CreateGraphics();
				using (StringFormat format = CreateFormat())
				{
					float origin = TextOriginX(g, format);
					float previous = origin;
					for (int i = 1; i <= _text.Length; i++)
					{
						float edge = origin + MeasureWidth(g, _text.Substring(0, i), format);
						if (x < (previous + edge) / 2f)
						{
							return i - 1;
						}
						previous = edge;
					}
				}
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(ex);
			}
			finally
			{
				if (g != null)
				{
					g.Dispose();
				}
			}
			return _text.Length;
		}

		private void Redraw()
		{
			_owner.InvalidateEx();
		}

		#endregion

		#region Editing

		/// <summary>
		/// Drops the selection and puts the caret at the end of the text, as after the owner
		/// changed the value by other means.
		/// </summary>
		public void ResetIndicators()
		{
			_caret = _text.Length;
			_anchor = _caret;
			_scrollX = 0;
			_mouseSelecting = false;
		}

		private void MoveCaret(int index, bool extend)
		{
			_caret = Math.Max(0, Math.Min(_text.Length, index));
			if (!extend)
			{
				_anchor = _caret;
			}
			Redraw();
		}

		private void SelectAll()
		{
			_anchor = 0;
			_caret = _text.Length;
			Redraw();
		}

		/// <summary>
		/// Replaces the selection (or inserts at the caret) with the given text.
		/// </summary>
		private void ReplaceSelection(string s)
		{
			int start = SelectionStart;
			_text = _text.Remove(start, SelectionLength).Insert(start, s);
			_caret = start + s.Length;
			_anchor = _caret;
			Redraw();
		}

		private void DeleteBack()
		{
			if (SelectionLength > 0)
			{
				ReplaceSelection("");
			}
			else if (_caret > 0)
			{
				_text = _text.Remove(_caret - 1, 1);
				_caret--;
				_anchor = _caret;
				Redraw();
			}
		}

		private void DeleteForward()
		{
			if (SelectionLength > 0)
			{
				ReplaceSelection("");
			}
			else if (_caret < _text.Length)
			{
				_text = _text.Remove(_caret, 1);
				Redraw();
			}
		}

		private void Copy()
		{
			if (SelectionLength > 0)
			{
				try
				{
					Clipboard.SetText(_text.Substring(SelectionStart, SelectionLength));
				}
				catch (Exception ex)
				{
					TeltaNexLog.Log(ex);
				}
			}
		}

		private void Cut()
		{
			if (SelectionLength > 0 && CanEdit)
			{
				Copy();
				ReplaceSelection("");
			}
		}

		private void Paste()
		{
			if (!CanEdit)
			{
				return;
			}
			try
			{
				if (Clipboard.ContainsText())
				{
					// Single line: line breaks and tabs from the clipboard become spaces.
					string s = Clipboard.GetText().Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ').Replace('\t', ' ');
					ReplaceSelection(s);
				}
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(ex);
			}
		}

		/// <summary>
		/// Start of the word left of the caret (words are runs of non-blank characters).
		/// </summary>
		private int WordLeft(int index)
		{
			int i = index;
			while (i > 0 && char.IsWhiteSpace(_text[i - 1]))
			{
				i--;
			}
			while (i > 0 && !char.IsWhiteSpace(_text[i - 1]))
			{
				i--;
			}
			return i;
		}

		/// <summary>
		/// End of the word right of the caret.
		/// </summary>
		private int WordRight(int index)
		{
			int i = index;
			while (i < _text.Length && !char.IsWhiteSpace(_text[i]))
			{
				i++;
			}
			while (i < _text.Length && char.IsWhiteSpace(_text[i]))
			{
				i++;
			}
			return i;
		}

		#endregion

		#region Events passed on by the owner

		/// <summary>
		/// Places the caret at the click (Shift extends the selection) and starts a drag
		/// selection.
		/// </summary>
		public void OnMouseDown(MouseEventArgs e)
		{
			if (e == null || e.Button != MouseButtons.Left)
			{
				return;
			}
			bool extend = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
			MoveCaret(IndexFromX(e.X), extend);
			_mouseSelecting = true;
		}

		/// <summary>
		/// Extends the selection while the button is held. e may be null when the owner lost the
		/// mouse capture.
		/// </summary>
		public void OnMouseMove(MouseEventArgs e)
		{
			if (e != null && _mouseSelecting)
			{
				int index = IndexFromX(e.X);
				if (index != _caret)
				{
					MoveCaret(index, true);
				}
			}
		}

		/// <summary>
		/// Ends a drag selection; e may be null when the owner lost the mouse capture.
		/// </summary>
		public void OnMouseUp(MouseEventArgs e)
		{
			_mouseSelecting = false;
		}

		/// <summary>
		/// Selects the word under the mouse.
		/// </summary>
		public void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (e == null)
			{
				return;
			}
			int index = IndexFromX(e.X);
			int start = index;
			int end = index;
			while (start > 0 && !char.IsWhiteSpace(_text[start - 1]))
			{
				start--;
			}
			while (end < _text.Length && !char.IsWhiteSpace(_text[end]))
			{
				end++;
			}
			_anchor = start;
			_caret = end;
			_mouseSelecting = false;
			Redraw();
		}

		/// <summary>
		/// Handles the caret, deletion, clipboard, Enter and Escape keys. Returns true when the
		/// key was used; Up, Down, Tab and the rest are left to the owner.
		/// </summary>
		public bool ProcessDialogKey(Keys keyData)
		{
			Keys key = keyData & Keys.KeyCode;
			bool shift = (keyData & Keys.Shift) == Keys.Shift;
			bool control = (keyData & Keys.Control) == Keys.Control;
			if ((keyData & Keys.Alt) == Keys.Alt)
			{
				return false;
			}

			switch (key)
			{
				case Keys.Left:
					if (!shift && SelectionLength > 0)
					{
						MoveCaret(SelectionStart, false);
					}
					else
					{
						MoveCaret(control ? WordLeft(_caret) : _caret - 1, shift);
					}
					return true;
				case Keys.Right:
					if (!shift && SelectionLength > 0)
					{
						MoveCaret(SelectionStart + SelectionLength, false);
					}
					else
					{
						MoveCaret(control ? WordRight(_caret) : _caret + 1, shift);
					}
					return true;
				case Keys.Home:
					MoveCaret(0, shift);
					return true;
				case Keys.End:
					MoveCaret(_text.Length, shift);
					return true;
				case Keys.Delete:
					if (!CanEdit)
					{
						return false;
					}
					if (shift)
					{
						Cut();
					}
					else
					{
						DeleteForward();
					}
					return true;
				case Keys.Insert:
					if (shift)
					{
						Paste();
						return true;
					}
					if (control)
					{
						Copy();
						return true;
					}
					return false;
				case Keys.Enter:
					if (!CanEdit)
					{
						return false;
					}
					// The owner validates the text and writes it, then shows the result through
					// Text; the whole text is selected so the next entry replaces it.
					_owner.UpdateStateVariable();
					SelectAll();
					return true;
				case Keys.Escape:
					if (_text == _ownerText && SelectionLength == 0)
					{
						return false;
					}
					_text = _ownerText;
					ResetIndicators();
					Redraw();
					return true;
				case Keys.A:
					if (control)
					{
						SelectAll();
						return true;
					}
					return false;
				case Keys.C:
					if (control)
					{
						Copy();
						return true;
					}
					return false;
				case Keys.X:
					if (control && CanEdit)
					{
						Cut();
						return true;
					}
					return false;
				case Keys.V:
					if (control && CanEdit)
					{
						Paste();
						return true;
					}
					return false;
			}
			return false;
		}

		/// <summary>
		/// Inserts a typed character, or deletes on Backspace. Other control characters are
		/// ignored.
		/// </summary>
		public void OnKeyPress(KeyPressEventArgs e)
		{
			if (e == null || !CanEdit)
			{
				return;
			}
			if (e.KeyChar == '\b')
			{
				DeleteBack();
				e.Handled = true;
			}
			else if (!char.IsControl(e.KeyChar))
			{
				ReplaceSelection(e.KeyChar.ToString());
				e.Handled = true;
			}
		}

		/// <summary>
		/// The owner got the focus: the caret shows and the whole text is selected, so typing
		/// replaces the value.
		/// </summary>
		public void OnEnter(EventArgs e)
		{
			_focused = true;
			SelectAll();
		}

		/// <summary>
		/// The owner lost the focus: caret and selection go. Committing the text is left to the
		/// owner, which does it right after this call.
		/// </summary>
		public void OnLeave(EventArgs e)
		{
			_focused = false;
			_mouseSelecting = false;
			_anchor = _caret;
			_scrollX = 0;
			Redraw();
		}

		#endregion

		#region Context menu

		/// <summary>
		/// Adds Cut, Copy, Paste, Delete and Select All to the owner's context menu, enabled as
		/// the selection, the clipboard and the write access allow.
		/// </summary>
		public void SetupContextMenu(ContextMenuStrip strip)
		{
			if (strip == null)
			{
				return;
			}
			if (strip.Items.Count > 0)
			{
				strip.Items.Add(new ToolStripSeparator());
			}

			bool hasSelection = SelectionLength > 0 && !_greyed;
			bool canPaste = false;
			try
			{
				canPaste = CanEdit && Clipboard.ContainsText();
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(ex);
			}

			AddMenuItem(strip, "Cut", hasSelection && CanEdit, delegate { Cut(); });
			AddMenuItem(strip, "Copy", hasSelection, delegate { Copy(); });
			AddMenuItem(strip, "Paste", canPaste, delegate { Paste(); });
			AddMenuItem(strip, "Delete", hasSelection && CanEdit, delegate { ReplaceSelection(""); });
			strip.Items.Add(new ToolStripSeparator());
			AddMenuItem(strip, "Select All", _text.Length > 0 && !_greyed, delegate { SelectAll(); });
		}

		private static void AddMenuItem(ContextMenuStrip strip, string text, bool enabled, EventHandler click)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(text);
			item.Enabled = enabled;
			item.Click += click;
			strip.Items.Add(item);
		}

		#endregion
	}
}
