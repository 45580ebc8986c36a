/*
 * Plain data classes for the task payloads that the TaskService proxy sends and receives: a task
 * with its parameters, event logs, output files and child task ids, plus plugin, post action and
 * paper size records. XmlType places each type in the service's namespace so the XML serializer
 * names its elements as the service does. The classes hold no logic; WebTaskPostAction reuses
 * WebTaskParameter for its name and value pairs.
 */
namespace ClaritySOAP.TaskService {
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    // The task payloads, named by the client under the TaskService proxy's namespace. Same shapes as
    // the server's models (CentralServerWebServices.Models.SOAP), with this proxy's enums.

    [XmlType(Namespace="http://www.Clarity.com/TaskService")]
    public class WebTask {
        public string TargetType { get; set; }
        public int Id { get; set; }
        public string TypeName { get; set; }
        public WebTaskScope Scope { get; set; }
        public WebTaskStatus Status { get; set; }
        public string Target { get; set; }
        public string AbsoluteTarget { get; set; }
        /// <summary>
        /// The DateTime fields are not nullable, so a task with no date set holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DateCreated { get; set; }
        public DateTime DateStarted { get; set; }
        public DateTime DateCompleted { get; set; }
        public int Priority { get; set; }
        public string Processor { get; set; }
        public string ErrorMessage { get; set; }
        public string Server { get; set; }
        public string ProjectExternalDatasource { get; set; }
        public string ExternalProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectSystem { get; set; }
        public int RevitUserId { get; set; }
        public bool CreateActivity { get; set; }
        public string ActivityMessage { get; set; }
        public string ActivityURL { get; set; }
        public string ThumbnailURL { get; set; }
        public bool HasActions { get; set; }
        /// <summary>
        /// The list properties have no initializer, so they are null until set or filled by
        /// deserialization.
        /// </summary>
        public List<WebTaskParameter> TaskParameters { get; set; }
        public List<string> OutputFiles { get; set; }
        /// <summary>
        /// Nullable values such as this one stay null when absent, which keeps a missing value
        /// apart from 0.
        /// </summary>
        public int? FileLoadTime { get; set; }
        public int? TaskProcessId { get; set; }
        public string LogFile { get; set; }
        public TaskErrorType? ErrorType { get; set; }
        public List<WebTaskEventLog> Logs { get; set; }
        public string UserSpecificResources { get; set; }
        /// <summary>
        /// ParentId points up to the parent task, while ChildTasks lists the children by id only,
        /// not as nested tasks.
        /// </summary>
        public int? ParentId { get; set; }
        public List<int> ChildTasks { get; set; }
        public bool ProcessedPostAction { get; set; }
        public bool SpecificUserCredentials { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int? ErrorNumber { get; set; }
        public int RetryCount { get; set; }
    }

    [XmlType(Namespace="http://www.Clarity.com/TaskService")]
    public class Plugin {
        public string Type { get; set; }
        public string Version { get; set; }
        public string Configuration { get; set; }
        public string PlatformParameters { get; set; }
        public string Scopes { get; set; }
        public string ConfigHeader { get; set; }
        public string HelpURL { get; set; }
        public bool SupportsPostAction { get; set; }
        public string HasUserSpecificResources { get; set; }
        public string Platforms { get; set; }
        public string Category { get; set; }
    }

    [XmlType(Namespace="http://www.Clarity.com/TaskService")]
    public class WebTaskParameter {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    [XmlType(Namespace="http://www.Clarity.com/TaskService")]
    public class WebTaskPostAction {
        public string TypeName { get; set; }
        /// <summary>
        /// The parameters are the same name and value pairs as a task's own.
        /// </summary>
        public List<WebTaskParameter> Parameters { get; set; }
    }

    [XmlType(Namespace="http://www.Clarity.com/TaskService")]
    public class WebTaskEventLog {
        public string LogEntry { get; set; }
        public DateTime DateCreated { get; set; }
    }

    [XmlType(Namespace="http://www.Clarity.com/TaskService")]
    public class WebPaperSize {
        public string Name { get; set; }
        /// <summary>
        /// Width and Height are bare numbers; Unit carries what they are measured in.
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }
        public string Unit { get; set; }
    }

}
