using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.TeltaNexApp
{
    /// <summary>
    /// Raised when the name of one of the saved panels has changed.
    /// </summary>
    /// <param name="formId">The FormId of the affected panel</param>
    /// <param name="newName">The new name of the panel</param>
    public delegate void PanelNameChanged( FormId formId, string newName );

    /// <summary>
    /// The old key is passed because the item already holds its new parent when the handler runs.
    /// </summary>
    public delegate void ParentChangedHandler( IVenueItem item, IVenueElementKey oldKey );

    public delegate void MasterPanelChanged( string panelName );

    /// <summary>
    /// Both names are passed so handlers can find entries that are still stored under the old name.
    /// </summary>
    public delegate void MasterPanelRenamed( string oldName, string newName );
}
