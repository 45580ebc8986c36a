using System.Collections.Generic;
using System.IO;

using System;
using log4net;
using Clarity.DistributedTasks.ClarityCloud;
using Clarity.DistributedTasks.Interfaces;
using RestSharp;
using Clarity.DistributedTasks.Proxies;

namespace Clarity.DistributedTasks.Helpers {
    /// <summary>
    /// Moves the known metric files out of a task's output folder into a shared Metrics folder and
    /// drops them from the task's output list.
    /// </summary>
    internal static class MetricsFileHelper {
        public static string MetricsZipFile { get { return "metricsFiles.zip"; } }

        // prop is added to support unit testing. 
        // while running integration tests, This is set to the path provided by User
        // select during test, the metric files are written to Metrics folder in user selected path
        // then the tests can inspect the content of Metrics folder 
        public static string OverrideMetricsFolder { get; set; }

        /// <summary>
        /// Returns early, without touching the output list, when the Metrics folder is empty or
        /// missing; every file under outputFolder, in all subfolders, is checked.
        /// </summary>
        public static void MoveMetricsFiles(DistributedTask cloudTask, string outputFolder, Action<string> log) {
            var metricsFolder = GetMetricsFolder();
            if (String.IsNullOrEmpty(metricsFolder)) {
                if (log != null)
                    log("No Metrics folder found!");
                return;
            }
            if (!Directory.Exists(metricsFolder)) {
                if (log != null)
                    log("Failed to create metrics folder: " + metricsFolder);
                return;
            }

            var outputFiles = Directory.GetFiles(outputFolder, "*.*", SearchOption.AllDirectories);
            List<string> metricFilesFound = new List<string>();

            if (log != null)
                log("Found " + outputFiles.Length + " file(s).");
            foreach (var fn in outputFiles) {
                FileInfo fi = new FileInfo(fn);
                if (IsMetricsFile(fn)) {
                    if (log != null)
                        log("  => Moving metric file " + fn + " Size:  " + FileSizeFormatter.BytesToString(fi.Length) + " to metrics output folder");
                    string tn = Path.Combine(metricsFolder, Path.GetFileName(fn));
                    try {
                        // A delete failure is swallowed on purpose; the move below then fails and
                        // is logged instead.
                        if (File.Exists(tn)) {
                            File.Delete(tn);
                        }
                    } catch { }
                    try {
                        File.Move(fn, tn);
                        // Only files that actually moved are recorded, lower-cased so the name
                        // match below ignores case.
                        metricFilesFound.Add(Path.GetFileName(fn).ToLower());
                    } catch (Exception ex) {
                        if (log != null)
                            log("Unable to move metric file to " + tn + " . Details: " + ex.ToString());
                    }
                }
            }

            if (log != null)
                log("Removing " + metricFilesFound.Count + " metric file(s) from output files.");

            //It is neccessary to remove the basenames from the outputFiles list because the cloud task
            //needs to respond to REST request /OutputFiles with the basename of teh file (so that can then
            //tell you processor to get the file using /GetOutputFile&fileName=<basename>). If we leave metric
            //files in outputfiles, then when they are moved (and removed from outputFiles) Clarity might not
            //know how to get them (because it has the full path).
            for (int i = cloudTask.OutputFiles.Count - 1; i >= 0; i--) {
                // Walks backwards so RemoveAt does not shift the entries still to be checked.
                // Matching is by file name only, so any output entry with the same name as a moved
                // file is removed, whatever folder it came from.
                if (metricFilesFound.Contains((Path.GetFileName(cloudTask.OutputFiles[i]).ToLower()))) {
                    cloudTask.OutputFiles.RemoveAt(i);
                }
            }

            if (log != null)
                log("Output Files expected: " + string.Join(",", cloudTask.OutputFiles));
        }

        // list of metric files that are looked for during the output phase for cloud task processor
        static IList<string> MetricFilenames = new List<string>() { "metrics.json", "taskGeneralMetrics.json".ToLower() };

        /// <summary>
        /// Compares the lower-cased file name with the list, so "Metrics.JSON" in any subfolder
        /// counts as a metrics file.
        /// </summary>
        internal static bool IsMetricsFile(string fn) {
            return MetricFilenames.Contains(Path.GetFileName(fn).ToLower());
        }

        /// <summary>
        /// Log the filenames in Metrics folder
        /// </summary>
        public static void PrintMetricsFolder(Action<string> log) {
            // GetMetricsFolder creates the folder if needed, so the listing below does not fail on
            // a missing folder.
            var metricsFolder = GetMetricsFolder();
            var files = Directory.GetFiles(metricsFolder, "*.*", SearchOption.AllDirectories);
            if (log != null)
                log("Metrics Folder contains: " + string.Join(", ", files));
            return;
        }

        /// <summary>
        /// Returns Metrics folder
        /// Creates it if doesn't exists
        /// </summary>
        public static string GetMetricsFolder() {
            // Has a side effect: the folder is created on every call that finds it absent. An
            // empty OverrideMetricsFolder falls back to the working directory.
            var metricsFolder = Path.Combine(Environment.CurrentDirectory, "Metrics");

            // if override metric path is set, replace Metrics folder with that path
            if (!string.IsNullOrEmpty(OverrideMetricsFolder)) {
                metricsFolder = Path.Combine(OverrideMetricsFolder, "Metrics");
            }
            if (!Directory.Exists(metricsFolder)) {
                Directory.CreateDirectory(metricsFolder);
            }
            return metricsFolder;
        }

    }
}
