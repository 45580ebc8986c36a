/*
 * Implements the view interface for console use. Messages and errors are printed to standard
 * output and appended to a log file in the executing assembly's folder, and yes/no questions are
 * answered yes without asking.
 */
using System;
using System.IO;
using System.Reflection;
using VelbeDor.Licensing;

namespace LicenseRequester
{
	class ConsoleOutputViewer : IView
	{
		string _filename= string.Empty;
		#region IView Members

		public void ShowMessage(string msg)
		{
			Console.WriteLine(msg);
			logMessage("Message: " + msg);
		}

		public void ShowError(string msg)
		{
			Console.WriteLine(msg);
			logMessage("Error: " + msg);
		}

		public bool AskYesNo(string msg)
		{
            return true; // just always say yes...
		}
		#endregion

		private void logMessage(string msg)
		{
			if (_filename == string.Empty)
			{
				getFilename();
			}
			File.AppendAllText(_filename, msg);
		}

		private void getFilename()
		{
			// The name is built on the first log call from the current tick count, so each viewer
			// writes to a single file of its own.
			_filename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
				"VelbeDor_Licensing_" + System.DateTime.Now.Ticks.ToString()+".log");
		}
	}
}
