// Stand-in for Raize CodeSite logging: messages, exceptions and failed assertions go to the
// program's own log (TeltaNexLog) as debug entries.
using System;
using TELTANEX.VALRIBEX.TeltaNexEventLog;

namespace Raize.CodeSiteLogging
{
    /// <summary>
    /// The debug log the plug-ins write to.
    /// </summary>
    public static class CodeSite
    {
        private const string TITLE = "CodeSite";

        public static void SendMsg(string msg)
        {
            TeltaNexLog.Log(0, logType.Debug, logCategory.Software, logPriority.Low, DateTime.Now, TITLE, msg);
        }

        /// <summary>
        /// Sends a message made with String.Format.
        /// </summary>
        public static void SendFmtMsg(string format, params object[] args)
        {
            SendMsg(args == null || args.Length == 0 ? format : String.Format(format, args));
        }

        public static void SendException(string msg, Exception e)
        {
            TeltaNexLog.Log(e, msg);
        }

        /// <summary>
        /// Logs the message when the condition does not hold.
        /// </summary>
        public static void Assert(bool condition, string msg)
        {
            if (!condition)
            {
                TeltaNexLog.Log(0, logType.Debug, logCategory.Software, logPriority.Medium, DateTime.Now, TITLE, "Assertion failed: " + msg);
            }
        }
    }
}
