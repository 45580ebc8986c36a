using System;
using System.Configuration;
using System.IO;
using System.Threading;
using Clarity.DistributedTasks;
using log4net;

namespace Clarity.TaskServerWinService
{
	/// <summary>
	/// The task server (Clarity.TaskServerWinService.exe), run as a console program:
	/// <c>Clarity.TaskServerWinService.exe [settings-file] [processor-name]</c>. The settings file is
	/// the first argument, else the app setting "ClarityTaskServiceConfig", else
	/// ClarityTaskService.config beside the program; the processor name defaults to
	/// ClarityRevitTaskServer. It polls its hosts until Ctrl+C.
	/// </summary>
	internal static class Program
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(Program));
		private const int PollSeconds = 10;

		public static int Main(string[] args)
		{
			log4net.Config.BasicConfigurator.Configure();
			var baseDir = AppDomain.CurrentDomain.BaseDirectory;
			var configFile = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["ClarityTaskServiceConfig"];
			if (string.IsNullOrEmpty(configFile))
				configFile = Path.Combine(baseDir, "ClarityTaskService.config");
			configFile = Path.GetFullPath(configFile);
			var processorName = args.Length > 1 ? args[1] : "ClarityRevitTaskServer";

			var config = UseConfigFile(configFile);
			if (config == null)
			{
				Console.Error.WriteLine("Unable to read the task server settings " + configFile);
				return 2;
			}

			var workFolder = Path.Combine(Path.GetTempPath(), "ClarityTaskServer");
			var service = new TaskServerService(config, processorName, TaskServerService.LoadPlugins(typeof(TaskServerConfig).Assembly), workFolder);
			service.Start();

			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			_log.Info("Task server started; Ctrl+C stops it.");
			do
			{
				service.Poll();
			}
			while (!stop.WaitOne(TimeSpan.FromSeconds(PollSeconds)));
			return 0;
		}

		/// <summary>
		/// Reads the settings file and points the core at it: the core reads its settings again
		/// (host lookups, the cloud's address) through TaskManagerHelper.
		/// </summary>
		internal static TaskServerConfig UseConfigFile(string configFile)
		{
			var config = TaskServerConfig.Deserialize(configFile, m => _log.Error(m));
			Telsavia.RevitTaskPlugins.TaskManagerHelper.ConfigFile = configFile;
			return config;
		}
	}
}
