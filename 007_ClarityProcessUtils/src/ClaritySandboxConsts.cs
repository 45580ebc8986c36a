/*
 * Holds sandbox constants shared in this assembly: a name prefix, a 512 path-length limit and a
 * zero pointer.
 */
using System;

namespace Clarity.ProcessUtils
{
    internal static class ClaritySandboxConsts
    {
        internal const string SandBoxNamePrefix = "Clarity.Sandbox";
        internal const int APP_CONTAINER_MAX_PATH_LENGTH = 512;
        internal static IntPtr nullPtr = IntPtr.Zero;
    }
}
