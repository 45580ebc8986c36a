/*
 * Records the result of downloading one file: its path, whether it succeeded and whether its links
 * were visited.
 */
using System;

namespace Clarity.IProjectMonitor
{
    public class DownloadedFile : ICloneable
    {
        public DownloadedFile(string fullpath, bool success = true)
        {
            Success = success;
            FullPath = fullpath;
            VisitedLinks = false;
        }

        public DownloadedFile(string fullpath, bool success, bool visitedLinks)
        {
            Success = success;
            FullPath = fullpath;
            VisitedLinks = visitedLinks;
        }

        public bool Success { get; set; }
        public string FullPath { get; set; }
        public bool VisitedLinks { get; set; }

        /// <summary>
        /// Every value is a string or a bool, so the clone shares no mutable state with the
        /// original.
        /// </summary>
        public object Clone()
        {
            return new DownloadedFile(FullPath, Success, VisitedLinks);
        }
    }
}
