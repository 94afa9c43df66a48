namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// Implemented by the host window that shows venue places and panels, so browsing history items
    /// can take the user back to where they were.
    /// </summary>
    public interface IBrowserNavigator
    {
        /// <summary>
        /// Shows the venue place (workgroup path or scene) with this path. Returns false when it
        /// no longer exists.
        /// </summary>
        bool NavigateToVenue(string venuePath);

        /// <summary>
        /// Shows the panel (device, custom or master panel) with this id. Returns false when it no
        /// longer exists or cannot be shown.
        /// </summary>
        bool NavigateToPanel(FormId formId);
    }
}
