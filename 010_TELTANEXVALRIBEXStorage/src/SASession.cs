namespace TELTANEX.VALRIBEX.Storage
{
    /// <summary>
    /// The access-control session: who is working with the program.
    /// </summary>
    public class SASession
    {
        private SAUser _currentUser = new SAUser();

        /// <summary>
        /// The logged-in user; null while nobody is logged in.
        /// </summary>
        public SAUser CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }
    }
}
