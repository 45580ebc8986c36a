/*
 * Describes a task exchanged with Clarity Cloud as JSON. It extends TaskBase and hides its Id,
 * ExternalProjectId and LogEntries with new members. Newtonsoft requires ExternalId, TypeName,
 * Target and TargetType to be present when deserializing, writes Scope and Status as enum names,
 * and leaves Password out. GetTaskParameters turns the TaskParameters pairs, which only this class
 * can read, into CloudTaskParameter objects and adds defaults for region and project id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clarity.DistributedTasks.Interfaces;
using Clarity.DistributedTasks.ClarityCloud.Models;
using System.Security;
using RestSharp;
using Newtonsoft.Json;
using Clarity.DistributedTasks.Proxies;
using Newtonsoft.Json.Converters;
using Clarity.DistributedTasks.TaskService;

namespace Clarity.DistributedTasks.ClarityCloud.Models
{
    internal class CloudTask : TaskBase
    {
        private readonly int? parentId;

        /// <summary>
        /// Sets Server to "ClarityCloud", ErrorType to System and TaskProcessId to null, and gives
        /// OutputFiles an empty list when it is null.
        /// </summary>
        public CloudTask()
        {
            Server = "ClarityCloud";
            if (OutputFiles == null)
                OutputFiles = new List<string>();
            TaskProcessId = null;
            // parentId is readonly and assigned only here, so ParentId always returns null.
            parentId = null;
            ErrorType = ProcessorKind.System;
        }
        public new int Id { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string ExternalId { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string TypeName { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Target { get; set; }

        public string Server { get; set; }

        public string Processor { get; set; }

        public string AbsoluteTarget { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string TargetType { get; set; }

        public int Priority { get; set; }

        public string ProjectSystem { get; set; }

        public new string ExternalProjectId { get; set; }

        public string Username { get; set; }

        public bool HasActions { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public TaskDefinitions.TaskScopeEnum Scope { get; set; }

        /// <summary>
        /// Get-only and fixed at false; a value in incoming JSON cannot change it.
        /// </summary>
        public bool SpecificUserCredentials
        {
            get { return false; }
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public TaskDefinitions.TaskStatusEnum Status { get; set; }

        public int? FileLoadTime { get; set; }

        public new IList<ProgressLogEntry> LogEntries { get; set; }

        public string UserSpecificResources { get; set; }

        public int? TaskProcessId { get; set; }
        public ProcessorKind? ErrorType { get; set; }
        public int? ErrorNumber { get; set; }
        public string ErrorMessage { get; set; }
        public int? ParentId { get 
            {
                return parentId;
            } }
        public List<int> ChildTasks { get; set; }
        public bool ProcessedPostAction { get; set; }
        public IList<string> OutputFiles { get; set; }
        public int RevitUserId { get; set; }
        public string Project { get; set; }
        public string ProjectExternalId { get; set; }
        public string ProjectExternalDatasource { get; set; }
        public string ActivityMessage { get; set; }
        public bool CreateActivity { get; set; }
        public string ActivityUrl { get; set; }
        public string ThumbnailUrl { get; set; }
        public DateTime DateStarted { get; set; }
        public DateTime DateCompleted { get; set; }
        public string LogFile { get; set; }

        [JsonIgnore]
        public string Password { get; set; }

        /// <summary>
        /// Returns this same instance, not a copy, after replacing OutputFiles when outputFiles is
        /// non-null.
        /// </summary>
        internal CloudTask GetInternalTask(IList<string> outputFiles)
        {
            onOutputFileSet(outputFiles);
            return this;
        }

        private void onOutputFileSet(IList<string> values)
        {
            if (values != null)
            {
                // Stores a copy, so later changes to the caller's list do not reach the task.
                OutputFiles = values.ToArray();
            }
        }

        /// <summary>
        /// The private getter means only this class reads the list, through GetTaskParameters.
        /// </summary>
        public IList<TaskParameter> TaskParameters { private get; set; }

        public DateTime DateCreate { get; set; }

        /// <summary>
        /// Get-only and fixed at 0.
        /// </summary>
        public int RetryCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Example: [("clarity.bim360region","EU")] keeps EU, because names are compared in upper
        /// case, and adds CLARITY.PROJECTEXTERNALID with ProjectExternalId. A null TaskParameters
        /// returns an empty list without either default.
        /// </summary>
        public IList<CloudTaskParameter> GetTaskParameters()
        {
            if (TaskParameters == null)
                return new List<CloudTaskParameter>();

            var parameters = new List<CloudTaskParameter>();
            foreach (var param in TaskParameters)
                parameters.Add(new CloudTaskParameter(param.Name, param.Value));

            if (!parameters.Any(x => x.Name.ToUpper() == "CLARITY.BIM360REGION"))
                parameters.Add(new CloudTaskParameter("CLARITY.BIM360REGION", "US"));

            // Reads ProjectExternalId, not the hidden ExternalProjectId.
            if (!parameters.Any(x => x.Name.ToUpper() == "CLARITY.PROJECTEXTERNALID"))
                parameters.Add(new CloudTaskParameter("CLARITY.PROJECTEXTERNALID", ProjectExternalId));

            return parameters;
        }
    }

    /// <summary>
    /// A plain name/value pair that GetTaskParameters copies into CloudTaskParameter.
    /// </summary>
    internal class TaskParameter
    {
        public TaskParameter() { }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
