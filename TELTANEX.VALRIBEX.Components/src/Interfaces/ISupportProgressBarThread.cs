namespace TELTANEX.VALRIBEX.Components.Interfaces
{
    /// <summary>
    /// A progress window that runs while a venue file is read; the user stops the read by closing
    /// it.
    /// </summary>
    public interface ISupportProgressBarThread
    {
        /// <summary>
        /// False once the user has cancelled.
        /// </summary>
        bool IsRunning { get; }

        void AddProgressMessage(string message);

        /// <summary>
        /// Moves the bar one step on.
        /// </summary>
        void UpdateProgress();
    }
}
