namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// State of the open venue file that is shared by the whole program. Editors set IsDirty when
    /// they change something that is saved with the venue (a control's parameters, a panel, a
    /// rule, a preset), so the program knows the venue has to be saved.
    /// </summary>
    public static class TeltaNexStorage
    {
        private static volatile bool _isDirty;

        /// <summary>
        /// True when the venue holds changes that have not been saved yet. Whoever saves or
        /// loads the venue sets it back to false.
        /// </summary>
        public static bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }
    }
}
