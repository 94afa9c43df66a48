using System;
using System.Windows.Forms;
using System.Collections.Generic;

using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using System.Collections;
using TELTANEX.VALRIBEX.Utils;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// The purpose of this class is to search the node collection manager and 
    /// collect all nodes, objects and state variables that mathc the criteria set forth
    /// by the user through the Advanced Parameter Search form
    /// 
    /// </summary>
    public class AdvancedParameterSearchEngineII : IAdvancedSearchEngine, IDisposable
    {

        #region attributes

        /// <summary>
        /// Masks used by SeperateFilterTypes to route each filter to the node, object or
        /// state-variable chain.
        /// </summary>
        TeltaNexAdvSrchFilterTypes _nodeFilterTypes = TeltaNexAdvSrchFilterTypes.HiQnetAddress | TeltaNexAdvSrchFilterTypes.HiQnetClassName |
            TeltaNexAdvSrchFilterTypes.HiQnetName | TeltaNexAdvSrchFilterTypes.DeviceId | TeltaNexAdvSrchFilterTypes.HiQnetNodeAccessControl;

        TeltaNexAdvSrchFilterTypes _objectFilterTypes = TeltaNexAdvSrchFilterTypes.HiQnetObjectName | TeltaNexAdvSrchFilterTypes.HiQnetObjAddress |
            TeltaNexAdvSrchFilterTypes.HiQnetObjectAccessControl | TeltaNexAdvSrchFilterTypes.HiQnetObjType;

        TeltaNexAdvSrchFilterTypes _svFilterTypes = TeltaNexAdvSrchFilterTypes.HiQnetSVId | TeltaNexAdvSrchFilterTypes.HiQnetSVName | 
            TeltaNexAdvSrchFilterTypes.HiQnetSVType | TeltaNexAdvSrchFilterTypes.HiQnetSVAccessControl;

        // internal search details
        List<ushort> _deviceAddressList;
        /// <summary>
        /// Holds the devices that passed the node filters in the last run. _deviceAddressList holds
        /// every device to be searched.
        /// </summary>
        List<ushort> _deviceAddressResultList;

        List<IQNetAddress> _objectAddressList;

        // using state variable ID and its parent's IQAddress, we can keep the state variables organized
        Dictionary<ulong, StateVariable> _stateVariableDictionary;
        DeletedDeviceFilter _deletedDeviceFilter;

        // public and private eventing system
        SearchResultsHandler _resultsDelegate;

        // Dedicated Filters
        APSSearchFilterHandler _nodeFilters;
        APSSearchFilterHandler _objectFilters;
        APSSearchFilterHandler _stateVariableFilters;


        /// <summary>
        /// CombineFilters merges three sources: navigation choices, typed keywords, and
        /// access-control filters that are always present. Each run rebuilds the three handler
        /// chains from all three lists.
        /// </summary>
        List<APSSearchFilter> _userSelectionFilters;
        List<APSSearchFilter> _searchDataFilters;
        List<APSSearchFilter> _mandatoryFilters;

        // information objects
        NodeCollectionManager _nodeManager;

        // diagnostic information
        bool _searchRunning;
        bool _killSearch;
        bool _isAlreadyDisposed;

        #endregion

        /// <summary>
        /// This constructor allows the background search engine to perform a search
        /// without being part visual element.
        /// </summary>
        /// <param name="nodeMgr"></param>
        public AdvancedParameterSearchEngineII(NodeCollectionManager nodeMgr)
        {
            // setup internal quick objects
            _deviceAddressList = new List<ushort>();
            _deviceAddressResultList = new List<ushort>();
            _objectAddressList = new List<IQNetAddress>();
            _stateVariableDictionary = new Dictionary<ulong, StateVariable>();
            _deletedDeviceFilter = new DeletedDeviceFilter();

            // this is the collection of filters that the user has selected.
            _userSelectionFilters = new List<APSSearchFilter>();

            // search filteres are additional filters to use the users input to search for focused target
            _searchDataFilters = new List<APSSearchFilter>();

            // these filters are mandatory for the search engine.
            _mandatoryFilters = new List<APSSearchFilter>();

            // automatically make sure to only collect what the user can see.
            _mandatoryFilters.Add(new NodeAccessControlFilter());
            _mandatoryFilters.Add(new ObjectAccessControlFilter());
            _mandatoryFilters.Add(new SVAccessControlFilter());


            // setup external objects, like the node collection and the list of selected root nodes.
            _nodeManager = nodeMgr;
            // Events are hooked before the list is seeded. AddNode checks for an existing address,
            // so a node reported while seeding is not listed twice.
            HookNodeManagerEvents(true);
            foreach (TELTANEX.VALRIBEX.Storage.Node aNode in _nodeManager.RootNodeCollection)
            {
                _deviceAddressList.Add(aNode.Address);
            }
        }

        ~AdvancedParameterSearchEngineII()
        {
            // The finalizer passes false, so only the disposed flag is set. The lists and event
            // hooks are left untouched.
            this.Dispose(false);
        }

        #region IDisposable Members

        protected virtual void Dispose(bool isDisposing)
        {
            if (!_isAlreadyDisposed)
            {
                if (isDisposing)
                {
                    // make sure the node collection does not dispose of this engine
                    // without first cleaning up.
                    HookNodeManagerEvents(false);

                    // remove any exetnernal reference areas so the first GC pass can pick these items up.
                    if (_deviceAddressList != null)
                        _deviceAddressList.Clear();
                    if (_objectAddressList != null)
                        _objectAddressList.Clear();
                    if (_stateVariableDictionary != null)
                        _stateVariableDictionary.Clear();
                    if (_deletedDeviceFilter != null)
                        _deletedDeviceFilter.Clear();
                    // Unhooking above dereferences _nodeManager, so it has to be cleared last. A
                    // search started after disposal would dereference this null field.
                    _nodeManager = null;
                }
                _isAlreadyDisposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion

        #region public interface
        public bool SearchRunning
        {
            get
            {
                if (_searchRunning)
                    return false;

                return _searchRunning;
            }
        }

        /// <summary>
        /// This could return nulls if we are still in a search routine
        /// </summary>
        public List<ushort> DeviceList
        {
            get
            {
                // Returns the live list, not a copy. A caller holding it sees it emptied and
                // refilled by the next search.
                if (!this._searchRunning)
                    return _deviceAddressResultList;
                return null;
            }
        }


        /// <summary>
        /// This could return nulls if we are still in a search routine
        /// </summary>
        public List<IQNetAddress> ObjectList
        {
            get
            {
                if (!_searchRunning)
                    return _objectAddressList;

                return null;
            }
        }


        /// <summary>
        /// This could return nulls if we are still in a search routine
        /// </summary>
        public List<StateVariable> StateVariableList
        {
            get
            {
                // Built fresh on each call, unlike DeviceList and ObjectList. Its order follows
                // the dictionary, not the tree walk.
                List<StateVariable> aList = new List<StateVariable>();
                foreach (var pair in _stateVariableDictionary)
                {
                    aList.Add(pair.Value);
                }
                return aList;
            }
        }

        #endregion

        #region "Event Interface"

        public event SearchResultsHandler SearchResultsChanged
        {
            add
            {
                SearchResultsHandler chainMethod;
                SearchResultsHandler comparandMethod;
                // Lock-free subscribe: if another thread swapped the delegate between the read and
                // the exchange, CompareExchange returns a different value and the combine is
                // retried on the new chain.
                do
                {
                    comparandMethod = _resultsDelegate;
                    chainMethod = (SearchResultsHandler)Delegate.Combine(comparandMethod, (Delegate)value);
                } while (System.Threading.Interlocked.CompareExchange<SearchResultsHandler>(ref _resultsDelegate, chainMethod, comparandMethod) !=
                    comparandMethod);
            }

            remove
            {
                SearchResultsHandler chainMethod;
                SearchResultsHandler comparandMethod;
                // Same retry loop as add. Removing a handler that is not in the chain leaves the
                // chain unchanged.
                do
                {
                    comparandMethod = _resultsDelegate;
                    chainMethod = (SearchResultsHandler)Delegate.Remove(comparandMethod, (Delegate)value);
                } while (System.Threading.Interlocked.CompareExchange<SearchResultsHandler>(ref _resultsDelegate, chainMethod, comparandMethod) !=
                    comparandMethod);
            }
        }

        #endregion

        #region filter handling
        /// <summary>
        /// This is the master filter list.  The backend engine will sperate all the filters out
        /// and put them into its appropriate immediate sub container.  then it will 
        /// combine all the filters into the super filter list.  Essentially, the nested
        /// filters will get combined with the super filters, and then each group type will
        /// parse different types through the filters.
        /// </summary>
        public List<APSSearchFilter> searchFilters
        {
            set
            {

                // The node chain always starts with an access-control filter, even when the caller
                // supplies none.
                List<APSSearchFilterHandler> nodeFilterList = new List<APSSearchFilterHandler>();
                List<APSSearchFilterHandler> objectFilterList = new List<APSSearchFilterHandler>();
                List<APSSearchFilterHandler> svFilterList = new List<APSSearchFilterHandler>();

                NodeAccessControlFilter nodeacl = new NodeAccessControlFilter();
                nodeFilterList.Add(nodeacl.Filter);

                foreach (APSSearchFilter aFilter in value)
                {
                    // This switch tests for equality, unlike the bit test in SeperateFilterTypes.
                    // A FilterType with several flags set matches no case and is dropped.
                    switch (aFilter.FilterType)
                    {
                        case TeltaNexAdvSrchFilterTypes.HiQnetNodeAccessControl:
                        case TeltaNexAdvSrchFilterTypes.DeviceId:
                        case TeltaNexAdvSrchFilterTypes.HiQnetAddress:
                        case TeltaNexAdvSrchFilterTypes.HiQnetClassName:
                        case TeltaNexAdvSrchFilterTypes.HiQnetName:
                            nodeFilterList.Add(aFilter.Filter);
                            break;
                        case TeltaNexAdvSrchFilterTypes.HiQnetObjAddress:
                        case TeltaNexAdvSrchFilterTypes.HiQnetObjectAccessControl:
                        case TeltaNexAdvSrchFilterTypes.HiQnetObjectName:
                        case TeltaNexAdvSrchFilterTypes.HiQnetObjType:
                            objectFilterList.Add(aFilter.Filter);
                            break;

                        case TeltaNexAdvSrchFilterTypes.HiQnetSVAccessControl:
                        case TeltaNexAdvSrchFilterTypes.HiQnetSVId:
                        case TeltaNexAdvSrchFilterTypes.HiQnetSVName:
                        case TeltaNexAdvSrchFilterTypes.HiQnetSVType:
                            svFilterList.Add(aFilter.Filter);
                            break;
                    }
                }

                // Delegate.Combine of an empty array returns null, and a null chain makes the
                // search accept every item at that level. CombineFilters replaces these chains at
                // the next StartSearch.
                _nodeFilters = (APSSearchFilterHandler)Delegate.Combine(nodeFilterList.ToArray());
                _objectFilters = (APSSearchFilterHandler)Delegate.Combine(objectFilterList.ToArray());
                _stateVariableFilters = (APSSearchFilterHandler)Delegate.Combine(svFilterList.ToArray());

            }
        }

        public APSSearchFilterHandler NodeFilters
        {
            get { return _nodeFilters; }
        }

        public APSSearchFilterHandler ObjectFilters
        {
            get { return _objectFilters; }
        }

        public APSSearchFilterHandler StateVariableFilters
        {
            get { return _stateVariableFilters; }
        }

        #endregion

        #region search control calls (start, stop, clear results)
        public void StartSearch()
        {
            // get the list of all filters that are applicable to the search
            CombineFilters();

            _killSearch = false;
            // The search runs synchronously on the caller's thread. When this returns, the results
            // are complete and SearchResultsChanged has fired.
            this.PerformSearch();
        }

        public void StopSearch()
        {
            // This only sets a flag. The search loops check it between devices, virtual devices,
            // objects and state variables, and StartSearch clears it again.
            _killSearch = true;
        }

        public void ClearResults()
        {
            _deviceAddressResultList.Clear();
            _objectAddressList.Clear();
            _stateVariableDictionary.Clear();
        }

        #endregion

        #region node events

        public void AddNode(Node node)
        {
            if(!_deviceAddressList.Contains(node.Address))
                _deviceAddressList.Add(node.Address);
            this.StartSearch();
        }

        public void RemoveNode(Node node)
        {
            // The address is removed before the restart, so the new pass no longer visits this
            // node.
            this.StopSearch();
            _deletedDeviceFilter.DeleteNodeHandler(node);
            if (_deviceAddressList.Contains(node.Address))
                _deviceAddressList.Remove(node.Address);
            this.StartSearch();
        }

        public void NodeAdminPasswordChanged(ushort nodeAddress, byte[] adminPassword)
        {
            this.StartSearch();
        }

        public void NodeDeviceOverrideChanged(Node node)
        {
            this.StartSearch();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="oldAddress"></param>
        /// <param name="newAddress"></param>
        public void NodeAddressChanged(ushort oldAddress, ushort  newAddress)
        {
            // Re-keys the device under its new address. If the new address was already listed, it
            // is not added a second time.
            if (_deviceAddressList.Contains(oldAddress))
                _deviceAddressList.Remove(oldAddress);

            if (!_deviceAddressList.Contains(newAddress))
                _deviceAddressList.Add(newAddress);

            this.StartSearch();
        }

        public void NodeNameChanged(ushort nodeAddress, string oldName, string newName)
        {
        }

        public void NodeConfigurationChanged(ushort nodeAddress)
        {
        }

        public void NodesCleared()
        {
            // Everything is cleared instead of restarting the search, since no devices remain to
            // search.
            _killSearch = true;
            _deviceAddressList.Clear();
            _deviceAddressResultList.Clear();
            _deletedDeviceFilter.Clear();
            _objectAddressList.Clear();
            _stateVariableDictionary.Clear();

            // SearchDataChanged ignores any sender that is not a TextBox. With null arguments no
            // filters are rebuilt, no search runs and no results notification is sent.
            this.SearchDataChanged(null, null);
        }

        #endregion

        #region hookin events

        public void UserChoiceChanged(List<ushort> deviceChoices, List<uint> deviceObjectChoices, string currentSearchString)
        {
            // Replaces rather than appends: each call rebuilds the navigation and text-derived
            // filters from scratch. Both lists must be non-null, and an empty one adds no
            // navigation filter for that level.
            _userSelectionFilters.Clear();
           
            // these are the filters that are assocaited with the navigation area of the form.
            if (deviceChoices.Count > 0)
            {
                _userSelectionFilters.Add(ExpressionBreaker.CreateNodeFilters(deviceChoices));
            }

            if (deviceObjectChoices.Count > 0)
            {
                _userSelectionFilters.Add(ExpressionBreaker.CreateObjectFilters(deviceObjectChoices));
            }

            ExpressionBreaker breaker = new ExpressionBreaker();
            List<APSSearchFilter> stateVariableList = breaker.CreateStateVariableFilters(currentSearchString);
            foreach(APSSearchFilter filter in stateVariableList) {
                _userSelectionFilters.Add(filter);
            }


            this.StartSearch();
        }

        public void SearchDataChanged(object sender, EventArgs e)
        {
            TextBox senderBox = sender as TextBox;

            if (senderBox != null)
            {
                string searchString = senderBox.Text;
                // Keyword filters are replaced only when a TextBox raised the event.
                _searchDataFilters.Clear();
                ExpressionBreaker breaker = new ExpressionBreaker();

                List<APSSearchFilter> extraFilters = breaker.BreakString(searchString);

                foreach (APSSearchFilter item in extraFilters) 
                {
                    _searchDataFilters.Add(item);
                }

                this.StartSearch();
            }
        }
        #endregion
        #region search methods

        /// <summary>
        /// This will loop around everything there is to do
        /// </summary>
        private void PerformSearch()
        {
            // clear the results to start fresh
            this.ClearResults();
            _killSearch = false;

            foreach (ushort deviceAddress in _deviceAddressList)
            {
                if (_killSearch)
                    break;

                // Addresses with no node in the manager are skipped without error.
                Node devNode = _nodeManager.GetNodeByAddress(deviceAddress);

                if (devNode != null)
                {
                    // Objects are searched whether or not the device itself matched. A device
                    // missing from DeviceList can still contribute objects and state variables.
                    if (_nodeFilters != null)
                    {
                        // apply the device filters
                        if (ApplyFilters(_nodeFilters, devNode))
                            this.AddDeviceToResults(devNode.Address);

                        // check the device objects too.
                        SearchDeviceForObjects(devNode);
                    }
                    else
                    {
                        this.AddDeviceToResults(devNode.Address);
                        this.SearchDeviceForObjects(devNode);
                    }

                    if (_killSearch)
                        break;
                }
            } // end foreach 

            this.ReportResults();
        }

        private void SearchDeviceForObjects(Node devNode)
        {
            // no reason to search further unless there are virtual devices present
            if (devNode.VirtualDevices.Count > 0)
            {
                foreach (VirtualDevice aVd in devNode.VirtualDevices)
                {
                    if (_killSearch)
                        break;

                    // inspect the objects under this virtual device

                    // we are going to use a stack instead of recusion
                    if(aVd.Objects.Count > 0)
                    {
                    // Top-level objects come in address order and nested ones in name order. Child
                    // collections are popped last-in first-out, so sibling subtrees are visited in
                    // reverse of the order they were found.
                    Stack<IEnumerable> objsToSearch = new Stack<IEnumerable>();
                    objsToSearch.Push(aVd.Objects.AddressOrderedCollection);

                    while (objsToSearch.Count > 0)
                    {
                        if (_killSearch)
                            break;

                        // pop a collection
                        IEnumerable objCollection = objsToSearch.Pop();
                        foreach (Storage.Object anObj in objCollection)
                        {
                            if (_killSearch)
                                break;

                            // search for objects to add to the result list
                            if (_objectFilters != null)
                            {
                                if (ApplyFilters(_objectFilters, anObj))
                                {
                                    this.AddObjectToResults(anObj);
                                }
                                else
                                {
                                    // A rejected object is still searched: it is listed when one
                                    // of its state variables matches, and its nested objects are
                                    // searched too.
                                    int found = _stateVariableDictionary.Count;
                                    GrabSVThatMatch(anObj);
                                    if (_stateVariableDictionary.Count > found)
                                        this.AddObjectToResults(anObj);
                                }   // end if
                            }
                            else
                            {
                                    this.AddObjectToResults(anObj);
                            }   // end if

                            // search for state variables in this object
                            if (ObjectList.Count > 0 && ObjectList.Contains(anObj.IQAddress))
                            {
                                GrabSVThatMatch(anObj);
                            }

                            // we have lists to search, put them on the stack
                            if (anObj.Objects.Count > 0)
                                objsToSearch.Push(anObj.Objects.NameOrderedCollection);
                        }
                    }
                    }   // end if

                    // let's look for state variables on the virtual device                    
                    if (aVd.StateVariables.Count > 0)
                    {
                        GrabSVThatMatch(aVd);
                    }

                }   // next aVD
            }
        }

        #endregion

        #region reporting results
        private void ReportResults()
        {
            if (_resultsDelegate != null)
            {
                // Fires once per run, on the thread that ran the search, including runs stopped
                // early.
                this._resultsDelegate();
            }
        }

        #endregion

        #region logic checking

        /// <summary>
        /// Seperate the user filters and the search engine filters into two distinct 
        /// lists, then combine each list set for easier parsing.
        /// </summary>
        private void CombineFilters()
        {

            List<APSSearchFilterHandler> nodeSearchList = new List<APSSearchFilterHandler>();
            List<APSSearchFilterHandler> objectSearchList = new List<APSSearchFilterHandler>();
            List<APSSearchFilterHandler> svSearchList = new List<APSSearchFilterHandler>();

            // add the user selection filters
            if (_userSelectionFilters != null && _userSelectionFilters.Count > 0)
            {
                this.SeperateFilterTypes(_userSelectionFilters, ref nodeSearchList, this._nodeFilterTypes);

                this.SeperateFilterTypes(_userSelectionFilters, ref objectSearchList, _objectFilterTypes);

                this.SeperateFilterTypes(_userSelectionFilters, ref svSearchList, this._svFilterTypes);
            }

            // add the search keyword filters
            if (this._searchDataFilters != null && this._searchDataFilters.Count > 0)
            {
                this.SeperateFilterTypes(_searchDataFilters, ref nodeSearchList, this._nodeFilterTypes);

                this.SeperateFilterTypes(this._searchDataFilters, ref objectSearchList, this._objectFilterTypes);

                this.SeperateFilterTypes(_searchDataFilters, ref svSearchList, this._svFilterTypes);
            }



            // The same null rule applies here: a category with no filters gets a null chain, which
            // accepts everything at that level.
            _nodeFilters = this.RequireMandatoryFilters(nodeSearchList, _nodeFilterTypes);
            _objectFilters = this.RequireMandatoryFilters(objectSearchList, _objectFilterTypes);
            _stateVariableFilters = this.RequireMandatoryFilters(svSearchList, _svFilterTypes);
        }

        /// <summary>
        /// The chain of one category: an item must pass every required filter (access control)
        /// on its own and, when there are others, at least one of the others.
        /// </summary>
        private APSSearchFilterHandler RequireMandatoryFilters(List<APSSearchFilterHandler> anyOf, TeltaNexAdvSrchFilterTypes filtertypes)
        {
            APSSearchFilterHandler alternatives = (APSSearchFilterHandler)Delegate.Combine(anyOf.ToArray());
            List<APSSearchFilterHandler> required = new List<APSSearchFilterHandler>();
            this.SeperateFilterTypes(_mandatoryFilters, ref required, filtertypes);
            if (required.Count == 0)
            {
                return alternatives;
            }
            return delegate(object item)
            {
                foreach (APSSearchFilterHandler aFilter in required)
                {
                    if (!aFilter(item))
                        return false;
                }
                return alternatives == null || ApplyFilters(alternatives, item);
            };
        }

        /// <summary>
        /// This method is going to group all the filters into each category
        /// for easier handling later.
        /// 
        /// </summary>
        /// <param name="filterList"></param>
        /// <param name="hanlderList"></param>
        /// <param name="filtertypes"></param>
        private void SeperateFilterTypes(List<APSSearchFilter> filterList, ref List<APSSearchFilterHandler> hanlderList, TeltaNexAdvSrchFilterTypes filtertypes)
        {
            foreach (APSSearchFilter aFilter in filterList)
            {
                // Bit test: the filter is kept when its type shares any flag with the category
                // mask. A type carrying both HiQnetName and HiQnetSVName bits goes into both the
                // node and state-variable lists.
                if ((aFilter.FilterType & filtertypes) != 0)
                {
                    hanlderList.Add(aFilter.Filter);
                }
            }
        }

        private bool ApplyFilters(APSSearchFilterHandler filterHandlers, object obj2Check)
        {
            // Each handler is called on its own because invoking a multicast delegate returns only
            // the last handler's result.
            Delegate[] methodList = filterHandlers.GetInvocationList();

            if (methodList.Length < 1)
                return true;

            // Any one handler returning true makes the item match, and the rest are not called.
            // The item matches only if at least one handler says so.
            bool isMatch = false;
            foreach (Delegate aMethod in methodList)
            {
                APSSearchFilterHandler aFilter = (APSSearchFilterHandler)aMethod;
                if (aFilter(obj2Check))
                {
                    isMatch = true;
                    break;
                }
            }

            return isMatch;
        }

        #endregion

        #region collectors

        private void GrabSVThatMatch(Storage.Object obj)
        {
            if (obj.StateVariables.Count > 0)
            {
                foreach (StateVariable aSV in obj.StateVariables.IDOrderedCollection)
                {
                    if (_killSearch)
                        break;

                    if (_stateVariableFilters != null)
                    {
                        if (ApplyFilters(_stateVariableFilters, aSV))
                        {
                            this.AddStateVariableToResults(aSV);
                        }
                    }
                    else
                    {
                            this.AddStateVariableToResults(aSV);
                        }
                    }
            }
        }


        /// <summary>
        /// Add the node to the search results if it matches the search
        /// filters.
        /// </summary>
        /// <param name="nodeAddress"></param>
        private void AddDeviceToResults(ushort nodeAddress)
        {
            // Duplicates are dropped, so a device appears once per run even if it is reached
            // again.
            if (!_deviceAddressResultList.Contains(nodeAddress))
                _deviceAddressResultList.Add(nodeAddress);
        }

        /// <summary>
        /// Add the object to the search results if it matches
        /// the search filters.
        /// </summary>
        /// <param name="obj"></param>
        private void AddObjectToResults(Storage.Object obj)
        {
            if (!_objectAddressList.Contains(obj.IQAddress))
                _objectAddressList.Add(obj.IQAddress);
        }

        /// <summary>
        /// Add the state variable to the search results if it matches the
        /// search filters
        /// </summary>
        /// <param name="sv"></param>
        private void AddStateVariableToResults(StateVariable sv)
        {
            // The key is the state variable's address: device, object and SV ID, so the same
            // object and SV on another device is kept too.
            ulong newKey = new SVAddress(((Storage.Object)(sv.Parent)).IQAddress, sv.ID).Address;
            // make sure we are not going to double add the same thing.
            if (!_stateVariableDictionary.ContainsKey(newKey))
                _stateVariableDictionary.Add(newKey, sv);
        }

        #endregion

        private void HookNodeManagerEvents(bool engageHook)
        {
            if (engageHook)
            {
                _nodeManager.NodeAdded += new NodeEventDelegate(this.AddNode);
                _nodeManager.NodeRemoving += new NodeEventDelegate(this.RemoveNode);
                _nodeManager.NodesCleared += new NodesClearedEventDelegate(this.NodesCleared);
                _nodeManager.NodeNameChanged += new NodeNameChangedDelegate(this.NodeNameChanged);
                _nodeManager.NodeAddressChanged += new NodeAddressChangedHandler(this.NodeAddressChanged);
                _nodeManager.NodeAdminPasswordChanged += new AdminPassordChangedHandler(this.NodeAdminPasswordChanged);
            }
            else
            {
                // Method-group delegates compare equal to the ones added in the hook, so each
                // handler is actually unhooked.
                _nodeManager.NodeAdded -= this.AddNode;
                _nodeManager.NodeRemoving -= this.RemoveNode;
                _nodeManager.NodesCleared -= this.NodesCleared;
                _nodeManager.NodeNameChanged -= this.NodeNameChanged;
                _nodeManager.NodeAddressChanged -= this.NodeAddressChanged;
                _nodeManager.NodeAdminPasswordChanged -= this.NodeAdminPasswordChanged;
            }
        }
    }
}
