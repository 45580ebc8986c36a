/*
 * A relative file path that splits into a directory part and a file name, and derives normalised
 * name keys and a directory hash for matching files.
 */
using System;
using System.IO;

namespace Clarity.FileAccessor
{
    public class FileSyncRelativeFilePath: FileSyncRelativePathBase 
    {
        public FileSyncRelativeFilePath(string relativePath)
            : base(relativePath)
        {
        }

        public string PathWithoutFileName
        {
            get
            {
                if (string.IsNullOrEmpty(_relativePath))
                {
                    return "";
                }
                else
                {
                    return System.IO.Path.GetDirectoryName(_relativePath);
                }
            }
        }

        public string FileName
        {
           get
            {
                return System.IO.Path.GetFileName(_relativePath);
            }
        }

        public string FileNameKey
        {
            get
            {
                string ret = FileName;

                // Both character sets are replaced with underscores before "%20" and spaces are.
                // When the sets leave those characters alone, an encoded space and a literal one
                // both end as underscores, so "My File.rvt" becomes "MY_FILE.RVT".
                foreach (char c in System.IO.Path.GetInvalidPathChars())
                {
                    ret = ret.Replace(c, '_');
                }
                foreach (char c in InvalidOffice365Chars)
                {
                    ret = ret.Replace(c, '_');
                }

                ret = ret.Replace("%20", "_");

                ret = ret.Replace(" ", "_");

                return ret.ToUpper();
            }
        }

        public string FileNameKeyNoExtension
        {
            get
            {
                // Keeps only what comes before the first dot, so "plan.v2.rvt" gives "plan".
                // Unlike FileNameKey, it neither uppercases nor replaces spaces.
                string ret = FileName.Split('.')[0];

                foreach (char c in System.IO.Path.GetInvalidPathChars())
                {
                    ret = ret.Replace(c, '_');
                }
                foreach (char c in InvalidOffice365Chars)
                {
                    ret = ret.Replace(c, '_');
                }

                return ret;
            }
        }

        public string[] SplitNoFileName
        {
            get
            {
                string sel = PathWithoutFileName;

                if (!string.IsNullOrEmpty(sel))
                {
                    return sel.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);

                }
                else
                {
                    // Returns null, not an empty array, when the path has no directory part, as
                    // with a bare "m.rvt"; "A\B\m.rvt" gives ["A","B"].
                    return null;
                }


            }
        }

        public string GetPathHash()
        {
            // Hashes only the directory part with the same uppercase scheme as
            // FileSyncRelativeDirectoryPath, so all files in one folder share a value.
            if (string.IsNullOrEmpty(PathWithoutFileName))
            {
                return "";
            }
            else
            {
                return PathWithoutFileName.ToUpper().GetHashCode().ToString();
            }
        }
    }
}
