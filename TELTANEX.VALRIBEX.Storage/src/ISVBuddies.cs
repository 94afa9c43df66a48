namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// A state variable that belongs to a processing block together with other state variables
    /// of the same object, its buddies (the frequency, gain and Q of one filter band, the
    /// threshold, ratio and times of one dynamics stage). Graphs read the block a variable
    /// belongs to and the role it plays in it to decide which curve it drives and which
    /// parameter of that curve it is.
    /// </summary>
    public interface ISVBuddiesBase
    {
        /// <summary>
        /// The processing block the variable belongs to; (BuddyProcessingGroups)int.MaxValue
        /// when it belongs to none.
        /// </summary>
        BuddyProcessingGroups MyBuddyGroup { get; }

        /// <summary>
        /// The role the variable plays within its block.
        /// </summary>
        BuddyType MyBuddyType { get; }
    }

    /// <summary>
    /// A buddy variable whose buddies are all in its own object, listed by parameter ID.
    /// </summary>
    public interface ISVBuddies : ISVBuddiesBase
    {
        /// <summary>
        /// The parameter IDs of the variables of the block, in the variable's own object; null
        /// when it has none.
        /// </summary>
        int[] MySVBuddies { get; }
    }
}
