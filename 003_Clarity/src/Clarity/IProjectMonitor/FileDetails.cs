using System;
using System.Data.SqlTypes;

namespace Clarity.IProjectMonitor
{
    /// <summary>
    /// What the project monitor records about one model file.
    /// </summary>
    public class FileDetails
    {
        public long Size { get; set; }
        public DateTime LastModifiedDateTime { get; set; }
        public string LastModifiedBy { get; set; }
        public string RevitBuild { get; set; }
        public string RevitVersion { get; set; }
        public int VersionNumber { get; set; }
        public string RelativePath { get; set; }
        public string ProjectPath { get; set; }
        public string FullPath { get; set; }

        /// <summary>
        /// The part of the file's path below the working folder (compared ignoring case); a file
        /// outside it keeps its full path.
        /// </summary>
        public static string extractRelativePath(string workingDirectory, string file)
        {
            if (!string.IsNullOrEmpty(workingDirectory) && file.StartsWith(workingDirectory, StringComparison.OrdinalIgnoreCase))
            {
                return file.Substring(workingDirectory.Length);
            }
            return file;
        }

        /// <summary>
        /// Keeps a date inside the range the database can store (1753-01-01 to 9999-12-31),
        /// reporting a date that had to be moved.
        /// </summary>
        public static DateTime checkDateTimeRange(DateTime value, Action<string> report)
        {
            DateTime min = SqlDateTime.MinValue.Value;
            DateTime max = SqlDateTime.MaxValue.Value;
            if (value >= min && value <= max)
            {
                return value;
            }

            DateTime result = value < min ? min : max;
            report?.Invoke("Date " + value.ToString("o") + " is out of range, using " + result.ToString("o"));
            return result;
        }
    }
}
