using System;
using System.IO;
using System.Windows.Forms;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace TELTANEX.VALRIBEX.Controls
{
    /// <summary>
    /// A mouse cursor loaded from a .cur file embedded in this assembly, named by its manifest
    /// resource name (for example "TELTANEX.VALRIBEX.Controls.Resources.Twisty3.cur").
    /// </summary>
    public class ResCursor
    {
        private Cursor _cursor;

        /// <summary>
        /// Loads the cursor at once. A resource that is missing or cannot be read is logged and
        /// the default cursor is used instead.
        /// </summary>
        public ResCursor(string resourceName)
        {
            try
            {
                Stream stream = typeof(ResCursor).Assembly.GetManifestResourceStream(resourceName);
                if (stream != null)
                {
                    // The cursor reads the whole stream in its constructor, so it can be closed
                    // afterwards.
                    using (stream)
                    {
                        _cursor = new Cursor(stream);
                    }
                }
                else
                {
                    TeltaNexLog.Log(0, logType.Warning, logCategory.Application, logPriority.Low, DateTime.Now,
                        "Cursor", "The cursor resource " + resourceName + " was not found.");
                }
            }
            catch (Exception e)
            {
                TeltaNexLog.Log(e);
            }
            if (_cursor == null)
            {
                _cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The loaded cursor, or the default cursor when loading failed.
        /// </summary>
        public Cursor Cursor
        {
            get { return _cursor; }
        }
    }
}
