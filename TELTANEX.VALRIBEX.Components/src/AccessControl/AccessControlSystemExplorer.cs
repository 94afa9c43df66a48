/*
 * Shows one device as a tree for editing access rights and reports what the user selects through
 * four events. AddNode clears any earlier tree and builds a single device branch. The AddObject
 * and AddStateVariable overrides decide which children appear: objects with nothing below them are
 * left out, and each state variable gets an AccessControlTreeNode. State variable entries are
 * looked up by address in SharedStateVariableData, so one TreeNodeSV per address is kept and
 * reused when the tree is built again. Clearing the tree or disposing the control unhooks event
 * handlers and disposes every node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using TELTANEX.VALRIBEX.Storage;
using TELTANEX.VALRIBEX.Networking;
using TELTANEX.VALRIBEX.Components.Interfaces;
using TELTANEX.VALRIBEX.AccessControl;

namespace TELTANEX.VALRIBEX.Components.AccessControl
{
    public class AccessControlSystemExplorer : SystemExplorer, ISystemExplorerSelection
    {
        /// <summary>
        /// Keyed by state variable address; while this is null, AddStateVariable leaves tnSv null
        /// and no state variable entries are added.
        /// </summary>
        Dictionary<ulong, TreeNodeSV> _sharedSVData;
        public Dictionary<ulong, TreeNodeSV> SharedStateVariableData { get { return _sharedSVData; } set { _sharedSVData = value; } }

        public AccessControlSystemExplorer()
            : base()
        {
            toolStripSearch.Visible = false;
            toolStripSearch.Enabled = false;
            toolStripFind.Visible = false;
            toolStripFindNext.Visible = false;
            _prefs = new SortedPreferences();
            ShowSort = false;
        }

        #region ISystemExplorerSelection Members

        public event DeviceSelectionHandler DeviceSelection;
        public event ObjectSelectionHandler ObjectSelection;
        public event StateVariableSelectionHandler StateVariableSelection;
        public event EventHandler EmptySelection;

        #endregion

        /// <summary>
        /// The new selection is matched by the type of its StorageRef. A busy Node raises nothing,
        /// and an idle Node raises DeviceSelection only once because InTree stays true afterwards.
        /// An Object raises ObjectSelection with its IQ address, and a StateVariable raises
        /// StateVariableSelection. If the matching event has no subscriber, the chain falls through
        /// to the last branch and EmptySelection is raised instead.
        /// </summary>
        protected override void ultraTree1_BeforeSelect(object sender, BeforeSelectEventArgs e)
        {
            if (e == null || e.NewSelections == null || e.NewSelections.Count <= 0 || e.NewSelections[0] == null) return;
            TeltaNexTreeNode node = e.NewSelections[0] as TeltaNexTreeNode;
            if (node != null)
            {
                Node nodeRef = node.StorageRef as Node;
                Storage.Object objRef = node.StorageRef as Storage.Object;
                StateVariable svRef = node.StorageRef as StateVariable;

                if (nodeRef != null)
                {
                    if (nodeRef.Busy) return;

                    if (!node.InTree)
                    {
                        if (this.DeviceSelection != null)
                            this.DeviceSelection(nodeRef.Address);

                        node.InTree = true;
                    }
                }
                else if (objRef != null && this.ObjectSelection != null)
                {
                    TELTANEX.VALRIBEX.Networking.IQNetAddress address = new IQNetAddress(objRef.IQAddress);
                    this.ObjectSelection(address);
                }
                else if (svRef != null && this.StateVariableSelection != null)
                {
                    // The address is built from the parent object's IQ address and the variable
                    // ID; a state variable whose parent is not an Object raises no event.
                    if (node.Parent != null)
                    {
                        TELTANEX.VALRIBEX.Storage.Object obj = ((TeltaNexTreeNode)node.Parent).StorageRef as Storage.Object;
                        if (obj != null)
                        {
                            Storage.SVAddress svAddr = new Storage.SVAddress(obj.IQAddress, svRef.ID);
                            this.StateVariableSelection(svAddr);
                        }
                    }
                }
                else
                {
                    if (this.EmptySelection != null)
                        this.EmptySelection(this, null);
                }
            }
        }

        /// <summary>
        /// Left empty so that items in this tree cannot be dragged.
        /// </summary>
        protected override void treeView_ItemDrag(object sender, ItemDragEventArgs e)
        {

        }


        protected override bool AddNodeNeeded(UltraTreeNode n)
        {
            return false;
        }

        /// <summary>
        /// Only one device is shown at a time, so the previous tree is cleared before the new
        /// branch is added. Input that is not a Node, or a Node that is busy, returns early and
        /// leaves the current tree unchanged.
        /// </summary>
        public override void AddNode(object n)
        {
            if (!(n is Storage.Node))
                return;

            Node nd = (Storage.Node)n;

            if (nd.Busy)
                return;

            if (this._deviceTree != null)
                ClearTree(this._deviceTree);

            TeltaNexTreeNode dn = new TeltaNexTreeNode();
            dn.StorageRef = nd;
            if (nd.TreeViewImage != null)
                dn.LeftImages.Add(nd.TreeViewImage);
            else
                dn.LeftImages.Add(this.imageList.Images[3]);

            dn.Text = string.Format("{0} [{1}]", nd.Name, nd.Address);
            // Children are added under dn before dn itself goes into the tree.
            this.AddVirtualDevices(dn, nd);

            this._deviceTree.Nodes.Add(dn);
        }

        private void ClearTree(UltraTree tree)
        {
            if (tree == null)
                return;

            foreach (UltraTreeNode currentNode in tree.Nodes)
            {
                DisposeNode(currentNode);
            }

            tree.Nodes.Clear();
        }

        /// <summary>
        /// Works depth first, so children are unhooked and disposed before their parent. Handlers
        /// are removed with new delegates, which works because delegates compare equal when their
        /// target and method match. Each child only clears its own Nodes collection, so the loop
        /// over the parent's collection is not changed while it runs.
        /// </summary>
        private void DisposeNode(UltraTreeNode currentNode)
        {
            if (currentNode == null)
                return;
            foreach (UltraTreeNode node in currentNode.Nodes)
            {
                this.DisposeNode(node);
                node.Dispose();
            }
            currentNode.Nodes.Clear();

            TeltaNexTreeNode hNode = currentNode as TeltaNexTreeNode;

            if (hNode != null)
            {
                if (hNode.StorageRef is Storage.Node)
                {
                    ((Storage.Node)hNode.StorageRef).NodeBusyStatusChanged -=
                        new Storage.Node.NodeBusyStatusChangedHandler(BusyStatusChangedHandler);
                }
                else if (hNode.StorageRef is Storage.VirtualDevice)
                {
                    ((Storage.VirtualDevice)hNode.StorageRef).ObjectChanged -=
                        new ObjectChangeHandler(NodeObjectChanged);
                }
            }

            currentNode.Dispose();
        }

        /// <summary>
        /// When disposing is true the tree is cleared first, so Node and VirtualDevice objects no
        /// longer hold references to this control's handlers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ClearTree(this._deviceTree);
            }

            base.Dispose(disposing);
        }

        protected override TeltaNexTreeNode AddObject(TeltaNexTreeNode tn, Storage.Node node, Storage.Object obj)
        {
            // only create this branch if we have a state variable or child object
            if ((obj.StateVariables.Count > 0) || (obj.Objects.Count > 0))
            {
                return base.AddObject(tn, node, obj);
            }
            return null;
        }

        protected override void AddStateVariable(TeltaNexTreeNode objTreeNode, Storage.Node node, Storage.StateVariable sv)
        {
            SVAddress addr;
            // When the parent tree node does not hold an Object, the state variable belongs
            // directly to the device.
            TELTANEX.VALRIBEX.Storage.Object obj = objTreeNode.StorageRef as TELTANEX.VALRIBEX.Storage.Object;
            if (obj == null)
            {
                addr = new Storage.SVAddress(node.Address, 0, sv.ID); // IQ Address of Array[0] element
            }
            else
            {
                addr = new Storage.SVAddress(obj.IQAddress, sv.ID);
            }

            // do we have a StateVariable with an updated access level available?
            TreeNodeSV tnSv = null;

            // A TreeNodeSV already stored for this address is reused, so access rights edited
            // earlier survive a rebuild. Otherwise a copy of sv is made, given this address and
            // stored.
            if ((_sharedSVData != null) && !_sharedSVData.TryGetValue(addr.Address, out tnSv))
            {
                tnSv = new TreeNodeSV(sv);
                tnSv.SvAddress = new SVAddress(addr.Address);
                _sharedSVData.Add(tnSv.SvAddress.Address, tnSv);
            }

            if (tnSv != null)
            {
                // The constructor adds the new node to objTreeNode itself.
                AccessControlTreeNode scNode = new AccessControlTreeNode(objTreeNode, node, tnSv);

                // The icon is picked by casting the variable's ExplorerIcon to an index in
                // imageList.
                scNode.LeftImages.Add(this.imageList.Images[(int)tnSv.ExplorerIcon]);
            }
        }
    }
}
