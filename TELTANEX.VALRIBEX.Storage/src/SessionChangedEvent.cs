namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Tells that access control was turned on or off, or its session changed.
    /// </summary>
    public delegate void SessionChangedEvent();
}
