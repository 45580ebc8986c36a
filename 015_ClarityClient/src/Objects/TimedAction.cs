using System;
using System.Xml.Serialization;

namespace ClarityClient.Objects
{
    /// <summary>
    /// One timed model open or synchronize-with-central, sent to the Clarity server and cached as XML
    /// while the server can't be reached. Filename is the cache file it was read from.
    /// </summary>
    public class TimedAction
    {
        public enum ActionTypeEnum
        {
            Open,
            Sync
        }

        public ActionTypeEnum Action { get; set; }
        public DateTime ActionDate { get; set; }

        [XmlIgnore]
        public TimeSpan Duration { get; set; }

        /// <summary>The duration in seconds, as it is stored and sent (TimeSpan has no XML form).</summary>
        public double DurationSeconds
        {
            get { return Duration.TotalSeconds; }
            set { Duration = TimeSpan.FromSeconds(value); }
        }

        public string Accelerator { get; set; }
        public string FileId { get; set; }
        public long FileSize { get; set; }
        public string User { get; set; }
        public string Server { get; set; }

        [XmlIgnore]
        public string Filename { get; set; }
    }
}
