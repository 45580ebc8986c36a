using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CentralServerWebServices.Models.SOAP;
using Clarity.DistributedTasks;
using Clarity.PluginAPI;
using Clarity.TaskServerWinService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telsavia.PluginAPI;
using Xunit;

namespace Clarity.Tests.TaskServer
{
	/// <summary>
	/// The central server and cloud task service stand-ins on free 127.0.0.1 ports, and a task
	/// server's settings pointing at them.
	/// </summary>
	public sealed class TaskServerFixture : IDisposable
	{
		public const string ScheduleId = "21";
		public const string PdfScheduleId = "22";

		public CentralServerStandIn.Program Central { get; }
		public CloudTaskServiceStandIn.Program Cloud { get; }
		public string CentralHost { get; }
		public string Folder { get; }
		public string Artifacts => Path.Combine(Folder, "artifacts");
		/// <summary>A model of the project (the Revit stand-in's format) that its PDF schedule prints.</summary>
		public string PlansModel => Path.Combine(Folder, "Plans.json");

		public TaskServerFixture()
		{
			Folder = Path.Combine(Path.GetTempPath(), "TaskServerTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Folder);

			var data = new JObject
			{
				["Manifest"] = new JObject { ["LicenseType"] = "WORKSHARE", ["ServerName"] = "central-test" },
				["Users"] = new JArray(new JObject { ["Id"] = 1, ["UserName"] = "taskserver", ["Password"] = "secret" }),
				["Projects"] = new JArray(new JObject
				{
					["Id"] = "p1", ["Name"] = "Tower", ["Office"] = "Main", ["Models"] = new JArray("Tower.rvt", PlansModel),
					["TaskSchedules"] = new JArray(new JObject { ["Id"] = int.Parse(ScheduleId), ["Name"] = "Export", ["TaskType"] = "FileExport", ["FileScoped"] = true },
						new JObject { ["Id"] = int.Parse(PdfScheduleId), ["Name"] = "PDF", ["TaskType"] = "RVT.PDF", ["FileScoped"] = true }),
				}),
			};
			var dataFile = Path.Combine(Folder, "central.json");
			File.WriteAllText(dataFile, data.ToString());
			Environment.SetEnvironmentVariable("CENTRALSERVER_ARTIFACTS", Artifacts);
			int port = FreePort();
			Central = new CentralServerStandIn.Program(CentralServerStandIn.ServerState.Load(dataFile), port);
			Central.Start();
			CentralHost = "127.0.0.1:" + port;

			var cloudData = new JObject { ["Tenant"] = "Test", ["ApiKeys"] = new JObject { ["key"] = "secret" }, ["Tasks"] = new JArray() };
			Cloud = new CloudTaskServiceStandIn.Program(cloudData, FreePort(), Path.Combine(Folder, "cloud-uploads"));
			Cloud.Start();
		}

		private static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>The settings file of a task server working for the central server, or for the cloud.</summary>
		public string WriteConfig(bool cloud)
		{
			var host = cloud
				? new JObject { ["HostName"] = "claritycloud", ["IsClarityCloud"] = true, ["UserName"] = "key", ["Password"] = "secret" }
				: new JObject { ["HostName"] = CentralHost, ["Secure"] = false, ["UserName"] = "taskserver", ["Password"] = "secret" };
			var config = new JObject
			{
				["HostConfigs"] = new JArray(host),
				["Office"] = "Main",
				["WhichRevit"] = new JObject { ["2024"] = "Revit.exe" },
				["MaxInstancesOfRevit"] = 1,
				["ClarityCloudLocationUrl"] = Cloud.BaseAddress,
			};
			var file = Path.Combine(Folder, cloud ? "cloud.config" : "central.config");
			File.WriteAllText(file, config.ToString());
			return file;
		}

		/// <summary>Queues a task on the central server.</summary>
		public WebTask Queue(string typeName, string target, params (string Name, string Value)[] parameters)
		{
			lock (Central.State.Lock)
			{
				var task = new WebTask
				{
					Id = Central.State.Tasks.Select(t => t.Id).DefaultIfEmpty(0).Max() + 1,
					TypeName = typeName,
					Status = WebTaskStatus.New,
					Scope = WebTaskScope.File,
					Target = target,
					AbsoluteTarget = target,
					TargetType = "File",
					Project = "p1",
					DateCreated = DateTime.UtcNow,
				};
				task.TaskParameters.AddRange(parameters.Select(p => new WebTaskParameter { Name = p.Name, Value = p.Value }));
				Central.State.Tasks.Add(task);
				return task;
			}
		}

		/// <summary>A started task server (TaskServerService) with the FileExportPlugin; createTask makes the plug-in create a task of the schedule.</summary>
		internal IsolatedTaskServer TaskServer(bool cloud, string createTask = null)
			=> new IsolatedTaskServer(WriteConfig(cloud), Path.Combine(Folder, "work"), createTask, false);

		/// <summary>A started task server with the core's own plug-ins, as its program loads them.</summary>
		internal IsolatedTaskServer CoreTaskServer()
			=> new IsolatedTaskServer(WriteConfig(false), Path.Combine(Folder, "work"), null, true);

		public void Dispose()
		{
			Central.Stop();
			Cloud.Stop();
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}

	[CollectionDefinition("TaskServer")]
	public class TaskServerCollection : ICollectionFixture<TaskServerFixture>
	{
	}

	/// <summary>
	/// A plug-in as the task server loads them: it writes one output file per run, from the task's
	/// "Text" parameter, or fails the way a plug-in fails when its model can't be opened.
	/// </summary>
	internal class FileExportPlugin : ITaskPlugin
	{
		public const string Type = "FileExport";

		/// <summary>When set, the plug-in creates a task of the fixture's schedule on this target (the task-creation API).</summary>
		public string CreateTaskTarget { get; set; }

		public void GetPlugInOptions(PluginDescriptor plugIn)
			=> plugIn.Set(new[] { Type }, "<?xml version=\"1.0\"?><TaskConfiguration><TaskParameter type=\"textbox\" name=\"Text\" default=\"\" hintTip=\"What to write\"/></TaskConfiguration>",
				"File", "Writes a file", "", false, "", null, "REVIT, HYBRID", "Print/Export", "File export", false, "RVT");

		public bool CanProcess(string taskType) => taskType == Type;

		public bool CanProcessTask(TaskProxy t, TaskRunOptions pluginExtraData) => CanProcess(t.TypeName);

		public bool Execute(TaskProxy t)
		{
			if (!File.Exists(t.OriginalPath))
				throw new FileNotFoundException("The model was not found: " + t.OriginalPath);
			if (CreateTaskTarget != null)
				t.AddToLog("Created task " + TaskApiHelper.CreateTask(t, new TaskCreationOptions { ScheduleId = TaskServerFixture.ScheduleId, Target = CreateTaskTarget }), true);
			var text = t.GetParameterValue("Text");
			if (text == null)
				return false;
			var output = Path.Combine(t.GetProjectArtifactPath(), Path.GetFileNameWithoutExtension(t.OriginalPath) + ".txt");
			File.WriteAllText(output, text);
			t.AddToLog("Wrote " + output, true);
			t.OutputFiles = new List<string> { output };
			return true;
		}
	}
}

namespace Clarity.Tests.TaskServer
{
	/// <summary>
	/// The task server run in an application domain over its own program folder (TaskServer/bin):
	/// the test project's folder holds part 014's older RestSharp, which the core can't run with.
	/// </summary>
	internal sealed class IsolatedTaskServer : IDisposable
	{
		private readonly AppDomain _domain;
		private readonly TaskServerRunner _runner;

