/*
 * A tree node that carries the storage item it shows and its device. OnDispose drops both
 * references before the base class disposes the node.
 */
using Infragistics.Win.UltraWinTree;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components
{
    public class TeltaNexTreeNode : UltraTreeNode
    {
        public object StorageRef;
        public Node NodeRef;
        public int NameStrlen;
        public bool InTree;

        protected override void OnDispose()
        {
            StorageRef = null;
            NodeRef = null;
            base.OnDispose();
        }
    }
}
