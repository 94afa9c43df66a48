/*
 * Decides whether a group of network nodes, each named by an "address : ClassName" string, is in
 * any of a set of watched states, and runs actions when that outcome changes. GoActive subscribes
 * the instance to each node's online-status, device-state and fault-attribute notifications. Any
 * of these raises the argument-less DeviceStateChanged event through
 * NodeCollectionManager.Synchronizer, and the current state is then read back through Evaluate or
 * GetDeviceState. Evaluate counts matching node/event pairs and applies the all, one or percentage
 * rule. When the outcome changes, it plays or stops a sound and recalls a preset on the
 * synchronization context captured at construction. ToXml and FromXml persist the configuration,
 * the address-change handler keeps node strings current after readdressing, and Deactivate and
 * Dispose undo the subscriptions.
 */
namespace TELTANEX.VALRIBEX.Controls {
    using TELTANEX.VALRIBEX.Storage;
    using TELTANEX.VALRIBEX.Controls.SystemControlFunctions;
    using TELTANEX.VALRIBEX.Networking;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using TELTANEX.VALRIBEX.TeltaNexEventLog;
    using System.Text;
    using System;
    using System.Threading;
    using TELTANEX.VALRIBEX.Storage.Presets;
    using Action = System.Action;

    /// <summary>
    /// The thread that constructs an instance decides where sound and preset actions run, because
    /// the constructor captures its SynchronizationContext. When that context is null, Evaluate
    /// still returns a result, but no action runs and the trigger flag never changes.
    /// </summary>
    public class DeviceStateLogic {
        /// <summary>
        /// These values of Logic are handled specially by Evaluate and ToString; ToString shows
        /// ANY_STR as "1 of N". Any other value containing a percent sign is read as a ratio, such
        /// as "75%".
        /// </summary>
        public const string ALL_STR  = "all";
        public const string ANY_STR  = "one";

        #region Private Members
        /// <summary>
        /// Entries have the form "address : ClassName", as built by GetNodeString. GetNode, the
        /// address-change handler and the static parsers all split them on the colon.
        /// </summary>
        private List<string>                    _nodeNameList = new List<string>();
        /// <summary>
        /// Holds ALL_STR, ANY_STR or a percentage such as "50%". Evaluate returns false for any
        /// other value, whatever the node states are.
        /// </summary>
        private string                          _logic        = ALL_STR;
        private bool                            _enableActivePresets;
        private bool                            _enableInactivePresets;
        /// <summary>
        /// Recalled when the outcome turns true. Its Action names the kind of recall, its Qualifier
        /// the target, and its Event the detail that EvaluateLogicStatement receives as its action
        /// text.
        /// </summary>
        private PresetInformation               _activePreset       = new PresetInformation();
        private PresetInformation               _inactivePreset     = new PresetInformation();
        private bool                            _enableSound;
        private bool                            _disableSound;
        private string                          _soundFile;
        private bool                            _enableText;
        private string                          _onText;
        private string                          _offText;
        /// <summary>
        /// Edge flag, set after the active actions have run. The active actions therefore run once
        /// per rising edge, and the inactive actions run only after one.
        /// </summary>
        private bool                            _triggerFired;
        /// <summary>
        /// Resolved from _soundFile through SoundLibrarian whenever SoundFile is set. The copy
        /// constructor shares this object rather than copying it.
        /// </summary>
        private SoundItem                       _soundItem          = new SoundItem();
        /// <summary>
        /// Watched event names, matched against the built-in state strings and against fault
        /// attribute names. Their order matters to Equals and ToString.
        /// </summary>
        private List<string>                    _eventList          = new List<string>();
        /// <summary>
        /// This timer is static and shared by every instance. Only one initial-state flush is ever
        /// pending, and it covers the nodes of all instances. GoActive queues nodes on a thread-pool
        /// thread, which has no message loop to run a forms timer, so this one ticks on the pool.
        /// </summary>
        private static System.Timers.Timer _nodeStateTimer;
        /// <summary>
        /// Context of the constructing thread, used to run sound and preset actions synchronously
        /// on that thread. Dispose sets it to null, which also switches those actions off.
        /// </summary>
        private SynchronizationContext          _syncContext;
        #endregion

        #region DeviceStateChanged Event Accessor Members
        public delegate void DeviceStateChangedHandler();

        /// <summary>
        /// Backing delegate for DeviceStateChanged. It is raised only through
        /// InvokeDeviceStateChangedOntoGUIThread and cleared by Dispose.
        /// </summary>
        private DeviceStateChangedHandler DSC = null;

        public event DeviceStateChangedHandler DeviceStateChanged {
            add {
                DeviceStateChangedHandler StartValue;
                DeviceStateChangedHandler assumedValue;

                StartValue = this.DSC;

                // Lock-free update: combine the handler with the value just read, then publish the
                // result only if DSC still holds that value. If another thread changed DSC in
                // between, the loop retries with the newer value, so no handler is lost.
                do {
                    assumedValue = StartValue;
                    DeviceStateChangedHandler combinedValue = (DeviceStateChangedHandler)(System.Delegate.Combine(assumedValue, value));
                    StartValue = System.Threading.Interlocked.CompareExchange(ref this.DSC, combinedValue, assumedValue);
                } while ((StartValue != assumedValue));
            }
            remove {
                DeviceStateChangedHandler StartValue;
                DeviceStateChangedHandler assumedValue;

                StartValue = this.DSC;

                // Same retry loop as add, so concurrent removals and additions never overwrite
                // each other.
                do {
                    assumedValue = StartValue;
                    DeviceStateChangedHandler removedValue = (DeviceStateChangedHandler)(System.Delegate.Remove(assumedValue, value));
                    StartValue = System.Threading.Interlocked.CompareExchange(ref this.DSC, removedValue, assumedValue);
                } while ((StartValue != assumedValue));
            }
        }
        #endregion

