/*
 * Tracks download results keyed by the upper-cased file name without its folder, so paths
 * differing only by folder or letter case share one entry. Add keeps the first result unless a
 * failure is later replaced by a success, whereas AddOrSet and SetAt overwrite. SetVisited,
 * NeedsVisiting and FileFailed read or mark the success state and visited-links flag. SetVisited
 * and FileFailed record unknown files as failed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Clarity.IProjectMonitor
{
    public class FilesDownloaded
    {
        public Dictionary<string, DownloadedFile> Files
        {
            get; private set;
        }

        public int Count => Files.Count;

        /// <summary>
        /// Scans the whole dictionary on each read, counting entries whose Success is false.
        /// </summary>
        public int Failed
        {
            get 
            {
                int c = 0;
                foreach (var v in Files)
                {
                    if (!v.Value.Success)
                        c++;
                }

                return c;
            }
        }

        public string First
        {
            get
            {
                // Throws instead of returning null when nothing has been recorded.
                if (Files.Count > 0)
                {
                    return Files.First().Value.FullPath;
                }
                else
                    throw new System.ApplicationException("No downloaded files path!!");
            }
        }

        /// <summary>
        /// Also true for an empty list, since 0 failures equals a count of 0.
        /// </summary>
        public bool AllFailed => Failed == Count;
        public FilesDownloaded()
        {
            Files = new Dictionary<string, DownloadedFile>();
        }

        public List<string> GetFullPaths() => Files.Select(x => x.Value.FullPath).ToList();
        public void Add(string fullFilename, bool success)
        {
            string filename = Path.GetFileName(fullFilename).ToUpper();

            if (Files.ContainsKey(filename))
            {
                // Only a failed entry can be replaced, and only by a success. A later failure
                // never overwrites a success, and a second success keeps the first path.
                if (!Files[filename].Success & success)
                {
                    // OVERWRITE the FALSE downloaded file result with the TRUE downloaded file result!
                    Files[filename] = new DownloadedFile(fullFilename, success);
                }
            }
            else
            {
                Files.Add(filename, new DownloadedFile(fullFilename, success));
            }
        }

        public void Add(string originalPath, string newPath, bool success, bool visitedLinks = false)
        {
            // The key comes from the original path but the stored path is newPath, so lookups use
            // the source name while FullPath points at the new location.
            string filename = Path.GetFileName(originalPath).ToUpper();

            if (Files.ContainsKey(filename))
            {
                if (!Files[filename].Success & success)
                {
                    // OVERWRITE the FALSE downloaded file result with the TRUE downloaded file result!
                    Files[filename] = new DownloadedFile(newPath, success, visitedLinks);
                }
            }
            else
            {
                Files.Add(filename, new DownloadedFile(newPath, success, visitedLinks));
            }
        }

        /// <summary>
        /// Checks the raw key, so the caller must pass a name already upper-cased and without its
        /// folder.
        /// </summary>
        public bool ContainsKey(string v)
        {
            return Files.ContainsKey(v);
        }

        public bool ContainsFullFile(string fullFile)
        {
            string filename = Path.GetFileName(fullFile).ToUpper();

            if (!Files.ContainsKey(filename))
                return false;
            else if (Files[filename].FullPath.ToUpper() == fullFile.ToUpper())
                return true;
            return false;
        }

        public void SetAt(string fullFilename, bool success)
        {
            string filename = Path.GetFileName(fullFilename).ToUpper();

            if (!Files.ContainsKey(filename))
                return;

            // Overwrites unconditionally and resets VisitedLinks to false, because the
            // two-argument DownloadedFile constructor is used.
            Files[filename] = new DownloadedFile(fullFilename, success);
        }

        public void SetVisited(string fullFilename, bool visited)
        {
            string filename = Path.GetFileName(fullFilename).ToUpper();

            if (!Files.ContainsKey(filename))
            {
                // An unknown file is first recorded as failed so the flag has an entry to land on.
                AddOrSet(fullFilename, false);
            }

            DownloadedFile file = null;
            Files.TryGetValue(filename, out file);

            if (file == null)
                return;
            // The stored object is changed in place, so no dictionary write is needed.
            file.VisitedLinks = visited;
        }

        public int AddRange(FilesDownloaded downloadedFileList)
        {
            int i = 0;
            foreach(var v in downloadedFileList.Files)
            {
                // Existing keys win. New ones reuse the same DownloadedFile objects, so later
                // changes through either list show in both. The returned number counts every entry
                // of the argument, added or not.
                if (!Files.ContainsKey(v.Key.ToUpper()))
                    Files.Add(v.Key.ToUpper(), v.Value);
                i++;
            }

            return i;
        }

        public bool NeedsVisiting(string filename)
        {
            string nameOnly = Path.GetFileName(filename).ToUpper();
            // A file never recorded needs visiting; a recorded one needs it until VisitedLinks is
            // set.
            if (!Files.ContainsKey(nameOnly))
                return true;

            DownloadedFile file = null;
            Files.TryGetValue(nameOnly, out file);

            if (file == null)
                return false;
            return !file.VisitedLinks;
        }

        public void AddOrSet(string filename, bool success)
        {
            string justName = Path.GetFileName(filename).ToUpper();

            if (!Files.ContainsKey(justName))
            {
                Add(filename, success);
            }
            else
            {
                // Unlike Add, this path can replace a success with a failure.
                SetAt(filename, success);
            }
        }

        public bool FileFailed(string file)
        {
            string nameOnly = Path.GetFileName(file).ToUpper();

            if (!ContainsKey(nameOnly))
            {
                // An unknown file is recorded as failed and so reports true. For example,
                // FileFailed("C:\a\x.rvt") on an empty list adds X.RVT with Success false and
                // returns true.
                AddOrSet(file, false);
            }

            if (!Files[nameOnly].Success)
                return true;
            return false;
        }
    }
}
