/*
 * Setting key names and intervals for ProjectWise; FileAccessorProjectData matches stored keys
 * against Server, Database, Username and Password ignoring case.
 */
namespace Clarity.ProjectWiseFileAccessor
{
public static class ProjectWiseSettingsConsts
    {
        public const string OverridePath = "Override ProjectWise Local Path";
        public const string CheckOutForExistingFiles = "CheckOutForExistingFiles";
        public const string Server = "Server";
        public const string Database = "Database";
        public const string UserName = "Username";
        public const string Password = "Password";
        public const string DEFAULT_KEY = "DEFAULT_CLARITY_PROJECTWISELOGIN";
        public const double ReloginInterval = 5.0;
        public const double CrawlInterval = 15.0;

        /// <summary>
        /// Joins with a colon, so ("srv", "db") gives "srv:db".
        /// </summary>
        public static string FormatDSName(string server, string ds)
        {
            return server + ":" + ds;
        }
    }
}
