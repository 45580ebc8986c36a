using System;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// An event log.
    /// </summary>
    [System.Serializable()]
    public class WebTaskEventLog
    {
        /// <summary>
        /// Message logged.
        /// </summary>
        public string LogEntry { get; set; }

        /// <summary>
        /// Value type; an unset date reads as DateTime.MinValue.
        /// </summary>
        public DateTime DateCreated { get; set; }
    }
}
