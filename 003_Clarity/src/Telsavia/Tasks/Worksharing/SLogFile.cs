/*
 * Reads a worksharing SLOG text log incrementally and turns its lines into SLogRecord objects,
 * attaching user and time-bias information. ReadFile resumes from the byte position reached last
 * time, so repeated calls pick up only lines appended since. Each parse pass groups records into
 * sessions keyed by record Uid. A session header supplies the user from the following line, and
 * non-record lines can supply a timebias in minutes that shifts each record's TimeBiasDate. The
 * Find methods search all records gathered so far by tag, content and date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Telsavia.Tasks.Worksharing
{
    internal class SLogFile
    {
        /// <summary>
        /// Per-session user and time bias; it lives in _sessionKeys across calls, so later reads
        /// can fill in records of sessions whose header came earlier.
        /// </summary>
        private class SessionInfo
        {
            public string User { get; set; }
            public double TimeBias { get; set; }
        }

        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly string _filename;
        readonly DateTime _lastReadTime = DateTime.MinValue;
        /// <summary>
        /// Raw lines read but not yet parsed; ReadFile clears it after each parse, so NumLines is
        /// normally zero between calls.
        /// </summary>
        private List<string> _contents = new List<string>();
        /// <summary>
        /// Grows across calls; records are never removed.
        /// </summary>
        private List<SLogRecord> _records = new List<SLogRecord>();
        private Dictionary<string, SessionInfo> _sessionKeys = new Dictionary<string, SessionInfo>();

        /// <summary>
        /// Byte offset where the next read starts; after a completed read it sits at the start of a
        /// line, because of the partial-line handling in readFile.
        /// </summary>
        private long _position;
        /// <summary>
        /// Detected on the first read from offset 0, then reused when resuming mid-file, where
        /// there is no byte order mark to detect.
        /// </summary>
        private Encoding _encoding;

        internal long NumLines { get { return _contents.Count; } }
        internal DateTime LastReadTime { get { return _lastReadTime; } }

        internal List<SLogRecord> Records
        {
            get { return _records; }
        }


        internal SLogFile(string filename)
        {
            _filename = filename;
        }

        /// <summary>
        /// Makes up to three attempts 300 ms apart, each of which goes through readFile and its own
        /// retries. It returns true even when no new lines arrived, and false only after all three
        /// attempts fail, logging the last exception.
        /// </summary>
        public bool ReadFile()
        {
            int retries = 3;
            int retry = 0;
            Exception lastException = null;
            while (retry < retries)
            {
                try
                {
                    // Only lines added by this attempt are parsed.
                    int linesStart = _contents.Count;
                    readFile(ref _position, 4, 250);

                    if (_contents.Count > linesStart)
                    {
                        parseRecords(linesStart);
                        _contents.Clear();
                    }

                    return true;
                }
                catch (Exception e)
                {
                    lastException = e;
                    _log.Info("Error reading SLOG file: " + _filename + " Exception: " + e.GetType().Name + ": " + e.Message + " RETRYING");
                }
                retry++;
                Thread.Sleep(300);
            }

            _log.Error("Giving up on reading SLOG file: " + _filename + " Last Exception: " + lastException.GetType().Name + ": " + lastException.Message, lastException);

            return false;
        }

        public SLogRecord FindLastClosestRecord(string tag, string content)
        {
            // Matches the tag exactly and the content by prefix, then takes the record with the
            // latest raw Date, not TimeBiasDate; returns null when nothing matches.
            var results = _records.Where(r => r.Tag == tag && r.Content.StartsWith(content)).OrderBy(res => res.Date).ToList();
            return results.Count == 0 ? null : results.Last();
        }

        public SLogRecord FindNearbyRecord(DateTime target, TimeSpan within, string tag, string content)
        {
            var start = target - within;
            var end = target + within;

            // The window is inclusive at both ends, and content must match exactly. Ordering uses
            // the signed offset from target, so the first result is the earliest record in the
            // window: with target 10:00, records at 09:59 and 10:00:30 give 09:59.
            var results = _records.Where(r => (r.Date >= start && r.Date <= end) && r.Tag == tag && r.Content == content).OrderBy(res => (res.Date - target).TotalSeconds).ToList();

            return results.Count == 0 ? null : results[0];
        }

        public static string GetSLOGFilePath(string fullmodelPath)
        {
            var directory = Path.GetDirectoryName(fullmodelPath);
            var file = Path.GetFileNameWithoutExtension(fullmodelPath);
            
            // Example: models\a.rvt gives models\a_backup\a.slog.
            var result = Path.Combine(Path.Combine(directory, file + "_backup"), file + ".slog");
            return result;
        }

        #region Private Methods

        private void parseRecords(int start)
        {
            // uid and user track the most recent header seen in this call only, so a new call
            // starts with none and relies on _sessionKeys for older sessions.
            var uid = string.Empty;
            var user = string.Empty;
            var timebias = "0.0";

            for (int i = start; i < _contents.Count; i++)
            {
                var record = new SLogRecord(_contents[i]);
                if (record.IsParsed)
                {
                    _records.Add(record);

                    if (record.IsHeader)
                    {
                        // process header
                        user = i + 1 < _contents.Count ? record.ExtractUser(_contents[i + 1]) : string.Empty;
                        // If the next line has no user entry, ExtractUser returns null and the
                        // session is stored with a null user.
                        uid = record.Uid;

                        // A repeated header uid keeps its first SessionInfo, so a later header's
                        // user is not stored.
                        if (_sessionKeys.ContainsKey(uid) == false)
                            _sessionKeys.Add(uid, new SessionInfo()
                            {
                                User = user,
                                TimeBias = Convert.ToDouble(timebias)
                            });
                    }
                    else
                    {
                        // Records of the current session get its user directly, records of other
                        // known sessions take the stored values, and records of unknown sessions
                        // keep a null User.
                        if (record.Uid == uid)
                        {
                            record.User = user;
                            record.TimeBias = Convert.ToDouble(timebias);
                        }
                        else
                        {
                            if (_sessionKeys.ContainsKey(record.Uid))
                            {
                                record.User = _sessionKeys[record.Uid].User;
                                record.TimeBias = Convert.ToDouble(_sessionKeys[record.Uid].TimeBias);
                            }
                        }
                    }
                }
                else
                {
                    // Lines that do not parse as records are searched for "timebias=". The value
                    // is applied to the most recent header's uid. If no header has been seen yet
                    // in this call, uid is empty and the value is not applied.
                    timebias = record.ExtractTimeBias(_contents[i]);
                    if (timebias != null && _sessionKeys.ContainsKey(uid))
                        _sessionKeys[uid].TimeBias = Convert.ToDouble(timebias);
                }
            }

            // This runs over every record seen so far, not just the new ones, so a bias learned
            // later also shifts earlier records. Biases are applied in minutes, either sign. For
            // example, a bias of 60 moves 02:24 to 03:24.
            foreach (var re in _records)
            {
                // apply time biases
                re.TimeBiasDate = re.Date;
                if (_sessionKeys.ContainsKey(re.Uid))
                {
                    // convert to minutes
                    var bias = _sessionKeys[re.Uid].TimeBias;

                    if (bias != 0)
                    {
                        re.TimeBiasDate = re.Date + TimeSpan.FromMinutes(bias);
                    }
                }
            }
        }

        /// <summary>
        /// Appends complete lines from pos onward to _contents and advances pos. The file is opened
        /// with FileShare.ReadWrite so that another process can keep it open for writing. A missing
        /// file throws at once. Other failures are retried: with retries 4, up to five attempts are
        /// made msBetweenRetries apart before the last exception is rethrown.
        /// </summary>
        private void readFile(ref long pos, int retries, int msBetweenRetries)
        {
            if (!File.Exists(_filename))
            {
                throw new FileNotFoundException("The SLOG file does not exist!", _filename);
            }

            int tryCount = 0;

            while (true)
            {
                try
                {
                    using (var fs = new FileStream(_filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        fs.Seek(pos, SeekOrigin.Begin);

                        // At offset 0 the reader detects the encoding from a byte order mark;
                        // later reads start mid-file and reuse that encoding.
                        using (var stream = pos == 0 ? new StreamReader(fs, true) : new StreamReader(fs, _encoding))
                        {
                            string line = null, last = null;
                            while ((line = stream.ReadLine()) != null)
                            {
                                _contents.Add(last = line);
                                if (pos == 0)
                                    _encoding = stream.CurrentEncoding;
                                // fs.Position follows the reader's buffered reads, not the end of
                                // each line. pos can therefore move ahead of lines not yet
                                // returned, until the last line has been read.
                                pos = fs.Position;

                            }
                            // A last line with no line end yet is still being written: it is
                            // dropped, and pos goes back to its start, so the next read takes it whole.
                            var tail = new byte[last == null ? 0 : _encoding.GetByteCount("\n")];
                            // Reads the bytes just before pos, sized as one newline in this
                            // encoding, for example one byte in UTF-8 and two in UTF-16.
                            fs.Seek(pos - tail.Length, SeekOrigin.Begin);
                            fs.Read(tail, 0, tail.Length);
                            // If those bytes are neither CR nor LF, the last line had no line end.
                            if (tail.Length > 0 && !"\r\n".Contains(_encoding.GetString(tail)))
                            {
                                pos -= _encoding.GetByteCount(last);
                                _contents.RemoveAt(_contents.Count - 1);
                            }
                            stream.Close();
                            fs.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    tryCount++;
                    _log.Info("Unable to read SLOG file: " + ex.GetType().Name + ":" + ex.Message);
                    if (tryCount > retries)
                        throw;
                    Thread.Sleep(msBetweenRetries);
                    _log.Info("retrying...");
                    continue;
                }

                break;
            }
        }
        #endregion
    }
}
