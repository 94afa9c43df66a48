namespace TELTANEX.VALRIBEX.AccessControl
{
    /// <summary>
    /// Passwords carried between sessions.
    /// </summary>
    public class ImportExport
    {
        /// <summary>
        /// The passwords that stay in force: the administrator's password hash.
        /// </summary>
        public class ReplacePassword
        {
            public byte[] admin;
        }
    }
}
