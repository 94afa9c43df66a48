using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Graphs
{
	/// <summary>
	/// A panel of selector buttons for a graph: one button per band of the graph's selected
	/// channel (PageType) or one per channel (ChannelType). A click on a button selects its band
	/// or channel in the graph, and a selection made in the graph lights its button. The graph
	/// is found by name (GraphName) on the panel's form.
	/// </summary>
	[ToolboxName("Selector Panel")]
	[TeltaNexContainer]
	[Designer(typeof(TeltaNexSelectorPanelDesigner))]
	[ToolboxOrder(40)]
	[ToolboxBitmap(typeof(resfinder), "TELTANEX.VALRIBEX.Controls.Images.Panel.bmp")]
	public class TeltaNexSelectorPanel : TeltaNexPanel
	{
		private SelectorType _selectorType = SelectorType.PageType;
		private string _graphName;
		private Font _labelFont = new Font("Estrangelo Edessa", 9f);
		private bool _displayActiveLed = true;

		public TeltaNexSelectorPanel()
		{
		}

		#region Properties
		[
		PropertyOrder(200),
		Category("General"),
		DisplayName("Selector Type"),
		Description("Whether the buttons select the bands of the graph's channel or its channels.")
		]
		public SelectorType SelectorType
		{
			get { return _selectorType; }
			set { _selectorType = value; }
		}

		/// <summary>
		/// The name of the graph the panel selects in.
		/// </summary>
		[
		PropertyOrder(210),
		Category("General"),
		DisplayName("Graph Name"),
		Description("The name of the graph the buttons select in.")
		]
		public string GraphName
		{
			get { return _graphName; }
			set { _graphName = value; }
		}

		[
		PropertyOrder(220),
		Category("General"),
		DisplayName("Label Font"),
		Description("The font of the buttons' labels.")
		]
		public Font LabelFont
		{
			get { return _labelFont; }
			set
			{
				_labelFont = value;
				InvalidateButtons();
			}
		}

		[
		PropertyOrder(230),
		Category("General"),
		DisplayName("Display Active LED"),
		Description("Whether the buttons show their band's or channel's active state."),
		DefaultValue(true)
		]
		public bool DisplayActiveLed
		{
			get { return _displayActiveLed; }
			set
			{
				_displayActiveLed = value;
				InvalidateButtons();
			}
		}

		/// <summary>
		/// The graph named by GraphName on the panel's form, or null.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control Graph
		{
			get
			{
				TeltaNexFormBase f = this.FindForm() as TeltaNexFormBase;
				return f == null ? null : f.FindChildControl(_graphName);
			}
		}

		/// <summary>
		/// The panel's selector buttons, in order.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<TeltaNexSelectorButton> Buttons
		{
			get
			{
				List<TeltaNexSelectorButton> buttons = new List<TeltaNexSelectorButton>();
				foreach (Control c in Controls)
				{
					TeltaNexSelectorButton b = c as TeltaNexSelectorButton;
					if (b != null)
					{
						buttons.Add(b);
					}
				}
				buttons.Sort(delegate(TeltaNexSelectorButton x, TeltaNexSelectorButton y) { return x.TabIndex.CompareTo(y.TabIndex); });
				return buttons;
			}
		}

		public override ArrayList HiddenProperties
		{
			get
			{
				ArrayList hidden = base.HiddenProperties;
				hidden.Add("Graph");
				hidden.Add("Buttons");
				return hidden;
			}
		}
		#endregion

		#region Selection
		/// <summary>
		/// Lights the button of a band. Unless the call came from the graph (sender), the graph
		/// is told to select the band too.
		/// </summary>
		public void SetSelectedBand(int bandNumber, int channelNumber, Control sender)
		{
			foreach (TeltaNexSelectorButton b in Buttons)
			{
				b.IsSelected = b.SelectorType == SelectorType.PageType && b.BandNumber == bandNumber;
			}
			if (sender == null)
			{
				TeltaNexEQGraph eqGraph = Graph as TeltaNexEQGraph;
				if (eqGraph != null)
				{
					eqGraph.SetSelectedCurve(bandNumber, channelNumber, this);
				}
			}
		}

		/// <summary>
		/// Lights the button of a channel (its index in the graph). Unless the call came from the
		/// graph (sender), the graph is told to select the channel too.
		/// </summary>
		public void SetSelectedChannel(int channelNumber, Control sender)
		{
			foreach (TeltaNexSelectorButton b in Buttons)
			{
				b.IsSelected = b.SelectorType == SelectorType.ChannelType && b.ChannelNumber == channelNumber;
			}
			if (sender == null)
			{
				Control graph = Graph;
				if (graph is TeltaNexEQGraph)
				{
					((TeltaNexEQGraph)graph).SetSelectedChannel(channelNumber, this);
				}
				else if (graph is TeltaNexDynProcessorGraph)
				{
					((TeltaNexDynProcessorGraph)graph).SetSelectedChannel(channelNumber, this);
				}
			}
		}

		/// <summary>
		/// Points the band buttons at the curves of another channel of the graph.
		/// </summary>
		public void ResetChannelMapping(EQChannel channel)
		{
			if (_selectorType == SelectorType.PageType && channel != null)
			{
				MapBands(channel);
			}
		}

		/// <summary>
		/// Builds the buttons again from the graph: one per band of its selected channel, or one
		/// per channel. Buttons already there are kept, in order, with their look; new ones copy
		/// the look of the first.
		/// </summary>
		public void RedoGraph()
		{
			Control graph = Graph;
			TeltaNexEQGraph eqGraph = graph as TeltaNexEQGraph;
			TeltaNexDynProcessorGraph dynGraph = graph as TeltaNexDynProcessorGraph;
			if (_selectorType == SelectorType.PageType)
			{
				if (eqGraph != null && eqGraph.Channels != null && eqGraph.Channels.Length > 0)
				{
					int index = eqGraph.SelectedChannelNumber;
					if (index < 0 || index >= eqGraph.Channels.Length)
					{
						index = 0;
					}
					MapBands(eqGraph.Channels[index]);
				}
				else
				{
					SetButtonCount(0);
				}
			}
			else if (eqGraph != null && eqGraph.Channels != null)
			{
				List<TeltaNexSelectorButton> buttons = SetButtonCount(eqGraph.Channels.Length);
				for (int i = 0; i < buttons.Count; i++)
				{
					EQChannel channel = eqGraph.Channels[i];
					TeltaNexSelectorButton b = buttons[i];
					b.Channel = channel;
					b.ChannelNumber = i;
					b.Curve = channel.GetFirstCurve();
					b.ButtonText = channel.ChannelLabel;
					b.IsSelected = channel.IsSelected;
					BindButton(b, channel.StateVariableItems);
				}
			}
			else if (dynGraph != null && dynGraph.Channels != null)
			{
				List<TeltaNexSelectorButton> buttons = SetButtonCount(dynGraph.Channels.Count);
				for (int i = 0; i < buttons.Count; i++)
				{
					TeltaNexDynChannel channel = dynGraph.Channels[i];
					TeltaNexSelectorButton b = buttons[i];
					b.DynChannel = channel;
					b.ChannelNumber = i;
					b.DynCurve = channel.Curves.Count > 0 ? channel.Curves[0] : null;
					b.ButtonText = channel.ChannelLabel;
					b.IsSelected = channel.IsSelected;
					List<StateVariableItem> items = new List<StateVariableItem>();
					if (b.DynCurve != null)
					{
						StateVariableItem active = b.DynCurve.GetPrimarySVItem((ushort)DynParameterIndex.ACTIVE);
						if (active != null)
						{
							items.Add(active);
						}
					}
					BindButton(b, items.ToArray());
				}
			}
			else
			{
				SetButtonCount(0);
			}
			InvalidateButtons();
		}

		/// <summary>
		/// One band button per curve of the channel that shows in selectors.
		/// </summary>
		private void MapBands(EQChannel channel)
		{
			List<TeltaNexEQCurve> curves = new List<TeltaNexEQCurve>();
			foreach (TeltaNexEQCurve curve in channel)
			{
				if (curve.InSelector)
				{
					curves.Add(curve);
				}
			}
			List<TeltaNexSelectorButton> buttons = SetButtonCount(curves.Count);
			for (int i = 0; i < buttons.Count; i++)
			{
				TeltaNexEQCurve curve = curves[i];
				TeltaNexSelectorButton b = buttons[i];
				b.Curve = curve;
				b.Channel = channel;
				b.BandNumber = curve.BandNumber;
				b.ChannelNumber = channel.ChannelNumber;
				b.CurveIndex = curve.CurveIndex;
				b.ButtonText = curve.CurveLabel;
				b.IsSelected = curve.IsSelected;
				// Every active parameter of the band: a band may span several devices.
				List<StateVariableItem> items = new List<StateVariableItem>();
				foreach (StateVariableItem svi in curve.StateVariableItems)
				{
					if (svi.nubIdx == StateVariableItem.NubIndex.ACTIVE)
					{
						items.Add(svi);
					}
				}
				BindButton(b, items.ToArray());
			}
			InvalidateButtons();
		}

		/// <summary>
		/// The button shows its band's or channel's active state: it is bound to copies of the
		/// parameters that hold it.
		/// </summary>
		private static void BindButton(TeltaNexSelectorButton b, StateVariableItem[] items)
		{
			List<StateVariableItem> copies = new List<StateVariableItem>();
			foreach (StateVariableItem svi in items)
			{
				if (svi != null)
				{
					copies.Add(new StateVariableItem(svi));
				}
			}
			b.Attach(copies);
		}

		/// <summary>
		/// Adds or removes buttons (the last ones) until there are count of them, laid out in a
		/// row, and returns them in order.
		/// </summary>
		private List<TeltaNexSelectorButton> SetButtonCount(int count)
		{
			List<TeltaNexSelectorButton> buttons = Buttons;
			while (buttons.Count > count)
			{
				TeltaNexSelectorButton last = buttons[buttons.Count - 1];
				buttons.RemoveAt(buttons.Count - 1);
				Controls.Remove(last);
				last.Dispose();
			}
			while (buttons.Count < count)
			{
				TeltaNexSelectorButton b = new TeltaNexSelectorButton();
				if (buttons.Count > 0)
				{
					TeltaNexSelectorButton model = buttons[0];
					b.Size = model.Size;
					b.SelectedImageInfo = model.SelectedImageInfo;
					b.UnselectedImageInfo = model.UnselectedImageInfo;
					b.ActiveImageInfo = model.ActiveImageInfo;
					b.InactiveImageInfo = model.InactiveImageInfo;
					b.SelectedColor = model.SelectedColor;
					b.UnselectedColor = model.UnselectedColor;
					b.ForeColor = model.ForeColor;
					b.Location = new Point(model.Left + buttons.Count * (model.Width + 2), model.Top);
				}
				else
				{
					b.Location = new Point(2, 2);
				}
				b.TabIndex = buttons.Count;
				b.LiveControl = this.LiveControl;
				Controls.Add(b);
				buttons.Add(b);
			}
			foreach (TeltaNexSelectorButton b in buttons)
			{
				b.SelectorType = _selectorType;
				b.ParentPanel = this;
			}
			return buttons;
		}

		private void InvalidateButtons()
		{
			foreach (Control c in Controls)
			{
				TeltaNexSelectorButton b = c as TeltaNexSelectorButton;
				if (b != null)
				{
					b.InvalidateEx();
				}
			}
		}
		#endregion

		/// <summary>
		/// A button placed on the panel belongs to it.
		/// </summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			TeltaNexSelectorButton b = e.Control as TeltaNexSelectorButton;
			if (b != null)
			{
				b.ParentPanel = this;
			}
		}

		public override void WriteProperties(Hashtable h)
		{
			base.WriteProperties(h);
			h.Add("SelectorType", _selectorType.ToString());
			h.Add("GraphName", _graphName ?? "");
			h.Add("LabelFont", Safe.FromFont(_labelFont));
			h.Add("DisplayActiveLed", _displayActiveLed.ToString());
		}

		public override void ReadProperties(Hashtable h)
		{
			base.ReadProperties(h);
			_selectorType = (SelectorType)Safe.ToEnum(typeof(SelectorType), h["SelectorType"], _selectorType);
			_graphName = Safe.ToString(h["GraphName"], _graphName);
			if (_graphName == "")
			{
				_graphName = null;
			}
			_labelFont = Safe.ToFont(h["LabelFont"], _labelFont);
			_displayActiveLed = Safe.ToBool(h["DisplayActiveLed"], _displayActiveLed);
		}
	}
}
