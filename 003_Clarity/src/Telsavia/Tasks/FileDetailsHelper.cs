/*
 * Turns file paths into RevitFile entries and then into FileDetails records with size, last-write
 * time, Revit build and version, and the last saving user. GetFileList drops numbered backups and
 * paths the project filter rejects; getFileDetails reads the basic file info first and hands it to
 * getUserName, which prefers the user from the model's SLOG file and falls back to that info.
 * Parsed SLOG files are cached per model path in _slogFiles under a lock, and entries not read for
 * over three hours are evicted.
 */
using Clarity.IProjectMonitor;
using Clarity.ModelStorage;
using Telsavia.Tasks.Worksharing;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace Telsavia.Tasks
{
    class FileDetailsHelper
    {
        /// <summary>
        /// Matches numbered backup names such as Tower.0003.rvt, case-insensitively, while
        /// Tower.rvt does not match.
        /// </summary>
        public static Regex _BackupFiles = new Regex(@".+\.[0-9]{4}\.rvt", RegexOptions.IgnoreCase);
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// SLogFile cache keyed by the model's full path, not the SLOG path; every read and write
        /// happens inside lock (_slogFiles).
        /// </summary>
        private Dictionary<String, SLogFile> _slogFiles;

        internal FileDetailsHelper()
        {
            _slogFiles = new Dictionary<String, SLogFile>();
        }

        internal IList<RevitFile> GetFileList(ProjectData projData, String[] files)
        {
            // A null array gives null, while an empty one gives an empty list.
            if (files == null) { return null; }
            List<RevitFile> rlist = new List<RevitFile>();
            if (files.Length == 0) { return rlist; }

            foreach (String f in files)
            {
                if (_BackupFiles.IsMatch(f)) { continue; }

                RevitFile rf = new RevitFile
                {
                    FullPath = f,
                    RelativePath = FileDetails.extractRelativePath(projData.WorkingDirectory, f),
                    Project = projData.ProjectName,
                    Include = true
                };
                // The filter sees the slash-separated form from MakeRelativePathForFilter, not the
                // RelativePath stored on the entry.
                if (projData.PassesFilter(MakeRelativePathForFilter(projData.WorkingDirectory, f)))
                {
                    rlist.Add(rf);
                }
            }

            return rlist;
        }

        internal BasicFileInfo getBasicFileInfoRVT(String rvtFile)
        {
            // Any failure is logged as a warning and turned into null, so callers must treat null
            // as no basic info.
            try
            {
                ModelBasicFileInfoStream basicFileInfoStream = new ModelBasicFileInfoStream(RVTReader.RVT.DataFormatVersion.HaveProjectInformationStream);
                return basicFileInfoStream.ReadFromRVTFile(rvtFile);
            }
            catch (Exception ex)
            {
                _log.Warn("Unable to read basic file info for: " + rvtFile, ex);
                //suppress
            }
            return null;
        }

        internal string getUserName(RevitFile rf, BasicFileInfo bfi)
        {
            try
            {
                if (!rf.FullPath.ToUpper().EndsWith(".RVT")) { return ""; }

                var fi = new FileInfo(rf.FullPath);
                _log.Debug("Attempting to update the model user for: " + rf.RelativePath);
                var slogPath = SLogFile.GetSLOGFilePath(rf.FullPath);
                // Without an SLOG file, or when it cannot be read below, the basic info username
                // is used if present, else an empty string.
                if (!File.Exists(slogPath))
                {
                    if (bfi != null) { return bfi.Username; }
                    _log.Info("Did not find SLOG file, expected: " + slogPath + " perhaps not a workshared file?");
                    return "";
                }
                var sf = default(SLogFile);
                // Looking up and adding under one lock keeps a single SLogFile per model path when
                // calls overlap.
                lock (_slogFiles)
                {
                    if (!_slogFiles.ContainsKey(rf.FullPath))
                    {
                        sf = new SLogFile(slogPath);
                        _slogFiles.Add(rf.FullPath, sf);
                    }
                    else
                    {
                        sf = _slogFiles[rf.FullPath];
                    }
                }
                if (!sf.ReadFile())
                {
                    if (bfi != null) { return bfi.Username; }
                    return "";
                }

                // A matching record's User is the result; without one, the code falls through to
                // cache cleanup and returns an empty string.
                var slogRecord = sf.FindLastClosestRecord("<", "STC");
                if (slogRecord != null)
                {
                    _log.Debug("Matched model save time with SLOG record: " + slogRecord);
                    return slogRecord.User;
                }
                _log.Debug("No matching SLOG STC record found for model: " + fi.Name + " (" + getLastModifiedDateTime(rf).ToString() + ")");

                lock (_slogFiles)
                {
                    // Keys are gathered first because removing entries while enumerating the
                    // Dictionary would throw InvalidOperationException. An entry last read 3.5
                    // hours ago is removed; one read exactly 3 hours ago stays.
                    var keysToRemove = new List<String>();
                    //Clean up any files that we've not accessed in over 3 hours, clear them from memory.
                    foreach (KeyValuePair<String, SLogFile> kpv in _slogFiles)
                    {
                        if ((DateTime.Now - kpv.Value.LastReadTime).TotalHours > 3)
                        {
                            keysToRemove.Add(kpv.Key);
                        }
                    }
                    if (keysToRemove.Count > 0)
                    {
                        _log.Debug("Cleaning up " + keysToRemove.Count + " old in-memory files: " + string.Join(",", keysToRemove));
                    }
                    foreach (var k in keysToRemove)
                    {
                        _slogFiles.Remove(k);
                    }
                }
            }
            catch (FileNotFoundException fnfEx)
            {
                // Any exception ends in an empty user: a missing file is logged at Info, anything
                // else at Error.
                _log.Info("File Not Found (SLOG file) - possibly not a workshared model?", fnfEx);
                // Suppress exception - just log it
            }
            catch (Exception ex)
            {
                _log.Error("Unable to read data from SLOG file: " + ex.GetType().Name + ":" + ex.Message);
                // Suppress exception - just log it
            }
            return "";
        }

        DateTime getLastModifiedDateTime(RevitFile rf)
        {
            var fi = new FileInfo(rf.FullPath);
            // The UTC last-write time passes through FileDetails.checkDateTimeRange, whose
            // messages are logged at Info level.
            return FileDetails.checkDateTimeRange(fi.LastWriteTimeUtc, m => { _log.Info(m); });
        }

        long getSize(RevitFile rf)
        {
            var fi = new FileInfo(rf.FullPath);
            // FileInfo.Length throws FileNotFoundException for a missing file; getFileDetails
            // checks File.Exists first.
            return fi.Length;
        }

        internal string MakeRelativePathForFilter(string workingFolder, string file)
        {
            if (file == null) { return null; }
            // With working folder C:\Proj and file C:\proj\Arch\A.rvt, the case-insensitive
            // removal leaves \Arch\A.rvt, trimming gives Arch\A.rvt, and the result is
            // /Arch/A.rvt.
            string filtered = replaceString(file, workingFolder, "", StringComparison.CurrentCultureIgnoreCase);
            filtered = filtered.TrimStart(new Char[] { '\\' });
            filtered = filtered.Replace('\\', '/');
            return "/" + filtered;
        }

        /// <summary>
        /// Replaces every occurrence, not just a leading one: "aXbxc" with "x" to "-" ignoring case
        /// appends "a", "-", "b", "-", then the tail "c", giving "a-b-c".
        /// </summary>
        string replaceString(string str, string oldValue, string newValue, StringComparison comparison)
        {
            StringBuilder sb = new StringBuilder();
            int previousIndex = 0;
            int index = str.IndexOf(oldValue, comparison);
            while (index != -1)
            {
                sb.Append(str.Substring(previousIndex, index - previousIndex));
                sb.Append(newValue);
                index += oldValue.Length;

                previousIndex = index;
                index = str.IndexOf(oldValue, index, comparison);
            }
            sb.Append(str.Substring(previousIndex));

            return sb.ToString();
        }

        internal FileDetails getFileDetails(RevitFile rf, FileDetails fdOld = null)
        {
            var fd = new FileDetails();
            // For a missing file only the three path fields below are filled in.
            if (File.Exists(rf.FullPath))
            {
                fd.Size = getSize(rf);
                fd.LastModifiedDateTime = getLastModifiedDateTime(rf);

                if (rf.FullPath.ToUpper().EndsWith(".RVT"))
                {
                    // Read once and shared with getUserName as its fallback, so it must come
                    // first.
                    var bfi = getBasicFileInfoRVT(rf.FullPath);
                    fd.LastModifiedBy = getUserName(rf, bfi);
                    if (bfi != null)
                    {
                        _log.Info("Found Revit Version: " + bfi.BuildVersion + " for model: " + rf.FullPath);
                        fd.RevitBuild = bfi.BuildVersion;
                        fd.RevitVersion = bfi.RevitVersion;
                        // No previous record gives 1 and a previous VersionNumber of 4 gives 5;
                        // without basic info the field is left as is.
                        fd.VersionNumber = (fdOld == null) ? 1 : fdOld.VersionNumber + 1;
                    }
                }
            }

            fd.RelativePath = rf.RelativePath;
            fd.ProjectPath = rf.Project;
            fd.FullPath = rf.FullPath;
            return fd;
        }
    }
}
