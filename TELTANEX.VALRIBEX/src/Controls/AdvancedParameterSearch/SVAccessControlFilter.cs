using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Passes the state variables the current user can read: readable variables of devices the
    /// user has access to (AccessControlManager.HasAccess).
    /// </summary>
    public class SVAccessControlFilter : APSSearchFilter
    {
        public SVAccessControlFilter()
            : base(TeltaNexAdvSrchFilterTypes.HiQnetSVAccessControl, null)
        {
        }

        /// <summary>
        /// True for a readable StateVariable in a device the current user has access to; false
        /// for a variable in no device and for anything else.
        /// </summary>
        public override bool Filter(object obj)
        {
            StateVariable sv = obj as StateVariable;
            if (sv == null || !sv.IsReadable)
            {
                return false;
            }
            Node node = sv.Node;
            return node != null && AccessControlManager.HasAccess(node.Address);
        }
    }
}
