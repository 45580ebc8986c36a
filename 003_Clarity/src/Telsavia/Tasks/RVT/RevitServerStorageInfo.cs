/*
 * Splits the size of a Revit Server model folder into the model's own files and everything else.
 * The model part is the sum of the latest stream files that ModelDataVersionManager chooses from
 * the Data subfolder, plus four database files under Permissions. supportFileSize is the rest of
 * the folder's recursive total.
 */
using System.Collections.Generic;
using System.IO;
using Clarity.VersionManager;
using RVTReader.RVT;

namespace Telsavia.Tasks.RVT
{
    internal static class RevitServerStorageInfo
    {
        /// <summary>
        /// Returns false, with both sizes left at -1, when Data is missing or the version manager
        /// reports failure. Exceptions from the manager's sanity check, and from enumerating a
        /// folder that does not exist, reach the caller.
        /// </summary>
        internal static bool GetRevitServerModelSize(DataFormatVersion version, string folder, out long fileSize, out long supportFileSize)
        {
            fileSize = -1;
            supportFileSize = -1;

            long folderSize = getDirectorySize(folder);

            var dataPath = Path.Combine(folder, "Data");

            if (!Directory.Exists(dataPath))
            {
                return false;
            }

            ModelDataVersionManager versionManager = new ModelDataVersionManager(dataPath, version);
            IDictionary<string, string> nonElemStreamFiles = new Dictionary<string, string>();
            IDictionary<int, string> elemStreamFiles = new Dictionary<int, string>();
            if (!versionManager.GetLatestStreamFiles(ref nonElemStreamFiles, ref elemStreamFiles))
            {
                return false;
            }

            List<string> updatedIndexFilenameList = new List<string>();
            foreach (var item in nonElemStreamFiles.Values)
            {
                updatedIndexFilenameList.Add(item);
            }

            foreach (var eitem in elemStreamFiles.Values)
            {
                updatedIndexFilenameList.Add(eitem);
            }

            updatedIndexFilenameList.Add(Path.Combine(folder, "Permissions", "UserTable.db3"));
            updatedIndexFilenameList.Add(Path.Combine(folder, "Permissions", "RequestQueue.db3"));
            updatedIndexFilenameList.Add(Path.Combine(folder, "Permissions", "WorksetPermissions.db3"));
            updatedIndexFilenameList.Add(Path.Combine(folder, "Permissions", "ElementPermissions.db3"));

            fileSize = 0;
            foreach (string nextIndexFileItem in updatedIndexFilenameList)
            {
                FileInfo nextFileInfo = new FileInfo(nextIndexFileItem);

                // Listed files that are absent add nothing. Example: a 100 MB folder whose listed
                // files total 60 MB gives fileSize 60 MB and supportFileSize 40 MB.
                if (!nextFileInfo.Exists) continue;

                fileSize += nextFileInfo.Length;
            }

            supportFileSize = folderSize - fileSize;

            return true;
        }

        private static long getDirectorySize(string folder)
        {
            long size = 0;

            foreach (var file in Directory.EnumerateFiles(folder, "*.*", System.IO.SearchOption.AllDirectories))
            {
                FileInfo fi = new FileInfo(file);

                // A file deleted between enumeration and the size read is skipped instead of
                // failing the whole total.
                try
                {
                    fi.Refresh();
                    size += fi.Length;
                }
                catch (System.IO.FileNotFoundException) { }

            }

            return size;
        }
    }
}
