/*
 * Presents the master control panels through a singleton presenter that sits between a panel model
 * (MasterControlPanelManager), a view and a host form, forwarding panel add, remove, rename,
 * device and activation requests to them. Initialize must run before most methods, because it
 * supplies those three collaborators and wires the model's panel events to the view. Adding,
 * removing and renaming panels can record undo commands with Caretaker.Instance. The nested
 * commands replay through MasterControlPanelManager.Instance or through presenter methods that
 * record nothing. Node-collection renames arrive through an event subscribed in the constructor
 * and become panel renames.
 */
using System;
using System.Collections.Generic;
using TELTANEX.VALRIBEX.TeltaNexApp;
using TELTANEX.VALRIBEX.TeltaNexEventLog;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.SAEngine.Undo;
using TELTANEX.VALRIBEX.Storage;
namespace TELTANEX.VALRIBEX.Components
{
    public class MasterPanelPresenter : IDisplayMasterPanel
    {
        #region Data Members

        /// <summary>
        /// These are set only by Initialize and stay null until then. Guarded methods return early,
        /// false or null without them, while unguarded ones such as Contains, AddDevices and
        /// GetTypeFromPanelClass need Initialize first.
        /// </summary>
        MasterControlPanelManager _panelModel;
        Interfaces.IMasterPanelsView _panelView;
        IAdvancedHostForm _panelSupport;

        #endregion
        #region Constructor
        /// <summary>
        /// The singleton slot is written by the private constructor itself and read by Instance and
        /// by the collection rename handler.
        /// </summary>
        static MasterPanelPresenter _instance;

        private MasterPanelPresenter()
        {
            _instance = this;

            // The subscription is made once, at construction. If NodeCollectionManager.Instance is
            // null at that moment, this presenter receives no collection rename events.
            if (NodeCollectionManager.Instance != null)
            {
                NodeCollectionManager.Instance.NodeCollectionNameChanged += new NodeCollectionNameChangedDelegate(_instance.Instance_NodeCollectionNameChanged);
            }
        }
        #endregion
        /// <summary>
        /// Each read also republishes the instance to TeltaNexApplication, so that slot always
        /// points at the live presenter.
        /// </summary>
        public static MasterPanelPresenter Instance
            {
                get
                {
                    if (_instance == null)
                    {
                        _instance = new MasterPanelPresenter();
                    }
                    //We always need to reset the MasterPanelPresenter to make sure
                    //we are working with the most recent instance
                    TeltaNexApplication.IDisplayMasterPanel = _instance;
                    return _instance;
                }
            }

        #region Methods
        public void Initialize(Interfaces.IMasterPanelsView panelView, MasterControlPanelManager model, IAdvancedHostForm panelSupport)
        {
            _panelModel = model;
            _panelView = panelView;
            _panelSupport = panelSupport;

            // View wiring needs both model and view, while _panelSupport is stored either way. No
            // handlers are removed here, so each call adds another set of subscriptions to the
            // model passed in.
            if (_panelModel != null && _panelView != null)
            {
                _panelView.MCPPresenter = this;

                _panelModel.PanelAdded += _panelView.PanelAdded;
                _panelModel.PanelRemoving += _panelView.PanelRemoved;
                _panelModel.PanelChanged += _panelView.PanelChanged;
                _panelModel.PanelRenamed += _panelView.PanelRenamed;
            }
        }

        /// <summary>
        /// Renames the panels whose id contains the old collection name as a case-sensitive
        /// substring, swapping each occurrence of that name inside the id. For example, with old
        /// name Lab and new name Bench, panel id Lab Overview becomes Bench Overview.
        /// </summary>
        void Instance_NodeCollectionNameChanged(string oldPathName, string newPathName)
        {
            string collectionName = NodeCollectionManager.GetName(oldPathName);

            if (String.IsNullOrEmpty(collectionName))
            {
                return;
            }

            //figure out which panels we need to update
            var panelsWithOldName = _instance._panelModel.PanelIds.FindAll(
                (name => name.Contains(collectionName)));

            if (panelsWithOldName.Count < 1)
            {
                return;
            }

            //figure out what the new collection name is
            string newCollectionName = NodeCollectionManager.GetName(newPathName);

            if (String.IsNullOrEmpty(newCollectionName))
            {
                return;
            }

            panelsWithOldName.ForEach(
                oldName =>
                {
                    // Regex.Escape makes the old name match literally, so characters such as . or
                    // ( in a collection name are not read as pattern syntax; every match in the id
                    // is replaced.
                    string newName = System.Text.RegularExpressions.Regex.Replace(
                        oldName, System.Text.RegularExpressions.Regex.Escape(collectionName), newCollectionName);

                    // Each panel goes through RenamePanel, so each rename records its own
                    // UndoRename step.
                    RenamePanel(oldName, newName);
                });
        }

