/*
 * A relative directory path that can produce a case-insensitive hash key.
 */
using System;
using System.IO;

namespace Clarity.FileAccessor
{
    public class FileSyncRelativeDirectoryPath : FileSyncRelativePathBase
    {
        public FileSyncRelativeDirectoryPath(string relativePath)
            : base(relativePath)
        {
        }

        public string GetPathHash()
        {
            if (string.IsNullOrEmpty(Path))
            {
                return "";
            }
            else
            {
                // Uppercasing first makes paths that differ only in letter case hash alike; null
                // or empty paths give an empty key.
                return Path.ToUpper().GetHashCode().ToString();
            }
        }
    }
}
