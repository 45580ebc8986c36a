using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Clarity.DistributedTasks.ClarityCloud.Models;
using Clarity.DistributedTasks.TaskService;
using Newtonsoft.Json;

namespace Clarity.DistributedTasks
{
	/// <summary>
	/// Turns tasks and tokens into text and back, so that a task can be handed to another process
	/// (e.g. the Revit session that runs it) and identified there.
	/// </summary>
	internal static class TaskSerializer
	{
		private class SerializedTask
		{
			public ScheduledTask OnPremise { get; set; }
			public CloudTask Cloud { get; set; }
			public List<KeyValuePair<string, string>> Parameters { get; set; }
		}

		public static string Serialize<T>(T value) => JsonConvert.SerializeObject(value);

		/// <summary>The task as it stands, with the parameters added since it was fetched.</summary>
		public static string Serialize(DistributedTask task)
		{
			return JsonConvert.SerializeObject(new SerializedTask
			{
				OnPremise = task.GetInternalOnPremiseTask(),
				Cloud = task.GetInternalCloudTask(),
				Parameters = task.Parameters.Select(p => new KeyValuePair<string, string>(p.Name, p.Value)).ToList()
			});
		}

		public static DistributedTask DeSerialize(string text)
		{
			var data = JsonConvert.DeserializeObject<SerializedTask>(text);
			var task = data.Cloud != null ? DistributedTask.CreateCloudTask(data.Cloud) : DistributedTask.CreateOnPremiseTask(data.OnPremise);
			if (data.Parameters != null)
			{
				task.Parameters.Clear();
				foreach (var p in data.Parameters)
					task.Parameters.Add(new IRawTaskParameter(p.Key, p.Value));
			}
			return task;
		}

		/// <summary>Only what identifies the task and does not change while it runs.</summary>
		public static string SerializeStaticIdentityTask(DistributedTask task)
		{
			return JsonConvert.SerializeObject(new
			{
				task.Id,
				task.ExternalId,
				task.Server,
				task.TypeName,
				task.Target,
				task.TargetType,
				task.ExternalProjectId,
				task.DateCreate
			});
		}

		/// <summary>A SHA-256 digest (hex) of the text, the same for the same task identity.</summary>
		public static string GenerateDASecurityToken(string text)
		{
			using (var sha = SHA256.Create())
				return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
		}
	}
}
