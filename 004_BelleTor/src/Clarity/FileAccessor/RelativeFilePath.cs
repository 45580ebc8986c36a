/*
 * A relative path normalized to backslashes without a leading separator. Helpers render it as a
 * URN or directory path, compare it ignoring case, derive a sanitized upper-case key, and
 * translate it through folder mappings. Mappings are dictionaries of prefix pairs: GetPath and
 * GetMappedPathMatch replace a matching key prefix with its value, while GetKey and
 * GetMappedFileMatch go the other way, from value to key. Prefix matches ignore case, try longer
 * prefixes first and must end at a folder boundary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Clarity.FileAccessor
{
    internal class RelativeFilePath
    {
        /// <summary>
        /// Characters turned into underscores inside each key segment. The list also holds both
        /// slashes and '.', so a dot in a file name becomes '_' as well.
        /// </summary>
        public static List<char> InvalidOffice365Chars = new List<char> {
            '/',
            '\\',
            '*',
            '<',
            '>',
            '?',
            ':',
            '|',
            '#',
            '%',
            '~',
            '"',
            '&',
            '{',
            '}',
            '.'
        };

        /// <summary>
        /// Inverts the mapping so values become keys. ToDictionary throws ArgumentException if two
        /// entries share a value.
        /// </summary>
        public static string GetMappedFileMatch(string relativePath, IDictionary<string, string> folderMappings)
        {
            return GetMappedPathMatch(relativePath, folderMappings.ToDictionary(x => x.Value, x => x.Key));
        }

        public static string GetMappedPathMatch(string relativePath, IDictionary<string, string> folderMappings)
        {
            // Longest keys come first, so the most specific prefix wins. With {"A": "X", "A\B":
            // "Y"}, "a\b\c.rvt" becomes "Y\c.rvt". "AB\c" does not match "A" because the next
            // character is not a backslash. An empty key matches any path, and with no match the
            // path is returned unchanged.
            var matchingMappingDesc = folderMappings.OrderByDescending(x => x.Key.Length).ToList();

            foreach (var mapping in matchingMappingDesc)
            {
                if (relativePath.ToLower().StartsWith(mapping.Key.ToLower())
                    && (mapping.Key.Length == 0 || mapping.Key.EndsWith("\\") || relativePath.Length == mapping.Key.Length || relativePath[mapping.Key.Length] == '\\'))
                    {
                        var modified = relativePath.Substring(mapping.Key.Length, relativePath.Length - mapping.Key.Length);

                        // The remainder's leading backslash is trimmed because Path.Combine would
                        // otherwise treat the remainder as rooted and drop the mapped value.
                        return System.IO.Path.Combine(mapping.Value, modified.TrimStart('\\'));
                    }
            }

            return relativePath;
        }

        public enum PathSlashType { DirectoryPath, UriPath }

        public RelativeFilePath(string relativePath)
        {
            // A single replacement pass: "/a//b" becomes "\a\\b", then "\a\b", then "a\b". Three
            // backslashes in a row collapse only to two. relativePath must not be null.
            _relativePath = relativePath.Replace("/", "\\").Replace("\\\\", "\\").TrimStart('\\', '/');
        }
        
        public string Path
        {
            get
            {
                return  _relativePath;
            }
            
        }

        public string AsUrn
        {
            get
            {
                return    _relativePath.Replace("\\", "/");
            }
        }

        public string Key
        {
            get
            {
                return   getRelativePathKey();
            }
        }

        /// <summary>
        /// Converts the base to forward slashes and adds one '/', so base "C:\base" with path "a\b"
        /// gives "C:/base/a/b".
        /// </summary>
        public string CreateFullAsUrn(string  baseFolder)
        {
            return baseFolder.Replace("\\","/") + "/" + AsUrn;
        }

        /// <summary>
        /// Base "C:/base" with path "a\b" gives "C:\base\a\b".
        /// </summary>
        public string CreateFullAsDirectory(string baseFolder)
        {
            return baseFolder.Replace("/", "\\")+ "\\"+Path;
        }

        protected string _relativePath;

        /// <summary>
        /// Compares upper-cased text with another RelativeFilePath, treating two empty paths as
        /// equal, or with a plain string. Any other argument, null included, throws
        /// ArgumentException rather than returning false.
        /// </summary>
        public override bool Equals(object pathToCompare)
        {
            if ((pathToCompare is RelativeFilePath))
            {
                var inPathToCompare = (RelativeFilePath) pathToCompare;
                if (inPathToCompare == null) return false;

                if (string.IsNullOrEmpty(_relativePath) && string.IsNullOrEmpty(inPathToCompare.Path))
                {
                    return true;
                }
                else
                {
                    return _relativePath.ToUpper() == inPathToCompare.Path.ToUpper();
                }
            }
            else if (pathToCompare is string)
            {
                var pathToCompareString = (string)pathToCompare;
                return Path.ToUpper() == pathToCompareString.ToUpper();
            }
            else
            {
                throw new ArgumentException("Path to compare is not a valid object!");
            }
        }

        /// <summary>
        /// The hash ignores case, like Equals, so two paths that differ only in case
        /// hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return _relativePath.ToUpper().GetHashCode();
        }

        private string getRelativePathKey()
        {
            return sGetRelativePathKey(_relativePath);
        }

        /// <summary>
        /// Trace for "Folder A\Sub.Dir\my file.rvt": in each backslash segment, "%20", spaces and
        /// InvalidOffice365Chars are replaced by '_', giving "Folder_A", "Sub_Dir" and
        /// "my_file_rvt". The segments are rejoined with backslashes, with empty leading segments
        /// dropped, and the result is upper-cased to "FOLDER_A\SUB_DIR\MY_FILE_RVT". A null path
        /// throws ApplicationException.
        /// </summary>
        internal static string sGetRelativePathKey(string relativePath)
        {
            if (relativePath == null) throw new System.ApplicationException("The relative path '" + relativePath + "' is invalid !");

            foreach (char invalidNameCharacter in System.IO.Path.GetInvalidPathChars())
                relativePath = relativePath.Replace(invalidNameCharacter, '_');

            string newPath = "";
            foreach (string str in relativePath.Split(new[] { "\\" }, StringSplitOptions.None))
            {
                var str2 = str;

                str2 = str2.Replace("%20", "_");
                str2 = str2.Replace(" ", "_");
                //office cloud invalid chars
                foreach (char officeInvalidChar in InvalidOffice365Chars)
                    str2 = str2.Replace(officeInvalidChar, '_');

                if (string.IsNullOrEmpty(newPath))
                {
                    newPath = str2.Trim('\\');
                }
                else
                {
                    newPath = newPath.Trim('\\') + "\\" + str2.ToLower();
                }

            }
            relativePath = newPath;

            return relativePath.ToUpper().TrimStart('\\').ToUpper();
        }


        /// <summary>
        /// Replaces invalid path characters first. For UriPath it then turns every backslash into
        /// '/' and trims leading '/', so "\a\b" gives "a/b". For DirectoryPath it only collapses
        /// doubled backslashes, turns "\/" into "/" and trims leading backslashes, leaving other
        /// forward slashes in place.
        /// </summary>
        public static string CleanAndFormatPathToSlashType(string relativePath, PathSlashType slashType = PathSlashType.UriPath)
        {
            var relativeCleanPath = relativePath;
            foreach (char invalidNameCharacter in System.IO.Path.GetInvalidPathChars())
                relativeCleanPath = relativeCleanPath.Replace(invalidNameCharacter, '_');

            if (slashType == PathSlashType.UriPath)
            {
                return relativeCleanPath.Replace('\\', '/').TrimStart('/');
            }
            else
            {
                return relativeCleanPath.Replace("\\\\", "\\").Replace("\\/", "/").TrimStart('\\');
            }
        }

        public static string CleanAndFormatPathToSlashType(RelativeFilePath relativePath, PathSlashType slashType = PathSlashType.UriPath)
        {
            return CleanAndFormatPathToSlashType(relativePath.Path, slashType);
        }

        public bool IsEmpty()
        {
            return string.IsNullOrEmpty(_relativePath);
        }

        public override string ToString()
        {
            return Path;
        }

        /// <summary>
        /// Segments split on either slash, or null for an empty path.
        /// </summary>
        public string[] Split
        {
            get
            {
                if (!string.IsNullOrEmpty(_relativePath))
                {
                    return _relativePath.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Adds a leading '/' only when it is missing: "a/b" gives "/a/b".
        /// </summary>
        public string UrnWithStartingBackSlash
        {
            get
            {
                if (!AsUrn.StartsWith("/"))
                {
                    return "/" + AsUrn;
                }
                else
                {
                    return AsUrn;
                }
            }
        }

        /// <summary>
        /// Maps toward the key side of folderMappings: the longest value that prefixes the path,
        /// ignoring case and at a folder boundary, is replaced by its key before the key is built.
        /// With {"Design": "Proj\Design"}, "Proj\Design\m.rvt" gives "DESIGN\M_RVT". With no
        /// matching value the path's own Key is returned, and null mappings return Key directly.
        /// </summary>
        public string GetKey(IDictionary<string, string> folderMappings)
        {
            if (folderMappings == null) return Key;
            var remap = GetMappedFileMatch(_relativePath, folderMappings);
            var checkKey = sGetRelativePathKey(remap);
            var matchingMappingDesc = folderMappings.OrderByDescending(x => x.Value.Length).ToList();
            foreach (var mapping in matchingMappingDesc)
            {
                // This prefix test ignores case and needs a folder boundary, like GetMappedPathMatch.
                if (_relativePath.ToLower().StartsWith(mapping.Value.ToLower())
                    && (mapping.Value.Length == 0 || mapping.Value.EndsWith("\\") || _relativePath.Length == mapping.Value.Length || _relativePath[mapping.Value.Length] == '\\'))
                {
                    var modified = _relativePath.Substring(mapping.Value.Length, _relativePath.Length - mapping.Value.Length).TrimStart('\\');
                    var bigpath = System.IO.Path.Combine(mapping.Key, modified);
                    
                    return sGetRelativePathKey(bigpath);
                }
            }
            if (checkKey != Key)
            {
                throw new FormatException("The mapped key in new is not the same as the original key! " + checkKey + " != " + Key);
            }
            return Key;
            
        }

        public string GetKeyWithoutExtension(IDictionary<string, string> folderMappings)
        {
            return GetKey(folderMappings).Split('.')[0];
        }

        /// <summary>
        /// Maps in the opposite direction from GetKey, replacing a key prefix with its value. Null
        /// mappings return the stored path.
        /// </summary>
        public string GetPath(IDictionary<string, string> folderMappings)
        {
            if (folderMappings == null) return _relativePath;
            return GetMappedPathMatch(_relativePath, folderMappings);
        }
    }
}