        /// <summary>
        /// Without a model from Initialize, nothing is added and nothing is recorded.
        /// </summary>
        public void AddPanel(MasterControlPanelItem panel)
        {
            if (_panelModel != null)
            {
                _panelModel.AddPanel(panel);
                // The undo step is recorded after the add and reads the form id back from the
                // model by the panel's name, so it stores the id the model holds for that name
                // once the panel is in.
                CreateUndoAdd(panel);
            }
        }

        /// <summary>
        /// Unlike AddPanel, this has no null check on the model, so it needs Initialize first.
        /// </summary>
        public void CreateUndoAdd(MasterControlPanelItem panel)
        {
            Caretaker.Instance.Add(
                new UndoAdd(this, panel,
                    _panelModel.GetMasterPanelFormId(panel.Name)));
        }

        /// <summary>
        /// Both the model and the host are needed; without either, nothing happens.
        /// </summary>
        public void RemovePanel(string panelName)
        {
            if (_panelModel == null || _panelSupport == null)
            {
                return;
            }

            FormId formId = _panelModel.GetFormId(panelName);

            // The form is closed and an UndoDelete is recorded only when the name maps to a
            // non-empty form id. Otherwise the panel is still removed from the model, but no undo
            // step is kept.
            if (formId != null && !formId.IsEmpty)
            {
                _panelSupport.CloseForm(formId, true, true);

                // The panel object is read before the model removes it, so the undo step holds the
                // item it needs in order to re-add it.
                MasterControlPanelItem panel = _panelModel.GetPanel(formId);

                Caretaker.Instance.Add(
                new UndoDelete(this, panel, formId));
            }

            _panelModel.RemovePanel(panelName);
        }

        /// <summary>
        /// A name with no form id is ignored and records no undo step.
        /// </summary>
        public void RenamePanel(string oldName, string newName)
        {
            FormId formId = _panelModel.GetMasterPanelFormId(oldName);

            if (formId != null)
            {
                RenamePanel(formId, oldName, newName);
            }
        }
        /// <summary>
        /// The undo step is recorded even when no model is set, in which case nothing was actually
        /// renamed.
        /// </summary>
        internal void RenamePanel(FormId formId, string oldName, string newName)
        {
            if (_panelModel != null)
            {
                _panelModel.RenamePanel(formId, newName);
            }

            Caretaker.Instance.Add(new UndoRename(this, oldName, newName, formId));
        }

        public bool Contains(string name)
        {
            return _panelModel.Contains(name);
        }

        /// <summary>
        /// Device changes go straight to the model and record no undo step. Neither this method nor
        /// RemoveDevices checks for a missing model.
        /// </summary>
        public void AddDevices(string panelId, List<UInt16> nodesToAdd)
        {
            _panelModel.AddDevices(panelId, nodesToAdd);
        }

        public void RemoveDevices(string panelId, List<UInt16> nodesToRemove)
        {
            _panelModel.RemoveDevices(panelId, nodesToRemove);
        }

        public bool ActivatePanel(string panelName)
        {
            FormId formId = _panelModel.GetMasterPanelFormId(panelName);
            return ActivatePanel(formId);
        }

        /// <summary>
        /// Returns true only after the host accepts the proxy without throwing, and a null proxy
        /// gives false. A host that is null, or is not an ISimpleFormHost, throws inside the try;
        /// the exception is logged and the result is false.
        /// </summary>
        public bool ActivatePanel(FormId panelId)
        {
            bool retval = false;

            try
            {
                FormProxy proxy = GetMCPProxy(panelId);
                if (proxy != null)
                {
                    ((ISimpleFormHost)_panelSupport).HostForm(proxy);
                    retval = true;
                }
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
            }
            return retval;
        }
        /// <summary>
        /// Static, and reads MasterControlPanelManager.Instance rather than the presenter's model,
        /// so it works without Initialize. Returns null when no manager exists or when the lookup
        /// throws, and the exception is logged.
        /// </summary>
        public static Storage.FormProxy GetMCPProxy(FormId panelId)
        {
            if (MasterControlPanelManager.Instance == null)
            {
                return null;
            }

            try
            {
                return MasterControlPanelManager.Instance.GetFormProxy(panelId);
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
            }

            return null;
        }

