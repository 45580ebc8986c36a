/*
 * Builds zip archives with Ionic.Zip from a whole folder, from a folder minus excluded subfolders,
 * or from an explicit file list, and reports sizes and save progress through a caller-supplied
 * callback. The folder-based CreateZip overloads get their archive path from getZipName, which
 * either expands keywords in the task's "ZIP Filename" parameter or builds a timestamped backup
 * name. After saving a non-backup archive, those overloads delete the loose non-zip files at the
 * top of the source folder. AddProjectParams must be called before CreateZip for [PROJECT:...]
 * placeholders to be filled, and _originalTitle, once filled from the task, stays set for later
 * calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Telsavia.PluginAPI;
using Ionic.Zip;
using Clarity.SysUtils;

namespace Clarity.TaskPlugInUtility
{
    internal class ProjectZipper
    {
        /// <summary>
        /// Receives each message and its flag as passed to log; it may be null, in which case
        /// messages are dropped.
        /// </summary>
        private Action<string, bool> _logFun;
        /// <summary>
        /// Feeds the [document] keyword; if empty at the first non-backup naming it becomes the
        /// task's TypeName and keeps that value afterwards.
        /// </summary>
        private string _originalTitle;
        /// <summary>
        /// Set by AddProjectParams; while null, [PROJECT:...] placeholders are left in the zip name
        /// as written.
        /// </summary>
        private Dictionary<string, string> _projectParams;

        /// <summary>
        /// Gates the per-entry messages in zipfile_SaveProgress; only the constructor taking
        /// logSave can start it as false.
        /// </summary>
        public bool LogSaveProgress { get; set; }
        /// <summary>
        /// Defaults to false; when true, the target path is deleted through FileSystemHelper before
        /// the archive is written.
        /// </summary>
        public bool DeleteBeforeZip { get; set; }

        public ProjectZipper(Action<string, bool> logFun)
        {
            _logFun = logFun;
            LogSaveProgress = true;

        }

        public ProjectZipper(Action<string, bool> logFun, bool logSave)
        {
            _logFun = logFun;
            LogSaveProgress = logSave;
        }

        public ProjectZipper(Action<string, bool> logFun, string originalTitle)
        {
            _logFun = logFun;
            _originalTitle = originalTitle;
            LogSaveProgress = true;
        }

        /// <summary>
        /// Keeps a reference to the caller's dictionary rather than a copy, and returns this so the
        /// call can be chained onto construction.
        /// </summary>
        public ProjectZipper AddProjectParams(Dictionary<string, string> values)
        {
            _projectParams = values;
            return this;
        }

        /// <summary>
        /// Gets the folder size.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <returns></returns>
        private long getFolderSize(string folder)
        {
            long folderSize = 0;

            // A missing folder counts as 0 bytes instead of throwing; otherwise every file in
            // every subdirectory is summed.
            if (!Directory.Exists(folder))
                return 0;

            foreach (FileInfo file in new DirectoryInfo(folder).EnumerateFiles("*.*",
                SearchOption.AllDirectories))
            {
                folderSize += file.Length;
            }

            return folderSize;
        }

        /// <summary>
        /// Gets the size of the files.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <returns></returns>
        private long getFilesSize(IList<string> files)
        {
            long folderSize = 0;
            // Each path must name an existing file, since FileInfo.Length throws for a missing one
            // and the whole call fails.
            foreach (string f in files)
            {
                FileInfo file = new FileInfo(f);
                folderSize += file.Length;
            }

            return folderSize;
        }

        /// <summary>
        /// Cleans up the name of the project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        public static string cleanProjectName(string project)
        {
            // Turns spaces and characters not allowed in Windows file names into underscores; for
            // example "A/B: C" becomes "A_B__C". A null project throws.
            return project.Replace(" ", "_").Replace("\\", "_").Replace("/", "_").Replace(":", "_").Replace("*", "_")
                .Replace("?", "_").Replace("\"", "_").Replace("<", "_").Replace(">", "_").Replace("|", "_");
        }


        /// <summary>
        /// Zips the file on progress.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SaveProgressEventArgs"/> instance containing the event data.</param>
        private void zipfile_SaveProgress(object sender, SaveProgressEventArgs e)
        {
            // Byte-read events fire repeatedly while each entry is written, so they are skipped to
            // keep the log to one line per entry-level event.
            if (e.EventType == ZipProgressEventType.Saving_EntryBytesRead)
                return;

            if (LogSaveProgress)
                log("  Zip Save Progress: " + e.EventType.ToString() + " " + e.CurrentEntry?.ToString(), true);
        }

        /// <summary>
        /// Gets the name of the zip.
        /// </summary>
        /// <param name="t">The t.</param>
        /// <param name="directory">The directory.</param>
        /// <returns></returns>
        private string getZipName(TaskProxy t, string directory, bool isBackup)
        {
            if (!isBackup)
            {
                // Only fills the title when none was given, so a title from the constructor or an
                // earlier call wins.
                if (String.IsNullOrEmpty(_originalTitle))
                    _originalTitle = t.TypeName;

                string newTitle = t.GetParameterValue("ZIP Filename");
                // The title is lowercased before ".rvt" is removed, so "Tower.RVT" yields "tower".
                newTitle = KeywordReplacer.ReplaceKeyword(newTitle, "[document]",
                    _originalTitle.ToLower().Replace(".rvt", ""));
                // [date] and [fulldate] use local time, and [fulldate] adds hour and minute.
                newTitle = KeywordReplacer.ReplaceKeyword(newTitle, "[date]", DateTime.Now.ToString("yyyy-MM-dd"));
                newTitle = KeywordReplacer.ReplaceKeyword(newTitle, "[fulldate]", DateTime.Now.ToString("yyyy-MM-dd-HH-mm"));
                newTitle = KeywordReplacer.ReplaceKeyword(newTitle, "[project]", t.Project);
                // Custom date formats are handled by KeywordReplacer, which reports through this
                // instance's log.
                newTitle = KeywordReplacer.ReplaceCustomDate(newTitle, delegate (string msg)
                {
                    log(msg, true);
                });

                if (_projectParams != null)
                {
                    // Captures the text inside each bracket pair without crossing a closing
                    // bracket; matches come from the title as it stood before any replacement
                    // here.
                    Regex regex = new Regex(@"\[([^\]]*?)\]");
                    foreach (Match result in regex.Matches(newTitle))
                    {
                        string key = result.Groups[1].Value;
                        // The "PROJECT:" prefix is matched case-insensitively and its 8 characters
                        // are cut off; the rest is compared to each key ignoring case, so
                        // "[Project:Number]" takes the value stored under "NUMBER" and every
                        // occurrence of that token is replaced.
                        if (key.ToUpper().StartsWith("PROJECT:"))
                        {
                            key = key.Substring(8);
                            foreach (var pair in _projectParams)
                            {
                                if (pair.Key.ToUpper() == key.ToUpper())
                                    newTitle = newTitle.Replace(result.Groups[0].Value, pair.Value);
                            }
                        }
                    }
                }

                // Path.Combine returns newTitle unchanged if it is rooted. Any existing file at
                // the result is deleted here, whatever DeleteBeforeZip says.
                string zipPath = Path.Combine(directory, newTitle);
                if (File.Exists(zipPath))
                {
                    log("Removing existing zip file: " + zipPath, false);
                    File.Delete(zipPath);
                }

                return zipPath;
            }
            else
            {
                // Backup names are the cleaned target, "-Backup-" and a minute-resolution local
                // timestamp, so two backups in the same minute get the same name.
                return Path.Combine(directory,
                    cleanProjectName(t.Target) + "-Backup-" + DateTime.Now.ToString("yyyyMMdd.HHmm") + ".zip");
            }
        }

        /// <summary>
        /// Creates the zip.
        /// </summary>
        /// <param name="folderOfFiles">The folder of files.</param>
        /// <param name="folderForZipFile">The folder for zip file.  Note, this is the directory where the created zip file will be stored.</param>
        /// <param name="t">The t.</param>
        /// <param name="isBackup">if set to <c>true</c> [is backup].</param>
        /// <returns></returns>
        public string CreateZip(string folderOfFiles, string folderForZipFile, TaskProxy t, bool isBackup)
        {
            DirectoryInfo directory = null;
            // Backups are written beside folderForZipFile, in its parent, while normal archives go
            // inside it.
            if (isBackup)
            {
                directory = Directory.GetParent(folderForZipFile);
            }
            else
            {
                directory = new DirectoryInfo(folderForZipFile);
            }

            string zipPath = getZipName(t, directory.FullName, isBackup);

            // The logged size is the uncompressed total, including subfolders, before any
            // compression.
            long folderSize = getFolderSize(folderOfFiles);
            log("Total uncompressed file size: " + folderSize.ToString("N0"), true);
            // The full path is logged with flag false and only the file name with flag true.
            log("Target Zip File: " + zipPath, false);
            log("Target Zip File: " + Path.GetFileName(zipPath), true);

            if (DeleteBeforeZip)
                FileSystemHelper.DeleteFileImpersonating(zipPath, "pre-existing zip file", log, false);

            using (ZipFile zipfile = new ZipFile(zipPath))
            {
                // -1 turns off parallel deflate, both buffers are 1,000,000 bytes, a file that
                // cannot be read aborts Save with an exception, and Zip64 is used only when the
                // archive needs it.
                zipfile.ParallelDeflateThreshold = -1;
                zipfile.BufferSize = 1000000;
                zipfile.CodecBufferSize = 1000000;
                zipfile.ZipErrorAction = ZipErrorAction.Throw;
                zipfile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zipfile.SaveProgress += zipfile_SaveProgress;
                // Adds the folder's contents recursively, so its files and subfolders form the
                // archive's top level.
                zipfile.AddDirectory(folderOfFiles);
                // TypeName and Target are joined with no separator between them.
                zipfile.Comment = t.TypeName + t.Target + " in Clarity at " + DateTime.Now.ToString("G");
                zipfile.Save();
            }

            var info = new FileInfo(zipPath);
            log("Zipped File Size: " + info.Length.ToString("N0"), true);

            // Backups leave the source files in place; only normal archives trigger cleanup.
            if (!isBackup)
                cleanupFiles(folderOfFiles, zipPath);
            return zipPath;
        }


        /// <summary>
        /// Creates the zip.
        /// </summary>
        /// <param name="listOfFiles">The list of files.</param>
        /// <param name="mainFolder">The main folder.</param>
        /// <param name="zipPath">The zip path.</param>
        /// <returns></returns>
        public string CreateZip(IList<string> listOfFiles, string mainFolder, string zipPath)
        {

            // Here the caller supplies the full zip path, so no keyword naming, extension check or
            // source cleanup happens.
            long folderSize = getFilesSize(listOfFiles);
            log("Total uncompressed file size: " + folderSize.ToString("N0"), true);
            log("Target Zip File: " + zipPath, false);
            log("Target Zip File: " + Path.GetFileName(zipPath), true);

            if (DeleteBeforeZip)
                FileSystemHelper.DeleteFileImpersonating(zipPath, "pre-existing zip file", log, false);

            using (ZipFile zipfile = new ZipFile(zipPath))
            {
                zipfile.ParallelDeflateThreshold = -1;
                zipfile.BufferSize = 1000000;
                zipfile.CodecBufferSize = 1000000;
                zipfile.ZipErrorAction = ZipErrorAction.Throw;
                zipfile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zipfile.SaveProgress += zipfile_SaveProgress;
                foreach (string filePath in listOfFiles)
                {
                    // Files under mainFolder are compared ignoring case. Files directly in it are
                    // added without an archive folder, while deeper files keep their path below
                    // mainFolder.
                    if (filePath.ToUpper().StartsWith(mainFolder.ToUpper()))
                    {
                        if (Path.GetDirectoryName(filePath).TrimEnd('/', '\\').ToUpper() == mainFolder.TrimEnd('/', '\\').ToUpper())
                        {
                            zipfile.AddFile(filePath);
                        }
                        else
                        {
                            string innerDirectory = Path.GetDirectoryName(filePath);
                            // With mainFolder "C:\Out" and a file in "C:\Out\sheets", cutting 6
                            // characters leaves "\sheets" and trimming gives the archive folder
                            // "sheets".
                            innerDirectory = innerDirectory.Substring(mainFolder.Length);
                            innerDirectory = innerDirectory.Trim(new char[] { '/', '\\' });
                            zipfile.AddFile(filePath, innerDirectory);
                        }
                    }
                    else
                    {
                        // Files outside mainFolder are added without an archive folder, so the
                        // library derives their entry path.
                        zipfile.AddFile(filePath);
                    }
                }

                zipfile.Save();
            }
            var info = new FileInfo(zipPath);
            log("Zipped File Size: " + info.Length.ToString("N0"), true);
            return zipPath;
        }

        public string CreateZip(string folderOfFiles, string folderForZipFile, TaskProxy t, bool isBackup,
            List<string> excludeFolders)
        {
            DirectoryInfo directory = null;
            if (isBackup)
            {
                directory = Directory.GetParent(folderForZipFile);
            }
            else
            {
                directory = new DirectoryInfo(folderForZipFile);
            }

            string zipPath = getZipName(t, directory.FullName, isBackup);
            // Only this overload forces a .zip extension, compared ignoring case, so a name like
            // "report" becomes "report.zip".
            if (Path.GetExtension(zipPath).ToUpper() != ".ZIP")
            {
                log("Adding .zip to file extension? Original: " + zipPath, false);
                zipPath = zipPath + ".zip";
            }

            // Here the delete reports through the task's own log and impersonation state, not
            // through _logFun.
            if (DeleteBeforeZip)
                FileSystemHelper.DeleteFileImpersonating(zipPath, "pre-existing zip file", t.AddToLog, t.IsImpersonating());

            long folderSize = getFolderSize(folderOfFiles);
            log("Total uncompressed file size: " + folderSize.ToString("N0"), true);
            log("Target Zip File: " + zipPath, false);
            log("Target Zip File: " + Path.GetFileName(zipPath), true);

            using (ZipFile zipfile = new ZipFile(zipPath))
            {
                zipfile.ParallelDeflateThreshold = -1;
                zipfile.BufferSize = 1000000;
                zipfile.CodecBufferSize = 1000000;
                zipfile.ZipErrorAction = ZipErrorAction.Throw;
                zipfile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zipfile.SaveProgress += zipfile_SaveProgress;

                // Top-level files go under the "\" archive folder, and each subfolder is added
                // under its own name.
                string[] files = Directory.GetFiles(folderOfFiles);
                foreach (string str in files)
                {
                    zipfile.AddFile(str, "\\");
                }

                string[] dirs = Directory.GetDirectories(folderOfFiles);
                foreach (var d in dirs)
                {
                    string dToUpper = d.ToUpper();
                    // The folder's full path is uppercased but exclusion entries are not, so only
                    // upper-case entries can match; a match anywhere in the path, such as "TEMP"
                    // in "TEMP_old", excludes it. A null list throws.
                    if (!excludeFolders.Any(s => dToUpper.Contains(s)))
                        zipfile.AddDirectory(d, Path.GetFileName(d));
                }

                zipfile.Comment = t.TypeName + t.Target + " in Clarity at " + DateTime.Now.ToString("G");
                zipfile.Save();
            }

            var info = new FileInfo(zipPath);
            log("Zipped File Size: " + info.Length.ToString("N0"), true);

            if (!isBackup)
                cleanupFiles(folderOfFiles, zipPath);

            return zipPath;
        }


        /// <summary>
        /// Cleanups the files.
        /// </summary>
        /// <param name="folderOfFiles">The folder of files.</param>
        /// <param name="zipPath">The zip path.</param>
        private void cleanupFiles(string folderOfFiles, string zipPath)
        {
            // Only top-level files are deleted; subfolders stay, and .zip files are kept so an
            // archive saved in this folder survives.
            log("Zip File: " + Path.GetFileName(zipPath) + " was created. Cleaning up other files.", false);
            string[] files = Directory.GetFiles(folderOfFiles);
            int errorCount = 0;
            foreach (string file in files)
            {
                // The check runs before each file, so after the 31st failed delete the loop stops
                // and the remaining files are left.
                if (errorCount > 30)
                    break;
                try
                {
                    if (Path.GetExtension(file).ToUpper() != ".ZIP")
                        File.Delete(file);
                }
                catch (Exception ex)
                {
                    log("Unable to clean up file: " + file + "Error: " + ex.GetType().Name + ": " + ex.Message, false);
                    errorCount++;
                }
            }
        }

        /// <summary>
        /// Determines whether [is zip] [the specified full file name].
        /// </summary>
        /// <param name="fullFileName">Full name of the file.</param>
        /// <returns></returns>
        public static bool IsZip(string fullFileName)
        {
            // Any exception, such as one for a missing or locked file, is reported as not being a
            // zip.
            try
            {
                return ZipFile.IsZipFile(fullFileName);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Logs the specified v.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <param name="toUI">if set to <c>true</c> [to UI].</param>
        private void log(string v, bool toUI = false)
        {
            // With no callback supplied, messages are silently dropped.
            if (_logFun != null)
            {
                _logFun.Invoke(v, toUI);
            }
        }

        /// <summary>
        ///     Zips all files in a directory to a particular path. 
        /// </summary>
        /// <param name="filenames">A list of file names to be store produced inside the zip file.</param>
        /// <param name="zipPath">Complete path of where to store the zip file.</param>
        /// <param name="comment"> A comment to be embedded in the zip file.</param>
        public static void ZipFiles(IList<string> filenames, string zipPath, string comment)
        {
            // Unlike CreateZip this logs nothing, has no progress handler and honours no
            // DeleteBeforeZip. The empty archive folder puts every file at the archive root.
            using (ZipFile zipfile = new ZipFile(zipPath))
            {
                zipfile.ParallelDeflateThreshold = -1;
                zipfile.BufferSize = 1000000;
                zipfile.CodecBufferSize = 1000000;
                zipfile.ZipErrorAction = ZipErrorAction.Throw;
                zipfile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zipfile.AddFiles(filenames, string.Empty);
                zipfile.Comment = comment;
                zipfile.Save();
            }
        }
    }
}
