/*
 * Serializable record of a model's collected configuration: identity fields, a timestamp kept as a
 * string, a version starting at 1, and lists of ConfigData entries (type, name, extra info) and
 * named integer metrics.
 */
using System;
using System.Collections.Generic;

namespace Clarity.RevitTaskUtils.ConfigDataCollection.Models {
    [Serializable()]
    internal class ModelConfigData {

        public string ModelName { get; set; }
        public string ModelId { get; set; }
        public string ClarityProject { get; set; }
        public string LastUpdated { get; set; }
        public double Version { get; set; }
        public IList<ConfigData> ConfigData { get; set; }
        public IList<MetricsReported> MetricsReported { get; set; }

        public ModelConfigData() {
            // Both lists start null, not empty, so readers must check them before iterating.
            ConfigData = null;
            MetricsReported = null;
            Version = 1;
        }
    }

    internal class ConfigData {
        public string Type { get; set; }
        public string Name { get; set; }
        public string OtherInfo { get; set; }

        public ConfigData() {
          OtherInfo = String.Empty;
        }
    }

    internal class MetricsReported {
        public string MetricName { get; set; }
        public int Value { get; set; }
    }
}
