using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// The "Mixed State Editor": a control that drives several parameters shows one value for all
	/// of them; this dialog shows one control per parameter, so each can be seen and set on its
	/// own. The kind of control follows ControlPreferrence; when the calling control is itself of
	/// that kind, each per-parameter control is a copy of it (same look, lists and states).
	/// Every copy is bound to its own copy of the parameter item, so closing the dialog leaves
	/// the calling control's binding untouched.
	/// </summary>
	public partial class PopupMVSliders : Form
	{
		/// <summary>Space in pixels round and between the per-parameter controls.</summary>
		private const int GAP = 8;
		/// <summary>Width of a parameter name beside a control laid out in rows.</summary>
		private const int ROW_LABEL_WIDTH = 220;
		/// <summary>Height of a parameter name above a control laid out in columns.</summary>
		private const int COLUMN_LABEL_HEIGHT = 42;
		/// <summary>Largest client area the dialog grows to before it scrolls.</summary>
		private static readonly Size MAX_AREA = new Size(900, 600);

		private StateVariableItem[] _stateVariableItems = new StateVariableItem[0];
		private TeltaNexSVControl _callingControl;
		private PreferredControl _controlPreferrence = PreferredControl.FADER;

		public PopupMVSliders()
		{
			InitializeComponent();
		}

		#region Properties

		/// <summary>
		/// The parameters to show, one control each.
		/// </summary>
		public StateVariableItem[] StateVariableItems
		{
			get { return _stateVariableItems; }
			set { _stateVariableItems = value == null ? new StateVariableItem[0] : value; }
		}

		/// <summary>
		/// The control whose parameters are shown; its kind, settings and place on the screen
		/// are used for the per-parameter controls and the dialog.
		/// </summary>
		public TeltaNexSVControl CallingControl
		{
			get { return _callingControl; }
			set { _callingControl = value; }
		}

		/// <summary>
		/// The kind of control to show for each parameter.
		/// </summary>
		public PreferredControl ControlPreferrence
		{
			get { return _controlPreferrence; }
			set { _controlPreferrence = value; }
		}

		#endregion

		/// <summary>
		/// Builds one control per parameter with its name, lays them out (faders and meters side
		/// by side in columns, the others in rows) and sizes and places the dialog.
		/// </summary>
		public void Generate()
		{
			ClearItems();

			bool columns = _controlPreferrence == PreferredControl.FADER || _controlPreferrence == PreferredControl.METER;
			List<TeltaNexSVControl> controls = new List<TeltaNexSVControl>();
			List<string> names = new List<string>();
			foreach (StateVariableItem svi in _stateVariableItems)
			{
				if (svi == null)
				{
					continue;
				}
				TeltaNexSVControl ctrl = CreateItemControl(svi, columns);
				if (ctrl != null)
				{
					controls.Add(ctrl);
					names.Add(ItemName(svi));
				}
			}

			_itemsPanel.SuspendLayout();
			Size needed;
			if (controls.Count == 0)
			{
				Label empty = new Label();
				empty.AutoSize = true;
				empty.Location = new Point(GAP, GAP);
				empty.Text = "There are no parameters to show.";
				_itemsPanel.Controls.Add(empty);
				needed = new Size(empty.PreferredWidth + 2 * GAP, empty.PreferredHeight + 2 * GAP);
			}
			else if (columns)
			{
				needed = LayOutColumns(controls, names);
			}
			else
			{
				needed = LayOutRows(controls, names);
			}
			_itemsPanel.ResumeLayout(false);

			// The dialog fits its content up to MAX_AREA; beyond that the panel scrolls.
			int width = Math.Max(200, Math.Min(MAX_AREA.Width, needed.Width + SystemInformation.VerticalScrollBarWidth));
			int height = Math.Min(MAX_AREA.Height, needed.Height + SystemInformation.HorizontalScrollBarHeight);
			ClientSize = new Size(width, height + _buttonPanel.Height);
			PlaceNearCaller();
		}

		#region Building the controls

		/// <summary>
		/// Makes the control for one parameter and binds it to a copy of the item.
		/// </summary>
		private TeltaNexSVControl CreateItemControl(StateVariableItem svi, bool columns)
		{
			TeltaNexSVControl ctrl = null;
			bool copyOfCaller = false;
			try
			{
				if (CallerIsOfPreferredKind())
				{
					ctrl = (TeltaNexSVControl)Activator.CreateInstance(_callingControl.GetType());
					copyOfCaller = CopySettings(_callingControl, ctrl);
				}
				if (ctrl == null)
				{
					ctrl = CreateDefaultControl();
				}
				if (!copyOfCaller)
				{
					TakeCallerSettings(ctrl);
				}

				ctrl.Size = LimitSize(ctrl.Size, columns);
				ctrl.TabStop = true;

				StateVariableItem own = new StateVariableItem(svi);
				if (copyOfCaller)
				{
					// Per-parameter data of the caller's kind (such as a multi-state button's
					// value list) goes along with the item.
					own.Tag = svi.Tag;
				}
				ctrl.Attach(own);
				return ctrl;
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(ex);
				if (ctrl != null)
				{
					ctrl.Dispose();
				}
				return null;
			}
		}

		/// <summary>
		/// Whether the calling control already is of the kind asked for, so copies of it serve.
		/// </summary>
		private bool CallerIsOfPreferredKind()
		{
			if (_callingControl == null || _callingControl.GetType().IsAbstract)
			{
				return false;
			}
			switch (_controlPreferrence)
			{
				case PreferredControl.FADER:
					return _callingControl is TeltaNexSlider;
				case PreferredControl.SPINNER:
					return _callingControl is TeltaNexSpinner;
				case PreferredControl.TEXTBOX:
					return _callingControl is TeltaNexTextBox;
				case PreferredControl.MULTI_BUTTON:
					return _callingControl is TeltaNexBtnList;
				case PreferredControl.ON_OFF:
					return _callingControl is TeltaNexOnOffButton || _callingControl is TeltaNexCheckBox;
				case PreferredControl.METER:
					return _callingControl is TeltaNexMeterBase;
				case PreferredControl.LED:
				case PreferredControl.COLORLED:
					return _callingControl is TeltaNexLEDBase;
				default:
					// A combo box is always made fresh; the caller's list is handed over instead.
					return false;
			}
		}

		/// <summary>
		/// A new control of the kind asked for, in its default look.
		/// </summary>
		private TeltaNexSVControl CreateDefaultControl()
		{
			switch (_controlPreferrence)
			{
				case PreferredControl.FADER:
					return new TeltaNexSliderV();
				case PreferredControl.COMBO:
					return new TeltaNexComboBox();
				case PreferredControl.TEXTBOX:
					return new TeltaNexTextBox();
				case PreferredControl.MULTI_BUTTON:
					return new TeltaNexBtnList();
				case PreferredControl.ON_OFF:
					return new TeltaNexOnOffButton();
				case PreferredControl.METER:
					return new TeltaNexFastMeter();
				case PreferredControl.LED:
				case PreferredControl.COLORLED:
					return new TeltaNexLEDColor();
				default:
					return new TeltaNexSpinner();
			}
		}

		/// <summary>
		/// Gives a fresh control the caller's value format and units and, for a list, its list.
		/// </summary>
		private void TakeCallerSettings(TeltaNexSVControl ctrl)
		{
			if (_callingControl == null)
			{
				return;
			}
			ctrl.Format = _callingControl.Format;
			ctrl.DisplayUnits = _callingControl.DisplayUnits;
			ctrl.ValueUnit = _callingControl.ValueUnit;

			TeltaNexDiscreteControl callerList = _callingControl as TeltaNexDiscreteControl;
			TeltaNexDiscreteControl list = ctrl as TeltaNexDiscreteControl;
			if (callerList != null && list != null && callerList.ValueArray != null && callerList.ValueArray.Length > 0)
			{
				DiscreteItem[] items = new DiscreteItem[callerList.ValueArray.Length];
				for (int i = 0; i < items.Length; i++)
				{
					DiscreteItem src = callerList.ValueArray[i];
					items[i] = src == null ? null : new DiscreteItem(src.Label, src.Value);
				}
				list.ValueArray = items;
			}
		}

		/// <summary>
		/// Copies every saved setting of one control into another of the same type, the way the
		/// panel file stores them. Returns false when the copy failed.
		/// </summary>
		private static bool CopySettings(TeltaNexControl source, TeltaNexControl target)
		{
			try
			{
				StringBuilder xml = new StringBuilder();
				using (XmlTextWriter w = new XmlTextWriter(new StringWriter(xml)))
				{
					w.WriteStartElement("Control");
					source.ToXml(w);
					w.WriteEndElement();
					w.Flush();
				}
				using (XmlTextReader r = new XmlTextReader(new StringReader(xml.ToString())))
				{
					r.WhitespaceHandling = WhitespaceHandling.None;
					while (r.Read())
					{
						if (r.NodeType == XmlNodeType.Element && r.Name == "Control")
						{
							target.FromXml(r);
							break;
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				TeltaNexLog.Log(ex);
				return false;
			}
		}

		/// <summary>
		/// Keeps a control small enough for a list of them: columns for faders and meters, rows
		/// for the rest.
		/// </summary>
		private static Size LimitSize(Size size, bool columns)
		{
			Size max = columns ? new Size(80, 200) : new Size(200, 60);
			return new Size(Math.Max(10, Math.Min(size.Width, max.Width)), Math.Max(10, Math.Min(size.Height, max.Height)));
		}

		/// <summary>
		/// The parameter's device, object and name, or its address when it is not found.
		/// </summary>
		private static string ItemName(StateVariableItem svi)
		{
			string name = svi.InfoLabel;
			if (string.IsNullOrEmpty(name))
			{
				name = "Device " + svi.NodeAddr + ", object " + svi.ObjectAddrStr + ", parameter " + svi.svID;
			}
			return name;
		}

		#endregion

		#region Layout

		/// <summary>
		/// Names on the left, controls on the right, one parameter per row.
		/// </summary>
		private Size LayOutRows(List<TeltaNexSVControl> controls, List<string> names)
		{
			int y = GAP;
			int widest = 0;
			for (int i = 0; i < controls.Count; i++)
			{
				TeltaNexSVControl ctrl = controls[i];
				int rowHeight = Math.Max(ctrl.Height, Font.Height + 4);

				Label label = CreateNameLabel(names[i]);
				label.Location = new Point(GAP, y);
				label.Size = new Size(ROW_LABEL_WIDTH, rowHeight);
				label.TextAlign = ContentAlignment.MiddleLeft;

				_itemsPanel.Controls.Add(label);
				_itemsPanel.Controls.Add(ctrl);
				ctrl.Location = new Point(GAP + ROW_LABEL_WIDTH + GAP, y + (rowHeight - ctrl.Height) / 2);

				widest = Math.Max(widest, ctrl.Width);
				y += rowHeight + GAP;
			}
			return new Size(GAP + ROW_LABEL_WIDTH + GAP + widest + GAP, y);
		}

		/// <summary>
		/// Names on top, controls below, one parameter per column.
		/// </summary>
		private Size LayOutColumns(List<TeltaNexSVControl> controls, List<string> names)
		{
			int columnWidth = 70;
			int tallest = 0;
			foreach (TeltaNexSVControl ctrl in controls)
			{
				columnWidth = Math.Max(columnWidth, ctrl.Width);
				tallest = Math.Max(tallest, ctrl.Height);
			}

			int x = GAP;
			for (int i = 0; i < controls.Count; i++)
			{
				TeltaNexSVControl ctrl = controls[i];
				Label label = CreateNameLabel(names[i]);
				label.Location = new Point(x, GAP);
				label.Size = new Size(columnWidth, COLUMN_LABEL_HEIGHT);
				label.TextAlign = ContentAlignment.BottomCenter;

				_itemsPanel.Controls.Add(label);
				_itemsPanel.Controls.Add(ctrl);
				ctrl.Location = new Point(x + (columnWidth - ctrl.Width) / 2, GAP + COLUMN_LABEL_HEIGHT + GAP);

				x += columnWidth + GAP;
			}
			return new Size(x, GAP + COLUMN_LABEL_HEIGHT + GAP + tallest + GAP);
		}

		private Label CreateNameLabel(string name)
		{
			Label label = new Label();
			label.AutoEllipsis = true;
			label.Text = name;
			_toolTip.SetToolTip(label, name);
			return label;
		}

		/// <summary>
		/// Opens the dialog just below the calling control, on screen; without one it is centred.
		/// </summary>
		private void PlaceNearCaller()
		{
			if (_callingControl == null || _callingControl.IsDisposed || !_callingControl.IsHandleCreated)
			{
				StartPosition = FormStartPosition.CenterScreen;
				return;
			}
			Point p = _callingControl.PointToScreen(new Point(0, _callingControl.Height));
			Rectangle screen = Screen.FromPoint(p).WorkingArea;
			p.X = Math.Max(screen.Left, Math.Min(p.X, screen.Right - Width));
			p.Y = Math.Max(screen.Top, Math.Min(p.Y, screen.Bottom - Height));
			StartPosition = FormStartPosition.Manual;
			Location = p;
		}

		/// <summary>
		/// Removes and disposes the controls of an earlier Generate, which unbinds them.
		/// </summary>
		private void ClearItems()
		{
			while (_itemsPanel.Controls.Count > 0)
			{
				Control c = _itemsPanel.Controls[0];
				_itemsPanel.Controls.RemoveAt(0);
				c.Dispose();
			}
		}

		#endregion
	}
}
