/*
 * Returns the current process's main window handle, which is zero when it has no main window.
 */
using System;
using System.Diagnostics;

namespace Clarity.SysUtils
{
	internal static class WindowHandleHelper
    {
		public static IntPtr GetMainWindowHandle()
		{
			return Process.GetCurrentProcess().MainWindowHandle;
		}
	}
}
