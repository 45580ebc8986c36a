/*
 * Holds a file's open time and size, both starting at -1, and serializes them with its inherited
 * fields to JSON.
 */
using Newtonsoft.Json;
using System;

namespace Clarity.DistributedTasks
{
   [Serializable]
   internal class FileOpenMetrics : TaskMetricsBase
   {
      public FileOpenMetrics()
      {
         OpenTime = -1;
         Size = -1;
      }
      public int OpenTime { get; set; }
      public long Size { get; set; }

      public new string Serialize()
      {
         return JsonConvert.SerializeObject(this);
      }
  
   }

}
