/*
 * Keeps a table linking network objects, found by IQNetAddress, to the TeltaNexControl instances
 * that show them, and passes object and node events on to those controls. The singleton
 * ControlLinkManager subscribes to NodeCollectionManager node events and to the ObjectChanged
 * event of each linked object. ObjectItemCollection holds one ObjectItem per address behind a
 * process-wide spin lock, while the manager's own methods also lock on the manager. A control can
 * be linked before its object exists, as a placeholder that UpdateLinks later binds and announces
 * with CreateControl. Address changes on a busy node are stored on the items and replayed when the
 * node stops being busy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Utils;

using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// One row of the link table: an address, the object found there (if any) and the controls
    /// bound to it.
    /// </summary>
    public class ObjectItem
    {
        IQNetAddress _iQAddress;
        public IQNetAddress IQAddress
        {
            get { return _iQAddress; }
            set { _iQAddress = value; }
        }

        Object _objectRef;
        public Object ObjectRef
        {
            get { return _objectRef; }
            set { _objectRef = value; }
        }

        List<TeltaNexControl> _controls;
        public List<TeltaNexControl> Controls
        {
            get { return _controls; }
            set { _controls = value; }
        }

        ushort _objectClassID;
        public ushort ObjectClassID
        {
            get { return _objectClassID; }
            set { _objectClassID = value; }
        }

        /// <summary>
        /// A node address change that was put off because the node was busy; zero means nothing is
        /// pending, and NodeBusyStatusChanged clears it back to zero after replaying it.
        /// </summary>
        ushort _oldAddress;
        public ushort OldAddress
        {
            get { return _oldAddress; }
            set { _oldAddress = value; }
        }

        ushort _newAddress;
        public ushort NewAddress
        {
            get { return _newAddress; }
            set { _newAddress = value; }
        }

        public ObjectItem(Object obj)
        {
            IQAddress = obj.IQAddress;
            ObjectRef = obj;
            Controls = new List<TeltaNexControl>();

            ObjectClassID = obj.ClassID;
        }

        /// <summary>
        /// Builds a placeholder for an address with no object yet. Class ID 0xFFFF together with a
        /// null ObjectRef is the marker UpdateLinks(Object) looks for to bind a real object later.
        /// </summary>
        public ObjectItem(IQNetAddress iAddr)
        {
            IQAddress = iAddr;
            ObjectRef = null;
            Controls = new List<TeltaNexControl>();
            // This value has to match the check in UpdateLinks(Object); any other value makes a
            // later object at this address take the class-ID comparison branches instead.
            ObjectClassID = 0xFFFF;
        }
    }

    /// <summary>
    /// ControlLinkManager allows controls to be connected to state variables and passed events that happen to either.
    /// ControlLinkManager can also handle detaching controls from state variables and events.
    /// </summary>
    public class ControlLinkManager
    {
        /// <summary>
        /// Null until CreateInstance runs and again after DestroyInstance, so callers of Instance
        /// must expect null.
        /// </summary>
        static ControlLinkManager instance;
        /// <summary>
        /// Creates a link table on the computer.
        /// </summary>
        static public void CreateInstance()
        {
            // A second call keeps the existing table, so node events are subscribed only once.
            if (instance == null)
            {
                instance = new ControlLinkManager();
            }
        }

        /// <summary>
        /// Destroys the link table.
        /// </summary>
        static public void DestroyInstance()
        {
            if (instance != null)
            {
                // Clear runs before Dispose so that each object's ObjectChanged handler is
                // detached while the items still hold their object references.
                instance.Clear();
                instance.Dispose();
                instance = null;
            }
        }

        static public ControlLinkManager Instance
        {
            get
            {
                return instance;
            }
        }

        private ObjectItemCollection _Links = new ObjectItemCollection();

        /// <summary>
        /// Create a LinkManager instance.
        /// </summary>
        private ControlLinkManager()
        {
            // The constructor needs NodeCollectionManager.Instance to exist already, because it
            // subscribes to that manager's node events.
            NodeCollectionManager ncm = NodeCollectionManager.Instance;

            ncm.NodeAdded += new NodeEventDelegate(this.NodeManager_NodeAdded);
            ncm.NodeRemoving += new NodeEventDelegate(this.NodeManager_NodeRemoved);
            ncm.NodeAddressChanged += new NodeAddressChangedHandler(NCM_NodeAddressChanged);
        }

        /// <summary>
        /// Destroy the LinkManager instance.
        /// </summary>
        void Dispose()
        {
            NodeCollectionManager ncm = NodeCollectionManager.Instance;

            // Removing with new delegate instances works because delegates that point to the same
            // method on the same target compare equal.
            ncm.NodeAdded -= new NodeEventDelegate(this.NodeManager_NodeAdded);
            ncm.NodeRemoving -= new NodeEventDelegate(this.NodeManager_NodeRemoved);
            ncm.NodeAddressChanged -= new NodeAddressChangedHandler(NCM_NodeAddressChanged);
        }

        /// <summary>
        /// The events are kept in explicit fields so NodeManager_NodeAdded and
        /// NodeManager_NodeRemoved can raise them before they process the node themselves.
        /// </summary>
        NodeEventDelegate _nodeAdded;
        public event NodeEventDelegate NodeAdded
        {
            add { _nodeAdded = (NodeEventDelegate)Delegate.Combine(_nodeAdded, value); }
            remove { _nodeAdded = (NodeEventDelegate)Delegate.Remove(_nodeAdded, value); }
        }

        NodeEventDelegate _nodeRemoved;
        public event NodeEventDelegate NodeRemoved
        {
            add { _nodeRemoved = (NodeEventDelegate)Delegate.Combine(_nodeRemoved, value); }
            remove { _nodeRemoved = (NodeEventDelegate)Delegate.Remove(_nodeRemoved, value); }
        }

        /// <summary>
        /// Searches the root node collection and takes the first node whose address matches. If
        /// that node has no object at the address, the result is null right away and no later node
        /// is tried.
        /// </summary>
        public StateVariable StateVariable(IQNetAddress iAddr, UInt16 svID)
        {
            // Find the Node
            foreach (Node n in NodeCollectionManager.Instance.RootNodeCollection)
            {
                if (n.Address == iAddr.node)
                {
                    // Find the object
                    Object obj = n.FindObjectByAddress(iAddr);
                    if (obj != null)
                    {
                        return obj.StateVariables[svID];
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            return null;
        }

        public Object Object(IQNetAddress iAddr)
        {
            // Returns null when the node manager, the node or the object is missing, so callers
            // must handle null.
            if (NodeCollectionManager.Instance != null)
            {
                Node n = NodeCollectionManager.Instance.GetNodeByAddress(iAddr.node);
                if (n != null)
                {
                    // Find the object
                    return n.FindObjectByAddress(iAddr);
                }
            }

            return null;
        }

        public void AddControl(Object obj, TeltaNexControl ctrl)
        {
            lock (this)
            {
                IQNetAddress iAddr = obj.IQAddress;
                // Node busy notifications are hooked only when this is the first link on the node,
                // so each node gets one subscription from the table however many objects on it are
                // linked.
                if (!_Links.ContainsNode(iAddr.node))
                {
                    Node n = NodeCollectionManager.Instance.GetNodeByAddress(iAddr.node);
                    if (n != null) n.NodeBusyStatusChanged += new Node.NodeBusyStatusChangedHandler(NodeBusyStatusChanged);
                }

                if (_Links.Contains(iAddr))
                {
                    // A control that is already in the item's list is not added a second time.
                    if (_Links[iAddr].Controls.Contains(ctrl) == false)
                        _Links[iAddr].Controls.Add(ctrl);
                }
                else
                {
                    // A new item subscribes to the object's ObjectChanged, so changes to that
                    // object reach every control in the item.
                    _Links.Add(new ObjectItem(obj));
                    obj.ObjectChanged += new ObjectChangeHandler(this.ObjectChanged);
                    _Links[iAddr].Controls.Add(ctrl);
                }
            }
        }

        public void AddControl(IQNetAddress iAddr, TeltaNexControl ctrl)
        {
            lock (this)
            {
                if (!_Links.ContainsNode(iAddr.node))
                {
                    Node n = NodeCollectionManager.Instance.GetNodeByAddress(iAddr.node);
                    if (n != null) n.NodeBusyStatusChanged += new Node.NodeBusyStatusChangedHandler(NodeBusyStatusChanged);
                }

                if (_Links.Contains(iAddr))
                {
                    if (_Links[iAddr].Controls.Contains(ctrl) == false)
                        _Links[iAddr].Controls.Add(ctrl);
                }
                else
                {
                    // The placeholder item has no object to subscribe to; ObjectChanged is hooked
                    // later, when UpdateLinks finds an object at this address.
                    _Links.Add(new ObjectItem(iAddr));
                    _Links[iAddr].Controls.Add(ctrl);
                }
            }
        }

        /// <summary>
        /// Removes a control from all links that it's involved in.
        /// </summary>
        /// <param name="o">The object to sever controls for.</param>
        /// <param name="ctrl">The control to remove</param>
        public void RemoveControl(Object o, TeltaNexControl ctrl)
        {
            lock (this)
            {
                IQNetAddress iAddr = o.IQAddress;
                if ((this._Links.Contains(iAddr) == true) &&
                    (this._Links[iAddr].Controls.IndexOf(ctrl) != -1))
                {
                    this._Links[iAddr].Controls.Remove(ctrl);
                    // remove control
                    if (this._Links[iAddr].Controls.Count == 0)
                    {
                        // The item is removed before ContainsNode is checked, so the busy handler
                        // is unhooked only when this was the last link on the node.
                        _Links.Remove(iAddr);
                        o.ObjectChanged -= new ObjectChangeHandler(this.ObjectChanged);
                        if (!_Links.ContainsNode(iAddr.node))
                        {
                            Node n = NodeCollectionManager.Instance.GetNodeByAddress(iAddr.node);
                            if (n != null) n.NodeBusyStatusChanged -= new Node.NodeBusyStatusChangedHandler(NodeBusyStatusChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes a control from all links that it's involved in.
        /// </summary>
        /// <param name="iAddr">The address of the object to remove the control for.</param>
        /// <param name="ctrl">The control to remove</param>
        public void RemoveControl(IQNetAddress iAddr, TeltaNexControl ctrl)
        {
            // When the address still resolves to an object, the object overload does the work so
            // that its ObjectChanged handler is detached too; otherwise only the table entry is
            // cleaned up.
            Object obj = Object(iAddr);
            if (obj != null)
            {
                RemoveControl(obj, ctrl);
                return;
            }

            lock (this)
            {
                if ((this._Links.Contains(iAddr) == true) &&
                    (this._Links[iAddr].Controls.IndexOf(ctrl) != -1))
                {
                    this._Links[iAddr].Controls.Remove(ctrl);
                    // remove control
                    if (this._Links[iAddr].Controls.Count == 0)
                    {
                        _Links.Remove(iAddr);
                        if (!_Links.ContainsNode(iAddr.node))
                        {
                            Node n = NodeCollectionManager.Instance.GetNodeByAddress(iAddr.node);
                            if (n != null) n.NodeBusyStatusChanged -= new Node.NodeBusyStatusChangedHandler(NodeBusyStatusChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes a control from all links that it's involved in.
        /// </summary>
        /// <param name="ctrl">The control to remove</param>
        public void RemoveControl(TeltaNexControl ctrl)
        {
            // Search through the links table to see if it's in there
            foreach (ObjectItem oi in _Links.Collection)
            {
                // Only the first item holding the control is handled, and the loop stops right
                // after because the removal can change the list being enumerated.
                if (oi.Controls.IndexOf(ctrl) != -1)
                {
                    RemoveControl(oi.IQAddress, ctrl);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears every item's controls and detaches its object handler. Node busy handlers stay
        /// hooked.
        /// </summary>
        public void Clear()
        {
            ObjectItem oi;
            lock (this)
            {
                while (true)
                {
                    // Each pass takes the current first item and removes it, so the loop ends once
                    // the collection is empty; a foreach could not be used while items are being
                    // removed.
                    oi = _Links.GetNextOI();
                    if (oi == null)
                        break;
                    oi.Controls.Clear();

                    if (oi.ObjectRef != null)
                        oi.ObjectRef.ObjectChanged -= new ObjectChangeHandler(this.ObjectChanged);
                    _Links.Remove(oi.IQAddress);
                }
            }
        }

        /// <summary>
        /// Relinks every virtual device on the node, together with the objects inside each one.
        /// </summary>
        public void UpdateLinks(Node n)
        {
            lock (this)
            {
                foreach (VirtualDevice vd in n.VirtualDevices)
                {
                    UpdateLinks(vd);
                }
            }
        }

        public void UpdateLinks()
        {
            lock (this)
            {
                // Updates links again after a LinkAll
                // Cycle through all links, see if there's a new link for them
                foreach (Node n in NodeCollectionManager.Instance.RootNodeCollection)
                {
                    UpdateLinks(n);
                }
            }
        }

        /**************************/
        /*** PRIVATE FUNCTIONS ****/
        /**************************/
        private List<TeltaNexControl> GetControlsOnNode(UInt16 nodeID)
        {
            // Collects each control bound to any object on the node, once each, so a control
            // linked to several objects on the same node is notified only once.
            List<TeltaNexControl> cc = new List<TeltaNexControl>();
            foreach (ObjectItem oi in _Links.Collection)
            {
                if (oi.IQAddress.node == nodeID)
                {
                    foreach (TeltaNexControl c in oi.Controls)
                    {
                        if (!cc.Contains(c))
                            cc.Add(c);
                    }
                }
            }
            return cc;
        }

        void InvokeControlObjectChanged(TeltaNexControl ctl, object sender, Object obj, UInt64 type)
        {
            // Controls that do not implement IObjectChangedControl are skipped without notice.
            if (ctl is IObjectChangedControl)
            {
                IObjectChangedControl c = (IObjectChangedControl)ctl;
                // Marshals the call to the control's UI thread only when that is needed and the
                // handle is live. A control with no handle, or one being disposed, is called
                // directly on the current thread.
                if ((ctl.InvokeRequired) && (!ctl.Disposing) && (!ctl.IsDisposed) && (ctl.IsHandleCreated))
                {
                    object[] oo = new object[] { sender, obj, type };
                    TELTANEX.VALRIBEX.Storage.ObjectChangeHandler ohandler = new ObjectChangeHandler(c.ObjectChanged);
                    ctl.Invoke(ohandler, oo);
                }
                else
                {
                    c.ObjectChanged(sender, obj, type);
                }
            }
        }

        /// <summary>
        /// Handles every event from linked objects, and is also called directly by UpdateLinks, the
        /// node handlers and the address change handler with an event type of their choosing.
        /// </summary>
        private void ObjectChanged(object sender, Object obj, UInt64 type)
        {
            lock (this)
            {
                if (obj == null) return;
                // Creation, address change, removal and deletion go only to the controls bound to
                // that exact address.
                if (type == (ulong)EventType.CreateControl || // Control has to be created
                    type == (ulong)EventType.AddressChanged || // Address changed
                    type == (ulong)EventType.Removed || // Node was removed
                    type == 4 /* Object was deleted (found only in Object.Delete() function) */)
                {
                    // Check to see if we are monitoring the object and invoke all controls
                    if (_Links.Contains(obj.IQAddress))
                    {
                        // Go through each control here
                        List<TeltaNexControl> cc = new List<TeltaNexControl>(_Links[obj.IQAddress].Controls);
                        // Every level of the lock held by the nested UpdateLinks calls is let go.
                        int lockDepth = 0;
                        // Monitor is reentrant, and this can run inside nested locks from
                        // UpdateLinks, so the loop counts every level it lets go. Calls marshalled
                        // through Invoke wait for the UI thread, which could itself be waiting to
                        // lock this manager in AddControl or RemoveControl.
                        while (Monitor.IsEntered(this))
                        {
                            Monitor.Exit(this);
                            lockDepth++;
                        }
                        try
                        {
                            // Goes over a copy of the control list, because controls may attach or
                            // detach themselves while the lock is released.
                            foreach (TeltaNexControl ctl in cc)
                            {
                                // Tell control to detatch or reattch (object must exist when we remove control in ObjectChanged event)
                                this.InvokeControlObjectChanged(ctl, sender, obj, type);
                            }
                        }
                        finally
                        {
                            // Takes the lock again as many times as it was let go, so the callers'
                            // nested lock blocks stay balanced even if a control throws.
                            for (int i = 0; i < lockDepth; i++)
                                Monitor.Enter(this);
                        }

                        // Remove link
                        if ((type == (ulong)EventType.Removed) || (type == 4 /* Object was deleted */))
                        {
                            // Release object reference
                            _Links[obj.IQAddress].ObjectRef = null;
                            obj.ObjectChanged -= new ObjectChangeHandler(this.ObjectChanged);
                        }
                    }
                }
                else if (type == (ulong)EventType.LinkedDownload)
                {
                    // A linked download goes to every control on the node, not only to the ones on
                    // this object's address.
                    if (_Links.ContainsNode(obj.IQAddress.node))
                    {
                        List<TeltaNexControl> cc = GetControlsOnNode(obj.IQAddress.node);
                        foreach (TeltaNexControl ctl in cc)
                        {
                            // Tell control to detatch or reattch (object must exist when we remove control in ObjectChanged event)
                            this.InvokeControlObjectChanged(ctl, sender, obj, type);
                        }
                    }
                }
                else if (type == (ulong)EventType.AddedNewObjects)
                {
                    // New objects on the node can fill placeholders, so the whole node is
                    // relinked.
                    this.UpdateLinks(obj.Node);
                }
            }
        }

        private void UpdateLinks(VirtualDevice vd)
        {
            lock (this)
            {
                // Update vd
                UpdateLinks((Object)vd);

                // Update children
                ArrayList ol = (ArrayList)vd.Objects.Collection.Clone();
                // Iterates a clone of the device's object list, so changes made while controls
                // react to CreateControl do not break the enumeration.
                foreach (Object o in ol)
                {
                    UpdateLinks(o);
                }
            }
        }

		private void UpdateLinks(Object obj)
		{
            lock (this)
            {
                // Any object not yet in the table gets an item with no controls, so relinking a
                // node adds every object on it.
                if (!_Links.Contains(obj.IQAddress))
                {
                    // Found a new object for this link
                    _Links.Add(new ObjectItem(obj));
                    obj.ObjectChanged += new ObjectChangeHandler(this.ObjectChanged);
                }
                else
                {
                    ObjectItem oi = _Links[obj.IQAddress];
                    // A placeholder from AddControl(IQNetAddress, ...) gets the object, its
                    // handler and a CreateControl event, so the controls already waiting on it can
                    // bind.
                    if (oi.ObjectRef == null && oi.ObjectClassID == 0xFFFF)
                    {
                        // There wasn't an object here before - create the darn thing
                        oi.ObjectRef = obj;
                        oi.ObjectClassID = obj.ClassID;
                        _Links[obj.IQAddress].ObjectRef = obj;
                        obj.ObjectChanged += new ObjectChangeHandler(this.ObjectChanged);
                        this.ObjectChanged(this, obj, (ulong)EventType.CreateControl);
                    }
                    else if (oi.ObjectClassID == obj.ClassID)
                    {
                        // The same object type - check to see if objects are the same - they shouldn't be but this is here just in case
                        if (!object.ReferenceEquals(oi.ObjectRef, obj))
                        {
                            _Links[obj.IQAddress].ObjectRef = obj;
                            obj.ObjectChanged += new ObjectChangeHandler(this.ObjectChanged);
                            this.ObjectChanged(this, obj, (ulong)EventType.CreateControl);
                        }
                    }
                    else
                    {
                        // A different class at the address replaces the item with a new one that
                        // starts with an empty control list, after the old object's handler is
                        // detached.
                        if (oi.ObjectRef != null)
                            oi.ObjectRef.ObjectChanged -= new ObjectChangeHandler(this.ObjectChanged);
                        _Links.Remove(oi.IQAddress);
                        ObjectItem item = new ObjectItem(obj);
                        _Links.Add(item);
                        obj.ObjectChanged += new ObjectChangeHandler(this.ObjectChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Raises the public NodeAdded event first. Then, if any link points at this node, it marks
        /// the node present again and sends LinkedDownload so the controls on it can reattach.
        /// </summary>
        void NodeManager_NodeAdded(Node n)
        {
            if (_nodeAdded != null)
                _nodeAdded(n);

            // Find all links attached to the node
            if (_Links.ContainsNode(n.Address))
            {
                n.IsRemoved = false;
                try
                {
                    // The node's NodeManager is passed as the changed object, so the node-wide
                    // LinkedDownload branch uses its address.
                    ObjectChanged(this, n.NodeManager, (ulong)EventType.LinkedDownload);
                }
                catch (Exception ex)
                {
                    // A failure in one control's reattach is logged, and the busy handler below is
                    // still hooked.
                    TeltaNexLog.Log(n.Address, logType.Warning, logCategory.Controls, logPriority.Error, DateTime.Now, "Control Attach", ex.ToString());
                }
                n.NodeBusyStatusChanged += new Node.NodeBusyStatusChangedHandler(NodeBusyStatusChanged);
            }
        }

        void NodeBusyStatusChanged(Node node)
        {
            // Relinking waits until the node is no longer busy. Only then is an address change
            // that NCM_NodeAddressChanged put off replayed.
            if (!node.Busy)
            {
                // Update the links to objects
                UpdateLinks(node);
                if (_Links.Contains(node.IQAddress))
                {
                    ObjectItem oi = _Links[node.IQAddress];
                    // The pending change is read from the item at the node's own address, and it
                    // is replayed for every item on the old node address.
                    if (oi.OldAddress != 0)
                    {
                        NCM_NodeAddressChanged(oi.OldAddress, oi.NewAddress);
                        oi.OldAddress = 0;
                        oi.NewAddress = 0;
                    }
                }
            }
        }

        void NodeManager_NodeRemoved(Node n)
        {
            if (_nodeRemoved != null)
                _nodeRemoved(n);

            // Find all links attached to the node
            if (_Links.Contains(n.IQAddress))
            {
                n.IsRemoved = true;
                ObjectChanged(this, n.NodeManager, (ulong)EventType.Removed);
                n.NodeBusyStatusChanged -= new Node.NodeBusyStatusChangedHandler(NodeBusyStatusChanged);
            }
        }

        /// <summary>
        /// Example: old address 5, new address 9. An item on node 5 whose node is busy stores 5 and
        /// 9 for later. If the node is not busy and now reports address 9, the item's node becomes
        /// 9 and its controls get AddressChanged with 5 as the sender.
        /// </summary>
        private void NCM_NodeAddressChanged(UInt16 oldAddress, UInt16 newAddress)
        {
            try
            {
                lock (this)
                {
                    if (oldAddress == newAddress) return;

                    // Cycle through the object item collection
                    List<ObjectItem> col = new List<ObjectItem>(this._Links.Collection);
                    foreach (ObjectItem oi in col)
                    {
                        if (oi != null && oi.IQAddress.node == oldAddress &&
                            oi.ObjectRef != null && oi.ObjectRef.Node != null)
                        {
                            if (oi.ObjectRef.Node.Busy)
                            {
                                oi.OldAddress = oldAddress;
                                oi.NewAddress = newAddress;
                            }
                            else
                            {
                                oi.OldAddress = 0;
                                oi.NewAddress = 0;
                                // Update the address
                                if (oi.ObjectRef.Node.Address == newAddress && oi.IQAddress != null)
                                {
                                    oi.IQAddress.node = newAddress;
                                }
                                try
                                {
                                    // Notify controls
                                    ObjectChanged(oldAddress, oi.ObjectRef, (ulong)EventType.AddressChanged);
                                }
                                catch (Exception ex)
                                {
                                    TeltaNexLog.Log(0, logType.Warning, logCategory.Controls, logPriority.Normal, DateTime.Now, "CLM.NodeAddressChanged1", ex.ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TeltaNexLog.Log(0, logType.Warning, logCategory.Controls, logPriority.Normal, DateTime.Now, "CLM.NodeAddressChanged2", ex.ToString());
            }
        }
	}

    public class ObjectItemCollection
    {
        private List<ObjectItem> _Collection;
        /// <summary>
        /// Static, so one lock value is shared by all collections; 0 means free and 1 means held.
        /// </summary>
        static int _key = 0;

        public ObjectItemCollection()
        {
            _Collection = new List<ObjectItem>();
        }

        public static bool Locked()
        {
            return _key == 1;
        }

        /// <summary>
        /// Not reentrant: a thread that already holds the lock and calls Lock again waits forever,
        /// so the members below never call one another while they hold it.
        /// </summary>
        public static void Lock()
        {
            while (true)
            {
                // Sets the value to 1 only if it was 0, so exactly one caller gets the lock; the
                // others sleep 10 ms and try again.
                if (Interlocked.CompareExchange(ref _key, 1, 0) == 0)
                {
                    break;
                }
                System.Threading.Thread.Sleep(10);  // don't spin loop
            }
        }

        public static void UnLock()
        {
            Interlocked.Exchange(ref _key, 0);
        }

        public ObjectItemCollection(ObjectItemCollection cc)
        {
            _Collection = new List<ObjectItem>();
            foreach (ObjectItem item in cc.Collection)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Returns the first item, or null when the collection is empty. Clear depends on this to
        /// know when to stop.
        /// </summary>
        public ObjectItem GetNextOI()
        {
            ObjectItemCollection.Lock();
            ObjectItem oi = null;
            foreach (ObjectItem item in _Collection)
            {
                oi = item;
                break;
            }
            ObjectItemCollection.UnLock();
            return oi;
        }

        public bool Contains(IQNetAddress address)
        {
            ObjectItemCollection.Lock();
            bool b = false;
            // Scans the whole list with no early exit; the answer is the same either way.
            foreach (ObjectItem item in _Collection)
            {
                if (item.IQAddress == address)
                {
                    b = true;
                }
            }
            ObjectItemCollection.UnLock();
            return b;
        }

        public bool ContainsNode(UInt16 address)
        {
            ObjectItemCollection.Lock();
            bool b = false;
            foreach (ObjectItem item in _Collection)
            {
                if (item.IQAddress.node == address)
                {
                    b = true;
                }
            }
            ObjectItemCollection.UnLock();
            return b;
        }

        /// <summary>
        /// An item whose address matches one already stored is dropped without notice, which keeps
        /// one item per address.
        /// </summary>
        public void Add(ObjectItem oi)
        {
            ObjectItemCollection.Lock();
            bool b = false;
            foreach (ObjectItem item in _Collection)
            {
                if (item.IQAddress == oi.IQAddress)
                {
                    b = true;
                }
            }
            if (b)
            {
                ObjectItemCollection.UnLock();
                return;
            }
            _Collection.Add(oi);
            ObjectItemCollection.UnLock();
        }

        /// <summary>
        /// Only the first matching item is removed, and the loop stops at once because the list has
        /// just changed.
        /// </summary>
        public void Remove(IQNetAddress address)
        {
            ObjectItemCollection.Lock();
            foreach (ObjectItem item in _Collection)
            {
                if (item.IQAddress == address)
                {
                    _Collection.Remove(item);
                    break;
                }
            }
            ObjectItemCollection.UnLock();
        }

        /// <summary>
        /// Returns null for an unknown address, so callers must check Contains first or test for
        /// null.
        /// </summary>
        public ObjectItem this[IQNetAddress address]
        {
            get
            {
                ObjectItemCollection.Lock();
                foreach (ObjectItem item in _Collection)
                {
                    if (item.IQAddress == address)
                    {
                        ObjectItemCollection.UnLock();
                        return item;
                    }
                }
                ObjectItemCollection.UnLock();
                return null;
            }
        }

        /// <summary>
        /// Returns the live list without taking the lock, so callers that change the table while
        /// going through it must work on a copy.
        /// </summary>
        public List<ObjectItem> Collection
        {
            get { return _Collection; }
        }
    }
}
