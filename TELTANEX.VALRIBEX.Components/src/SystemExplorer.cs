/*
 * Shows devices as a tree: each device node holds one branch per virtual device, and each branch
 * nests its parameters ordered by ID and its child objects ordered by address, to any depth.
 * Devices arrive through the NodeCollectionManager's NodeAdded event (filtered by AddNodeNeeded)
 * or through AddNode. Filling a device subscribes to its busy event and to its virtual devices'
 * change events; busy devices are greyed and a changed virtual device's branch is rebuilt in
 * place. Those handlers repost themselves to the UI thread with BeginInvoke. Find and Find Next
 * walk the tree depth first, continuing after the last hit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using TELTANEX.VALRIBEX.Storage;
using Object = TELTANEX.VALRIBEX.Storage.Object;

namespace TELTANEX.VALRIBEX.Components
{
    /// <summary>
    /// The venue's devices as a tree: device, its virtual devices and objects, and their
    /// parameters. A tool strip finds nodes by text and sorts the tree. Devices added to the venue
    /// are shown when AddNodeNeeded agrees; AddNode shows a device on demand.
    /// </summary>
    public class SystemExplorer : UserControl
    {
        /// <summary>
        /// Pictures of the image list: the device and the folder of an object (the rest are the
        /// parameter pictures, see StateVariable.ExplorerIcon).
        /// </summary>
        protected const int DEVICE_IMAGE = 3;
        /// <summary>
        /// The highest image index used directly here; the constructor fills indices 0 through
        /// FOLDER_IMAGE.
        /// </summary>
        protected const int FOLDER_IMAGE = 28;

        protected ToolStrip toolStrip;
        protected ToolStripTextBox toolStripSearch;
        protected ToolStripButton toolStripFind;
        protected ToolStripButton toolStripFindNext;
        protected ToolStripButton toolStripSort;
        protected UltraTree _deviceTree;
        protected ImageList imageList;
        protected SortedPreferences _prefs;
        private IAdvancedHostForm _hostForm;
        /// <summary>
        /// Last search hit; null makes the next search start at the top of the tree.
        /// </summary>
        private TreeNode _lastFound;

        public SystemExplorer()
        {
            InitializeComponent();
            // Blank pictures in place of the explorer's icons.
            for (int i = 0; i <= FOLDER_IMAGE; i++)
            {
                // Adds FOLDER_IMAGE + 1 = 29 blank 16×16 bitmaps, so every index from 0 to 28
                // exists in the list.
                imageList.Images.Add(new Bitmap(16, 16));
            }
            // The manager keeps this handler until Dispose removes it.
            NodeCollectionManager.Instance.NodeAdded += NodeAdded;
        }

        /// <summary>
        /// The host window, asked before a device's forms open.
        /// </summary>
        public IAdvancedHostForm IHostForm
        {
            get { return _hostForm; }
            set { _hostForm = value; }
        }

        public SortedPreferences Preferences
        {
            get { return _prefs; }
            set { _prefs = value; }
        }

        /// <summary>
        /// Shows or hides the sort button.
        /// </summary>
        public bool ShowSort
        {
            get { return toolStripSort.Visible; }
            set { toolStripSort.Visible = value; }
        }

        /// <summary>
        /// Shows a device (a Node) with its objects and parameters.
        /// </summary>
        public virtual void AddNode(object n)
        {
            // Anything that is not a Node is ignored; unlike NodeAdded, this does not consult
            // AddNodeNeeded.
            Node node = n as Node;
            if (node != null)
            {
                _deviceTree.Nodes.Add(FillDeviceNode(new TeltaNexTreeNode(), node));
            }
        }

        /// <summary>
        /// Whether a device added to the venue is shown by itself; true here.
        /// </summary>
        protected virtual bool AddNodeNeeded(UltraTreeNode n)
        {
            // Overrides get the device node with only StorageRef set: no text, image or children
            // yet.
            return true;
        }

        private void NodeAdded(Node node)
        {
            if (IsDisposed)
            {
                // Skips events that reach a control already disposed, so the tree is not touched.
                return;
            }
            TeltaNexTreeNode dn = new TeltaNexTreeNode();
            // Set before AddNodeNeeded so an override can see which device it is judging;
            // FillDeviceNode sets it again.
            dn.StorageRef = node;
            if (AddNodeNeeded(dn))
            {
                _deviceTree.Nodes.Add(FillDeviceNode(dn, node));
            }
        }

        private TeltaNexTreeNode FillDeviceNode(TeltaNexTreeNode dn, Node node)
        {
            dn.StorageRef = node;
            dn.NodeRef = node;
            // For example, a device named "Amp" at address 12 gives the text "Amp [12]".
            dn.Text = string.Format("{0} [{1}]", node.Name, node.Address);
            dn.LeftImages.Add(imageList.Images[DEVICE_IMAGE]);
            AddVirtualDevices(dn, node);
            return dn;
        }

        /// <summary>
        /// Adds a branch for each virtual device of the node under its device node, and follows
        /// the node's busy state and the virtual devices' objects.
        /// </summary>
        protected void AddVirtualDevices(TeltaNexTreeNode dn, Node node)
        {
            node.NodeBusyStatusChanged += BusyStatusChangedHandler;
            foreach (VirtualDevice vd in node.VirtualDevices)
            {
                vd.ObjectChanged += NodeObjectChanged;
                TeltaNexTreeNode vdNode = AddObject(dn, node, vd);
                // An override of AddObject may return null; an unnamed virtual device gets its
                // index as text, e.g. "Virtual Device 2" for index 2.
                if (vdNode != null && string.IsNullOrEmpty(vd.Name))
                {
                    vdNode.Text = string.Format("Virtual Device {0}", vd.Index);
                }
            }
        }

        /// <summary>
        /// Adds a branch for the object, with its parameters and child objects, and returns it.
        /// </summary>
        protected virtual TeltaNexTreeNode AddObject(TeltaNexTreeNode tn, Node node, Object obj)
        {
            TeltaNexTreeNode objNode = new TeltaNexTreeNode();
            objNode.StorageRef = obj;
            objNode.NodeRef = node;
            objNode.Text = obj.Name;
            objNode.LeftImages.Add(imageList.Images[FOLDER_IMAGE]);
            // The branch is attached before its children are added; parameters come first by ID,
            // then child objects by address, recursing the same way.
            tn.Nodes.Add(objNode);
            foreach (StateVariable sv in obj.StateVariables.IDOrderedCollection)
            {
                AddStateVariable(objNode, node, sv);
            }
            foreach (Object child in obj.Objects.AddressOrderedCollection)
            {
                AddObject(objNode, node, child);
            }
            return objNode;
        }

        protected virtual void AddStateVariable(TeltaNexTreeNode objTreeNode, Node node, StateVariable sv)
        {
            TeltaNexTreeNode svNode = new TeltaNexTreeNode();
            svNode.StorageRef = sv;
            svNode.NodeRef = node;
            svNode.Text = string.Format("{0} [{1}]", sv.Name, sv.ID);
            // ExplorerIcon is used directly as an index into the image list.
            svNode.LeftImages.Add(imageList.Images[sv.ExplorerIcon]);
            objTreeNode.Nodes.Add(svNode);
        }

        /// <summary>
        /// Greys a device out while it is busy.
        /// </summary>
        protected void BusyStatusChangedHandler(Node node)
        {
            if (InvokeRequired)
            {
                // Node events may be raised on another thread; BeginInvoke reposts the call to the
                // UI thread and returns without waiting.
                BeginInvoke(new Node.NodeBusyStatusChangedHandler(BusyStatusChangedHandler), node);
                return;
            }
            // Only top-level device nodes are checked, matched by reference; when not busy the
            // tree's own fore colour is restored.
            foreach (TreeNode tn in _deviceTree.Nodes)
            {
                TeltaNexTreeNode dn = tn as TeltaNexTreeNode;
                if (dn != null && dn.StorageRef == node)
                {
                    dn.ForeColor = node.Busy ? SystemColors.GrayText : _deviceTree.ForeColor;
                }
            }
        }

        /// <summary>
        /// Builds the branch of a virtual device again after it changed.
        /// </summary>
        protected void NodeObjectChanged(object sender, Object obj, ulong type)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ObjectChangeHandler(NodeObjectChanged), sender, obj, type);
                return;
            }
            // vd is null when the changed object is not a virtual device, and then no branch
            // matches.
            VirtualDevice vd = obj as VirtualDevice;
            foreach (TreeNode tn in _deviceTree.Nodes)
            {
                // Only the second level, where virtual device branches sit, is searched.
                foreach (TreeNode child in tn.Nodes)
                {
                    TeltaNexTreeNode vdNode = child as TeltaNexTreeNode;
                    if (vdNode != null && vdNode.StorageRef == vd)
                    {
                        // AddObject appends to the end, so the old position is kept: e.g. the
                        // second of three branches (index 1) is rebuilt at index 2 and then moved
                        // back to index 1.
                        int index = vdNode.Index;
                        vdNode.Remove();
                        vdNode.Dispose();
                        TeltaNexTreeNode rebuilt = AddObject((TeltaNexTreeNode)tn, vd.Node, vd);
                        if (rebuilt != null)
                        {
                            rebuilt.Remove();
                            tn.Nodes.Insert(index, rebuilt);
                        }
                        // Stops at the first matching branch.
                        return;
                    }
                }
            }
        }

        protected virtual void ultraTree1_BeforeSelect(object sender, BeforeSelectEventArgs e)
        {
        }

        protected virtual void treeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The tree node itself is the drag data, offered as a copy.
            DoDragDrop(e.Item, DragDropEffects.Copy);
        }

        private void toolStripFind_Click(object sender, EventArgs e)
        {
            // Clearing the last hit makes Find restart from the top, whereas Find Next continues
            // after it.
            _lastFound = null;
            FindNext();
        }

        private void toolStripFindNext_Click(object sender, EventArgs e)
        {
            FindNext();
        }

        /// <summary>
        /// Selects the next node, after the last one found, whose text holds the search text.
        /// </summary>
        private void FindNext()
        {
            string text = toolStripSearch.Text;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // With no last hit, every node is eligible from the first one on.
            bool passedLast = (_lastFound == null);
            TreeNode found = Find(_deviceTree.Nodes, text, ref passedLast);
            if (found != null)
            {
                _lastFound = found;
                _deviceTree.SelectedNode = found;
            }
        }

        /// <summary>
        /// Pre-order walk: a node is tested, then its subtree. passedLast turns true once the last
        /// hit is walked past, so the first match after it is returned. Given A, B (last hit), C,
        /// with A and C matching: A is skipped, B sets the flag, and C is returned. If the last hit
        /// was the final match, null comes back and the selection stays; there is no wrap-around.
        /// </summary>
        private TreeNode Find(TreeNodeCollection nodes, string text, ref bool passedLast)
        {
            foreach (TreeNode node in nodes)
            {
                // Tested before the last-hit check, so the last hit itself is never returned
                // again.
                if (passedLast && node.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return node;
                }
                if (node == _lastFound)
                {
                    passedLast = true;
                }
                TreeNode found = Find(node.Nodes, text, ref passedLast);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private void toolStripSort_Click(object sender, EventArgs e)
        {
            _deviceTree.Sort();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes from the singleton so the manager no longer calls this control.
                NodeCollectionManager.Instance.NodeAdded -= NodeAdded;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolStripSearch = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripFind = new System.Windows.Forms.ToolStripButton();
            this.toolStripFindNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripSort = new System.Windows.Forms.ToolStripButton();
            this._deviceTree = new Infragistics.Win.UltraWinTree.UltraTree();
            this.imageList = new System.Windows.Forms.ImageList();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSearch,
            this.toolStripFind,
            this.toolStripFindNext,
            this.toolStripSort});
            this.toolStrip.Name = "toolStrip";
            // 
            // toolStripSearch
            // 
            this.toolStripSearch.Name = "toolStripSearch";
            // 
            // toolStripFind
            // 
            this.toolStripFind.Name = "toolStripFind";
            this.toolStripFind.Text = "Find";
            this.toolStripFind.Click += new System.EventHandler(this.toolStripFind_Click);
            // 
            // toolStripFindNext
            // 
            this.toolStripFindNext.Name = "toolStripFindNext";
            this.toolStripFindNext.Text = "Find Next";
            this.toolStripFindNext.Click += new System.EventHandler(this.toolStripFindNext_Click);
            // 
            // toolStripSort
            // 
            this.toolStripSort.Name = "toolStripSort";
            this.toolStripSort.Text = "Sort";
            this.toolStripSort.Click += new System.EventHandler(this.toolStripSort_Click);
            // 
            // _deviceTree
            // 
            this._deviceTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this._deviceTree.Name = "_deviceTree";
            this._deviceTree.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeSelectEventHandler(this.ultraTree1_BeforeSelect);
            this._deviceTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView_ItemDrag);
            // 
            // SystemExplorer
            // 
            this.Controls.Add(this._deviceTree);
            this.Controls.Add(this.toolStrip);
            this.Name = "SystemExplorer";
            this.Size = new System.Drawing.Size(250, 300);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
