using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace ClarityClient.UI
{
    /// <summary>A window handle (Revit's main window) as the owner of the add-in's forms.</summary>
    public class WindowHandle : IWin32Window
    {
        public WindowHandle(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        /// <summary>The main window of this process (Revit's); IntPtr.Zero when it has none.</summary>
        public static IntPtr GetMainWindowHandle()
        {
            return Process.GetCurrentProcess().MainWindowHandle;
        }
    }
}
