/*
 * Setting keys and default values used by the file accessor plugins. FormatDSName joins server and
 * datasource with a colon, so "srv" and "db" give "srv:db", the two-part form that
 * ProjectConnection also accepts as an override.
 */
using System.IO;

namespace Clarity.FileAccessor
{
    internal static class PluginConstants
    {
        public const string OverridePath = "Override ProjectWise Local Path";
        public const string CheckOutForExistingFiles = "CheckOutForExistingFiles";
        public const string ReloginIntervalInMinutes = "ReloginIntervalInMinutes";
        public const string UseIMSLogin = "UseIMSLogin";
        public const string DEFAULT_KEY = "DEFAULT_CLARITY_PROJECTWISELOGIN";
        public const string Server = "Server";
        public const string Database = "Database";
        public const string UserName = "Username";
        public const string Password = "Password";
        public const double ReloginInterval = 5;
        public static string FormatDSName(string server, string ds)
        {
            return server + ":"+ds;
        }
    }
   
}
