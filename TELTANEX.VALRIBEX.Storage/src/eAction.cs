namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// What a device does locally for one entry of its venue action table. NONE is 0, so an unset
    /// field, or a recall number the device does not offer, reads as no action.
    /// </summary>
    public enum eAction
    {
        NONE = 0,
        /// <summary>
        /// The device recalls one of its own presets.
        /// </summary>
        LocalRecall
    }
}
