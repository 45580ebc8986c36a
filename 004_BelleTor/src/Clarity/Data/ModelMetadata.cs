/*
 * Holds a model's metrics, task and model ids, version, file size and classification as plain
 * settable properties.
 */
using System.Collections.Generic;

namespace Clarity.Data {
    class ModelMetadata {
        public Dictionary<string, float> Metrics { get; set; }

        public int TaskId { get; set; }

        public string ModelId { get; set; }

        public string Version { get; set; }

        public long FileSize { get; set; }

        public string Classification { get; set; }

        #region constructors
        public ModelMetadata() {
            // FileSize starts at -1 rather than 0 until a caller assigns it, and Metrics starts
            // empty so callers can add entries without a null check.
            FileSize = -1;
            Metrics = new Dictionary<string, float>();
        } 
        #endregion
    }
}