        public DeviceStateLogic() {
            // The context is captured only here; see _syncContext.
            _syncContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Deep-copies both lists and both presets but shares the sound item. It captures the
        /// current thread's context instead of rhs's, and does not carry over DeviceStateChanged
        /// subscribers or the node subscriptions GoActive made for rhs.
        /// </summary>
        public DeviceStateLogic(DeviceStateLogic rhs) : this() {
            _logic = rhs.Logic;
            _nodeNameList = new List<string>(rhs._nodeNameList);
            _enableActivePresets = rhs._enableActivePresets;
            _enableInactivePresets = rhs._enableInactivePresets;
            _activePreset = new PresetInformation(rhs.ActivePreset);
            _inactivePreset = new PresetInformation(rhs._inactivePreset);
            _enableSound = rhs.EnableSound;
            _disableSound = rhs.DisableSound;
            _soundFile = rhs.SoundFile;
            _enableText = rhs.EnableText;
            _onText = rhs.OnText;
            _offText = rhs.OffText;
            _soundItem = rhs._soundItem;
            _eventList = new List<string>(rhs._eventList);
            // The trigger flag is copied, so the copy starts on the same side of the edge as rhs.
            _triggerFired = rhs._triggerFired;
        }

        /// <summary>
        /// Runs its body only once, keyed on _syncContext; afterwards EvaluateActiveAction and
        /// EvaluateInactiveAction do nothing. An instance whose context was null from construction
        /// skips the whole body, including the address-change unsubscription. Node subscriptions
        /// made by GoActive are removed only by Deactivate.
        /// </summary>
        public void Dispose() {
            if (_syncContext != null) {
                _syncContext = null;
                this.DSC = null;
                // Removing a freshly built delegate works because delegates compare equal by
                // target and method.
                NodeCollectionManager.Instance.NodeAddressChanged -= new NodeAddressChangedHandler(this.NodeCollectionMgrProxy_NodeAddressChanged);
                if (_soundItem != null)
                    _soundItem.Stop();
            }
        }

        #region Properties
        public List<string> NodeEventList {
            get { return _eventList; }
            // Stores the caller's list itself, so later changes the caller makes to it show up
            // here.
            set {
                _eventList = value;
            }
        }

        public string Logic {
            get {
                return _logic;
            }
            set{
                _logic = value;
            }
        } 

        /// <summary>
        /// The getter hands out the live list, while the setter copies its argument.
        /// </summary>
        public List<string> Nodes {
            get {
                return _nodeNameList;
            }
            set {
                _nodeNameList = new List<string>(value);
            }
        }

        /// <summary>
        /// The NodeAddressChanged event is raised by NodeCollectionManager in a different thread:
        ///  there is a point-of-use potential for deadlock when Node-containing controls 
        ///  subscribe to the Node event in the GUI thread context, contend against this thread 
        /// </summary>
        public void SubscribeNodeChangeEvent() {
            // Each call adds one more subscription, so each call needs a matching
            // UnsubscribeNodeChangeEvent or Dispose.
            NodeCollectionManager.Instance.NodeAddressChanged += new NodeAddressChangedHandler(this.NodeCollectionMgrProxy_NodeAddressChanged);
        }

        public void UnsubscribeNodeChangeEvent() {
            NodeCollectionManager.Instance.NodeAddressChanged -= new NodeAddressChangedHandler(this.NodeCollectionMgrProxy_NodeAddressChanged);
        }

        public bool EnableSound {
            get {
                return _enableSound;
            }
            set {
                _enableSound = value;
            }
        }

        public bool DisableSound {
            get {
                return _disableSound;
            }
            set {
                _disableSound = value;
            }
        }

        public string SoundFile {
            get {
                return _soundFile;
            }
            // Setting a name also resolves the sound item. Setting null or empty changes the name
            // but keeps the previous item.
            set {
                _soundFile = value;
                if (!string.IsNullOrEmpty(_soundFile)) {
                    SoundLibrarian librarian = SoundLibrarian.Instance;
                    _soundItem = librarian.LookupResource(_soundFile, ResType.FILE);
                }
            }
        }

        public bool EnableText {
            get {
                return _enableText;
            }
            set {
                _enableText = value;
            }
        }

        public string OnText {
            get {
                return _onText;
            }
            set {
                _onText = value;
            }
        }

        public string OffText {
            get {
                return _offText;
            }
            set {
                _offText = value;
            }
        }

        public bool EnableActivePresets {
            get {
                return _enableActivePresets;
            }
            set {
                _enableActivePresets = value;
            }
        }

        public bool EnableInactivePresets {
            get {
                return _enableInactivePresets;
            }
            set {
                _enableInactivePresets = value;
            }
        }

        /// <summary>
        /// The setter stores the reference without copying it.
        /// </summary>
        public PresetInformation ActivePreset {
            get {
                return _activePreset;
            }
            set {
                _activePreset = value;
            }
        }

        public PresetInformation InactivePreset {
            get {
                return _inactivePreset;
            }
            set {
                _inactivePreset = value;
            }
        }

        #endregion

        #region Overridden Methods
        /// <summary>
        /// Compares the configuration by value: flags, texts, sound file, logic, events in order,
        /// and both presets. The node list and _triggerFired are not compared, so logics watching
        /// different nodes can compare equal.
        /// </summary>
        public override bool Equals(object obj) {
            DeviceStateLogic deviceStateLogic = obj as DeviceStateLogic;

            if (deviceStateLogic == null)
                return false;

            if ((_logic != deviceStateLogic.Logic) ||
                (_enableActivePresets != deviceStateLogic._enableActivePresets) ||
                (_enableInactivePresets != deviceStateLogic._enableInactivePresets) ||
                (_enableSound != deviceStateLogic.EnableSound) ||
                (_disableSound != deviceStateLogic.DisableSound) ||
                (_soundFile != deviceStateLogic.SoundFile) ||
                (_enableText != deviceStateLogic.EnableText) ||
                (_onText != deviceStateLogic.OnText) ||
                (_offText != deviceStateLogic.OffText))
                return false;

            // Check the events
            if (_eventList.Count != deviceStateLogic._eventList.Count)
                return false;

            // Order-sensitive: the same events in a different order compare unequal.
            for (int x = 0; x < _eventList.Count; ++x) {
                if (_eventList[x] != deviceStateLogic._eventList[x])
                    return false;
            }

            // Verify Presets are the same
            if (!_activePreset.Equals(deviceStateLogic.ActivePreset) || !_inactivePreset.Equals(deviceStateLogic.InactivePreset))
                return false;

            return true;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Returns at once, because the subscription work runs on a thread-pool thread through the
        /// delegate's BeginInvoke. Callers cannot rely on the subscriptions being in place when
        /// this returns.
        /// </summary>
        public void GoActive() {
            Action verification = new Action(GoActiveDelegateMethod);
            verification.BeginInvoke(null, null);
        }

        /// <summary>
        /// For every event and every resolvable node, subscribes to the source that reports that
        /// event. That is online status for online and offline, the node manager's object changes
        /// for the built-in device states, and fault attribute changes for any other name. A node
        /// is visited once per event, so listing both online and offline adds the online-status
        /// handler twice.
        /// </summary>
        private void GoActiveDelegateMethod() {
            foreach (string events in _eventList) {
                foreach (string nodeStr in _nodeNameList) {
                    //find the Node with the exact address in the string and the same class name
                    Node matchNode = GetNode(nodeStr);
                    if (matchNode != null) {
                        //Setting up the events
                        //Online and Offline events
                        if (String.Equals(events, ONLINE_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, OFFLINE_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            matchNode.NodeOnlineStatusChanged += new Node.NodeOnlineStatusChangedHandler(NodeOnlineStatusChanged);

                        //Device state events
                        } else if (String.Equals(events, LOCATE_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, CLIP_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, FAULT_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, WARNING_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, MC_NOT_LOCKED_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, PTP_NOT_LOCKED_STR, StringComparison.InvariantCultureIgnoreCase)) {

                            // All six built-in device-state names arrive through the node
                            // manager's ObjectChanged, and NodeObjectChanged keeps only
                            // device-state changes.
                            matchNode.NodeManager.ObjectChanged += new ObjectChangeHandler(NodeObjectChanged);

                        } else {
                            //Node-Node device faults
                            matchNode.FaultAttributeChange += new Node.AttribChangeHandler(NodeFaultAttributeChanged);
                            // When the node does not push firmware device events, fault items are
                            // built here from its Faults list, one for each watched event name
                            // that matches a fault. The node is then queued for the shared
                            // initial-state flush instead of an attribute query.
                            if(matchNode.FirmwareDeviceEventsEnabled == false){//Without firmware device events we need to fill in NodeFaultAttributeItems
                                if(matchNode.Faults != null)
                                {
                                    foreach(NodeFaultAttribute nfa in matchNode.Faults)
                                    {
                                        foreach(string eventName in _eventList)
                                        {
                                            // The Find check keeps one item per fault name, even
                                            // though this runs again for each event and on each
                                            // GoActive call.
                                            if(eventName == nfa.Name && matchNode.FaultAttributeItems.Find(delegate(NodeFaultAttributeItem item){return item.NodeFaultAttribute.Name == nfa.Name;}) == null)
                                            {
                                                matchNode.FaultAttributeItems.Add(new NodeFaultAttributeItem(nfa));
                                            }
                                        }
                                    }
                                }
                                // The static list also serves as the lock for the shared timer, so
                                // queueing here never interleaves with the flush in
                                // NodeStateTimer_Tick.
                                lock (_nodeStateList)
                                {
                                    // Debounce: the first queued node creates and starts the
                                    // timer, and each later one restarts it, so the flush comes
                                    // 250 ms after the last node was queued. For example, nodes
                                    // queued at 0, 100 and 200 ms are all flushed together at
                                    // about 450 ms.
                                    if (_nodeStateTimer == null)
                                    {
                                        _nodeStateTimer = new System.Timers.Timer();
                                        _nodeStateTimer.Interval = 250;
                                        _nodeStateTimer.Elapsed += new System.Timers.ElapsedEventHandler(NodeStateTimer_Tick);
                                        _nodeStateTimer.Start();
                                    }
                                    else
                                    {
                                        _nodeStateTimer.Stop();
                                        _nodeStateTimer.Start();
                                    }

                                    // A node is queued at most once per flush.
                                    if (!_nodeStateList.Contains(matchNode))
                                        _nodeStateList.Add(matchNode);
                                }
                                // Skips the attribute query below and moves on to the next node;
                                // the flush in NodeStateTimer_Tick handles this node instead.
                                continue;
                            }
                            // With firmware events, one query is sent for each fault item named
                            // like the current event. The query lists every fault attribute of the
                            // node, each with a boolean zero value, and is addressed to the node's
                            // IQ address.
                            foreach (NodeFaultAttributeItem faultItem in matchNode.FaultAttributeItems) {
                                if (events == faultItem.NodeFaultAttribute.Name && matchNode.Faults != null) {
                                    ATTRIB_DATA[] attribList = new ATTRIB_DATA[matchNode.Faults.Length];
                                    for (int i = 0; i < matchNode.Faults.Length; i++) {
                                        attribList[i] = new ATTRIB_DATA();
                                        attribList[i].ID = matchNode.Faults[i].AttribID;
                                        attribList[i].Type = eSvValueTypes.VT_BOOL;
                                        attribList[i].Val = (int)0;
                                    }

                                    IQNetAddress dest = new IQNetAddress(matchNode.IQAddress);
                                    //Request attribute value from actual Node
                                    matchNode.Messaging.SendGetAttributesInfo(attribList, dest);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Nodes waiting for the next flush, shared by all instances; the list also serves as the
        /// lock object for _nodeStateTimer.
        /// </summary>
        private static List<Node> _nodeStateList = new List<Node>();
        /// <summary>
        /// Uses only static state, so it does not matter which instance's method the timer holds.
        /// Stopping the timer first makes each flush one-shot until GoActive restarts it. Nodes
        /// queued while this runs wait for the lock, then restart the timer for a later flush.
        /// </summary>
        private void NodeStateTimer_Tick(object sender, EventArgs e)
        {
            lock (_nodeStateList)
            {
                if (_nodeStateTimer != null)
                    _nodeStateTimer.Stop();

                if (_nodeStateList != null)
                {
                    foreach(Node node in _nodeStateList)
                    {
                        node.SendDeviceEventInitialState();
                    }
                    _nodeStateList.Clear();
                }
            }
         }

        /// <summary>
        /// Mirror of GoActive, but synchronous on the caller's thread: for each event and
        /// resolvable node, it removes the handler that GoActive added. Online and offline are
        /// matched by lower-casing the event name.
        /// </summary>
        public void Deactivate() {
            foreach (string events in _eventList) {
                foreach (string nodeStr in _nodeNameList) {
                    //find the Node with the exact address in the string and the same class name
                    Node matchNode = GetNode(nodeStr);
                    if (matchNode != null) {
                        //Unsubscribe for node events
                        //Online and Offline events
                        if (events.ToLower() == "online" || events.ToLower() == "offline") {
                            matchNode.NodeOnlineStatusChanged -= new Node.NodeOnlineStatusChangedHandler(NodeOnlineStatusChanged);

                        } else if (String.Equals(events, LOCATE_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, CLIP_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, FAULT_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, WARNING_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, MC_NOT_LOCKED_STR, StringComparison.InvariantCultureIgnoreCase)
                            || String.Equals(events, PTP_NOT_LOCKED_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            ((TELTANEX.VALRIBEX.Storage.Object)matchNode.NodeManager).ObjectChanged -= new ObjectChangeHandler(NodeObjectChanged);

                        } else {
                            //Node-Node device faults
                            foreach (NodeFaultAttributeItem faultItem in matchNode.FaultAttributeItems) {
                                // The fault-attribute handler is removed once for each fault item
                                // whose name matches the event, compared case-insensitively, and
                                // only when such an item exists.
                                if (events.ToLower() == faultItem.NodeFaultAttribute.Name.ToLower()) {
                                    matchNode.FaultAttributeChange -= new Node.AttribChangeHandler(NodeFaultAttributeChanged);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One row of GetDeviceState's result: an event name and whether the node is currently in
        /// that state. State stays false unless a match sets it.
        /// </summary>
        public class DeviceState{
            #region locals
            string _event;
            bool _state;
            #endregion

            public string Event {
                get { return _event; }
                set { _event = value; }
            }

            public bool State {
                get { return _state; }
                set { _state = value; }
            }
        }

        /// <summary>
        /// Returns one row per watched event, in list order, for a single node; an unresolvable
        /// node gives an empty list. Events matching none of the six cases below, including the two
        /// not-locked names, are true only when a fault item with exactly that name,
        /// case-sensitive, holds true.
        /// </summary>
        public List<DeviceState> GetDeviceState(string nodeStr) {
            List<DeviceState> devices = new List<DeviceState>();

            Node matchNode = GetNode(nodeStr);
            if (matchNode == null)
                return devices;

            foreach (string events in _eventList) {
                DeviceState deviceState = new DeviceState();

                // Switch labels must be constants, so the readonly ONLINE_STR, OFFLINE_STR and
                // LOCATE_STR values are written here as literals.
                switch (events.ToLower()) {
                    case "online":
                        if (matchNode.Online)
                            deviceState.State = true;
                        break;
                    case "offline":
                        if (!matchNode.Online)
                            deviceState.State = true;
                        break;
                    case CLIP_STR:
                        if ((matchNode.CurrentDeviceState & DeviceStates.CLIPPING) != 0) {
                            deviceState.State = true;
                        }
                        break;
                    case FAULT_STR:
                        if ((matchNode.CurrentDeviceState & DeviceStates.FAULT) != 0) {
                            deviceState.State = true;
                        }
                        break;
                    case WARNING_STR:
                        if ((matchNode.CurrentDeviceState & DeviceStates.WARNING) != 0) {
                            deviceState.State = true;
                        }
                        break;
                    case "locate active":
                        if (matchNode.IsLocateOn) {
                            deviceState.State = true;
                        }
                        break;
                    default:
                        // Several items may share a name; any one of them that is set makes the
                        // state true.
                        if (matchNode.FaultAttributeItems.Count > 0) {
                            foreach (NodeFaultAttributeItem faultItem in matchNode.FaultAttributeItems) {
                                if (events == faultItem.NodeFaultAttribute.Name && faultItem.Value) {
                                    deviceState.State = true;
                                }
                            }
                        }
                        break;
                }

                deviceState.Event = events;
                devices.Add(deviceState);
            }
            return devices;
        }

        /// <summary>
        /// True when every watched event, lower-cased, is one of the six names GetDeviceState
        /// handles directly. An empty list gives true, while the two not-locked names or any fault
        /// attribute name give false.
        /// </summary>
        public bool AreDeviceStatesStandard(){
            foreach (string evt in _eventList){
                switch (evt.ToLower()){
                    case "online":
                        break;
                    case "offline":
                        break;
                    case CLIP_STR:
                        break;
                    case FAULT_STR:
                        break;
                    case WARNING_STR:
                        break;
                    case "locate active":
                        break;

                    default:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counts node strings that resolve to a present, non-removed node, and returns true when
        /// any string falls short. For example, 3 strings with one unresolvable gives 2 != 3, so
        /// true; an empty list gives false.
        /// </summary>
        public bool IsAnyNodeMissing() {
            int numberOfMatches = 0;
            foreach (string nodeString in _nodeNameList) {
                Node node = GetNode(nodeString);
                if (node != null && !node.IsRemoved) {
                    ++numberOfMatches;
                }
            }
            return (_nodeNameList.Count != numberOfMatches);
        }

        /// <summary>
        /// Decides the outcome and runs the edge actions. DetermineNodeState counts matching
        /// node/event pairs rather than nodes. ANY_STR needs one match; ALL_STR needs at least one
        /// match and a count no lower than the node count; "N%" compares matches divided by nodes
        /// with N/100. Example: 4 nodes, "50%" and 2 matches gives 0.5 &gt;= 0.5, so true.
        /// </summary>
        public bool Evaluate() {
            int numberOfMatches = DetermineNodeState();

            if (_logic == ANY_STR) {
                if (numberOfMatches > 0) {
                    EvaluateActiveAction();
                    return true;
                }
            } else if (_logic == ALL_STR) {
                // Pair counting in practice: with 2 nodes, events online and clip, one node online
                // and clipping and the other neither, there are 2 matches >= 2 nodes, so this
                // branch passes.
                if (numberOfMatches > 0 && numberOfMatches >= _nodeNameList.Count) {
                    EvaluateActiveAction ();
                    return true;
                }
            } else if (_logic.Contains("%")) {
                // Drops the last character and parses the rest in the current culture, so "12.5%"
                // gives 0.125, and text that does not parse throws FormatException. With an empty
                // node list the ratio is 0/0, which is NaN, and the comparison is false.
                double desiredRatio = double.Parse(_logic.Substring(0, _logic.Length - 1)) / 100.0;
                double currentRatio = (double)numberOfMatches / (double)_nodeNameList.Count;

                if (currentRatio >= desiredRatio) {
                    EvaluateActiveAction();
                    return true;
                }
            }

            // Every path that does not return true ends here, including an unrecognised Logic
            // value.
            EvaluateInactiveAction();
            return false;
        }

        /// <summary>
        /// Callback for SynchronizationContext.Send; its state object is the PresetInformation to
        /// recall.
        /// </summary>
        private void EvaluatePresets(object presetInfo) {
            PresetInformation presets = presetInfo as PresetInformation;
            if (presets != null) {
                // This argument order passes the preset's Action as the kind of recall and its
                // Event as the detail text.
                EvaluateLogicStatement(presets.Action, presets.Qualifier, presets.Event);
            }
        }

        /// <summary>
        /// Runs on the rising edge only: plays the sound and then recalls the active preset on the
        /// captured context, blocking until both return. With no context, nothing runs and the flag
        /// is left unchanged.
        /// </summary>
        private void EvaluateActiveAction() {
            if (!_triggerFired) {
                if (_syncContext != null) {
                    _syncContext.Send(EvaluateSoundPlay, null);
                    if (_enableActivePresets) {
                        _syncContext.Send(EvaluatePresets, _activePreset);
                    }
                    // Set only after both actions, so if either throws, the edge stays unrecorded
                    // and the actions run again on the next true outcome.
                    _triggerFired = true;
                }
            }//else Nothing to do
        }

        /// <summary>
        /// Mirror of EvaluateActiveAction for the falling edge: stops the sound and recalls the
        /// inactive preset, each only when its flag is set.
        /// </summary>
        private void EvaluateInactiveAction() {
            if (_triggerFired) {
                if (_syncContext != null) {
                    _syncContext.Send(EvaluateSoundStop, null);
                    if (_enableInactivePresets) {
                        _syncContext.Send(EvaluatePresets, _inactivePreset);
                    }
                    _triggerFired = false;
                }
            }//else Nothing to do
        }

        /// <summary>
        /// The sound stops only when DisableSound is set, so it can keep playing after the outcome
        /// turns false.
        /// </summary>
        private void EvaluateSoundStop(object obj) {
            if (_soundFile != null && _disableSound) {
                _soundItem.Stop();
            }
        }

        private void EvaluateSoundPlay(object obj) {
            if (_soundFile != null && _enableSound) {
                _soundItem.Play();
            }
        }

        /// <summary>
        /// Returns the number of (node, event) pairs in which a resolvable node currently shows the
        /// event, with names compared case-insensitively. A pair counts at most once, even when it
        /// matches both a built-in state and a fault item of the same name.
        /// </summary>
        private int DetermineNodeState() {
            int numberOfMatches = 0;

            foreach (string nodeStr in _nodeNameList) {
                Node matchNode = GetNode(nodeStr);
                if (matchNode != null) {
                    foreach (string events in _eventList) {
                        bool eventMatch = false;
                        if (matchNode.Online && string.Equals(events, ONLINE_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            eventMatch = true;
                        } else if (!matchNode.Online && string.Equals(events, OFFLINE_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            eventMatch = true;
                        } else if (((matchNode.CurrentDeviceState & DeviceStates.CLIPPING) != 0) && string.Equals(events, CLIP_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            eventMatch = true;
                        } else if (((matchNode.CurrentDeviceState & DeviceStates.FAULT) != 0) && string.Equals(events, FAULT_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            eventMatch = true;
                        } else if (((matchNode.CurrentDeviceState & DeviceStates.WARNING) != 0) && string.Equals(events, WARNING_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            eventMatch = true;
                        } else if (((matchNode.CurrentDeviceState & DeviceStates.MEDIA_CLOCK_NOT_LOCKED) != 0) && string.Equals(events, MC_NOT_LOCKED_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            eventMatch = true;
                        } else if (((matchNode.CurrentDeviceState & DeviceStates.PTP_NOT_LOCKED) != 0) && string.Equals(events, PTP_NOT_LOCKED_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            eventMatch = true;
                        } else if (matchNode.IsLocateOn && string.Equals(events, LOCATE_STR, StringComparison.InvariantCultureIgnoreCase)) {
                            eventMatch = true;
                        }
                        // Fault items are checked for every event, built-in or not, so an item
                        // named like a built-in state also counts.
                        int activeFaults = 0;
                        //Compare each of the firmware attibutes as well
                        foreach (NodeFaultAttributeItem faultItem in matchNode.FaultAttributeItems) {
                            if (faultItem.Value && String.Equals(events, faultItem.NodeFaultAttribute.Name, StringComparison.InvariantCultureIgnoreCase)) {
                                activeFaults++;
                            }
                        }
                        // Example: event clip on a node with CLIPPING set and no fault items gives
                        // eventMatch true and activeFaults 0, so the count rises by one.
                        if (activeFaults > 0 || eventMatch)
                            numberOfMatches++;
                    }//foreach event
                }
            }
            return numberOfMatches;
        }

        /// <summary>
        /// actionEvent is the kind of recall, parsed into ActionEvents once spaces are removed; an
        /// unknown kind makes Enum.Parse throw ArgumentException. qualifier names the panel, node
        /// or venue preset, and action carries the detail.
        /// </summary>
        private void EvaluateLogicStatement(string actionEvent, string qualifier, string action) {
            if (!string.IsNullOrEmpty(actionEvent)) {
                //Panel Presets
                if (IsEqualToEnum(actionEvent, ActionEvents.PanelPreset)) {
                    //action content ['2', 'Preset 2']
                    // Action will contain a string that will have a number preceding a name
                    // We need to strip off the name and just set the panel
                    //  action is the actionNumber
                    string[] values = action.Split(' ');
                    int actionNumber;
                    // Only the leading number is used, so "2 Preset 2" gives preset 2, and action
                    // must be non-null to be split. The panel is looked up by the qualifier name,
                    // and nothing happens when no panel matches.
                    if (int.TryParse(values[0], out actionNumber)) {
                        FormId _panelId = PanelPreset.PanelIdFromName(qualifier);
                        if (_panelId != null) {
                            SystemFunctionMediator.RecallPanelPreset(_panelId, actionNumber);
                        }
                    }
                } else if (IsEqualToEnum(actionEvent, ActionEvents.DevicePreset)) { //Device Preset
                    if (qualifier != null && action != null) {
                        // do device preset load
                        DevicePreset.RecallNodePreset(qualifier, action);
                    }
                } else if (IsEqualToEnum(actionEvent, ActionEvents.VenueRecall)) {
                    if (qualifier != null) {
                        ushort venuePresetID = SystemFunction.ParseUShortFromString(qualifier);
                        VenuePresetRecall.RecallVenuePreset(venuePresetID);
                    }
                }
            }
        }

        /// <summary>
        /// Case-sensitive parse, so "Panel Preset" becomes "PanelPreset" and matches, while a
        /// different casing throws.
        /// </summary>
        private static bool IsEqualToEnum(string actionEvent, ActionEvents eventEnum) {
            return (((ActionEvents)Enum.Parse(typeof(ActionEvents), actionEvent.Replace(" ", ""))) == eventEnum);
        }

        /// <summary>
        /// Builds a readable summary. For example, 3 nodes with ANY_STR and events online and clip
        /// give "On if 1 of 3 devices are online or clip". A single node uses "the device is"
        /// whatever the logic, and an empty node list gives "&lt;disconnected&gt;".
        /// </summary>
        public override string ToString() {
            StringBuilder buffer = new StringBuilder(64);

            if (_nodeNameList.Count != 0) {
                buffer.Append("On if ");

                if (_nodeNameList.Count == 1) {
                    buffer.Append("the device is ");
                } else if (_logic == ANY_STR) {
                    buffer.Append("1 of " + _nodeNameList.Count + " devices are ");
                } else if (_logic == ALL_STR) {
                    buffer.Append("all devices (" + _nodeNameList.Count + ") are ");
                } else {
                    buffer.Append(_logic + " of " + _nodeNameList.Count + " devices are ");
                }

                // Add events
                for (int x = 0; x < _eventList.Count; ++x)
                {
                    buffer.Append(_eventList[x]);
                    if (x != _eventList.Count -1)
                    {
                        buffer.Append (" or ");
                    }
                }
            } else {
                buffer.Append("<disconnected>");
            }

            return buffer.ToString();
        }

        /// <summary>
        /// Parses the part before the first colon, so "12 : Amp" gives 12. An unparsable or
        /// out-of-range address gives 0 instead of throwing.
        /// </summary>
        public static ushort GetAddressFromNodeString(string nodeStr) {
            string[] nodeValues = nodeStr.Split(':');
            string nodeAddress = nodeValues[0].Trim();
            ushort tempAddress = 0;

            ushort.TryParse(nodeAddress, out tempAddress);
            return tempAddress;
        }

        /// <summary>
        /// Looks up the class ID by class name alone and ignores the address part, returning the
        /// first matching root node's ID or 0. A string with no colon throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static ushort GetClassIDFromNodeString(string nodeStr) {
            string[] nodeValues = nodeStr.Split(':');
            string argClassName = nodeValues[1].Trim();

            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection) {
                if (node.ClassName == argClassName) {
                    return node.ClassID;
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds a string from the TeltaNexNode argument
        /// e.g., "address : ClassName"
        /// </summary>
        /// <returns>    
        /// </returns>
        /// <param name="node">
        /// type: TeltaNexNode
        /// </param>
        public static string GetNodeString(Node node) {
            return node.Address + " : " + node.ClassName;
        }

        /// <summary>
        /// GetNodeString
        /// </summary>
        /// <returns Type="String">If the node was found, the result is of the form &lt;address : Node Name&gt;.</returns>
        /// <param Name="address" Type="ushort">The Node address.</param>
        public static string GetNodeString(ushort address) {
            Node node = NodeCollectionManager.Instance.GetNodeByAddress(address);
            if (node != null) {
                return GetNodeString(node);
            }

            // Null when no node has that address.
            return null;
        }

        /// <summary>
        /// IsNodeEquivalent
        /// Checks if a given node has the same address and same device name as the argument passed in.
        /// If node = null the method returns false
        /// </summary>
        /// <param name="nodeStr" Type="string"></param>
        /// <param name="node" Type="TELTANEX.VALRIBEX.Storage.Node"></param>
        /// <returns Type="bool">true if a match</returns>
        public static bool IsNodeEquivalent(string nodeStr, Node node) {
            // Compares the trimmed address text with the node's address formatted as a string, so
            // a zero-padded "012 : Amp" does not match address 12. An exception, such as one from
            // a string without a colon, is logged and gives false.
            try {
                string[] nodeValues = nodeStr.Split(':');
                string stringAddress = nodeValues[0].Trim();
                string nodeName = nodeValues[1].Trim();

                if (stringAddress == node.Address.ToString() && nodeName == node.ClassName) {
                    return true;
                }
            }
            catch (Exception excpt) {
                TeltaNexLog.Log(excpt);
            }
            return false;
        }

        /// <summary>
        /// Unregisters the control from the manager of each node that resolves; strings that do not
        /// resolve are skipped.
        /// </summary>
        public void RemoveFromControlLinkManager(TeltaNexControl control) {
            foreach (string nodeStr in _nodeNameList) {
                Node node = GetNode(nodeStr);
                if (node != null) {
                    ControlLinkManager.Instance.RemoveControl(node.NodeManager, control);
                }
            }
        }

        public void AddToControlLinkManager(TeltaNexControl control) {
            // A control linked through its state logic alone makes the link table as well.
            ControlLinkManager.CreateInstance();
            foreach (string nodeStr in _nodeNameList) {
                Node node = GetNode(nodeStr);
                if (node != null) {
                    ControlLinkManager.Instance.AddControl(node.NodeManager, control);
                }
            }
        }

        /// <summary>
        /// GetNode
        /// Gets the corresponding Node for the nodeStr argument.
        /// </summary>
        /// <returns Type="Node"> The Node if match found in the NodeCollectionManager
        /// </returns>
        /// <param Name="nodeStr" Type="string">
        /// Node in a string format, e.g., "address : NodeClassName" </param>
        public Node GetNode(string nodeStr) {
            // The class name must match exactly, case-sensitive, so a different class at the same
            // address resolves to null. A bad address, a missing colon or a null string throws
            // inside the try, is logged, and gives null.
            try {
                string[] nodeValues = nodeStr.Split(':');
                string stringAddress = nodeValues[0].Trim();
                string stringClassName = nodeValues[1].Trim();

                ushort address = ushort.Parse(stringAddress);

                NodeCollectionManager mgr = NodeCollectionManager.Instance;
                if (mgr == null) {
                    return null;
                }

                Node node = mgr.GetNodeByAddress(address);
                if ((node != null) && (stringClassName == node.ClassName)) {
                    return node;
                }
                return null;
            }
            catch (Exception excpt) {
                TeltaNexLog.Log(excpt);
                return null;
            }
        }

        /// <summary>
        /// Built-in state names, compared case-insensitively against the event list. Only the const
        /// ones can serve as switch labels.
        /// </summary>
        public static readonly string PTP_NOT_LOCKED_STR = "ptp not locked";
        public static readonly string MC_NOT_LOCKED_STR = "media clock not locked";
        public static readonly string ONLINE_STR = "online";
        public static readonly string OFFLINE_STR = "offline";
        public static readonly string LOCATE_STR = "locate active";
        public const string CLIP_STR = "clip";
        public const string FAULT_STR = "reporting fault";
        public const string WARNING_STR = "reporting warning";

        /// <summary>
        /// The node argument is not passed on, because DeviceStateChanged carries no data.
        /// </summary>
        private void NodeOnlineStatusChanged(Node node) {
            InvokeDeviceStateChangedOntoGUIThread();
        }

        /// <summary>
        /// Marshals through NodeCollectionManager.Synchronizer: posts asynchronously when called
        /// off its thread, and calls directly when already on it. With no synchronizer, the
        /// notification is dropped.
        /// </summary>
        private void InvokeDeviceStateChangedOntoGUIThread() {
            if (DSC != null) {
                System.ComponentModel.ISynchronizeInvoke synch = NodeCollectionManager.Synchronizer;
                if (synch == null)
                    return;
                if (synch.InvokeRequired)
                    synch.BeginInvoke(DSC, null);
                else
                    DSC();
            }
        }

        private void NodeObjectChanged(object Sender, TELTANEX.VALRIBEX.Storage.Object o, ulong type) {
            // Forwards only device-state activity and ignores other object changes on the node
            // manager.
            if ((ulong)PFUSTATE.PFU_ACTIVITY_DEVSTATE == type) {
                InvokeDeviceStateChangedOntoGUIThread();
            }
        }

        private void NodeFaultAttributeChanged(object sender) {
            InvokeDeviceStateChangedOntoGUIThread();
        }

        /// <summary>
        /// Rewrites the first entry whose address equals the old one and appends it at the end,
        /// taking the class name from the node now at the new address. For example, "5 : Amp" with
        /// old 5 and new 9 becomes "9 : Amp". If no node is found at the new address, the entry is
        /// simply removed. Every entry must contain a colon, since its second part is read.
        /// </summary>
        private void NodeCollectionMgrProxy_NodeAddressChanged(ushort nodeAddressOld, ushort nodeAddressNew) {
            string oldNodeStr = "";
            foreach (string nodeName in _nodeNameList) {
                string[] nodeValues = nodeName.Split(':');
                string stringAddress = nodeValues[0].Trim();
                string nodeClassName = nodeValues[1].Trim();
                ushort address = 0;
                if (ushort.TryParse(stringAddress, out address) && (address == nodeAddressOld)) {
                    oldNodeStr = nodeName;
                    break;
                }
            }

            // When nothing matched, oldNodeStr stays empty. Removing it then fails unless the list
            // holds an empty entry, and the empty check keeps anything from being added.
            if (_nodeNameList.Remove(oldNodeStr)) {
                if (!string.IsNullOrEmpty(oldNodeStr)) {
                    Node node = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddressNew);
                    if (node != null) {
                        _nodeNameList.Add(DeviceStateLogic.GetNodeString(node));
                    }
                }
            }
        }


        /// <summary>
        /// Serializes the configuration. Events become NodeFaultAttributeItem elements with a Name
        /// attribute, and the active-preset flag is written as EnablePreset. A null text or sound
        /// file is left out, while a null preset field gives an empty element that FromXml reads
        /// back as an empty string.
        /// </summary>
        public XElement ToXml() {
            XElement rootElement = new XElement("DeviceStateLogic");

            // FromXml ignores the Length attributes.
            XElement nodes = new XElement("Nodes", new XAttribute("Length", _nodeNameList.Count.ToString()));
            foreach (string node in _nodeNameList) {
                nodes.Add(new XElement("Node", node));
            }
            rootElement.Add(nodes);

            nodes = new XElement("NodeFaultAttributeItems", new XAttribute("Length", _eventList.Count.ToString()));
            foreach (string node in _eventList) {
                nodes.Add(new XElement("NodeFaultAttributeItem", new XAttribute("Name", node)));
            }
            rootElement.Add(nodes);

            rootElement.Add(new XElement("Logic", _logic));
            rootElement.Add(new XElement("EnableSound", _enableSound.ToString()));

            if (_soundFile != null)
                rootElement.Add(new XElement("SoundFile", _soundFile));

            rootElement.Add(new XElement("EnableText", _enableText.ToString()));

            if (_onText != null)
                rootElement.Add(new XElement("OnText", _onText));

            if (_offText != null)
                rootElement.Add(new XElement("OffText", _offText));

            rootElement.Add(new XElement("EnablePreset", _enableActivePresets.ToString()));
            if (_activePreset != null) {
                rootElement.Add(new XElement("PresetAction", _activePreset.Action));
                rootElement.Add(new XElement("PresetEvent", _activePreset.Event));
                rootElement.Add(new XElement("PresetQualifier", _activePreset.Qualifier));
            }

            rootElement.Add(new XElement("EnableInactivePreset", _enableInactivePresets.ToString()));
            if (_inactivePreset != null) {
                rootElement.Add(new XElement("InactivePresetAction", _inactivePreset.Action));
                rootElement.Add(new XElement("InactivePresetEvent", _inactivePreset.Event));
                rootElement.Add(new XElement("InactivePresetQualifier", _inactivePreset.Qualifier));
            }
            rootElement.Add(new XElement("DisableSound", _disableSound.ToString()));

            return rootElement;
        }

        /// <summary>
        /// Expects the parent of a DeviceStateLogic element, not the element ToXml returns; a
        /// missing child throws NullReferenceException. Nodes are replaced, but events are merged
        /// into the existing list with duplicates skipped. Absent elements leave current values
        /// alone, and boolean elements must read True or False in any case, or Convert.ToBoolean
        /// throws FormatException.
        /// </summary>
        public void FromXml(XElement rootElement) {
            _nodeNameList.Clear();

            XElement dslElement = rootElement.Element("DeviceStateLogic");

            XElement nodes = dslElement.Element("Nodes");

            if (nodes != null) {
                foreach (XElement node in nodes.Elements("Node")) {
                    _nodeNameList.Add(node.Value);
                }
            }
            XElement nfai = dslElement.Element("NodeFaultAttributeItems");
            if (nfai != null) {
                foreach (XElement node in nfai.Elements("NodeFaultAttributeItem")) {
                    // A NodeFaultAttributeItem without a Name attribute throws
                    // NullReferenceException.
                    string eventName = node.Attribute("Name").Value;
                    if (!_eventList.Contains(eventName))
                        _eventList.Add(eventName);
                }
            }

            if (dslElement.Element("Logic") != null)
                _logic = dslElement.Element("Logic").Value;

            if (dslElement.Element("EnableText") != null)
                _enableText = Convert.ToBoolean(dslElement.Element("EnableText").Value);

            if (dslElement.Element("OnText") != null)
                _onText = dslElement.Element("OnText").Value;

            if (dslElement.Element("OffText") != null)
                _offText = dslElement.Element("OffText").Value;

            if (dslElement.Element("EnablePreset") != null)
                _enableActivePresets = Convert.ToBoolean(dslElement.Element("EnablePreset").Value);

            if (dslElement.Element("PresetAction") != null)
                _activePreset.Action = dslElement.Element("PresetAction").Value;

            if (dslElement.Element("PresetQualifier") != null)
                _activePreset.Qualifier = dslElement.Element("PresetQualifier").Value;

            if (dslElement.Element("PresetEvent") != null)
                _activePreset.Event = dslElement.Element("PresetEvent").Value;

            if (dslElement.Element("EnableSound") != null)
                _enableSound = Convert.ToBoolean(dslElement.Element("EnableSound").Value);

            if (dslElement.Element("SoundFile") != null) {
                // Set through the property so that the sound item is looked up as well.
                SoundFile = dslElement.Element("SoundFile").Value;
            }

            if (dslElement.Element("EnableInactivePreset") != null)
                _enableInactivePresets = Convert.ToBoolean(dslElement.Element("EnableInactivePreset").Value);

            if (dslElement.Element("InactivePresetAction") != null)
                _inactivePreset.Action = dslElement.Element("InactivePresetAction").Value;

            if (dslElement.Element("InactivePresetQualifier") != null)
                _inactivePreset.Qualifier = dslElement.Element("InactivePresetQualifier").Value;

            if (dslElement.Element("InactivePresetEvent") != null)
                _inactivePreset.Event = dslElement.Element("InactivePresetEvent").Value;

            if (dslElement.Element("DisableSound") != null)
                _disableSound = Convert.ToBoolean(dslElement.Element("DisableSound").Value);
        }

        /// <summary>
        /// Maps older event phrasings to short names, case-sensitively; any other input, including
        /// null, gives null.
        /// </summary>
        private string ConvertToNewEvent(string oldEvent) {
            string newEvent = null;

            switch (oldEvent) {
                case "are offline":
                    newEvent = "offline";
                    break;
                case "are online":
                    newEvent = "online";
                    break;
                case "report a fault":
                    newEvent = "fault";
                    break;
                case "report a warning":
                    newEvent = "warning";
                    break;
                case "clip":
                    newEvent = "clip";
                    break;
                case "have Locate active":
                    newEvent = "locate";
                    break;
            }

            return newEvent;
        }
    }

}
