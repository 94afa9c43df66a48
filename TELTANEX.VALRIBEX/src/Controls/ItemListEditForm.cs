using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// Small modal dialog used by the property editors: a property grid for one object, or a list
    /// of objects with Add / Remove / Up / Down and a property grid for the selected one. The
    /// caller passes copies, reads the result back after OK, and so leaves the control untouched
    /// on Cancel.
    /// </summary>
    public partial class ItemListEditForm : Form
    {
        private readonly List<object> _items = new List<object>();
        private Func<object> _createItem;
        private Func<object, string> _describe;

        public ItemListEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The text shown above the editing area.
        /// </summary>
        public string Hint
        {
            set { _hintLabel.Text = value; }
        }

        /// <summary>
        /// The edited list, in its current order.
        /// </summary>
        public List<object> Items
        {
            get { return new List<object>(_items); }
        }

        /// <summary>
        /// List mode: shows items, named in the list by describe, and makes new entries with
        /// createItem. The first entry is selected.
        /// </summary>
        public void SetItems(IEnumerable<object> items, Func<object> createItem, Func<object, string> describe)
        {
            _items.Clear();
            _items.AddRange(items);
            _createItem = createItem;
            _describe = describe;
            RefreshList(_items.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// Single mode: hides the list and edits item alone in the property grid.
        /// </summary>
        public void SetSingleItem(object item)
        {
            _items.Clear();
            _items.Add(item);
            _itemList.Visible = false;
            _addButton.Visible = false;
            _removeButton.Visible = false;
            _upButton.Visible = false;
            _downButton.Visible = false;
            _propertyGrid.Left = _itemList.Left;
            _propertyGrid.Width = ClientSize.Width - _propertyGrid.Left - _itemList.Left;
            _propertyGrid.Height = _okButton.Top - _propertyGrid.Top - 8;
            _propertyGrid.SelectedObject = item;
        }

        private string Describe(object item)
        {
            if (item == null)
            {
                return "";
            }
            return (_describe != null) ? _describe(item) : item.ToString();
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
            _addButton.Enabled = _createItem != null;
            _removeButton.Enabled = index >= 0;
            _upButton.Enabled = index > 0;
            _downButton.Enabled = index >= 0 && index < _items.Count - 1;
        }

        private void ItemList_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = _itemList.SelectedIndex;
            _propertyGrid.SelectedObject = (index >= 0) ? _items[index] : null;
            UpdateButtons();
        }

        private void PropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Keep the list text in step with the edited entry.
            int index = _itemList.SelectedIndex;
            if (index >= 0 && _itemList.Visible)
            {
                _itemList.Items[index] = (index + 1).ToString() + ": " + Describe(_items[index]);
            }
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            if (_createItem == null)
            {
                return;
            }
            // The new entry goes after the selected one, or at the end.
            int index = _itemList.SelectedIndex + 1;
            if (index <= 0)
            {
                index = _items.Count;
            }
            _items.Insert(index, _createItem());
            RefreshList(index);
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            int index = _itemList.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            _items.RemoveAt(index);
            RefreshList(index);
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            MoveSelected(-1);
        }

        private void DownButton_Click(object sender, EventArgs e)
        {
            MoveSelected(1);
        }

        private void MoveSelected(int step)
        {
            int index = _itemList.SelectedIndex;
            int target = index + step;
            if (index < 0 || target < 0 || target >= _items.Count)
            {
                return;
            }
            object item = _items[index];
            _items.RemoveAt(index);
            _items.Insert(target, item);
            RefreshList(target);
        }
    }
}
