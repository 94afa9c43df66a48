namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// The functions of the program itself that access control can allow or refuse a user.
    /// </summary>
    public enum GuiFunctionIndexes
    {
        /// <summary>
        /// Add devices to the venue.
        /// </summary>
        VenueMgtAdd,
        /// <summary>
        /// The Insert menu of the custom-panel designer.
        /// </summary>
        InsertMenu
    }
}
