using System;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace AssemblyPreparseUtility
{
    /// <summary>
    /// Appends timestamped entries to a log file named after the current date under the common
    /// application data folder, so each calendar day gets its own file.
    /// </summary>
    public class Logger
    {
        // Used to filter which messages will be appended to the log based on their assigned log level: ALL (will spit out everything, and is the default setting), INFO (just informational messages to document the flow of a session) and ERROR (crash related messages)
        private static int _ALL = 100;
        private static int _INFO = 75;
        private static int _ERROR = 50;
        private static int _OFF = 0;

        // Handle on the directory that the log files will be written to.
        private static string logDirectory = Application.CommonAppDataPath;

        // Handle on the time that Logger was called to initialize a log.  This is used to calculate the total
        // time for the operations during each session.
        private static DateTime _startTime;

        // Handle on the file path that message data will be written to.
        public static string filePath
        {
            // This is worked out on every read, so after midnight it names the next day's file.
            get
            {
                DateTime now = DateTime.Now;
                string file = logDirectory + "\\" + now.ToString("yyyyMMdd") + ".log";
                return file;
            }
        }

        /// <summary>
        /// Retrieves the static value that entitles the user to all messages that Logger.WriteLine is called with.
        /// </summary>
        public static int ALL
        {
            get { return _ALL; }
        }

        /// <summary>
        /// Retrieves the static value that entitles the user to all messages that Logger.WriteLine is called with when the message is of an informative level.
        /// </summary>
        public static int INFO
        {
            get { return _INFO;}
        }

        /// <summary>
        /// Retrieves the static value that entitles the user to all messages that Logger.WriteLine is called with when the message is of an error level.
        /// </summary>
        public static int ERROR
        {
            get { return _ERROR;}
        }

        /// <summary>
        /// Retrieves the static value that prevents all messages that Logger.WriteLine is called with.
        /// </summary>
        public static int OFF
        {
            get { return _OFF;}
        }

        /// <summary>
        /// Initializes the internal time handle to the current DateTime.Now property value.
        /// </summary>
        public static void StartNow()
        {
            _startTime = DateTime.Now;
        }

        /// <summary>
        /// Appends the message to the log, at the specified log level.
        /// </summary>
        /// <param name="message">The message to append to the log.</param>
        /// <param name="level">The level of priority this message is.  The message is written when the log level is at or above this level.</param>
        public static void append(String message, int level)
        {
            // The level is picked by switching on the literal "ALL", so logLevel is always _ALL
            // and every message whose level is 100 or less gets written.
            int logLevel = _OFF;
            switch("ALL")
            {
                case "ALL":
                    logLevel = _ALL;
                    break;
                case "ERROR":
                    logLevel = _ERROR;
                    break;
                case "INFO":
                    logLevel = _INFO;
                    break;
                default:
                    logLevel = _OFF;
                    break;
            }
            // A message passes when the active level is at or above its own. For example, at ALL
            // (100) an INFO message (75) and an ERROR message (50) are both written, while at OFF
            // (0) neither is.
            if (logLevel >= level)
            {
                DateTime nowTime = DateTime.Now;
                TimeSpan duration = TimeSpan.Zero;

                // DateTime is a value type, so this comparison is always true. If StartNow was
                // never called, _startTime is DateTime.MinValue and the elapsed seconds come out
                // as the whole time since year 1.
                if (_startTime != null)
                {
                    duration = (System.DateTime)nowTime - (System.DateTime)_startTime;
                }

                string dir = logDirectory;
                DirectoryInfo dirInfo = new DirectoryInfo(dir);
                if (!dirInfo.Exists) dirInfo.Create();

                // The file name is built again from nowTime rather than read from filePath, so one
                // entry cannot straddle two days between building the name and writing the line.
                string file = logDirectory + "\\" + nowTime.ToString("yyyyMMdd") + ".log";
                // The empty file is created here so that the append below always opens an existing
                // file.
                if (!File.Exists(file))
                {
                    FileStream tempFile = File.Create(file);
                    tempFile.Close();
                }
                try
                {
                    StreamWriter writer = File.AppendText(file);
                    writer.AutoFlush = true;
                    string write = string.Empty;

                    // Each entry reads "seconds since StartNow | clock time | message". The "hh"
                    // format is a 12-hour clock with no AM/PM marker, so 09:00 and 21:00 look the
                    // same.
                    write = string.Format("{0} | {1} | {2}", duration.TotalSeconds.ToString(), nowTime.ToString("hh:mm:ss"), message);
                    writer.WriteLine(write);
                    writer.WriteLine("------------------------------------------------------------------------------");
                    writer.Close();
                }
                catch (Exception e)
                {
                    // A failed write only reaches the console, so logging never stops the caller.
                    Console.WriteLine(e.Message.ToString());
                }
            }
        }

        /// <summary>
        /// Writes a line of string to the log at the INFO level.
        /// </summary>
        /// <param name="format">System.String.Format string</param>
        /// <param name="p">Optional parameters used for the format string.</param>
        public static void WriteLine(string format, params object[] p)
        {
            // AppendFormat throws when the format has more placeholders than p supplies, and
            // braces in a plain message must be doubled.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(format, p);
            append(sb.ToString(), Logger.INFO);
        }
    }
}
