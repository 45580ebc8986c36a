using System;
using System.IO;
using System.Security.Principal;

namespace Clarity.ProcessUtils.Utilities
{
    /// <summary>
    /// User-name helpers for launching processes as a user.
    /// </summary>
    public static class UserUtils
    {
        /// <summary>
        /// True when this process runs with an administrator token (elevated).
        /// </summary>
        public static bool IsCurrentUserElevated()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// The given user's application-data folder: this user's one, moved to the other user's
        /// profile folder beside this user's.
        /// </summary>
        public static string GetWorkingDirectoryForUserLaunchedProcess(string userName)
        {
            string user = "";
            string domain = "";
            SplitUserAndDomain(userName, ref user, ref domain);

            string profile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string profilesRoot = Path.GetDirectoryName(profile.TrimEnd(Path.DirectorySeparatorChar));
            string userProfile = Path.Combine(profilesRoot, user);
            if (!appData.StartsWith(profile, StringComparison.OrdinalIgnoreCase))
            {
                return userProfile;
            }
            return userProfile + appData.Substring(profile.Length);
        }

        /// <summary>
        /// Splits "DOMAIN\user" or "user@domain"; a plain name has no domain.
        /// </summary>
        public static void SplitUserAndDomain(string userAndDomain, ref string user, ref string domain)
        {
            user = userAndDomain ?? "";
            domain = "";
            int slash = user.IndexOf('\\');
            int at = user.IndexOf('@');
            if (slash >= 0)
            {
                domain = user.Substring(0, slash);
                user = user.Substring(slash + 1);
            }
            else if (at >= 0)
            {
                domain = user.Substring(at + 1);
                user = user.Substring(0, at);
            }
        }
    }
}
