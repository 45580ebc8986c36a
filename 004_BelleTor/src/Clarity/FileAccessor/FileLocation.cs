/*
 * Treats a normalized relative path as a file, splitting it into a folder part and a file name and
 * deriving sanitized keys from the name.
 */
using System;
using System.IO;

namespace Clarity.FileAccessor
{
    internal class FileLocation : RelativeFilePath
    {
        public FileLocation(string relativePath):base(relativePath)
        {
        }

        /// <summary>
        /// A bare file name has no folder part and gives "", while "A\B\c.rvt" gives "A\B".
        /// </summary>
        public string PathWithoutFileName
        {
            get
            {
                if (string.IsNullOrEmpty(_relativePath))
                    return "";
                return System.IO.Path.GetDirectoryName(_relativePath);
            }
        }

        public string FileName
        {
            get
            {
                return System.IO.Path.GetFileName(_relativePath);
            }
        }

        /// <summary>
        /// Path-invalid characters, InvalidOffice365Chars, "%20" and spaces become underscores
        /// before upper-casing. Because '.' is in that list, "my model.rvt" yields "MY_MODEL_RVT".
        /// </summary>
        public string FileNameKey
        {
            get
            {
                string returnVal = FileName;
                foreach (char invalidNameCharacter in System.IO.Path.GetInvalidPathChars())
                    returnVal = returnVal.Replace(invalidNameCharacter, '_');

                foreach (char invalidOffice365Name in InvalidOffice365Chars)
                    returnVal = returnVal.Replace(invalidOffice365Name, '_');

                returnVal = returnVal.Replace("%20", "_");
                returnVal = returnVal.Replace(" ", "_");
                return returnVal.ToUpper();
            }
        }

        /// <summary>
        /// Keeps only the text before the first dot, so "a.b.rvt" gives "a". Unlike FileNameKey, it
        /// leaves spaces and case unchanged.
        /// </summary>
        public string FileNameKeyNoExtension
        {
            get
            {
                string returnVal = FileName.Split('.')[0];
                foreach (char invalidNameCharacter in System.IO.Path.GetInvalidPathChars())
                    returnVal = returnVal.Replace(invalidNameCharacter, '_');

                foreach (char invalidOffice365Name in InvalidOffice365Chars)
                    returnVal = returnVal.Replace(invalidOffice365Name, '_');

                return returnVal;
            }
        }

        /// <summary>
        /// Folder segments split on either slash, or null when the file has no folder part.
        /// </summary>
        public string[] SplitNoFileName
        {
            get
            {
                string path = PathWithoutFileName;
                if (!string.IsNullOrEmpty(path))
                {
                    return path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Hashes the upper-cased folder part, so folders that differ only in case hash the same. A
        /// file without a folder gives "".
        /// </summary>
        public string GetPathHash()
        {
            if (string.IsNullOrEmpty(PathWithoutFileName))
            {
                return "";
            }
            return PathWithoutFileName.ToUpper().GetHashCode().ToString();
        }


    }
}
