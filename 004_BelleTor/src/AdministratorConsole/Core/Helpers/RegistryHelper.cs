/*
 * Reads values from HKEY_LOCAL_MACHINE. GetRegistryValue looks the subkey up in the 64-bit
 * registry view, falls back to the 32-bit view, matches the value name loosely and returns text.
 * GetRegistryKey opens the base key or a subkey in the view that matches the operating system, and
 * GetRegistryValueNew reads a raw value through it.
 */
using log4net;
using log4net.Repository.Hierarchy;
using System;
using System.Reflection;
using Microsoft.Win32;

namespace AdministratorConsole.Core.Helpers
{
    internal class RegistryHelper
    {
        private static ILog _Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static string GetRegistryValue(string subkey, string name)
        {
            RegistryKey k = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var rKey = k.OpenSubKey(subkey);

            //if must check HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node for 32bit identifiers...
            if (rKey == null)
            {
                var k32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                rKey = k32.OpenSubKey(subkey);
            }

            if (rKey != null)
            {
                var valueNames = rKey.GetValueNames();
                foreach(string name2 in valueNames)
                {
                    // Names match after trimming and lower-casing both sides, so a request for
                    // "version" finds a value stored as "Version".
                    if( name2.Trim().ToLower() == name.Trim().ToLower())
                    {
                        return rKey.GetValue(name).ToString();

                    }
                }

                // An empty string comes back both when the subkey exists without the value and,
                // below, when neither view has the subkey, so callers cannot tell the two cases
                // apart.
                return string.Empty;
            }
            else
            {
                return string.Empty;

            }


        }

        public static RegistryKey GetRegistryKey()
        {
            return GetRegistryKey(null);
        }
        public static RegistryKey GetRegistryKey(string keyPath)
        {
            // The view follows the operating system's bitness, not the process's. Unlike
            // GetRegistryValue, there is no fallback to the other view.
            var k = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);
            if (!string.IsNullOrEmpty(keyPath))
            {
                return k.OpenSubKey(keyPath);
            }
            else
            {
                return k;
            }

        }

        public static object GetRegistryValueNew(string keyPath, string keyName)
        {
            var k = GetRegistryKey(keyPath);
            return k.GetValue(keyName);
        }

    }
}
