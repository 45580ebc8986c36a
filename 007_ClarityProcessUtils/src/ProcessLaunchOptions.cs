using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Clarity.ProcessUtils
{
    /// <summary>
    /// Utility class for starting processes
    /// </summary>
    /// <remarks>
    /// The start process functions will return false very often, even before they are started so
    /// be sure to examine the Exception thrown for more detailed information.
    /// </remarks>
    public class ProcessLaunchOptions
    {
        private string _workingDirectory;
        private string _commandLine;
        private int _holdProcessExitCode;

        /// <summary>
        /// Constructor for StartProcessAsUser
        /// </summary>
        public ProcessLaunchOptions()
        {
            // Defaults are a visible window, dropped elevation and no impersonation. The working
            // directory defaults to System32 through the getter below.
            RunHidden = false;
            NeedsToBeNotElevated = true;
            IsImpersonating = false;
            _workingDirectory = "";
            EnvironmentVariables = null;
            AppPath = "";
            CommandLine = "";
            // -1 means ProcessEnded has not captured an exit code yet.
            _holdProcessExitCode = -1;
        }

        /// <summary>
        /// The exit code that was returned by the process
        /// </summary>
        public int HolderProcessExitCode
        {
            get
            {
                return _holdProcessExitCode;
            }
        }

        /// <summary>
        /// Should this process run with a hidden window
        /// </summary>
        public bool RunHidden { get; set; }

        /// <summary>
        /// Should this process drop elevation if being ran from a child process
        /// </summary>
        public bool NeedsToBeNotElevated { get; set; }

        /// <summary>
        /// If we are running this process impersonating another user (in a different windows session
        /// </summary>
        public bool IsImpersonating { get; set; }

        /// <summary>
        /// The application that we want to start.
        /// 
        /// If this option is populated then the commandline will be appended to it.
        /// </summary>
        public string AppPath { get; set; }

        /// <summary>
        /// Processes relative path parameter and returns concatenated application path and commandline.
        /// </summary>
        public string CommandLine

        {

            get
            {
                // With no AppPath the raw command line is returned. While impersonating, only
                // AppPath is returned and the command line is ignored. Otherwise the two are
                // joined with no separator, so the command line needs its own leading space:
                // "app.exe" and " -x" give "app.exe -x".
                if (string.IsNullOrEmpty(AppPath))
                {
                    return _commandLine;
                }
                else
                {
                    if (IsImpersonating)
                    {
                        return AppPath;
                    }
                    else
                    {
                        return AppPath + _commandLine;
                    }
                }
            }
            set
            {
                _commandLine = value;
            }

        }

        /// <summary>
        /// The working directory that you want the process to start in
        /// </summary>
        public string WorkingDirectory
        {
            get
            {
                // An empty value is replaced by the System32 path and stored. Setting "" later
                // brings the default back on the next read.
                if (string.IsNullOrEmpty(_workingDirectory))
                    _workingDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System);

                return _workingDirectory;
            }
            set
            {
                _workingDirectory = value;
            }
        }

        /// <summary>
        /// List of environment variables that should be passed down to the child process
        /// </summary>
        public StringDictionary EnvironmentVariables { get; set; }

        /// <summary>
        /// Capture event data if any gets passed about the process when it completes
        /// </summary>
        /// <param name="sender">Process that was ran as a different user</param>
        /// <param name="e">Any event args about the process</param>
        public void ProcessEnded(object sender, EventArgs e)
        {
            // Senders that aren't a Process are ignored. ExitCode can only be read once that
            // process has exited.
            var process = sender as System.Diagnostics.Process;
            if (process != null)
            {
                _holdProcessExitCode = process.ExitCode;
            }
        }
    }
}
