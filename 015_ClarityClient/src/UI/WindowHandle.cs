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

        /// <summary>The main window of this process (Revit's), or a hidden window of the add-in when the host has none.</summary>
        public static IntPtr GetMainWindowHandle()
        {
            IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
            if (handle != IntPtr.Zero)
                return handle;
            // A host without a main window (the Revit stand-in): a hidden window owns the forms, as
            // WinForms needs an owner that is a window of this process.
            if (_hostWindow == null || _hostWindow.IsDisposed)
                _hostWindow = new Form { ShowInTaskbar = false, Opacity = 0 };
            return _hostWindow.Handle;
        }

        private static Form _hostWindow;
    }
}
