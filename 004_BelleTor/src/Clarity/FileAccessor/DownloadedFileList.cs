/*
 * Records which source files have been downloaded, whether each download succeeded, and whether
 * each file's links have been visited. Entries sit in one dictionary whose key leaves out the
 * directory, so two sources with the same file name share a single entry. The Add methods keep a
 * success over a failure, while SetAt and AddOrSet overwrite the entry outright. SetVisited and
 * FileFailed first create a failed entry for a file they do not know, so merely querying can grow
 * the list. CloudFileInfo is a separate holder for a cloud file's identity, version and size; its
 * numbers are kept as strings and parsed back when read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.FileAccessor
{
    public class CloudFileInfo
    {
        public CloudFileInfo(string name, string version, string id, int versionNo, uint size, DateTime fileUpdateTime)
        {
            Name = name;
            VersionId = version;
            Id = id;
            // VersionNo is stored as text and VersionL parses it back, so a versionNo of 42
            // becomes "42" and reads back as 42.
            VersionNo = versionNo.ToString();

            Size = size.ToString(); // yes, this is to deal with files > maxInt.
            ModificationDate = fileUpdateTime;
        }

        public string Name { get; internal set; }

        public string VersionId { get; internal set; }

        public string VersionNo { get; internal set; }

        public DateTime ModificationDate { get; internal set; }

        public string Id { get; internal set; }

        public string Size { get; internal set; }

        /// <summary>
        /// Parses Size back to a number; TryParse yields 0 for text that is not an integer, so a
        /// Size later set to something non-numeric reads as 0. A uint size of 3000000000 is stored
        /// as "3000000000" and returns 3000000000, which fits in a long.
        /// </summary>
        public long SizeL
        {
            get
            {
                long val = 0;
                long.TryParse(Size, out val);
                return val;
            }
        }

        /// <summary>
        /// Same parse as SizeL, applied to VersionNo, giving 0 for text that does not parse.
        /// </summary>
        public long VersionL
        {
            get
            {
                long val = 0;
                long.TryParse(VersionNo, out val);
                return val;
            }
        }
    }

    // basically a record of local files we've downloaded, keyed by the
    // upper-cased file name of the original source path, pointing at the downloaded path.
    public class DownloadedFileList
    {
        //Original to Downloaded file
        public Dictionary<string, DownloadedFileEntry> Files { get; private set; }

        public int Count { get { return Files.Count; } }

        /// <summary>
        /// Recomputed by a full scan on every read; an entry counts when its Success is false.
        /// </summary>
        public int Failed
        {
            get
            {
                int failed = 0;
                foreach (var kvp in Files)
                {
                    if (!kvp.Value.Success)
                        failed++;
                }
                return failed;
            }
        }

        // returns the full path of the first downloaded file.
        public string First
        {
            get
            {
                // Dictionary enumeration order decides which entry comes first, and Success is not
                // checked, so the path may belong to a failed download. An empty list throws
                // instead of returning null.
                if (Files.Count > 0)
                    return System.Linq.Enumerable.First<KeyValuePair<string, DownloadedFileEntry>>(Files).Value.FullPath;

                throw new ApplicationException("No downloaded files path!!");
            }
        }

        public bool AllFailed
        {
            get
            {
                // An empty list gives 0 == 0, so AllFailed is true when nothing has been recorded
                // yet.
                return Failed == Count;
            }
        }

        public DownloadedFileList()
        {
            Files = new Dictionary<string, DownloadedFileEntry>();
        }

        public List<string> GetFullPaths()
        {
            // Returns the stored path of every entry, failed ones included.
            return Files.Select(x => x.Value.FullPath).ToList();
        }

        // if a key doesn't exist in the _files list
        // it will be added as success or failed
        // if a key exists and it is failed, it will
        // be reset as success (only setting it to failed
        // if it didn't exist).
        public void Add(string fullFilename, bool success)
        {
            // Only the bare file name, upper-cased, forms the key, so "C:\a\x.rvt" and
            // "D:\b\X.RVT" both map to "X.RVT". If the first was added as failed and the second as
            // succeeded, the entry now points at D:\b\X.RVT, with VisitedLinks reset to false.
            var keyName = System.IO.Path.GetFileName(fullFilename).ToUpper();
            if (Files.ContainsKey(keyName))
            {
                // A second failure changes nothing, so the first failed path is kept.
                if (!Files[keyName].Success & success)
                    Files[keyName] = new DownloadedFileEntry(fullFilename, success);
            }
            else
                Files.Add(keyName, new DownloadedFileEntry(fullFilename, success));
        }

        public void Add(string originalPath, string newPath, bool success, bool visitedLinks = false)
        {
            // The key comes from the original path's file name, but newPath is what gets stored,
            // so the lookup name and the recorded location can differ; visitedLinks is carried
            // into the entry.
            var keyName = System.IO.Path.GetFileName(originalPath).ToUpper();
            if (Files.ContainsKey(keyName))
            {
                if (!Files[keyName].Success & success)
                    Files[keyName] = new DownloadedFileEntry(newPath, success, visitedLinks);
            }
            else
                Files.Add(keyName, new DownloadedFileEntry(newPath, success, visitedLinks));
        }

        /// <summary>
        /// Looks up the raw key with no normalising, so callers must pass the upper-cased bare file
        /// name; "x.rvt" misses an entry stored as "X.RVT".
        /// </summary>
        public bool ContainsKey(string v)
        {
            return Files.ContainsKey(v);
        }

        public bool ContainsFullFile(string fullFile)
        {
            // Matches first by file name, then compares full paths ignoring case, so a same-named
            // file recorded from another directory returns false.
            var keyName = System.IO.Path.GetFileName(fullFile).ToUpper();
            if (!Files.ContainsKey(keyName))
                return false;

            // It contains the file name key, make sure the values match
            // e.g. the same file name may be downloaded from different directories
            if (Files[keyName].FullPath.ToUpper() == fullFile.ToUpper())
                return true;

            return false;
        }

        public void SetAt(string fullFilename, bool success)
        {
            // Acts only on an existing entry and ignores an unknown file. The new entry takes the
            // given path, resets VisitedLinks to false, and can replace a success with a failure.
            var keyName = System.IO.Path.GetFileName(fullFilename).ToUpper();
            if (!Files.ContainsKey(keyName))
                return;

            Files[keyName] = new DownloadedFileEntry(fullFilename, success);
        }

        public void SetVisited(string fullFilename, bool visited)
        {
            var keyName = System.IO.Path.GetFileName(fullFilename).ToUpper();
            // An unknown file is first recorded as a failed download so that the visited flag has
            // an entry to sit on.
            if (!Files.ContainsKey(keyName))   // this MAY be too much safety...
                AddOrSet(fullFilename, false);

            DownloadedFileEntry val = null;
            Files.TryGetValue(keyName, out val);
            if (val == null)
                return;

            // Changes the stored entry in place, so an entry shared with another list through
            // AddRange changes there too.
            val.VisitedLinks = visited;
        }

        public int AddRange(DownloadedFileList downloadedFileList)
        {
            var count = 0;
            foreach (KeyValuePair<string, DownloadedFileEntry> kvp in downloadedFileList.Files)
            {
                // Keys are upper-cased again. Unlike Add, an existing key is kept even when it
                // failed and the incoming one succeeded. Incoming entries are stored by reference,
                // not cloned.
                if (!Files.ContainsKey(kvp.Key.ToUpper()))
                    Files.Add(kvp.Key.ToUpper(), kvp.Value);

                // Every incoming entry is counted, skipped duplicates included, so the result
                // equals the other list's Count rather than the number actually added.
                count++;
            }
            return count;
        }

        public bool NeedsVisiting(string filename)
        {
            var keyName = System.IO.Path.GetFileName(filename).ToUpper();
            // An unknown file needs visiting; a known one needs it until VisitedLinks is set,
            // whatever its Success.
            if (!Files.ContainsKey(keyName))
                return true;//not in list,  so yes needs to be visitted

            DownloadedFileEntry val = null;
            Files.TryGetValue(keyName, out val);
            if (val == null)
                return false; // dunno...

            return !val.VisitedLinks;
        }

        public void AddOrSet(string filename, bool success)
        {
            var keyName = System.IO.Path.GetFileName(filename).ToUpper();
            // A new file goes through Add and an existing one through SetAt, which overwrites
            // unconditionally, so AddOrSet(file, false) can turn a success into a failure.
            if (!Files.ContainsKey(keyName))
                Add(filename, success);
            else
                SetAt(filename, success);
        }

        public bool FileFailed(string file)
        {
            // Asking about an unknown file records it as failed through AddOrSet, so the result is
            // true for it and the list grows by one.
            var keyName = System.IO.Path.GetFileName(file).ToUpper();
            // potentially add the key..
            if (!ContainsKey(keyName))
                AddOrSet(file, false);

            if (!Files[keyName].Success)
                return true;

            return false;
        }
    }

    public class DownloadedFileEntry : ICloneable
    {
        /// <summary>
        /// Defaults to a successful download whose links have not yet been visited.
        /// </summary>
        public DownloadedFileEntry(string fullpath, bool success = true)
        {
            Success = success;
            FullPath = fullpath;
            VisitedLinks = false;
        }

        public DownloadedFileEntry(string fullpath, bool success, bool visitedLinks)
        {
            Success = success;
            FullPath = fullpath;
            VisitedLinks = visitedLinks;
        }

        public bool Success { get; set; }

        public string FullPath { get; set; }

        public bool VisitedLinks { get; set; }

        /// <summary>
        /// Copies all three fields into a new entry; AddRange does not call this, so it shares
        /// entries instead.
        /// </summary>
        public object Clone()
        {
            return new DownloadedFileEntry(FullPath, Success, VisitedLinks);
        }
    }
}
