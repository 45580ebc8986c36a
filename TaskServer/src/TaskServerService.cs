/*
 * Connects a task server to its configured hosts and runs their tasks through plug-ins loaded by
 * reflection. Start must run first: it fills the host list that each Poll then walks in settings
 * order, so a Poll before Start finds no hosts and returns 0. For each host, Poll asks for tasks,
 * picks a plug-in for each task, claims the runnable ones and runs the claimed tasks one after
 * another. Run then reports one of three outcomes to the host: errored, given back or completed.
 * The table of running tasks is shared with CancelTask, the cancel callback handed to each task
 * manager, so every access to it takes a lock on that table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.Interfaces;
using Clarity.DistributedTasks.Proxies;
using Clarity.FileAccessor;
using Clarity.SysUtils;
using log4net;
using Telsavia.PluginAPI;
using TaskProxy = Telsavia.PluginAPI.TaskProxy;

namespace Clarity.TaskServerWinService
{
	/// <summary>
	/// The task server's work: it registers with every host of the settings, then on each poll
	/// retrieves the suitable tasks, claims those that a plug-in can run, runs them and reports
	/// their outcome, log and artifacts back to the host that gave them.
	/// </summary>
	internal partial class TaskServerService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(TaskServerService));

		private readonly TaskServerConfig _config;
		private readonly string _processorName;
		private readonly IList<ITaskPlugin> _plugins;
		private readonly string _workFolder;
		/// <summary>
		/// Each host's settings paired with its task manager, kept in the order of the settings
		/// file.
		/// </summary>
		private readonly List<KeyValuePair<HostConfig, ITaskServer>> _servers = new List<KeyValuePair<HostConfig, ITaskServer>>();
		/// <summary>
		/// Task id to the token source of that task's run options. Entries exist only while Run is
		/// working on the task.
		/// </summary>
		private readonly Dictionary<int, CancellationTokenSource> _running = new Dictionary<int, CancellationTokenSource>();

		public TaskServerService(TaskServerConfig config, string processorName, IList<ITaskPlugin> plugins, string workFolder)
		{
			_config = config;
			_processorName = processorName;
			_plugins = plugins;
			_workFolder = workFolder;
		}

		public IEnumerable<ITaskServer> Servers => _servers.Select(s => s.Value);

		/// <summary>The plug-ins of an assembly: each class that implements ITaskPlugin.</summary>
		public static IList<ITaskPlugin> LoadPlugins(System.Reflection.Assembly assembly)
		{
			// Keeps only concrete classes with a public parameterless constructor. An exception
			// thrown by a plug-in's constructor propagates out of this method.
			return assembly.GetTypes()
				.Where(t => typeof(ITaskPlugin).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null)
				.Select(t => (ITaskPlugin)Activator.CreateInstance(t))
				.ToList();
		}

		/// <summary>Gets a task manager for each configured host and registers this server's plug-ins with it.</summary>
		public void Start()
		{
			// The assembly version serves as both the Clarity version and the update version, and
			// it goes into every plug-in descriptor.
			var version = typeof(TaskServerConfig).Assembly.GetName().Version.ToString();
			// The session token is set to expire one day after Start.
			var session = new SessionInfo { ClarityVersion = version, UpdateVersion = version, CurrentUser = Environment.UserName, TokenExpiration = DateTime.Now.AddDays(1) };
			var plugins = DescribePlugins(version);
			foreach (var host in _config.HostConfigs)
			{
				// Cloud hosts are looked up under the fixed name "claritycloud"; every other host
				// is looked up by its host name.
				var lookup = host.IsClarityCloud ? "claritycloud" : host.HostName;
				_log.Info($"Connecting to {host.HostDisplayName} as {_processorName}");
				var server = ServerManagerFactory.GetTaskManager(_config, lookup, _processorName, CancelTask);
				// Nothing here catches exceptions. If a host fails to connect or register, Start
				// throws, the hosts before it stay in the list and the hosts after it are never
				// added.
				server.Register(session, _config, plugins);
				_servers.Add(new KeyValuePair<HostConfig, ITaskServer>(host, server));
			}
		}

		/// <summary>One pass over the hosts: the number of tasks that were run.</summary>
		public int Poll()
		{
			int ran = 0;
			foreach (var entry in _servers)
			{
				try
				{
					// A failing host is logged and counts as zero tasks, and the other hosts are
					// still polled.
					ran += Poll(entry.Key, entry.Value);
				}
				catch (Exception ex)
				{
					_log.Error($"Unable to poll {entry.Key.HostDisplayName} for tasks", ex);
				}
			}
			return ran;
		}

		private int Poll(HostConfig host, ITaskServer server)
		{
			// Uses the highest key of WhichRevit under the default ordering, for example 2024 from
			// 2022 and 2024. When there are no keys the value is the default.
			var version = _config.WhichRevit.Keys.OrderBy(k => k).LastOrDefault();
			var offered = server.RetrieveSuitableTasks(version, false);
			if (offered == null || offered.Count == 0)
				return 0;

			// These options are only for CanProcessTask. They have no file accessors and no
			// cancellation token.
			var options = new TaskRunOptions(new Dictionary<string, IFileAccessor>(), null);
			// Keyed by task id, so a second offered task with the same id replaces the first.
			var runnable = new Dictionary<int, KeyValuePair<ITaskPlugin, TaskProxy>>();
			foreach (var task in offered)
			{
				if (IsDisabled(host, task.TypeName))
					continue;
				var proxy = CreateProxy(task);
				// The first plug-in in load order that accepts both the task's type name and its
				// proxy wins.
				var plugin = _plugins.FirstOrDefault(p => p.CanProcess(task.TypeName) && p.CanProcessTask(proxy, options));
				if (plugin != null)
					runnable[task.Id] = new KeyValuePair<ITaskPlugin, TaskProxy>(plugin, proxy);
			}
			if (runnable.Count == 0)
				return 0;

			// Only runnable tasks are offered for claiming, tagged with this process's id. The
			// host may claim fewer, and only the claimed ones run, one after another within this
			// poll.
			var claimed = server.ClaimTasks2(offered.Where(t => runnable.ContainsKey(t.Id)).ToList(), Process.GetCurrentProcess().Id, "");
			foreach (var task in claimed)
			{
				var job = runnable[task.Id];
				Run(server, task, job.Key, job.Value);
			}
			// Counts the claimed tasks, whether they completed, errored or were given back.
			return claimed.Count;
		}

		private TaskProxy CreateProxy(DistributedTask task)
		{
			var environment = ServerManagerFactory.ConvertProcessorName(_processorName) == TaskServerContracts.TaskServerProcessingTypes.ClarityWindowsTaskServer
				? TaskProxy.EnvironmentType.Windows
				: TaskProxy.EnvironmentType.Revit;
			// Uses the absolute target when one is set, else the plain target. Each proxy gets its
			// own plug-in logger.
			return new TaskProxy(task, new PluginLogger(), environment) { OriginalPath = task.AbsoluteTarget ?? task.Target };
		}

		private static bool IsDisabled(HostConfig host, string typeName)
		{
			// A null list disables nothing. Names match regardless of case, so "Export" disables a
			// task of type "EXPORT".
			return host.DisabledTasks != null && host.DisabledTasks.Any(d => string.Equals(d, typeName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Runs one claimed task: an exception or an error message marks it errored, a plug-in
		/// that returns false without one gives the task back, anything else completes it with
		/// its output files uploaded.
		/// </summary>
		private void Run(ITaskServer server, DistributedTask task, ITaskPlugin plugin, TaskProxy proxy)
		{
			// The token is registered before any work so that a cancel arriving during the run
			// reaches it. The finally block removes it again.
			var cancel = new CancellationTokenSource();
			lock (_running)
				_running[task.Id] = cancel;
			// One folder per task under the work folder, for example ...\ClarityTaskServer\42 for
			// task 42.
			var artifactFolder = Path.Combine(_workFolder, task.Id.ToString());
			try
			{
				server.SetTaskInProgress(task);
				Directory.CreateDirectory(artifactFolder);
				proxy.SetProjectArtifactPath(artifactFolder);
				var options = new TaskRunOptions(new Dictionary<string, IFileAccessor>(), null, cancel.Token);

				bool handled = false, done = false;
				// When no implementing part of RunInHost is compiled in, the language drops this
				// call, handled stays false and the plug-in runs directly below.
				RunInHost(plugin, proxy, artifactFolder, options, ref handled, ref done);
				if (!handled)
					done = plugin.Execute(proxy);

				// The error message is checked first, so a plug-in that returns true but sets an
				// error still has its task errored.
				if (!string.IsNullOrEmpty(proxy.ErrorMessage))
				{
					proxy.ValidateErrors();
					SendLogs(server, proxy);
					server.SetTaskInErrored(task);
				}
				else if (!done)
				{
					SendLogs(server, proxy);
					// A false result with no error hands the task back as new, so it can be
					// claimed again.
					server.ResetTaskToNew(task);
				}
				else
				{
					// Upload comes before the logs and the completed state. If the upload throws,
					// the catch block marks the task errored instead.
					if (proxy.ShouldUploadFiles)
						Upload(server, task, proxy);
					SendLogs(server, proxy);
					server.SetTaskCompleted(task);
				}
			}
			catch (Exception ex)
			{
				_log.Error($"Task {task.Id} failed", ex);
				// The exception becomes the task's system error, and it is reported like a plug-in
				// error. A failure while reporting is only logged here, so Run never throws, and
				// the finally block still frees the token entry.
				proxy.AddToLog(ex.Message, true);
				proxy.ErrorMessage = ex.Message;
				proxy.ErrorType = TaskProxy.TargetErrorType.System;
				proxy.ValidateErrors();
				try
				{
					SendLogs(server, proxy);
					server.SetTaskInErrored(task);
				}
				catch (Exception reportEx)
				{
					_log.Error($"Unable to report task {task.Id} as errored", reportEx);
				}
			}
			finally
			{
				lock (_running)
					_running.Remove(task.Id);
			}
		}

		/// <summary>The host that runs the plug-in (Revit for Revit plug-ins), where one is built in.</summary>
		partial void RunInHost(ITaskPlugin plugin, TaskProxy proxy, string artifactFolder, TaskRunOptions options, ref bool handled, ref bool done);

		private static void SendLogs(ITaskServer server, TaskProxy proxy)
		{
			// Nothing is sent when the proxy holds no log lines.
			if (proxy.Logs == null || proxy.Logs.Count == 0)
				return;
			var entries = proxy.Logs.Select(l => new ProgressLogEntry { TimeStamp = l.TimeStamp, Message = l.Message }).ToList();
			server.SendTaskLogs(proxy.Id, entries, false);
		}

		private void Upload(ITaskServer server, DistributedTask task, TaskProxy proxy)
		{
			// A null list counts as empty, and listed files that do not exist are skipped.
			var files = (proxy.OutputFiles ?? new List<string>()).Where(File.Exists).ToArray();
			if (files.Length == 0)
				return;
			proxy.AddToLog($"Uploading {files.Length} artifact(s)", true);
			// The on-premise uploader is tried first, so a server that implements both interfaces
			// gets the files this way. A server that implements neither gets no files but its task
			// is still completed.
			if (server is IDestinationFileUploader onPremise)
			{
				// Files go under a folder named after the task id, and that name is sent back as
				// the output root.
				var target = task.Id.ToString();
				onPremise.UploadFiles(TaskManager.UploadDestinationEnum.Artifacts, files, target);
				server.SendOutputFolderRoot(task.Id, target);
			}
			else if (server is IFileUploader cloud)
			{
				// The zip sits beside the task's folder, for example ...\ClarityTaskServer\42.zip,
				// and any earlier zip of that name is replaced.
				var zip = Path.Combine(_workFolder, task.Id + ".zip");
				if (File.Exists(zip))
					File.Delete(zip);
				ZipHelper.ZipFiles(files, zip, (m, v) => proxy.AddToLog(m, v));
				cloud.UploadFilesInChunks(task.Id.ToString(), zip);
			}
		}

		/// <summary>The host asked to stop a task (the cloud's cancel): its run options' token is cancelled.</summary>
		private void CancelTask(int taskId)
		{
			lock (_running)
			{
				// An unknown id is ignored, for example a task that already finished or never ran
				// here.
				if (_running.TryGetValue(taskId, out var cancel))
					cancel.Cancel();
			}
		}

		private List<PluginInfo> DescribePlugins(string version)
		{
			// Each capability of a plug-in becomes one entry, so a plug-in with no capabilities
			// contributes nothing. A fresh descriptor is made for every plug-in, and the display
			// name falls back to the capability name.
			var result = new List<PluginInfo>();
			foreach (var plugin in _plugins)
			{
				var descriptor = new PluginDescriptor(version, Environment.MachineName);
				plugin.GetPlugInOptions(descriptor);
				foreach (var capability in descriptor.Capabilities ?? new string[0])
				{
					result.Add(new PluginInfo
					{
						Type = capability,
						DisplayName = descriptor.DisplayName ?? capability,
						Category = descriptor.Category,
						ConfigHeader = descriptor.ConfigHeader,
						Configuration = descriptor.Config,
						Platforms = descriptor.Platforms,
						Scopes = descriptor.Scopes,
						Extensions = descriptor.Extensions,
						HasUserSpecificResources = descriptor.HasUserSpecificResources,
					});
				}
			}
			return result;
		}
	}
}
