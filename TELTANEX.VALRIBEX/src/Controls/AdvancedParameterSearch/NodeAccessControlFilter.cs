using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Passes the devices the current user has access to (AccessControlManager.HasAccess), so
    /// the search only collects what the user may see.
    /// </summary>
    public class NodeAccessControlFilter : APSSearchFilter
    {
        public NodeAccessControlFilter()
            : base(TeltaNexAdvSrchFilterTypes.HiQnetNodeAccessControl, null)
        {
        }

        /// <summary>
        /// True for a Node the current user has access to; false for anything else.
        /// </summary>
        public override bool Filter(object obj)
        {
            Node node = obj as Node;
            return node != null && AccessControlManager.HasAccess(node.Address);
        }
    }
}
