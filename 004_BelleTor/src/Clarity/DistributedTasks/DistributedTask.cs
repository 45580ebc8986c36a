/*
 * Wraps one task of either back end behind ITask. The private constructor takes a TaskProxy or a
 * CloudTask, and each factory passes one of them and leaves the other null. Each property reads or
 * writes the cloud task when there is one, and the on-premise proxy otherwise, so callers never
 * check which back end they hold. The parameter list is this wrapper's own copy, so AddTempParam
 * changes only it. GetInternalOnPremiseTask and GetInternalCloudTask hand the service's task back
 * with the current OutputFiles, and only the one matching the wrapped back end returns non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clarity.DistributedTasks.ClarityCloud.Models;
using Clarity.DistributedTasks.Proxies;
using Clarity.DistributedTasks.TaskService;

namespace Clarity.DistributedTasks
{
	/// <summary>
	/// One task of either back end: an on-premise task of the central server's task service, or a
	/// task of the cloud service. The task servers hand it to the plug-ins, and take it back to
	/// report its state.
	/// </summary>
	public class DistributedTask : ITask
	{
		/// <summary>
		/// Null for a cloud task; the same object is also held as _task.
		/// </summary>
		private readonly TaskProxy _onPremise;
		private readonly CloudTask _cloud;
		/// <summary>
		/// The same object as _onPremise, seen through ITask, which the forwarding members use. It
		/// is null for a cloud task, and those members never reach it then because they check
		/// _cloud first.
		/// </summary>
		private readonly ITask _task;

		/// <summary>
		/// Whichever argument is non-null decides the back end of every member below.
		/// </summary>
		private DistributedTask(TaskProxy onPremise, CloudTask cloud)
		{
			_onPremise = onPremise;
			_cloud = cloud;
			// _task takes the proxy too, so the forwarding members need no cast.
			_task = onPremise;
			// The parameters are copied once, so that settings injected later stay with this task.
			Parameters = onPremise != null
				? onPremise.GetTaskParameters().ToList()
				: cloud.GetTaskParameters().Cast<IRawTaskParameter>().ToList();
		}

		/// <summary>
		/// Wraps the service's task in a TaskProxy, which supplies the parameters and every
		/// forwarded on-premise value.
		/// </summary>
		internal static DistributedTask CreateOnPremiseTask(ScheduledTask task) => new DistributedTask(new TaskProxy(task), null);

		/// <summary>A task as the central server's REST route /REST/Task/{id} gives it to the add-in (013's WebTask), read as the task service's task.</summary>
		internal static DistributedTask CreateOnPremiseTask(CentralServerWebServices.Models.SOAP.WebTask task)
			=> CreateOnPremiseTask(Newtonsoft.Json.JsonConvert.DeserializeObject<ScheduledTask>(Newtonsoft.Json.JsonConvert.SerializeObject(task)));

		/// <summary>
		/// The cloud task itself is kept; no proxy is made for this back end.
		/// </summary>
		internal static DistributedTask CreateCloudTask(CloudTask task) => new DistributedTask(null, task);

		/// <summary>The service's task, with this task's output files.</summary>
		internal ScheduledTask GetInternalOnPremiseTask() => _onPremise?.GetInternalTask(OutputFiles);

		/// <summary>
		/// Null for an on-premise task; otherwise the cloud task built with this wrapper's current
		/// OutputFiles.
		/// </summary>
		internal CloudTask GetInternalCloudTask() => _cloud?.GetInternalTask(OutputFiles);

		/// <summary>
		/// True only when the wrapper was made by CreateCloudTask.
		/// </summary>
		public bool IsCloudTask => _cloud != null;

		/// <summary>The parameters of the task, with those added since it was fetched.</summary>
		public IList<IRawTaskParameter> Parameters { get; }

		/// <summary>
		/// Returns the wrapper's own list, including anything AddTempParam added, not a fresh read
		/// from the back end.
		/// </summary>
		public IList<IRawTaskParameter> GetTaskParameters() => Parameters;

		/// <summary>Adds a parameter for this run only (the add-in's host and SSL for a local run); it is not sent back to the server.</summary>
		public void AddTempParam(string name, string value) => Parameters.Add(new IRawTaskParameter(name, value));

		/// <summary>The project id that the central server's project settings are kept under.</summary>
		public string ClarityProjectId => ExternalProjectId;

		/// <summary>
		/// Another name for LogFile, so it reads and writes the same back-end value.
		/// </summary>
		public string LogFileName { get => LogFile; set => LogFile = value; }

		/// <summary>For a cloud-hosted model the data source names the hub.</summary>
		public string GetBIM360HubName() => ProjectExternalDatasource;

		public string GetBIM360ProjectName() => Project;

		/// <summary>
		/// Every forwarding member below follows this form: the cloud task's value when there is
		/// one, else the proxy's.
		/// </summary>
		public int Id => _cloud != null ? _cloud.Id : _task.Id;
		public string ExternalId => _cloud != null ? _cloud.ExternalId : _task.ExternalId;
		public string TypeName => _cloud != null ? _cloud.TypeName : _task.TypeName;
		public string Target => _cloud != null ? _cloud.Target : _task.Target;
		public string Server => _cloud != null ? _cloud.Server : _task.Server;
		public string Processor => _cloud != null ? _cloud.Processor : _task.Processor;
		public string AbsoluteTarget => _cloud != null ? _cloud.AbsoluteTarget : _task.AbsoluteTarget;
		public string TargetType => _cloud != null ? _cloud.TargetType : _task.TargetType;
		public int Priority => _cloud != null ? _cloud.Priority : _task.Priority;
		public string ProjectSystem => _cloud != null ? _cloud.ProjectSystem : _task.ProjectSystem;
		public string ExternalProjectId => _cloud != null ? _cloud.ExternalProjectId : _task.ExternalProjectId;
		public string Username => _cloud != null ? _cloud.Username : _task.Username;
		public bool HasActions => _cloud != null ? _cloud.HasActions : _task.HasActions;
		public TaskServerContracts.TaskScopeEnum Scope => _cloud != null ? _cloud.Scope : _task.Scope;
		public bool SpecificUserCredentials => _cloud != null ? _cloud.SpecificUserCredentials : _task.SpecificUserCredentials;
		public string UserSpecificResources => _cloud != null ? _cloud.UserSpecificResources : _task.UserSpecificResources;
		public int? ParentId => _cloud != null ? _cloud.ParentId : _task.ParentId;
		public string ProjectExternalDatasource => _cloud != null ? _cloud.ProjectExternalDatasource : _task.ProjectExternalDatasource;
		public string Project => _cloud != null ? _cloud.Project : _task.Project;
		public int RevitUserId => _cloud != null ? _cloud.RevitUserId : _task.RevitUserId;
		public DateTime DateCreate => _cloud != null ? _cloud.DateCreate : _task.DateCreate;
		/// <summary>
		/// For a cloud task with no child list, a new empty list comes back on each read, so items
		/// added to it are not kept. The on-premise value is passed through unchanged.
		/// </summary>
		public List<int> ChildTasks => _cloud != null ? (_cloud.ChildTasks ?? new List<int>()) : _task.ChildTasks;
		public int RetryCount => _cloud != null ? _cloud.RetryCount : _task.RetryCount;

		/// <summary>
		/// Each setter writes to the same back end its getter reads, so a value set here reads back
		/// unchanged.
		/// </summary>
		public TaskServerContracts.TaskStatusEnum Status
		{
			get => _cloud != null ? _cloud.Status : _task.Status;
			set { if (_cloud != null) _cloud.Status = value; else _task.Status = value; }
		}

		public int? FileLoadTime
		{
			get => _cloud != null ? _cloud.FileLoadTime : _task.FileLoadTime;
			set { if (_cloud != null) _cloud.FileLoadTime = value; else _task.FileLoadTime = value; }
		}

		/// <summary>
		/// Setting LogEntries replaces the back end's whole list, not its entries.
		/// </summary>
		public IList<ProgressLogEntry> LogEntries
		{
			get => _cloud != null ? _cloud.LogEntries : _task.LogEntries;
			set { if (_cloud != null) _cloud.LogEntries = value; else _task.LogEntries = value; }
		}

		public int? TaskProcessId
		{
			get => _cloud != null ? _cloud.TaskProcessId : _task.TaskProcessId;
			set { if (_cloud != null) _cloud.TaskProcessId = value; else _task.TaskProcessId = value; }
		}

		public ProcessorKind? ErrorType
		{
			get => _cloud != null ? _cloud.ErrorType : _task.ErrorType;
			set { if (_cloud != null) _cloud.ErrorType = value; else _task.ErrorType = value; }
		}

		public int? ErrorNumber
		{
			get => _cloud != null ? _cloud.ErrorNumber : _task.ErrorNumber;
			set { if (_cloud != null) _cloud.ErrorNumber = value; else _task.ErrorNumber = value; }
		}

		public string ErrorMessage
		{
			get => _cloud != null ? _cloud.ErrorMessage : _task.ErrorMessage;
			set { if (_cloud != null) _cloud.ErrorMessage = value; else _task.ErrorMessage = value; }
		}

		public bool CreateActivity
		{
			get => _cloud != null ? _cloud.CreateActivity : _task.CreateActivity;
			set { if (_cloud != null) _cloud.CreateActivity = value; else _task.CreateActivity = value; }
		}

		public string ActivityMessage
		{
			get => _cloud != null ? _cloud.ActivityMessage : _task.ActivityMessage;
			set { if (_cloud != null) _cloud.ActivityMessage = value; else _task.ActivityMessage = value; }
		}

		public string ActivityUrl
		{
			get => _cloud != null ? _cloud.ActivityUrl : _task.ActivityUrl;
			set { if (_cloud != null) _cloud.ActivityUrl = value; else _task.ActivityUrl = value; }
		}

		public string ThumbnailUrl
		{
			get => _cloud != null ? _cloud.ThumbnailUrl : _task.ThumbnailUrl;
			set { if (_cloud != null) _cloud.ThumbnailUrl = value; else _task.ThumbnailUrl = value; }
		}

		public DateTime DateCompleted
		{
			get => _cloud != null ? _cloud.DateCompleted : _task.DateCompleted;
			set { if (_cloud != null) _cloud.DateCompleted = value; else _task.DateCompleted = value; }
		}

		public DateTime DateStarted
		{
			get => _cloud != null ? _cloud.DateStarted : _task.DateStarted;
			set { if (_cloud != null) _cloud.DateStarted = value; else _task.DateStarted = value; }
		}

		public string LogFile
		{
			get => _cloud != null ? _cloud.LogFile : _task.LogFile;
			set { if (_cloud != null) _cloud.LogFile = value; else _task.LogFile = value; }
		}

		public string Password
		{
			get => _cloud != null ? _cloud.Password : _task.Password;
			set { if (_cloud != null) _cloud.Password = value; else _task.Password = value; }
		}

		public bool ProcessedPostAction
		{
			get => _cloud != null ? _cloud.ProcessedPostAction : _task.ProcessedPostAction;
			set { if (_cloud != null) _cloud.ProcessedPostAction = value; else _task.ProcessedPostAction = value; }
		}

		/// <summary>
		/// This is the list that both GetInternal methods pass to GetInternalTask; setting it
		/// replaces the back end's list.
		/// </summary>
		public IList<string> OutputFiles
		{
			get => _cloud != null ? _cloud.OutputFiles : _task.OutputFiles;
			set { if (_cloud != null) _cloud.OutputFiles = value; else _task.OutputFiles = value; }
		}

		/// <summary>
		/// For example, Id 12, TypeName Export and Target a.rvt give "12 Export a.rvt".
		/// </summary>
		public override string ToString() => $"{Id} {TypeName} {Target}";
	}
}
