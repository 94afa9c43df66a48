using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Controls.AdvancedParameterSearch
{
    /// <summary>
    /// Passes the objects of devices the current user has access to (AccessControlManager.HasAccess).
    /// </summary>
    public class ObjectAccessControlFilter : APSSearchFilter
    {
        public ObjectAccessControlFilter()
            : base(TeltaNexAdvSrchFilterTypes.HiQnetObjectAccessControl, null)
        {
        }

        /// <summary>
        /// True for a Storage.Object in a device the current user has access to; false for an
        /// object in no device and for anything else.
        /// </summary>
        public override bool Filter(object obj)
        {
            Storage.Object deviceObject = obj as Storage.Object;
            if (deviceObject == null)
            {
                return false;
            }
            Node node = deviceObject.Node;
            return node != null && AccessControlManager.HasAccess(node.Address);
        }
    }
}
