using System.Collections.Generic;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Remembers the devices taken out of the venue while a search is open and passes only the
    /// others, so results that are still being collected leave the removed devices out.
    /// </summary>
    public class DeletedDeviceFilter : APSSearchFilter
    {
        private List<ushort> _deletedNodes = new List<ushort>();

        public DeletedDeviceFilter()
            : base(TeltaNexAdvSrchFilterTypes.DeletedDevice, null)
        {
        }

        /// <summary>
        /// Records a device that is being removed (hooked to NodeCollectionManager.NodeRemoving).
        /// </summary>
        public void DeleteNodeHandler(Node node)
        {
            if (node != null && !_deletedNodes.Contains(node.Address))
            {
                _deletedNodes.Add(node.Address);
            }
        }

        /// <summary>
        /// Forgets every removed device.
        /// </summary>
        public void Clear()
        {
            _deletedNodes.Clear();
        }

        /// <summary>
        /// True for a Node that was not removed; false for a removed one and for anything else.
        /// </summary>
        public override bool Filter(object obj)
        {
            Node node = obj as Node;
            return node != null && !_deletedNodes.Contains(node.Address);
        }
    }
}
