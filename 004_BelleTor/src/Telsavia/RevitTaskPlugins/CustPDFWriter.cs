using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Telsavia.PluginAPI;

namespace Telsavia.RevitTaskPlugins
{
    /// <summary>
    /// The "CUSTPDF Writer" printer writes each printed view into its own folder under
    /// %LOCALAPPDATA%. The driver watches that folder while printing and moves each new PDF, in
    /// the order they appear, to the file that PrintSetup named for it.
    /// </summary>
    class CustPDFWriter : BasePDF, IPDFDriver, IDisposable
    {
        private readonly string _watchFolder;
        private readonly Queue<string> _pending = new Queue<string>();
        private HashSet<string> _ignored;
        private Timer _timer;

        string IPDFDriver.Name() { return Name; }
        public double MinWaitTimeInSeconds { get { return PDFDriverFactory.MINIMUM_WAIT_TIME_DEFAULT; } }
        public bool IsToPrinter() { return false; }
        public bool CanSetFolder() { return true; }

        public CustPDFWriter(IPluginLogger taskLog)
            : base(taskLog)
        {
            Name = PDFDriverFactory.CUSTPDF_WRITER;
            _watchFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), PDFDriverFactory.CUSTPDF_WRITER);
        }

        public bool PrintSetup(string filename, string folder)
        {
            lock (_pending)
            {
                if (_timer == null)
                {
                    Directory.CreateDirectory(_watchFolder);
                    // Files left from before this print are not ours.
                    _ignored = new HashSet<string>(Directory.GetFiles(_watchFolder, "*.pdf"), StringComparer.OrdinalIgnoreCase);
                    log("Watching " + Name + " folder: " + _watchFolder);
                    _timer = new Timer(_ => collect(), null, 250, 250);
                }
                _pending.Enqueue(filename);
            }
            return true;
        }

        public void PostSubmit()
        {
            collect();
        }

        public bool PrintCleanup()
        {
            lock (_pending)
            {
                _timer?.Dispose();
                _timer = null;
                if (_pending.Count > 0)
                    log(string.Format("{0} printed file(s) never appeared in {1}.", _pending.Count, _watchFolder), true);
                _pending.Clear();
            }
            return true;
        }

        /// <summary>Moves each new, fully written PDF in the driver's folder to the next pending name.</summary>
        private void collect()
        {
            lock (_pending)
            {
                if (_pending.Count == 0 || !Directory.Exists(_watchFolder))
                    return;
                var created = Directory.GetFiles(_watchFolder, "*.pdf")
                    .Where(f => !_ignored.Contains(f))
                    .OrderBy(f => File.GetLastWriteTimeUtc(f))
                    .ToList();
                foreach (var file in created)
                {
                    if (_pending.Count == 0)
                        break;
                    try
                    {
                        // still being written while the printer holds it
                        using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None)) { }
                        var target = _pending.Peek();
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        if (File.Exists(target))
                            File.Delete(target);
                        File.Move(file, target);
                        _pending.Dequeue();
                        log("Moved printed file " + Path.GetFileName(file) + " to " + target);
                    }
                    catch (IOException)
                    {
                        return;
                    }
                }
            }
        }

        public void Dispose()
        {
            PrintCleanup();
        }
    }
}
