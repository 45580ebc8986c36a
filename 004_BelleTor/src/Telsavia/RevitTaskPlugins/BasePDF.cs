using System;
using System.Reflection;
using Microsoft.Win32;
using Telsavia.PluginAPI;

namespace Telsavia.RevitTaskPlugins
{
    /// <summary>
    /// What the PDF drivers share: their name, the task log, and the per-user (HKCU) registry key
    /// through which a driver is told where to write.
    /// </summary>
    abstract class BasePDF
    {
        private readonly IPluginLogger _taskLog;

        protected BasePDF(IPluginLogger taskLog)
        {
            _taskLog = taskLog;
        }

        public string Name { get; protected set; }
        /// <summary>The driver's key under HKEY_CURRENT_USER.</summary>
        protected string RegistrySubKey { get; set; }
        /// <summary>The running program, under whose path a driver's job-control values are kept.</summary>
        protected string AppPath
        {
            get { return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location; }
        }
        public string WindowsUserSid { get; internal set; }

        protected void log(string msg, bool visible = false)
        {
            _taskLog?.Log(msg, visible);
        }

        protected object getPDFRegistry(string valueName)
        {
            return getPDFRegistry(RegistrySubKey, valueName);
        }

        protected object getPDFRegistry(string subKey, string valueName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(subKey, false))
                return key?.GetValue(valueName);
        }

        protected void setPDFRegistry(string valueName, object value)
        {
            setPDFRegistry(RegistrySubKey, valueName, value);
        }

        protected void setPDFRegistry(string subKey, string valueName, object value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(subKey))
            {
                if (value == null)
                    key.DeleteValue(valueName, false);
                else
                    key.SetValue(valueName, value);
            }
        }

        protected void deletePDFRegistryValue(string subKey, string valueName)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(subKey, true))
                key?.DeleteValue(valueName, false);
        }
    }
}
