/*
 * Runs a three-stage search over devices (nodes), the objects on those nodes and their state
 * variables, with all three engines sharing one AdvSearchUserChoice. The node and object lists
 * each stage produces become the scope of the next stage. Listeners learn which result set changed
 * through SearchResultsChanged. Text edits and selection changes rerun only the stages after the
 * edited one, while node-manager events rerun the whole chain. Event subscriptions made in the
 * constructor stay in place until Dispose(true) removes them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    public class AdvParameterSearchEngine
    {
        #region Fields

        /// <summary>
        /// The constructor passes this same instance to all three engines, so a selection stored
        /// here is visible to each of them.
        /// </summary>
        private AdvSearchUserChoice _userChoice;

        private AdvDeviceSearchEngine _deviceNodeEngine;

        private AdvObjectSearchEngine _objectsEngine;

        private AdvStateVariableSearchEngine _svEngine;

        /// <summary>
        /// Set only for the length of OnSearchTextChanged's switch. Text changes and combined-query
        /// changes that arrive while it is true are dropped, not queued.
        /// </summary>
        protected bool _performingSearch = false;

        /// <summary>
        /// The KillSearch setter copies this value into each engine. WaitForSearch writes the field
        /// directly, so that path changes only the checks this class makes between stages.
        /// </summary>
        private bool _killSearch = false;

        /// <summary>
        /// Once true, further Dispose calls do nothing, and WaitForSearch leaves the kill flag
        /// raised, so a late node event stops CollectResults after its first stage.
        /// </summary>
        private bool _alreadyDisposing;

        #endregion Fields

        #region Constructor


        /// <summary>
        /// The user choice must be created before the engines because each engine receives it.
        /// Events are hooked last, so node changes can trigger searches as soon as construction
        /// ends.
        /// </summary>
        public AdvParameterSearchEngine()
        {
            _userChoice = new AdvSearchUserChoice();
            _deviceNodeEngine = new AdvDeviceSearchEngine(_userChoice);
            _objectsEngine = new AdvObjectSearchEngine(_userChoice);
            _svEngine = new AdvStateVariableSearchEngine(_userChoice);
            HookNodeMgrEvents( true );
        } 

        #endregion Constructor


        #region Handlers

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With isDisposing false, only the flag is set; event unhooking and engine disposal happen
        /// only on the true path.
        /// </summary>
        public virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposing) return;
            if (isDisposing)
            {
                // Unhooking comes before the engines are disposed so that a node event cannot
                // start CollectResults on an engine that is being torn down.
                HookNodeMgrEvents( false );
                _deviceNodeEngine.Dispose(isDisposing);
                _objectsEngine.Dispose(isDisposing);
                _svEngine.Dispose(isDisposing);
            }
            _alreadyDisposing = true;
        }

        #endregion Dispose

        #region HookEvents

        /// <summary>
        /// Adds or removes one fixed set of handlers. If the manager singleton is null it does
        /// nothing, in which case construction hooks nothing and Dispose unhooks nothing.
        /// </summary>
        void HookNodeMgrEvents( bool hookEvents )
        {
            NodeCollectionManager NodeMgr = NodeCollectionManager.Instance;
            if (NodeMgr == null)
            {
                return;
            }
            if (hookEvents)
            {
                NodeMgr.NodeAdded += new NodeEventDelegate(OnNodeAdded);
                NodeMgr.NodeRemoving += new NodeEventDelegate(OnNodeRemoved);
                NodeMgr.NodeAdminPasswordChanged += new AdminPassordChangedHandler(_nodeManager_NodeAdminPasswordChanged);
                NodeMgr.NodeAccessChanged += new NodeEventDelegate(OnNodeDeviceOverrideChanged);
                NodeMgr.NodeAddressChanged += new NodeAddressChangedHandler(_nodeManager_NodeAddressChanged);
                NodeMgr.NodeNameChanged += new NodeNameChangedDelegate(_nodeManager_NodeNameChanged);
                NodeMgr.NodesCleared += new NodesClearedEventDelegate(_nodeManager_NodesCleared);
                // Only root nodes present at this moment get the busy handler; nodes added later
                // get it in OnNodeAdded and lose it in OnNodeRemoved.
                foreach(Node node in NodeMgr.RootNodeCollection)
                {
                    node.NodeBusyStatusChanged += 
                        new Node.NodeBusyStatusChangedHandler(BusyStateChangedHandler);
                }
            }
            else
            {
                // A newly built delegate removes the earlier one because delegates compare equal
                // when target and method match.
                foreach(Node node in NodeMgr.RootNodeCollection)
                {
                    node.NodeBusyStatusChanged -=
                        new Node.NodeBusyStatusChangedHandler(BusyStateChangedHandler);
                }
                NodeMgr.NodeAdded -= new NodeEventDelegate(OnNodeAdded);
                NodeMgr.NodeRemoving -= new NodeEventDelegate(OnNodeRemoved);
                NodeMgr.NodeAdminPasswordChanged -= new AdminPassordChangedHandler(_nodeManager_NodeAdminPasswordChanged);
                NodeMgr.NodeAccessChanged -= new NodeEventDelegate(OnNodeDeviceOverrideChanged);
                NodeMgr.NodeAddressChanged -= new NodeAddressChangedHandler(_nodeManager_NodeAddressChanged);
                NodeMgr.NodeNameChanged -= new NodeNameChangedDelegate(_nodeManager_NodeNameChanged);
                NodeMgr.NodesCleared -= new NodesClearedEventDelegate(_nodeManager_NodesCleared);
            }
        }

        #endregion HookEvents

        #endregion Handlers


        #region Publics

        #region Lists

        public List<AdvResult<ushort>> NodeResults
        {
            get { return _deviceNodeEngine.Results; }
        }

        /// <summary>
        /// Builds a new list on every call by taking each result's Item. For example, results
        /// holding items 3 and 7 give [3, 7], and changing that list leaves the engine's results
        /// untouched.
        /// </summary>
        public List<ushort> NodeResultsList
        {
            get 
            {   
                List<ushort> results = new List<ushort>() ;
                foreach (AdvResult<ushort> res in _deviceNodeEngine.Results)
                {
                    results.Add( res.Item );
                }
                return results;
            }
        } 

        public List<TeltaNexObjectResult> ObjectResults
        {
            get { return _objectsEngine.Results; }
        }

        public List<IQNetAddress> ObjectResultsList
        {
            get { return _objectsEngine.ObjectList; }
        }

        public List<SVResult> SVResults
        {
            get { return _svEngine.Results; }
        }

        public AdvSearchUserChoice UserChoices
        {
            get { return _userChoice; }
            set { _userChoice = value; }
        }

        #endregion Lists

        /// <summary>
        /// The setter reaches every engine that is not null, but the getter reports only this
        /// class's field.
        /// </summary>
        public bool KillSearch
        {
            get { return _killSearch; }
            set 
            {
                _killSearch = value;
                if (_deviceNodeEngine != null)
                    _deviceNodeEngine.KillSearch = value;

                if (_objectsEngine != null)
                    _objectsEngine.KillSearch = value;

                if (_svEngine != null)
                    _svEngine.KillSearch = value;
            }
        }

        #region search related

        /// <summary>
        /// Each case refreshes its own stage and the stages after it, then raises one notification
        /// naming the result sets that changed.
        /// </summary>
        public void OnSearchTextChanged(WhichSearchTextChanged which, string data)
        {
            if (_performingSearch == false)
            {
                _performingSearch = true;
                switch (which)
                {

                    #region Case : deviceText_TextChanged, on Key up on device name text box

                    case WhichSearchTextChanged.deviceText:
                        {
                            // Clears every stored selection, so the object and SV stages are
                            // scoped only by the device engine's lists, not by earlier picks.
                            _userChoice.Clear();
                            _deviceNodeEngine.SearchString = data;

                            _objectsEngine.NodeList = _deviceNodeEngine.NodeList;
                            _objectsEngine.CollectResults(false);

                            _svEngine.NodeList = _deviceNodeEngine.NodeList;
                            _svEngine.ObjectList = _objectsEngine.ObjectList;
                            _svEngine.CollectResults(false);

                            NotifyAllSearchResultsChanged(WhichSearchResultChanged.DeviceObjSVResults);
                        }
                        break;
                    #endregion Case : deviceText_TextChanged, on Key up on device name text box

                    #region Case : objText_TextChanged, on the Key up (when in focus) on the object name cell

                    case WhichSearchTextChanged.objText:   
                        {
                            // If the text contains default bad characters, the object engine keeps
                            // its previous node scope. Otherwise it uses the selected nodes, or
                            // the device engine's nodes when nothing is selected.
                            if (BadCharTester.HasDefaultBadChars(data) == false)
                            {
                                _objectsEngine.NodeList = _userChoice.Nodes;
                                if (_objectsEngine.NodeList.Count < 1)
                                {
                                    _objectsEngine.NodeList = _deviceNodeEngine.NodeList;
                                }
                            }
                            _objectsEngine.SearchString = data;

                            // The SV node scope is filled only when it is empty, so a scope set
                            // earlier survives an object-text edit.
                            if (_svEngine.NodeList.Count < 1)
                            {
                                _svEngine.NodeList = _objectsEngine.NodeList;
                            }

                            _svEngine.ObjectList = _objectsEngine.ObjectList;
                            _svEngine.CollectResults(false);

                            NotifyAllSearchResultsChanged(WhichSearchResultChanged.ObjSVResults);
                        }
                        break;

                    #endregion Case :  objText_TextChanged, on the Key up (when in focus) on the object name cell

                    #region Case : svText_TextChanged, on the Key up (when in focus) on the SV name cell

                    case WhichSearchTextChanged.svText:             
                        {
                            // Same rule as the object case: use the selected nodes and objects,
                            // and fall back to the object engine's lists for whichever of them is
                            // empty.
                            if (BadCharTester.HasDefaultBadChars(data) == false)
                            {
                                _svEngine.NodeList = _userChoice.Nodes;
                                _svEngine.ObjectList = _userChoice.Objects;

                                if (_svEngine.NodeList.Count < 1)
                                {
                                    _svEngine.NodeList = _objectsEngine.NodeList;
                                }

                                if (_svEngine.ObjectList.Count < 1)
                                {
                                    _svEngine.ObjectList = _objectsEngine.ObjectList;
                                }
                            }

                            _svEngine.SearchString = data;
                            NotifyAllSearchResultsChanged(WhichSearchResultChanged.SVResults);
                        }
                        break;

                    #endregion Case : svText_TextChanged, on the Key up (when in focus) on the SV name cell

                    // Nothing is searched, but the in-progress flag is still set and then reset.
                    case WhichSearchTextChanged.none:
                        break;
                }
                _performingSearch = false; 
            }
        }
        #endregion search related

        /// <summary>
        /// Runs every stage from scratch after clearing the selections. The wizard flag goes only
        /// to the device engine. A raised kill flag after any stage returns without notifying, and
        /// a full run notifies DeviceResults even though all three result sets were rebuilt.
        /// </summary>
        public void CollectResults(bool isLaunchedFromRuleWizard = false)
        {
            _userChoice.Clear();

            _deviceNodeEngine.CollectResults(isLaunchedFromRuleWizard);
            if (_killSearch)
            {
                return;
            }

            _objectsEngine.NodeList = _deviceNodeEngine.NodeList;
            _objectsEngine.CollectResults(false);
            if (_killSearch)
            {
                return;
            }

            _svEngine.NodeList = _deviceNodeEngine.NodeList;
            _svEngine.ObjectList = _objectsEngine.ObjectList;
            _svEngine.CollectResults(false);
            if (_killSearch)
            {
                return;
            }

            NotifyAllSearchResultsChanged(WhichSearchResultChanged.DeviceResults);
        }

        /// <summary>
        /// Refreshes the device stage alone; the object and SV results are left as they were.
        /// </summary>
        public void CollectDeviceResults()
        {
            _deviceNodeEngine.CollectResults(false) ;
            NotifyAllSearchResultsChanged(WhichSearchResultChanged.DeviceResults) ;
        }

        #region Events

        #region SearchResultsChanged

        public event SearchResultChangedHandler SearchResultsChanged;

        /// <summary>
        /// Raises the event synchronously on the caller's thread; with no subscribers nothing
        /// happens.
        /// </summary>
        public void NotifyAllSearchResultsChanged(WhichSearchResultChanged which)
        {
            if (SearchResultsChanged != null)
            {
                SearchResultsChanged.Invoke(which);
            }
        }

        #endregion SearchResultsChanged
        #endregion Events

        /// <summary>
        /// Reruns stages from the selection level that changed. Only MatchHQ and MatchObjLvl1 do
        /// anything, and unlike text searches this method does not set the in-progress flag.
        /// </summary>
        public void OnCombinedQueryChange(EMatchType matchType)
        {
            if (_performingSearch == false)
            {
                List<ushort> oldNodeList = _userChoice.OldNodes;
                List<ushort> newNodeList = _userChoice.Nodes;
                List<IQNetAddress> newObjectList = _userChoice.Objects;

                #region Match HQ

                if (matchType == EMatchType.MatchHQ)
                {
                    // When exactly one node was selected before and exactly one is selected now,
                    // the stored object selection is emptied.
                    if (oldNodeList.Count == 1 && newNodeList.Count == 1)
                    {
                        newObjectList.Clear();
                    }

                    // Picks the object scope. No device text and no selection gives every known
                    // address. A selection that was emptied while valid device text exists reruns
                    // the device search over all addresses and uses its hits. Any other case uses
                    // the selected nodes.
                    if (_deviceNodeEngine.SearchString.Length == 0 && newNodeList.Count == 0)
                    {
                        _objectsEngine.NodeList = NodeCollectionManager.Instance.AddressList;
                    }
                    else if (oldNodeList.Count >= 1 && newNodeList.Count == 0 && _deviceNodeEngine.SearchString.Length > 0
                        && BadCharTester.HasDefaultBadChars(_deviceNodeEngine.SearchString) == false)  // perform the default test on devicestring
                    {
                        _deviceNodeEngine.NodeList = NodeCollectionManager.Instance.AddressList;
                        _deviceNodeEngine.CollectResults(false);

                        _objectsEngine.NodeList = _deviceNodeEngine.NodeList;
                    }
                    else
                    {
                        _objectsEngine.NodeList = newNodeList;
                    }
                    _objectsEngine.CollectResults(false);
                    if (_killSearch)
                    {
                        return;
                    }

                    _svEngine.NodeList = _objectsEngine.NodeList;
                    // Selected objects take priority over the object engine's results as the SV
                    // scope.
                    if (newObjectList.Count > 0)
                    {
                        _svEngine.ObjectList = newObjectList;
                    }
                    else
                    {
                        _svEngine.ObjectList = _objectsEngine.ObjectList;
                    }
                    _svEngine.CollectResults(false);
                    if (_killSearch)
                    {
                        return;
                    }

                    // Two separate notifications are raised, one for objects with SVs and one for
                    // SVs.
                    NotifyAllSearchResultsChanged(WhichSearchResultChanged.ObjSVResults);
                    NotifyAllSearchResultsChanged(WhichSearchResultChanged.SVResults);
                }
                #endregion Match HQ

                else if (matchType == EMatchType.MatchObjLvl1)
                {
                    //the matchtype was MatchObjeLvel1, so you only search for sv's here
                    if (_deviceNodeEngine.SearchString.Length == 0 && newNodeList.Count == 0)
                    {
                        _svEngine.NodeList = NodeCollectionManager.Instance.AddressList;
                    }
                    else if (_deviceNodeEngine.SearchString.Length > 0)
                    {
                        _svEngine.NodeList = _deviceNodeEngine.NodeList;
                    }
                    else
                    {
                        _svEngine.NodeList = newNodeList;
                    }
                    if (newObjectList.Count > 0)
                    {
                        _svEngine.ObjectList = newObjectList;
                    }
                    else
                    {
                        _svEngine.ObjectList = _objectsEngine.ObjectList;
                    }

                    _svEngine.CollectResults(false);
                    NotifyAllSearchResultsChanged(WhichSearchResultChanged.SVResults);
                }
            }
        }

        #endregion Publics

        #region Processing node events

        /// <summary>
        /// Every node-manager handler follows the same pattern: reset the kill flag through
        /// WaitForSearch, then rebuild all stages. The only exception is NodesCleared, which
        /// empties the results without searching.
        /// </summary>
        void _nodeManager_NodeNameChanged(ushort nodeAddress, string oldName, string newName)
        {
            WaitForSearch();
            CollectResults( false );
        }

        /// <summary>
        /// Moves a deleted-node entry to the node's new address. For example, with 5 in the list
        /// and 5 renumbered to 9, 5 is removed and 9 is added unless 9 is already there.
        /// </summary>
        void _nodeManager_NodeAddressChanged(ushort nodeAddressOld, ushort nodeAddressNew)
        {
            if (_deviceNodeEngine.DeletedNodeList.Contains(nodeAddressOld))
            {
                _deviceNodeEngine.DeletedNodeList.Remove(nodeAddressOld);

                if (!_deviceNodeEngine.DeletedNodeList.Contains(nodeAddressNew))
                {
                    _deviceNodeEngine.DeletedNodeList.Add(nodeAddressNew);
                }
            }

            WaitForSearch();
            CollectResults( false );
        }

        /// <summary>
        /// A node whose access changed exists again, so it is taken off the deleted list.
        /// </summary>
        void OnNodeDeviceOverrideChanged(Node node)
        {
            WaitForSearch();

            if (_deviceNodeEngine.DeletedNodeList.Contains(node.Address))
            {
                _deviceNodeEngine.DeletedNodeList.Remove(node.Address);
            }
            // Depending upon what the kid did, we might be in the middle of
            // refreshing the node so don't do an automatic search now.
            // He'll have to do it manually, but at least we won't die then!
            if ( node.Busy == false )
            {
                CollectResults( false );
            }
        }

        void OnNodeAdded(Node nodeAdded)
        {
            // Changes to node type.
            OnNodeDeviceOverrideChanged( nodeAdded );
            // Attaching here gives nodes added after construction the same busy-triggered rescans
            // as the original root nodes.
            nodeAdded.NodeBusyStatusChanged += new Node.NodeBusyStatusChangedHandler( BusyStateChangedHandler );
        }

        void OnNodeRemoved(Node nodeRemoved)
        {
            WaitForSearch();

            // Only the first removal of an address records it, and that removal also takes the
            // address out of the device engine's current node list before the rescan.
            if (!_deviceNodeEngine.DeletedNodeList.Contains(nodeRemoved.Address))
            {
                _deviceNodeEngine.DeletedNodeList.Add(nodeRemoved.Address);
                _deviceNodeEngine.NodeList.Remove(nodeRemoved.Address);
            }
            CollectResults( false );
            // Detaching stops a removed node from triggering further rescans.
            nodeRemoved.NodeBusyStatusChanged -= new Node.NodeBusyStatusChangedHandler( BusyStateChangedHandler );
        }

        void _nodeManager_NodeAdminPasswordChanged(ushort nodeAddress, byte[] adminPassword)
        {
            WaitForSearch();
            CollectResults( false );
        }

        /// <summary>
        /// Empties all three result lists without searching, and listeners receive ClearedNodes.
        /// </summary>
        void _nodeManager_NodesCleared()
        {
            WaitForSearch();

            _deviceNodeEngine.Results.Clear();
            _objectsEngine.Results.Clear();
            _svEngine.Results.Clear();

            NotifyAllSearchResultsChanged(WhichSearchResultChanged.ClearedNodes);
        }

        /// <summary>
        /// Does not block. After disposal it leaves the kill flag true. Otherwise the last
        /// assignment sets it to false, so the search that follows runs every stage.
        /// </summary>
        private void WaitForSearch()
        {
            if (_performingSearch == true)
            {
                _killSearch = true;
            }
            if (_alreadyDisposing )
            {
                _killSearch = true ;
                return ;
            }    

            _killSearch = false;
        }
        #endregion Processing node events

        #region Busy state y
        /// <summary>
        /// A busy-status change on any hooked node, in either direction, triggers a full rescan.
        /// </summary>
        void BusyStateChangedHandler(Node node)
        {
            WaitForSearch();
            CollectResults( false );
        }
        #endregion Busy state

        #region Publics

        /// <summary>
        /// The getter reads the SV engine. The setter writes the SV and object engines but not the
        /// device engine.
        /// </summary>
        public BuddyProcessingGroups SearchCurveType
        {
            get
            {
                return _svEngine.SearchCurveType;
            }
            set
            {
                _svEngine.SearchCurveType = value;
                _objectsEngine.SearchCurveType = value;
            }
        }

        /// <summary>
        /// Only the SV engine uses an address mode here.
        /// </summary>
        public AddressMode AddressMode
        {
            get
            {
                return _svEngine.AddressMode;
            }
            set
            {
                _svEngine.AddressMode = value;
            }
        }
        #endregion
    }
}
