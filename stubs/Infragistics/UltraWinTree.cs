// Stand-in for the Infragistics WinForms tree: a WinForms TreeView whose nodes carry their pictures.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// A tree of UltraTreeNodes; BeforeSelect tells which node is about to be selected.
    /// </summary>
    public class UltraTree : TreeView
    {
        /// <summary>
        /// The pictures of every tree's nodes, by the picture's identity.
        /// </summary>
        internal static readonly ImageList NodeImages = new ImageList();

        public UltraTree()
        {
            ImageList = NodeImages;
        }

        public new event BeforeSelectEventHandler BeforeSelect;

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            BeforeSelectEventHandler handler = BeforeSelect;
            UltraTreeNode node = e.Node as UltraTreeNode;
            if (handler != null && node != null)
            {
                BeforeSelectEventArgs args = new BeforeSelectEventArgs(node);
                handler(this, args);
                e.Cancel = args.Cancel;
            }
        }
    }

    /// <summary>
    /// A node of an UltraTree. Dispose lets a node drop what it refers to (OnDispose); it stays in
    /// the tree until it is removed.
    /// </summary>
    public class UltraTreeNode : TreeNode, IDisposable
    {
        private NodeImageCollection _leftImages;
        private bool _disposed;

        public UltraTreeNode()
        {
            _leftImages = new NodeImageCollection(this);
        }

        /// <summary>
        /// The pictures before the node's text; the first one is shown.
        /// </summary>
        public NodeImageCollection LeftImages
        {
            get { return _leftImages; }
        }

        /// <summary>
        /// Redraws the node.
        /// </summary>
        public void Update()
        {
            if (TreeView != null)
            {
                TreeView.Invalidate(Bounds);
            }
        }

        public void Dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                OnDispose();
            }
        }

        protected virtual void OnDispose()
        {
        }
    }

    /// <summary>
    /// The pictures of a node.
    /// </summary>
    public class NodeImageCollection : List<object>
    {
        private readonly UltraTreeNode _node;

        internal NodeImageCollection(UltraTreeNode node)
        {
            _node = node;
        }

        /// <summary>
        /// Adds a picture; the first one is shown beside the node.
        /// </summary>
        public new void Add(object image)
        {
            base.Add(image);
            Image picture = this[0] as Image;
            if (picture != null)
            {
                string key = RuntimeHelpers.GetHashCode(picture).ToString();
                if (!UltraTree.NodeImages.Images.ContainsKey(key))
                {
                    UltraTree.NodeImages.Images.Add(key, picture);
                }
                _node.ImageKey = key;
                _node.SelectedImageKey = key;
            }
        }
    }

    /// <summary>
    /// The nodes about to be selected.
    /// </summary>
    public class SelectedNodesCollection : List<UltraTreeNode>
    {
    }

    public class BeforeSelectEventArgs : EventArgs
    {
        private readonly SelectedNodesCollection _newSelections = new SelectedNodesCollection();

        public BeforeSelectEventArgs(UltraTreeNode node)
        {
            _newSelections.Add(node);
        }

        public SelectedNodesCollection NewSelections
        {
            get { return _newSelections; }
        }

        /// <summary>
        /// Set to keep the selection as it is.
        /// </summary>
        public bool Cancel { get; set; }
    }

    public delegate void BeforeSelectEventHandler(object sender, BeforeSelectEventArgs e);
}
