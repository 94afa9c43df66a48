namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A buddy variable whose buddies may be in other objects of its device than its own, so
    /// each buddy is named by its object address and parameter ID.
    /// </summary>
    public interface ISVBuddiesEx : ISVBuddiesBase
    {
        /// <summary>
        /// The variables of the block, each by object address and parameter ID; null when it
        /// has none.
        /// </summary>
        BuddyInfo[] MySVBuddiesEx { get; }
    }
}
