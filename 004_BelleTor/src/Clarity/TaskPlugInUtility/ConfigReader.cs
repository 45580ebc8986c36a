/*
 * Reads an int, bool or string setting from a config file named relative to this assembly's
 * folder, and falls back to the caller's default when the file or value is missing. All three
 * overloads use the same sequence: capture the current AppConfig file, switch to the plugin file,
 * read, then switch back in the finally block. The restore therefore runs even when parsing or
 * reading throws. AppConfig is switched and restored around each read, so code that reads
 * AppConfig while a Read is in progress would see the plugin file rather than its own.
 */
using System;
using Telsavia.PluginAPI;
using System.IO;
using Clarity.SysUtils;
using Clarity.DistributedTasks.Proxies;
using System.Security.AccessControl;
using Clarity.TaskPlugInUtility;
using System.Data;

namespace Clarity.TaskPlugInUtility
{
    /// <summary>
    /// Each Read points the shared Telsavia.AppConfig at the plugin file next to this assembly and
    /// restores the previous file afterwards.
    /// </summary>
    internal static class ConfigReader
    {
        /// <summary>
        /// Read a plugin settings
        /// </summary>
        /// <param name="cfgFileName"></param>
        /// <param name="property"></param>
        public static int Read(string cfgFileName, string property, int propertyDefault)
        {
            // Captured before any switch so the finally block can point AppConfig back at the
            // caller's file.
            string curFile = Telsavia.AppConfig.FileName;
            try
            {
                string basePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // Path.Combine returns cfgFileName unchanged when it is already an absolute path,
                // so such a file is read from that location rather than from the assembly folder.
                string configFolder = System.IO.Path.Combine(basePath, cfgFileName);
                if (!System.IO.File.Exists(configFolder))
                {
                    // This returns before SetFile, so the finally block re-sets the same file the
                    // caller already had.
                    return propertyDefault;
                }
                Telsavia.AppConfig.SetFile(configFolder);
                string v = Telsavia.AppConfig.GetValue(property);
                if (string.IsNullOrEmpty(v))
                {
                    return propertyDefault;
                }
                // Parsed as Int32; non-numeric or out-of-range text returns the default.
                int parsed;
                return int.TryParse(v, out parsed) ? parsed : propertyDefault;
            }
            finally
            {
                // The restore is skipped when there was no previous file, or when that file no
                // longer exists; in either case AppConfig stays pointed at the plugin file.
                if (!string.IsNullOrEmpty(curFile) && System.IO.File.Exists(curFile))
                {
                    Telsavia.AppConfig.SetFile(curFile);
                }
            }
        }

        /// <summary>
        /// Read a plugin settings with default
        /// 
        /// </summary>
        /// <param name="cfgFileName"></param>
        /// <param name="property"></param>
        /// <param name="propertyDefault"></param>
        /// <returns></returns>
        public static bool Read(string cfgFileName, string property, bool propertyDefault)
        {
            // Unlike the int and string overloads, the empty-value and parse fallback is left to
            // GetValueBool, which is given the same default.
            string curFile = Telsavia.AppConfig.FileName;
            try
            {
                string basePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string configFolder = System.IO.Path.Combine(basePath, cfgFileName);
                if (!System.IO.File.Exists(configFolder))
                {
                    return propertyDefault;
                }
                Telsavia.AppConfig.SetFile(configFolder);
                return Telsavia.AppConfig.GetValueBool(property, propertyDefault);
            }
            finally
            {
                if (!string.IsNullOrEmpty(curFile) && System.IO.File.Exists(curFile))
                {
                    Telsavia.AppConfig.SetFile(curFile);
                }
            }
        }

        /// <summary>
        /// Read a plugin settings with default value
        /// 
        /// </summary>
        /// <param name="cfgFileName"></param>
        /// <param name="property"></param>
        /// <param name="propertyDefault"></param>
        public static string Read(string cfgFileName, string property, string propertyDefault)
        {
            string curFile = Telsavia.AppConfig.FileName;
            try
            {
                string basePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string configFolder = System.IO.Path.Combine(basePath, cfgFileName);
                if (!System.IO.File.Exists(configFolder))
                {
                    return propertyDefault;
                }
                Telsavia.AppConfig.SetFile(configFolder);
                string v = Telsavia.AppConfig.GetValue(property);
                // A key that is present but has an empty value is treated the same as a missing
                // key and yields the default.
                if (string.IsNullOrEmpty(v))
                {
                    return propertyDefault;
                }
                return v;

            }
            finally
            {
                if (!string.IsNullOrEmpty(curFile) && System.IO.File.Exists(curFile))
                {
                    Telsavia.AppConfig.SetFile(curFile);
                }
            }
        }
    }
}
