using System;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.Keypad
{
	/// <summary>
	/// On-screen keypad for entering a parameter value with the mouse or a touch screen, opened
	/// by the spinner in numeric-pad display mode. A numeric parameter gets digit, point and sign
	/// keys with Clear, Cancel and Enter; a parameter with named values (unit strings) gets a
	/// list of them instead. After CreateKeypadForm returns, Value holds the entered text, or
	/// the starting text when the entry was cancelled.
	/// </summary>
	public partial class TeltaNexKeyPad : Form, IKeyPad
	{
		private StateVariable _sv;
		private string _initial = "";
		private string _entry = "";
		private bool _fresh = true;
		private string _value = "";
		private string _units = "";
		private TeltaNexListBox _listBox;

		public TeltaNexKeyPad()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Creates the keypad for a parameter; its unit and named values shape the keypad.
		/// </summary>
		public TeltaNexKeyPad(StateVariable sv)
			: this()
		{
			_sv = sv;
		}

		#region IKeyPad

		/// <summary>
		/// The entered text (the number alone, read in the keypad's units), or the starting text
		/// after Cancel.
		/// </summary>
		public string Value
		{
			get { return _value; }
		}

		/// <summary>
		/// Abbreviation of the unit the number is entered in, such as "dB"; empty for none.
		/// </summary>
		public string Units
		{
			get { return _units; }
		}

		/// <summary>
		/// Empties the entry.
		/// </summary>
		public void Clear_Click(object sender, EventArgs e)
		{
			_entry = "";
			_fresh = false;
			ShowEntry();
		}

		/// <summary>
		/// Closes the keypad, keeping the starting text.
		/// </summary>
		public void Cancel_Click(object sender, EventArgs e)
		{
			_value = _initial;
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// A digit, point or sign key: the first key replaces the starting text, a second point
		/// is ignored and the sign key toggles a leading minus.
		/// </summary>
		public void KeypadPressed(Button sender)
		{
			if (sender == null)
			{
				return;
			}
			AddKey(sender.Text);
		}

		#endregion

		/// <summary>
		/// Shows the keypad near location (on screen, inside the area of the given size when it is
		/// not empty) with initialValue, and waits until it is closed.
		/// </summary>
		public void CreateKeypadForm(Point location, Size size, string initialValue, eSvUnits unit)
		{
			_initial = initialValue == null ? "" : initialValue;
			_value = _initial;
			_entry = "";
			_fresh = true;
			_units = UnitAbbreviation(unit);
			_unitsLabel.Text = _units;

			if (_sv != null && _sv.UnitStrings != null && _sv.UnitStrings.Length > 0)
			{
				ShowNamedValues();
			}
			ShowEntry();

			Rectangle area = Screen.FromPoint(location).WorkingArea;
			if (!size.IsEmpty)
			{
				area = Rectangle.Intersect(area, new Rectangle(area.Location, size));
				if (area.Width < Width || area.Height < Height)
				{
					area = Screen.FromPoint(location).WorkingArea;
				}
			}
			int x = Math.Max(area.Left, Math.Min(location.X, area.Right - Width));
			int y = Math.Max(area.Top, Math.Min(location.Y, area.Bottom - Height));
			StartPosition = FormStartPosition.Manual;
			Location = new Point(x, y);

			ShowDialog();
		}

		/// <summary>
		/// Called by the list of named values as it closes after a choice (or without one): the
		/// chosen value becomes Value and the keypad closes.
		/// </summary>
		public void ListBoxTeardown()
		{
			if (_listBox == null)
			{
				return;
			}
			int index = _listBox.SelectedIndex;
			DiscreteItem[] items = _listBox.ValueArray;
			if (items != null && index >= 0 && index < items.Length && items[index] != null)
			{
				_value = items[index].Value;
				DialogResult = DialogResult.OK;
			}
			else
			{
				_value = _initial;
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Replaces the number keys with a list of the parameter's named values.
		/// </summary>
		private void ShowNamedValues()
		{
			StringData[] list = _sv.GetList();
			DiscreteItem[] items = new DiscreteItem[list.Length];
			int current = -1;
			for (int i = 0; i < list.Length; i++)
			{
				items[i] = new DiscreteItem(list[i].Label, list[i].UnitString);
				if (string.Compare(list[i].Label, _initial.Trim(), true) == 0)
				{
					current = i;
				}
			}

			_listBox = new TeltaNexListBox(this);
			_listBox.ValueArray = items;
			_listBox.Location = _keysPanel.Location;
			_listBox.Size = _keysPanel.Size;
			if (current >= 0)
			{
				// Set before the list is on the form, so it only shows the current value.
				_listBox.SelectedIndex = current;
			}
			_keysPanel.Visible = false;
			_clearButton.Visible = false;
			_enterButton.Visible = false;
			Controls.Add(_listBox);
			_listBox.BringToFront();
			ActiveControl = _listBox;
		}

		private void AddKey(string key)
		{
			if (_fresh)
			{
				_entry = "";
				_fresh = false;
			}
			switch (key)
			{
				case ".":
					if (_entry.IndexOf('.') < 0)
					{
						_entry += _entry.Length == 0 ? "0." : ".";
					}
					break;
				case "+/-":
				case "-":
					_entry = _entry.StartsWith("-") ? _entry.Substring(1) : "-" + _entry;
					break;
				default:
					if (key.Length == 1 && char.IsDigit(key[0]))
					{
						_entry += key;
					}
					break;
			}
			ShowEntry();
		}

		private void ShowEntry()
		{
			_display.Text = _fresh ? _initial : _entry;
		}

		/// <summary>
		/// The unit's abbreviation as the parameter writes it after a value.
		/// </summary>
		private string UnitAbbreviation(eSvUnits unit)
		{
			if (_sv == null)
			{
				return "";
			}
			try
			{
				double value = _sv.UnitValue;
				string plain = _sv.ValueToUnitStringAttributed(value, unit, "0", false);
				string withUnit = _sv.ValueToUnitStringAttributed(value, unit, "0", true);
				if (withUnit.StartsWith(plain))
				{
					return withUnit.Substring(plain.Length).Trim();
				}
			}
			catch (Exception ex)
			{
				TELTANEX.VALRIBEX.TeltaNexEventLog.TeltaNexLog.Log(ex);
			}
			return "";
		}

		private void Key_Click(object sender, EventArgs e)
		{
			KeypadPressed(sender as Button);
		}

		private void Enter_Click(object sender, EventArgs e)
		{
			_value = (_fresh || _entry.Length == 0 || _entry == "-") ? _initial : _entry;
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The computer keyboard works the keypad too: digits, point, minus, Backspace, Enter
		/// and Escape.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (_listBox != null)
			{
				return;
			}
			char c = e.KeyChar;
			if (char.IsDigit(c) || c == '.' || c == '-')
			{
				AddKey(c.ToString());
				e.Handled = true;
			}
			else if (c == '\b')
			{
				if (_fresh)
				{
					_fresh = false;
					_entry = "";
				}
				else if (_entry.Length > 0)
				{
					_entry = _entry.Substring(0, _entry.Length - 1);
				}
				ShowEntry();
				e.Handled = true;
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				Cancel_Click(this, EventArgs.Empty);
				return true;
			}
			if (keyData == Keys.Enter && _listBox == null)
			{
				Enter_Click(this, EventArgs.Empty);
				return true;
			}
			return base.ProcessDialogKey(keyData);
		}
	}
}
