using TELTANEX.VALRIBEX.Storage;

namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    /// <summary>
    /// The list of custom panels the user sees (in the main window), kept up to date by the
    /// custom panel presenter.
    /// </summary>
    public interface ICustomPanelsView
    {
        /// <summary>
        /// The presenter the view's commands go to; the presenter sets itself here.
        /// </summary>
        CustomPanelsPresenter CCPPresenter { set; }

        void PanelAdded(FormId formId);
        void PanelRemoved(FormId formId);
        void PanelChanged(FormId formId);
        void PanelNameChanged(FormId formId, string newName);
    }
}
