using System;
using log4net;
using Telsavia.PluginAPI;

namespace Clarity.TaskServerWinService
{
	/// <summary>The log that the task server hands to a plug-in with each task: lines go to the service's log.</summary>
	internal class PluginLogger : IPluginLogger
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(PluginLogger));

		public string Prefix { get; set; }

		public bool supportsQATests => false;

		public int Id { get; set; }

		public void Log(string message, bool visible)
		{
			if (visible)
				_log.Info($"Task {Id} {Prefix}: {message}");
			else
				_log.Debug($"Task {Id} {Prefix}: {message}");
		}

		public void LogToQATests(string message)
		{
		}

		public void LogWithTimeStamp(string message, bool visible)
		{
			Log(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message, visible);
		}

		public void LogException(string message, Exception ex)
		{
			_log.Error($"Task {Id} {Prefix}: {message}", ex);
		}
	}
}
