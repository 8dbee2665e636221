using System;

namespace RenreTor
{
    /// <summary>
    /// One entry of a message list: where it came from, its text, the level that clears it and
    /// when it occurred.
    /// </summary>
    public class LogItem
    {
        protected string logLocation;
        protected string logMessage;
        protected ClearLevel clearLevel;
        protected DateTime timeOccurred;

        public string LogLocation
        {
            get { return logLocation; }
            set { logLocation = value; }
        }

        public string LogMessage
        {
            get { return logMessage; }
        }

        public ClearLevel ClearLevel
        {
            get { return clearLevel; }
        }

        public DateTime TimeOccurred
        {
            get { return timeOccurred; }
            set { timeOccurred = value; }
        }

        /// <summary>
        /// Stamped with the current time.
        /// </summary>
        public LogItem(string location, string message, ClearLevel level)
        {
            logLocation = location;
            logMessage = message;
            clearLevel = level;
            timeOccurred = DateTime.Now;
        }

        /// <summary>
        /// Copies every value, the time included.
        /// </summary>
        public LogItem(LogItem item)
        {
            logLocation = item.logLocation;
            logMessage = item.logMessage;
            clearLevel = item.clearLevel;
            timeOccurred = item.timeOccurred;
        }
    }
}
