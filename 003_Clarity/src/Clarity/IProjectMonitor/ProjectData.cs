using System;

namespace Clarity.IProjectMonitor
{
    /// <summary>
    /// The project that the monitor lists model files for.
    /// </summary>
    public class ProjectData
    {
        public string ProjectName { get; set; }
        public string WorkingDirectory { get; set; }

        /// <summary>
        /// The project's file filters, given a path relative to the working folder ("/a/b.rvt");
        /// null lets every file pass.
        /// </summary>
        public Func<string, bool> Filter { get; set; }

        public bool PassesFilter(string relativePath)
        {
            return Filter == null || Filter(relativePath);
        }
    }
}