		public IsolatedTaskServer(string configFile, string workFolder, string createTask, bool corePlugins)
		{
			var testFolder = Path.GetDirectoryName(typeof(IsolatedTaskServer).Assembly.Location);
			var configuration = new DirectoryInfo(testFolder).Parent.Name;
			var root = new DirectoryInfo(testFolder);
			while (root != null && !File.Exists(Path.Combine(root.FullName, "TaskServer", "Clarity.TaskServerWinService.csproj")))
				root = root.Parent;
			var programFolder = Path.Combine(root.FullName, "TaskServer", "bin", configuration, "net48");
			_domain = AppDomain.CreateDomain("TaskServer", null, new AppDomainSetup { ApplicationBase = programFolder });
			_runner = (TaskServerRunner)_domain.CreateInstanceFromAndUnwrap(typeof(TaskServerRunner).Assembly.Location, typeof(TaskServerRunner).FullName);
			_runner.Start(configFile, workFolder, createTask, corePlugins);
		}

		public int Poll() => _runner.Poll();

		public void Dispose() => AppDomain.Unload(_domain);
	}

	/// <summary>Starts the task server inside its application domain, as its program does.</summary>
	public class TaskServerRunner : MarshalByRefObject
	{
		private TaskServerService _service;

		public void Start(string configFile, string workFolder, string createTask, bool corePlugins)
		{
			var config = Clarity.TaskServerWinService.Program.UseConfigFile(configFile);
			var plugins = corePlugins ? TaskServerService.LoadPlugins(typeof(TaskServerConfig).Assembly) : new ITaskPlugin[] { new FileExportPlugin { CreateTaskTarget = createTask } };
			_service = new TaskServerService(config, "ClarityRevitTaskServer", plugins, workFolder);
			_service.Start();
		}

		public int Poll() => _service.Poll();
	}
}
