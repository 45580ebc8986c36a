using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Clarity.ProcessUtils.Utilities;

namespace Clarity.ProcessUtils
{
    /// <summary>
    /// Starts a process from an elevated one without elevation: the new process gets a copy of the
    /// desktop shell's (unelevated) token.
    /// </summary>
    public static class UnelevatedProcessLaunch
    {
        private const uint PROCESS_QUERY_INFORMATION = 0x0400;
        private const uint TOKEN_DUPLICATE = 0x0002;
        // TOKEN_QUERY | TOKEN_ASSIGN_PRIMARY | TOKEN_DUPLICATE | TOKEN_ADJUST_DEFAULT | TOKEN_ADJUST_SESSIONID
        private const uint PRIMARY_TOKEN_ACCESS = 0x018B;
        private const int SecurityImpersonation = 2;
        private const int TokenPrimary = 1;
        private const uint CREATE_NO_WINDOW = 0x08000000;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int dwProcessId;
            public int dwThreadId;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetShellWindow();

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int processId);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateTokenEx(IntPtr hExistingToken, uint dwDesiredAccess, IntPtr lpTokenAttributes, int impersonationLevel, int tokenType, out IntPtr phNewToken);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool CreateProcessWithTokenW(IntPtr hToken, uint dwLogonFlags, string lpApplicationName, string lpCommandLine, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation);

        /// <summary>
        /// Returns false when there is no desktop shell to take the token from; a failing system
        /// call throws Win32Exception.
        /// </summary>
        public static bool LaunchUnelevated(ProcessStartInfo startInfo, ref CreatedProcessDetails createdProcess)
        {
            IntPtr shellWindow = GetShellWindow();
            if (shellWindow == IntPtr.Zero)
            {
                return false;
            }
            GetWindowThreadProcessId(shellWindow, out int shellProcessId);

            IntPtr shellProcess = IntPtr.Zero, shellToken = IntPtr.Zero, primaryToken = IntPtr.Zero;
            try
            {
                shellProcess = ProcessUtils.OpenProcess(PROCESS_QUERY_INFORMATION, false, shellProcessId);
                if (shellProcess == IntPtr.Zero
                    || !ProcessUtils.OpenProcessToken(shellProcess, TOKEN_DUPLICATE, out shellToken)
                    || !DuplicateTokenEx(shellToken, PRIMARY_TOKEN_ACCESS, IntPtr.Zero, SecurityImpersonation, TokenPrimary, out primaryToken))
                {
                    throw new Win32Exception();
                }

                var si = new STARTUPINFO { lpDesktop = ProcessConsts.DEFAULT_DESKTOP };
                si.cb = Marshal.SizeOf(si);
                string commandLine = "\"" + startInfo.FileName + "\" " + startInfo.Arguments;
                string directory = string.IsNullOrEmpty(startInfo.WorkingDirectory) ? null : startInfo.WorkingDirectory;
                if (!CreateProcessWithTokenW(primaryToken, 0, null, commandLine, startInfo.CreateNoWindow ? CREATE_NO_WINDOW : 0, IntPtr.Zero, directory, ref si, out PROCESS_INFORMATION pi))
                {
                    throw new Win32Exception();
                }

                createdProcess.Id = pi.dwProcessId;
                ProcessUtils.CloseHandle(pi.hThread);
                ProcessUtils.CloseHandle(pi.hProcess);
                return true;
            }
            finally
            {
                foreach (IntPtr handle in new[] { primaryToken, shellToken, shellProcess })
                {
                    if (handle != IntPtr.Zero)
                    {
                        ProcessUtils.CloseHandle(handle);
                    }
                }
            }
        }
    }
}
