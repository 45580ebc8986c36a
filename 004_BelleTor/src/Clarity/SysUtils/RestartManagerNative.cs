/***** 29 aug 2023 - https://stackoverflow.com/questions/2149231/how-do-i-stop-a-locked-file-using-c ****/

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Clarity.SysUtils
{
    // https://www.codeproject.com/Articles/1251539/Resolving-the-file-is-being-used-by-another-proce
    class RestartManagerNative
    {
        #region WINDOWS Restart Manager Functions
        /// <summary>
        /// P/Invoke bindings to the Windows Restart Manager, used in the order start session,
        /// register resources, get list, end session; the int handle from RmStartSession is passed
        /// to each later call.
        /// </summary>
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto)]
        public static extern RmResult RmStartSession(out int pSessionHandle, int dwSessionFlags, string strSessionKey);
        /// <summary>
        /// Releases the session handle opened by RmStartSession.
        /// </summary>
        [DllImport("rstrtmgr.dll")]
        public static extern RmResult RmEndSession(int dwSessionHandle);
        /// <summary>
        /// pnProcInfo goes in as the capacity of rgAffectedApps and comes back as the number
        /// filled; ERROR_MORE_DATA means pnProcInfoNeeded exceeds that capacity and the call must
        /// be repeated with a larger array.
        /// </summary>
        [DllImport("rstrtmgr.dll")]
        public static extern RmResult RmGetList(
            int dwSessionHandle,
            out uint pnProcInfoNeeded,
            ref uint pnProcInfo,
            [In, Out] RM_PROCESS_INFO[] rgAffectedApps,
            out RM_REBOOT_REASON lpdwRebootReasons);
        /// <summary>
        /// The counts must match the array lengths; pass 0 and null for the application or service
        /// arrays when only files are registered.
        /// </summary>
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        public static extern RmResult RmRegisterResources(int dwSessionHandle,
            uint nFiles, string[] rgsFilenames, uint nApplications,
            [In] RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);
        #endregion

        #region WINDOWS Restart Manager Structures
        /// <summary>
        /// Values are Windows system error codes, so ERROR_SUCCESS is zero and anything else is a
        /// failure.
        /// </summary>
        public enum RmResult
        {
            // https://learn.microsoft.com/en-gb/windows/win32/debug/system-error-codes
            ERROR_SUCCESS = 0,
            ERROR_SEM_TIMEOUT = 121, // https://stackoverflow.com/questions/116195/the-semaphore-timeout-period-has-expired-esent
            ERROR_BAD_ARGUMENTS = 160,
            ERROR_WRITE_FAULT = 29,
            ERROR_OUTOFMEMORY = 14,
            ERROR_INVALID_HANDLE = 6,
            ERROR_MAX_SESSIONS_REACHED = 353,
            ERROR_MORE_DATA = 234,
            ERROR_CANCELLED = 1223
        }

        /// <summary>
        /// Bit flags that RmGetList returns to explain why a restart may be needed; they can be
        /// combined.
        /// </summary>
        [Flags]
        public enum RM_REBOOT_REASON
        {
            RmRebootReasonNone = 0x0,
            RmRebootReasonPermissionDenied = 0x1,
            RmRebootReasonSessionMismatch = 0x2,
            RmRebootReasonCriticalProcess = 0x4,
            RmRebootReasonCriticalService = 0x8,
            RmRebootReasonDetectedSelf = 0x10
        }

        public enum RM_APP_TYPE
        {
            RmUnknownApp = 0,
            RmMainWindow = 1,
            RmOtherWindow = 2,
            RmService = 3,
            RmExplorer = 4,
            RmConsole = 5,
            RmCritical = 1000
        }

        [Flags]
        public enum RM_APP_STATUS
        {
            RmStatusUnknown = 0x0,
            RmStatusRunning = 0x1,
            RmStatusStopped = 0x2,
            RmStatusStoppedOther = 0x4,
            RmStatusRestarted = 0x8,
            RmStatusErrorOnStop = 0x10,
            RmStatusErrorOnRestart = 0x20,
            RmStatusShutdownMasked = 0x40,
            RmStatusRestartMasked = 0x80
        }

        /// <summary>
        /// A process id alone can be reused, so the start time is paired with it to identify one
        /// running process.
        /// </summary>
        public struct RM_UNIQUE_PROCESS
        {
            public int dwProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        /// <summary>
        /// Sequential Unicode layout must match the native structure so arrays of it marshal
        /// correctly for RmGetList.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RM_PROCESS_INFO
        {
            public const int CCH_RM_MAX_APP_NAME = 255;
            public const int CCH_RM_MAX_SVC_NAME = 63;
            public const int RM_INVALID_SESSION = -1;

            public RM_UNIQUE_PROCESS Process;

            /// <summary>
            /// Marshalled inline as a fixed buffer of 256 characters, the 255-character limit plus
            /// a terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_APP_NAME + 1)]
            public string strAppName;

            /// <summary>
            /// Fixed 64-character inline buffer, the 63-character limit plus a terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_SVC_NAME + 1)]
            public string strServiceShortName;

            public RM_APP_TYPE ApplicationType;
            public RM_APP_STATUS AppStatus;
            public int TSSessionId;

            /// <summary>
            /// Marshalled as a 4-byte Windows BOOL, not a one-byte bool.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool bRestartable;
        }
        #endregion
    }
}