        /// <summary>
        /// False when either collaborator is missing or the name has no non-empty form id;
        /// otherwise the host decides.
        /// </summary>
        public bool IsPanelActivated(string panelName)
        {
            if (_panelSupport == null || _panelModel == null)
            {
                return false;
            }

            FormId id = _panelModel.GetFormId(panelName);

            if(id == null || id.IsEmpty)
            {
                return false;
            }

            return _panelSupport.IsPanelActive(id);
        }

        /// <summary>
        /// Closes the named panel's form only if it is currently active; an inactive or unknown
        /// panel is left alone.
        /// </summary>
        public void ClosePanels(string panelName)
        {
            if (_panelSupport == null || _panelModel == null)
            {
                return;
            }

            FormId id = _panelModel.GetFormId(panelName);

            if (id != null && !id.IsEmpty)
            {
                if(_panelSupport.IsPanelActive(id))
                {
                    _panelSupport.CloseForm(id, true, true);
                }
            }
        }

        public void RelaunchPanel(string panelName)
        {
            if (_panelSupport == null || _panelModel == null)
            {
                return;
            }
            
            FormProxy fp = _panelModel.GetFormProxy(panelName);
            // Only a found proxy whose FormId.vd equals 1 is replaced in the host; any other value
            // leaves the panel as it is.
            if (fp != null && fp.FormId.vd == 1)
            {
                _panelSupport.ReplacePanel(fp);
            }
        }

        public void UpdateAndRelaunchActivePanelsByName(
            Node node, bool isNodeAdded, List<string> potentialPanelNames)
        {
            foreach (FormId formId in _panelModel.FormIds)
            {
                if (! _panelModel.GetPanel(formId).IsAutoGenerated)
                {
                    continue;
                }

                MasterControlPanelType panelType = _panelModel.GetPanelTypeFromId(formId);

                if (panelType == null || !_panelModel.IsNodeCompatible(node, panelType))
                {
                    continue;
                }

                string panelName = _panelModel.GetPanelName(formId);

                if (potentialPanelNames.Contains(panelName) &&
                    IsPanelActivated(panelName))
                {
                    // Only the node's address is passed on, in a one-item list.
                    List<UInt16> list =
                        new List<ushort>() { node.Address };

                    if (isNodeAdded)
                    {
                        AddDevices(panelName, list);
                    }
                    else
                    {
                        RemoveDevices(panelName, list);
                    }

                    // RelaunchPanel applies its own vd check, so the device change can take effect
                    // without a relaunch.
                    RelaunchPanel(panelName);
                }
            }
        }

        public TELTANEX.VALRIBEX.Controls.MasterControlPanel GetPanelInstance(MasterControlPanelType type)
        {
            return _panelModel.GetPanelInstance(type);
        }

        /// <summary>
        /// Matches nodes by class ID: a node from the root collection is included when its
        /// NodeManager.ClassID appears in type.SupportedNodes. With SupportedNodes {5, 7}, a node
        /// of class 7 is added and one of class 9 is not; order follows RootNodeCollection.
        /// </summary>
        public List<Node> GetCompatibleNodes(MasterControlPanelType type)
        {
            List<Node> nodes = new List<Node>();

            foreach (var node in NodeCollectionManager.Instance.RootNodeCollection)
            {
                foreach (ushort sup in type.SupportedNodes)
                {
                    if (sup == node.NodeManager.ClassID)
                    {
                        nodes.Add(node);
                        // Stopping at the first match means a class ID listed twice in
                        // SupportedNodes still adds the node only once.
                        break;
                    }
                }
            }

            return nodes;
        }

        public MasterControlPanelType GetTypeFromPanel(MasterControlPanelItem panel)
        {
            if (_panelModel == null)
            {
                return null;
            }

            return _panelModel.GetTypeFromPanel(panel);
        }

        public MasterControlPanelType GetTypeFromPanelClass(string panelClass)
        {
            return _panelModel.GetTypeFromPanelClass(panelClass);
        }

        /// <summary>
        /// Like GetTypeFromPanel, this returns null without a model, whereas GetTypeFromPanelClass
        /// above has no such check.
        /// </summary>
        public MasterControlPanelItem GetPanel(string panelName)
        {
            if (_panelModel == null)
            {
                return null;
            }

            return _panelModel.GetPanel(panelName);
        }

        #endregion
        #region UndoClasses

        /// <summary>
        /// Undo step for a panel addition. Execute re-adds the panel with its saved form id and
        /// then redoes the children in order. Unexecute undoes the children in reverse order before
        /// taking the panel out, so nested steps unwind last-in, first-out.
        /// </summary>
        class UndoAdd : ICommand, IComposite, IDisposable
        {
            MasterPanelPresenter _presenter;
            MasterControlPanelItem _panel;
            FormId _formId;
            List<UndoAdd> _children;

