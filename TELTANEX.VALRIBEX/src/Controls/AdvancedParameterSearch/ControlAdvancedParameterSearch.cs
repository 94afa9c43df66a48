using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Sort child list of nodes based on a particular column id
    /// </summary>
    class APSNodeComparer : IComparer<AdvResult<UInt16>>
    {
        /// <summary>
        /// Column index: 0 address, 1 class name, 2 device name; any other value leaves every pair
        /// equal.
        /// </summary>
        int _whichAttrib;
        bool _ascendingSort;

        public APSNodeComparer(int whichAttribute, bool sortDirection)
        {
            _whichAttrib = whichAttribute;
            _ascendingSort = sortDirection;
        }

        public int Compare(AdvResult<UInt16> value1, AdvResult<UInt16> value2)
        {
            int result = 0;
            // Each item is a node address looked up in the node collection; a lookup that returns
            // no node makes the comparison throw.
            Node first = NodeCollectionManager.Instance.GetNodeByAddress(value1.Item);
            Node second = NodeCollectionManager.Instance.GetNodeByAddress(value2.Item);
            switch (_whichAttrib)
            {
                case 0:
                    result = first.Address.CompareTo(second.Address);
                    break;
                case 1:
                    result = first.ClassName.CompareTo(second.ClassName);
                    break;
                case 2:
                    result =  first.DeviceName.CompareTo(second.DeviceName);
                    break;
            }

            // Descending order is made by negating the ascending result.
            if (!_ascendingSort)
            {
                result = -result;
            }

            return result;
        }
    }

    /// <summary>
    /// ListView populated by the results found by the AdvanceSearchEngine object
    /// </summary>
    public class ObjectAddressListView : APSListView
    {
        private ColumnHeader _objectName;
        private ColumnHeader _objectAddress;
        private ObjectComparer _objCompare;
        private List<TeltaNexObjectResult> _cachedResults;

        public ObjectAddressListView() : base()
        {
            _objectName = new ColumnHeader();
            _objectName.Text = "Object";
            _objectName.Width = 175;
            _objectAddress = new ColumnHeader();
            _objectAddress.Text = "Address";
            _objectAddress.TextAlign = HorizontalAlignment.Center;

            // Add the columns to the ColumnHeader collection.
            Columns.AddRange(new ColumnHeader[] { _objectName, _objectAddress });
            Items.Clear();
            VirtualMode = true;
            VirtualListSize = 0;
            // The first sort uses column 1, the object id, in the base class's current direction.
            _objCompare = new ObjectComparer(1, _ascendingSort);
            ColumnClick += new ColumnClickEventHandler(ObjectAddressListView_ColumnClick);
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            ObjectDataObject myItem = this.GetSelectedObjects();
            if (myItem.DataCount > 0)
            {
                // Assumes the "Object" data is a list of Storage.Object.
                object objectIn = myItem.GetData("Object");

                // Now that devices have StateVariables, we need to check
                // IF there are any SV_Actuators.   This includes LVCL 452s
                // which no longer inherit from SV_Actuator, DRV_Actuator, 
                // or IOD_Actuator.  But the LVCL 452s are flagged as SV_Buddies.

                // Revert back to not allowing drag and drop for SV Actuators
                // but also check for SV Buddies which currently belong to
                // the MotorControl group
                List<Storage.Object> _objectIn = (List<Storage.Object>)objectIn;
                // Any object holding an SV in the MotorControl buddy group blocks the whole drag,
                // even when other selected objects are allowed.
                foreach (Storage.Object element in _objectIn)
                {
                    foreach (StateVariable sv in element.StateVariables.Collection)
                    {
                        ISVBuddies svBuddies = sv as ISVBuddies;
                        if (svBuddies != null)
                        {
                            // one way to identify LVCLs -> check for MotorControl group
                            // which both LVCLs as well as LVCRs belong to
                            if (svBuddies.MyBuddyGroup == BuddyProcessingGroups.MotorControl)
                            {
                                this.Parent.DoDragDrop(myItem, DragDropEffects.None);
                                return;
                            }
                        }
                    }
                }
                this.Parent.DoDragDrop(myItem, DragDropEffects.Copy);
            }
            else
            {
                this.Parent.DoDragDrop(myItem, DragDropEffects.None);
            }

            // The base handler runs after the drag finishes, since DoDragDrop blocks.
            base.OnItemDrag(e);
        }


        /// <summary>
        /// Sorts the cached results by the clicked column.
        /// </summary>
        private void ObjectAddressListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (_cachedResults == null)
            {
                return;
            }

            // Each click flips the direction, whatever column was clicked before.
            _ascendingSort = !_ascendingSort;
            _objCompare = new ObjectComparer(e.Column, _ascendingSort);

            if ((_cachedResults != null) &&
                (_cachedResults.Count > 0) &&
                (_objCompare != null))
            {
                _cachedResults.Sort(_objCompare);
                this.Invalidate();
                // The view cache holds rows in the old order, so it is dropped before the list
                // size is set again.
                viewCache = null;
                VirtualListSize = _cachedResults.Count;
            }
        }

        protected override void SelectedIndicesChanged(ListView.SelectedIndexCollection selectedIndices)
        {
            List<IQNetAddress> listOfObjects = new List<IQNetAddress>();
            if (SelectedIndices.Count > 0)
            {
                ObjectDataObject objectsFound = new ObjectDataObject();

                foreach (Int32 itemIndex in SelectedIndices)
                {
                    // Uses '>' instead of '>=', so an index equal to Count would still throw.
                    if (_cachedResults.Count == 0 || itemIndex > _cachedResults.Count)
                    {
                        break;
                    }

                    TeltaNexObjectResult objResult = _cachedResults[itemIndex] as TeltaNexObjectResult;
                    foreach (KeyValuePair<ulong, IQNetAddress> objPair in objResult.Values)
                    {
                        listOfObjects.Add(objPair.Value);
                    } 
                }
            }
            if (listOfObjects.Count > 0)
            {
                // An empty selection only clears the chosen objects when the change was not caused
                // by clicking an item.
                _searchEngine.UserChoices.Objects = listOfObjects;
            }
            else
            {
                if (!_itemClickedOn)
                {
                    _searchEngine.UserChoices.Objects = new List<IQNetAddress>();
                }
            }
        }

        public ObjectDataObject GetSelectedObjects()
        {
            List<UInt16> tempSelected;
            List<IQNetAddress> listOfSelectedObjects = new List<IQNetAddress>();
            ObjectDataObject objectsFound = new ObjectDataObject();

            if (this.SelectedIndices.Count > 0)
            {
                Node node = null;
                Storage.Object teltanexObj = null;

                foreach (Int32 i in this.SelectedIndices)
                {
                    // Indices past the cached results are skipped, in case the selection is out of
                    // date.
                    if (i >= _cachedResults.Count  )
                    {
                        continue;
                    }
                    
                    TeltaNexObjectResult obj = _cachedResults[i] as TeltaNexObjectResult;
                    // Check to see if there is previous selections made on Node or StateVariable 
                    // criteria, if so, add only selected nodes.
                    if (_searchEngine.UserChoices.Nodes.Count == 0)
                    {
                        tempSelected = NodeCollectionManager.Instance.AddressList;
                    }
                    else
                    {
                        tempSelected = _searchEngine.UserChoices.Nodes;
                    }
                    foreach (UInt16 nodeId in tempSelected)
                    {
                        foreach (KeyValuePair<ulong, IQNetAddress> result in obj.Values)
                        {
                            if (result.Value.node == nodeId)
                            {
                                listOfSelectedObjects.Add(result.Value);
                                node = NodeCollectionManager.Instance.GetNodeByAddress(nodeId);
                                if (node != null)
                                {
                                    teltanexObj = node.FindObjectByAddress(result.Value);
                                    if (teltanexObj != null)
                                    {
                                        // An address is added even when its node or object can no
                                        // longer be found; only objectsFound skips it.
                                        objectsFound.AddObject(teltanexObj);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (listOfSelectedObjects.Count > 0)
            {
                _searchEngine.UserChoices.Objects = listOfSelectedObjects;
            }
            else
            {
                if (!_itemClickedOn)
                {
                    _searchEngine.UserChoices.Objects = new List<IQNetAddress>();
                }
            }
            return objectsFound;
        }

        /// <summary>
        /// Returns the list view item for a virtual index, building it from the
        /// cached object results when it is not in the view cache.
        /// </summary>
        protected override ListViewItem GetItemAt(int itemIndex)
        {
            ListViewItem retVal = null;
            // Check to see if the itemIndex exists in the cached items
            if ((viewCache != null) && (itemIndex >= firstItem && itemIndex < firstItem + viewCache.Length))
            {
                retVal = viewCache[itemIndex - firstItem];
            }
            if (retVal == null)
            {
                // Both checks are needed; an index at or past Count returns null.
                if (_cachedResults.Count > 0 && _cachedResults.Count > itemIndex)
                {
                    TeltaNexObjectResult obj = _cachedResults[itemIndex];
                    String[] strListItem = new string[] { obj.Name, obj.ObjAddress };
                    retVal = new ListViewItem(strListItem, -1);
                    retVal.Tag = obj;
                    //Store a copy of the item in the cache
                    if (viewCache != null)
                    {
                        // Stored at itemIndex - firstItem, so this matches the read above.
                        if (itemIndex >= firstItem && viewCache.Length > itemIndex - firstItem)
                        {
                            viewCache[itemIndex - firstItem] = retVal;
                        }
                    }
                }
            }
            return retVal;
        }

        public override void OnSearchResultsChanged()
        {
            // throw out the old ObjectDataObjects from previous searches
            this.VirtualListSize = 0;
            viewCache = null;
            _cachedResults = null;
            _cachedResults = _searchEngine.ObjectResults;
            // This sorts the engine's own list in place, because the cache holds the same list.
            _cachedResults.Sort(_objCompare);
            this.VirtualListSize = _cachedResults.Count;
            // Red means either invalid characters or a non-blank search that found nothing; a
            // blank search with no results stays white.
            if (_cachedResults.Count > 0 && SearchTextBox.State != TextBoxState.InvalidChars)
            {
                SearchTextBox.GoWhite(); //clear red if we have results and not invalid characters
            }
            else
            {
                String searchString = SearchTextBox.Text.Trim();
                if ((searchString.Length > 0 && _cachedResults.Count < 1) || 
                    SearchTextBox.State == TextBoxState.InvalidChars)// show red if nothing found and not blank||
                {
                    SearchTextBox.GoRed();
                }
                else
                {                    
                    SearchTextBox.GoWhite();
                }
            }
        }

        /// <summary>
        /// Sort child list of nodes based on a particular column id
        /// </summary>
        public class ObjectComparer : IComparer<TeltaNexObjectResult>
        {
            int _whichAttrib;
            bool _ascendingSort;

            public ObjectComparer(int whichAttribute, bool sortDirection)
            {
                _whichAttrib = whichAttribute;
                _ascendingSort = sortDirection;
            }

            public int Compare(TeltaNexObjectResult value1, TeltaNexObjectResult value2)
            {
                int result = 0;

                switch (_whichAttrib)
                {
                    case 0:
                        // A null name makes this throw.
                        result = value1.Name.CompareTo(value2.Name);
                        break;
                    case 1:
                        result = value1.ObjId.CompareTo(value2.ObjId);
                        break;
                }

                if (!_ascendingSort)
                {
                    result = -result;
                }

                return result;
            }
        }
    }
}
