using System;

namespace TELTANEX.VALRIBEX.Utils.Exceptions
{
    /// <summary>
    /// A venue file could not be imported.
    /// </summary>
    public class ImportFailureException : Exception
    {
        public ImportFailureException(string message)
            : base(message)
        {
        }
    }
}
