/*
 * Records a reported issue (server, user, project, date, type, detail and model) and can turn it
 * into an error entry for the logging service. The class is serializable, but its file name is
 * left out of binary serialization.
 */
using ClarityClient.Helpers;
using System;

namespace ClarityClient
{
    [Serializable]
    public class ClientIssue
    {
        public String Server { get; set; }
        public String User { get; set; }
        public String ProjectId { get; set; }

        public String ProjectName { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// The explicit backing field lets NonSerialized exclude the file name. After binary
        /// deserialization, Filename is null.
        /// </summary>
        [NonSerialized]
        private String _filename;

        public String InfoType { get; set; }
        public String Detail { get; set; }
        public String Model { get; set; }

        public String Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        internal LoggingService.ServerLog GetWSLog()
        {
            var tWSLog = new LoggingService.ServerLog()
            {
                DateCreated = Date,
                Username = User,
                ServerLogType = LoggingService.LogType.Error,
                Project = ProjectName
            };
            // The model name goes in front of the detail when it is present. For example, Model
            // "A.rvt" and Detail "x" give "A.rvt : x". InfoType, Server, ProjectId and Filename
            // are not copied into the log entry.
            if (!string.IsNullOrEmpty(Model))
            {
                tWSLog.Detail = Model + " : " + Detail;
            }
            else
            {
                tWSLog.Detail = Detail;
            }
            return tWSLog;
        }
    }
}
