using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Clarity.ProcessUtils.Utilities
{
    /// <summary>
    /// Names may include an extension, which is stripped before lookup, so "tool.exe" and "tool"
    /// find the same processes.
    /// </summary>
    public static class ProcessFinder
    {
        /// <summary>
        /// SetLastError is false, so no Win32 error code is available after a failed call.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = false)]
        private static extern bool QueryFullProcessImageName
            ([In] IntPtr hProcess, [In] uint dwFlags, [Out] StringBuilder lpExeName, [In][Out] ref uint lpdwSize);

        /// <summary>
        /// This function returns the full path to the executable of a process from the process handle.
        /// </summary>
        /// <param name="process">The process</param>
        /// <param name="buffer">Amount of buffer space that should be used</param>
        /// <returns></returns>
        public static string GetMainModuleFileName(Process process, int buffer = 1024)
        {
            var fileNameBuilder = new StringBuilder(buffer);
            uint bufferSize = (uint)fileNameBuilder.Capacity + 1;

            // Flag 0 asks for a Win32 path rather than a native device path. Reading Handle throws
            // for processes this one can't open. A failed query returns null.
            if (!QueryFullProcessImageName(process.Handle, 0, fileNameBuilder, ref bufferSize))
                return null;

            return fileNameBuilder.ToString();
        }

        /// <summary>
        /// Finds a running process by exe name and checks if its username matches user to find
        /// </summary>
        /// <param name="procExeToFind">Process name exe to search for</param>
        /// <param name="userToFind">User to search for</param>
        /// <returns>True if found, false otherwise</returns>
        public static bool FindRunningProcessAsUser(string procExeToFind, string userToFind)
        {
            // Any exception, including one from a single process's owner lookup, ends the whole
            // search with false.
            try
            {
                string userClean = "";
                string domainClean = "";
                UserUtils.SplitUserAndDomain(userToFind, ref userClean, ref domainClean);

                Process[] prs = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(procExeToFind));
                if (prs.Length == 0) { return false; }
                for (int i = 0; i < prs.Length; i++)
                {
                    string owner = ProcessUtils.GetProcessOwner(prs[i].Id);
                    string testUser = "";
                    string testDomain = "";
                    UserUtils.SplitUserAndDomain(owner, ref testUser, ref testDomain);

                    // User names compare case-sensitively here, unlike in the current-session
                    // variant.
                    if (testUser == userClean)
                    {
                        // When a domain is requested it must match the owner's domain; without
                        // one, a user-name match alone returns true.
                        if (!string.IsNullOrEmpty(domainClean))
                        {
                            if (string.Equals(domainClean, testDomain, StringComparison.OrdinalIgnoreCase)) { return true; }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }


        /// <summary>
        /// Finds a running process by exe name and checks if its username matches user to find
        /// </summary>
        /// <param name="procExeToFind">Process name exe to search for</param>
        /// <param name="userToFind">User to search for</param>
        /// <returns>True if found, false otherwise</returns>
        public static bool FindRunningProcessAsUserInCurrentSession(string procExeToFind, string userToFind)
        {
            try
            {
                string userClean = "";
                string domainClean = "";
                UserUtils.SplitUserAndDomain(userToFind, ref userClean, ref domainClean);

                Process[] prs = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(procExeToFind));

                Process pCurrent = System.Diagnostics.Process.GetCurrentProcess();
                if (prs == null) { return false; }
                // Only processes in this process's session are checked.
                prs = prs.Where(r => r.SessionId == pCurrent.SessionId).ToArray();
                if (prs.Length == 0) { return false; }
                for (int i = 0; i < prs.Length; i++)
                {
                    string owner = ProcessUtils.GetProcessOwner(prs[i].Id);
                    string testUser = "";
                    string testDomain = "";
                    UserUtils.SplitUserAndDomain(owner, ref testUser, ref testDomain);

                    // Case-insensitive match. Domains follow the same rule as in
                    // FindRunningProcessAsUser.
                    if (testUser.ToLower() == userClean.ToLower())
                    {
                        if (!string.IsNullOrEmpty(domainClean))
                        {
                            if (string.Equals(domainClean, testDomain, StringComparison.OrdinalIgnoreCase)) { return true; }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Check if a process is running in the current windows session as the calling process.
        /// 
        /// This is needed because Revit can run in other sessions like the service winlogon session (or in other user sessions using fast user switching)
        /// </summary>
        /// <param name="procNameIn">Name of process</param>
        /// <returns>T/F if process is running in the same session</returns>
        public static bool IsProcessRunningInMySession(string procNameIn)
        {
            Process[] prs = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(procNameIn));

            Process pCurrent = System.Diagnostics.Process.GetCurrentProcess();
            if (prs == null) { return false; }

            // This process itself counts if its name matches.
            prs = prs.Where(r => r.SessionId == pCurrent.SessionId).ToArray();
            if (prs.Length == 0) { return false; }


            return true;
        }

        /// <summary>
        /// Check if a process is running in the another windows session than the calling process.
        /// 
        /// This is needed because Revit can run in other sessions like the service winlogon session (or in other user sessions using fast user switching)
        /// </summary>
        /// <param name="procName">Name of the process (revit)</param>
        /// <returns>T/F if in another session with this process running</returns>
        public static bool IsProcessRunningInAnotherSession(string procName)
        {

            Process[] prs = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(procName));

            Process pCurrent = System.Diagnostics.Process.GetCurrentProcess();
            if (prs == null) { return false; }

            // True when any matching process runs in a session other than this one's.
            prs = prs.Where(r => r.SessionId != pCurrent.SessionId).ToArray();


            List<Process> PrsTest = prs.ToList();
            for (int i = PrsTest.Count() - 1; i >= 0; i--)
            {
                if (PrsTest[i].Id == pCurrent.Id)
                {
                    PrsTest.RemoveAt(i);
                }
            }


            if (PrsTest != null && PrsTest.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds a running process by exe name and checks if its username SID matches user with the SID to find
        /// </summary>
        /// <param name="procExeToFind">Process name exe to search for</param>
        /// <param name="userSid">User with the sid to search for</param>
        /// <returns>True if found, false otherwise</returns>
        public static bool FindRunningProcessAsUserSIDInCurrentSession(string procExeToFind, string userSid)
        {
            try
            {
                Process[] prs = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(procExeToFind));

                Process pCurrent = System.Diagnostics.Process.GetCurrentProcess();
                if (prs == null) { return false; }
                prs = prs.Where(r => r.SessionId == pCurrent.SessionId).ToArray();
                if (prs.Length == 0) { return false; }
                for (int i = 0; i < prs.Length; i++)
                {
                    // SIDs compare case-insensitively, and the first owner match returns true.
                    if (ProcessUtils.GetProcessOwnerSid(prs[i].Id).ToLower() == userSid.ToLower())
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns the process that is currently running
        /// </summary>
        /// <param name="procExeToFind">Process to search for</param>
        /// <returns>List of processes</returns>
        public static Process[] FindRunningProcessAsCurrentSession(string procExeToFind)
        {
            try
            {
                Process[] prs = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(procExeToFind));

                Process pCurrent = System.Diagnostics.Process.GetCurrentProcess();
                if (prs == null) { return null; }
                prs = prs.Where(r => r.SessionId == pCurrent.SessionId).ToArray();

                // Returns an empty array when nothing matches and null only after an exception.
                // Callers own the returned Process objects and should dispose them.
                return prs;
            }
            catch
            {
                return null;
            }
        }



    }
}
