using System;
using System.IO;

namespace Clarity.SysUtils
{
    internal static class PathUtils
    {
        // https://learn.microsoft.com/en-us/dotnet/api/system.io.path.hasextension?view=net-8.0
        // https://learn.microsoft.com/en-us/dotnet/api/system.io.path.directoryseparatorchar?view=net-8.0
        public static string AppendDirectorySeparatorChar(string path)
        {
            // A path with an extension counts as a file and is returned unchanged: "C:\out"
            // becomes "C:\out\", while "C:\out\a.txt" stays as it is. A folder named "v1.2" is
            // treated as a file too.
            if (!Path.HasExtension(path) && !path.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                return path + System.IO.Path.DirectorySeparatorChar;
            else
                return path;
        }

        /// <summary>
        /// Returns true only if the file exists afterwards. An existing file is truncated to zero
        /// length.
        /// </summary>
        public static bool CreateEmpty(string filename)
        {
            try
            {
                //could be a folder (trying to treat it as a file name), so try-catch in case of unauthorized access
                try
                {
                    // Close releases the handle so the new file is not left locked.
                    File.Create(filename).Close();
                }
                catch
                {
                    //folder exists?  usually occurs when Opening a .rvt and the Detach From Central option is selected and a folder path is crafted
                    //harmless, don't log this exeption
                }

                return File.Exists(filename);
            }
            catch
            {
                //again, could be a folder, so handle appropriately
            }
            return false;
        }
    }
}
