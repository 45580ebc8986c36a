/*
 * Resolves a local drive name to the remote network path it is mapped to, using the Windows
 * networking API in mpr.dll, and throws a SystemException carrying the native error code when the
 * lookup fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ClarityClient.Controllers;

internal static class NativeMethods
{
    [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPTStr)] string localName, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int length);

    internal static string GetConnection(string local)
    {
        var sb = new StringBuilder(512);
        // The buffer holds up to 512 characters, and its capacity is passed by reference as the
        // size the native call may write into.
        var size = sb.Capacity;
        var error = WNetGetConnection(local, sb, ref size);
        if (error == 0)
        {
            return sb.ToString();
        }
        throw new SystemException("Exception with WNetGetConnection: " + error);
    }
}
