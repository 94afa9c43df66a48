using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Edits the entries of a multi-parameter fader (see SVEleEditor): the list on the left holds
    /// one entry per parameter, the property grid shows the selected entry's address, control
    /// point, arrow colour, range and primary flag. On OK the entries are checked against the
    /// parameters of the devices that are known: a parameter the fader cannot show (ControlType)
    /// or a range text that is no value of its parameter (read in ControlUnits) is refused, and
    /// exactly one entry must be primary (the first one becomes primary when none is). Items
    /// gives copies, so the fader is left untouched until the caller sets them back.
    /// </summary>
    public partial class SVEleForm : Form
    {
        private readonly List<SVEle> _items = new List<SVEle>();
        private eControlCompatibility _controlType = eControlCompatibility.Numeric;
        private eSvUnits _controlUnits = eSvUnits.None;

        public SVEleForm()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// The fader's entries, in order; setting and reading both copy them.
        /// </summary>
        public SVEle[] Items
        {
            get
            {
                SVEle[] items = new SVEle[_items.Count];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = new SVEle(_items[i]);
                }
                return items;
            }
            set
            {
                _items.Clear();
                if (value != null)
                {
                    foreach (SVEle ele in value)
                    {
                        if (ele != null)
                        {
                            _items.Add(new SVEle(ele));
                        }
                    }
                }
                RefreshList(_items.Count > 0 ? 0 : -1);
            }
        }

        /// <summary>
        /// The kind of parameter the fader can show (numbers, text).
        /// </summary>
        public eControlCompatibility ControlType
        {
            get { return _controlType; }
            set { _controlType = value; }
        }

        /// <summary>
        /// The unit the range texts (Min, Max) are read in; None for each parameter's own unit.
        /// </summary>
        public eSvUnits ControlUnits
        {
            get { return _controlUnits; }
            set { _controlUnits = value; }
        }

        #endregion

        #region List

        /// <summary>
        /// The parameter an entry addresses, when its device is known; else null.
        /// </summary>
        private static StateVariable FindStateVariable(SVEle ele)
        {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(ele.iAddr.node);
            if (node == null)
            {
                return null;
            }
            TELTANEX.VALRIBEX.Storage.Object obj = node.FindObjectByAddress(ele.iAddr);
            return obj == null ? null : obj.StateVariables[ele.SVID];
        }

        /// <summary>
        /// The text of an entry in the list: its address, parameter ID and, when known, the
        /// parameter's name; the primary entry is starred.
        /// </summary>
        private static string Describe(SVEle ele)
        {
            string text = ele.iAddr.ToString() + " #" + ele.SVID;
            StateVariable sv = FindStateVariable(ele);
            if (sv != null)
            {
                text += " " + sv.Name;
            }
            if (ele.Primary)
            {
                text += " *";
            }
            return text;
        }

        private void RefreshList(int selectIndex)
        {
            _itemList.BeginUpdate();
            _itemList.Items.Clear();
            for (int i = 0; i < _items.Count; i++)
            {
                _itemList.Items.Add((i + 1).ToString() + ": " + Describe(_items[i]));
            }
            _itemList.EndUpdate();
            if (selectIndex >= _items.Count)
            {
                selectIndex = _items.Count - 1;
            }
            _itemList.SelectedIndex = selectIndex;
            if (selectIndex < 0)
            {
                _propertyGrid.SelectedObject = null;
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            int index = _itemList.SelectedIndex;
            _removeButton.Enabled = index >= 0;
            _upButton.Enabled = index > 0;
            _downButton.Enabled = index >= 0 && index < _items.Count - 1;
        }

        private void MoveSelected(int step)
        {
            int index = _itemList.SelectedIndex;
            int target = index + step;
            if (index < 0 || target < 0 || target >= _items.Count)
            {
                return;
            }
            SVEle ele = _items[index];
            _items.RemoveAt(index);
            _items.Insert(target, ele);
            RefreshList(target);
        }

        #endregion

        #region Checks

        /// <summary>
        /// Checks the entries; returns the index of the first one in error with the message, or
        /// -1 when all are fine. Makes the first entry primary when none is.
        /// </summary>
        private int CheckItems(out string message)
        {
            message = null;
            int primaries = 0;
            foreach (SVEle ele in _items)
            {
                if (ele.Primary)
                {
                    primaries++;
                }
            }
            if (primaries > 1)
            {
                message = "Only one parameter can be the primary parameter.";
                return _items.FindIndex(delegate(SVEle ele) { return ele.Primary; });
            }
            if (primaries == 0 && _items.Count > 0)
            {
                _items[0].Primary = true;
            }

            for (int i = 0; i < _items.Count; i++)
            {
                SVEle ele = _items[i];
                StateVariable sv = FindStateVariable(ele);
                if (sv == null)
                {
                    // A device that is not in the venue now cannot be checked.
                    continue;
                }
                // A control that names neither numbers nor text takes any parameter.
                bool isText = sv.DataType == eSvValueTypes.SV_DT_STRING;
                bool showsNumbers = (_controlType & eControlCompatibility.Numeric) == eControlCompatibility.Numeric;
                bool showsText = (_controlType & eControlCompatibility.Text) == eControlCompatibility.Text;
                if ((showsNumbers || showsText) && (isText ? !showsText : !showsNumbers))
                {
                    message = "The parameter " + sv.Name + " cannot be shown by this control.";
                    return i;
                }
                eSvUnits units = _controlUnits == eSvUnits.None ? sv.UnitType : _controlUnits;
                try
                {
                    if (!string.IsNullOrEmpty(ele.Min))
                    {
                        sv.UnitStringToValueAttributed(ele.Min, units);
                    }
                    if (!string.IsNullOrEmpty(ele.Max))
                    {
                        sv.UnitStringToValueAttributed(ele.Max, units);
                    }
                }
                catch (svException ex)
                {
                    message = "The range of " + sv.Name + ": " + ex.Message;
                    return i;
                }
            }
            return -1;
        }

        #endregion

        #region Event handlers

        private void ItemList_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = _itemList.SelectedIndex;
            _propertyGrid.SelectedObject = index >= 0 ? _items[index] : null;
            UpdateButtons();
        }

        private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Keep the list text in step with the edited entry.
            int index = _itemList.SelectedIndex;
            if (index >= 0)
            {
                _itemList.Items[index] = (index + 1).ToString() + ": " + Describe(_items[index]);
            }
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            // A new entry starts at the object of the selected one, where the fader's other
            // parameters usually are, and goes after it.
            int index = _itemList.SelectedIndex;
            SVEle ele = new SVEle();
            if (index >= 0)
            {
                ele.iAddr = new IQNetAddress(_items[index].iAddr);
                ele.NubIdx = _items[index].NubIdx;
            }
            ele.Primary = _items.Count == 0;
            index = index < 0 ? _items.Count : index + 1;
            _items.Insert(index, ele);
            RefreshList(index);
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            int index = _itemList.SelectedIndex;
            if (index >= 0)
            {
                _items.RemoveAt(index);
                RefreshList(index);
            }
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            MoveSelected(-1);
        }

        private void DownButton_Click(object sender, EventArgs e)
        {
            MoveSelected(1);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            string message;
            int bad = CheckItems(out message);
            if (bad >= 0)
            {
                RefreshList(bad);
                MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion
    }
}
