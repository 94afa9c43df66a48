namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Builds the workgroup paths of device groups.
    /// </summary>
    public static class NodeCollectionPathHelper
    {
        /// <summary>
        /// The path of a group named (or pathed) name inside the group at parent.
        /// </summary>
        public static string Combine(string parent, string name)
        {
            return parent.TrimEnd(NodeCollection.PathSeparator) + NodeCollection.PathSeparator + name.TrimStart(NodeCollection.PathSeparator);
        }
    }
}
