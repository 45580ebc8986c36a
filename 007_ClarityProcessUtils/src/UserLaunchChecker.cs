/*
 * Counts how often each user name has launched, storing for each user a count, the time of the
 * latest launch and the active Windows user in a KeyAndItemsLogFile named Clarity-LaunchData in
 * the given directory. Failures are reported through the log callback, with true passed as its
 * flag, and are not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.ProcessUtils
{
    public class UserLaunchChecker
    {
        private KeyAndItemsLogFile _userLaunchedFile;
        private string _activeWindowsUserName;
        private Action<string, bool> _log;

        public UserLaunchChecker(string directory, string windowsUserName, Action<string, bool> log)
        {
            _log = log;
            _activeWindowsUserName = windowsUserName;

            try
            {
                // No random suffix is used, so every checker pointed at the same directory reads
                // and updates the same file.
                _userLaunchedFile = new KeyAndItemsLogFile("LaunchData", directory, false);
            }
            catch (Exception x)
            {
                // On failure the file field stays null, so later calls throw inside their try
                // blocks and report through the callback.
                _log?.Invoke("Error creating user launch file in " + directory + ". Details: " + x.Message, true);
            }

        }

        public bool Any()
        {
            try
            {
                return _userLaunchedFile.FileExists();
            }
            catch (Exception x)
            {
                _log?.Invoke("Error checking user launch file exists. Details: " + x.Message, true);
            }
            return false;
        }

        /// <summary>
        /// Attempts to log to file that a user launched the Clarity webpage server
        /// </summary>
        /// <param name="userName"></param>
        public void SetOrAdd(string userName)
        {
            try
            {
                var launchEvents = _userLaunchedFile.GetKeyValues(userName);
                if (launchEvents.Count > 0)
                {
                    var existingCount = 1;
                    // The first item is the stored count. If it does not parse, TryParse leaves 0
                    // and the count restarts at 1; for example, a stored 3 becomes 4.
                    int.TryParse(launchEvents.First(), out existingCount);
                    existingCount++;
                    _userLaunchedFile.Log(userName, new List<string>(new string[] { existingCount.ToString(), DateTime.Now.ToString("G"), _activeWindowsUserName }));
                }
                else
                {
                    // A user's first launch starts the count at 1.
                    _userLaunchedFile.Log(userName, new List<string>(new string[] { "1", DateTime.Now.ToString("G"), _activeWindowsUserName }));
                }

            }
            catch (Exception x)
            {
                _log?.Invoke("Error initializing Check user launch file for " + userName + ". Details: " + x.Message, true);
            }
        }
    }
}
