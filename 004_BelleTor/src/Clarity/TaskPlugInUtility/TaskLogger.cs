/*
 * Appends messages to a temp-folder text file whose name is fixed on first use and then reused;
 * write errors are ignored.
 */
using System;
using System.IO;

namespace Clarity.TaskPlugInUtility
{
	internal class TaskLogger
	{
		string _logFile;
		string _prefix;

		public TaskLogger(string prefix)
		{
			_prefix = "Clarity-" + prefix;
		}

		public void Log(string msg)
		{
			try
			{
				if (string.IsNullOrEmpty(_logFile))
				{
					var logName = _prefix.Replace(':', '-');
					// Colons become dashes, so prefix Build:A yields "Clarity-Build-A", a space,
					// the current ticks and ".txt".
					_logFile = Path.Combine(Path.GetTempPath(), string.IsNullOrEmpty(_prefix) ? "Clarity " + DateTime.Now.Ticks + ".txt" : logName + " " + DateTime.Now.Ticks + ".txt");
				}
				File.AppendAllText(_logFile, msg + Environment.NewLine);
			}
			catch
			{
				// Ignore, Log went wrong but we don't care
			}
		}
	}
}
