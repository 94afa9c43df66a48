using TELTANEX.VALRIBEX.Controls;
using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    /// <summary>
    /// The host that opens custom panels in the panel designer (the main window's tabbed panes).
    /// </summary>
    public interface ISupportCustomPanels
    {
        /// <summary>
        /// Opens the panel in a designer window and returns it, or null when it could not be opened.
        /// </summary>
        ControlPanelForm LoadPanelInDesigner(CustomControlPanel panel, bool activate);

        /// <summary>
        /// Brings the designer window to the front.
        /// </summary>
        void SelectTabbedPane(ControlPanelForm form);

        /// <summary>
        /// Closes the designer window of the panel with this id.
        /// </summary>
        void CloseDesigner(FormId formId);
    }
}
