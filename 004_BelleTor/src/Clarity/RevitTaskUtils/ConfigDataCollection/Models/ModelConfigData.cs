/*
 * Top-level record for one model's collected configuration, holding identifying strings, a format
 * version, and lists of entries and metrics.
 */
using System;
using System.Collections.Generic;

namespace Clarity.RevitTaskUtils.ConfigDataCollection.Models
{
    [Serializable]
    internal class ModelConfigData
    {
        /// <summary>
        /// Both lists start null, not empty, so callers must assign them before adding; Version
        /// defaults to 1.0.
        /// </summary>
        public ModelConfigData()
        {
            ConfigData = null;
            MetricsReported = null;
            Version = 1.0;
        }
        public string ModelName { get; set; }
        public string ModelId { get; set; }
        public string ClarityProject { get; set; }
        public string LastUpdated { get; set; }
        public double Version { get; set; }
        public IList<ConfigDataModel> ConfigData { get; set; }
        public IList<MetricReport> MetricsReported { get; set; }
    }
}
