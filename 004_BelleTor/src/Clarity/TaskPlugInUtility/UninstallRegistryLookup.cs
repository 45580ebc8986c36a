/*
 * Looks up the 64-bit HKEY_LOCAL_MACHINE Uninstall area for an install location, or for subkey
 * names matching a search text, and reads a typed value from any HKLM key. Every registry error is
 * swallowed, so callers get null, an empty list or the supplied default instead of an exception.
 */
using System;
using System.Collections.Generic;
using Telsavia.PluginAPI;
using Clarity.SysUtils;
using Clarity.DistributedTasks.Proxies;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace Clarity.TaskPlugInUtility
{
    internal static class UninstallRegistryLookup
    {
        /// <summary>
        /// Search the registry to find the INSTALLLOCATION value for a particular registry key under Uninstall path.
        /// </summary>
        /// <param name="uninstallKey"></param>
        /// <returns></returns>
        public static string GetLocationFromUninstall(string uninstallKey)
        {
            string instLoc = null;
            RegistryKey reg = null;
            try
            {
                // The 64-bit view is requested explicitly, so a 32-bit process still reads the
                // 64-bit Uninstall entries. Entries that exist only in the 32-bit view are not
                // searched.
                reg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                reg = reg.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + uninstallKey);
                if (reg != null)
                {
                    // A missing InstallLocation makes GetValue return null. ToString then throws,
                    // and the catch leads to a null result.
                    instLoc = reg.GetValue("InstallLocation").ToString();
                    return instLoc;
                }
            }
            catch
            {
            }
            return instLoc;
        }

        /// <summary>
        /// Returns the names of the Uninstall subkeys, not install paths. Each name can be passed
        /// to GetLocationFromUninstall to get its location.
        /// </summary>
        public static List<string> SearchLocationsFromUninstallContains(string findKey, bool useDisplayName = true, Action<string> log = null)
        {
            var locations = new List<string>();
            RegistryKey reg = null;
            try
            {
                reg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                reg = reg.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\");
            }
            catch
            {
            }

            try
            {
                if (reg != null)
                {
                    foreach (var subK in reg.GetSubKeyNames())
                    {
                        try
                        {
                            // Matching is a case-insensitive substring test on the subkey name; an
                            // exact match is also a substring match.
                            if (string.Compare(subK, findKey, true) == 0 || subK.ToLower().Contains(findKey.ToLower()))
                            {
                                // This check stops a subkey from being added twice when both its
                                // name and its DisplayName match.
                                if (!locations.Contains(subK))
                                {
                                    locations.Add(subK);
                                }
                            }
                            if (useDisplayName)
                            {
                                try
                                {
                                    RegistryKey r_subK = reg.OpenSubKey(subK, false);
                                    try
                                    {
                                        // A DisplayName that is not a string fails the cast below
                                        // and is skipped by the surrounding catch.
                                        var s = r_subK.GetValue("DisplayName");
                                        if (s != null)
                                        {
                                            if (((string)s).ToUpper().Contains(findKey.ToUpper()))
                                            {
                                                if (!locations.Contains(subK))
                                                {
                                                    locations.Add(subK);
                                                }
                                            }
                                        }
                                    }
                                    catch { }
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
            // The list is empty when the Uninstall key cannot be opened. When useDisplayName is
            // false, only key names are searched.
            return locations;
        }

        /// <summary>
        /// Reads a value from a registry key under HKEY_LOCAL_MACHINE.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="valueName">Name of the value.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public static T GetPDFRegistry<T>(string key, string valueName, T defaultValue)
        {
            try
            {
                // Unlike the methods above, this uses Registry.LocalMachine in the process's
                // default view, and key is a path relative to HKLM.
                RegistryKey subKey = Registry.LocalMachine.OpenSubKey(key, false);
                if (subKey != null)
                    return (T)subKey.GetValue(valueName);
            }
            catch { }
            return defaultValue;
        }
    }
}
