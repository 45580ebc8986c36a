/*
 * ModelReport adds warning entries to ModelMetadata, and WarningEntry pairs one warning with how
 * often it occurs.
 */
using System.Collections.Generic;

namespace Clarity.RevitTaskUtils
{
    internal class ModelReport : Clarity.Data.ModelMetadata
    {
        public List<WarningEntry> Warnings { get; set; }
        public ModelReport() : base()
        {
            // FileSize starts at -1 and Metrics starts empty; Warnings stays null until assigned.
            FileSize = -1;
            Metrics = new Dictionary<string, float>();
        }
    }
    internal class WarningEntry
    {
        public DistributedTasks.Proxies.WarningInfo Warning { get; set; }
        public int Count { get; set; }
    }
}
