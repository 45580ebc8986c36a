using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Clarity.DistributedTasks.ClarityCloud.Models
{
	/// <summary>A task server's record as the cloud service stores it (POST/PUT /TaskServer).</summary>
	internal class CloudTaskServerModel
	{
		public enum TaskServerType
		{
			Revit,
			Windows
		}

		public string externalId { get; set; }
		public string serverName { get; set; }
		[System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumConverter))]
		public TaskServerType serverType { get; set; }
		public string version { get; set; }
		public string office { get; set; }
		public string timeZone { get; set; }
		public string windowsUser { get; set; }
		public string cpuInfo { get; set; }
		public int memorySize { get; set; }
		public int maxMemoryConsumption { get; set; }
		public int maxNumberOfProcesses { get; set; }
		public bool allowMultipleWindowsSessions { get; set; }
		public List<string> CadVersionsSupported { get; set; }
		public string AutodeskUser { get; set; }
		public string autodeskUserExpiration { get; set; }
		public string ExternalIPAddress { get; set; }
		public IList<CloudTaskDefinition> TaskDefinitions { get; set; }
	}

	/// <summary>A task type that a task server registers with the cloud service.</summary>
	internal class CloudTaskDefinition
	{
		public string taskType { get; set; }
		public string taskDisplayName { get; set; }
		public string category { get; set; }
		public string configHeader { get; set; }
		public List<string> platforms { get; set; }
		public List<string> scope { get; set; }
		public List<string> extensions { get; set; }
		public CloudTaskConfiguration configuration { get; set; }
		public string engine { get; set; }
	}

	/// <summary>A task server as GET /TaskServer lists it.</summary>
	internal class CloudTaskServerInfo
	{
		public Guid ExternalId { get; set; }
		public string ServerName { get; set; }
		public string ServerType { get; set; }
		public CloudTaskServerData TaskServerData { get; set; }

		public static List<CloudTaskServerInfo> FromJson(string json) =>
			JsonConvert.DeserializeObject<List<CloudTaskServerInfo>>(json) ?? new List<CloudTaskServerInfo>();
	}

	internal class CloudTaskServerData
	{
		public List<CloudTaskInfo> TaskDefinitions { get; set; }
	}

	/// <summary>A task type of a registered task server, as the cloud service hands it back.</summary>
	internal class CloudTaskInfo
	{
		public string TaskType { get; set; }
		public string TaskDisplayName { get; set; }
		public ToolCategory Category { get; set; }
		public string ConfigHeader { get; set; }
		public DeploymentType Platforms { get; set; }
		public FileType Extensions { get; set; }
	}

	/// <summary>What a task is built from: the fields that the cloud's tasks share.</summary>
	internal abstract class TaskBase
	{
		public int Id { get; set; }
		public string ExternalProjectId { get; set; }
		public IList<Proxies.ProgressLogEntry> LogEntries { get; set; }
	}

	/// <summary>A task server's sign-in to the cloud service (POST /Authentication/Authenticate).</summary>
	internal class AuthenticationRequest
	{
		public AuthenticationRequest(string apiKey, string apiSecret, CloudTaskServerModel.TaskServerType serverType)
		{
			ApiKey = apiKey;
			ApiSecret = apiSecret;
			ServerType = serverType;
		}

		public string ApiKey { get; }
		public string ApiSecret { get; }
		[System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumConverter))]
		public CloudTaskServerModel.TaskServerType ServerType { get; }
	}

	/// <summary>A workset of a cloud-hosted model (GET /ModelData/Workset).</summary>
	internal class WorksetResponse
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}

	/// <summary>The paper sizes a cloud task server prints to; the cloud has no list of its own.</summary>
	internal static class PaperSizes
	{
		public static IList<Proxies.SheetSize> GetAll() => new List<Proxies.SheetSize>
		{
			new Proxies.SheetSize("A4", 210, 297, "mm"),
			new Proxies.SheetSize("A3", 297, 420, "mm"),
			new Proxies.SheetSize("A2", 420, 594, "mm"),
			new Proxies.SheetSize("A1", 594, 841, "mm"),
			new Proxies.SheetSize("A0", 841, 1189, "mm"),
			new Proxies.SheetSize("Letter", 8.5, 11, "in"),
			new Proxies.SheetSize("Tabloid", 11, 17, "in"),
			new Proxies.SheetSize("ARCH D", 24, 36, "in"),
			new Proxies.SheetSize("ARCH E1", 30, 42, "in"),
		};
	}
}

namespace Clarity.DistributedTasks.ClarityCloud.Models.Requests
{
	internal class ClaimTasksRequest
	{
		public int ProcessId { get; set; }
		public IList<int> TasksIds { get; set; }
	}

	internal class ErroredStatusRequest
	{
		public int CurrentTaskId { get; set; }
		public string ErrorMessage { get; set; }
		public string ErrorType { get; set; }
	}

	internal class TaskLogRequest
	{
		public int CurrentTaskId { get; set; }
		public string LogEntry { get; set; }
		public int PercentComplete { get; set; }
	}
}

namespace Clarity.DistributedTasks.ClarityCloud.Models.Reponses
{
	/// <summary>The envelope of the cloud service's paged answers.</summary>
	internal class CloudResponse<T>
	{
		public T Data { get; set; }
	}

	/// <summary>The answer to a task log entry: whether the task has been cancelled meanwhile.</summary>
	internal class TaskLogResponse
	{
		public int TaskId { get; set; }
		public bool IsCanceled { get; set; }
	}
}
