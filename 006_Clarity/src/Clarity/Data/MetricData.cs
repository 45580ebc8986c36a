using System;
using System.Collections.Generic;

namespace Clarity.Data
{
    /// <summary>
    /// Input data that specifies some metrics to insert into the Task Metric Database
    /// </summary>
    public class MetricData
    {

        /// <summary>
        /// The name value pairs of Metrics to upload into the database
        /// </summary>
        public Dictionary<string, float> Metrics { get; set; }

        /// <summary>
        /// The TaskId that generated this information
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// The ModelId in 360 Glue
        /// </summary>
        public string ModelId { get; set; }

        /// <summary>
        /// The version number in 360 Glue
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The size of the file, in bytes
        /// </summary>
        /// <remarks>-1 if unknown.  Needed for various crazy unit conversions</remarks>
        public Int64 FileSize { get; set; }

        /// <summary>
        /// Use this field to figure out categories internal to your plugin
        /// </summary>
        /// <remarks>You can reinterpret this field anyway you want</remarks>
        public string Classification { get; set; }
            

        /// <summary>
        /// Default constructor
        /// </summary>
        public MetricData()
        {
            // Starts at -1 so that an unset size reads as unknown rather than as an empty file.
            FileSize = -1;
            // Created empty so callers can add metrics without checking for null first.
            Metrics = new Dictionary<string, float>();
        }

    }
}
