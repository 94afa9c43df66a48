namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    /// <summary>
    /// The list of master panels the user sees, kept up to date by the master panel presenter.
    /// </summary>
    public interface IMasterPanelsView
    {
        /// <summary>
        /// The presenter the view's commands go to; the presenter sets itself here.
        /// </summary>
        MasterPanelPresenter MCPPresenter { set; }

        void PanelAdded(string panelName);
        void PanelRemoved(string panelName);
        void PanelChanged(string panelName);
        void PanelRenamed(string oldName, string newName);
    }
}
