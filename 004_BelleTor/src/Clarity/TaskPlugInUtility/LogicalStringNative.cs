/*
 * Exposes the Windows shell function StrCmpLogicalW, which compares strings treating runs of
 * digits as numbers.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace Clarity.TaskPlugInUtility
{
    [SuppressUnmanagedCodeSecurity]
    internal static class LogicalStringNative {
        /// <summary>
        /// Returns negative, zero or positive for order, so it fits comparison delegates.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string psz1, string psz2);
    }
}
