using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Clarity.DistributedTasks
{
	/// <summary>
	/// The task server's settings, kept as JSON in ClarityTaskService.config (see
	/// Telsavia.RevitTaskPlugins.TaskManagerHelper for where the file lies). The cloud task server
	/// reads the same file; ClarityCloudSettings is its name there.
	/// </summary>
	public class TaskServerConfig
	{
		/// <summary>The central servers (or the cloud) that this task server works for.</summary>
		public List<HostConfig> HostConfigs { get; set; } = new List<HostConfig>();

		public string Office { get; set; }

		/// <summary>The Revit versions this machine runs, e.g. "2024", each with its program.</summary>
		public Dictionary<string, string> WhichRevit { get; set; } = new Dictionary<string, string>();

		public int MaxInstancesOfRevit { get; set; }

		public double MaxRevitMemoryConsumptionPercentage { get; set; }

		[JsonIgnore]
		public int MaxRevitMemoryConsumptionPercentageAsInt => (int)MaxRevitMemoryConsumptionPercentage;

		public bool AllowMultipleHostAppSessions { get; set; }

		/// <summary>The cloud service's address; "PROD" (or no settings at all) means the live one.</summary>
		public string ClarityCloudLocationUrl { get; set; } = "PROD";

		/// <summary>Reads the installed settings file; null when there is none.</summary>
		public static TaskServerConfig Read() => Telsavia.RevitTaskPlugins.TaskManagerHelper.GetTaskManagerConfig();

		/// <summary>Reads a settings file; null, after telling <paramref name="log"/>, when it can't be read.</summary>
		public static TaskServerConfig Deserialize(string file, Action<string> log)
		{
			try
			{
				var config = JsonConvert.DeserializeObject<TaskServerConfig>(File.ReadAllText(file));
				if (config != null)
				{
					config.HostConfigs = config.HostConfigs ?? new List<HostConfig>();
					config.WhichRevit = config.WhichRevit ?? new Dictionary<string, string>();
				}
				return config;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is JsonException)
			{
				log?.Invoke($"Unable to read the task server settings {file}: {ex.Message}");
				return null;
			}
		}
	}
}
