/*
 * A relative folder path. GetPathHash returns the hash of the upper-cased path, so case is
 * ignored, or an empty string for an empty path.
 */
using System;

namespace Clarity.FileAccessor
{
    internal class FolderLocation : RelativeFilePath
    {

        public FolderLocation(string relativePath) : base(relativePath)
        {
        }

        public string GetPathHash()
        {
            if (string.IsNullOrEmpty(Path))
            {
                return "";
            }
            return Path.ToUpper().GetHashCode().ToString();
        }
    }
}
