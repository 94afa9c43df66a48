using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Graphs;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Controls
{
	/// <summary>
	/// Assigns device parameters to a graph curve's parameter sets: the user picks a device, one
	/// of its objects and a parameter, then the slot (frequency, gain, threshold, ...) of a set
	/// and presses Assign. The parameters of the curve kind's processing group (CurveType) are
	/// listed when the object has any, else all of them. SVAssignmentsChanged follows every
	/// change.
	/// </summary>
	public partial class GraphAPSControl : UserControl
	{
		private BuddyProcessingGroups _curveType = BuddyProcessingGroups.PEQ;
		private List<GraphParamBase> _params = new List<GraphParamBase>();
		private GraphParamBase _newSet;
		private List<KeyValuePair<GraphParamBase, FieldInfo>> _slots = new List<KeyValuePair<GraphParamBase, FieldInfo>>();

		/// <summary>Raised when a slot was assigned or cleared.</summary>
		public event EventHandler SVAssignmentsChanged;

		public GraphAPSControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The processing group of the curve kind whose parameters are assigned.
		/// </summary>
		public BuddyProcessingGroups CurveType
		{
			get { return _curveType; }
			set
			{
				_curveType = value;
				FillParameterList();
			}
		}

		/// <summary>
		/// The parameter sets whose slots are assigned; a curve without any gets a new set of its
		/// kind, returned once one of its slots is assigned.
		/// </summary>
		public GraphParamBase[] Params
		{
			get
			{
				List<GraphParamBase> used = new List<GraphParamBase>();
				foreach (GraphParamBase p in _params)
				{
					if (p != _newSet || IsAssigned(p))
					{
						used.Add(p);
					}
				}
				return used.ToArray();
			}
			set
			{
				_params = value == null ? new List<GraphParamBase>() : new List<GraphParamBase>(value);
				_newSet = null;
				if (_params.Count == 0)
				{
					_newSet = CurveMapper.CreateParams(_curveType);
					_params.Add(_newSet);
				}
				FillSlotList();
			}
		}

		/// <summary>
		/// Drops every parameter set.
		/// </summary>
		public void ClearAssignments()
		{
			Params = null;
		}

		/// <summary>
		/// Selects the first device and its first object, filling the parameter list.
		/// </summary>
		public void SelectFirstDeviceAndObject()
		{
			FillDeviceList();
			if (deviceList.Items.Count > 0)
			{
				deviceList.SelectedIndex = 0;
				if (objectList.Items.Count > 0)
				{
					objectList.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Binds a slot (its row in the slot list) to a parameter, keeping the slot's control
		/// point, and raises SVAssignmentsChanged.
		/// </summary>
		public void AssignSlot(int slot, StateVariable sv)
		{
			KeyValuePair<GraphParamBase, FieldInfo> entry = _slots[slot];
			StateVariableItem old = (StateVariableItem)entry.Value.GetValue(entry.Key);
			ushort nub = old == null ? (ushort)0 : old.nubIdx;
			StateVariableItem svi;
			if (sv == null)
			{
				svi = new StateVariableItem((Object)null, 0xffff, nub);
			}
			else
			{
				Object obj = sv.Parent as Object;
				svi = new StateVariableItem(obj, sv.ID, nub);
				svi.iAddr = new IQNetAddress(obj.IQAddress);
			}
			entry.Value.SetValue(entry.Key, svi);
			FillSlotList();
			slotList.Items[slot].Selected = true;
			if (SVAssignmentsChanged != null)
			{
				SVAssignmentsChanged(this, EventArgs.Empty);
			}
		}

		private static bool IsAssigned(GraphParamBase p)
		{
			foreach (StateVariableItem svi in p.Items)
			{
				if (svi != null && svi.svID != 0xffff && svi.iAddr != null && svi.iAddr.node != 0)
				{
					return true;
				}
			}
			return false;
		}

		private void FillSlotList()
		{
			_slots.Clear();
			slotList.BeginUpdate();
			slotList.Items.Clear();
			for (int i = 0; i < _params.Count; i++)
			{
				foreach (FieldInfo field in _params[i].GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (field.FieldType != typeof(StateVariableItem))
					{
						continue;
					}
					StateVariableItem svi = (StateVariableItem)field.GetValue(_params[i]);
					ListViewItem row = new ListViewItem((i + 1).ToString());
					row.SubItems.Add(SlotName(field.Name));
					row.SubItems.Add(svi == null || svi.svID == 0xffff ? "" : svi.NodeAddr + " / " + svi.ObjectAddrStr + " / " + svi.svID
						+ (svi.SV == null ? "" : " " + svi.SV.Name));
					slotList.Items.Add(row);
					_slots.Add(new KeyValuePair<GraphParamBase, FieldInfo>(_params[i], field));
				}
			}
			slotList.EndUpdate();
		}

		/// <summary>
		/// A slot's name from its field's: "_HighpassFrequencySVI" gives "HighpassFrequency".
		/// </summary>
		private static string SlotName(string fieldName)
		{
			string name = fieldName.TrimStart('_');
			if (name.EndsWith("SVI"))
			{
				name = name.Substring(0, name.Length - 3);
			}
			return char.ToUpper(name[0]) + name.Substring(1);
		}

		private void FillDeviceList()
		{
			deviceList.BeginUpdate();
			deviceList.Items.Clear();
			foreach (ushort address in NodeCollectionManager.Instance.AddressList)
			{
				Node node = NodeCollectionManager.Instance.GetNodeByAddress(address);
				if (node != null)
				{
					deviceList.Items.Add(new ListEntry(node.Name + " [" + node.Address + "]", node));
				}
			}
			deviceList.EndUpdate();
		}

		private void FillObjectList()
		{
			objectList.BeginUpdate();
			objectList.Items.Clear();
			ListEntry entry = deviceList.SelectedItem as ListEntry;
			Node node = entry == null ? null : (Node)entry.Value;
			if (node != null)
			{
				foreach (Object vd in node.VirtualDevices)
				{
					AddObjects(vd, "");
				}
			}
			objectList.EndUpdate();
			FillParameterList();
		}

		private void AddObjects(Object obj, string path)
		{
			string name = path + obj.Name;
			if (obj.StateVariables.Count > 0)
			{
				objectList.Items.Add(new ListEntry(name + " [" + obj.IQAddress + "]", obj));
			}
			foreach (Object child in obj.Objects)
			{
				AddObjects(child, name + "\\");
			}
		}

		private void FillParameterList()
		{
			parameterList.BeginUpdate();
			parameterList.Items.Clear();
			ListEntry entry = objectList.SelectedItem as ListEntry;
			Object obj = entry == null ? null : (Object)entry.Value;
			if (obj != null)
			{
				bool anyOfGroup = false;
				foreach (StateVariable sv in obj.StateVariables)
				{
					anyOfGroup |= ((ISVBuddiesBase)sv).MyBuddyGroup == _curveType;
				}
				foreach (StateVariable sv in obj.StateVariables)
				{
					if (!anyOfGroup || ((ISVBuddiesBase)sv).MyBuddyGroup == _curveType)
					{
						parameterList.Items.Add(new ListEntry(sv.ID + " " + sv.Name, sv));
					}
				}
			}
			parameterList.EndUpdate();
		}

		private void deviceList_SelectedIndexChanged(object sender, EventArgs e)
		{
			FillObjectList();
		}

		private void objectList_SelectedIndexChanged(object sender, EventArgs e)
		{
			FillParameterList();
		}

		private void assignButton_Click(object sender, EventArgs e)
		{
			ListEntry entry = parameterList.SelectedItem as ListEntry;
			if (entry != null && slotList.SelectedIndices.Count > 0)
			{
				AssignSlot(slotList.SelectedIndices[0], (StateVariable)entry.Value);
			}
		}

		private void clearButton_Click(object sender, EventArgs e)
		{
			if (slotList.SelectedIndices.Count > 0)
			{
				AssignSlot(slotList.SelectedIndices[0], null);
			}
		}

		/// <summary>
		/// A list entry: the text shown and the device, object or parameter it stands for.
		/// </summary>
		private class ListEntry
		{
			public readonly string Text;
			public readonly object Value;

			public ListEntry(string text, object value)
			{
				Text = text;
				Value = value;
			}

			public override string ToString()
			{
				return Text;
			}
		}
	}
}
