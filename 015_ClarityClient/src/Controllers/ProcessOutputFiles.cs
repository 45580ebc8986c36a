/*
 * Uploads a task's output files from the machine that processed the task to the task's server,
 * unless that machine is the server, and then rewrites the task's output file paths relative to
 * the artifact path. processOutputFiles sets the destination from the task type name, skips UNC
 * paths, and groups the remaining local files by target subfolder. For each group it optionally
 * cleans the target, reports progress, and uploads, synchronously when the task has actions and
 * asynchronously otherwise. stripOutputFiles edits the task's OutputFiles entries in place, so it
 * runs only after uploading, or straight away when the files are already on the server.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Clarity.DistributedTasks;
using Clarity.DistributedTasks.Interfaces;
using static Telsavia.PluginAPI.TaskRunOptions;
using IUploadOnPrem = Clarity.DistributedTasks.Interfaces.IDestinationFileUploader;

namespace ClarityClient.Controllers;

using System;
using System.IO;
using System.Linq;

internal class ProcessOutputFiles
{
    /// <summary>
    /// Starts out as the task's CleanUploadFolder flag; when true, each group's target folder is
    /// cleaned before its files are uploaded.
    /// </summary>
    public bool CleanBeforeUpload { get; set; }
    private readonly Telsavia.PluginAPI.Task _t;
    private string _artifactPath;
    private readonly string _outputFolderRoot;
    private IList<string> _outputFiles;
    private readonly Action<string> _log;
    private readonly TaskManager _manager;
    private readonly ITaskProgressCallback _taskProgressCallback;

    public ProcessOutputFiles(Telsavia.PluginAPI.Task t, TaskManager mgr, string artifactPath, Action<string> log, ITaskProgressCallback taskProgressCallback)
    {
        _t = t;
        _artifactPath = artifactPath;
        _outputFiles = t.OutputFiles;
        _outputFolderRoot = t.OutputFolderRoot;
        CleanBeforeUpload = t.CleanUploadFolder;
        _log = log;
        _manager = mgr;
        _taskProgressCallback = taskProgressCallback;
    }

    internal void processOutputFiles()
    {
        // With no output files there is nothing to upload, and the task's paths are not stripped
        // either.
        if (_outputFiles == null || _outputFiles.Count == 0)
        {
            return;
        }

        _log?.Invoke($"There are {_outputFiles.Count} output files...");
        // The type name is upper-cased before the check, so "DbBackup" selects Backups; every
        // other task type selects Artifacts.
        TaskManager.UploadDestinationEnum destination = _t.TypeName.ToUpper().Contains("BACKUP") ? TaskManager.UploadDestinationEnum.Backups : TaskManager.UploadDestinationEnum.Artifacts;

        var curProc = "";
        // When this returns true it has already stripped the paths; otherwise it leaves curProc
        // set to the processing machine's name for the log line below.
        if (isOnCurrentServer(ref curProc))
        {
            return;
        }

        _log?.Invoke("Uploading files from " + curProc + " to " + _t.Server);
        var groups = new Dictionary<string, List<string>>();
        foreach (var s in _outputFiles)
        {
            // Paths that start with two backslashes are already network paths and are not
            // uploaded; for tasks with actions, the output folder root is sent to the manager
            // instead, once for each such file.
            if (s.StartsWith("\\\\"))
            {
                if (_t.HasActions && !string.IsNullOrEmpty(_t.OutputFolderRoot))
                {
                    _log?.Invoke("Sending output folder root: " + _t.OutputFolderRoot);
                    _manager.SendOutputFolderRoot(_t.Id, _t.OutputFolderRoot);
                }
                _log?.Invoke("Do not need to upload files with UNC path: " + s);
                continue;
            }

            var folder = Path.GetDirectoryName(s);

            if (destination == TaskManager.UploadDestinationEnum.Artifacts)
            {
                // For Artifacts uploads the folder is made relative: with artifact path C:\Art and
                // file C:\Art\sub\a.txt, the folder C:\Art\sub becomes \sub and then "sub" after
                // TrimStart.
                if (folder.StartsWith(_artifactPath))
                    folder = folder.Substring(_artifactPath.Length);

                // This matches the system temp path followed by exactly 18 digits, with group 2
                // holding the rest: the folder <temp>\123456789012345678\out reduces to \out, and
                // then to "out".
                var regexTempPath = new Regex("(" + Regex.Escape(Path.GetTempPath()) + @"[0-9]{18})(.+)");
                var m = regexTempPath.Match(folder);
                if (m.Success)
                {
                    folder = m.Groups[2].Value;
                }

                folder = folder.TrimStart('\\');
            }
            else
            {
                // Backup uploads all share a single group keyed by the empty string, so they go to
                // the destination root.
                folder = string.Empty;
            }
            
            if (!groups.ContainsKey(folder))
            {
                groups.Add(folder, new List<string>());
            }

            groups[folder].Add(s);
        }

        // The whole upload plan is logged before any upload or clean starts.
        foreach (var g in groups)
        {
            _log?.Invoke("Uploading to folder: " + g.Key);
            foreach (var s in g.Value)
            {
                _log?.Invoke("  " + s);
            }
        }

        foreach (var g in groups)
        {
            string msg = $"Uploading {g.Value.Count} files";
            if (!_t.HasActions)
            {
                msg += " (async)";
            }

            _log?.Invoke($"Uploading {g.Value.Count} files to {g.Key}");
            _log?.Invoke(msg);
            if (CleanBeforeUpload)
            {
                CleanUpload(g);
            }

            // Progress is always reported as 97 percent, whatever the group or the group count.
            if (_taskProgressCallback != null)
            {
                _taskProgressCallback.OnProgress(97, $"Uploading {g.Value.ToArray().Length} file(s) to host");
            }
            // The cast requires the manager to implement IDestinationFileUploader; the cast throws
            // InvalidCastException if it does not.
            if (_t.HasActions)
            {
                ((IUploadOnPrem)_manager).UploadFiles(destination, g.Value.ToArray(), g.Key);
            }
            else
            {
                ((IUploadOnPrem)_manager).UploadFilesAsync(destination, g.Value.ToArray(), g.Key);
            }
        }

        stripOutputFiles(_t, _artifactPath);
    }

    /// <summary>
    /// Any exception from cleaning is logged and swallowed, so the group's upload still goes ahead.
    /// </summary>
    private void CleanUpload(KeyValuePair<string, List<string>> pair)
    {
        try
        {
            TaskManager.UploadDestinationEnum destination = _t.TypeName.ToUpper().Contains("BACKUP") ? TaskManager.UploadDestinationEnum.Backups : TaskManager.UploadDestinationEnum.Artifacts;
            _log?.Invoke("Cleaning existing folder: " + pair.Key);
            _manager.CleanUploadLocation(destination, pair.Key);
        }
        catch (Exception e)
        {
            _log?.Invoke("Error cleaning folder: " + e.GetType().Name + ": " + e.Message);
        }
    }

    /// <summary>
    /// The processor name overrides the machine name, and only the part before its first backslash
    /// is kept: "NODE1\worker2" becomes "NODE1", which is then compared with the task's server
    /// ignoring case.
    /// </summary>
    private bool isOnCurrentServer(ref string curProc)
    {
        //Check if the output is already on the server - if so, no need to upload
        curProc = System.Environment.MachineName;
        if (_t.Processor != null)
        {
            curProc = _t.Processor;
            if (curProc.Contains(@"\"))
            {
                curProc = curProc.Substring(0, curProc.IndexOf(@"\"));
            }
        }

        if (_t.Server.ToUpper() == curProc.ToUpper())
        {
            _log?.Invoke("The files are already on the server - no need to upload.");
            stripOutputFiles(_t, _artifactPath);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Every occurrence of the artifact path in each entry is replaced with ".", ignoring case:
    /// with artifact path C:\Art\, the trimmed pattern C:\Art turns C:\art\sub\a.txt into
    /// .\sub\a.txt.
    /// </summary>
    private void stripOutputFiles(Telsavia.PluginAPI.Task t, string artifactPath)
    {
        if (_t.OutputFiles == null || _t.OutputFiles.Count == 0)
        {
            return;
        }

        TaskManager.UploadDestinationEnum destination = _t.TypeName.ToUpper().Contains("BACKUP") ? TaskManager.UploadDestinationEnum.Backups : TaskManager.UploadDestinationEnum.Artifacts;

        // Strip trailing slash for clean replacement
        var ap = artifactPath.TrimEnd(new char[] { '\\' });

        _log?.Invoke("Stripping the artifact path from " + _t.OutputFiles.Count + " file path(s)");
        // Case-insensitive replace using regex
        var regex = new Regex(Regex.Escape(ap), RegexOptions.IgnoreCase);

        for (var i = 0; i < _t.OutputFiles.Count; i++)
        {
            _log?.Invoke("  Before: " +  _t.OutputFiles[i]);
            if (destination == TaskManager.UploadDestinationEnum.Artifacts)
            {
                _t.OutputFiles[i] = regex.Replace(_t.OutputFiles[i], ".");
            }
            else
            {
                // Backup task paths are left unchanged and only logged.
                _log?.Invoke("  Not supporting backup tasks!");
            }
            _log?.Invoke("  After: " + _t.OutputFiles[i]);
        }
    }
}
