using System;
using System.IO;

namespace Clarity.BIM360Utils
{
    /// <summary>
    /// Where Revit keeps its local copies of cloud (BIM 360 / Autodesk Docs) models:
    /// %LocalAppData%\Autodesk\Revit\Autodesk Revit {version}\CollaborationCache, one file per
    /// model GUID somewhere below it.
    /// </summary>
    public static class BIM360Path
    {
        public static string GetCacheDirectory(string revitVersion)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Autodesk", "Revit", "Autodesk Revit " + revitVersion, "CollaborationCache");
        }

        /// <summary>
        /// The cached model file {modelGuid}.rvt. With search set, the cache's sub-folders (one per
        /// user and project) are searched and the newest copy wins; otherwise, or when none is found,
        /// the path directly in the cache folder is returned.
        /// </summary>
        public static string GetCachePath(string modelGuid, string cacheDirectory, bool search)
        {
            string fileName = modelGuid + ".rvt";
            string direct = Path.Combine(cacheDirectory, fileName);
            if (!search || !Directory.Exists(cacheDirectory)) return direct;

            FileInfo newest = null;
            foreach (var file in Directory.GetFiles(cacheDirectory, fileName, SearchOption.AllDirectories))
            {
                var info = new FileInfo(file);
                if (newest == null || info.LastWriteTimeUtc > newest.LastWriteTimeUtc) newest = info;
            }
            return newest?.FullName ?? direct;
        }
    }
}
