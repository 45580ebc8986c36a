/*
 * Logs each file matching the filter that is created in, or renamed into, the folder while the
 * watcher lives. Dispose stops watching and, when an expected file was named, reports whether it
 * was seen or now exists.
 */
using System;
using System.IO;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    /// <summary>
    /// While it lives, writes each file of the given type that is created or renamed in the folder
    /// to the log; when an expected file is named, says whether that one turned up.
    /// </summary>
    class OutputTypeFileWatcher : IDisposable
    {
        private readonly FileSystemWatcher _watcher;
        private readonly string _expectedFile;
        private readonly Action<string> _log;
        private bool _sawExpected;

        public OutputTypeFileWatcher(string folder, Action<string> log, string filter)
            : this(folder, null, log, filter)
        {
        }

        public OutputTypeFileWatcher(string folder, string expectedFile, Action<string> log, string filter)
        {
            _expectedFile = expectedFile;
            _log = log;
            // With an empty or missing folder _watcher stays null, so nothing is logged and
            // Dispose also skips the expected-file report.
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return;
            _watcher = new FileSystemWatcher(folder, filter);
            // FileSystemWatcher raises these events on thread-pool threads, so _log is called off
            // the caller's thread.
            _watcher.Created += (s, e) => seen(e.FullPath, "Created");
            _watcher.Renamed += (s, e) => seen(e.FullPath, "Renamed to");
            _watcher.EnableRaisingEvents = true;
        }

        private void seen(string path, string what)
        {
            _log(DateTime.Now + " : " + what + " output file: " + path);
            // Both paths are made full before a case-insensitive compare, so a relative and an
            // absolute spelling of one file match.
            if (_expectedFile != null && string.Equals(Path.GetFullPath(path), Path.GetFullPath(_expectedFile), StringComparison.OrdinalIgnoreCase))
                _sawExpected = true;
        }

        public void Dispose()
        {
            if (_watcher == null)
                return;
            _watcher.EnableRaisingEvents = false;
            _watcher.Dispose();
            // File.Exists also counts the expected file when no Created or Renamed event for it
            // was seen.
            if (_expectedFile != null)
                _log((_sawExpected || File.Exists(_expectedFile) ? "Expected output file was written: " : "Expected output file not seen: ") + _expectedFile);
        }
    }
}
