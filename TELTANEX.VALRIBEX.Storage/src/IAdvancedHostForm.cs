namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The services of the main host window that system functions and the panel presenters need:
    /// checking access before a device form opens, and closing, replacing and finding open panels.
    /// </summary>
    public interface IAdvancedHostForm
    {
        /// <summary>
        /// Asks the user's access rights (logging in if needed) before a form of the device opens.
        /// Returns false when the form must not open.
        /// </summary>
        bool PreFormLaunchAccessCheck(Node node);

        /// <summary>
        /// Closes the open panel with this id, if any.
        /// </summary>
        /// <param name="formId">The panel to close</param>
        /// <param name="includeChildForms">Also close the forms the panel opened (master panels)</param>
        /// <param name="force">Close even when the panel is docked or is the current panel</param>
        void CloseForm(FormId formId, bool includeChildForms, bool force);

        /// <summary>
        /// True while the panel with this id is open.
        /// </summary>
        bool IsPanelActive(FormId formId);

        /// <summary>
        /// Puts a newly built form in the place of the open panel with the same id.
        /// </summary>
        void ReplacePanel(FormProxy formProxy);
    }
}
