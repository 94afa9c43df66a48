using System;
using System.IO;

namespace TELTANEX.VALRIBEX.TeltaNexEventLog
{
    /// <summary>
    /// The application's event log. Entries are appended to a text file, one line each, under the
    /// user's local application data folder. Logging never throws: a failed write is dropped.
    /// After Stop, entries are no longer written.
    /// </summary>
    public static class TeltaNexLog
    {
        private static readonly object _lock = new object();
        private static bool _stopped;
        private static string _logFileName = Path.Combine(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TELTANEX"),
            "TeltaNexLog.log");

        /// <summary>
        /// The file the entries are appended to.
        /// </summary>
        public static string LogFileName
        {
            get { return _logFileName; }
        }

        public static void Log(ushort address, logType type, logCategory category, logPriority priority,
            DateTime time, string title, string text)
        {
            Log(new LogEntry(address, type, category, priority, time, title, text));
        }

        public static void Log(LogEntry entry)
        {
            Write(entry.ToString());
        }

        public static void Log(Exception ex)
        {
            Log(ex, ex.Source);
        }

        public static void Log(Exception ex, string title)
        {
            Log(0, logType.Error, logCategory.Exception, logPriority.High, DateTime.Now, title, ex.ToString());
        }

        /// <summary>
        /// Logs an exception that is about to end the program.
        /// </summary>
        public static void Catastrophic(Exception ex)
        {
            Log(0, logType.Critical, logCategory.Unhandled, logPriority.Emergency, DateTime.Now,
                "Unhandled exception", ex.ToString());
        }

        /// <summary>
        /// Stops logging; later entries are dropped.
        /// </summary>
        public static void Stop()
        {
            lock (_lock)
            {
                _stopped = true;
            }
        }

        private static void Write(string line)
        {
            lock (_lock)
            {
                if (_stopped)
                {
                    return;
                }
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_logFileName));
                    File.AppendAllText(_logFileName, line + Environment.NewLine);
                }
                catch (Exception e)
                {
                    // A failed write only reaches the console, so logging never stops the caller.
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
