using System;

namespace TELTANEX.VALRIBEX.TeltaNexEventLog
{
    /// <summary>
    /// One entry of the event log: the device it concerns (0 for the application), its kind,
    /// category and priority, when it happened, a title and the text.
    /// </summary>
    public class LogEntry
    {
        private ushort _address;
        private logType _type;
        private logCategory _category;
        private logPriority _priority;
        private DateTime _time;
        private string _title;
        private string _text;

        public LogEntry(ushort address, logType type, logCategory category, logPriority priority,
            DateTime time, string title, string text)
        {
            _address = address;
            _type = type;
            _category = category;
            _priority = priority;
            _time = time;
            _title = title;
            _text = text;
        }

        public ushort Address { get { return _address; } }
        public logType Type { get { return _type; } }
        public logCategory Category { get { return _category; } }
        public logPriority Priority { get { return _priority; } }
        public DateTime Time { get { return _time; } }
        public string Title { get { return _title; } }
        public string Text { get { return _text; } }

        /// <summary>
        /// The line written to the log file: "time | type | category | priority | address | title | text".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0:yyyy-MM-dd HH:mm:ss} | {1} | {2} | {3} | {4} | {5} | {6}",
                _time, _type, _category, _priority, _address, _title, _text);
        }
    }
}
