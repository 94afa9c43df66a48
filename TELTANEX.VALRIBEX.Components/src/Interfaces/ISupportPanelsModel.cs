namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    /// <summary>
    /// Takes the master panel types the plug-ins offer, as they are loaded at start-up.
    /// </summary>
    public interface ISupportPanelsModel
    {
        void AddMasterControlPanel(MasterControlPanelType panelType);
        void AddMasterMonitorPanel(MasterControlPanelType panelType);
    }
}