            public MasterControlPanelItem Panel { get { return _panel; } }
            public FormId FormId { get { return _formId; } }

            public UndoAdd(MasterPanelPresenter mpp,
                MasterControlPanelItem p, FormId f)
            {
                _presenter = mpp;
                _panel = p;
                _formId = f;
            }

            #region ICommand Members

            public void Execute()
            {
                // Calls the manager singleton directly, so redoing the add records no further undo
                // step.
                MasterControlPanelManager.Instance.AddPanel(_panel, _formId);

                if (_children != null)
                {
                    for (int i = 0; i < _children.Count; i++)
                    {
                        _children[i].Execute();
                    }
                }
            }

            public void Unexecute()
            {
                if (_children != null)
                {
                    for (int i = _children.Count - 1; i >= 0; i--)
                    {
                        _children[i].Unexecute();
                    }
                }

                // The model removes the panel; the presenter's RemovePanel would record another
                // undo step.
                _presenter.ClosePanels(_panel.Name);
                MasterControlPanelManager.Instance.RemovePanel(_panel.Name);
            }

            #endregion

            #region IComposite Members

            /// <summary>
            /// UpcastChild creates the list on first use, and a child that is not an UndoAdd is
            /// dropped without error.
            /// </summary>
            public void Add(ICommand child)
            {
                UndoAdd ua = UpcastChild(child);

                if (ua != null)
                {
                    _children.Add(ua);
                }
            }

            /// <summary>
            /// Always false, even though Add accepts UndoAdd children.
            /// </summary>
            public bool CanAdd(ICommand child)
            {
                return false;
            }

            public void Remove(ICommand child)
            {
                UndoAdd ua = UpcastChild(child);

                if (ua != null)
                {
                    _children.Remove(ua);
                }
            }

            /// <summary>
            /// Returns null until Add or Remove has created the list; after that, an out-of-range
            /// index throws.
            /// </summary>
            public ICommand GetChild(int i)
            {
                if (_children != null)
                {
                    return _children[i];
                }
                return null;
            }

            #endregion

            UndoAdd UpcastChild(ICommand child)
            {
                if (_children == null)
                {
                    _children = new List<UndoAdd>();
                }

                UndoAdd ua = child as UndoAdd;

                return ua;
            }

            #region IDisposable Members

