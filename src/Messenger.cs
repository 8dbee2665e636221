/*
 * Reports messages by writing each one to a log file and, when a message container was given,
 * adding it to that container's message list as well. Either constructor creates the log writer
 * from the file name; the container is optional.
 */
namespace RenreTor
{
    public class Messenger
    {
        protected MessageContainer msgs;
        protected LogFileWriter log;
        public MessageContainer MessageContainer { get { return msgs; } }
        public LogFileWriter LogFileWriter { get { return log; } }

        public Messenger(string filename, MessageContainer mMsgs)
        {
            msgs = mMsgs;
            log = new LogFileWriter(filename);
        }

        /// <summary>
        /// Leaves msgs null, so WriteMessage only logs.
        /// </summary>
        public Messenger(string filename)
        {
            msgs = null;
            log = new LogFileWriter(filename);
        }

        public void WriteMessage(ErrorLevel errorLevel, string message, string location)
        {
            if (log == null) return;
            log.WriteError(errorLevel, message, location);

            // Each of the five listed levels is added the same way, cleared on exit; a level
            // outside them is logged but not listed.
            if (msgs == null) return;
            switch (errorLevel)
            {
                case ErrorLevel.Info:
                    msgs.MessageList.Add(location, message, ClearLevel.OnExit);
                    break;
                case ErrorLevel.Warning:
                    msgs.MessageList.Add(location, message, ClearLevel.OnExit);
                    break;
                case ErrorLevel.Error:
                    msgs.MessageList.Add(location, message, ClearLevel.OnExit);
                    break;
                case ErrorLevel.Critical:
                    msgs.MessageList.Add(location, message, ClearLevel.OnExit);
                    break;
                case ErrorLevel.Fatal:
                    msgs.MessageList.Add(location, message, ClearLevel.OnExit);
                    break;
            }
           
        }

        /// <summary>
        /// Does nothing when no log writer exists.
        /// </summary>
        public void MergeLogFile()
        {
            if (log == null) return;
            log.MergeLogFile(20);
        }
    }
}
