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
    /// Raised when one of the saved panels was added, removed or changed.
    /// </summary>
    public delegate void CustomPanelChanged( FormId formId );

    /// <summary>
    /// Tells an open panel window the new name of its panel.
    /// </summary>
    public delegate void NotifyPanelNameChangedHandler( string newPanelName );

    /// <summary>
    /// The old key is passed because the item already holds its new parent when the handler runs.
    /// </summary>
    public delegate void ParentChangedHandler( IVenueItem item, IVenueElementKey oldKey );

    public delegate void MasterPanelChanged( string panelName );

    /// <summary>
    /// Opens the program's options window.
    /// </summary>
    public delegate void ShowOptionsWindowHandler();

    /// <summary>
    /// Both names are passed so handlers can find entries that are still stored under the old name.
    /// </summary>
    public delegate void MasterPanelRenamed( string oldName, string newName );
}