            /// <summary>
            /// Disposes the children only; this step's own references stay set.
            /// </summary>
            public void Dispose()
            {
                if (_children != null)
                {
                    foreach (UndoAdd ua in _children)
                    {
                        ua.Dispose();
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Undo step for a panel deletion that mirrors UndoAdd. Execute closes and removes the
        /// panel again, with the children following in order. Unexecute unwinds the children in
        /// reverse and re-adds the panel with the form id saved when it was deleted.
        /// </summary>
        class UndoDelete : ICommand, IComposite, IDisposable
        {
            MasterPanelPresenter _presenter;
            MasterControlPanelItem _panel;
            FormId _formId;
            List<UndoDelete> _children;

            public MasterControlPanelItem Panel { get { return _panel; } }
            public FormId FormId { get { return _formId; } }

            public UndoDelete(MasterPanelPresenter mpp,
                MasterControlPanelItem p, FormId f)
            {
                _presenter = mpp;
                _panel = p;
                _formId = f;
            }

            #region ICommand Members

            public void Execute()
            {
                // Closing through the presenter, which records nothing, and then removing through
                // the manager keeps the redo from adding another UndoDelete.
                _presenter.ClosePanels(_panel.Name);
                MasterControlPanelManager.Instance.RemovePanel(_panel.Name);

                if (_children != null)
                {
                    for (int i = 0; i < _children.Count; i++)
                    {
                        _children[i].Execute();
                    }
                }
            }

            public void Unexecute()
            {
                if (_children != null)
                {
                    for (int i = _children.Count - 1; i >= 0; i--)
                    {
                        _children[i].Unexecute();
                    }
                }

                MasterControlPanelManager.Instance.AddPanel(_panel, _formId);
            }
            #endregion

            #region IComposite Members

            /// <summary>
            /// Follows the same child rules as UndoAdd: only UndoDelete children are kept, and the
            /// list is created lazily.
            /// </summary>
            public void Add(ICommand child)
            {
                UndoDelete ua = UpcastChild(child);

                if (ua != null)
                {
                    _children.Add(ua);
                }
            }

            public bool CanAdd(ICommand child)
            {
                return false;
            }

            public void Remove(ICommand child)
            {
                UndoDelete ua = UpcastChild(child);

                if (ua != null)
                {
                    _children.Remove(ua);
                }
            }

            public ICommand GetChild(int i)
            {
                if (_children != null)
                {
                    return _children[i];
                }
                return null;
            }

            #endregion

            UndoDelete UpcastChild(ICommand child)
            {
                if (_children == null)
                {
                    _children = new List<UndoDelete>();
                }

                UndoDelete ua = child as UndoDelete;

                return ua;
            }

            #region IDisposable Members

            public void Dispose()
            {
                if (_children != null)
                {
                    foreach (UndoDelete ua in _children)
                    {
                        ua.Dispose();
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Undo step for a rename that keeps both names and the form id. Execute applies the new
        /// name and Unexecute the old one, each only if the manager still contains the form id, so
        /// a panel removed since the rename is skipped. Both call the manager rather than the
        /// presenter's RenamePanel, which would record another UndoRename.
        /// </summary>
        public class UndoRename : ICommand, IDisposable
        {
            MasterPanelPresenter _presenter;
            string _oldName;
            string _newName;
            FormId _formId;

            public UndoRename(MasterPanelPresenter p, string o, string n, FormId f)
            {
                _presenter = p;
                _oldName = o;
                _newName = n;
                _formId = f;
            }

            #region ICommand Members

            public void Execute()
            {
                if (MasterControlPanelManager.Instance.Contains(_formId))
                {
                    MasterControlPanelManager.Instance.RenamePanel(_formId, _newName);
                }
            }

            public void Unexecute()
            {
                if (MasterControlPanelManager.Instance.Contains(_formId))
                {
                    MasterControlPanelManager.Instance.RenamePanel(_formId, _oldName);
                }
            }

            #endregion

            #region IDisposable Members

            /// <summary>
            /// Drops every reference the step holds.
            /// </summary>
            public virtual void Dispose()
            {
                _presenter = null;
                _oldName = null;
                _newName = null;
                _formId = null;
            }

            #endregion
        }

        /// <summary>
        /// Undo step for a device change on a panel: Execute removes the saved devices and
        /// Unexecute adds them back. Children are redone in order and undone in reverse, and the
        /// panel is named to the presenter by _formId.ToString().
        /// </summary>
        class UndoAddDevices : ICommand, IComposite, IDisposable
        {
            MasterPanelPresenter _presenter;
            FormId _formId;
            List<UInt16> _deviceIds;
            List<UndoAddDevices> _children;

            public FormId FormId { get { return _formId; } }

            public UndoAddDevices(MasterPanelPresenter p, FormId f, List<UInt16> deviceIds)
            {
                _presenter = p;
                // The ids are copied, so later changes to the caller's list do not alter what this
                // step replays.
                _deviceIds = new List<UInt16>(); 
                _deviceIds.AddRange(deviceIds);
                _formId = f;
            }

            #region ICommand Members

            public void Execute()
            {
                // Goes through the presenter, whose device methods record no undo step.
                _presenter.RemoveDevices(_formId.ToString(), _deviceIds);

                if (_children != null)
                {
                    for (int i = 0; i < _children.Count; i++)
                    {
                        _children[i].Execute();
                    }
                }
            }

            public void Unexecute()
            {
                if (_children != null)
                {
                    for (int i = _children.Count - 1; i >= 0; i--)
                    {
                        _children[i].Unexecute();
                    }
                }

                _presenter.AddDevices(_formId.ToString(), _deviceIds);
            }

            #endregion

            #region IComposite Members

            public void Add(ICommand child)
            {
                UndoAddDevices ua = UpcastChild(child);

                if (ua != null)
                {
                    _children.Add(ua);
                }
            }

            public bool CanAdd(ICommand child)
            {
                return false;
            }

            public void Remove(ICommand child)
            {
                UndoAddDevices ua = UpcastChild(child);

                if (ua != null)
                {
                    _children.Remove(ua);
                }
            }

            public ICommand GetChild(int i)
            {
                if (_children != null)
                {
                    return _children[i];
                }
                return null;
            }

            #endregion

            UndoAddDevices UpcastChild(ICommand child)
            {
                if (_children == null)
                {
                    _children = new List<UndoAddDevices>();
                }

                UndoAddDevices ua = child as UndoAddDevices;

                return ua;
            }

            #region IDisposable Members

            /// <summary>
            /// Clears the copied id list and drops the presenter and the form id before disposing
            /// the children.
            /// </summary>
            public void Dispose()
            {
                _presenter = null;
                _formId = null;
                _deviceIds.Clear();

                if (_children != null)
                {
                    foreach (UndoAddDevices ua in _children)
                    {
                        ua.Dispose();
                    }
                }
            }

            #endregion
        }

        #endregion
    }
}
