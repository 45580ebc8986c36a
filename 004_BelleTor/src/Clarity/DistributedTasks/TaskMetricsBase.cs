/*
 * Base metrics record that starts with Version 1.0 and an empty ExternalId. It serializes itself
 * to JSON and names the general metrics JSON file.
 */
using Newtonsoft.Json;
using System;

namespace Clarity.DistributedTasks
{
   [Serializable]
   internal class TaskMetricsBase
   {
      public const string MODEL_OPEN_METRIC_JSON_FILENAME = "taskGeneralMetrics.json";
      public TaskMetricsBase()
      {
         Version = 1.0;
         ExternalId = "";
      }

      public double Version { get; set; }
      public string ExternalId { get; set; }

      public string Serialize()
      {
         return JsonConvert.SerializeObject(this);
      }
   }
}
