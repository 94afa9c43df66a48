using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// The list of parameters assigned to a control in the parameter address editors: one row
    /// per state variable item (parameter, device address, object address, parameter ID).
    /// Parameters come in through AddParameters or by dropping parameters dragged from the
    /// search's parameter list, and only when ValidateList accepts them; RemoveParameters takes
    /// out the selected rows. Every change of the assignments raises SVAssignmentsChanged.
    /// </summary>
    public class ParameterListView : ListView, IAssignedSVClient
    {
        /// <summary>
        /// Tells how many rows are selected after the selection changed.
        /// </summary>
        public delegate void SelectedItemsChangedHandler(object sender, int numOfItems);

        private const string TOOLBOX_ITEM_FORMAT = "TELTANEX.VALRIBEX.Controls.StateVariableToolboxItem";

        private List<StateVariableItem> _items = new List<StateVariableItem>();
        private eControlCompatibility _controlType = eControlCompatibility.None;
        private AddressMode _addressMode = AddressMode.REGULAR_ADDRESS;
        private bool _useSVBuddies;

        private ColumnHeader _parameterHeader;
        private ColumnHeader _deviceHeader;
        private ColumnHeader _objectHeader;
        private ColumnHeader _idHeader;

        /// <summary>
        /// Raised after parameters were added or removed (not when StateVariableItems is set).
        /// </summary>
        public event EventHandler SVAssignmentsChanged;

        /// <summary>
        /// Raised when the row selection changed, with the number of selected rows.
        /// </summary>
        public event SelectedItemsChangedHandler SelectedItemsChanged;

        public ParameterListView()
        {
            _parameterHeader = new ColumnHeader();
            _parameterHeader.Text = "Parameter";
            _parameterHeader.Width = 420;
            _deviceHeader = new ColumnHeader();
            _deviceHeader.Text = "Device";
            _deviceHeader.Width = 80;
            _deviceHeader.TextAlign = HorizontalAlignment.Center;
            _objectHeader = new ColumnHeader();
            _objectHeader.Text = "Object";
            _objectHeader.Width = 100;
            _objectHeader.TextAlign = HorizontalAlignment.Center;
            _idHeader = new ColumnHeader();
            _idHeader.Text = "Parameter ID";
            _idHeader.Width = 90;
            _idHeader.TextAlign = HorizontalAlignment.Center;

            Columns.AddRange(new ColumnHeader[] { _parameterHeader, _deviceHeader, _objectHeader, _idHeader });
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
            MultiSelect = true;
        }

        #region Properties

        /// <summary>
        /// The assigned parameters, in row order. Setting replaces them without raising
        /// SVAssignmentsChanged; null means none.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StateVariableItem[] StateVariableItems
        {
            get { return _items.ToArray(); }
            set
            {
                _items = (value != null) ? new List<StateVariableItem>(value) : new List<StateVariableItem>();
                ShowItems();
            }
        }

        /// <summary>
        /// The kinds of parameter the edited control can show; ValidateList only accepts
        /// parameters whose kinds are all among them.
        /// </summary>
        [DefaultValue(eControlCompatibility.None)]
        public eControlCompatibility ControlType
        {
            get { return _controlType; }
            set { _controlType = value; }
        }

        /// <summary>
        /// How the edited control is addressed. With CHANNEL_ACTIVE_ADDRESS the control is bound
        /// to one processing block, so parameters of only one object are accepted.
        /// </summary>
        [DefaultValue(AddressMode.REGULAR_ADDRESS)]
        public AddressMode AddressMode
        {
            get { return _addressMode; }
            set { _addressMode = value; }
        }

        /// <summary>
        /// When true, adding a parameter that belongs to a processing block adds the other
        /// parameters of the block (its buddies) too.
        /// </summary>
        [DefaultValue(false)]
        public bool UseSVBuddies
        {
            get { return _useSVBuddies; }
            set { _useSVBuddies = value; }
        }

        /// <summary>
        /// The number of selected rows.
        /// </summary>
        [Browsable(false)]
        public int SelectedItemCount
        {
            get { return SelectedIndices.Count; }
        }

        #endregion

        #region Editing

        /// <summary>
        /// True when the parameters may be added: there is at least one, each is a kind the
        /// control can show (ControlType), they agree with each other and with the parameter
        /// already assigned first (same value type, range and units), at least one is not
        /// assigned yet, and in channel-active addressing they are all in the object of the
        /// assigned ones.
        /// </summary>
        public bool ValidateList(List<StateVariable> stateVariables)
        {
            if (stateVariables == null || stateVariables.Count == 0)
            {
                return false;
            }

            StateVariable primary = (_items.Count > 0) ? _items[0].SV : null;
            IQNetAddress channelObject = (_items.Count > 0) ? _items[0].iAddr : null;
            bool anyNew = false;

            foreach (StateVariable sv in stateVariables)
            {
                if (sv == null || !IsKindAccepted(sv))
                {
                    return false;
                }
                if (primary != null && !primary.IsStateVariablesCompatible(sv))
                {
                    return false;
                }
                if (stateVariables[0] != sv && !stateVariables[0].IsStateVariablesCompatible(sv))
                {
                    return false;
                }

                IQNetAddress address = AddressOf(sv);
                if (_addressMode == AddressMode.CHANNEL_ACTIVE_ADDRESS)
                {
                    if (channelObject == null)
                    {
                        channelObject = address;
                    }
                    else if (!channelObject.Equals(address))
                    {
                        return false;
                    }
                }
                if (IndexOf(address, sv.ID) < 0)
                {
                    anyNew = true;
                }
            }
            return anyNew;
        }

        /// <summary>
        /// Assigns the parameters that are not assigned yet (with their buddies when
        /// UseSVBuddies is set), shows them and raises SVAssignmentsChanged when any was added.
        /// </summary>
        public void AddParameters(List<StateVariable> stateVariables)
        {
            if (stateVariables == null)
            {
                return;
            }

            bool added = false;
            foreach (StateVariable sv in stateVariables)
            {
                if (sv == null)
                {
                    continue;
                }
                added |= AddParameter(sv);
                if (_useSVBuddies)
                {
                    foreach (StateVariable buddy in GetBuddies(sv))
                    {
                        added |= AddParameter(buddy);
                    }
                }
            }

            if (added)
            {
                ShowItems();
                OnSVAssignmentsChanged();
            }
        }

        /// <summary>
        /// Takes out the parameters of the selected rows and raises SVAssignmentsChanged when
        /// any was removed.
        /// </summary>
        public void RemoveParameters()
        {
            if (SelectedIndices.Count == 0)
            {
                return;
            }

            List<int> selected = new List<int>();
            foreach (int index in SelectedIndices)
            {
                selected.Add(index);
            }
            selected.Sort();
            for (int i = selected.Count - 1; i >= 0; i--)
            {
                if (selected[i] < _items.Count)
                {
                    _items.RemoveAt(selected[i]);
                }
            }

            ShowItems();
            OnSVAssignmentsChanged();
            OnSelectedItemsChanged();
        }

        #endregion

        #region Drag and drop

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            drgevent.Effect = CanDrop(drgevent) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            drgevent.Effect = CanDrop(drgevent) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Parameters dragged from the search's parameter list are added when ValidateList
        /// accepts them.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            StateVariableToolboxItem item = GetDraggedItem(drgevent);
            if (item != null && ValidateList(item.StateVariables))
            {
                AddParameters(item.StateVariables);
            }
        }

        private bool CanDrop(DragEventArgs drgevent)
        {
            StateVariableToolboxItem item = GetDraggedItem(drgevent);
            return item != null && ValidateList(item.StateVariables);
        }

        private static StateVariableToolboxItem GetDraggedItem(DragEventArgs drgevent)
        {
            if (drgevent.Data == null || !drgevent.Data.GetDataPresent(TOOLBOX_ITEM_FORMAT))
            {
                return null;
            }
            return drgevent.Data.GetData(TOOLBOX_ITEM_FORMAT) as StateVariableToolboxItem;
        }

        #endregion

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            OnSelectedItemsChanged();
        }

        private void OnSelectedItemsChanged()
        {
            if (SelectedItemsChanged != null)
            {
                SelectedItemsChanged(this, SelectedIndices.Count);
            }
        }

        private void OnSVAssignmentsChanged()
        {
            if (SVAssignmentsChanged != null)
            {
                SVAssignmentsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Assigns one parameter unless it is assigned already; true when it was added.
        /// </summary>
        private bool AddParameter(StateVariable sv)
        {
            if (IndexOf(AddressOf(sv), sv.ID) >= 0)
            {
                return false;
            }
            _items.Add(new StateVariableItem(sv));
            return true;
        }

        /// <summary>
        /// The kinds of the parameter must all be kinds of the control (see
        /// StateVariableItem.ComputeControlCompatibility); a control of no kind shows none.
        /// </summary>
        private bool IsKindAccepted(StateVariable sv)
        {
            eControlCompatibility kinds = StateVariableItem.ComputeControlCompatibility(sv);
            return _controlType != eControlCompatibility.NotApplicable && (kinds & _controlType) == kinds;
        }

        /// <summary>
        /// The row of the item with this object address and parameter ID, or -1.
        /// </summary>
        private int IndexOf(IQNetAddress address, ushort svID)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                StateVariableItem item = _items[i];
                if (item.svID == svID && address != null && address.Equals(item.iAddr))
                {
                    return i;
                }
            }
            return -1;
        }

        private static IQNetAddress AddressOf(StateVariable sv)
        {
            Storage.Object obj = sv.Parent as Storage.Object;
            return (obj != null) ? obj.IQAddress : new IQNetAddress();
        }

        /// <summary>
        /// The other variables of the parameter's processing block: by parameter ID in its own
        /// object (ISVBuddies), or by object and parameter ID in its device (ISVBuddiesEx).
        /// </summary>
        private static List<StateVariable> GetBuddies(StateVariable sv)
        {
            List<StateVariable> buddies = new List<StateVariable>();
            Storage.Object obj = sv.Parent as Storage.Object;
            if (obj == null)
            {
                return buddies;
            }

            ISVBuddiesEx buddiesEx = sv as ISVBuddiesEx;
            if (buddiesEx != null && buddiesEx.MySVBuddiesEx != null)
            {
                Node node = obj.Node;
                foreach (BuddyInfo info in buddiesEx.MySVBuddiesEx)
                {
                    if (node == null || info == null || info.SVID < 0 || info.SVID > ushort.MaxValue)
                    {
                        continue;
                    }
                    IQNetAddress buddyAddress = new IQNetAddress(node.Address, obj.IQAddress.vd, info.ObjectID);
                    Storage.Object buddyObject = node.FindObjectByAddress(buddyAddress);
                    AddBuddy(buddies, buddyObject, info.SVID, sv);
                }
                return buddies;
            }

            ISVBuddies svBuddies = sv as ISVBuddies;
            if (svBuddies != null && svBuddies.MySVBuddies != null)
            {
                foreach (int id in svBuddies.MySVBuddies)
                {
                    if (id >= 0 && id <= ushort.MaxValue)
                    {
                        AddBuddy(buddies, obj, id, sv);
                    }
                }
            }
            return buddies;
        }

        private static void AddBuddy(List<StateVariable> buddies, Storage.Object obj, int svID, StateVariable self)
        {
            if (obj == null || !obj.StateVariables.Contains((ushort)svID))
            {
                return;
            }
            StateVariable buddy = obj.StateVariables[(ushort)svID];
            if (buddy != null && buddy != self && !buddies.Contains(buddy))
            {
                buddies.Add(buddy);
            }
        }

        /// <summary>
        /// Rebuilds the rows from the assigned items.
        /// </summary>
        private void ShowItems()
        {
            BeginUpdate();
            Items.Clear();
            foreach (StateVariableItem item in _items)
            {
                string label = item.InfoLabel;
                if (String.IsNullOrEmpty(label))
                {
                    label = "<disconnected>";
                }
                ListViewItem row = new ListViewItem(new string[]
                {
                    label,
                    item.NodeAddr.ToString(CultureInfo.InvariantCulture),
                    item.ObjectAddrStr,
                    item.svID.ToString(CultureInfo.InvariantCulture)
                });
                row.Tag = item;
                Items.Add(row);
            }
            EndUpdate();
        }
    }
}
