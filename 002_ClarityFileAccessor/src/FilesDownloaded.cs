/*
 * Tracks files handled during a download, keyed by upper-cased file name (not full path), with a
 * success flag and whether each file's links have been visited. The Add overloads only ever
 * upgrade a failed entry to a successful one, while SetAt and AddOrSet overwrite it. SetVisited,
 * NeedsVisiting and FileFailed let callers record and query the link-visiting state, and
 * SetVisited and FileFailed first add an entry marked failed for a file not yet seen. Because only
 * the name forms the key, "C:\a\x.dgn" and "D:\b\X.DGN" share the single entry "X.DGN".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Clarity.FileAccessor
{
    public class FilesDownloaded
    {
        public Dictionary<string, DownloadedFile> Files { get; private set; }

        public int Count
        {
            get { return Files.Count; }
        }
        /// <summary>
        /// Counts entries whose Success is false.
        /// </summary>
        public int Failed
        {
            get
            {
                var count = 0;
                foreach (var file in Files)
                {
                    if(file.Value.Success == false)
                        count++;
                }
                return count;
            }
        }
        public string First
        {
            get
            {
                // Throws rather than returning null when nothing was recorded.
                if (Files.Count > 0)
                    return Files.First().Value.FullPath;
                else
                    throw new System.ApplicationException("No downloaded files path!!");
            }
        }
        public bool AllFailed
        {
            get
            {
                // Also true when there are no files, since 0 == 0.
                return (Failed == Count);
            }
        }


        public FilesDownloaded()
        {
            Files = new Dictionary<string, DownloadedFile>();
        }

        public List<string> GetFullPaths()
        {
            return Files.Select(x => x.Value.FullPath).ToList();
        }
        public void Add(string fullFilename, bool success)
        {
            string upperFile = Path.GetFileName(fullFilename).ToUpper();
            if (Files.ContainsKey(upperFile))
            {
                //Only replace a failed file with a successful one
                if (Files[upperFile].Success == false && success == true)
                    Files[upperFile] = new DownloadedFile(fullFilename, success);
            }
            else
                Files.Add(upperFile, new DownloadedFile(fullFilename, success));
        }

        /// <summary>
        /// The key comes from originalPath while the stored path is newPath, so later lookups by
        /// the original name find the new location.
        /// </summary>
        public void Add(string originalPath, string newPath, bool success, bool visitedLinks = false)
        {
            string upperFile = Path.GetFileName(originalPath).ToUpper();
            if (Files.ContainsKey(upperFile))
            {
                //Only replace a failed file with a successful one
                if (Files[upperFile].Success == false && success == true)
                    Files[upperFile] = new DownloadedFile(newPath, success, visitedLinks);
            }
            else
                Files.Add(upperFile, new DownloadedFile(newPath, success, visitedLinks));
        }

        /// <summary>
        /// Expects a key that is already upper-cased and has no folder, unlike the other lookups,
        /// which derive the key themselves.
        /// </summary>
        public bool ContainsKey(string v)
        {
            return Files.ContainsKey(v);
        }

        public bool ContainsFullFile(string fullFile)
        {
            var key = Path.GetFileName(fullFile).ToUpper();
            if(!Files.ContainsKey(key))
                return false;
            // True only when the stored full path equals fullFile, ignoring case; a file of the
            // same name in another folder gives false.
            if (Files[key].FullPath.ToUpper() == fullFile.ToUpper())
                return true;
            return false;
        }
        /// <summary>
        /// Overwrites an existing entry regardless of its success state and resets VisitedLinks to
        /// false; unknown names are ignored.
        /// </summary>
        public void SetAt(string fullFilename, bool success)
        {
            string upperFile = Path.GetFileName(fullFilename).ToUpper();
            if (!Files.ContainsKey(upperFile))
                return;

            Files[upperFile] = new DownloadedFile(fullFilename, success);
        }

        public void SetVisited(string fullFilename, bool visited)
        {
            string upperFile = Path.GetFileName(fullFilename).ToUpper();
            // An unseen file is first recorded as failed, so that the visited flag has an entry to
            // attach to.
            if (!Files.ContainsKey(upperFile))
            {
                AddOrSet(fullFilename, false);
            }
            DownloadedFile file = null;
            Files.TryGetValue(upperFile, out file);
            if (file == null)
                return;
            file.VisitedLinks = visited;
        }
        /// <summary>
        /// Incoming keys are upper-cased and existing entries win; the same DownloadedFile objects
        /// are shared, not cloned. The count returned includes entries that were skipped as
        /// duplicates.
        /// </summary>
        public int AddRange(FilesDownloaded downloadedFileList)
        {
            var count = 0;
            foreach (var file in downloadedFileList.Files)
            {
                string key = file.Key.ToUpper();
                if (!Files.ContainsKey(key))
                    Files.Add(key, file.Value);
                count++;
            }
            return count;
        }

        /// <summary>
        /// Unknown files need visiting; known ones do so only until VisitedLinks is set.
        /// </summary>
        public bool NeedsVisiting(string filename)
        {
            string upperFile = Path.GetFileName(filename).ToUpper();
            if (!Files.ContainsKey(upperFile))
            {
                return true;
            }
            DownloadedFile file = null;
            Files.TryGetValue(upperFile, out file);
            if (file == null)
                return false;
            return !file.VisitedLinks;
        }

        /// <summary>
        /// Adds a new entry, or replaces an existing one through SetAt.
        /// </summary>
        public void AddOrSet(string filename, bool success)
        {
            string upperFile = Path.GetFileName(filename).ToUpper();
            if (!Files.ContainsKey(upperFile))
            {
                this.Add(filename, success);
                return;
            }
            this.SetAt(filename, success);
        }

        /// <summary>
        /// A file not seen before is recorded as failed and reported as failed.
        /// </summary>
        public bool FileFailed(string file)
        {
            string upperFile = Path.GetFileName(file).ToUpper();
            if (!ContainsKey(upperFile))
                AddOrSet(file, false);
            if (!Files[upperFile].Success)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// One tracked file: where it is, whether it succeeded and whether its links were followed.
    /// </summary>
    public class DownloadedFile : System.ICloneable
    {
        public DownloadedFile(string fullpath, bool success = true)
        {
            Success = success;
            FullPath = fullpath;
            VisitedLinks = false;
        }
        public DownloadedFile(string fullpath, bool success, bool visitedLinks)
        {
            Success = success;
            FullPath = fullpath;
            VisitedLinks = visitedLinks;
        }

        public bool Success { get; set; }

        public string FullPath { get; set; }
        public bool VisitedLinks { get; set; }

        /// <summary>
        /// Copies all three properties into a new instance.
        /// </summary>
        public object Clone()
        {
            return new DownloadedFile(this.FullPath, Success,VisitedLinks);
        }
    }
}
