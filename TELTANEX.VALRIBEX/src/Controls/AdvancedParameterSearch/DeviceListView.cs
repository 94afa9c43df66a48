using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// ListView of the devices found by the search engine (node address, class, device name).
    /// Picking rows makes those devices the user's choice, which narrows the object and
    /// parameter lists; clicking a column header sorts by that column, the direction flipping on
    /// each click.
    /// </summary>
    public class DeviceListView : APSListView
    {
        private ColumnHeader _addressHeader;
        private ColumnHeader _classHeader;
        private ColumnHeader _nameHeader;
        private APSNodeComparer _nodeCompare;
        private List<AdvResult<ushort>> _cachedResults = new List<AdvResult<ushort>>();

        public DeviceListView()
            : base()
        {
            _addressHeader = new ColumnHeader();
            _addressHeader.Text = "Address";
            _addressHeader.Width = 60;
            _addressHeader.TextAlign = HorizontalAlignment.Center;
            _classHeader = new ColumnHeader();
            _classHeader.Text = "Type";
            _classHeader.Width = 90;
            _nameHeader = new ColumnHeader();
            _nameHeader.Text = "Name";
            _nameHeader.Width = 110;

            Columns.AddRange(new ColumnHeader[] { _addressHeader, _classHeader, _nameHeader });
            Items.Clear();
            VirtualMode = true;
            VirtualListSize = 0;
            // The first sort is by address, in the base class's current direction.
            _nodeCompare = new APSNodeComparer(0, _ascendingSort);
            ColumnClick += new ColumnClickEventHandler(DeviceListView_ColumnClick);
        }

        /// <summary>
        /// The devices of the selected rows that still exist.
        /// </summary>
        public NodeDataObject GetSelectedNodes()
        {
            NodeDataObject nodesFound = new NodeDataObject();
            foreach (Int32 i in this.SelectedIndices)
            {
                if (i >= _cachedResults.Count)
                {
                    continue;
                }
                Node node = NodeCollectionManager.Instance.GetNodeByAddress(_cachedResults[i].Item);
                if (node != null)
                {
                    nodesFound.AddNode(node);
                }
            }
            return nodesFound;
        }

        /// <summary>
        /// Reloads the rows from the engine's device results, sorted by the current column, and
        /// shows the search box red when its text found nothing or is invalid.
        /// </summary>
        public override void OnSearchResultsChanged()
        {
            this.VirtualListSize = 0;
            viewCache = null;
            _cachedResults = new List<AdvResult<ushort>>();
            if (_searchEngine != null)
            {
                _cachedResults.AddRange(_searchEngine.NodeResults);
            }
            SortCachedResults();
            this.VirtualListSize = _cachedResults.Count;

            if (SearchTextBox == null)
            {
                return;
            }
            if (_cachedResults.Count > 0 && SearchTextBox.State != TextBoxState.InvalidChars)
            {
                SearchTextBox.GoWhite();
            }
            else if ((SearchTextBox.Text.Trim().Length > 0 && _cachedResults.Count < 1)
                || SearchTextBox.State == TextBoxState.InvalidChars)
            {
                SearchTextBox.GoRed();
            }
            else
            {
                SearchTextBox.GoWhite();
            }
        }

        public override void Empty()
        {
            _cachedResults = new List<AdvResult<ushort>>();
            viewCache = null;
            base.Empty();
        }

        /// <summary>
        /// Makes the devices of the selected rows the user's choice. An empty selection clears the
        /// choice only when it did not come from clicking an item.
        /// </summary>
        protected override void SelectedIndicesChanged(ListView.SelectedIndexCollection selectedIndices)
        {
            if (_searchEngine == null)
            {
                return;
            }

            List<ushort> listOfNodes = new List<ushort>();
            foreach (Int32 itemIndex in SelectedIndices)
            {
                if (itemIndex < _cachedResults.Count)
                {
                    listOfNodes.Add(_cachedResults[itemIndex].Item);
                }
            }

            if (listOfNodes.Count > 0)
            {
                _searchEngine.UserChoices.Nodes = listOfNodes;
            }
            else if (!_itemClickedOn)
            {
                _searchEngine.UserChoices.Nodes = new List<ushort>();
            }
        }

        /// <summary>
        /// The row for a virtual index: address, class name and device name of the result's
        /// device (only the address once the device is gone).
        /// </summary>
        protected override ListViewItem GetItemAt(int itemIndex)
        {
            ListViewItem retVal = null;
            if ((viewCache != null) && (itemIndex >= firstItem && itemIndex < firstItem + viewCache.Length))
            {
                retVal = viewCache[itemIndex - firstItem];
            }
            if (retVal == null && itemIndex >= 0 && itemIndex < _cachedResults.Count)
            {
                AdvResult<ushort> result = _cachedResults[itemIndex];
                Node node = NodeCollectionManager.Instance.GetNodeByAddress(result.Item);
                string[] strListItem = new string[]
                {
                    result.Item.ToString(CultureInfo.InvariantCulture),
                    (node != null) ? node.ClassName : "",
                    (node != null) ? node.DeviceName : ""
                };
                retVal = new ListViewItem(strListItem, -1);
                retVal.Tag = result;
            }
            if (retVal == null)
            {
                // A virtual list needs an item for every index it asks for.
                retVal = new ListViewItem(new string[] { "", "", "" }, -1);
            }
            return retVal;
        }

        private void DeviceListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            _ascendingSort = !_ascendingSort;
            _nodeCompare = new APSNodeComparer(e.Column, _ascendingSort);
            if (_cachedResults.Count > 0)
            {
                SortCachedResults();
                viewCache = null;
                this.Invalidate();
                VirtualListSize = _cachedResults.Count;
            }
        }

        /// <summary>
        /// Sorts with APSNodeComparer, which needs every device to exist; results whose device is
        /// gone are dropped first.
        /// </summary>
        private void SortCachedResults()
        {
            _cachedResults.RemoveAll(delegate(AdvResult<ushort> result)
            {
                return NodeCollectionManager.Instance.GetNodeByAddress(result.Item) == null;
            });
            _cachedResults.Sort(_nodeCompare);
        }
    }
}
