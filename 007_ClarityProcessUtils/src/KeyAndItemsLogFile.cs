/*
 * Keeps a small tab-delimited text file in which each line holds a key followed by its items, and
 * lets callers read one key's items or replace them. Keys are compared case-insensitively, and
 * every read loads the whole file again. Log rewrites the file through a temporary copy: each
 * existing line passes through replaceItems, the key is appended when it is absent, and the copy
 * then overwrites the log. The file path is fixed at construction unless random suffixes are
 * requested, in which case Log picks it when it first finds no file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Clarity.ProcessUtils
{
    public class KeyAndItemsLogFile
    {
        /// <summary>
        /// Full path of the log. It stays null until the constructor or Log assigns it, and
        /// FileExists treats null or empty as no file.
        /// </summary>
        private string _logFile;
        private string _prefix;
        private string _directory;
        private bool _addRand;
        private string _delimiter = "\t";
        private object _lockObject = new object();

        internal KeyAndItemsLogFile(string prefix)
        {
            // Every prefix gets the same leading tag, so all files made here share one name stem.
            _prefix = "Clarity-" + prefix;
        }

        internal KeyAndItemsLogFile(string prefix, string directory, bool addRandomNumbers = false)
        {
            _prefix = "Clarity-" + prefix;

            // Arbitrary directory
            if (string.IsNullOrEmpty(directory))
            {
                _directory = Path.GetTempPath();
            }

            // A non-empty directory that is missing is created here so the check below can accept
            // it.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Directory.Exists returns false for null or empty input, so those cases also end up
            // in the temp folder.
            if (!Directory.Exists(directory))
            {
                _directory = Path.GetTempPath();
            }
            else
            {
                _directory = directory;
            }

            _addRand = addRandomNumbers;
            // With random suffixes the name depends on the current tick count, so it is left unset
            // until Log first needs a file.
            if (!_addRand)
            {
                _logFile = getNewFilename(_prefix);
            }
        }

        public bool FileExists()
        {
            return !string.IsNullOrEmpty(_logFile) && File.Exists(_logFile);
        }

        public bool KeyExists(string key)
        {
            if (!FileExists())
            {
                return false;
            }

            var lines = File.ReadAllLines(_logFile);
            foreach (var line in lines)
            {
                // RemoveEmptyEntries collapses consecutive tabs, so empty items are dropped and do
                // not shift the positions of later fields.
                var lineParts = line.Split(new string[] { _delimiter }, StringSplitOptions.RemoveEmptyEntries);
                if (lineParts[0].ToLower() == key.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        public IList<string> GetKeyValues(string key)
        {
            if (!FileExists())
            {
                return new List<string>();
            }

            var lines = File.ReadAllLines(_logFile);
            foreach (var line in lines)
            {
                var lineParts = line.Split(new string[] { _delimiter }, StringSplitOptions.RemoveEmptyEntries);
                if (lineParts[0].ToLower() == key.ToLower())
                {
                    var containedDateStrings = new List<string>();
                    // Only the first line whose key matches is used, and its items are every field
                    // after the key, in file order.
                    for (int i = 1; i < lineParts.Length; i++)
                    {
                        containedDateStrings.Add(lineParts[i]);
                    }
                    return containedDateStrings;
                }
            }
            return new List<string>();
        }

        public void Log(string key, IList<string> items)
        {
            // The lock makes Log calls on this instance run one at a time, so two rewrites never
            // interleave on the same temp file.
            lock (_lockObject)
            {
                try
                {
                    // For key bob and items 2 and x, the line is bob, tab, 2, tab, x.
                    var line = key + _delimiter + string.Join(_delimiter, items);
                    if (string.IsNullOrEmpty(_logFile) || !File.Exists(_logFile))
                    {
                        _logFile = getNewFilename(_prefix);
                        // With no file yet, the first line creates it under a fresh name.
                        File.AppendAllText(_logFile, line);
                    }
                    else
                    {
                        // Read in existing items, and update this key with a new value
                        var tempFile = getNewFilename(_prefix + "_temp");
                        // The temp file sits in the same directory with _temp added to the prefix,
                        // for example Clarity-LaunchData_temp.txt.
                        using (var sw = new StreamWriter(tempFile))
                        {
                            using (FileStream fs = File.OpenRead(_logFile))
                            using (var file = new StreamReader(fs, Encoding.UTF8, true))
                            {
                                string currentLine;
                                while ((currentLine = file.ReadLine()) != null)
                                {
                                    // Matching lines are rebuilt from the new items, while other
                                    // lines pass through unchanged, so other keys keep their
                                    // values.
                                    var result = replaceItems(currentLine, key, items);
                                    sw.WriteLine(result);
                                }

                                // Now log if it didn't already have the key
                                if (!KeyExists(key))
                                {
                                    // KeyExists reads the original log, which is not yet changed,
                                    // to decide whether the key still needs appending.
                                    sw.WriteLine(line);
                                }
                            }
                        }


                        try
                        {
                            // Attempt to copy our way out of this spot.
                            File.Copy(tempFile, _logFile, true);
                            // This runs only after the copy succeeds; if copying fails, the temp
                            // file is left in place and the error is swallowed.
                            File.Delete(tempFile);
                        }
                        catch
                        {

                        }
                    }
                }
                catch
                {

                }
            }
        }

        private string getNewFilename(string prefix)
        {
            var randPart = "";
            if (_addRand)
            {
                randPart = DateTime.Now.Ticks.ToString();
            }
            // We need to give the file a name.
            var cleanedPrefix = prefix.Replace(':', '-');
            // Colons become dashes. For example, prefix Clarity-LaunchData in C:\logs gives
            // C:\logs\Clarity-LaunchData.txt, or the same name with the tick count placed before
            // .txt.
            return Path.Combine(_directory, string.IsNullOrEmpty(prefix) ? "Clarity" + randPart + ".txt" : cleanedPrefix + randPart + ".txt");
        }

        private string replaceItems(string line, string key, IList<string> items)
        {
            var lineParts = line.Split(new string[] { _delimiter }, StringSplitOptions.RemoveEmptyEntries);
            // The rebuilt line uses the caller's key casing, not the casing stored in the file.
            if (lineParts[0].ToLower() == key.ToLower())
            {
                IList<string> newItems = new List<string>();
                newItems.Add(key);

                foreach (var item in items)
                {
                    newItems.Add(item);
                }

                return string.Join(_delimiter, newItems);
            }
            else
            {
                return line;
            }

        }


    }
}
