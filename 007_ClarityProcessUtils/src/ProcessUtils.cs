using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Clarity.ProcessUtils
{
    /// <summary>
    /// The user that runs a process, read from the process's access token.
    /// </summary>
    public static class ProcessUtils
    {
        private const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;
        private const uint TOKEN_QUERY = 0x0008;

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport("advapi32.dll", SetLastError = true)]
        internal static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// "DOMAIN\user" of the process's owner.
        /// </summary>
        public static string GetProcessOwner(int processId)
        {
            using (WindowsIdentity identity = getProcessIdentity(processId))
            {
                return identity.Name;
            }
        }

        /// <summary>
        /// The SID (S-1-5-...) of the process's owner.
        /// </summary>
        public static string GetProcessOwnerSid(int processId)
        {
            using (WindowsIdentity identity = getProcessIdentity(processId))
            {
                return identity.User.Value;
            }
        }

        private static WindowsIdentity getProcessIdentity(int processId)
        {
            IntPtr process = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, processId);
            if (process == IntPtr.Zero)
            {
                throw new Win32Exception();
            }
            try
            {
                if (!OpenProcessToken(process, TOKEN_QUERY, out IntPtr token))
                {
                    throw new Win32Exception();
                }
                try
                {
                    return new WindowsIdentity(token);
                }
                finally
                {
                    CloseHandle(token);
                }
            }
            finally
            {
                CloseHandle(process);
            }
        }
    }
}
