/*
 * Holds one log message with the UTC time it was created. ToString writes that time in the current
 * culture's format, followed by the message.
 */
using System;

namespace Telsavia.PluginAPI
{
    public class TaskLogEntry
    {
        public DateTime TimeStamp { get; set; }
        public string Message { get; set; }
        public TaskLogEntry(string msg)
        {
            TimeStamp = DateTime.UtcNow;
            Message = msg;
        }

        public override string ToString()
        {
            return TimeStamp.ToString() + ": " + Message;
        }
    }
}
