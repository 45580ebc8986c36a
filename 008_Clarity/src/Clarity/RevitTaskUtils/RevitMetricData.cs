/*
 * Extends MetricData with a list pairing each RevitWarning with a count. New instances start with
 * FileSize -1, an empty metrics dictionary and a null Warnings list.
 */
using Clarity.Data;
using Clarity.DistributedTasks.Proxies;
using System.Collections.Generic;

namespace Clarity.RevitTaskUtils {

    public class RevitMetricData : MetricData {
        public List<warningsFound> Warnings { get; set;}

        public RevitMetricData() : base() {
            this.FileSize = -1;
            this.Metrics = new Dictionary<string, float>();
        }
    }
    public class warningsFound {
        public RevitWarning Warning { get; set; }
        public int Count { get; set; }
        public warningsFound() { }
    }
}
