using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// A list of items that lives inside another control and is drawn by it. The owner gives it
	/// its size and passes on its mouse and key events; the list draws the visible rows, the
	/// selected row in the owner's selection colour and, when the items do not fit, a scroll bar
	/// on the right. Choosing a row sets owner.SelectedIndex, so the owner writes the value; the
	/// owner's setter puts the index back through SelectedIndex.
	/// </summary>
	public class ListBoxComp
	{
		private IHProHasListBoxComp _owner;
		private int _border;
		private int _scrollWidth;

		private List<DiscreteItem> _items = new List<DiscreteItem>();
		private int _selectedIndex = -1;
		private int _topIndex;
		private int _hoverIndex = -1;
		private bool _mouseHoverHighlight;

		private Color _backColor = Color.White;
		private Color _foreColor = Color.Black;
		private Font _font = Control.DefaultFont;
		private Size _size = new Size(120, 150);

		private bool _draggingThumb;
		private int _thumbGrabOffset;

		/// <summary>
		/// Creates the list for an owner: border is the inset in pixels round the rows,
		/// scrollWidth the width of the scroll bar shown when the rows do not fit (0 for none).
		/// </summary>
		public ListBoxComp(IHProHasListBoxComp owner, int border, int scrollWidth)
		{
			_owner = owner;
			_border = Math.Max(0, border);
			_scrollWidth = Math.Max(0, scrollWidth);
		}

		#region Properties

		/// <summary>
		/// When set, the row under the mouse is highlighted and Up/Down move that highlight
		/// (Enter chooses it), as in a drop-down list.
		/// </summary>
		public bool MouseHoverHighlight
		{
			get { return _mouseHoverHighlight; }
			set { _mouseHoverHighlight = value; _hoverIndex = -1; }
		}

		/// <summary>
		/// The selected row, or -1. Setting it only moves the highlight (and scrolls it into
		/// view); it does not tell the owner.
		/// </summary>
		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				_selectedIndex = (value >= 0 && value < _items.Count) ? value : -1;
				EnsureVisible(_selectedIndex);
			}
		}

		/// <summary>
		/// The rows. A selection past the end of a new list is cleared.
		/// </summary>
		public List<DiscreteItem> Items
		{
			get { return _items; }
			set
			{
				_items = value == null ? new List<DiscreteItem>() : value;
				if (_selectedIndex >= _items.Count)
				{
					_selectedIndex = -1;
				}
				if (_hoverIndex >= _items.Count)
				{
					_hoverIndex = -1;
				}
				ClampTopIndex();
			}
		}

		/// <summary>
		/// Fill of the rows; Transparent leaves what the owner drew underneath.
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

		/// <summary>
		/// Font of the rows; a row is one font height tall.
		/// </summary>
		public Font Font
		{
			get { return _font; }
			set { _font = value == null ? Control.DefaultFont : value; ClampTopIndex(); }
		}

		/// <summary>
		/// Size of the list, the same as the owner's client area.
		/// </summary>
		public Size Size
		{
			get { return _size; }
			set { _size = value; ClampTopIndex(); }
		}

		#endregion

		#region Layout

		private int ItemHeight
		{
			get { return Math.Max(1, _font.Height); }
		}

		/// <summary>
		/// Number of whole rows that fit.
		/// </summary>
		private int VisibleCount
		{
			get { return Math.Max(1, (_size.Height - 2 * _border) / ItemHeight); }
		}

		private bool ScrollBarShown
		{
			get { return _scrollWidth > 0 && _items.Count > VisibleCount; }
		}

		private Rectangle RowArea
		{
			get
			{
				int width = _size.Width - 2 * _border - (ScrollBarShown ? _scrollWidth : 0);
				return new Rectangle(_border, _border, Math.Max(0, width), Math.Max(0, _size.Height - 2 * _border));
			}
		}

		private Rectangle ScrollArea
		{
			get
			{
				return new Rectangle(_size.Width - _border - _scrollWidth, _border, _scrollWidth, Math.Max(0, _size.Height - 2 * _border));
			}
		}

		private Rectangle UpButton
		{
			get
			{
				Rectangle s = ScrollArea;
				return new Rectangle(s.X, s.Y, s.Width, Math.Min(_scrollWidth, s.Height / 2));
			}
		}

		private Rectangle DownButton
		{
			get
			{
				Rectangle s = ScrollArea;
				int h = Math.Min(_scrollWidth, s.Height / 2);
				return new Rectangle(s.X, s.Bottom - h, s.Width, h);
			}
		}

		/// <summary>
		/// The part of the scroll bar the thumb moves in.
		/// </summary>
		private Rectangle Track
		{
			get
			{
				Rectangle up = UpButton;
				Rectangle down = DownButton;
				return new Rectangle(up.X, up.Bottom, up.Width, Math.Max(0, down.Top - up.Bottom));
			}
		}

		private int MaxTopIndex
		{
			get { return Math.Max(0, _items.Count - VisibleCount); }
		}

		private Rectangle Thumb
		{
			get
			{
				Rectangle track = Track;
				int thumbHeight = Math.Max(8, track.Height * VisibleCount / Math.Max(1, _items.Count));
				thumbHeight = Math.Min(track.Height, thumbHeight);
				int travel = track.Height - thumbHeight;
				int y = MaxTopIndex == 0 ? track.Y : track.Y + travel * _topIndex / MaxTopIndex;
				return new Rectangle(track.X, y, track.Width, thumbHeight);
			}
		}

		private void ClampTopIndex()
		{
			_topIndex = Math.Max(0, Math.Min(_topIndex, MaxTopIndex));
		}

		private void EnsureVisible(int index)
		{
			if (index < 0)
			{
				return;
			}
			if (index < _topIndex)
			{
				_topIndex = index;
			}
			else if (index >= _topIndex + VisibleCount)
			{
				_topIndex = index - VisibleCount + 1;
			}
			ClampTopIndex();
		}

		/// <summary>
		/// The row at a point, or -1 when the point is on no item.
		/// </summary>
		private int IndexFromPoint(Point p)
		{
			Rectangle rows = RowArea;
			if (!rows.Contains(p))
			{
				return -1;
			}
			int index = _topIndex + (p.Y - rows.Y) / ItemHeight;
			return index < _items.Count ? index : -1;
		}

		private void ScrollBy(int rows)
		{
			int old = _topIndex;
			_topIndex += rows;
			ClampTopIndex();
			if (old != _topIndex)
			{
				_owner.InvalidateEx();
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws the rows, the selected row in selectedColor and the scroll bar when needed.
		/// </summary>
		public void DrawFast(Graphics g, Color selectedColor)
		{
			Rectangle rows = RowArea;
			if (rows.Width <= 0 || rows.Height <= 0)
			{
				return;
			}

			if (_backColor.A > 0)
			{
				using (SolidBrush back = new SolidBrush(_backColor))
				{
					g.FillRectangle(back, rows);
				}
			}

			Region oldClip = g.Clip;
			g.SetClip(rows, System.Drawing.Drawing2D.CombineMode.Intersect);
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			using (SolidBrush fore = new SolidBrush(_foreColor))
			using (SolidBrush selBrush = new SolidBrush(selectedColor))
			using (SolidBrush selText = new SolidBrush(ContrastingText(selectedColor)))
			using (SolidBrush hoverBrush = new SolidBrush(Color.FromArgb(70, selectedColor)))
			{
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;

				int last = Math.Min(_items.Count, _topIndex + VisibleCount + 1);
				for (int i = _topIndex; i < last; i++)
				{
					Rectangle row = new Rectangle(rows.X, rows.Y + (i - _topIndex) * ItemHeight, rows.Width, ItemHeight);
					Brush textBrush = fore;
					if (i == _selectedIndex)
					{
						g.FillRectangle(selBrush, row);
						textBrush = selText;
					}
					else if (_mouseHoverHighlight && i == _hoverIndex)
					{
						g.FillRectangle(hoverBrush, row);
					}

					DiscreteItem item = _items[i];
					string label = item == null ? "" : (item.Label ?? item.Value ?? "");
					RectangleF textRect = new RectangleF(row.X + 2, row.Y, row.Width - 4, row.Height);
					g.DrawString(label, _font, textBrush, textRect, format);
				}
			}
			g.Clip = oldClip;
			oldClip.Dispose();

			if (ScrollBarShown)
			{
				DrawScrollBar(g);
			}
		}

		private void DrawScrollBar(Graphics g)
		{
			Rectangle track = Track;
			g.FillRectangle(SystemBrushes.ControlLight, ScrollArea);
			if (UpButton.Height > 0)
			{
				ControlPaint.DrawScrollButton(g, UpButton, ScrollButton.Up, _topIndex > 0 ? ButtonState.Normal : ButtonState.Inactive);
				ControlPaint.DrawScrollButton(g, DownButton, ScrollButton.Down, _topIndex < MaxTopIndex ? ButtonState.Normal : ButtonState.Inactive);
			}
			if (track.Height > 0)
			{
				Rectangle thumb = Thumb;
				g.FillRectangle(SystemBrushes.Control, thumb);
				ControlPaint.DrawBorder3D(g, thumb, Border3DStyle.Raised);
			}
		}

		/// <summary>
		/// Black or white, whichever reads better on the given colour.
		/// </summary>
		private static Color ContrastingText(Color back)
		{
			int brightness = (back.R * 299 + back.G * 587 + back.B * 114) / 1000;
			return brightness > 140 ? Color.Black : Color.White;
		}

		#endregion

		#region Events passed on by the owner

		private bool OwnerWriteable
		{
			get
			{
				TeltaNexSVControl svControl = _owner as TeltaNexSVControl;
				return svControl == null || svControl.IsWriteable;
			}
		}

		/// <summary>
		/// Chooses the row clicked, or works the scroll bar.
		/// </summary>
		public void OnMouseDown(MouseEventArgs e)
		{
			if (e == null || e.Button != MouseButtons.Left)
			{
				return;
			}
			Point p = e.Location;
			if (ScrollBarShown && ScrollArea.Contains(p))
			{
				Rectangle thumb = Thumb;
				if (UpButton.Contains(p))
				{
					ScrollBy(-1);
				}
				else if (DownButton.Contains(p))
				{
					ScrollBy(1);
				}
				else if (thumb.Contains(p))
				{
					_draggingThumb = true;
					_thumbGrabOffset = p.Y - thumb.Y;
				}
				else if (p.Y < thumb.Y)
				{
					ScrollBy(-VisibleCount);
				}
				else
				{
					ScrollBy(VisibleCount);
				}
				return;
			}

			int index = IndexFromPoint(p);
			if (index >= 0)
			{
				// The owner's setter repaints (or, for a drop-down, closes the list).
				_owner.SelectedIndex = index;
			}
		}

		/// <summary>
		/// Drags the scroll thumb, or follows the mouse with the hover highlight.
		/// </summary>
		public void OnMouseMove(MouseEventArgs e)
		{
			if (e == null)
			{
				return;
			}
			if (_draggingThumb)
			{
				Rectangle track = Track;
				int travel = track.Height - Thumb.Height;
				if (travel > 0)
				{
					int y = e.Y - _thumbGrabOffset - track.Y;
					int top = (int)Math.Round((double)y * MaxTopIndex / travel);
					ScrollBy(top - _topIndex);
				}
				return;
			}
			if (_mouseHoverHighlight)
			{
				int index = IndexFromPoint(e.Location);
				if (index != _hoverIndex)
				{
					_hoverIndex = index;
					_owner.InvalidateEx();
				}
			}
		}

		public void OnMouseUp(MouseEventArgs e)
		{
			_draggingThumb = false;
		}

		/// <summary>
		/// Scrolls by the system's wheel step per notch.
		/// </summary>
		public void OnMouseWheel(MouseEventArgs e)
		{
			if (e == null || e.Delta == 0)
			{
				return;
			}
			int lines = Math.Max(1, SystemInformation.MouseWheelScrollLines);
			ScrollBy(-(e.Delta / 120) * lines);
		}

		/// <summary>
		/// Up, Down, Page Up, Page Down, Home and End choose a row (in hover mode they move the
		/// highlight and Enter chooses it). Returns true when the key was used.
		/// </summary>
		public bool ProcessDialogKey(Keys keyData)
		{
			if (_items.Count == 0 || (keyData & (Keys.Control | Keys.Alt)) != 0)
			{
				return false;
			}

			int current = _mouseHoverHighlight ? (_hoverIndex >= 0 ? _hoverIndex : _selectedIndex) : _selectedIndex;
			int target;
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
					target = current <= 0 ? 0 : current - 1;
					break;
				case Keys.Down:
					target = current < 0 ? 0 : Math.Min(_items.Count - 1, current + 1);
					break;
				case Keys.PageUp:
					target = Math.Max(0, (current < 0 ? 0 : current) - VisibleCount);
					break;
				case Keys.PageDown:
					target = Math.Min(_items.Count - 1, (current < 0 ? 0 : current) + VisibleCount);
					break;
				case Keys.Home:
					target = 0;
					break;
				case Keys.End:
					target = _items.Count - 1;
					break;
				case Keys.Enter:
					if (_mouseHoverHighlight && _hoverIndex >= 0 && OwnerWriteable)
					{
						_owner.SelectedIndex = _hoverIndex;
						return true;
					}
					return false;
				default:
					return false;
			}

			if (_mouseHoverHighlight)
			{
				_hoverIndex = target;
				EnsureVisible(target);
				_owner.InvalidateEx();
			}
			else if (OwnerWriteable && target != _selectedIndex)
			{
				_owner.SelectedIndex = target;
			}
			return true;
		}

		#endregion
	}
}
