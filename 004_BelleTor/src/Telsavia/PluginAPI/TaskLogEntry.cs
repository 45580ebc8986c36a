/*
 * Log message stamped with the UTC time it was created. ToString prints that UTC time in the
 * current culture's default date format, then the message.
 */
using System;

namespace Telsavia.PluginAPI
{
    public class TaskLogEntry
    {
        #region Constructors

        public TaskLogEntry(string msg)
        {
            TimeStamp = DateTime.UtcNow;
            Message = msg;
        }

        #endregion

        #region Properties

        public DateTime TimeStamp { get; set; }
        public string Message { get; set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            return TimeStamp.ToString() + ": " + Message;
        }

        #endregion
    }
}
