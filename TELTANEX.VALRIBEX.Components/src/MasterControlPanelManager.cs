/*
 * Keeps the registry of master control panels (items keyed by a FormId string) together with the
 * panel types that have been registered as available control or monitor panels. Panels enter
 * through AddPanel or FromXml, which gives each one a freshly generated key, and leave through
 * RemovePanel, ClearAll or node removal. Once Initialize has subscribed to NodeCollectionManager,
 * node removal and two-phase address changes keep every panel's node list in step; the two
 * address-change dictionaries carry state from the "changing" event to the "changed" event.
 * GetFormProxy turns a stored item into a live form by reflection, using the assembly of its
 * registered type, and maps child form ids to their parent panel first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TELTANEX.VALRIBEX.AccessControl;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Controls.Interfaces;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Utils;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// Serves as the application's master panel notification target and as the panel model and
    /// enumeration source. The constructor registers the newest instance in both places.
    /// </summary>
    public class MasterControlPanelManager : IMasterPanelNotification, ISupportPanelsModel, ISupportPanelEnumeration
    {

        /// <summary>
        /// Equals 256, the number of distinct low-byte values, and caps how many generated panel
        /// keys can exist. CreateNewMCPKey tries exactly this many candidates.
        /// </summary>
        private static readonly int MAX_MCP_PARENT_ID_VALUE = (int) Math.Pow(2, 8);
        private static readonly int MAX_ID_VALUE = (int) Math.Pow(2, 24);

        //Delegates
        public event MasterPanelChanged PanelAdded;
        /// <summary>
        /// Raised before the panel leaves the registry, so handlers can still look it up by name.
        /// PanelRemoved follows once it is gone.
        /// </summary>
        public event MasterPanelChanged PanelRemoving;
        public event MasterPanelChanged PanelRemoved;
        /// <summary>
        /// Handlers receive the old name first and the new name second, after the item already
        /// carries the new name.
        /// </summary>
        public event MasterPanelRenamed PanelRenamed;
        /// <summary>
        /// Raised once per AddDevices or RemoveDevices call, however many nodes were actually added
        /// or removed.
        /// </summary>
        public event MasterPanelChanged PanelChanged;

		public enum PanelGenus
		{
			CONTROL,
			MONITOR
		}
		/// <summary>
		/// Registered panel types are searched by AssemblyClassName, control list before monitor
		/// list, so if a class is in both, the control entry wins.
		/// </summary>
		private List<MasterControlPanelType> _availableControlPanels;
		private List<MasterControlPanelType> _availableMonitorPanels;

        
        /// <summary>
        /// Keyed by the form id string of the panel
        /// </summary>
        private Dictionary<string, MasterControlPanelItem> _panels;
        /// <summary>
        /// Overwritten by every constructor call, so Instance returns the most recently constructed
        /// manager, not only the one it created lazily.
        /// </summary>
        private static MasterControlPanelManager _instance;
        /// <summary>
        /// Open top-level panel forms subscribe their NameChanged in GetFormProxy and must be taken
        /// off again through RemoveReferences. Otherwise the delegate keeps the form reachable and
        /// it stays in the invocation list.
        /// </summary>
        public event NotifyPanelNameChangedHandler MasterControlPanelNameChanged;
        /// <summary>
        /// Keyed by a node's old address: the panel items whose node was detached in
        /// NCM_NodeAddressChanging, waiting to be reattached under the new address in
        /// NCM_NodeAddressChanged.
        /// </summary>
        private Dictionary<ushort, List<MasterControlPanelItem>> _addressChangeDictionary = new Dictionary<ushort, List<MasterControlPanelItem>>();
        /// <summary>
        /// Holds the channel list of the moving node for each channel panel item between the two
        /// address-change events. Only the first list found per item is kept.
        /// </summary>
        private Dictionary<MasterChannelPanelItem, List<Channel>> _channelAddrChangeDictionary = new Dictionary<MasterChannelPanelItem, List<Channel>>();

        #region Constructors

        public MasterControlPanelManager()
        {
			_availableControlPanels = new List<MasterControlPanelType>();
			_availableMonitorPanels = new List<MasterControlPanelType>();
            _panels = new Dictionary<string, MasterControlPanelItem>();
            _instance = this;

            // Makes this instance the application-wide notification target, so constructing a
            // second manager replaces the first in both places.
            TeltaNexApplication.MasterPanelNotification = this;
        }

        #endregion

        #region Localy Declared Size

        /// <summary>
        /// Must run once after construction for node removal and address changes to reach the
        /// panels. Calling it again subscribes each handler a second time, so each event would be
        /// handled twice.
        /// </summary>
        public void Initialize()
        {
            NodeCollectionManager.Instance.NodeRemoving += new NodeEventDelegate(NCM_NodeRemoving);
            NodeCollectionManager.Instance.NodeAddressChanging += new NodeAddressChangingHandler(NCM_NodeAddressChanging);
            NodeCollectionManager.Instance.NodeAddressChanged += new NodeAddressChangedHandler(NCM_NodeAddressChanged);
        }

        #endregion

        #region Properties
        
        public static MasterControlPanelManager Instance
        {
            get 
            {
                if (_instance == null)
                    _instance = new MasterControlPanelManager();
                return _instance;
            }
        }
        
        #region ISupportPanelEnumeration Members

        /// <summary>
        /// Parses every stored key back into a FormId, in dictionary enumeration order.
        /// </summary>
        public List<FormId> FormIds
        {
            get
            {
                List<FormId> formIds = new List<FormId>();
                foreach (KeyValuePair<string, MasterControlPanelItem> pair in _panels)
                {
                    formIds.Add(FormId.FromString(pair.Key));
                }
                return formIds;
            }
        }

        /// <summary>
        /// Despite the property name, this returns each panel's display Name, not its key. The list
        /// is a fresh snapshot, safe to hold while panels are added or removed.
        /// </summary>
        public List<string> PanelIds
        {
            get
            {
                List<string> formIds = new List<string>();
                foreach (KeyValuePair<string, MasterControlPanelItem> pair in _panels)
                {
                    formIds.Add(pair.Value.Name);
                }
                return formIds;
            }
        }

        public int PanelCount
        {
            get { return _panels.Count; }
        }

        #endregion


        #endregion
        #region Public

        /// <summary>
        /// If CreateNewMCPKey returns null because all 256 keys are in use, the overload below does
        /// nothing and the panel is dropped without an event.
        /// </summary>
        public void AddPanel(MasterControlPanelItem panel)
        {
            AddPanel(panel, CreateNewMCPKey());
        }

        public void AddPanel(MasterControlPanelItem panel, FormId newKey)
        {
            // A null key or a key already present leaves the registry unchanged and raises no
            // PanelAdded.
            if (newKey != null && !_panels.ContainsKey(newKey.ToString()))
            {
                _panels.Add(newKey.ToString(), panel);
                if (PanelAdded != null)
                    PanelAdded(panel.Name);
            }
        }

        public void RemovePanel(string panelName)
        {
            // When no panel has this name, GetFormId yields FormId(0,0,0). Its string matches a
            // key only if a panel was explicitly stored under that id.
            FormId key = GetFormId(panelName);
            if (_panels.ContainsKey(key.ToString()))
            {
                if (PanelRemoving != null)
                    PanelRemoving(panelName);
                _panels.Remove(key.ToString());
                if (PanelRemoved != null)
                    PanelRemoved(panelName);
            }
        }

        /// <summary>
        /// Adds Node to panel nodes
        /// </summary>
        public void AddDevices(string panelId, List<ushort> nodesToAdd)
        {
            // Each address goes through AddNodeToPanel, which skips unknown addresses, duplicates
            // and missing panels without reporting them.
            foreach (ushort node in nodesToAdd)
            {
                AddNodeToPanel(panelId, node);
            }
			if (PanelChanged != null)
				PanelChanged(panelId); 
        }

        /// <summary>
        /// Removes Node from panel nodes
        /// </summary>

        public void RemoveDevices(string panelId, List<ushort> nodesToRemove)
        {
            bool otp = GetPanel(panelId).IsAutoGenerated;
            foreach (ushort node in nodesToRemove)
            {
                RemoveNodeFromPanel(panelId, node);
            }
            // The panel was removed along the way and PanelRemoved has already announced it, so no
            // PanelChanged follows for a name that no longer exists.
            if (otp && !Contains(panelId))  // Looks Like RemoveNodeFromPanel deleted MasterControlPanelitem Reference
                return;

            if (PanelChanged != null)
                PanelChanged(panelId);
        }


        /// <summary>
        /// Resolves the panel by name and the node by address; silently does nothing if either is
        /// missing or the node is already on the panel.
        /// </summary>
        private void AddNodeToPanel(string panelName, ushort nodeAddress)
        {
            FormId key = GetFormId(panelName);
            if (_panels.ContainsKey(key.ToString()))
            {
                MasterControlPanelItem item = _panels[key.ToString()];
                Node node = NodeCollectionManager.Instance.GetNodeByAddress(nodeAddress);
                if (item != null && node != null)
                {
                    if (PanelAlredyContainsNode(item, node))
                        return;
                    // Channel panels store a PanelNodeChannel with the panel type's default
                    // channels, so a throwaway instance of the registered panel class is created
                    // just to ask for them. If that instance cannot be created or is not a
                    // MasterChannelPanel, the node is not added.
                    if (item is MasterChannelPanelItem)
                    {
                        Controls.MasterChannelPanel mcp = GetPanelInstance(GetTypeFromPanel(item)) as MasterChannelPanel;
                        if (mcp != null)
                        {
                            Controls.MasterControlPanel panelBase = GetPanelInstance(GetTypeFromPanel(item));
							List<Channel> devCh = ((MasterChannelPanel)panelBase).GetDefaultChannels();
							PanelNodeChannel pnc = new PanelNodeChannel(node.Name, node.ClassName, node.ClassID, node.Address, devCh);
                            item.Nodes.Add(pnc);
                        }
                    }
                    else if (item != null)
                    {
                        item.AddNode(nodeAddress);
                    }
                }
            }
        }

        /// <summary>
        /// A node counts as present only when address, class id and class name all match, so the
        /// same address with a different class can be added again.
        /// </summary>
        private bool PanelAlredyContainsNode(MasterControlPanelItem panel, Node node)
        {
            foreach (PanelNode pn in panel.Nodes)
            {
                if (pn.Address == node.Address &&
                    pn.ClassID == node.ClassID &&
                    pn.ClassName == node.ClassName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only the first PanelNode matching the address is removed, even if several match.
        /// </summary>
        private void RemoveNodeFromPanel(string panelName, ushort nodeAddress)
        {
            FormId key = GetFormId(panelName);
            if (_panels.ContainsKey(key.ToString()))
            {
                MasterControlPanelItem item = _panels[key.ToString()];
                PanelNode temp = null;
                foreach (PanelNode pn in item.Nodes)
                {
                    if (pn.IsNodeEqual(nodeAddress))
                    {
                        temp = pn;
                        break;
                    }
                }
                if (temp != null)
                    item.Nodes.Remove(temp);

                // An automatically generated panel that gets down to one node is removed
                if (item.IsAutoGenerated && item.Nodes.Count <= 1)
                {
                    MasterPanelPresenter.Instance.ClosePanels(item.Name);
                    RemovePanel(panelName);
                }
                else if (item.Nodes.Count < 1)
                    MasterPanelPresenter.Instance.ClosePanels(item.Name);
            }
        }

        /// <summary>
        /// Both events fire for every name before anything is removed, so PanelRemoved handlers
        /// still find the panels. Names come from a snapshot, so the dictionary is not changed
        /// while it is being enumerated.
        /// </summary>
        public void ClearAll()
        {
            foreach (string name in PanelIds)
            {
                if (PanelRemoving != null)
                    PanelRemoving(name);
                if (PanelRemoved != null)
                    PanelRemoved(name);
            }
            _panels.Clear();
        }

        /// <summary>
        /// Creates an instance of the type's class with no constructor arguments. A missing
        /// assembly, a failed cast or any other exception is logged and turns into a null result.
        /// </summary>
        public MasterControlPanel GetPanelInstance(MasterControlPanelType type)
        {
            try
            {
                Assembly panelAssembly = AssemblyLoader.GetAssembly(type.DllName);
                if (panelAssembly == null)
                {
                    throw new Exception("Could not find Assembly for '" + type.DllName + "'.\r\nAre you missing a dll?");
                }
                MasterControlPanel Instance = (MasterControlPanel)panelAssembly.CreateInstance(type.AssemblyClassName, false,
                          BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance,
                          null, null, null, null);
                return Instance;
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
            }
            return null;
        }

        /// <summary>
        /// Returns the form fully initialized
        /// Shouldn't be called until the Form is ready to be initialized (i.e shortly before opening)
        /// </summary>
        public FormProxy GetFormProxy(string panelName)
        {
            // GetFormId returns a non-null id even for unknown names, so the IsEmpty test is what
            // routes an unknown name to the logged fault below.
            FormId formId = GetFormId(panelName);
            if (formId != null && !formId.IsEmpty)
            {
                return GetFormProxy(formId);
            }
            string msg = string.Format("Failed to find master control panel with the name of {0}.", panelName);
            TeltaNexLog.Log(0,
                                      logType.Fault,
                                      logCategory.Configuration,
                                      logPriority.Major,
                                      DateTime.Now,
                                      "Master Control Panel Not Found",
                                      msg);
            return null;
        }

        /// <summary>
        /// Builds a fresh form for a stored panel or for a child form of one. Returns null, after a
        /// warning box or a log entry, when the panel has no nodes, none of its nodes is connected,
        /// its class is not registered, or creation throws. The message boxes mean it must be
        /// called on the UI thread.
        /// </summary>
        public FormProxy GetFormProxy(FormId formId)
        {
            try
            {
                FormId parentId = formId;
                // Type 2 marks a child form id. It is resolved to the parent panel's key; when no
                // parent matches, the child id itself is looked up and normally not found.
                if(formId.Type == 2)
                    parentId = MapChildToParent(formId);
                string key = parentId.ToString();
                if (_panels.ContainsKey(key))
                {
                    MasterControlPanelItem item = _panels[key];
                    if (item == null)
                        return null;

                    if (item.Nodes.Count == 0)
                    {
                        MessageBox.Show("There are no devices currently assigned to your Master Control Panel. \r\n\r\nYou must add some devices to the panel to activate it. ",
                            "Master Control Panel Warning",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return null;
                    }

                    bool hasAConnectedDevice = false;
                    // At least one assigned node has to resolve to a live Node through GetNode,
                    // otherwise the panel would open with nothing to control.
                    foreach (PanelNode node in item.Nodes)
                    {
                        Node cNode = node.GetNode();
                        if (cNode != null)
                        {
                            hasAConnectedDevice = true;
                            break;
                        }
                    }
                    if (!hasAConnectedDevice)
                    {
                        MessageBox.Show("There are no devices connected to this Master Panel.",
                            "No Devices Connected!",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return null;
                    }

                    Assembly panelAssembly = FindAssembly(item);

                    if(panelAssembly == null)
                        throw new Exception("Could not find Assembly for class '" + item.MasterPanelClass + "'.\r\nAre you missing a dll?");
                    object[] cArgs = item.GetConstructorArgs();

                    // Unlike GetPanelInstance, this passes the item's own constructor arguments,
                    // so the panel class must have a constructor matching them.
                    MasterControlPanel temp = (MasterControlPanel)panelAssembly.CreateInstance(item.MasterPanelClass, false,
                              BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance,
                              null, cArgs, null, null);
                    if (temp != null)
                    {
                        // For a child id, the parent panel instance is asked to build the child
                        // form. If FormFactory returns null, the parent instance itself is
                        // returned under the child id.
                        if (parentId != formId)
                        {
                            MasterControlPanel parent = temp.FormFactory(formId);
                            if (parent != null)
                                temp = parent;
                        }
                        else
                        {
                            // Only top-level forms are subscribed to rename notifications. The
                            // loop then pushes the current name to every already-subscribed form
                            // whose FormId equals the requested id.
                            temp.NameChanged(item.Name);
                            temp.PanelName = item.Name;
                            MasterControlPanelNameChanged += new NotifyPanelNameChangedHandler(temp.NameChanged);
                            if (MasterControlPanelNameChanged != null)
                            {
                                foreach (NotifyPanelNameChangedHandler pnch in MasterControlPanelNameChanged.GetInvocationList())
                                {
                                    if (pnch.Target is MasterControlPanel && ((MasterControlPanel)pnch.Target).FormId == formId)
                                    {
                                        pnch.Invoke(item.Name);
                                    }
                                }
                            }
                        }
                        IPanelContainer ipi = item as IPanelContainer;
                        if (ipi != null)
                        {
                            temp.IsAutoGenerated = ipi.IsAutoGenerated;
                            temp.PanelContainerType = ipi.PanelContainerType;
                        }

                        // The form and its proxy carry the requested id, which is the child id
                        // for child forms.
                        temp.FormId = formId;
                        // The proxy is always created with NotFixed availability and the Custom
                        // form type.
                        FormProxy fp = new FormProxy(temp, formId, new FormsAvailable((byte)FormSigAvailability.NotFixed), FormTypes.Custom);
                        return fp;
                    }
                }
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
            }
            return null;
        }

        /// <summary>
        /// Exact key match with no child-to-parent mapping, unlike Contains(FormId).
        /// </summary>
        public bool FormExists(FormId formId)
        {
            return _panels.ContainsKey(formId.ToString());
        }

        /// <summary>
        /// Linear search by display name that returns the first match. It never returns null: an
        /// unknown name yields FormId(0,0,0).
        /// </summary>
        public FormId GetFormId(string panelName)
        {
            foreach (KeyValuePair<string, MasterControlPanelItem> pair in _panels)
            {
                if (pair.Value.Name == panelName)
                {
                    return FormId.FromString(pair.Key);
                }
            }
            return new FormId(0, 0, 0);
        }

        public string GetPanelName(FormId formId)
        {
            string id = formId.ToString();
            if (_panels.ContainsKey(id))
            {
                MasterControlPanelItem item = _panels[id];
                return item.Name;
            }
            return null;
        }

        /// <summary>
        /// Removing a freshly created delegate for the same target and method takes off the one
        /// added in GetFormProxy, because delegate equality compares target and method.
        /// </summary>
        public void RemoveReferences(object o)
        {
            MasterControlPanel panel = o as MasterControlPanel;
            if (panel != null)
            {
                MasterControlPanelNameChanged -= new NotifyPanelNameChangedHandler(panel.NameChanged);
            }
        }

        /// <summary>
        /// Maps a child id to its parent first, so a child form id counts as contained when its
        /// parent panel is registered.
        /// </summary>
        public bool Contains(FormId panelId)
        {
            FormId parentId = MapChildToParent(panelId);
            return _panels.ContainsKey(parentId.ToString());
        }

        public bool Contains(string name)
        {
            FormId id = GetFormId(name);
            if (id == null || id.IsEmpty)
                return false;
            return _panels.ContainsKey(id.ToString());
        }

        /// <summary>
        /// With the flags fixed as below, only the space branch runs and doNameCopy has no effect.
        /// Example: base "Panel" with "Panel" and "Panel 1" taken tries "Panel 1", then returns
        /// "Panel 2". Comparison is case-sensitive and covers reserved names as well as existing
        /// panel names.
        /// </summary>
        public string GenerateNewPanelName(string nameBase, bool doNameCopy, List<string> reservedNames)
        {
            bool useBrackets = false;
            bool useSpace = true;

            List<string> panelNames = new List<string>();
            if(reservedNames != null && reservedNames.Count > 0)
                panelNames.AddRange(reservedNames);
            if (_panels.Count > 0)
            {
                foreach (KeyValuePair<string, MasterControlPanelItem> pair in _panels)
                {
                    panelNames.Add(pair.Value.Name);
                }
            }
            int id = 0;
            string newName = nameBase;
            while (foundInPanelList(newName, panelNames))
            {
                id++;
                if (useBrackets)
                {
                    newName = TeltaNexCommon.SetNumberInBrackets(newName, id);
                }
                else if (useSpace)
                {
                    newName = string.Format("{0} {1}", nameBase, id.ToString());
                }
                else
                {
                    newName = string.Format("{0}{1}", nameBase, id.ToString());
                }
            }
            return newName;
        }

        private bool foundInPanelList(string searchName, List<string> panelNames)
        {
            foreach (string panelName in panelNames)
            {
                if (panelName == searchName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first unused key among the 256 candidates, for example the third candidate
        /// when the first two are taken, or null after logging a fault once 256 panels exist.
        /// </summary>
        private FormId CreateNewMCPKey()
        {
            if ((_panels.Count + 1) > MAX_MCP_PARENT_ID_VALUE)
            {
                TeltaNexLog.Log(0,
                                    logType.Fault, 
                                    logCategory.Configuration,
                                    logPriority.Medium,
                                    DateTime.Now,
                                    "Master Control Panel", 
                                    "Could not create a unique master panel id");
                return null;
            }
            for (uint i = 0; i < MAX_MCP_PARENT_ID_VALUE; i++)
            {
                FormId key = new FormId(0, 1, (0x000000ff & i));
                if (!_panels.ContainsKey(key.ToString()))
                    return key;
            }
            TeltaNexLog.Log(0,
                                    logType.Fault, 
                                    logCategory.Configuration,
                                    logPriority.Medium,
                                    DateTime.Now,
                                    "Master Control Panel", 
                                    "Could not create a unique master panel id");
            return null;
        }

        /// <summary>
        /// A panel qualifies when its registered type supports the node's NodeManager class id and
        /// none of its nodes already has this address.
        /// </summary>
        public List<MasterControlPanelItem> GetPanelsThatCanAddNode(Node node)
        {
            List<MasterControlPanelItem> panelsCanAdd = new List<MasterControlPanelItem>();
            foreach (KeyValuePair<string, MasterControlPanelItem> pair in _panels)
            {
                bool alredyContains = false;
                MasterControlPanelType panelType = GetTypeFromPanel(pair.Value);
                if (IsNodeCompatible(node, panelType))
                {
                    foreach (PanelNode pn in pair.Value.Nodes)
                    {
                        if (pn.IsNodeEqual(node.Address))
                        {
                            alredyContains = true;
                            break;
                        }
                    }
                    if (!alredyContains)
                        panelsCanAdd.Add(pair.Value);
                }
            }
            return panelsCanAdd;
        }

        /// <summary>
        /// Lists each panel once, whichever of its nodes matches the address.
        /// </summary>
        public List<MasterControlPanelItem> GetPanelsThatCanRemoveNode(Node node)
        {
            List<MasterControlPanelItem> panelsCanRemove = new List<MasterControlPanelItem>();
            foreach (KeyValuePair<string, MasterControlPanelItem> pair in _panels)
            {
                foreach (PanelNode pn in pair.Value.Nodes)
                {
                    if (pn.IsNodeEqual(node.Address))
                    {
                        panelsCanRemove.Add(pair.Value);
                        break;
                    }
                }
            }
            return panelsCanRemove;
        }

    	/// <summary>
    	/// Compares against the class id of the node's NodeManager, not the node's own ClassID.
    	/// </summary>
    	public bool IsNodeCompatible(Node node, MasterControlPanelType panelType)
    	{
            return panelType.SupportedNodes.Contains(node.NodeManager.ClassID);
    	}

		/// <summary>
		/// Returns an empty list for null or empty input. Nodes without a NodeManager are ignored;
		/// if that leaves no class ids, MATCH_ALL returns every panel of the chosen genus.
		/// </summary>
		public List<MasterControlPanelType> FindCompatiblePanels(List<Node> nodes, SupportedNodes.PanelGenus genus, CompatablePanelMatch matchType)
        {
            List<MasterControlPanelType> panels = new List<MasterControlPanelType>();
			
            if (nodes == null || nodes.Count == 0)
                return panels;

            List<ushort> classes = new List<ushort>();
            foreach (Node node in nodes)
            {
                if (node.NodeManager != null)
                {
                    // MATCH_ONE keeps duplicate class ids, so several nodes of one class each
                    // count toward the match total. MATCH_ALL keeps each class only once.
                    if(matchType == CompatablePanelMatch.MATCH_ONE || !classes.Contains(node.NodeManager.ClassID)) 
                        classes.Add(node.NodeManager.ClassID);
                }
            }

			List<MasterControlPanelType> pl = genus == SupportedNodes.PanelGenus.CONTROL ? _availableControlPanels : _availableMonitorPanels;
            Dictionary<MasterControlPanelType, int> controlPanelMatchCount = new Dictionary<MasterControlPanelType, int>();
			foreach (MasterControlPanelType cpType in pl)
            {
                bool supportsAll = true;
                foreach (ushort cls in classes)
                {
                    if (!cpType.SupportedNodes.Contains(cls))
                    {
                        supportsAll = false;
                    }
                    else if (matchType == CompatablePanelMatch.MATCH_ONE)
                    {
                        // A MATCH_ONE panel is listed once it supports at least two entries.
                        // Example: classes [A, A, B] with a panel supporting only A reach a count
                        // of 2 and list it, while a single supported entry never does.
                        if (!controlPanelMatchCount.ContainsKey(cpType))
                        {
                            controlPanelMatchCount.Add(cpType, 1);
                        }
                        else
                        {
                            controlPanelMatchCount[cpType]++;
                            if(controlPanelMatchCount[cpType] > 1 && !panels.Contains(cpType))
                                panels.Add(cpType);
                        }
                    }
                }
                // MATCH_ALL requires support for every collected class. MATCH_ONE results are
                // added inside the loop instead.
                if (supportsAll && matchType == CompatablePanelMatch.MATCH_ALL)
                    panels.Add(cpType);
            }
            return panels;
        }

        /// <summary>
        /// Returns the first panel whose display name matches exactly, or null.
        /// </summary>
        public MasterControlPanelItem GetPanel(string panelName)
        {
            foreach (KeyValuePair<string, MasterControlPanelItem> pair in _panels)
            {
                if (panelName == pair.Value.Name)
                    return pair.Value;
            }
            return null;
        }

        /// <summary>
        /// Exact key lookup with no child mapping; null for a null or unknown id.
        /// </summary>
        public MasterControlPanelItem GetPanel(FormId panelId)
        {
            return (panelId != null && _panels.ContainsKey(panelId.ToString())) ? _panels[panelId.ToString()] : null;
        }

        public MasterControlPanelType GetTypeFromPanel(MasterControlPanelItem panel)
        {
            return GetTypeFromPanelClass(panel.MasterPanelClass);
        }

        /// <summary>
        /// Returns null when the class was never registered through AddMasterControlPanel or
        /// AddMasterMonitorPanel.
        /// </summary>
        public MasterControlPanelType GetTypeFromPanelClass(string panelClass)
        {
            foreach (MasterControlPanelType panelType in _availableControlPanels)
            {
                if (panelType.AssemblyClassName == panelClass)
                    return panelType;
            }
            foreach (MasterControlPanelType panelType in _availableMonitorPanels)
            {
                if (panelType.AssemblyClassName == panelClass)
                    return panelType;
            }
            return null;
        }

        public MasterControlPanelType GetPanelTypeFromId(FormId panelId)
        {
            return (panelId != null && _panels.ContainsKey(panelId.ToString())) ? GetTypeFromPanel(_panels[panelId.ToString()]) : null;
        }

		/// <summary>
		/// Same search order as GetTypeFromPanelClass. Null means the class is unregistered or
		/// AssemblyLoader could not supply the assembly.
		/// </summary>
		public Assembly FindAssembly(MasterControlPanelItem item)
		{
				foreach(MasterControlPanelType panelType in _availableControlPanels)
				{
					if(panelType.AssemblyClassName == item.MasterPanelClass)
						return AssemblyLoader.GetAssembly(panelType.DllName);
				}
                foreach (MasterControlPanelType panelType in _availableMonitorPanels)
                {
                    if (panelType.AssemblyClassName == item.MasterPanelClass)
                        return AssemblyLoader.GetAssembly(panelType.DllName);
                }
			return null;
		}

        #endregion
        #region Xml parsing
        /// <summary>
        /// Keys are not read from the XML: each parsed panel gets the next free generated key in
        /// reading order. Clearing here raises no removal events, unlike ClearAll.
        /// </summary>
        public void FromXml(XmlReader r, bool keepExistingPanels)
        {
            if (!keepExistingPanels)
                _panels.Clear();
            // A self-closing element has no children and no separate end element, so the loop
            // below must not run for it.
            if (r.IsEmptyElement)
                return;

            // Reads until the closing MasterControlPanels element or the end of input. Elements
            // other than the two panel kinds are skipped.
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    switch (r.Name)
                    {
                        case "MasterControlPanel":
                            MasterControlPanelItem mcpItem = new MasterControlPanelItem(r);
                            AddPanel(mcpItem);
                            break;
						case "MasterChannelPanel":
							MasterChannelPanelItem mccItem = new MasterChannelPanelItem(r);
							AddPanel(mccItem);
							break;
                    }
                }
                else if (r.NodeType == XmlNodeType.EndElement && r.Name == "MasterControlPanels")
                {
                    break;
                }
            }
        }
        #endregion

        #region Panel / Node assembly managment
        /// <summary>
        /// No duplicate check: registering a type twice makes FindCompatiblePanels able to return
        /// it twice.
        /// </summary>
        public void AddMasterControlPanel(MasterControlPanelType panelType)
		{
            _availableControlPanels.Add(panelType);
		}
        public void AddMasterMonitorPanel(MasterControlPanelType panelType)
        {
            _availableMonitorPanels.Add(panelType);
        }
        #endregion

        #region ISupportPanelsModel Members

        /// <summary>
        /// Like PanelIds, these model members return display names; the rest delegate to the
        /// lookups above.
        /// </summary>
        public List<string> MasterPanelIds
        {
            get { return PanelIds; }
        }

        public List<string> GetMasterPanelNames()
        {
            return PanelIds;
        }

        public string GetMasterPanelName(FormId formId)
        {
            return GetPanelName(formId);
        }

        public FormId GetMasterPanelFormId(string panelName)
        {
            return GetFormId(panelName);
        }

        public FormProxy GetMasterPanelFormProxy(FormId formId)
        {
            return GetFormProxy(formId);
        }

        /// <summary>
        /// Each root node is listed at most once, because the inner loop stops at the first
        /// supported class id.
        /// </summary>
        public List<Node> GetCompatibleNodes(MasterControlPanelType type)
        {
            List<Node> nodes = new List<Node>();
            foreach (Node node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                foreach (ushort cls in type.SupportedNodes)
                {
                    if (cls == node.NodeManager.ClassID)
                    {
                        nodes.Add(node);
                        break;
                    }
                }
            }
            return nodes;
        }

        #endregion

        /// <summary>
        /// Only forms whose FormId equals this key get the new name directly. PanelRenamed then
        /// fires with the old and new names. An unknown id changes nothing.
        /// </summary>
        internal void RenamePanel(FormId formId, string newName)
        {
            if (_panels.ContainsKey(formId.ToString()))
            {
                MasterControlPanelItem item = _panels[formId.ToString()];
                string oldName = item.Name;
                item.Name = newName;
                if (MasterControlPanelNameChanged != null)
                {
                    foreach (NotifyPanelNameChangedHandler pnch in MasterControlPanelNameChanged.GetInvocationList())
                    {
                        if (pnch.Target is MasterControlPanel && ((MasterControlPanel)pnch.Target).FormId == formId)
                        {
                            pnch.Invoke(newName);
                        }
                    }
                }

                if (PanelRenamed != null)
                    PanelRenamed(oldName, newName);
            }
        }

        /// <summary>
        /// Access is checked against the parent panel's key, so a child form inherits its parent's
        /// permission.
        /// </summary>
        public bool IsAllowedToActivate(FormId formId)
        {
            FormId parentId = MapChildToParent(formId);
            return CheckPoint.IsAllowedCustomPanelAccess(parentId.ToString());
        }

        /// <summary>
        /// For a type-2 id, bits 16 to 23 of the ID are compared with the low byte of each stored
        /// key's ID. Example: a child ID of 0x00030005 gives 3 and matches the key whose ID ends in
        /// 0x03. The last match wins; with no match, or for other types, the input comes back
        /// unchanged.
        /// </summary>
        private FormId MapChildToParent(FormId idToMap)
        {
            FormId parentId = idToMap;
            if (idToMap.Type == 2)
            {
                uint idOfInterest = (idToMap.ID & 0x00FF0000) >> 16;
                foreach (KeyValuePair<string, MasterControlPanelItem> pair in _panels)
                {
                    uint possibleParentIdValue = FormId.FromString(pair.Key).ID & 0x000000FF;
                    if (possibleParentIdValue == idOfInterest)
                    {
                        parentId = FormId.FromString(pair.Key);
                    }
                }
            }
            return parentId;
        }

        public bool IsChildOfMasterPanel(FormId childId, FormId possibleParent)
        {
            FormId parent = MapChildToParent(childId);
            return parent == possibleParent;
        }

        /// <summary>
        /// False when mapping leaves the id unchanged, meaning it is not a child id or no parent
        /// panel matched.
        /// </summary>
        public bool IsChildOfMasterPanel(FormId childId)
        {
            FormId parent = MapChildToParent(childId);
            return (parent == null || parent == childId) ? false : true;
        }

        /// <summary>
        /// Affected panels are collected first because RemoveDevices can remove panels, and
        /// changing _panels while enumerating its Values would throw.
        /// </summary>
        private void NCM_NodeRemoving(Node n)
        {
            Dictionary<string, List<ushort>> panels = new Dictionary<string, List<ushort>>();
            foreach (MasterControlPanelItem item in _panels.Values)
            {
                if (item.IsAttachedToNode(n.Address))
                {
                    if (panels.ContainsKey(item.Name))
                    {
                        panels[item.Name].Add(n.Address);
                    }
                    else
                    {
                        List<ushort> nodes = new List<ushort>();
                        nodes.Add(n.Address);
                        panels.Add(item.Name, nodes);
                    }
                }
            }

            foreach (KeyValuePair<string, List<ushort>> pair in panels)
            {
                RemoveDevices(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Called before actual state change 
        /// </summary>
        private void NCM_NodeAddressChanging(ushort nodeAddressOld, ushort nodeAddressNew)
        {
            // First phase: each attached panel drops the old address and is parked under it, and
            // channel panels also park the node's channel list, so the next phase can reattach
            // with the same channels.
            foreach (MasterControlPanelItem item in _panels.Values)
            {
                if (item.IsAttachedToNode(nodeAddressOld))
                {
                    MasterChannelPanelItem mcpItem = item as MasterChannelPanelItem;
                    if (mcpItem != null)
                    {
                        foreach (PanelNode temp in mcpItem.Nodes)
                        {
                            PanelNodeChannel tempChan = temp as PanelNodeChannel;
                            if (tempChan != null && temp.IsNodeEqual(nodeAddressOld))
                            {
                                if (!_channelAddrChangeDictionary.ContainsKey(mcpItem))
                                    _channelAddrChangeDictionary.Add(mcpItem, tempChan.Channels);
                            }
                        }
                    }
                    item.RemoveNode(nodeAddressOld);
                    if (_addressChangeDictionary.ContainsKey(nodeAddressOld))
                    {
                        _addressChangeDictionary[nodeAddressOld].Add(item);
                    }
                    else
                    {
                        List<MasterControlPanelItem> items = new List<MasterControlPanelItem>();
                        items.Add(item);
                        _addressChangeDictionary.Add(nodeAddressOld, items);
                    }
                }
            }
        }

        /// <summary>
        /// Called after address change on node is complete
        /// </summary>
        private void NCM_NodeAddressChanged(ushort nodeAddressOld, ushort nodeAddressNew)
        {
            // Second phase: parked panels get the node back under its new address, with the saved
            // channels for channel panels, and any open panel is relaunched to pick up the change.
            // Without a preceding changing event, nothing is parked and this does nothing.
            if (_addressChangeDictionary.ContainsKey(nodeAddressOld))
            {
                foreach (MasterControlPanelItem item in _addressChangeDictionary[nodeAddressOld])
                {
                    MasterChannelPanelItem mcpItem = item as MasterChannelPanelItem;
                    if (mcpItem != null)
                    {
                        mcpItem.AddNode(nodeAddressNew, _channelAddrChangeDictionary[mcpItem]);
                        _channelAddrChangeDictionary.Remove(mcpItem);
                    }
                    else
                    {
                            item.AddNode(nodeAddressNew);
                    }
                    if (MasterPanelPresenter.Instance.IsPanelActivated(item.Name))
                        MasterPanelPresenter.Instance.RelaunchPanel(item.Name);
                }
                // Clearing the entry lets a later change away from the same old address start with
                // an empty list.
                _addressChangeDictionary.Remove(nodeAddressOld);
            }
        }
    }
}
