/*
 * Remembers a form's width and height per id in per-user registry values named id-Width and
 * id-Height. RestoreSize later reapplies them at the form's current position. Registry errors are
 * swallowed both ways, so a failure only means the size is not kept.
 */
using System.Windows.Forms;
using Microsoft.Win32;

namespace ClarityClient.Utilities
{
    static class WindowUtility
    {
        private static string _RegistryKey = @"Software\VelbeDor Technologies\ClarityClient\Windows";
        internal static void StoreLocationSizeInfo(Form f, string id)
        {
            try
            {
                // Only the normal window state is stored, so a maximized or minimized size never
                // replaces the last normal size.
                if (f.WindowState == FormWindowState.Normal)
                {
                    write(id + "-Width", f.Size.Width);
                    write(id + "-Height", f.Size.Height);
                }
            }
            catch { }
        }
        internal static void RestoreSize(Form f, string id)
        {
            try
            {
                int h = read(id + "-Height");
                int w = read(id + "-Width");
                // read returns -1 for a missing key, a missing value or non-integer text, so the
                // size is applied only when both values were found and are positive.
                if ((h > 0) && (w > 0))
                {
                    f.SetDesktopBounds(f.Location.X, f.Location.Y, w, h);
                }
            }
            catch { }
        }
        private static void write(string name, int value)
        {
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(_RegistryKey);
            regKey.SetValue(name, value);
        }
        private static int read(string name)
        {
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(_RegistryKey);
            if (regKey == null) return -1;
            object o = regKey.GetValue(name);
            if (o == null) return -1;
            string s = o.ToString();
            int i = -1;
            if (int.TryParse(s, out i))
            {
                return i;
            }
            return -1;
        }
    }
}
