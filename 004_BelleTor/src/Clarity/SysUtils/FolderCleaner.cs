/*
 * Deletes every file under a folder and its subfolders, logging a start line and a summary, and
 * swallowing per-file delete errors.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Clarity.SysUtils
{
    internal static class FolderCleaner
    {
        public static void CleanFolder(string path, string description, Action<string> logFunc)
        {
            // A missing folder is only logged; nothing is thrown.
            if (!System.IO.Directory.Exists(path))
            {
                logFunc($"Cleanup Folder {path} does not exist!");
                return;
            }

            logFunc($"Cleaning {description}: {path}");

            var deleted = 0;
            var removed = 0;
            var errored = 0;

            var query = System.IO.Directory.EnumerateFiles(path, "*.*",
                System.IO.SearchOption.AllDirectories);
            foreach (var f in query)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(f);
                try
                {
                    // Counted before the delete, so this tallies attempts while removed counts
                    // only successes.
                    deleted++;
                    // https://learn.microsoft.com/en-us/dotnet/api/system.io.file.delete?view=net-8.0
                    File.Delete(f);
                    removed++;
                }
                catch (Exception)
                {
                    // silent
                    errored++;
                }
            }
            // Reports total found, removed and attempted counts; subfolders themselves are not
            // deleted.
            logFunc(String.Format("Out of {0} files in {3} cleaned up {1} of {2}", query.Count(), removed, deleted, description));
        }
    }
}
