using System;
using System.Collections.Generic;
using System.Text;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Storage;
using System.Windows.Forms;
using System.Drawing;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// ListView populated by the results found by the AdvanceSearchEngine object
    /// </summary>
    public class StateVariableListView : APSListView
    {
        private ColumnHeader _svNameHeader;

        // Drag drop method of adding to parameters objectGrid modification
        private List<StateVariableItem> _assignedItems;
        // UAT ID 1262 - Backcolor of Eng results reusing previously selected SVs
        private uint _longestParam;

        public StateVariableListView()
            : base()
        {
            _svNameHeader = new ColumnHeader();
            _svNameHeader.Text = "Name [Address]";
            _svNameHeader.Width = 210;
            _svNameHeader.TextAlign = HorizontalAlignment.Center;

            // Add the columns to the StateVariableListView collection.
            Columns.Add(_svNameHeader);
            Items.Clear();            
            VirtualMode = true;
            VirtualListSize = 0;
        }


        /// <summary>
        /// Called for when one or more toolbox items are dragged over the list.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            List<StateVariable> listOfSelectedSVs = null;

            listOfSelectedSVs = GetSelectedSVs();

            // An empty list also covers selections that are greyed out or incompatible, so nothing
            // is dragged.
            if (listOfSelectedSVs.Count > 0)
            {
                StateVariableToolboxItem item = new StateVariableToolboxItem(listOfSelectedSVs);

                if (item != null)
                {
                    // Now that devices have StateVariables, we need to check
                    // IF there are any SV_Actuators.   This includes LVCL 452s
                    // which no longer inherit from SV_Actuator, DRV_Actuator,
                    // or IOD_Actuator.  But the LVCL 452s are flagged as SV_Buddies.

                    // Revert back to not allowing drag and drop for SV Actuators
                    // but also check for SV Buddies which currently belong to
                    // the MotorControl group
                    ISVBuddies svBuddies = item.StateVariable as ISVBuddies;
                    // one way to identify LVCLs -> check for MotorControl group
                    // which both LVCLs as well as LVCRs belong to
                    if (svBuddies != null && svBuddies.MyBuddyGroup == BuddyProcessingGroups.MotorControl)
                    {
                        this.Parent.DoDragDrop(item, DragDropEffects.None);
                    }
                    else
                    {
                        this.Parent.DoDragDrop(item, DragDropEffects.Copy);
                    }
                }
            }

            base.OnItemDrag(e);
        }

        public List<StateVariable> GetSelectedSVs()
        {
            List<StateVariable> listOfSelectedSVs = new List<StateVariable>();
            List<StateVariable> svList;
            foreach (Int32 i in this.SelectedIndices)
            {
                // Greyed rows are fully assigned already and are left out of the drag.
                if (Items[i].ForeColor != Color.DarkGray)   // UAT ID 1262
                {
                    // Row index maps straight to the engine's SV results, so the list must not be
                    // sorted apart from them.
                    svList = GetSVsFromDevices(_searchEngine.SVResults[i] as SVResult);
                    if (svList != null)
                    {
                        foreach (StateVariable sv in svList)
                        {
                            listOfSelectedSVs.Add(sv);
                        }
                    }
                }
            }
            
            // One incompatible pair empties the whole selection instead of dropping only the
            // offending SVs.
            if (!IsCompaitiableWithAllValues(listOfSelectedSVs))
            {
                listOfSelectedSVs.Clear();
            }
            return listOfSelectedSVs;
        }

        private bool IsCompaitiableWithAllValues(List<StateVariable> inputList)
        {
            bool result = true;
            // Each pair is checked once; the check stops at the first failure.
            for (int i = 0; i < inputList.Count; i++)
            {
                for (int j = i + 1; j < inputList.Count; j++)
                {
                    //pay attention to sv ranges when compatibility check
                    if (!inputList[i].IsStateVariablesCompatible(inputList[j]))
                    {
                        result = false;
                        break;
                    }
                }
                if (!result)
                {
                    break;
                }
            }
            return result;
        }

        protected override void SelectedIndicesChanged(ListView.SelectedIndexCollection selectedIndices)
        {
            List<SVAddress> listOfParams = new List<SVAddress>();
            foreach (Int32 i in this.SelectedIndices)
            {
                // Added to resolve UAT ID 1262 - Using previously selected results for new tests 
                // Item was incorrectly listing out the SV's which are already using previously used SV from same class
                if ((_assignedItems != null) && (_assignedItems.Count > 0))
                {
                    // Only addresses not yet assigned are offered, and only when something is
                    // assigned at all.
                    listOfParams.AddRange(_searchEngine.SVResults[i].GetNotMatching(_assignedItems));
                }
            }
            // An empty selection leaves the previous parameter choices in place.
            if (listOfParams.Count > 0)
            {
                _searchEngine.UserChoices.Parameters = listOfParams;
            }
        }
        /// <summary>
        /// Returns the list view item for a virtual index, building it from the
        /// search engine's state variable results when it is not in the view cache.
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
                if (_searchEngine.SVResults.Count > 0 && _searchEngine.SVResults.Count > itemIndex)
                {
                    SVResult svResult = _searchEngine.SVResults[itemIndex] as SVResult;
                    // Without a curve type the row shows name and SV id; otherwise it lists the
                    // buddy SVs of the first usable address.
                    if ((int)_searchEngine.SearchCurveType == Int32.MaxValue)
                    {
                        retVal = new ListViewItem(string.Format("{0} [{1}]", svResult.Name, svResult.SVId),-1);
                    }
                    else
                    {
                        // When GetFirstKey returns 0 with no such key present, this indexer
                        // throws.
                        SVAddress svAddress = svResult.Values[svResult.GetFirstKey()];
                        string itemString = GenerateStringFromSVs(svAddress);
                        retVal = new ListViewItem(itemString);                       
                    }

                    // UAT ID 1262 - Backcolor of Eng results to disable selection of previously used 
                    // results unless it is in the "same" curve family 
                    Graphics graphics = this.CreateGraphics();
                    // ListViewItem.ToString includes the type name, so the width comes out larger
                    // than the row text alone.
                    SizeF sizeF = graphics.MeasureString(retVal.ToString(), this.Font);
                    uint numOfCharsInParam = (uint)sizeF.Width;
                    if (_longestParam < numOfCharsInParam)
                    {
                        _longestParam = numOfCharsInParam;
                    }
                    _svNameHeader.Width = (int)_longestParam;
                    // End UAT ID 1262                    
                    retVal.Tag = svResult;

                    if ((_assignedItems != null) && (_assignedItems.Count > 0))
                    {
                        List<StateVariableItem> foundItems = _assignedItems.FindAll(delegate(StateVariableItem svi) { return SVIMatchesSV(svi, svResult); });
                        if (foundItems != null)
                        {
                            // Greyed only when every address in the result is already assigned; a
                            // partial match stays selectable.
                            if (svResult.Values.Count == foundItems.Count)
                            {
                                retVal.ForeColor = Color.DarkGray;
                            }
                        }
                    }

                    if (viewCache != null)
                    {
                        //Store a copy of the item in the cache
                        if (itemIndex >= firstItem && viewCache.Length > itemIndex - firstItem)
                        {
                            viewCache[itemIndex - firstItem] = retVal;
                        }
                    }
                }
            }
            return retVal;
        }


        private string GenerateStringFromSVs(SVAddress svAddress)
        {
            string retVal = string.Empty;
            StateVariable sv = GetSVFromNode(svAddress.NodeId, svAddress);

            ISVBuddiesEx svBuddiesEx = sv as ISVBuddiesEx;
            ISVBuddies svBuddies = sv as ISVBuddies;

            if (svBuddiesEx != null && svBuddiesEx.MySVBuddiesEx != null)
            {
                // got here if SV passed in is an SV Buddies EX SV
                StateVariableItem tempSVEx = new StateVariableItem(sv);
               
                foreach(BuddyInfo bInfo in svBuddiesEx.MySVBuddiesEx)
                {
                    SVAddress buddySVAddress = new SVAddress(svAddress.NodeId, bInfo.ObjectID, (ushort)bInfo.SVID);
                    Storage.Object obj = GetObjectFromNode(svAddress.NodeId, buddySVAddress);
                    StateVariableItem sviEx = CreateSVIFromSVID(obj, (ushort) bInfo.SVID);
                    ISVBuddiesEx sviBuddyEx = sviEx.SV as ISVBuddiesEx;
                    // Each part ends with ", ", so the built text always ends with a trailing
                    // separator.
                    if (sviBuddyEx != null)
                    {
                        retVal += WriteString(sviBuddyEx.MyBuddyType, sviEx.svID);
                    }
                }
                                        
            }
            else if (svBuddies != null && svBuddies.MySVBuddies != null)
            {
                Storage.Object obj = GetObjectFromNode(svAddress.NodeId, svAddress);
                // Buddy ids are read from the SV's own object.
                foreach (int i in svBuddies.MySVBuddies)
                {
                    StateVariableItem sviB = CreateSVIFromSVID(obj, (ushort)i);
                    ISVBuddies sviBuddy = sviB.SV as ISVBuddies;
                    if (sviBuddy != null)
                    {
                        retVal += WriteString(sviBuddy.MyBuddyType, sviB.svID);
                    }
                }
            }
            return retVal;
        }

        private string WriteString(BuddyType type, int svID)
        {
            StringBuilder buff = new StringBuilder(type.ToString() );
            buff.Append(":");
            buff.Append(svID);
            buff.Append(", ");
            return buff.ToString();
        }

        /// <summary>
        /// Creates a state variable item for the given object and SV id and
        /// attaches the object's SV when the id is below the object class range.
        /// </summary>
        private StateVariableItem CreateSVIFromSVID(Storage.Object obj, ushort svID)
        {
            StateVariableItem newSVI = new StateVariableItem(obj, svID, 0);

            if (newSVI.OBJ == null)
            {
                newSVI.SV = null;
                return newSVI;
            }

            // Ids of 65534 and above are not looked up in the object, so SV stays unset for them.
            if (newSVI.svID < 65534)
            {
                StateVariable sv = obj.StateVariables[newSVI.svID];
                newSVI.SV = sv; 
            }

            return newSVI;
        }

        public override void OnSearchResultsChanged()
        {
            // throw out the old results from previous searches
            viewCache = null;
            // Setting zero first makes the control drop its old rows even when the count did not
            // change.
            this.VirtualListSize = 0;
            this.VirtualListSize = _searchEngine.SVResults.Count;
            if (_searchEngine.SVResults.Count > 0 && _searchText.State != TextBoxState.InvalidChars)
            {
                _searchText.GoWhite(); //clear red if results found and no invalid characters
            }
            else
            {
                String searchString = _searchText.Text.Trim();
                if ((_searchEngine.SVResults.Count < 1 && searchString.Length > 0 )||
                     _searchText.State == TextBoxState.InvalidChars)
                {
                    _searchText.GoRed();       // show red if nothing found and not blank||invalidcharacters
                    // Hides results whenever the search is red, including invalid characters with
                    // matches.
                    VirtualListSize = 0;
                }
                else
                {
                    _searchText.GoWhite();
                }
            }
            
            // Old selected indices would point at rows of the new results.
            this.SelectedIndices.Clear();
        }        
        #region LatestChangeAdvanceSearchFeatures
        /// <summary>
        /// SVs list that was in the parameter list objectGrid before dragged in (from GUI STD)
        /// </summary>
        public List<StateVariableItem> AssignedItems
        {
            get { return _assignedItems; }
            set
            {
                if (value != null)
                {
                    // Stores a copy, so later changes to the caller's list are not seen.
                    _assignedItems = new List<StateVariableItem>(value);
                }
            }
        }

        /// <summary>
        /// Check if onState variable item matches with a state variable
        /// Using to filter out the SVs that are in STD's object grid
        /// </summary>
        private bool SVIMatchesSV(StateVariableItem svi, SVResult svr)
        {
            // Class and id must match, and the assigned item's address built from node, object and
            // SV must be in the result.
            if (svi.svID == svr.SVId && svi.svClassID == svr.SVClassId)
            {
                SVAddress svAddress = new SVAddress(svi.NodeAddr, svi.iAddr.obj, svi.svID);
                if (svr.Contains(svAddress.Address))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Feature Removed -  Multiple curve support                
        private StateVariable GetSVFromNode(UInt16 nodeAddress, SVAddress svAddr)
        {
            // Node address 0 never names a real node here.
            if (nodeAddress ==0)
            {
                return null;
            }

            Node node = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddress);
            // Busy nodes are skipped and read as not found.
            if (node != null && svAddr != null && !node.Busy)
            {
                Storage.Object obj = node.FindObjectByAddress(svAddr.IQAddress);
                if (obj != null)
                {
                    if (obj.StateVariables.Count > 0)
                    {
                        return obj.StateVariables[svAddr.SVId];
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// for SV buddies feature
        /// </summary>
        private Storage.Object GetObjectFromNode(UInt16 nodeAddress, SVAddress svAddr)
        {
            if (nodeAddress == 0)
            {
                return null;
            }

            Node node = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddress);
            if (node != null && svAddr != null && !node.Busy)
            {
                Storage.Object obj = node.FindObjectByAddress(svAddr.IQAddress);
                if (obj != null)
                {
                    return obj;
                }
            }

            return null;
        }

        private List<StateVariable> GetSVsFromDevices(SVResult inputSVR)
        {
            List<StateVariable> svList = new List<StateVariable>();            
            List<IQNetAddress> objects = _searchEngine.UserChoices.Objects;
            //Check if any objects have been selected to check if below object exists
            if (objects.Count < 1)
            {
                objects = _searchEngine.ObjectResultsList;
                foreach (KeyValuePair<ulong, SVAddress> svAddressPair in inputSVR.Values)
                {
                    if (!objects.Contains(svAddressPair.Value.IQAddress))
                    {
                        // This adds to the engine's own list, not to a copy.
                        objects.Add(svAddressPair.Value.IQAddress);
                    }
                }
                
            }
            Node node = null;
            Storage.Object teltanexObj = null;
            StateVariable sv = null;

            List<UInt16> tempSelected = _searchEngine.UserChoices.Nodes;
            // Node choice falls back from user choices to node results, then to every known node.
            if (tempSelected.Count < 1)
            {
                if (_searchEngine.NodeResults.Count < 1)
                {
                    tempSelected = NodeCollectionManager.Instance.AddressList;
                }
                else
                {
                    tempSelected = _searchEngine.NodeResultsList;
                }
                
            }

            foreach (ushort nodeId in tempSelected)
            {
                node = NodeCollectionManager.Instance.GetNodeByAddress(nodeId);
                if (node != null && !node.Busy)
                {
                    if (inputSVR != null)
                    {
                        foreach (KeyValuePair<ulong, SVAddress> svAddressPair in inputSVR.Values)
                        {
                            if (svAddressPair.Value.IQAddress.node == nodeId && 
                                ObjectInSelectedList(svAddressPair.Value.IQAddress))
                            {
                                teltanexObj = node.FindObjectByAddress(svAddressPair.Value.IQAddress);
                                // The object found must have the same object number as the
                                // address, not just be on the same node.
                                if (teltanexObj != null && teltanexObj.IQAddress.Obj == svAddressPair.Value.IQAddress.Obj)
                                {
                                    if (teltanexObj.StateVariables.Count > 0)
                                    {
                                        if (teltanexObj.StateVariables.Contains(inputSVR.SVId))
                                        {
                                            sv = teltanexObj.StateVariables[inputSVR.SVId];
                                            // Keeps only readable SVs of the matching class and
                                            // adds each SV once.
                                            if (sv != null
                                                && sv.ClassID == (ushort)inputSVR.SVClassId
                                                && !svList.Contains(sv)
                                                && sv.IsReadable)
                                            {
                                                svList.Add(sv);
                                            }
                                        }
                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return svList;
        }

        private Boolean ObjectInSelectedList(IQNetAddress objAddress)
        {
            List<IQNetAddress> temp = _searchEngine.UserChoices.Objects;
            // No chosen objects means every object counts as selected.
            if (temp.Count < 1)
            {
                return true;
            }

            if (temp.Contains(objAddress))
            {
                return true;
            }
            return false;
        }

        #endregion 
    }
}
